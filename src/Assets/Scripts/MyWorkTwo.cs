/*
 * Shows one uploaded recitation work with its title, text lines, author profile, ratings and
 * likes, plays its recorded audio with a seekable progress bar, and can share it to WeChat. Start
 * queues the data requests and the UI package download, and the download callback runs ShowUI.
 * ShowUI reads each queued response by its key name and then builds the lists. Update moves the
 * progress bar every frame. A shared overlay, gcom, covers the screen during each later request
 * and is disposed when that request completes.
 */
using UnityEngine;
using LitJson;
using FairyGUI;
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using System.Text.RegularExpressions;

public class MyWorkTwo : FGUI
{
    /// <summary>
    /// Native iOS entry point for WeChat sharing; WeiXinShare calls it only on iPhone players.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "WeiXinShareWeChat")]
    static extern void WeiXinShareWeChat(int type, string weburl, string title, string description, string picurl);
    /// <summary>
    /// Link shared to WeChat, built in Start from the work id and a signature.
    /// </summary>
    string shareurl = "";

    /// <summary>
    /// Id of the work shown, read from ZPObj["Id"] in Start.
    /// </summary>
    int zpid;
    /// <summary>
    /// Id of the word group the work belongs to; used to fetch the title and text lines and the
    /// author's record.
    /// </summary>
    int zuid;
    /// <summary>
    /// Must be assigned before Start runs, with at least the keys Id, ZuId and FileUrl.
    /// </summary>
    public JsonData ZPObj;
    GList List_Title;
    GList List_Shi;
    AudioSource audioSource;
    AudioClip recordedClip;
    GLoader Sliderbg;
    GLoader Slider;
    GButton Btn_Play;
    Vector2 MouseLocalPos;
    /// <summary>
    /// Selects the share wording in OnClick: 1, 2 or 3 pick one of three categories, and any other
    /// value makes the share buttons do nothing.
    /// </summary>
    public int Type = 1;
    GTextField Text_Time;
    GList List_ZanCom;
    GList List_PingJiaCom;
    /// <summary>
    /// Loading overlay shared by the playback download and the delete requests, and disposed when
    /// they finish.
    /// </summary>
    GComponent gcom;
    GButton Btn_PingJia;
    GButton Btn_dianzan;
    GImage ScrollBall;
    string mp3url = "";
    string biaoti = "";

