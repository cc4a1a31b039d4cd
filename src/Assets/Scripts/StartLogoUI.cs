/*
 * Runs the startup splash: it downloads a sound and a JSON config, copies config values into
 * GlobalData, plays a start sound, and then either shows a downloaded ad image or waits for
 * GlobalData.IsStartLoadDone. ShowLogo queues the downloads, and LoadAd runs when they finish.
 * FairyGUI input stays off from LoadAd until the splash canvas is hidden. Init hides it once the
 * start sound has finished, after either the ad is closed by hand or startup loading is done.
 * GuangGaoEnd hides it when the ad's timer runs out.
 */
using FairyGUI;
using FairyGUI.Utils;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;




public class StartLogoUI : FGUI
{
    private CanvasScaler StartLogoCanvas;
    private UnityEngine.UI.Image image;
    private Text text_time;
    private Button closeBtn;
    /// <summary>
    /// Set by ShowGuangGao; it gates the countdown in Update, so nothing counts while no ad is
    /// shown.
    /// </summary>
    private bool isPlayGuangGao = false;
    /// <summary>
    /// 启动MP3是否播放完成
    /// </summary>
    public static bool isStartMp3PlayDone = false;
    /// <summary>
    /// 广告是否播放完毕
    /// </summary>
    public static bool IsGuangGaoEnd = false;
    /// <summary>
    /// Seconds elapsed since the ad appeared, accumulated in Update.
    /// </summary>
    float time = 0f;
    public override void Awake()
    {
        ShowLogo();
    }
    private void ShowGuangGao()
    {
        image = GlobalData.Instance.StartLogoCanvas.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        if (GlobalData.ISHandClose)
        {
            // The countdown label is a child of this button, so it is visible only when hand
            // closing is allowed.
            closeBtn.gameObject.SetActive(true);
            closeBtn.onClick.AddListener(()=> 
            {
                // Cancels the pending GuangGaoEnd, so the canvas is hidden once, by Init, after
                // the start sound ends.
                CancelInvoke();
                StartCoroutine(Init());
            });
        }
        Texture2D t2d = (Texture2D)loader.GetTextureData("ad");
        image.sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.zero);
        isPlayGuangGao = true;
        // Fires one second after the configured ad time, and does not wait for the start sound.
        // For example, with 5 the splash closes after 6 seconds.
        Invoke("GuangGaoEnd", GlobalData.GuangGaoTime + 1);
    }
    private void ShowLogo()//展示logo画面
    {
        
        Debug.Log(Application.persistentDataPath);
        closeBtn = GlobalData.Instance.StartLogoCanvas.transform.GetChild(1).GetComponent<Button>();
        text_time = closeBtn.transform.GetChild(0).GetComponent<Text>();
        closeBtn.gameObject.SetActive(false);
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/xbmsz.mp3", "");
        loader.AddList(LoadFileType.String, "https://lib.xbmxbm.example/info/szconfig.txt", "AppConfig");
        loader.StartDownAssetBundle(() =>
        {
            LoadAd();
        });
    }

    public void LoadAd()//加载广告
    {
        JsonData jsondata = JsonMapper.ToObject(loader.GetString("AppConfig"));
        GlobalData.ISServerOpen = jsondata["Data"]["server"].ValueAsBoolean();
        this.gameObject.AddComponent<LoaderProgress>().Init();
        GlobalData.popTip = gameObject.AddComponent<PopTip>();
        GlobalData.Instance.GetComponent<CheckUpdateVersion>().LoginInit();

        AudioManager.AddAudioEffectBAudio(Resources.Load<AudioClip>("xbmsz"), 0.5f, null);
        AudioManager.Play_AudioEffectBDic(() =>
        {
            isStartMp3PlayDone = true;
        });
        // Blocks FairyGUI input until Init or GuangGaoEnd turns it back on.
        GRoot.inst.touchable = false;
        GlobalData.ISShowGuangGao = jsondata["Data"]["guanggao"].ValueAsBoolean();//判断是否显示广告
        GlobalData.ISHandClose = jsondata["Data"]["ishandclose"].ValueAsBoolean();//是否可手动关闭
        GlobalData.GuangGaoTime = jsondata["Data"]["guanggaotime"].ValueAsInt();//广告播放时间
        GlobalData.SZGuanKa = jsondata["Data"]["szguanka"].ValueAsInt();//数字最高可打过关卡
        text_time.text = GlobalData.GuangGaoTime + "秒";
        if (GlobalData.ISShowGuangGao)
        {
            loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "info/szinfo1.png", "ad");
            loader.StartDownAssetBundle(() => { ShowGuangGao(); });
        }
        else
        {
            StartCoroutine(OnStartLoadDone());
        }
    }

    IEnumerator OnStartLoadDone()
    {
        yield return new WaitUntil(() => { return GlobalData.IsStartLoadDone; });
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitUntil(() => { return isStartMp3PlayDone; });
        GlobalData.Instance.StartLogoCanvas.SetActive(false);
        IsGuangGaoEnd = true;
        GRoot.inst.touchable = true;
    }

    void GuangGaoEnd()
    {
        GlobalData.Instance.StartLogoCanvas.SetActive(false);
        IsGuangGaoEnd = true;
        GRoot.inst.touchable = true;
    }

    public override void Update()
    {
        if (time < GlobalData.GuangGaoTime && isPlayGuangGao)
        {
            time += Time.deltaTime;
            // The shown value starts one above GuangGaoTime. With 5, at 0.5 seconds (int)time is
            // 0, so the label reads 6.
            text_time.text = (GlobalData.GuangGaoTime - ((int)time - 1)).ToString();
        }
    }
}
