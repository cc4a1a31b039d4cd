/*
 * Shows the author step of a poem lesson. Start queues the author audio for jd's ZuId, and after
 * it loads, ShowUI builds the TSLearnStep2 screen with the author image and name, wires four
 * buttons to OnClick and plays the audio. Last goes back to TSLearnStep1 and Next moves to
 * TSLearnStep3, each handed the same jd, and the speaker button replays the audio.
 */
using LitJson;
using UnityEngine;
using FairyGUI;

public class TSLearnStep2 : FGUI
{
    /// <summary>
    /// Poem data under Data (ZuId, zuozhe). Unlike TSLearnStep1 there is no fallback here, so
    /// whoever adds this component must assign it before Start runs.
    /// </summary>
    public JsonData jd;
    private GTextField Text_ShiName;
    //加载资源包
    public override void Awake()
    {
        AddGuiResByLocal("tslearnstep2");
    }

    //数据初始化
    public override void Start()
    {
        // Queues ZuId_zz.mp3 under the key TSZZ{ZuId}_zz, which PlayMp3 must rebuild exactly; ZuId
        // 7 gives TSZZ7_zz.
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "Mp3/TS/" + jd["Data"]["ZuId"] + "_zz.mp3", "TSZZ" + jd["Data"]["ZuId"].ToString() + "_zz");
        //4.开始加载
        loader.StartDownAssetBundle(ShowUI, true);
    }
    //ui显示
    private void ShowUI()
    {
        AddGuiToScreen("TSLearnStep2", "TSLearnStep2");
        (contentPane.GetChild("Loader_ShiBg").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "Image/TS/" + jd["Data"]["ZuId"] + "_zz.jpg");

        Text_ShiName = contentPane.GetChild("Text_ShiName").asTextField;
        Text_ShiName.text = jd["Data"]["zuozhe"].ValueAsString();
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Last").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Next").onClick.Add(OnClick);
        contentPane.GetChild("Btn_LaBa").onClick.Add(OnClick);
        PlayMp3();
    }

    private void PlayMp3()
    {
        AudioManager.AudioManagerDispose();
        // The key is rebuilt from jd the same way as in Start, so changing either string alone
        // makes GetAudio miss the loaded clip.
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSZZ" + jd["Data"]["ZuId"] + "_zz", false), 0);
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
                Dispose(false);
                // The previous step receives this same jd, so going back and forth keeps showing
                // the same poem.
                GlobalData.Instance.gameObject.AddComponent<TSLearnStep1>().jd = jd;
                break;
            case "Btn_Next":
                Dispose(false);
                GlobalData.Instance.gameObject.AddComponent<TSLearnStep3>().jd = jd;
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
