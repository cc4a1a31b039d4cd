/*
 * Steps through a poem line by line. CurrentLen indexes the '$'-separated lines in jd's ju1, and
 * each line has its own audio and image numbered CurrentLen + 1. Start loads the first line's
 * audio, then ShowUI builds the screen, fills List_Zi from the '|'-separated Word field and calls
 * Init, which shows the current line's image, text and audio. Last and Next move the index and
 * load the new line's audio, or leave for TSLearnStep2 or TSLearnStep4 when the index runs off
 * either end.
 */
using LitJson;
using UnityEngine;
using FairyGUI;
using System;

public class TSLearnStep3 : FGUI
{
    public JsonData jd;
    private GTextField Text_ShiName;
    /// <summary>
    /// Zero-based line index. File names and load keys use CurrentLen + 1, so index 0 maps to
    /// ZuId_1.mp3 and ZuId_1.jpg.
    /// </summary>
    public int CurrentLen = 0;
    private string ju;
    private GList List_Zi;
    //加载资源包
    public override void Awake()
    {
        AddGuiResByLocal("tslearnstep3");
    }

    //数据初始化
    public override void Start()
    {
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "Mp3/TS/" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1) + ".mp3", "TSJu" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1));
        //4.开始加载
        loader.StartDownAssetBundle(ShowUI, true);
    }
    //ui显示
    private void ShowUI()
    {
        AddGuiToScreen("TSLearnStep3", "TSLearnStep3");
        ju = jd["Data"]["ju1"].ValueAsString();
        Text_ShiName = contentPane.GetChild("Text_ShiName").asTextField;
        List_Zi = contentPane.GetChild("List_Zi").asList;
        // Returns any previous items to the pool before the list is refilled below.
        List_Zi.RemoveChildrenToPool();
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Last").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LaBa").onClick.Add(OnClick);

        // Word is split on '|' with one list item per part: "a|b|c" gives three items, and a
        // string with no '|' still gives one.
        for (int i = 0, count = jd["Data"]["Word"].ValueAsString().Split('|').Length; i < count; i++)
        {
            Debug.Log(jd["Data"]["Word"].ValueAsString().Split('|')[i]);
            List_Zi.AddItemFromPool().asCom.GetChild("Text_Zi").asTextField.text = jd["Data"]["Word"].ValueAsString().Split('|')[i];
        }

        Init();
    }
    private void Init()
    {
        (contentPane.GetChild("Loader_ShiBg").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "Image/TS/" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1) + ".jpg");

        // Indexes the '$' split of ju. The click handler keeps CurrentLen within 0 to count-1
        // before calling Init.
        Text_ShiName.text = ju.Split('$')[CurrentLen];
        PlayMp3();

    }
    private void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSJu" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1), false), 0);
        AudioManager.Play_AudioEffectBDic();
    }
    //点击事件
    private void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        switch (name)
        {
            case "Btn_Return":
                Dispose(false);
                break;
            case "Btn_Last":

                CurrentLen -= 1;
                // With ju1 "A$B$C", Last from index 0 gives -1 and returns to TSLearnStep2.
                if (CurrentLen < 0)
                {
                    Dispose(false);
                    GlobalData.Instance.gameObject.AddComponent<TSLearnStep2>().jd = jd;
                }
                else
                {
                    loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "Mp3/TS/" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1) + ".mp3", "TSJu" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1));
                    //4.开始加载
                    loader.StartDownAssetBundle(Init, true);
                    Init();
                }
                break;
            case "Btn_Next":
                CurrentLen += 1;
                // Next from index 2 of three lines gives 3, which equals the count, so the lesson
                // moves on to TSLearnStep4 with the same jd.
                if (CurrentLen >= ju.Split('$').Length)
                {
                    Dispose(false);
                    GlobalData.Instance.gameObject.AddComponent<TSLearnStep4>().jd = jd;
                }
                else
                {
                    loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "Mp3/TS/" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1) + ".mp3", "TSJu" + jd["Data"]["ZuId"] + "_" + (CurrentLen + 1));
                    //4.开始加载
                    loader.StartDownAssetBundle(Init, true);
                    Init();
                }
                break;
            case "Btn_LaBa":
                PlayMp3();
                break;
        }
    }
    //更新数据
    public override void Update()
    {
        base.Update();
    }
    //界面关闭显示
    public override void OnDisable()
    {
    }
    //界面销毁时执行
    public override void OnDestroy()
    {
    }

}
