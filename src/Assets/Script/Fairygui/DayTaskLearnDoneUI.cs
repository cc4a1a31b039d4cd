/*
 * Shows the screen for a finished day's task: the group number, one list item per word of the
 * current learning data, and buttons to return or redo one of the day's steps. Start has the
 * SZPublicLoader on the GlobalData object begin loading the three learning steps and the story,
 * then adds the local UI package and builds the screen. OnClick either disposes this view and
 * brings the main UI back, or hides this view and opens the chosen step after checking whether
 * that step's loader is still running.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 今日任务完成页面
/// </summary>
public class DayTaskLearnDoneUI : FGUI
{
    private GList List_Zi;

    private SZPublicLoader sZPublicLoader;

    public override void Start()
    {
        //今天这一组的学习资源
        sZPublicLoader = GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>();
        // The four loads start before the screen is built, so OnClick can later ask each loader
        // whether it is still running.
        sZPublicLoader.LearnSetup1Load();
        sZPublicLoader.LearnSetup2Load();
        sZPublicLoader.LearnSetup3Load();
        sZPublicLoader.StoryLearn1Load();
        AddGuiResByLocal("daytasklearndoneui");
        ShowUI();
    }

    private void ShowUI()
    {
        AddGuiToScreen("DayTaskLearnDoneUI", "DayTaskLearnDoneUI");
        // The label is the group id set between 第 and 组, e.g. LearnZuId 3 gives 第3组.
        contentPane.GetChild("Text_Group").asTextField.text = "第" + GlobalData.LearnZuId + "组";
        List_Zi = contentPane.GetChild("List_Zi").asList;
        // Earlier items go back to the pool before the words are added, so the list holds only
        // this group's words.
        List_Zi.RemoveChildrenToPool();
        // The words are one '|'-separated string, so "x|y|z" gives three items in that order.
        string[] word = GlobalData.LearnJson["Data"]["Word"].ValueAsString().Split('|');
        for (int i = 0; i < word.Length; i++)
        {
            List_Zi.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text = word[i];
        }
        // All five buttons share OnClick, which tells them apart by the sender's name, so these
        // names must match the cases there.
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LearnSetup1").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LearnSetup2").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LearnSetup3").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Story").onClick.Add(OnClick);
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(contentPane.GetChild("Btn_LearnSetup1"));
        AddFarme(contentPane.GetChild("Btn_LearnSetup2"));
        AddFarme(contentPane.GetChild("Btn_LearnSetup3"));
        AddFarme(contentPane.GetChild("Btn_Story"));
    }

    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        PlayClickSound();
        if (objName == "Btn_Return")
        {
            // Return disposes this view and restores the main UI's background, frames and
            // visibility; the early return keeps the hiding below from touching the disposed view.
            Dispose(true);
            GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
            GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
            GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
            return;
        }
        // Any other button hides this view without disposing it, so it stays alive under the step
        // that opens.
        HideAllFarme();
        contentPane.visible = false;
        //重新学习今天的某一步
        switch (objName)
        {
            case "Btn_LearnSetup1":
                // On TV the step is only added as a component, without ShowUI; elsewhere a loader
                // that is still running shows its progress and LearnSetup1LoadAdd is called
                // instead of opening the step, and a finished one opens the step with ShowUI.
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup1>();
                }
                else if (SZPublicLoader.learnSetup1Loader.GetIsRuning())
                {
                    SZPublicLoader.learnSetup1Loader.ShowProgress();
                    sZPublicLoader.LearnSetup1LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup1>().ShowUI();
                }
                break;
            // Steps 2 and 3 and the story follow the same three cases as step 1, each with its own
            // loader and component.
            case "Btn_LearnSetup2":
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup2>();
                }
                else if (SZPublicLoader.learnSetup2Loader.GetIsRuning())
                {
                    SZPublicLoader.learnSetup2Loader.ShowProgress();
                    sZPublicLoader.LearnSetup2LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup2>().ShowUI();
                }
                break;
            case "Btn_LearnSetup3":
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup3>();
                }
                else if (SZPublicLoader.learnSetup3Loader.GetIsRuning())
                {
                    SZPublicLoader.learnSetup3Loader.ShowProgress();
                    sZPublicLoader.LearnSetup3LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<LearnSetup3>().ShowUI();
                }
                break;
            case "Btn_Story":
                // Set before the branch, so the story starts at step 1 whichever way it is opened.
                StoryLearnUI.step = 1;
                if (IsTv)
                {
                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                }
                else if (SZPublicLoader.storyLearn1Load.GetIsRuning())
                {
                    SZPublicLoader.storyLearn1Load.ShowProgress();
                    sZPublicLoader.StoryLearn1LoadAdd();
                }
                else
                {
                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                }
                break;
        }
    }
}
