/*
 * Shows a looping list of 90 group slots once learning is complete. The first slots are filled
 * from the GetHistoryWordList response, and the rest show "Null". Start sets IsLearnDoneReserve
 * and queues the history request and a completion sound along with the package; ShowUI plays the
 * sound and binds the list. Clicking a filled slot requests that group's words, and
 * EnterLearnSetup1 stores them in GlobalData.LearnJson. It then starts learning, through a
 * LearnSetup1 component on TV or through SZPublicLoader otherwise. Return clears the flag and
 * restores MainUI.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using UnityEngine;

public class ZiLearnDoneUI : FGUI
{
    private GList List_Com;
    /// <summary>
    /// Reassigned for every rendered row, so it only refers to the row currently being filled
    /// inside RenderListItem.
    /// </summary>
    private GList List_Zi;

    /// <summary>
    /// Number of groups in the history response; slots at this index or beyond render as empty.
    /// </summary>
    private int CurrentZiListLength;

    private JsonData jd;
    // Use this for initialization
    public override void Awake()
    {

    }

    public override void Start()
    {
        GlobalData.IsLearnDoneReserve = true;
        XmlCommand.GetHistoryWordList(loader);
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_over.mp3", "");

        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "zilearndoneui.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "zilearndoneui.unity3d"));
                ShowUI();
            }, true);
        }
        else
        {
            AddGuiResByLocal("zilearndoneui");
            loader.StartDownAssetBundle(ShowUI, true);
        }
    }

    private void ShowUI()
    {
        AddGuiToScreen("ZiLearnDoneUI", "ZiLearnDoneUI");
        AudioManager.PlayAudioEffectA(loader.GetAudio(GlobalData.LibRemote + "mp3/map1_over.mp3"));
        jd = JsonMapper.ToObject(loader.GetString("GetHistoryWordList"));

        List_Com = contentPane.GetChild("List_Com").asList;

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        CurrentZiListLength = jd["Data"].Count;
        List_Com.SetVirtualAndLoop();
        List_Com.itemRenderer = RenderListItem;
        // The slot count is fixed at 90, whatever the length of the response.
        List_Com.numItems = 90;

        List_Com.scrollPane.ScrollLeft();
    }

    private void RenderListItem(int index, GObject obj)
    {
        List_Zi = obj.asCom.GetChild("List_Zi").asList;
        // Slots are named "List" plus their position plus one, so clicking slot 1 requests group
        // 1.
        obj.asCom.name = "List" + (index + 1);
        obj.asCom.GetChild("Text_Group").asTextField.text = "第" + (index + 1) + "组";
        if (index < CurrentZiListLength)
        {
            string ziGroup = jd["Data"].ValueAsArray()[index]["Word"].ValueAsString();
            for (int i = 0; i < List_Zi.numChildren; i++)
            {
                // Each character child takes the matching '|' segment. Word needs at least as many
                // segments as List_Zi has children, or the index runs out of range.
                List_Zi.GetChildAt(i).asCom.GetChild("Text_Zi").asTextField.text = ziGroup.Split('|')[i];
            }
            obj.asCom.onClick.Add(OnClick);
        }
        else
        {
            for (int i = 0; i < List_Zi.numChildren; i++)
            {
                List_Zi.GetChildAt(i).asCom.GetChild("Text_Zi").asTextField.text = "Null";
            }
            // Slots are reused, so an empty slot must drop a handler that it picked up while
            // showing a filled group.
            obj.asCom.onClick.Remove(OnClick);
        }

    }

    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        Debug.Log(objName);
        if (objName.Substring(0, 4) == "List")
        {
            PlayClickSound();
            // For example, "List7" gives 7, which is sent to GetZuWordInfo as the group number.
            int selectIndex = int.Parse(Regex.Replace(objName, "[^0-9.]+", ""));
            XmlCommand.GetZuWordInfo(selectIndex, loader);
            loader.StartDownAssetBundle(EnterLearnSetup1, true);
        }
        else if (objName == "Btn_Return")
        {
            GlobalData.IsLearnDoneReserve = false;
            Dispose(true);

            GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();

            GlobalData.Instance.gameObject.GetComponent<MainUI>().ShowAllFarme();
            GlobalData.Instance.gameObject.GetComponent<MainUI>().contentPane.visible = true;
        }

    }

    private void EnterLearnSetup1()
    {
        GlobalData.LearnJson = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
        // A group replayed from history always counts six characters.
        GlobalData.LearnZiCount = 6;

        if (IsTv)
        {
            GlobalData.Instance.gameObject.AddComponent<LearnSetup1>();
        }
        else
        {
            SZPublicLoader publicLoader = GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>();
            // Stops every coroutine on the global object before the learning stage starts loading.
            GlobalData.Instance.StopAllCoroutines();
            publicLoader.LearnSetup1Load(null);

            HideAllFarme();
            contentPane.visible = false;
            // Outside web builds, the later story and setup stages are queued as well.
            if (!GlobalData.ISWEB)
            {
                publicLoader.StoryLearn1Load(null);
                publicLoader.LearnSetup2Load(null);
                publicLoader.LearnSetup3Load(null);
            }

            // If the story stage is still loading, its progress is shown and the loader continues;
            // otherwise StoryLearnUI is added and shown at once.
            if (SZPublicLoader.storyLearn1Load.GetIsRuning())
            {
                SZPublicLoader.storyLearn1Load.ShowProgress();
                publicLoader.StoryLearn1LoadAdd();
            }
            else
            {
                GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
            }
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnDisable()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
