using FairyGUI;
using LitJson;
using UnityEngine;

/// <summary>
/// 学习结果页面
/// </summary>
public class LearnResult : FGUI
{
    private int teachTime;//教学用时(秒)
    private int train;//游戏训练用时(秒)

    /// <summary>
    /// Builds the two time totals, reports this group's results, then loads the page. The report
    /// gets the same loader whose StartDownAssetBundle later calls ShowUI.
    /// </summary>
    public override void Start()
    {
        // The sums are truncated to whole seconds, e.g. 12.7 + 30.6 = 43.3 gives 43. The same
        // truncated values are reported and shown.
        teachTime = (int)(LearnSetup2.LearnTime + LearnSetup3.LearnTime);
        train = (int)(Game0.LearnTime + Game1.LearnTime + Game2.LearnTime);
        //上报本组的学习结果
        XmlCommand.FinishWords(GlobalData.LearnJson["Data"]["ZuId"].ValueAsInt(), teachTime, train, Game0.game0Rate, Game2.game2Rate, loader);
        AddGuiResByLocal("learnresult");
        loader.StartDownAssetBundle(ShowUI, true);
    }

    private void ShowUI()
    {
        AddGuiToScreen("LearnResult", "LearnResult");
        contentPane.GetChild("Text_TeachTime").asTextField.text = "学习用时：" + teachTime + "秒";
        contentPane.GetChild("Text_Train").asTextField.text = "游戏用时：" + train + "秒";
        contentPane.GetChild("Text_RightRate").asTextField.text = "认字正确率：" + Game0.game0Rate + "%";
        contentPane.GetChild("Text_Power").asTextField.text = "组词正确率：" + Game2.game2Rate + "%";
        contentPane.GetChild("Btn_DaKa").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        AddFarme(contentPane.GetChild("Btn_Return"));
    }

    /// <summary>
    /// Branches on the sender's component name, so the button names in the package must stay
    /// "Btn_DaKa" and "Btn_Return".
    /// </summary>
    private void OnClick(EventContext e)
    {
        string objName = (e.sender as GObject).name;
        PlayClickSound();
        if (objName == "Btn_DaKa")
        {
            //去打卡
            GlobalData.Instance.gameObject.AddComponent<DaKa>();
        }
        else if (objName == "Btn_Return")
        {
            // This page is disposed first, then the page underneath is shown again. The checks run
            // in order: DayTaskLearnDoneUI, then ZiLearnDoneUI, then MainUI, so the first one
            // attached wins.
            Dispose(true);
            if (GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>() != null)
            {
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<DayTaskLearnDoneUI>().contentPane.visible = true;
            }
            else if (GlobalData.Instance.GetComponent<ZiLearnDoneUI>() != null)
            {
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<ZiLearnDoneUI>().contentPane.visible = true;
            }
            else
            {
                // MainUI is reached without a null check, so it must be attached whenever neither
                // done page is.
                GlobalData.Instance.GetComponent<MainUI>().ChangeState(true);
                GlobalData.Instance.GetComponent<MainUI>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MainUI>().contentPane.visible = true;
            }
        }
    }

    /// <summary>
    /// 播放成就弹窗
    /// </summary>
    public void PlayAchievement()
    {
        XmlCommand.MyJiangZhang(loader);
        loader.StartDownAssetBundle(() =>
        {
            JsonData jd = JsonMapper.ToObject(loader.GetString("MyJiangZhang", true));
            for (int i = 0; i < jd["Data"].ValueAsArray().Count; i++)
            {
                JsonData cj = jd["Data"].ValueAsArray()[i];
                // Only the first unread entry gets a popup; the break below stops the loop after
                // it.
                if (!cj["IsRead"].ValueAsBoolean())
                {
                    GComponent AchieveOpen = UIPackage.CreateObject("Public", "AchieveOpen").asCom;
                    AchieveOpen.width = contentPane.width;
                    AchieveOpen.height = contentPane.height;
                    contentPane.AddChild(AchieveOpen);
                    AchieveOpen.GetChild("Img_Suo").visible = false;
                    AchieveOpen.GetController("c1").SetSelectedIndex(0);
                    AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = cj["Message"].ValueAsString();
                    ((MyGLoader)AchieveOpen.GetChild("Loader_Img").asLoader).AddUrl(GlobalData.LibRemote + "chengjiu/pic/" + cj["Id"].ValueAsInt() + "_1.png", true);
                    AchieveOpen.GetChild("Btn_Close").onClick.Add(() =>
                    {
                        AchieveOpen.Dispose();
                        AudioManager.AudioManagerDispose();
                    });
                    string mp3 = GlobalData.LibRemote + "chengjiu/mp3/" + cj["Id"].ValueAsInt() + "_2.mp3";
                    loader.AddList(LoadFileType.Audio, mp3);
                    // The sound plays only after its own download finishes, so it can start after
                    // the popup is already showing.
                    loader.StartDownAssetBundle(() =>
                    {
                        AudioManager.PlayAudioEffectA(loader.GetAudio(mp3));
                    }, false);
                    break;
                }
            }
        }, false);
    }
}