    public override void Awake()
    {

    }
    public override void Start()
    {

        // Uses the fourth AudioSource on the AudioMananger object. Clearing its clip makes the
        // first PlayRecodeAudio call download the recording instead of replaying an old one.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;
        zpid = ZPObj["Id"].ValueAsInt();
        zuid = ZPObj["ZuId"].ValueAsInt();
        mp3url = ZPObj["FileUrl"].ValueAsString();
        var url = "https://wx.ixmenix.example/ReaderShareApp/";
        url = url + zpid + "/";
        // The sign parameter is produced by BuildMd5 from "id=" plus the work id, so it changes
        // whenever zpid changes.
        shareurl = url + "?sign=" + WebRequestDownloadItem.BuildMd5("id=" + zpid);
        // These four requests only queue work on the loader. ShowUI later reads each result with
        // loader.GetString under the same key name, so they must be queued before
        // StartDownAssetBundle begins.
        XmlCommand.GetZuWordInfo(zuid, loader);
        XmlCommand.GetWorkUserInfo(GlobalData.Uid, loader, 0, zuid);
        XmlCommand.GetWorkAllFlowers(zpid, loader);
        XmlCommand.GetWeixinZan(zpid, loader);
        if (IsWeb)
        {
            // On the web build the UI package comes as an asset bundle and must be registered with
            // UIPackage before ShowUI creates the screen from it.
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "myworktwo.unity3d");
            loader.StartDownAssetBundle(delegate
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "myworktwo.unity3d"));
                ShowUI();
            });
        }
        else
        {
            // Local builds add the package from local resources but still start the loader, so the
            // queued data requests finish before ShowUI runs.
            AddGuiResByLocal("myworktwo");
            loader.StartDownAssetBundle(ShowUI);
        }

    }
    void ShowUI()
    {
        AddGuiToScreen("MyWorkTwo", "MyWorkTwo");
        if (GlobalData.IsWeiXinInstall)
        {
            contentPane.GetChild("Btn_Friend").visible = true;
            contentPane.GetChild("Btn_FriendCircle").visible = true;
            contentPane.GetChild("Btn_Friend").onClick.Add(OnClick);
            contentPane.GetChild("Btn_FriendCircle").onClick.Add(OnClick);
        }
        List_Title = contentPane.GetChild("List_Title").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;
        // Returning items to the pool clears any placeholder children before the title and text
        // lines are added.
        List_Title.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();
        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00";
        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_Play.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Slider.onTouchBegin.Add(onSilderClick);
        Sliderbg.onTouchBegin.Add(onSilderClick);
        JsonData jd2 = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));
        biaoti = jd2["Data"]["biaoti"].ValueAsString();
        // Each title character gets its own list item. For example, a four-character title
        // produces four Text_Zi items.
        for (int i = 0; i < biaoti.Length; i++)
        {
            GComponent childCom = List_Title.AddItemFromPool().asCom;
            childCom.GetChild("Text_Zi").asTextField.text = biaoti.ToCharArray()[i].ToString();
        }
        var ge1 = jd2["Data"]["ju1"].ValueAsString();
        var ge1py = jd2["Data"]["ju1_py"].ValueAsString();
        int py = -1;
        int x = 0;
        // ju1 holds the text lines separated by '$'. Each part becomes one row whose inner
        // List_Line gets one item per character once spaces are removed. The negative column gap
        // pulls the characters closer together.
        for (int s = 0; s < ge1.Split('$').Length; s++)
        {
            Debug.Log(ge1.Split('$')[s]);
            GComponent item = List_Shi.AddItemFromPool().asCom;
            item.GetChild("List_Line").asList.RemoveChildrenToPool();
            var shi = ge1.Split('$')[s];
            shi = shi.Replace(" ", "");
            for (int j = 0; j < shi.ToCharArray().Length; j++)
            {
                if (j < shi.ToCharArray().Length)
                {
                    py++;
                }
                item.GetChild("List_Line").asList.columnGap = -15;
                GComponent childCom = item.GetChild("List_Line").asList.AddItemFromPool().asCom;
                childCom.GetChild("Text_Zi").asTextField.text = shi.ToCharArray()[j].ToString();
                if (GlobalData.PinYinSwitch && j < shi.ToCharArray().Length)
                {
                    var cleanStr = Regex.Replace(childCom.GetChild("Text_Zi").asTextField.text, @"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;""‘’“”-]", "");
                    x++;
                }
            }
        }
        if (!string.IsNullOrEmpty(GlobalData.Face))
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.Face);
        }
        else
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
        }

        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo"));
        // Flower and GoodRate counts are shown only when the user has uploaded; otherwise both
        // fields show 0.
        if (jd["Data"]["IsUpload"].ValueAsBoolean())
        {
            contentPane.GetChild("Text_Zan").asTextField.text = jd["Data"]["Flower"].ValueAsInt() + "";
            contentPane.GetChild("Text_HaoPing").asTextField.text = jd["Data"]["GoodRate"].ValueAsInt() + "";
        }
        else
        {
            contentPane.GetChild("Text_Zan").asTextField.text = 0 + "";
            contentPane.GetChild("Text_HaoPing").asTextField.text = 0 + "";
        }
        int age = 1;
        // Age counts the birth year as age 1. The first four characters of Birthday are parsed as
        // the year, so a birth year six years before the current one gives 7. A missing or shorter
        // value leaves age at 1.
        if (jd["Data"]["Birthday"] != null && jd["Data"]["Birthday"].ValueAsString().Length >= 4)
        {
            age = DateTime.Now.Year - int.Parse(jd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
        }
        contentPane.GetChild("Text_AgeAndName").asTextField.text = age + "岁" + "  " + jd["Data"]["NickName"];
        if (!string.IsNullOrEmpty(jd["Data"]["City"].ValueAsString()))
        {
            contentPane.GetChild("Text_Address").asTextField.text = jd["Data"]["City"].ValueAsString();
        }
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }
        // AddTime is shown only for uploaded works that have it; otherwise a not-yet-uploaded
        // notice replaces the time.
        if (jd["Data"]["IsUpload"].ValueAsBoolean())
        {
            if (jd["Data"]["AddTime"] != null)
            {
                contentPane.GetChild("Text_AddTime").asTextField.text = jd["Data"]["AddTime"].ValueAsString();
            }
        }
        else
        {
            contentPane.GetChild("Text_AddTime").asTextField.text = "还未上传作品";
        }
        // Btn_XB is selected only when Sex is "男" (male). Any other value clears it, and a missing
        // Sex leaves the button as it is.
        if (jd["Data"]["Sex"] != null)
        {
            if (jd["Data"]["Sex"].ValueAsString() == "男")
            {
                contentPane.GetChild("Btn_XB").asButton.selected = true;
            }
            else
            {
                contentPane.GetChild("Btn_XB").asButton.selected = false;
            }
        }
        // AddPinJia hides List_ZanCom, and AddWeiXinZan makes it visible again, so after this pair
        // both the rating list and the like list are shown.
        AddPinJia();
        AddWeiXinZan();
        // Starts the recording download and playback on entry. Btn_Play is then marked selected to
        // match the playing state.
        PlayRecodeAudio();
        Btn_Play.selected = true;
        AddTVFarme();

    }
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(Btn_Play, false);
    }
    /// <summary>
    /// Fills List_Message from the GetWorkMessage response after clearing the overlay. Each delete
    /// button is renamed "PJLiu" plus the message's lid so that OnClick can recover the id.
    /// </summary>
    void AddLiuYan()
    {
        if (gcom != null)
        {
            gcom.Dispose();
        }
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkMessage"));
        List_ZanCom = contentPane.GetChild("List_Message").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent childCom = List_ZanCom.AddItemFromPool().asCom;
            childCom.GetChild("Text_Message").asTextField.text = jd["Data"].ValueAsArray()[i]["Message"].ValueAsString();
            // The poster's own face is shown when IsFace is 2 or more, or when it is 1 and the
            // poster is the current user. Otherwise the default avatar is loaded.
            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString()))
            {
                (childCom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else
            {
                (childCom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            }
            childCom.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            childCom.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            childCom.GetChild("Btn_Delete").onClick.Add(OnClick);
            var index = jd["Data"].ValueAsArray()[i]["lid"].ValueAsInt();
            childCom.GetChild("Btn_Delete").name = "PJLiu" + index;
        }
    }
    /// <summary>
    /// Fills List_ZanCom with one row per WeChat like from the GetWeixinZan response, showing the
    /// avatar, nickname and time.
    /// </summary>
    void AddWeiXinZan()
    {
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWeixinZan"));
        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent childCom = List_ZanCom.AddItemFromPool().asCom;
            (childCom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["headimgurl"].ValueAsString(), false);

            childCom.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["nickname"].ValueAsString();
            childCom.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
        }
    }
    /// <summary>
    /// Rebuilds the rating list from the GetWorkAllFlowers response. It is called both from ShowUI
    /// and as the callback after a delete, which is why it disposes any overlay first.
    /// </summary>
    void AddPinJia()
    {
        // List_ZanCom may not be fetched yet on the first call, and it is needed here only to hide
        // it.
        if (List_ZanCom == null)
        {
            List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        }
        List_ZanCom.visible = false;
        if (gcom != null)
        {
            gcom.Dispose();
        }
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkAllFlowers"));
        List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        List_PingJiaCom.visible = true;
        List_PingJiaCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent childCom = List_PingJiaCom.AddItemFromPool().asCom;

            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2 || (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString()))
            {
                (childCom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else
            {
                (childCom.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png",false);
            }

            childCom.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            childCom.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            // Hides all three star images, then shows the first Stars of them. For example, Stars
            // = 2 shows Img_Zan1 and Img_Zan2.
            for (int x = 0; x < 3; x++)
            {
                childCom.GetChild("Img_Zan" + (x + 1)).visible = false;
            }
            for (int x = 0; x < jd["Data"].ValueAsArray()[i]["Stars"].ValueAsInt(); x++)
            {
                childCom.GetChild("Img_Zan" + (x + 1)).visible = true;
            }

        }
    }
    /// <summary>
    /// Seeks by touching the bar, but only while audio is playing. The touch point is converted
    /// into the bar's local space, and its x divided by the bar width gives the played fraction.
    /// For example, x = 150 on a 300-wide bar gives 0.5, which is 30 s of a 60 s clip. The knob is
    /// then centred on that point.
    /// </summary>
    void onSilderClick(EventContext e)
    {
        if (!audioSource.isPlaying)
        {
            return;
        }
        Debug.Log("inputX:" + e.inputEvent.x);
        Debug.Log("inputY:" + e.inputEvent.y);
        MouseLocalPos = Sliderbg.parent.GlobalToLocal(new Vector2(e.inputEvent.x, e.inputEvent.y));
        Slider.scaleX = MouseLocalPos.x / Slider.width;
        audioSource.time = Slider.scaleX * audioSource.clip.length;
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
    }
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        // Delete buttons carry names such as "PJLiu42". The first five characters choose the
        // branch, and stripping everything except digits and dots leaves "42" as the id to delete.
        if (name.Substring(0, 5) == "PJLiu")
        {
            var value = Regex.Replace(name, @"[^0-9.]+", "");
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            XmlCommand.DeleteWorkMessage(int.Parse(value), loader);
            // After the delete completes, the user's flowers are requested and the rating list is
            // rebuilt through AddPinJia. AddPinJia also disposes the overlay.
            loader.StartDownAssetBundle(delegate
            {
                JsonData jd = JsonMapper.ToObject(loader.GetString("DeleteWorkMessage"));
                XmlCommand.GetUserAllFlowers(1, GlobalData.Uid, loader);
                loader.StartDownAssetBundle(AddPinJia, false);
            });
            return;
        }
        if (name.Substring(0, 5) == "LYLiu")
        {
            var value = Regex.Replace(name, @"[^0-9.]+", "");
            gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
            contentPane.AddChild(gcom);
            gcom.width = contentPane.width;
            gcom.height = contentPane.height;
            XmlCommand.DeleteMessage(int.Parse(value), loader);
            loader.StartDownAssetBundle(delegate
            {
                JsonData jd = JsonMapper.ToObject(loader.GetString("DeleteWorkMessage"));
                loader.StartDownAssetBundle(AddLiuYan, false);
            });
            return;
        }
        switch (name)
        {
            case "Btn_PingJia":
                break;
            case "Btn_dianzan":
                break;
            // Stops playback and disposes this screen, then restores the first screen, checked in
            // this order, whose component is attached to GlobalData.Instance's game object. Only
            // one of them is shown again.
            case "Btn_Return":
                {
                    audioSource.Stop();
                    Dispose();
                    if (GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<MyLeYuanWork>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<MyErGeWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<MyErGeWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<MyErGeWork>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<MyTongYaoWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<MyTongYaoWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<MyTongYaoWork>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<MyRaoKouLingWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<MyRaoKouLingWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<MyRaoKouLingWork>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<OtherErGeWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<OtherErGeWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<OtherErGeWork>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<OtherWrokTongYao>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<OtherWrokTongYao>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<OtherWrokTongYao>().contentPane.visible = true;
                        return;
                    }
                    if (GlobalData.Instance.gameObject.GetComponent<OtherWrokRaoKouLing>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<OtherWrokRaoKouLing>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<OtherWrokRaoKouLing>().contentPane.visible = true;
                        return;
                    }
                    break;
                }
            // The play button toggles: the first press downloads, and later presses play or pause.
            case "Btn_Play":
                PlayRecodeAudio();
                break;
            // Share type 0 sends to a friend and type 1 (Btn_FriendCircle) sends to the friend
            // circle. The description includes the work title held in biaoti.
            case "Btn_Friend":
                switch (Type)
                {
                    //儿歌
                    case 1:
                        WeiXinShare(0, shareurl, "ICON1.png", "儿歌领唱员评选，感谢支持和分享！", "我家宝宝上传了儿歌《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                    case 2:
                        WeiXinShare(0, shareurl, "ICON1.png", "童谣领唱员评选，感谢支持和分享！", "我家宝宝上传了童谣《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                    case 3:
                        WeiXinShare(0, shareurl, "ICON1.png", "绕口令领唱员评选，感谢支持和分享！", "我家宝宝上传了绕口令《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                }
                break;
            case "Btn_FriendCircle":
                switch (Type)
                {
                    //儿歌
                    case 1:
                        WeiXinShare(1, shareurl, "ICON2.png", "儿歌领唱员评选，感谢支持和分享！", "我家宝宝上传了儿歌《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                    case 2:
                        WeiXinShare(1, shareurl, "ICON2.png", "童谣领唱员评选，感谢支持和分享！", "我家宝宝上传了童谣《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                    case 3:
                        WeiXinShare(1, shareurl, "ICON2.png", "绕口令领唱员评选，感谢支持和分享！", "我家宝宝上传了绕口令《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// 微信接口
    /// </summary>
    /// <param name="type">0好友,1朋友圈</param>
    /// <param name="url">分享时跳转url</param>
    /// <param name="iconname">小图标名称</param>
    /// <param name="title">微信消息标题</param>
    /// <param name="description">微信消息描述</param>
    /// <param name="imgurl">图片分享</param>
    public void WeiXinShare(int type, string url, string iconname, string title, string description, string imgurl)
    {
        // On Android the call goes through the Java activity's GetInstance singleton, which
        // receives the icon name but not the image path. On iPhone the native call receives the
        // image path instead. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinShareClick", type, url, iconname, title, description);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinShareWeChat(type, url, title, description, imgurl);
        }
    }
    /// <summary>
    /// With no clip loaded it downloads and plays the recording. Once a clip exists it plays when
    /// paused or stopped and pauses when playing.
    /// </summary>
    void PlayRecodeAudio()
    {
        if (audioSource.clip == null)
        {
            PlayPostAudioIE();
        }
        else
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
    }

    /// <summary>
    /// 播放远程音频
    /// </summary>
    public void PlayPostAudioIE()
    {
        Debug.Log("mp3url:" + mp3url);
        loader.AddList(LoadFileType.Audio, mp3url);

        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
        contentPane.AddChild(gcom);
        loader.StartDownAssetBundle(delegate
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
    /// Formats seconds as MM:SS, with minutes counting only what remains after whole hours. For
    /// example, 125.7 s gives h 0, m 2, s 5, which returns "02:05".
    /// </summary>
    string ChangeTime(float time)//换时间显示格式
    {
        string hour;
        string minute;
        string seconds;
        int h = (int)time / 3600;
        int m = (int)(time - h * 3600) / 60;
        int s = (int)(time - h * 3600) % 60;
        if (h < 10)
        {
            hour = "0" + h;
        }
        else
        {
            hour = "" + h;
        }
        if (m < 10)
        {
            minute = "0" + m;
        }
        else
        {
            minute = "" + m;
        }
        if (s < 10)
        {
            seconds = "0" + s;
        }
        else
        {
            seconds = "" + s;
        }
        return minute + ":" + seconds;
    }
    /// <summary>
    /// Runs nothing until a clip exists. While playing, the bar scale is time divided by length, so
    /// 30 s of a 120 s clip gives 0.25, and the knob and the time text follow it.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (audioSource.clip == null)
        {
            return;
        }
        if (audioSource.isPlaying)
        {
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Text_Time.text = ChangeTime(audioSource.time);
        }
        // Whenever the playback position reads zero, the bar and knob are reset and the play
        // button is deselected. The contentPane check stops this once the screen has been
        // disposed.
        if (audioSource.time == 0)
        {
            //播放结束
            if (contentPane == null)
            {
                return;
            }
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
    /// Clears the shared audio effect dictionary when this component is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        AudioManager.Clear_AudioEffectBDic();
    }
}
