/*
 * Builds the 童谣 page for the entry in the static jd and zuid, and plays it in one of two modes
 * that share ShiScrollNum and the Panel_Line highlights. Start queues the audio and the UI
 * package, then ShowUI builds one row per '$'-separated line and starts LingDu. LingDu plays the
 * whole clip on audioSource and moves the highlight each time playtime, which Update advances only
 * while that source plays, reaches the next value in the '|'-separated interval. FollowDu instead
 * queues the title clip and each line clip on AudioManager, attaching the highlight changes to the
 * clips. OnClick switches modes, pauses, or opens other screens.
 */
using FairyGUI;
using LitJson;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/*
 * 童谣
 */
public class TongYaoUI : FGUI
{
    /// <summary>
    /// Every audio path and loader key is built from this id; for zuid 12: files "12.mp3",
    /// "12_bt.mp3", "12_1.mp3"…, keys "TSAll12", "TSBT12_bt", "TSJu12_1"….
    /// </summary>
    public static int zuid;

    private string biaoti;
    /// <summary>
    /// Static and shared across instances; "ju1" holds the lines separated by '$', and "interval"
    /// holds seconds separated by '|'.
    /// </summary>
    public static JsonData jd;
    private GList List_Title;//List元素 
    private GList List_Shi;//List整诗 
    private GButton Btn_Play;
    private GLoader Sliderbg;
    private GLoader Slider;
    private GImage ScrollBall;
    private AudioSource audioSource;
    private GTextField Text_Time;//音频时间
    private string interval;//每句朗读时间
    /// <summary>
    /// Reset by LingDu at each step and increased in Update only while audioSource plays, so
    /// pausing also freezes the highlight timing.
    /// </summary>
    private float playtime = 0;//每句朗读时间
    /// <summary>
    /// While true, Update skips its reset of the progress bar and highlights when audioSource is
    /// idle.
    /// </summary>
    public bool isFollow = false;//跟读播放
    private bool isFollowStop = false;//跟读播放
    /// <summary>
    /// Static, so the last chosen button survives this panel being disposed and receives focus when
    /// the panel reopens; Btn_Return clears it.
    /// </summary>
    public static string TVChoiceBtnName;
    GComponent gcom;
    /// <summary>
    /// Index of the highlighted line row; -1 means the title is still being read.
    /// </summary>
    private int ShiScrollNum = -1;


    public override void Awake()
    {

    }

