/*
 * Drives the home screen of a FairyGUI-based learning app. Start queues server requests and audio
 * on the shared loader; when they finish, ShowUI reads the responses back by name, copies learning
 * progress, settings and profile data into GlobalData, and lays out the header and the paged map
 * list. ShowUI then waits for StartLogoUI.IsGuangGaoEnd, starts background music and runs
 * ChengJiuShow, which shows unread achievement popups one at a time before wiring clicks through
 * InitMianClickEvent or an opening animation. OnClick dispatches on the clicked object's name,
 * mostly hiding contentPane and adding another screen component to GlobalData.Instance.
 * ChangeState refetches and reapplies the same data on demand, OnApplicationPause reloads
 * everything after a day change, and Update enforces the study time limit from the settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using LitJson;
using ZXing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Most members read the cached fields below, which stay null until ShowUI assigns them, so
/// ChangeUesrInfo, ChangeState and OnClick can only work after ShowUI has run.
/// </summary>
public class MainUI:FGUI
{
    GTextField Text_LearnProgress;
    GTextField Text_AgeAndName;
    GTextField Text_Zan;
    GTextField Text_WXZan;
    GLoader Loader_Head;
    /// <summary>
    /// Parsed LearnWords response. ShowUI and ChangeState read Data.ZuId, IsTodayTask and WordId
    /// from it, and both also publish it as GlobalData.LearnJson.
    /// </summary>
    JsonData LearnJson;
    /// <summary>
    /// Parsed GetNotice response; NoticeSrcoll cycles through its Data array and shows each entry's
    /// Title.
    /// </summary>
    JsonData NoticeJson;
    GList List_Map;
    ScrollPane scrollPane;
    /// <summary>
    /// Reused for several responses in turn (WordList, GetSetting, GetUserInfo), so each read must
    /// come before the next reassignment; the progress text uses the WordList count before jd is
    /// overwritten with the settings.
    /// </summary>
    JsonData jd;
    /// <summary>
    /// Replaced in ShowUI and ChangeState by a newly added component, so the instance fetched in
    /// Start is only whatever component already existed.
    /// </summary>
    SZPublicLoader sZPublicLoader;
    GTextField Text_Notice;
    GComponent Com_DianDian;
    GComponent Com_Hua;

    GComponent CurrentMainCom;  //当前页面

    GComponent Com_StartMovie;

    GButton Btn_SaoSao;

    /// <summary>
    /// One-based index of the visible map page; onScrollEnd recomputes it and the opening animation
    /// uses currentMapID - 1 as a child index into List_Map.
    /// </summary>
    private int currentMapID=1;
    /// <summary>
    /// Number of map pages built into List_Map, items Map1 to Map4; the Btn_Last and Btn_Next child
    /// names are derived from the loop index.
    /// </summary>
    private int StoryMapNum = 4;

    /// <summary>
    /// True while the opening animation waits for the first tap on the learn button; OnClick clears
    /// it and only then calls InitMianClickEvent.
    /// </summary>
    bool isShowStartMovie=false;
    /// <summary>
    /// Seconds accumulated by Update each frame, converted by ChangeTime before comparing against
    /// the limit.
    /// </summary>
    float learnTimes = 0;
    /// <summary>
    /// Day of the month last recorded by Start or on pause; stays -1 until Start runs.
    /// </summary>
    private int day=-1;

    SZPublicLoader sZPublicLoade;
    /// <summary>
    /// Index into the notice Data array of the title currently shown; ChangeState reloads the
    /// notices without resetting it.
    /// </summary>
    private int noticeNum;
    // IOS跳转到App Store评论打分的函数，格式均为itms-apps://itunes.apple.com/cn/app/id + Apple ID
    [System.Runtime.InteropServices.DllImport("__Internal")]
    static extern private void GotoAppStore();

    /// <summary>
    /// Neither this nor the empty OnDisable and OnDestroy overrides call base, so any base logic
    /// for these Unity callbacks does not run for this screen.
    /// </summary>
    public override void Awake()
    {
    }

    /// <summary>
    /// Queues five requests and two audio files before downloading. ShowUI later reads the
    /// responses back under the names LearnWords, WordList, GetSetting, GetNotice and MyJiangZhang,
    /// so removing a request here breaks the matching read.
    /// </summary>
    public override void Start()
    {
        sZPublicLoader = GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>();
        // Touch on the whole FairyGUI root is switched on before anything is shown; ChangeState
        // and AddVipAchieveUI also toggle this flag.
        GRoot.inst.touchable = true;

        // Baseline for OnApplicationPause: a different day number on resume triggers ReLoadGame.
        day = System.DateTime.Today.Day;

        XmlCommand.LearnWords(loader);
        XmlCommand.WordList(loader);
        XmlCommand.GetSetting(loader);
        XmlCommand.GetNotice(loader);
        XmlCommand.MyJiangZhang(loader);
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/map1_begin.mp3");
        loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/backgroundmusic.mp3");
        // Web builds add the MainUI package by name and return early, so the local resource path
        // below runs only on other platforms. Both paths start ShowUI as a coroutine from the
        // download completion callback.
        if (IsWeb)
        {
            UIPackage.AddPackage("MainUI");

            loader.StartDownAssetBundle(() =>
            {
                StartCoroutine(ShowUI());
            });
            return;
        }

        AddGuiResByLocal("mainui");
        loader.StartDownAssetBundle(() => {
            //步骤2： 加载UI
            StartCoroutine(ShowUI());
        });
    }


    /// <summary>
    /// Runs an endless notice ticker. With at most one notice, the text scrolls only when wider
    /// than its parent, moving left by its own width over ceil(width * 0.01) seconds after a
    /// 2-second delay, then snapping back to x = 0 and repeating; text that fits stays still and
    /// the chain ends. For example, width 850 gives ceil(8.5) = 9 seconds.
    /// </summary>
    void NoticeSrcoll()
    {
        if (NoticeJson["Data"].ValueAsArray().Count<=1)
        {
            if (Text_Notice.width> Text_Notice.parent.width)
            {
                var tween = Text_Notice.TweenMoveX(-Text_Notice.width, Mathf.Ceil(Text_Notice.width * 0.01f));
                tween.SetEase(EaseType.Linear);
                tween.SetDelay(2);
                tween.OnComplete(() => {
                    Text_Notice.x = 0;
                    NoticeSrcoll();
                });
            }
            return;
        }
        // With several notices the index advances cyclically; for three notices it goes 0, 1, 2,
        // 0.
        if (noticeNum< NoticeJson["Data"].ValueAsArray().Count-1)
        {
            noticeNum++;
        }
        else
        {
            noticeNum = 0;
        }

        Text_Notice.text = NoticeJson["Data"].ValueAsArray()[noticeNum]["Title"].ValueAsString();
        // A title wider than its parent scrolls and re-enters this method when the tween ends; a
        // shorter one stays for 6 seconds. Invoke finds the method by its string name, so renaming
        // NoticeSrcoll silently stops the ticker.
        if (Text_Notice.width > Text_Notice.parent.width)
        {
            var tween = Text_Notice.TweenMoveX(-Text_Notice.width, Mathf.Ceil(Text_Notice.width * 0.01f));
            tween.SetEase(EaseType.Linear);
            tween.SetDelay(2);
            tween.OnComplete(() => {
                Text_Notice.x = 0;
                NoticeSrcoll();
            });
        }
        else
        {
            Invoke("NoticeSrcoll",6);
        }
    }
    /// <summary>
    /// Builds the home screen from the finished downloads in a fixed order: notices, learning
    /// state, optional preloads, profile header, progress text, settings, button layout and map
    /// list. It then yields until the logo sequence reports StartLogoUI.IsGuangGaoEnd, and only
    /// after that plays music and starts ChengJiuShow, which is what attaches the click handlers.
    /// </summary>
    IEnumerator ShowUI()
    {
        // OnClick reads LearnSetup to choose which learning step to open; writing 0 here makes the
        // first step the default after each start.
        PlayerPrefs.SetInt("LearnSetup", 0);
        AddGuiToScreen("MainUI", "MainUI");
        contentPane.GetChild("Text_Version").asTextField.text = "小笨猫识字：V" + GlobalData.Version;

        Com_DianDian = contentPane.GetChild("Com_DianDian").asCom;
        Com_StartMovie = contentPane.GetChild("Com_StartMovie").asCom;
        Com_Hua = contentPane.GetChild("Com_Hua").asCom;
        contentPane.GetChild("Btn_SJKC").visible = false;
        contentPane.GetChild("Btn_Proposal").visible = false;

        // NoticeSrcoll compares the width of this text with the width of its parent to decide
        // whether to scroll.
        Text_Notice = contentPane.GetChild("Com_Scroll").asCom.GetChild("Text_Notice").asTextField;
        NoticeJson = JsonMapper.ToObject(loader.GetString("GetNotice", false));
        // With several notices, NoticeSrcoll immediately advances to index 1, so this first title
        // is replaced at once.
        Text_Notice.text = NoticeJson["Data"].ValueAsArray()[noticeNum]["Title"].ValueAsString();
        NoticeSrcoll();

        Text_LearnProgress = contentPane.GetChild("Text_LearnProgress").asTextField;
        Text_AgeAndName = contentPane.GetChild("Text_AgeAndName").asTextField;
        Text_Zan = contentPane.GetChild("Text_Zan").asTextField;
        Text_WXZan = contentPane.GetChild("Text_WXZan").asTextField;
        Loader_Head = contentPane.GetChild("Com_Head").asCom.GetChild("Com_HeadMask").asCom.GetChild("Loader_Head").asLoader;

        // Code 0 means success. Each Data field is applied only when present; a missing field
        // keeps the previous GlobalData value.
        LearnJson = JsonMapper.ToObject(loader.GetString("LearnWords", true));
        if (LearnJson["Code"].ValueAsInt()==0)
        {

            if (LearnJson["Data"]["ZuId"]!=null)
            {
                GlobalData.LearnZuId = LearnJson["Data"]["ZuId"].ValueAsInt();
            }
            GlobalData.LoadZuId = GlobalData.LearnZuId;
            if (LearnJson["Data"]["IsTodayTask"]!=null)
            {
                GlobalData.IsTodayTaskDone = LearnJson["Data"]["IsTodayTask"].ValueAsBoolean();
            }
            if (LearnJson["Data"]["WordId"]!=null)
            {
                // WordId is a pipe-separated list, so the count is the number of pieces; a|b|c
                // gives 3. An empty string still splits into one piece and gives 1.
                GlobalData.LearnZiCount = LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length;
            }

            // A group id above 90 counts as the whole course being finished: the flags are forced
            // to done and the loaded group is capped at 90, while LearnZuId keeps the server
            // value.
            if (GlobalData.LearnZuId> 90 )
            {
                GlobalData.IsTodayTaskDone = true;
                GlobalData.ZiAllLearnDone = true;
                GlobalData.LearnZiCount = 6;
                GlobalData.LoadZuId = 90;
            }
        }
        else
        {
            // On a non-zero Code the server message is shown and the learning values in GlobalData
            // keep what they held before.
            GlobalData.popTip.Show(LearnJson["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
        }
        GlobalData.LearnJson = LearnJson;

        // A new SZPublicLoader component is added on every run. Preloading starts only when the
        // course is unfinished, today's task is open and the build is not TV; web builds preload
        // only the first step.
        sZPublicLoader = GlobalData.Instance.gameObject.AddComponent<SZPublicLoader>();
        if (!GlobalData.ZiAllLearnDone&&!IsTv && !GlobalData.IsTodayTaskDone) {
            //步骤3:设置学习前加载资源
            sZPublicLoader.LearnSetup1Load();
            if (!IsWeb) {
                sZPublicLoader.LearnSetup2Load();
                sZPublicLoader.LearnSetup3Load();
            }
        } 


        //步骤4：加载UI
        jd = JsonMapper.ToObject(loader.GetString("WordList", true));
        Text_Zan.text = "" +GlobalData.Zan;
        Text_WXZan.text = "" + GlobalData.WXZan;

        Text_AgeAndName.text = GlobalData.Age + "岁  " + GlobalData.UserBbName;
        // The sex toggle is selected only when GlobalData.UserSex equals that exact literal; any
        // other value, including an empty one, deselects it.
        if (GlobalData.UserSex=="男")
        {
            contentPane.GetChild("Btn_XB").asButton.selected = true;
        }
        else
        {
            contentPane.GetChild("Btn_XB").asButton.selected = false;
        }
        // The head image loads only when a face URL is known. The cast to MyGLoader relies on the
        // loader extension registered through UIObjectFactory.SetLoaderExtension, as ReLoadGame
        // does.
        if (!string.IsNullOrEmpty(GlobalData.Face))
        {
            ((MyGLoader)Loader_Head).AddUrl(GlobalData.Face,true);
        }
        // Progress is shown as learned characters over a fixed total, six per group. A finished
        // course uses the WordList count * 6, a finished day uses ZuId * 6, and otherwise the
        // current group is not yet learned, so ZuId 5 shows (5 - 1) * 6 = 24.
        if (GlobalData.ZiAllLearnDone)
        {
            if (jd["Data"]!=null)
            {
                Text_LearnProgress.text = "学习进度:" + (jd["Data"].Count* 6) + "/3240";
            }
        }
        else if (GlobalData.IsTodayTaskDone)
        {
            if (LearnJson["Data"]["ZuId"]!=null)
            {
                Text_LearnProgress.text = "学习进度:" + (LearnJson["Data"]["ZuId"].ValueAsInt() * 6) + "/3240";
            }
        }
        else
        {
            if (LearnJson["Data"]["ZuId"]!=null)
            {
                Text_LearnProgress.text = "学习进度:" + ((LearnJson["Data"]["ZuId"].ValueAsInt()-1) * 6)+ "/3240";
            }
        }
        // jd now switches to the settings response, whose values the rest of the app reads from
        // GlobalData.
        jd = JsonMapper.ToObject(loader.GetString("GetSetting", true));
        GlobalData.TiaoZi = jd["Data"]["TiaoZi"].ValueAsString();
        GlobalData.PinYinSwitch = jd["Data"]["PinYin"].ValueAsBoolean();
        GlobalData.PinDuSwitch = jd["Data"]["PinDu"].ValueAsBoolean();
        GlobalData.IsPlayBackMusic = jd["Data"]["YingYue"].ValueAsBoolean();

        // DayGroup sets exactly one of three flags: 1 selects the first, 2 the second, and any
        // other value, including 0, the third. ChangeState checks DayGroup2 and DayGroup3 to
        // decide whether to preload again.
        if (jd["Data"]["DayGroup"].ValueAsInt()==1)
        {
            GlobalData.DayGroup1 = true;
            GlobalData.DayGroup2 = false;
            GlobalData.DayGroup3 = false;
        }
        else if (jd["Data"]["DayGroup"].ValueAsInt() == 2)
        {
            GlobalData.DayGroup1 = false;
            GlobalData.DayGroup2 = true;
            GlobalData.DayGroup3 = false;
        }
        else
        {
            GlobalData.DayGroup1 = false;
            GlobalData.DayGroup2 = false;
            GlobalData.DayGroup3 = true;
        }

        // TimeManage maps to the minute limit that Update checks: 1 gives 20, 2 gives 30, anything
        // else 999999. ChangeTime never returns more than 59, so with the last value the rest
        // prompt never appears.
        if (jd["Data"]["TimeManage"].ValueAsInt()== 1)
        {
            GlobalData.LearnTime = 20;
        }
        else if (jd["Data"]["TimeManage"].ValueAsInt()== 2)
        {
            GlobalData.LearnTime = 30;
        }
        else
        {
            GlobalData.LearnTime = 999999;
        }

        // The scan button is hidden on TV and web builds; OnClick also checks for a camera before
        // opening the scanner.
        Btn_SaoSao = contentPane.GetChild("Btn_SaoSao").asButton;
        if (IsTv || IsWeb)
        {
            Btn_SaoSao.visible = false;
        }
        List_Map = contentPane.GetChild("List_Map").asList;

        contentPane.GetChild("Btn_SJKC").visible = true;
        // Without the app flagged by IsWeiXinInstall, Btn_XiaoGuo is hidden and Btn_SJKC moves 100
        // to the right.
        if (GlobalData.IsWeiXinInstall)
        {
            contentPane.GetChild("Btn_XiaoGuo").visible = true;
        }
        else
        {
            contentPane.GetChild("Btn_XiaoGuo").visible = false;
            contentPane.GetChild("Btn_SJKC").x += 100;
        }
        // The VIP badge and its click handler appear only for VIP users. Btn_SJKC is hidden again
        // a few lines below, whatever this branch sets.
        if (GlobalData.IsVIP)
        {
            contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").visible = true;
            contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").onClick.Add(OnClick);
            contentPane.GetChild("Btn_SJKC").visible = false;
        }
        else
        {
            contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").visible = false;
            contentPane.GetChild("Btn_SJKC").visible = true;
        }
        // Positions are chained in steps of 100: Btn_XiaoGuo always moves right by 100, and
        // Btn_SaoSao sits 100 to its left when it is visible or takes its place when it is hidden.
        contentPane.GetChild("Btn_XiaoGuo").x += 100;
        contentPane.GetChild("Btn_SJKC").visible = false;
        if (contentPane.GetChild("Btn_XiaoGuo").visible)
        {
            Btn_SaoSao.x = contentPane.GetChild("Btn_XiaoGuo").x -100;
        }
        else
        {
            Btn_SaoSao.x = contentPane.GetChild("Btn_XiaoGuo").x;
        }
        // GotoAppStore binds to a native function linked into the player, and the feedback button
        // that calls it is made visible only on iPhone and the macOS editor, placed 100 left of
        // Btn_SaoSao.
        if (Application.platform==RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            contentPane.GetChild("Btn_Proposal").visible = true;
            contentPane.GetChild("Btn_Proposal").x = Btn_SaoSao.x - 100;
        }


        // The list is emptied here and filled later, either by InitMianClickEvent or by the
        // opening-animation branch of ChengJiuShow.
        List_Map.RemoveChildrenToPool();
        scrollPane = List_Map.scrollPane;

        // A global UIConfig value, so it applies beyond List_Map to other scroll panes that use
        // the default; a lower rate makes flicks stop sooner.
        UIConfig.defaultScrollDecelerationRate = 0.5f;
        GlobalData.IsStartLoadDone = true;

        // WaitUntil polls the static flag once per frame. Until it becomes true, no music plays,
        // no achievements show and none of the home buttons have click handlers.
        yield return new WaitUntil(() => {
            return StartLogoUI.IsGuangGaoEnd;
        });
        //保证开场动画播放完成后播放背景音乐
        PlayBackGround();
        StartCoroutine(ChengJiuShow());
    }

    /// <summary>
    /// VIP力量到账 更新用户信息
    /// </summary>
    public void ChangeUesrInfo()
    {
        // Repeats the header refresh from ShowUI with the current GlobalData values; it needs
        // ShowUI to have assigned Text_AgeAndName and Loader_Head first.
        Text_AgeAndName.text = GlobalData.Age + "岁  " + GlobalData.UserBbName;
        if (GlobalData.UserSex == "男")
        {
            contentPane.GetChild("Btn_XB").asButton.selected = true;
        }
        else
        {
            contentPane.GetChild("Btn_XB").asButton.selected = false;
        }
        if (!string.IsNullOrEmpty(GlobalData.Face))
        {
            ((MyGLoader)Loader_Head).AddUrl(GlobalData.Face, true);
        }
    }

    /// <summary>
    /// Registers the settings button; InitMianClickEvent schedules it by string name through Invoke
    /// with a 0.1-second delay, so this handler is attached a moment after the others.
    /// </summary>
    void Touchable()
    {
        contentPane.GetChild("Btn_Setting").onClick.Add(OnClick);
    }

    /// <summary>
    /// Clears all focus frames, registers the shared OnClick handler on the top-bar buttons and
    /// rebuilds the map pages from the pool with their own handlers. It runs from ChengJiuShow, or
    /// from OnClick after the opening animation, and it needs List_Map and Btn_SaoSao from ShowUI.
    /// </summary>
    void InitMianClickEvent()
    {
        RemoveAllFarme();
        Loader_Head.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Achievement").onClick.Add(OnClick);
        Invoke("Touchable", 0.1f);

        contentPane.GetChild("Btn_GuanZhu").onClick.Add(OnClick);
        contentPane.GetChild("Btn_ZiKu").onClick.Add(OnClick);
        contentPane.GetChild("Btn_XiaoGuo").onClick.Add(OnClick);
        contentPane.GetChild("Btn_SJKC").onClick.Add(OnClick);
        contentPane.GetChild("Btn_Proposal").onClick.Add(OnClick);
        Btn_SaoSao.onClick.Add(OnClick);
        List_Map.RemoveChildrenToPool();
        // Page i uses item Map(i + 1) with buttons Btn_Last(i) and Btn_Next(i + 2). For page 0
        // that is Map1, Btn_Last0 and Btn_Next2, and Btn_Next2 is hidden there.
        for (int i = 0; i < StoryMapNum; i++)
        {
            GComponent storyMap = List_Map.AddItemFromPool("ui://MainUI/Map" + (i + 1)).asCom;
            //前一章节按钮控制显示
            if (i == 0)
            {
                storyMap.GetChild("Btn_Next" + (i + 2)).visible = false;
            }
            storyMap.GetChild("Btn_Last" + i).onClick.Add(OnClick);
            storyMap.GetChild("Btn_Next" + (i + 2)).onClick.Add(OnClick);

            storyMap.GetChild("Btn_LearnCenter").onClick.Add(OnClick);
            storyMap.GetChild("Btn_TangPoetry").onClick.Add(OnClick);
            storyMap.GetChild("Btn_Review").onClick.Add(OnClick);
            storyMap.GetChild("Btn_ChildStory").onClick.Add(OnClick);
            // Only the first page gets the playground handler and becomes CurrentMainCom, which
            // AddTVFarme uses for its map-button frames.
            if (i == 0)
            {
                storyMap.GetChild("Btn_LeYuan").onClick.Add(OnClick);
                CurrentMainCom = storyMap;
            }

            // Each page is sized to the full content pane, so one page fills the view and
            // onScrollEnd can derive the page from the scroll offset.
            storyMap.width = contentPane.width;
            storyMap.height = contentPane.height;
        }

        // TV builds also get focus frames right after the handlers are in place.
        if (IsTv)
        {
            AddTVFarme();
        }
    }

    /// <summary>
    /// Places focus frames for TV builds, passing -40, -40 for the map buttons on CurrentMainCom
    /// and 0, 0 for the top-bar buttons. CurrentMainCom must already be set by InitMianClickEvent,
    /// or the first call fails.
    /// </summary>
    public void AddTVFarme()
    {
        AddFarme(CurrentMainCom.GetChild("Btn_LearnCenter"), false, -40, -40);
        AddFarme(contentPane.GetChild("Btn_Achievement"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_Setting"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_GuanZhu"), false, 0, 0);
        AddFarme(contentPane.GetChild("Btn_ZiKu"), false, 0, 0);
        AddFarme(CurrentMainCom.GetChild("Btn_TangPoetry"), false, -40, -40);
        AddFarme(CurrentMainCom.GetChild("Btn_Review"), false, -40, -40);
        AddFarme(CurrentMainCom.GetChild("Btn_ChildStory"), false, -40, -40);
        AddFarme(CurrentMainCom.GetChild("Btn_LeYuan"), false, -40, -40);
    }

    /// <summary>
    /// Shows pending achievement popups one at a time, then the flower reward, then sets up
    /// interaction on the home screen. For each entry whose IsRead is false, it opens an
    /// AchieveOpen panel over a loading overlay, downloads the image and audio named after the
    /// entry Id, and waits until the close button clears the panel. With two unread entries, the
    /// second popup appears only after the first is closed.
    /// </summary>
    IEnumerator ChengJiuShow()
    {
        JsonData tempjd = JsonMapper.ToObject(loader.GetString("MyJiangZhang", false));
        for (int i = 0; i < tempjd["Data"].ValueAsArray().Count; i++)
        {
            if (!tempjd["Data"].ValueAsArray()[i]["IsRead"].ValueAsBoolean())
            {
                int cjnum = tempjd["Data"].ValueAsArray()[i]["Id"].ValueAsInt();
                GComponent AchieveOpen = UIPackage.CreateObject("Public", "AchieveOpen").asCom;
                AchieveOpen.width = contentPane.width;
                AchieveOpen.height = contentPane.height;
                contentPane.AddChild(AchieveOpen);
                AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";
                AchieveOpen.GetChild("Text_Introduce").asTextField.text = "";
                GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                gcom.width = contentPane.width;
                gcom.height = contentPane.height;
                contentPane.AddChild(gcom);

                // Files are named by Id: Id 7 loads chengjiu/pic/7_1.png and chengjiu/mp3/7_2.mp3
                // under GlobalData.LibRemote, and the same URLs read them back from the loader in
                // the callback.
                loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "chengjiu/pic/" + cjnum + "_1.png");
                loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + cjnum + "_2.mp3");
                loader.StartDownAssetBundle(()=> {

                    gcom.Dispose();

                    AudioManager.AudioManagerDispose();
                    AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "chengjiu/mp3/" + cjnum + "_2.mp3"), 0, null);
                    AudioManager.Play_AudioEffectBDic();


                    AchieveOpen.GetChild("Img_Suo").visible = false;
                    AchieveOpen.GetController("c1").SetSelectedIndex(0);
                    // The introduction is looked up at index cjnum - 1 of the Data array, so Id 7
                    // reads the Message of the seventh entry.
                    AchieveOpen.GetChild("Text_Introduce").asTextField.text = tempjd["Data"].ValueAsArray()[cjnum - 1]["Message"].ValueAsString();
                    Texture texture = loader.GetTextureData(GlobalData.LibRemote + "chengjiu/pic/" + cjnum + "_1.png");
                    ((MyGLoader)AchieveOpen.GetChild("Loader_Img").asLoader).texture = new NTexture(texture);

                }, false);

                // The close handler removes the frames, disposes the image loader and panel, stops
                // audio and sets the captured AchieveOpen variable to null, which is what releases
                // the WaitUntil below.
                AddFarme(AchieveOpen.GetChild("Btn_Close"), false, 0, 0);
                AchieveOpen.GetChild("Btn_Close").onClick.Add(() =>{
                    RemoveAllFarme();
                    ((MyGLoader)AchieveOpen.GetChild("Loader_Img").asLoader).Dispose();
                    AchieveOpen.Dispose();
                    AchieveOpen = null;
                    AudioManager.AudioManagerDispose();
                });
                yield return new WaitUntil(() => {
                    return AchieveOpen == null;
                });
            }
        }


        // HuaNum is a pending reward count. The animation shows it as +N, hides the number after
        // 1.5 seconds and resets HuaNum to 0 so it is not shown again; Com_Hua hides itself when
        // its transition ends.
        if (GlobalData.HuaNum>0)
        {
            Com_Hua.visible = true;
            Com_Hua.GetChild("State").visible = true;
            Com_Hua.GetChild("State").asCom.GetTransition("t0").Play();
            Com_Hua.GetChild("Group_Hua").visible = true;
            Com_Hua.GetChild("Text_HuaNum").asTextField.text = "+" + GlobalData.HuaNum;

            Com_Hua.GetTransition("t0").Play(() =>
            {
                Com_Hua.visible = false;
            });

            yield return new WaitForSeconds(1.5f);
            Com_Hua.GetChild("Text_HuaNum").asTextField.visible = false;

            GlobalData.HuaNum = 0;
        }

        // Group 1 with today's task open and within SZGuanKa plays the opening animation instead
        // of wiring the full screen. Only the first page's learn button gets OnClick, and that tap
        // later calls InitMianClickEvent through the isShowStartMovie branch.
        if (GlobalData.LearnZuId == 1)
        {
            if (!GlobalData.IsTodayTaskDone && GlobalData.LearnZuId <= GlobalData.SZGuanKa)
            {
                isShowStartMovie = true;
                GButton gButton = null;
                // The map pages are added here without their other handlers; InitMianClickEvent
                // later returns them to the pool and rebuilds them fully.
                for (int i = 0; i < StoryMapNum; i++)
                {
                    GComponent storyMap = List_Map.AddItemFromPool("ui://MainUI/Map" + (i + 1)).asCom;
                    if (i == 0)
                    {
                        storyMap.GetChild("Btn_Next" + (i + 2)).visible = false;
                        gButton = storyMap.GetChild("Btn_LearnCenter").asButton;
                    }
                    storyMap.width = contentPane.width;
                    storyMap.height = contentPane.height;
                }

                Com_StartMovie.visible = true;
                //开始动画结束打开excle动画
                Com_StartMovie.GetTransition("t0").Play(() =>
                {
                    // Runs when the opening transition ends: it shows the Com_DianDian hint,
                    // attaches OnClick to the first page's learn button and frames that button,
                    // making the frame fully transparent on TV.
                    Com_DianDian.visible = true;
                    gButton.onClick.Add(OnClick);
                    AddFarme(List_Map.GetChildAt(currentMapID - 1).asCom.GetChild("Btn_LearnCenter"), false, 0, 0);
                    if (IsTv)
                    {
                        frame.alpha = 0;
                    }
                });
                // RemoveAllFarme runs right after Play is called and before the transition's
                // completion callback, so the frame added in that callback is kept.
                RemoveAllFarme();
            }
            else
            {
                InitMianClickEvent();
            }
        }
        else
        {
            // Later groups skip the animation. An unfinished day shows the hint and plays
            // map1_begin.mp3, which Start already queued.
            if (!GlobalData.IsTodayTaskDone)
            {
                Com_DianDian.visible = true;
                AudioManager.Clear_AudioEffectBDic();
                AudioManager.AddAudioEffectBAudio(loader.GetAudio(GlobalData.LibRemote + "mp3/map1_begin.mp3"));
                AudioManager.Play_AudioEffectBDic();
            }
            InitMianClickEvent();
        }
    }
    /// <summary>
    /// Only when the IsPlayBackMusic setting is on, it queues backgroundmusic.mp3 again and plays
    /// it as background audio once loaded, clearing the current clip first. The cancel actions of
    /// the confirmation dialogs in OnClick call this to restart music.
    /// </summary>
    public void PlayBackGround()
    {
        if (GlobalData.IsPlayBackMusic)
        {
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "mp3/backgroundmusic.mp3");
            loader.StartDownAssetBundle(() =>
            {
                AudioManager._AudioSource_BackgroundAudio.clip = null;
                AudioManager.PlayBackground(loader.GetAudio(GlobalData.LibRemote + "mp3/backgroundmusic.mp3"));
            },false);
        }
    }

    /// <summary>
    /// Refetches learning state, word list, user info, notices and history behind a
    /// LoaderProgressTwo overlay, then reapplies everything when the downloads finish; pass true to
    /// restart background music at the end. A GetUserInfo response without Code shows a network
    /// error and returns early, leaving the profile, VIP buttons, progress text and settings view
    /// unchanged.
    /// </summary>
    public void ChangeState(bool isPlayBackGround = false)
    {
        XmlCommand.LearnWords(loader);
        XmlCommand.WordList(loader);
        XmlCommand.GetUserInfo(loader);
        XmlCommand.GetNotice(loader);
        XmlCommand.GetHistoryWordList(loader);
        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        loader.StartDownAssetBundle(()=> {
            gcom.Dispose();

            //步骤1： 发送获取学习内容协议
            NoticeJson = JsonMapper.ToObject(loader.GetString("GetNotice", false));
            Text_Notice.text = NoticeJson["Data"].ValueAsArray()[noticeNum]["Title"].ValueAsString();
            NoticeSrcoll();
            LearnJson = JsonMapper.ToObject(loader.GetString("LearnWords", true));

            //步骤2： 获取返回内容
            GlobalData.LearnJson = LearnJson;
            // Here a ZuId of 90 or more counts as finished, and LearnZuId is capped as well: ZuId
            // 92 leaves LearnZuId and LoadZuId at 90 and hides the hint.
            if (LearnJson["Data"]["ZuId"].ValueAsInt()>=90)
            {
                GlobalData.IsTodayTaskDone = true;
                GlobalData.ZiAllLearnDone = true;
                GlobalData.LearnZiCount = 6;
                GlobalData.LearnZuId = 90;
                GlobalData.LoadZuId = 90;
                Com_DianDian.visible = false;
            }
            else
            {
                GlobalData.ZiAllLearnDone = false;
                GlobalData.LearnZuId = LearnJson["Data"]["ZuId"].ValueAsInt();
                GlobalData.LoadZuId = GlobalData.LearnZuId;
                GlobalData.IsTodayTaskDone = LearnJson["Data"]["IsTodayTask"].ValueAsBoolean();
                Debug.Log("学习状态:" + GlobalData.IsTodayTaskDone);
                GlobalData.LearnZiCount = LearnJson["Data"]["WordId"].ValueAsString().Split('|').Length;
                if (GlobalData.IsTodayTaskDone)
                {
                    Com_DianDian.visible = false;
                }
            }

            // Preloading is repeated only for the second and third DayGroup settings, and again
            // only when the course is unfinished and today's task is open.
            if (GlobalData.DayGroup2 || GlobalData.DayGroup3)
            {
                sZPublicLoader = GlobalData.Instance.gameObject.AddComponent<SZPublicLoader>();
                if (!GlobalData.ZiAllLearnDone && !GlobalData.IsTodayTaskDone)
                {

                    //步骤3:设置学习前加载资源
                    sZPublicLoader.LearnSetup1Load();
                    if (!IsWeb)
                    {
                        sZPublicLoader.LearnSetup2Load();
                        sZPublicLoader.LearnSetup3Load();
                    }
                }
            }
            //步骤4：加载UI
            jd = JsonMapper.ToObject(loader.GetString("GetUserInfo", true));
            if (jd["Code"] == null)
            {
                GlobalData.popTip.Show("网络错误", PopType.POPTYPE_RIGTH_CLOSE);
                return;
            }
            if (jd["Code"].ValueAsInt() == 0)
            {
                if (jd["Data"]["NickName"] != null)
                {
                    GlobalData.UserBbName = jd["Data"]["NickName"].ValueAsString();
                }
                if (jd["Data"]["IsFace"].ValueAsInt() == 1 || jd["Data"]["IsFace"].ValueAsInt() == 2)
                {
                    GlobalData.Face = jd["Data"]["Face"].ValueAsString();
                }
                if (jd["Data"]["Province"] != null)
                {
                    GlobalData.UserProvince = jd["Data"]["Province"].ValueAsString();
                }
                if (jd["Data"]["City"] != null)
                {
                    GlobalData.UserCity = jd["Data"]["City"].ValueAsString();
                }
                if (jd["Data"]["Area"] != null)
                {
                    GlobalData.UserTown = jd["Data"]["Area"].ValueAsString();
                }
                if (jd["Data"]["Tel"] != null)
                {
                    GlobalData.PhoneNum = jd["Data"]["Tel"].ValueAsString();
                }
                if (jd["Data"]["Sex"] != null)
                {
                    GlobalData.UserSex = jd["Data"]["Sex"].ValueAsString();
                }
                if (jd["Data"]["IsUpdatePassword"] != null)
                {
                    GlobalData.IsUpdatePassword = jd["Data"]["IsUpdatePassword"].ValueAsBoolean();
                }
                if (jd["Data"]["Birthday"] != null)
                {
                    GlobalData.Birthday = jd["Data"]["Birthday"].ValueAsString();
                }

                // Age counts the birth year as age 1: the first four characters of Birthday are
                // parsed as the year, so a birth year five years before the current one gives 6. A
                // Birthday shorter than four characters or not starting with digits throws.
                if (!string.IsNullOrEmpty(GlobalData.Birthday))
                {
                    var year = int.Parse(GlobalData.Birthday.Substring(0, 4));

                    GlobalData.Age = System.DateTime.Now.Year - year + 1;
                }

                if (jd["Data"]["PassPort"] != null)
                {
                    GlobalData.UserAccount = jd["Data"]["PassPort"].ValueAsString();
                }

                PlayerPrefs.SetString("UserAccount", GlobalData.UserAccount);
                if (jd["Data"]["zuopin"] != null)
                {
                    GlobalData.ZPCount = jd["Data"]["zuopin"].ValueAsInt();
                }

                // The old IsVIP value is checked before it is overwritten below, so the VIP
                // achievement appears only on the change from non-VIP to VIP. Touch stays blocked
                // until AddVipAchieveUI re-enables it after its one-second wait.
                if (!GlobalData.IsVIP && jd["Data"]["IsVIP"].ValueAsBoolean())
                {
                    //等待成就解锁弹出
                    GRoot.inst.touchable = false;
                    StartCoroutine(AddVipAchieveUI());
                }
                if (jd["Data"]["IsVIP"] != null)
                {
                    GlobalData.IsVIP = jd["Data"]["IsVIP"].ValueAsBoolean();
                }
                if (jd["Data"]["Zan"] != null)
                {
                    GlobalData.Zan = jd["Data"]["Zan"].ValueAsInt();
                }
                if (jd["Data"]["WeixinZan"] != null)
                {
                    GlobalData.WXZan = jd["Data"]["WeixinZan"].ValueAsInt();
                }
                if (jd["Data"]["VipEndTime"] != null)
                {
                    GlobalData.VipEndTime = jd["Data"]["VipEndTime"].ValueAsString();
                }
            }

            // An open TangShiList refreshes its virtual list so its items reflect the new data.
            if (GlobalData.Instance.gameObject.GetComponent<TangShiList>() != null)
            {
                GlobalData.Instance.gameObject.GetComponent<TangShiList>().List_Shi.RefreshVirtualList();
            }
            if (GlobalData.IsVIP)
            {
                contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").visible = true;
                contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").onClick.Add(OnClick);
                contentPane.GetChild("Btn_SJKC").visible = false;
            }
            else
            {
                contentPane.GetChild("Com_Head").asCom.GetChild("Btn_Vip").visible = false;
                contentPane.GetChild("Btn_SJKC").visible = true;
            }
            contentPane.GetChild("Btn_SJKC").visible = false;
            // A non-empty Tel also marks the phone number as confirmed; IsWeixin is copied as it
            // is.
            if (!string.IsNullOrEmpty(jd["Data"]["Tel"].ValueAsString()))
            {
                GlobalData.PhoneNum = jd["Data"]["Tel"].ValueAsString();
                GlobalData.IsPhoneNumberConfirmed = true;
            }
            GlobalData.isBuildWeiXin = jd["Data"]["IsWeixin"].ValueAsBoolean();

            // jd switches back to WordList for the progress text below, which follows the same
            // rules as ShowUI.
            jd = JsonMapper.ToObject(loader.GetString("WordList", true));
            Text_Zan.text = "" + GlobalData.Zan;
            Text_WXZan.text = "" + GlobalData.WXZan;

            Text_AgeAndName.text = GlobalData.Age + "岁  " + GlobalData.UserBbName;
            if (GlobalData.UserSex == "男")
            {
                contentPane.GetChild("Btn_XB").asButton.selected = true;
            }
            else
            {
                contentPane.GetChild("Btn_XB").asButton.selected = false;
            }
            if (!string.IsNullOrEmpty(GlobalData.Face))
            {
                ((MyGLoader)Loader_Head).AddUrl(GlobalData.Face, true);
            }

            if (GlobalData.ZiAllLearnDone)
            {
                Text_LearnProgress.text = "学习进度:" + (jd["Data"].Count * 6) + "/3240";
            }
            else if (GlobalData.IsTodayTaskDone)
            {
                if (LearnJson["Data"]["ZuId"]!=null)
                {
                    Text_LearnProgress.text = "学习进度:" + (LearnJson["Data"]["ZuId"].ValueAsInt() * 6) + "/3240";
                }
            }
            else
            {
                if (LearnJson["Data"]["ZuId"]!=null)
                {
                    Text_LearnProgress.text = "学习进度:" + ((LearnJson["Data"]["ZuId"].ValueAsInt() - 1) * 6) + "/3240";
                }
            }

            // An open SettingView reloads its fields from the values just stored.
            if (GlobalData.Instance.GetComponent<SettingView>() != null)
            {
                GlobalData.Instance.GetComponent<SettingView>().SetData();
            }
            if (isPlayBackGround)
            {
                PlayBackGround();
            }
        }, false);
    }
    /// <summary>
    /// VIP力量到账后弹出成就解锁
    /// </summary>
    /// <returns></returns>
    public IEnumerator AddVipAchieveUI()
    {
        // Waits one second and re-enables the touch that ChangeState turned off. The popup for
        // achievement Id 30 is then added to GRoot, not contentPane, so it stays visible even
        // while contentPane is hidden behind another screen.
        yield return new WaitForSeconds(1);
        GRoot.inst.touchable = true;
        GComponent AchieveOpen = UIPackage.CreateObject("Public", "AchieveOpen").asCom;
        AchieveOpen.width = contentPane.width;
        AchieveOpen.height = contentPane.height;
        AchieveOpen.GetChild("Text_GetCondition").asTextField.text = "";
        AchieveOpen.GetChild("Text_Introduce").asTextField.text = "";
        GRoot.inst.AddChild(AchieveOpen);
        GComponent gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);
        // Web builds fetch from GlobalData.LibRemote, Android and the Windows editor read the
        // streaming assets path directly, and iPhone and the macOS editor add a file URL prefix.
        // Each entry is registered under the same short key, which the callback uses to read it
        // back; other platforms queue nothing.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.Images, GlobalData.LibRemote + "chengjiu/pic/" + 30 + "_1.png", "chengjiu/pic/" + 30 + "_1.png");
            loader.AddList(LoadFileType.Audio, GlobalData.LibRemote + "chengjiu/mp3/" + 30 + "_2.mp3", "chengjiu/mp3/" + 30 + "_2.mp3");
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            loader.AddList(LoadFileType.Images, Application.streamingAssetsPath + "/chengjiu/pic/" + 30 + "_1.png", "chengjiu/pic/" + 30 + "_1.png");
            loader.AddList(LoadFileType.Audio, Application.streamingAssetsPath + "/chengjiu/mp3/" + 30 + "_2.mp3", "chengjiu/mp3/" + 30 + "_2.mp3");
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            loader.AddList(LoadFileType.Images, "file://" + Application.streamingAssetsPath + "/chengjiu/pic/" + 30 + "_1.png", "chengjiu/pic/" + 30 + "_1.png");
            loader.AddList(LoadFileType.Audio, "file://" + Application.streamingAssetsPath + "/chengjiu/mp3/" + 30 + "_2.mp3", "chengjiu/mp3/" + 30 + "_2.mp3");
        }
        AchieveOpen.GetChild("Img_Suo").visible = false;
        loader.StartDownAssetBundle(() => {

            gcom.Dispose();

            AudioManager.AudioManagerDispose();
            AudioManager.AddAudioEffectBAudio(loader.GetAudio("chengjiu/mp3/" + 30 + "_2.mp3"), 0, null);
            AudioManager.Play_AudioEffectBDic();
            AchieveOpen.GetController("c1").SetSelectedIndex(0);
            AchieveOpen.GetChild("Text_Introduce").asTextField.text = "你承包了整个小笨猫识字，赠予你“识字贵宾”的勋章！";
            Texture texture = loader.GetTextureData("chengjiu/pic/" + 30 + "_1.png");
            ((MyGLoader)AchieveOpen.GetChild("Loader_Img").asLoader).texture = new NTexture(texture);
          
        },false);

        // Focus frames are hidden on TangShiList when it is present and otherwise on this screen,
        // and the close handler shows them again on the same target.
        if (GlobalData.Instance.gameObject.GetComponent<TangShiList>() != null)
        {
            GlobalData.Instance.gameObject.GetComponent<TangShiList>().HideAllFarme();
        }
        else
        {
            HideAllFarme();
        }
        AddFarme(AchieveOpen.GetChild("Btn_Close"), false, 0, 0);
        AchieveOpen.GetChild("Btn_Close").onClick.Add(() => {
            RemoveAllFarme();
            ((MyGLoader)AchieveOpen.GetChild("Loader_Img").asLoader).Dispose();
            AchieveOpen.Dispose();
            AudioManager.AudioManagerDispose();
            if (GlobalData.Instance.gameObject.GetComponent<TangShiList>() != null)
            {
                GlobalData.Instance.gameObject.GetComponent<TangShiList>().ShowAllFarme();
            }
            else
            {
                ShowAllFarme();
            }
        });
    }
    /// <summary>
    /// 滑动结束时定位到当前地图页
    /// </summary>
    void onScrollEnd(EventContext context)
    {
        // Derives the one-based page from the horizontal offset, since each page is one screen
        // wide: an offset of 1500 on a 1000-pixel screen gives 1 + 1 = 2, and the list snaps to
        // child index 1.
        currentMapID = (int)(scrollPane.scrollingPosX / Screen.width) + 1;
        Debug.Log(scrollPane.scrollingPosX);
        scrollPane.ScrollToView(List_Map.GetChildAt(currentMapID - 1));
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="context"></param>
    void OnClick(EventContext context)
    {

        // Dispatches on the sender's object name, so a button renamed in the UI package no longer
        // reaches its case; a name without a case only hides the hint.
        var senderName = (context.sender as GObject).name;
        Debug.Log(senderName);
        // Any tap on a wired button hides the Com_DianDian hint first.
        if (Com_DianDian.visible)
        {
            Com_DianDian.visible = false;
        }
        switch (senderName)
        {
            case "Loader_Head":  //用户头像    
                {
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();

                    // Changing the head picture is refused on TV and web builds with a popup.
                    if (IsTv || IsWeb)
                    {
                        GlobalData.popTip.Show("请在移动设备上进行！", PopType.POPTYPE_RIGTH_CLOSE);
                    }
                    else
                    {
                        // Without any camera it returns at once. In the editors the camera screen
                        // opens directly; on iPhone and Android a JiaZhangQueRen confirmation
                        // comes first, and its cancel action restarts music only if a MainUI is
                        // still on GlobalData.Instance.
                        if (WebCamTexture.devices.Length == 0)
                        {
                            GlobalData.popTip.Show("该设备没有摄像头！", PopType.POPTYPE_RIGTH_CLOSE);
                            return;
                        }
                        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                        {
                            GlobalData.Instance.gameObject.AddComponent<CameraUI>();
                        }
                        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                        {
                            JiaZhangQueRen jiaZhangQueRen = GlobalData.Instance.gameObject.AddComponent<JiaZhangQueRen>();

                            jiaZhangQueRen.CanelAction = () => {
                                if (GlobalData.Instance.GetComponent<MainUI>()!=null)
                                {
                                    GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                                }
                            };
                            jiaZhangQueRen.ConfirmAction = () => {
                                GlobalData.Instance.gameObject.AddComponent<CameraUI>();
                            };
                        }
                    }
                    break;
                }
            case "Btn_LearnCenter":  //学习    
                {
                    PlayClickSound();
                    // Checks run in order: a non-VIP user at or past SZGuanKa gets ShengJiTiXing,
                    // any group above 15 opens YuGao, and only then comes the normal learning
                    // flow. A VIP user in group 16 therefore always reaches YuGao.
                    if (!GlobalData.IsVIP && GlobalData.LearnZuId >= GlobalData.SZGuanKa)
                    {
                        HideAllFarme();
                        GlobalData.Instance.gameObject.AddComponent<ShengJiTiXing>();
                    } 
                    else if (GlobalData.LearnZuId >15)
                    {
                        HideAllFarme();
                        contentPane.visible = false;
                        GlobalData.Instance.gameObject.AddComponent<YuGao>();
                    }
                    else
                    {
                        // The first tap after the opening animation hides it and wires the full
                        // screen through InitMianClickEvent before continuing.
                        if (isShowStartMovie)
                        {
                            isShowStartMovie = false;
                            Com_StartMovie.visible = false;
                            InitMianClickEvent();
                        }
                        if (GlobalData.ZiAllLearnDone)
                        {
                            HideAllFarme();
                            contentPane.visible = false;
                            //提示：你已学完所有的按序汉字。你可以复习学过的汉字。
                            GlobalData.Instance.gameObject.AddComponent<ZiLearnDoneUI>();
                        }
                        else if (GlobalData.IsTodayTaskDone)
                        {
                            HideAllFarme();
                            contentPane.visible = false;
                            //提示：今天的学习任务已完成，直接进入复习环节
                            GlobalData.Instance.gameObject.AddComponent<DayTaskLearnDoneUI>();
                        }
                        else
                        {
                            // The stored LearnSetup value picks where learning resumes: 0 or 1
                            // opens LearnSetup1, 2 and 3 the matching setup screens, and 4, 5 and
                            // 6 open StoryLearnUI at step 1, 4 and 5. Any other value opens
                            // nothing.
                            if (PlayerPrefs.GetInt("LearnSetup") == 0 || PlayerPrefs.GetInt("LearnSetup") == 1)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                // On TV the component is only added. Elsewhere, if the preload
                                // started in ShowUI or ChangeState is still running, its progress
                                // is shown and the matching LoadAdd method runs instead of opening
                                // the screen right away.
                                if(IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<LearnSetup1>();
                                } else {
                                    if (SZPublicLoader.learnSetup1Loader.GetIsRuning()) {
                                        SZPublicLoader.learnSetup1Loader.ShowProgress();
                                        sZPublicLoader.LearnSetup1LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<LearnSetup1>().ShowUI();
                                    }
                                }
                                
                            }
                            else if (PlayerPrefs.GetInt("LearnSetup") == 2)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                if (IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<LearnSetup2>();
                                } else {
                                    if (SZPublicLoader.learnSetup2Loader.GetIsRuning()) {
                                        SZPublicLoader.learnSetup2Loader.ShowProgress();
                                        sZPublicLoader.LearnSetup2LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<LearnSetup2>().ShowUI();
                                    }
                                }
                            }
                            else if (PlayerPrefs.GetInt("LearnSetup") == 3)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                if (IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<LearnSetup3>();
                                } else {
                                    if (SZPublicLoader.learnSetup3Loader.GetIsRuning()) {
                                        SZPublicLoader.learnSetup3Loader.ShowProgress();
                                        sZPublicLoader.LearnSetup3LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<LearnSetup3>().ShowUI();
                                    }
                                }
                            }
                            else if (PlayerPrefs.GetInt("LearnSetup") == 4)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                // StoryLearnUI.step is static and is set before the component is
                                // added or shown, so the screen starts at that step.
                                StoryLearnUI.step = 1;
                                if (IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                                } else {
                                    if (SZPublicLoader.storyLearn1Load.GetIsRuning()) {
                                        SZPublicLoader.storyLearn1Load.ShowProgress();
                                        sZPublicLoader.StoryLearn1LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                                    }
                                }
                            }
                            else if (PlayerPrefs.GetInt("LearnSetup") == 5)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                StoryLearnUI.step = 4;
                                if (IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                                } else {
                                    if (SZPublicLoader.storyLearn2Load.GetIsRuning()) {
                                        SZPublicLoader.storyLearn2Load.ShowProgress();
                                        sZPublicLoader.StoryLearn2LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                                    }
                                }
                            }
                            else if (PlayerPrefs.GetInt("LearnSetup") == 6)
                            {
                                HideAllFarme();
                                contentPane.visible = false;
                                StoryLearnUI.step = 5;
                                if (IsTv) {
                                    GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>();
                                } else {
                                    if (SZPublicLoader.storyLearn3Load.GetIsRuning()) {
                                        SZPublicLoader.storyLearn3Load.ShowProgress();
                                        sZPublicLoader.StoryLearn3LoadAdd();
                                    } else {
                                        GlobalData.Instance.gameObject.AddComponent<StoryLearnUI>().ShowUI();
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            case "Btn_TangPoetry":  //唐诗宋词     
                {
                    HideAllFarme();
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    contentPane.visible = false;
                    GlobalData.Instance.gameObject.AddComponent<TangShiList>();//唐诗宋词列表
                    break;
                }
            case "Btn_Review":  //复习     
                {
                    HideAllFarme();
                    contentPane.visible = false;
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<ReserveUI>();
                    break;
                }
            case "Btn_Setting":  //设置     
                {
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    HideAllFarme();
                    // Settings open only after the JiaZhangQueRen confirmation; cancelling
                    // restarts music and restores the frames hidden above.
                    JiaZhangQueRen jiaZhangQueRen = GlobalData.Instance.gameObject.AddComponent<JiaZhangQueRen>();
                    jiaZhangQueRen.CanelAction = () => {
                        if (GlobalData.Instance.GetComponent<MainUI>() != null)
                        {
                            GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                        }
                        ShowAllFarme();
                    };
                    jiaZhangQueRen.ConfirmAction = () => {
                        contentPane.visible = false;
                        GlobalData.Instance.gameObject.AddComponent<SettingView>();
                    };
                    break;
                }
            case "Btn_ZiKu":  //字库     
                {
                    HideAllFarme();
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    contentPane.visible = false;
                    GlobalData.Instance.gameObject.AddComponent<ZiKu>();
                    break;
                }
            case "Btn_ChildStory":  //少儿故事     
                {
                    // Only on TV are frames hidden before opening the story list.
                    if (IsTv)
                    {
                        HideAllFarme();
                    }
                    contentPane.visible = false;
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<StoryListUI>();
                    break;
                }
            case "Btn_GuanZhu":  //我的关注     
                {
                    // MyGuanZhu opens without hiding contentPane, and so does XiaoGuoJiaBei below,
                    // which also leaves the frames in place.
                    HideAllFarme();
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<MyGuanZhu>();
                    break;
                }
            case "Btn_XiaoGuo":  //笑果家北      
                {
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<XiaoGuoJiaBei>();//笑果家北界面
                    break;
                }
            case "Btn_LeYuan":  //儿童乐园     
                {
                    HideAllFarme();
                    contentPane.visible = false;
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<HappySquareUI>();
                    break;
                }
            case "Btn_Achievement":  //成就     
                {
                    HideAllFarme();
                    contentPane.visible = false;
                    AudioManager.AudioManagerDispose();
                    PlayClickSound();
                    GlobalData.Instance.gameObject.AddComponent<AchievementUI>();
                    break;
                }
            case "Btn_SJKC":  //升级体验        
                {
                    GlobalData.Instance.gameObject.AddComponent<VIPUI>();//VIPUI界面
                    break;
                }
            case "Btn_Vip":  //Vip   
                {
                    // Shows the stored VipEndTime in a closable popup.
                    GlobalData.popTip.Show("您的VIP的截止时间为："+GlobalData.VipEndTime+",如有疑问请联系客服，客服电话：400-0000-000！", PopType.POPTYPE_RIGTH_CLOSE);
                    break;
                }
            case "Btn_SaoSao":  //扫一扫     
                {
                    // Checked here too because the scan button stays visible on mobile devices
                    // that may report no camera.
                    if (WebCamTexture.devices.Length == 0)
                    {
                        GlobalData.popTip.Show("该设备没有摄像头！", PopType.POPTYPE_RIGTH_CLOSE);
                        return;
                    }
                    GlobalData.Instance.gameObject.AddComponent<SaoMaLogin>().ShowSaoSao();
                    break;
                }
            case "Btn_Proposal":  //意见反馈     
                { 
                    // After the confirmation, GotoAppStore calls the native function imported at
                    // the top of the class.
                    JiaZhangQueRen jiaZhangQueRen = GlobalData.Instance.gameObject.AddComponent<JiaZhangQueRen>();
                    jiaZhangQueRen.CanelAction = () => {
                        if (GlobalData.Instance.GetComponent<MainUI>() != null)
                        {
                            GlobalData.Instance.GetComponent<MainUI>().PlayBackGround();
                        }
                        ShowAllFarme();
                    };
                    jiaZhangQueRen.ConfirmAction = () => {
                        GotoAppStore();
                    };
                    break;
                }
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns.
    /// The day of the month is saved on pause and compared on resume, so a pause on one day and a
    /// resume on the next asks to reload.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Debug.Log("进入了后台");
            day = System.DateTime.Today.Day;
        }
        else
        {
            Debug.Log("进入了前台台");
            if (System.DateTime.Today.Day!=day)
            {
                ReLoadGame();
            }
        }
    }

    /// <summary>
    /// 刷新游戏
    /// </summary>
    public void ReLoadGame()
    {
        // Nothing is torn down until the user confirms. The confirm action disposes this screen,
        // stops coroutines, clears FairyGUI children, hides the canvases, drops downloads, sound
        // and unused assets, then rebuilds LoaderProgress, PopTip and the loader extension before
        // LoginView starts the session over.
        GlobalData.popTip.Show("日期已变更，将重新加载学习数据", PopType.POPTYPE_CONFIRM, () =>
        {
            Dispose(false);
            GlobalData.Instance.StopAllCoroutines();
            //释放FGUI智能提示
            LoaderProgress loaderProgress = GlobalData.Instance.gameObject.GetComponent<LoaderProgress>();
            if (loaderProgress != null)
            {
                loaderProgress.Dispose(false);
            }
            // Children are disposed from the last index down because each Dispose removes one and
            // shifts later indices; counting upward would skip every other child.
            for (int i = GRoot.inst.numChildren - 1; i >= 0; i--)
            {
                GRoot.inst.GetChildAt(i).Dispose();
            }
            GlobalData.Face = "";
            GlobalData.Instance.CameraCanvas.gameObject.SetActive(false);
            GlobalData.Instance.StartLogoCanvas.gameObject.SetActive(false);
            GlobalData.Instance.DestoryScipts();
            WebRequestDownloadItem.AllClear();
            //释放数据
            AudioManager.StopAllSound();
            Resources.UnloadUnusedAssets();
            for (int i = GRoot.inst.numChildren - 1; i >= 0; i--)
            {
                GRoot.inst.GetChildAt(i).Dispose();
            }
            loaderProgress = GlobalData.Instance.gameObject.AddComponent<LoaderProgress>();
            loaderProgress.Init();
            GlobalData.Instance.gameObject.GetComponent<LoaderProgress>();
            GlobalData.popTip = GlobalData.Instance.gameObject.AddComponent<PopTip>();
            // Registers the loader extension again so GLoader objects created afterwards are
            // MyGLoader instances, which the casts in this file rely on.
            UIObjectFactory.SetLoaderExtension(typeof(MyGLoader));
            GlobalData.Instance.gameObject.AddComponent<LoginView>();
        }, null, "", 3);
    }

    /// <summary>
    /// 学习时长超过限制时提示休息
    /// </summary>
    public override void Update()
    {
        // base.Update runs first, and web builds never accumulate study time. Otherwise learnTimes
        // grows by each frame's delta; once its minute part exceeds LearnTime, a confirm popup
        // asks the child to rest and quits the application when confirmed.
        base.Update();
        if (IsWeb) {
            return;
        }
        learnTimes += Time.deltaTime;
        if (int.Parse(ChangeTime(learnTimes)) > GlobalData.LearnTime)
        {
            GlobalData.popTip.Show("小朋友，你已经学习超过" + GlobalData.LearnTime + "分钟了,放松下眼睛,先去休息一下吧！(如果要改变学习限制时长，请到主界面的右上角设置-学习参数里设置！)", PopType.POPTYPE_CONFIRM, () =>
            {
                Application.Quit();
            });
        }
    }
    /// <summary>
    /// 返回秒数对应的分钟部分(两位)
    /// </summary>
    string ChangeTime(float time)
    {
        string hoursstr;
        string minstr;
        string secstr;

        // Returns only the minutes within the current hour, zero-padded: 3725 seconds gives hours
        // 1, minutes (3725 - 3600) / 60 = 2 and seconds 5, and the result is 02, which Update
        // parses back to 2.
        int hours = (int)time / 3600;
        int min = (int)((time - hours * 3600) / 60);
        int sec = (int)((time - hours * 3600) % 60);

        if (hours < 10)
        {
            hoursstr = "0" + hours;
        }
        else
        {
            hoursstr = "" + hours;
        }
        if (min < 10)
        {
            minstr = "0" + min;
        }
        else
        {
            minstr = "" + min;
        }
        if (sec < 10)
        {
            secstr = "0" + sec;
        }
        else
        {
            secstr = "" + sec;
        }
        return minstr;
    }

    public override void OnDisable()
    {

    }

    public override void OnDestroy()
    {

    }
}
