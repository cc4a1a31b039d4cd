/*
 * Shows one recorded work, built from ZPObj. Start takes the work id, group id and audio URL from
 * ZPObj and queues three server requests on the shared loader. It then loads the UI package, and
 * ShowUI builds the title, author and poem lines one character at a time, with optional pinyin,
 * fills in the user profile and shows the rating list. Playback uses one AudioSource taken from a
 * scene object: PlayRecodeAudio downloads the clip on first use and afterwards toggles play and
 * pause, while Update and onSilderClick keep the progress bar, ball and time text in step with the
 * clip. The rating and like tabs reload their data through the loader behind a full-screen
 * progress overlay held in gcom.
 */
using System;
using System.Text;
using FairyGUI;
using LitJson;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class MyWork : FGUI
{
    /// <summary>
    /// Work id from ZPObj "Id"; it is used for the flower and like requests and for the share link.
    /// </summary>
    private int zpid;
    /// <summary>
    /// Group id from ZPObj "ZuId"; it is used to fetch the poem text and the user info.
    /// </summary>
    private int zuid;
    /// <summary>
    /// Must be assigned before Start runs, because Start reads Id, ZuId and FileUrl from it
    /// straight away.
    /// </summary>
    public JsonData ZPObj;

    private GList List_Title;
    private GList List_ZuoZhe;
    private GList List_Shi;

    /// <summary>
    /// Sliderbg is the full progress track; Slider is the filled part, and its scaleX (0 to 1) is
    /// the fraction played.
    /// </summary>
    private GLoader Sliderbg;
    private GLoader Slider;
    private GButton Btn_Play;
    private Vector2 MouseLocalPos;
    private GTextField Text_Time;

    private GList List_ZanCom;
    private GList List_PingJiaCom;

    /// <summary>
    /// Current loading overlay; each new request overwrites it, and the list builders and the audio
    /// callback dispose it once their data arrives.
    /// </summary>
    private GComponent gcom;

    private GButton Btn_PingJia;
    private GButton Btn_dianzan;
    /// <summary>
    /// Knob kept centred on the right edge of the fill by subtracting half its own width.
    /// </summary>
    private GImage ScrollBall;
    string biaoti;
    private string shareurl = "";
    private string mp3url = "";
    /// <summary>
    /// Shared scene AudioSource, not owned by this view, so Start clears its clip and Return stops
    /// it.
    /// </summary>
    private AudioSource audioSource;
    private AudioClip recordedClip;

    //微信分享
    [DllImport("__Internal", EntryPoint = "WeiXinShareWeChat")]
    private extern static void WeiXinShareWeChat(int type, string weburl, string title, string description, string picurl);

    public override void Awake()
    {
    }

    public override void Start()
    {
        // Index 3 picks the fourth AudioSource on that object; clearing the clip makes
        // PlayRecodeAudio download this work's audio instead of toggling a clip left from before.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;

        zpid = ZPObj["Id"].ValueAsInt();
        zuid = ZPObj["ZuId"].ValueAsInt();
        mp3url = ZPObj["FileUrl"].ValueAsString();
        string url = "https://share.example/ReaderShareApp/" + zpid + "/";
        // The sign parameter is an MD5 built from "id=" plus the work id, so work 42 signs the
        // text "id=42".
        shareurl = url + "?sign=" + WebRequestDownloadItem.BuildMd5("id=" + zpid);
        // These three requests are queued on the loader and fetched together with the asset
        // bundle, so ShowUI can read their replies by name through loader.GetString.
        XmlCommand.GetZuWordInfo(zuid, loader);
        XmlCommand.GetWorkUserInfo(GlobalData.Uid, loader, 0, zuid);
        XmlCommand.GetWorkAllFlowers(zpid, loader);
        // On web the UI package comes from a bundle on the web server; otherwise it comes from
        // local resources; either way ShowUI runs after the loader finishes.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "mywork.unity3d", "");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "mywork.unity3d", false));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("mywork");
            loader.StartDownAssetBundle(ShowUI);
        }
    }
    void ShowUI()
    {
        // Must follow the package load, since everything below looks up children by name in this
        // pane.
        AddGuiToScreen("MyWork", "MyWork");
        // The share buttons are shown and wired only in this case; otherwise they keep the
        // package's default state.
        if (GlobalData.IsWeiXinInstall)
        {
            contentPane.GetChild("Btn_Friend").visible = true;
            contentPane.GetChild("Btn_FriendCircle").visible = true;
            contentPane.GetChild("Btn_Friend").onClick.Add(OnClick);
            contentPane.GetChild("Btn_FriendCircle").onClick.Add(OnClick);
        }
        
        Btn_PingJia = contentPane.GetChild("Btn_PingJia").asButton;
        Btn_PingJia.onClick.Add(OnClick);
        // The rating tab starts selected and untouchable to match the AddPinJia call at the end of
        // ShowUI; the like tab stays clickable.
        Btn_PingJia.selected = true;
        Btn_PingJia.touchable = false;

        Btn_dianzan = contentPane.GetChild("Btn_dianzan").asButton;
        Btn_dianzan.onClick.Add(OnClick);
        Btn_dianzan.selected = false;
        Btn_dianzan.touchable = true;

        List_Title = contentPane.GetChild("List_Title").asList;
        List_ZuoZhe = contentPane.GetChild("List_ZuoZhe").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;
        List_Title.RemoveChildrenToPool();
        List_ZuoZhe.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();

        //id="Mp3Progress"
        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00";
        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_Play.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        // Both the track and the fill take touches, so a tap anywhere on the bar seeks.
        Slider.onTouchBegin.Add(onSilderClick);
        Sliderbg.onTouchBegin.Add(onSilderClick);

        JsonData jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));


        biaoti = jd["Data"]["biaoti"].ValueAsString();
        // Characters in this set get no pinyin and use up no entry in the '|'-separated pinyin
        // list.
        char[] punctuation = new char[22] { '》', '《', '>', '<', '！', '？', '）', '（', ')', '(', '】', '【', ' ', ']', '[', ',', '.', '?', '!', '\'', '"', '·' };
        // index counts only characters that are not punctuation, so it walks the pinyin list
        // separately from i; for a 5-character title wrapped in two marks, index reads entries 0,
        // 1 and 2.
        int index = 0;
        for (int i = 0; i < biaoti.Length; i++)
        {
            var item = List_Title.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch)
            {
                if (Array.IndexOf(punctuation, biaoti.ToCharArray()[i]) >= 0)
                {
                    item.GetChild("Text_PY").visible = false;
                }
                else
                {
                    item.GetChild("Text_PY").visible = true;
                    item.GetChild("Text_PY").asTextField.text = jd["Data"]["biaoti_py"].ValueAsString().Split('|')[index];
                    index++;
                }
            }
            else
            {
                item.GetChild("Text_PY").visible = false;
            }
            item.GetChild("Text_Zi").asTextField.text = biaoti.ToCharArray()[i]+"";
            // Long titles are shrunk to fit: 9 characters give a gap of -10, 10 give -13, and 11
            // or more give -15, each with items scaled to 0.9; shorter titles keep the defaults.
            if (biaoti.Length == 9)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -10;
            }
            if (biaoti.Length == 10)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -13;
            }
            if (biaoti.Length >= 11)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -15;
            }
        }

        //作者
        index = 0;
        // The author name follows the same pinyin scheme as the title, with index reset to 0 and
        // no scaling.
        string zuozhe = jd["Data"]["zuozhe"].ValueAsString();
        string zuozhepy = jd["Data"]["zuozhe_py"].ValueAsString();
        Debug.Log(zuozhepy);
        for (int i = 0; i < zuozhe.Length; i++)
        {
            var item = List_ZuoZhe.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch)
            {
                if (Array.IndexOf(punctuation, zuozhe.ToCharArray()[i]) >= 0)
                {
                    Debug.Log("是特殊符号");
                    item.GetChild("Text_PY").visible = false;
                }
                else
                {
                    item.GetChild("Text_PY").visible = true;
                    item.GetChild("Text_PY").asTextField.text = zuozhepy.Split('|')[index];
                    index++;
                }
            }
            else
            {
                item.GetChild("Text_PY").visible = false;
            }
            item.GetChild("Text_Zi").asTextField.text = zuozhe.ToCharArray()[i]+"";
        }

        // ju1 holds the poem lines separated by '$'; each line becomes an item with its own inner
        // list, and spaces are removed before the characters are laid out.
        string str = jd["Data"]["ju1"].ValueAsString();
        string pystr = jd["Data"]["ju1_py"].ValueAsString();
        // pyindex counts every character across all lines and starts at -1, so the first character
        // gets 0; deletenum counts punctuation seen so far. pyindex - deletenum is the position in
        // a pinyin list that has no entries for punctuation; for example, a comma at pyindex 2
        // raises deletenum to 1, so the next character at pyindex 3 reads entry 2.
        int pyindex = -1;
        int deletenum = 0;
        for (int i = 0; i < str.Split('$').Length; i++)
        {
            Debug.Log(str.Split('$')[i]);

            var item = List_Shi.AddItemFromPool().asCom;
            item.GetChild("List_Line").asList.RemoveChildrenToPool();
            string shi = str.Split('$')[i];
            shi = shi.Replace(" ", "");
            for (int j = 0; j < shi.ToCharArray().Length; j++)
            {
                if (j < shi.ToCharArray().Length)
                    pyindex++;

                var it = item.GetChild("List_Line").asList.AddItemFromPool().asCom;
                it.GetChild("Text_Zi").asTextField.text = shi.ToCharArray()[j] + "";
                if (GlobalData.PinYinSwitch && j < shi.ToCharArray().Length)
                {
                    // The regex strips punctuation and symbols; if anything is left, the character
                    // is treated as a word and gets pinyin; otherwise it is hidden and counted in
                    // deletenum.
                    if (!string.IsNullOrEmpty(Regex.Replace(it.GetChild("Text_Zi").asTextField.text, @"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\""‘’“”-]", "")))
                    {
                        it.GetChild("Text_PY").visible = true;
                        it.GetChild("Text_PY").asTextField.text = pystr.Split('|')[pyindex - deletenum];
                    }
                    else
                    {
                        Debug.Log("是标点符号");
                        it.GetChild("Text_PY").visible = false;
                        deletenum++;
                    }
                }
                else
                {
                    it.GetChild("Text_PY").visible = false;
                }
            }
        }

        // The header avatar uses the global face URL when one is set, and the default image
        // otherwise.
        if (!string.IsNullOrEmpty(GlobalData.Face))
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.Face, true);
        else
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");

        jd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo"));

        // The flower and good-rate counts are shown only once a work has been uploaded; otherwise
        // both show 0.
        if (jd["Data"]["IsUpload"].ValueAsBoolean())
        {
            contentPane.GetChild("Text_Zan").asTextField.text = jd["Data"]["Flower"].ValueAsInt().ToString();
            contentPane.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["GoodRate"].ValueAsInt().ToString();
        }
        else
        {
            contentPane.GetChild("Text_Zan").asTextField.text = 0.ToString();
            contentPane.GetChild("Text_HaoPing").asTextField.text = "" + 0;
        }


        // Age counts the birth year as 1, so a birthday starting "2015" read in 2020 gives 6; a
        // missing birthday or one shorter than 4 characters leaves 1.
        int age = 1;
        if (jd["Data"]["Birthday"] != null && jd["Data"]["Birthday"].ValueAsString().Length >= 4)
            age = DateTime.Now.Year - int.Parse(jd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
        
        contentPane.GetChild("Text_AgeAndName").asTextField.text = age + "岁  " + jd["Data"]["NickName"];
        if (!string.IsNullOrEmpty(jd["Data"]["City"].ValueAsString()))
        {
            contentPane.GetChild("Text_Address").asTextField.text = jd["Data"]["City"].ValueAsString();
        }
        else
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        // Uploaded works show their add time when present; otherwise the not-yet-uploaded text is
        // shown.
        if (jd["Data"]["IsUpload"].ValueAsBoolean())
        {
            if (jd["Data"]["AddTime"] != null)
                contentPane.GetChild("Text_AddTime").asTextField.text = jd["Data"]["AddTime"].ValueAsString();
        }
        else
        {
            contentPane.GetChild("Text_AddTime").asTextField.text = "还未上传作品";
        }
        // Btn_XB is selected for "男" and cleared for any other value; it is left alone when Sex is
        // missing.
        if (jd["Data"]["Sex"] != null)
        {
            if (jd["Data"]["Sex"].ValueAsString() == "男")
            {
                contentPane.GetChild("Btn_XB").asButton.selected = true;
            }
            else
                contentPane.GetChild("Btn_XB").asButton.selected = false;
        }
        // ShowUI ends by filling the rating list from the queued reply and starting playback,
        // which downloads the clip the first time; it then marks play as selected and registers
        // the focus frames.
        AddPinJia();

        PlayRecodeAudio();
        Btn_Play.selected = true;
        AddTVFarme();

    }


    /// <summary>
    /// Registers the return button, the play button and both tabs with AddFarme from the base
    /// class.
    /// </summary>
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"));
        AddFarme(Btn_Play);
        AddFarme(Btn_dianzan);
        AddFarme(Btn_PingJia);
    }

    /// <summary>
    /// Hides the rating list, drops the overlay, and fills List_Message from the GetWorkMessage
    /// reply, reusing the List_ZanCom field to hold it. Each delete button is renamed "PJLiu" plus
    /// the message lid so OnClick can parse the id back out.
    /// </summary>
    void AddLiuYan()
    {
        if (List_PingJiaCom != null)
            List_PingJiaCom.visible = false;
        if (gcom != null)
            gcom.Dispose();
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkMessage"));
        List_ZanCom = contentPane.GetChild("List_Message").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();

        for (int i = 0; i < jd["Data"].Count; i++)
        {
            var item = List_ZanCom.AddItemFromPool().asCom;
            item.GetChild("Text_Message").asTextField.text = jd["Data"].ValueAsArray()[i]["Message"].ValueAsString();
            // The real avatar is shown when IsFace is 2 or more, or when it is 1 and the entry
            // belongs to the current user; every other case gets the default image.
            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString()))
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());

            }
            else
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");

            }
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            item.GetChild("Btn_Delete").onClick.Add(OnClick);
            int lid = jd["Data"].ValueAsArray()[i]["lid"].ValueAsInt();
            item.GetChild("Btn_Delete").name = "PJLiu" + lid;
        }
    }

    /// <summary>
    /// Callback after GetWeixinZan: hides the rating list, drops the overlay, and fills the like
    /// list with each liker's head image, nickname and time.
    /// </summary>
    void AddWeiXinZan()
    {
        if (List_PingJiaCom == null)
            List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        List_PingJiaCom.visible = false;
        if (gcom != null)
            gcom.Dispose();
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWeixinZan"));
        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            var item = List_ZanCom.AddItemFromPool().asCom;
            (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["headimgurl"].ValueAsString());
            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["nickname"].ValueAsString();
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }
    }


    /// <summary>
    /// Callback for the rating tab: hides the like list, drops the overlay, and rebuilds
    /// List_PingJiaCom from the GetWorkAllFlowers reply.
    /// </summary>
    void AddPinJia()
    {
        if (List_ZanCom == null)
            List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = false;
        if (gcom != null)
            gcom.Dispose();
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkAllFlowers"));
        List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        List_PingJiaCom.visible = true;
        List_PingJiaCom.RemoveChildrenToPool();

        for (int i = 0; i < jd["Data"].Count; i++)
        {
            var item = List_PingJiaCom.AddItemFromPool().asCom;

            // Same avatar rule as the message list: IsFace 2 or more, or 1 for the current user's
            // own entry.
            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString()))
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }

            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            // All three star images are hidden first and then the first Stars of them are shown,
            // so Stars 2 shows Img_Zan1 and Img_Zan2 and a pooled item keeps no stars from
            // earlier.
            for (int k = 0; k < 3; k++)
            {
                item.GetChild("Img_Zan" + (k + 1)).visible = false;
            }
            for (int k = 0; k < jd["Data"].ValueAsArray()[i]["Stars"].ValueAsInt(); k++)
            {
                item.GetChild("Img_Zan" + (k + 1)).visible = true;
            }
        }
    }


    /// <summary>
    /// Seeks only while audio is playing. The touch point is turned into local coordinates of the
    /// track's parent; the fill scale becomes x divided by the fill width, and the clip time
    /// becomes that scale times the clip length.
    /// </summary>
    void onSilderClick(EventContext e)
    {
        if (!audioSource.isPlaying)
            return;

        Debug.Log("inputX:" + e.inputEvent.x);
        Debug.Log("inputY:" + e.inputEvent.y);

        MouseLocalPos = Sliderbg.parent.GlobalToLocal(new Vector2(e.inputEvent.x, e.inputEvent.y));
        Slider.scaleX = MouseLocalPos.x / Slider.width;
        // Example: a touch at x 150 on a 300-wide fill gives scale 0.5, which seeks a 60-second
        // clip to 30 seconds.
        audioSource.time = Slider.scaleX * audioSource.clip.length;

        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;

    }

    /// <summary>
    /// Routes clicks by the sender's name: generated delete buttons are matched by their first five
    /// characters, and fixed buttons by their full name.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 5) == "PJLiu")
        {
            // The regex keeps only digits and dots, so "PJLiu37" becomes 37.
            int lid = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            // The overlay covers the whole pane while the request runs; the callback that rebuilds
            // the list disposes it.
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            XmlCommand.DeleteWorkMessage(lid, loader);
            // After the delete reply, user flowers are requested and AddPinJia rebuilds the rating
            // list.
            loader.StartDownAssetBundle(() =>
            {
                JsonData jd = JsonMapper.ToObject(loader.GetString("DeleteWorkMessage"));
                XmlCommand.GetUserAllFlowers(1, GlobalData.Uid, loader);
                loader.StartDownAssetBundle(AddPinJia, false);
            });
        }
        else if (name.Substring(0, 5) == "LYLiu")
        {
            int mid = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            XmlCommand.DeleteMessage(mid, loader);
            loader.StartDownAssetBundle(() =>
            {
                JsonData jd = JsonMapper.ToObject(loader.GetString("DeleteWorkMessage"));
                loader.StartDownAssetBundle(AddLiuYan, false);
            });
        }
        else if (name == "Btn_PingJia")
        {
            // The active tab is made untouchable so clicking it again cannot restart the load; the
            // other tab is made clickable.
            Btn_PingJia.touchable = false;
            Btn_PingJia.selected = true;
            Btn_dianzan.touchable = true;
            Btn_dianzan.selected = false;

            XmlCommand.GetWorkAllFlowers(zpid, loader);
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            loader.StartDownAssetBundle(AddPinJia, false);
        }
        else if (name == "Btn_dianzan")
        {
            Btn_dianzan.touchable = false;
            Btn_dianzan.selected = true;
            Btn_PingJia.touchable = true;
            Btn_PingJia.selected = false;

            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;

            XmlCommand.GetWeixinZan(zpid, loader);
            loader.StartDownAssetBundle(AddWeiXinZan, false);
        }
        else if (name == "Btn_Return")
        {
            // Audio is stopped first because the AudioSource is shared and outlives this view.
            audioSource.Stop();
            Dispose();
            // Parent views are checked in this order, and only the first one found gets its frames
            // and pane shown again.
            if (GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>() != null)
            {
                GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>().ShowAllFarme();
                GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>().contentPane.visible = true;
            }
            else if (GlobalData.Instance.GetComponent<MyTSWork>() != null)
            {
                GlobalData.Instance.GetComponent<MyTSWork>().ShowAllFarme();
                GlobalData.Instance.GetComponent<MyTSWork>().contentPane.visible = true;
            }
            else if (GlobalData.Instance.GetComponent<OtherTSWork>() != null)
            {
                GlobalData.Instance.GetComponent<OtherTSWork>().ShowAllFarme();
                GlobalData.Instance.GetComponent<OtherTSWork>().contentPane.visible = true;
            }
        }
        else if (name == "Btn_Play")
        {
            PlayRecodeAudio();
        }
        else if (name == "Btn_Friend")
        {
            // Type 0 is passed for the friend button and 1 for the circle button; the description
            // puts the poem title inside 《》.
            WeiXinShare(0, shareurl, "ICON1.png", "领读员评选拉点赞，感谢大家的支持和分享！", "我家宝宝上传了唐诗朗读作品《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
        }
        else if (name == "Btn_FriendCircle")
        {
            WeiXinShare(1, shareurl, "ICON2.png", "领读员评选拉点赞，感谢大家的支持和分享！", "我家宝宝上传了唐诗朗读作品《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
        }

    }
    /// <summary>
    /// Routes a share to the native side. Android gets the icon name through the activity's static
    /// instance, iOS gets the image path through the native import, and other platforms do nothing.
    /// </summary>
    public void WeiXinShare(int type, string url, string iconname, string title, string description, string imgurl)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject jo = new AndroidJavaClass("com.ixmenix.sz.MainActivity").CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinShareClick", type, url, iconname, title, description);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinShareWeChat(type, url, title, description, imgurl);
        }
    }
    /// <summary>
    /// 录音回放
    /// </summary>
    void PlayRecodeAudio()
    {
        // Three states: with no clip it downloads and plays; when stopped or paused it plays; when
        // playing it pauses.
        if (audioSource.clip == null)
        {
            PlayPostAudioIE();
        }
        else if (audioSource.isPlaying == false)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }
    }
    /// <summary>
    /// Queues the audio URL on the loader and shows the overlay. On completion it disposes the
    /// overlay, takes the clip, rewinds to 0 and plays.
    /// </summary>
    public void PlayPostAudioIE()
    {
        Debug.Log("mp3url:" + mp3url);
        loader.AddList(LoadFileType.Audio, mp3url);
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);
        loader.StartDownAssetBundle(() =>
        {
            gcom.Dispose();
            Debug.Log("连接服务器成功开始播放录音\n");
            audioSource.clip = loader.GetAudio(mp3url, false);
            audioSource.time = 0;
            Debug.Log(audioSource.time);
            Debug.Log(audioSource.clip.length);
            audioSource.Play();
        }, false);
    }
    /// <summary>  
    /// 进度条时间  
    /// </summary>  
    /// <param name="time"></param>  
    /// <returns></returns>  
    string ChangeTime(float time)
    {
        // Splits seconds into whole hours, minutes and seconds and returns only minutes:seconds
        // with zero padding, so 3725.4 gives hour 1, minute 2, second 5 and returns "02:05".
        int hour = (int)time / 3600;
        int minute = (int)(time - hour * 3600) / 60;
        int second = (int)(time - hour * 3600) % 60;
        string hourStr;
        string minuteStr;
        string secondStr;

        if (hour < 10)
        {
            hourStr = "0" + hour;
        }
        else
        {
            hourStr = "" + hour;
        }
        if (minute < 10)
        {
            minuteStr = "0" + minute;
        }
        else
        {
            minuteStr = "" + minute;
        }
        if (second < 10)
        {
            secondStr = "0" + second;
        }
        else
        {
            secondStr = "" + second;
        }
        return minuteStr + ":" + secondStr;
    }
    /// <summary>
    /// Does nothing until a clip exists. While the clip plays, the fill, the ball and the time text
    /// follow audioSource.time.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (audioSource.clip == null)
            return;
        if (audioSource.isPlaying == true)
        {
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            //滑动条上的时间
            Text_Time.text = ChangeTime(audioSource.time);
        }
        // A time of 0 (before playback or after the clip ends) resets the bar and clears the play
        // button's selection; the contentPane check returns early once the view is disposed.
        if (audioSource.time == 0)
        {
            if (contentPane == null)
                return;

            Debug.Log("播放结束");
            audioSource.time = 0;
            Slider.scaleX = 0;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Btn_Play.selected = false;

        }
    }
    public override void OnDisable()
    {

    }
    /// <summary>
    /// On destroy, only the audio effect dictionary held by AudioManager is cleared.
    /// </summary>
    public override void OnDestroy()
    {
        AudioManager.Clear_AudioEffectBDic();
    }
}