    public override void Start()
    {

        // Takes the fourth AudioSource on "AudioMananger"; the null clip makes Update return early
        // until LingDu assigns one.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;
        //加载音频
        if (IsWeb)
        {
            //诗MP3
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //标题MP3
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
        {
            //诗MP3
            loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //标题MP3
            loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");
        }
        else
        {
            //诗MP3
            loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + ".mp3", "TSAll" + zuid);
            //标题MP3
            loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_bt.mp3", "TSBT" + zuid + "_bt");
        }

        //句MP3
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            if (IsWeb)
            {
                //句MP3
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
            {
                //句MP3
                loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
            }
            else
            {
                //句MP3
                loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/tangshi/mp3/" + zuid + "_" + (i + 1) + ".mp3", "TSJu" + zuid + "_" + (i + 1));
            }

        }

        //加载资源包
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "tongyaoui.unity3d");
            // The bundle and the queued clips download together, and ShowUI runs only in the
            // callback, so LingDu can fetch the clips by key.
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "tongyaoui.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("tongyaoui");
            // The package is already registered locally, but StartDownAssetBundle still runs so
            // the queued audio loads before ShowUI.
            loader.StartDownAssetBundle(ShowUI);
        }
    }
    private void ShowUI()
    {
        AddGuiToScreen("TongYaoUI", "TongYaoUI");

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_MyWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_OtherWork").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Try").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Listen").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Play").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Follow").onClick.Add(OnClick);

        List_Title = contentPane.GetChild("List_Title").asList;
        // Pooled items are cleared before refilling so a rebuild does not append to old rows.
        List_Title.RemoveChildrenToPool();
        List_Shi = contentPane.GetChild("List_Shi").asList;
        List_Shi.RemoveChildrenToPool();

        Btn_Play = contentPane.GetChild("Btn_Play").asButton;

        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00/00:00";

        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        biaoti = jd["Data"]["biaoti"].ValueAsString();
        interval = jd["Data"]["interval"].ValueAsString();
        // One title item per character; e.g. a five-character biaoti gives five Text_Zi items.
        for (int i = 0; i < biaoti.Length; i++)
        {
            GComponent com = List_Title.AddItemFromPool().asCom;
            com.GetChild("Text_Zi").asTextField.text = biaoti.ToCharArray()[i].ToString();
        }
        string ju = jd["Data"]["ju1"].ValueAsString();
        string jupy = jd["Data"]["ju1_py"].ValueAsString();
        int index = -1;
        int index2 = 0;
        // Each '$' segment becomes one List_Shi row with its spaces removed, and each remaining
        // character becomes an item in that row's List_Line; row i pairs with clip i+1 and
        // interval entry 1+i.
        for (int i = 0; i < ju.Split('$').Length; i++)
        {
            Debug.Log(ju.Split('$')[i]);
            string line = ju.Split('$')[i];
            line = line.Replace(" ", "");
            GComponent ShiCom = List_Shi.AddItemFromPool().asCom;
            ShiCom.GetChild("List_Line").asList.RemoveChildrenToPool();

            for (int j = 0; j < line.ToCharArray().Length; j++)
            {
                if (j < line.ToCharArray().Length)
                {
                    index++;
                }
                // A negative gap draws the characters closer together than their item width.
                ShiCom.GetChild("List_Line").asList.columnGap = -15;
                GComponent com = ShiCom.GetChild("List_Line").asList.AddItemFromPool().asCom;
                com.GetChild("Text_Zi").asTextField.text = line.ToCharArray()[j].ToString();

                if (GlobalData.PinYinSwitch && j < line.ToCharArray().Length)
                {
                    string Yin = com.GetChild("Text_Zi").asTextField.text;
                    Yin = Regex.Replace(Yin, @"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;""‘’“”-]", "");
                    index2++;
                }

            }
        }
        // Playback starts automatically once the rows exist.
        StartCoroutine(LingDu());
        Invoke("AddTVFarme", 0.1f);

    }
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_OtherWork"));
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(contentPane.GetChild("Btn_MyWork"));
        AddFarme(contentPane.GetChild("Btn_Play"));
        AddFarme(contentPane.GetChild("Btn_Try"));
        AddFarme(contentPane.GetChild("Btn_Listen"));
        AddFarme(contentPane.GetChild("Btn_Follow"));

        // Focuses the button remembered from the last visit, defaulting to Btn_OtherWork.
        if (!string.IsNullOrEmpty(TVChoiceBtnName))
        {
            ShowFarme(contentPane.GetChild(TVChoiceBtnName));
        }
        else
        {
            ShowFarme(contentPane.GetChild("Btn_OtherWork"));
        }

    }



    /// <summary>
    /// 逐行吟诵跟读
    /// </summary>
    /// <returns></returns>
    public IEnumerator LingDu()
    {
        Btn_Play.grayed = false;
        Btn_Play.touchable = true;
        playtime = 0;
        ShiScrollNum = -1;

        // The full clip is fetched by the key queued in Start; AudioManager is cleared so clips
        // queued by FollowDu do not overlap.
        audioSource.clip = loader.GetAudio("TSAll" + zuid, false);
        AudioManager.AudioManagerDispose();
        PlayZuoPin();
        Btn_Play.selected = true;
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        // All highlights are hidden first, then the title is lit while its part of the clip plays.
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }

        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        // Waits for interval entry 0; since playtime grows only in Update while the source plays,
        // a paused clip holds the coroutine here.
        yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[0]));
        //开始计时
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            // Reset per line so each wait measures only that line's own duration.
            playtime = 0;
            ShiScrollNum += 1;
            // The first line turns off the title highlight; later lines turn off the previous row.
            if (ShiScrollNum == 0)
            {
                for (int z = 0; z < List_Title.numChildren; z++)
                {
                    List_Title.GetChildAt(z).asCom.GetChild("Panel_Zi").visible = false;
                }
            }
            else if (ShiScrollNum > 0)
            {
                List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
            }
            if (List_Shi.numChildren > ShiScrollNum + 2)
            {
                List_Shi.ScrollToView(ShiScrollNum + 2);
            }
            else if (List_Shi.numChildren > ShiScrollNum + 1)
            {
                List_Shi.ScrollToView(ShiScrollNum + 1);
            }
            else
            {
                List_Shi.ScrollToView(ShiScrollNum);
            }
            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
            // interval needs at least one more entry than there are lines, or Split indexing
            // throws here.
            yield return new WaitUntil(() => playtime >= float.Parse(interval.Split('|')[1 + i]));
        }

    }
    public void FollowDu()
    {
        Slider.scaleX = 0;
        // The ball's centre sits on the slider's right edge; at scale 0 that puts x at minus half
        // the ball width.
        ScrollBall.x = Slider.width * Slider.scaleX - (ScrollBall.width / 2);
        //播放按钮置灰
        Btn_Play.selected = false;
        // The play button is disabled because this mode plays through AudioManager, not
        // audioSource.
        Btn_Play.grayed = true;
        Btn_Play.touchable = false;
        Text_Time.text = "00:00";
        ShiScrollNum = -1;
        AudioManager.AudioManagerDispose();
        Btn_Play.selected = true;
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }


        // The title clip is queued with delay 0, and its delegate lights the title.
        AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSBT" + zuid + "_bt", false), 0, delegate ()
        {
            for (int z = 0; z < List_Title.numChildren; z++)
            {
                List_Title.GetChildAt(z).asCom.GetChild("Panel_Zi").visible = true;
            }

        });

        //啥时候播放下句
        float dealyTime = loader.GetAudio("TSBT" + zuid + "_bt", false).length;
        for (int i = 0; i < jd["Data"]["ju1"].ValueAsString().Split('$').Length; i++)
        {
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("TSJu" + zuid + "_" + (i + 1), false), dealyTime, delegate ()
            {

                // Each delegate advances the shared index instead of using i, so the delegates
                // must fire in line order for the right row to light.
                ShiScrollNum += 1;
                dealyTime = loader.GetAudio("TSJu" + zuid + "_" + (ShiScrollNum + 1), false).length + 2;
                if (ShiScrollNum == 0)
                {
                    for (int z = 0; z < List_Title.numChildren; z++)
                    {
                        List_Title.GetChildAt(z).asCom.GetChild("Panel_Zi").visible = false;
                    }
                }
                else if (ShiScrollNum > 0)
                {
                    List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
                }


                List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
                if (List_Shi.numChildren > ShiScrollNum + 2)
                {
                    List_Shi.ScrollToView(ShiScrollNum + 2);
                }
                else if (List_Shi.numChildren > ShiScrollNum + 1)
                {
                    List_Shi.ScrollToView(ShiScrollNum + 1);
                }
                else
                {
                    List_Shi.ScrollToView(ShiScrollNum);
                }

            });
        }

        // The closing delegate hides whichever row was highlighted last.
        AudioManager.Play_AudioEffectBDic(delegate ()
        {
            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false;
        });
    }

    /// <summary>
    /// Toggles audioSource: plays when it is idle and pauses when it is playing.
    /// </summary>
    private void PlayZuoPin()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }
    }

    /// <summary>
    /// Run before either mode restarts: clears the AudioManager queue, sets its volume back to 1,
    /// and returns the line index to the title phase.
    /// </summary>
    void ShiScrollInit()
    {
        AudioManager.AudioManagerDispose();
        AudioManager.AudioEffectVolumns = 1;
        Btn_Play.selected = false;
        ShiScrollNum = -1;
    }

    /// <summary>
    /// A full-panel loading overlay, kept in gcom so the rename callback can dispose it.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }
    private void OnClick(EventContext e)
    {
        string goname = (e.sender as GObject).name;
        Debug.Log(goname);
        AudioManager.AudioEffectVolumns = 1;
        switch (goname)
        {
            case "Btn_Return":
                {
                    // Clearing the remembered button makes the next visit focus Btn_OtherWork; the
                    // HappySquareUI panel is then shown again.
                    TVChoiceBtnName = "";
                    AudioManager.AudioManagerDispose();
                    StopAllCoroutines();
                    PlayExitSound();
                    Dispose(false);
                    GlobalData.Instance.GetComponent<HappySquareUI>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<HappySquareUI>().contentPane.visible = true;
                    break;
                }
            case "Btn_MyWork":
                {
                    TVChoiceBtnName = "Btn_MyWork";
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    StopAllCoroutines();
                    // On TV this panel is disposed; elsewhere it is hidden and its frames removed,
                    // so it can be shown again after MyTongYaoWork closes.
                    if (IsTv)
                    {
                        Dispose(false);
                    }
                    else
                    {
                        HideAllFarme();
                        contentPane.visible = false;
                    }


                    GlobalData.Instance.gameObject.AddComponent<MyTongYaoWork>();
                    break;
                }
            case "Btn_OtherWork":
                {
                    TVChoiceBtnName = "Btn_OtherWork";
                    StopAllCoroutines();
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    if (IsTv)
                    {
                        Dispose(false);
                    }
                    else
                    {
                        HideAllFarme();
                        contentPane.visible = false;
                    }
                    OtherWrokTongYao other = GlobalData.Instance.gameObject.AddComponent<OtherWrokTongYao>();
                    // The new screen receives this entry's id and title.
                    other.zuid = zuid;
                    other.BTName = biaoti;
                    break;
                }
            case "Btn_Try":
                {
                    //弹框提示到移动设备上录制
                    if (IsWeb || IsTv)
                    {
                        // Recording is not offered on web or TV; the frames stay hidden until the
                        // tip closes.
                        HideAllFarme();
                        GlobalData.popTip.Show("请到移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE, null, () => { ShowAllFarme(); });
                    }
                    else
                    {
                        //无名字弹框设置名称
                        if (GlobalData.UserBbName == GlobalData.UserAccount || GlobalData.UserBbName == "游客")
                        {
                            // A name prompt appears first when the user's name still equals the
                            // account or is "游客".
                            GComponent Com_ChangeName = UIPackage.CreateObject("Public", "Com_ChangeName").asCom;
                            Com_ChangeName.width = contentPane.width;
                            Com_ChangeName.height = contentPane.height;
                            GTextField Text_Name = Com_ChangeName.GetChild("Text_Name").asTextField;
                            Text_Name.text = "";
                            contentPane.AddChild(Com_ChangeName);
                            //关闭页面
                            Com_ChangeName.GetChild("Btn_Close").onClick.Add(delegate ()
                            {
                                Com_ChangeName.Dispose();
                            });
                            //修改名称
                            Com_ChangeName.GetChild("Btn_Confirm").onClick.Add(delegate ()
                            {
                                // Empty names are rejected, and names whose GetStringLength
                                // exceeds 10 are rejected too.
                                if (string.IsNullOrEmpty(Text_Name.text))
                                {
                                    GlobalData.popTip.Show("名字不能为空", PopType.POPTYPE_RIGTH_CLOSE);
                                    return;
                                }

                                if (GlobalData.Instance.GetStringLength(Text_Name.text) > 10)
                                {
                                    GlobalData.popTip.Show("名字大于限制长度，中文最多取5个，英文最多取10个！", PopType.POPTYPE_RIGTH_CLOSE);
                                    return;
                                }
                                // The overlay stays up while UpdateUserName runs; the callback
                                // removes it and parses the "UpdateUserName" response.
                                AddProgressTwo();
                                XmlCommand.UpdateUserName(Text_Name.text, loader);
                                loader.StartDownAssetBundle(() =>
                                {
                                    if (gcom != null)
                                    {
                                        gcom.Dispose();
                                    }
                                    JsonData json = JsonMapper.ToObject(loader.GetString("UpdateUserName"));
                                    // Code 0 is treated as success: the name is stored, MainUI is
                                    // refreshed and the recording screen opens with jd; any other
                                    // code shows the returned Msg.
                                    if (json["Code"].ValueAsInt() == 0)
                                    {
                                        Com_ChangeName.Dispose();
                                        GlobalData.UserBbName = Text_Name.text;
                                        GlobalData.Instance.GetComponent<MainUI>().ChangeUesrInfo();
                                        StopAllCoroutines();
                                        AudioManager.AudioManagerDispose();
                                        GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
                                    }
                                    else
                                    {
                                        GlobalData.popTip.Show(json["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE, null, null, "", 3f);
                                    }
                                }, false);
                            });
                        }
                        else
                        {
                            // Users who already have a name go straight to LeYuanLuYin with this
                            // entry's jd.
                            AudioManager.AudioManagerDispose();
                            StopAllCoroutines();
                            GlobalData.Instance.gameObject.AddComponent<LeYuanLuYin>().jd = jd;
                        }
                    }



                    break;
                }
            case "Btn_Listen":
                {
                    AudioManager.AudioManagerDispose();
                    // CancelInvoke also drops a pending AddTVFarme when the button is clicked
                    // within 0.1 s of ShowUI.
                    CancelInvoke();
                    ShiScrollInit();
                    isFollow = false;
                    StopAllCoroutines();
                    StartCoroutine(LingDu());
                    break;
                }
            case "Btn_Follow":
                {
                    AudioManager.AudioManagerDispose();
                    CancelInvoke();
                    ShiScrollInit();
                    // Set before FollowDu so Update does not reset the highlights while
                    // audioSource sits idle.
                    isFollow = true;
                    StopAllCoroutines();
                    FollowDu();
                    break;
                }
            case "Btn_Play":
                {
                    if (audioSource.isPlaying)
                    {
                        audioSource.Pause();
                    }
                    else
                    {
                        // At time 0 the highlight coroutine must begin again from the title, so
                        // LingDu restarts; otherwise playback resumes and playtime continues where
                        // it stopped.
                        if (audioSource.time == 0)
                        {
                            StopAllCoroutines();
                            StartCoroutine(LingDu());
                        }
                        else
                        {
                            if (!isFollowStop)
                            {
                                audioSource.Play();
                            }
                        }
                    }
                    break;
                }



        }
    }

    /// <summary>
    /// Formats seconds as mm:ss; 75.4 gives h 0, m 1, s 15, so "01:15". Hours are computed but left
    /// out of the result, so 3700 returns "01:40".
    /// </summary>
    private string ChangeTime(float time)
    {
        string strh = "";
        string strm = "";

        int h = (int)time / 3600;

        int m = (int)(time - h * 3600) / 60;

        int s = (int)(time - h * 3600) % 60;

        if (h < 10)
        {
            strh = "0" + h;
        }
        else
        {
            strh = "" + h;
        }

        if (m < 10)
        {
            strm = "0" + m;
        }
        else
        {
            strm = "" + m;
        }
        string strss = "";
        if (s < 10)
        {
            strss = "0" + s;
        }
        else
        {
            strss = "" + s;
        }

        return strm + ":" + strss;
    }

    public override void Update()
    {
        base.Update();
        if (audioSource.clip == null)
        {
            return;
        }

        if (audioSource.isPlaying)
        {
            // The only place playtime grows, which ties the LingDu waits to actual playback.
            playtime += Time.deltaTime;
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            ScrollBall.x = Slider.width * Slider.scaleX - (ScrollBall.width / 2);
            Text_Time.text = ChangeTime(audioSource.time);
        }
        else
        {
            // Outside follow mode, an idle source at time 0 resets the scroll, slider, timer and
            // highlights; this runs on every frame in that state.
            if (!isFollow && audioSource.time == 0)
            {
                // contentPane is null until ShowUI runs.
                if (contentPane == null)
                {
                    return;
                }
                List_Shi.ScrollToView(0);
                audioSource.time = 0;
                Slider.scaleX = 0;
                ScrollBall.x = Slider.width * Slider.scaleX - (ScrollBall.width / 2);
                Btn_Play.selected = false;
                Text_Time.text = "00:00";
                for (int i = 0; i < List_Shi.numChildren; i++)
                {
                    List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
                }


            }
        }


    }
    public override void OnDisable()
    {

    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
