/*
 * Shows the title step of a poem lesson. Start queues the title audio for the poem's ZuId, and
 * once it loads, ShowUI builds the TSLearnStep1 screen with the title image and text, wires the
 * buttons to OnClick and plays the audio. Return closes the screen, Next opens TSLearnStep2 with
 * the same jd, and the speaker button replays the audio.
 */
using LitJson;
using UnityEngine;
using FairyGUI;

public class TSLearnStep1 : FGUI
{
    /// <summary>
    /// Poem data, read under Data (ZuId, biaoti). Callers can set it right after AddComponent
    /// because Unity calls Start after that assignment. When it is left null, Start falls back to
    /// the TangShi component's data.
    /// </summary>
    public JsonData jd;
    private GTextField Text_ShiName;
    //加载资源包
    public override void Awake()
    {
        AddGuiResByLocal("tslearnstep1");
    }

    //数据初始化
    public override void Start()
    {
        if (jd == null) jd = GlobalData.Instance.GetComponent<TangShi>().jd;//没有传入时取唐诗页面的数据
        // The load key must match the one PlayMp3 reads: ZuId 12 gives Mp3/TS/12_bt.mp3, stored as
        // TSBT12_bt.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "Mp3/TS/" + jd["Data"]["ZuId"] + "_bt.mp3", "TSBT" + jd["Data"]["ZuId"].ToString() + "_bt");
        //4.开始加载
        loader.StartDownAssetBundle(ShowUI, true);
    }
    //ui显示
    private void ShowUI()
    {
        AddGuiToScreen("TSLearnStep1", "TSLearnStep1");
        (contentPane.GetChild("Loader_ShiBg").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "Image/TS/" + jd["Data"]["ZuId"] + "_bt.jpg");

        Text_ShiName = contentPane.GetChild("Text_ShiName").asTextField;
        Text_ShiName.text = jd["Data"]["biaoti"].ValueAsString();
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LaBa").onClick.Add(OnClick);
        PlayMp3();
    }

    private void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSBT" + jd["Data"]["ZuId"] + "_bt", false), 0);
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
            case "Btn_Next":
                Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<TSLearnStep2>().jd = jd;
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
