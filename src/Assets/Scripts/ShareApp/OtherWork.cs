/*
 * Shows another user's recorded poem reading and lets the viewer rate, follow, comment on and
 * share it. Start starts the poem-text, author-profile and ratings requests together with the UI
 * package download; ShowUI then wires the buttons and calls Init, which reads those responses from
 * loader by name, builds one list item per character (with optional pinyin above it) and starts
 * playback. Update moves the progress bar, advances the playTime clock that the TangShiLingDu
 * highlight coroutine waits on, opens the flower-rating popup near the end of the clip and resets
 * the screen when playback stops at position 0. Many actions cover the screen with a loading
 * overlay kept in gcom, which the matching completion callback disposes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FairyGUI;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class OtherWork : FGUI
{

    private int zpid;
    private int zuid;
    public JsonData ZPObj;
    /// <summary>
    /// Index of the verse line that TangShiLingDu is highlighting; -1 means no line has been
    /// reached yet.
    /// </summary>
    private int ShiScrollNum = -1;
    private GList List_Title;
    private GList List_ZuoZhe;
    private GList List_Shi;
    /// <summary>
    /// Address of the recording, taken from ZPObj "FileUrl" and downloaded the first time playback
    /// is requested.
    /// </summary>
    private string mp3url = "";
    private GLoader Sliderbg;
    private GLoader Slider;
    private GButton Btn_Play;
    private Vector2 MouseLocalPos;
    private GTextField Text_Time;
    private GList List_ZanCom;
    private GList List_PingJiaCom;
    private GComponent gcom;
    private GButton Btn_PingJia;
    private GButton Btn_dianzan;
    /// <summary>
    /// Follow state reported by the server; used to restore Btn_GuanZhu when following is refused,
    /// and to choose follow or unfollow after WeChat binding.
    /// </summary>
    private bool isguanzhu;
    private GTextField Text_Zan;
    private GTextField Text_HaoPing;
    private GButton Btn_GuanZhu;
    /// <summary>
    /// True once the viewer has already rated or the flower popup has been shown, so Update opens
    /// the popup at most once per screen.
    /// </summary>
    private bool iszan;
    /// <summary>
    /// When true, starting playback also runs TangShiLingDu, and Update advances playTime.
    /// </summary>
    private bool isLingDu;
    /// <summary>
    /// Flower count at load time; a sent rating is added to it for display.
    /// </summary>
    private int Zan;
    public string userid;
    private Transition trans;
    /// <summary>
    /// The "t0" transition of Com_DianZan: played forward to open the flower popup and in reverse
    /// to close it.
    /// </summary>
    private Transition trans1;
    private GTextField Text_Message;
    private GImage ScrollBall;
  
    private string biaoti;
    private string shareurl = "";
    /// <summary>
    /// Seconds of playback since the current highlight stage began. TangShiLingDu resets it at each
    /// stage, and Update adds to it only while audio is playing, so pausing also pauses the
    /// highlight sequence.
    /// </summary>
    private float playTime;
    /// <summary>
    /// Highlight durations in seconds, separated by '|': entry 0 is the title, 1 is the author, and
    /// 2 + j is verse line j.
    /// </summary>
    private string interval;
    /// <summary>
    /// Holds the profile response during the first half of Init and is then replaced by the poem
    /// response, which TangShiLingDu later reads for the line count.
    /// </summary>
    private JsonData jd;
    private AudioSource audioSource;
    private AudioClip recordedClip;
    /// <summary>
    /// Bind-WeChat dialog; it is disposed by its close button or when GetWXToken finishes.
    /// </summary>
    private GComponent BuildWeiXin;

    /// <summary>
    /// Native iOS entry points resolved from the app binary itself ("__Internal"); they are only
    /// called on the iPhone player branches.
    /// </summary>
    [DllImport("__Internal")] static extern void WeiXinShareWeChat(int type, string weburl, string title, string description, string picurl);
    [DllImport("__Internal")] static extern void WeiXinLogin();
    public override void Awake()
    {
    }

    // Use this for initialization
    public override void Start()
    {
        // Uses the fourth AudioSource on the "AudioMananger" object. Clearing its clip makes the
        // first PlayRecodeAudio download the recording.
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;

        zpid = ZPObj["Id"].ValueAsInt();
        zuid= ZPObj["ZuId"].ValueAsInt();
        // UserId may be absent from the work data; in that case userid keeps any value assigned to
        // this public field before Start.
        if (ZPObj["UserId"] != null)
        {
            userid = ZPObj["UserId"].ValueAsInt().ToString();
        }

        mp3url = ZPObj["FileUrl"].ValueAsString();
        // The share link puts the work id in the path and appends a sign built by
        // WebRequestDownloadItem.BuildMd5 over "id=" plus the id; for example, id 42 is signed
        // over "id=42".
        string sign = WebRequestDownloadItem.BuildMd5("id=" + zpid);
        string tempUrl = "https://wx.ixmenix.com/ReaderShareApp/" + zpid + "/";
        shareurl = tempUrl + "?sign=" + sign;
        Debug.Log(tempUrl);
        Debug.Log(shareurl);
        Debug.Log("mp3url:" + mp3url);
        // These requests are started before the download so that Init, which runs after ShowUI,
        // can read "GetZuWordInfo", "GetWorkUserInfo" and "GetWorkAllFlowers" back from loader.
        XmlCommand.GetZuWordInfo(zuid, loader);
        XmlCommand.GetWorkUserInfo(userid, loader, zpid, 0);
        XmlCommand.GetWorkAllFlowers(zpid, loader);

        // The web build fetches the UI bundle from GlobalData.WebServer, while other builds add it
        // from local resources; in both cases ShowUI runs when the loader finishes.
        if (IsWeb)
        {//web版本,加载资源
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otherwork.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otherwork.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("otherwork");
            loader.StartDownAssetBundle(ShowUI);
        }
      
    }

    void ShowUI()
    {
        AddGuiToScreen("OtherWork", "OtherWork");

        //分享按钮('isweiXinInstall' 防止手机没安装微信崩溃问题)
     
        if (GlobalData.IsWeiXinInstall)
        {
            contentPane.GetChild("Btn_Friend").visible = true;
            contentPane.GetChild("Btn_FriendCircle").visible = true;
            contentPane.GetChild("Btn_Friend").onClick.Add(OnClick);
            contentPane.GetChild("Btn_FriendCircle").onClick.Add(OnClick);
        }

        // The ratings tab starts active: selected and not touchable, while the likes tab is the
        // opposite. OnClick swaps these states so the active tab cannot be clicked again.
        Btn_PingJia = contentPane.GetChild("Btn_PingJia").asButton;
        Btn_PingJia.onClick.Add(OnClick);
        Btn_PingJia.touchable = false;
        Btn_PingJia.selected = true;
        // trans1 must be assigned here, before Update can reach the popup code that plays it.
        trans1 = contentPane.GetChild("Com_DianZan").asCom.GetTransition("t0");
        Btn_dianzan = contentPane.GetChild("Btn_dianzan").asButton;
        Btn_dianzan.onClick.Add(OnClick);
        Btn_dianzan.touchable = true;
        Btn_dianzan.selected = false;


        List_Title = contentPane.GetChild("List_Title").asList;
        List_ZuoZhe = contentPane.GetChild("List_ZuoZhe").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;
        Text_Time = contentPane.GetChild("Text_Time").asTextField;
        Text_Time.text = "00:00";
        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_Play.onClick.Add(OnClick);
        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);
        Slider.onTouchBegin.Add(onSilderClick);
        Sliderbg.onTouchBegin.Add(onSilderClick);
        Btn_GuanZhu = contentPane.GetChild("Btn_GuanZhu").asButton;
        Btn_GuanZhu.onClick.Add(OnClick);
        if (IsTv)
        {
            Btn_GuanZhu.visible = false;
        }
        Text_Zan = contentPane.GetChild("Text_Zan").asTextField;
        Text_HaoPing = contentPane.GetChild("Text_HaoPing").asTextField;
        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;
      
        // Hovering flower N highlights flowers 1..N and leaving clears all three; clicking sends N
        // flowers (see OnTouch, OnTouchOut and OnClick).
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onRollOver.Add(OnTouch);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onRollOver.Add(OnTouch);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onRollOver.Add(OnTouch);

        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onRollOut.Add(OnTouchOut);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onRollOut.Add(OnTouchOut);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onRollOut.Add(OnTouchOut);
      

        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onClick.Add(OnClick);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onClick.Add(OnClick);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onClick.Add(OnClick);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Btn_DianZanClose").onClick.Add(OnClick);
        // Init uses every control looked up above, so it has to run after them.
        Init();

        AddTVFarme();
    }


    /// <summary>
    /// 设置一些列表没有聚焦状态
    /// </summary>
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(Btn_Play, false);
        AddFarme(Btn_PingJia, false);
        AddFarme(Btn_dianzan, false);
        AddFarme(Btn_GuanZhu, false);
    }
    /// <summary>
    /// Fills the screen from the loader responses. It also runs again after a message is sent, so
    /// it first returns pooled list items and removes any loading overlay.
    /// </summary>
    void Init()
    {
        List_Title.RemoveChildrenToPool();
        List_ZuoZhe.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();
        if (gcom != null)
        {
            gcom.Dispose();
        }
        jd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo", true));
        isLingDu = jd["Data"]["IsLingDu"].ValueAsBoolean();
        // Age is the current year minus the first four characters of Birthday, plus one; a birth
        // year six below the current year shows 7. A missing or shorter value shows 1.
        int Age = 1;
        if (jd["Data"]["Birthday"] != null && jd["Data"]["Birthday"].ValueAsString().Length >= 4)
        {
            Age = DateTime.Now.Year - int.Parse(jd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
        }
        isguanzhu = jd["Data"]["IsGuanZhu"].ValueAsBoolean();
        if (isguanzhu)
        {
            Btn_GuanZhu.selected = true;
        }
        else
        {
            Btn_GuanZhu.selected = false;
        }

        iszan = jd["Data"]["IsZan"].ValueAsBoolean();
        Zan = jd["Data"]["Flower"].ValueAsInt();
        Text_Zan.text = "" + jd["Data"]["Flower"];
        Text_HaoPing.text = "" + jd["Data"]["GoodRate"];
        contentPane.GetChild("Text_AgeAndName").asTextField.text = Age + "岁  " + jd["Data"]["NickName"];

        //判断头像
        if (jd["Data"]["IsFace"].ValueAsInt() >= 2 || (jd["Data"]["IsFace"].ValueAsInt() == 1 && GlobalData.Uid == userid))
        {
            Debug.Log("头像:" + jd["Data"]["Face"].ValueAsString());
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["Face"].ValueAsString(), false);
        }
        else if (jd["Data"]["UserId"] != null)
        {
            if (GlobalData.Uid == jd["Data"]["UserId"].ValueAsString())
            {
                (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["Face"].ValueAsString(), false);
            }
        }
        else
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
        }

        if (!string.IsNullOrEmpty(jd["Data"]["City"].ValueAsString()))
        {
            contentPane.GetChild("Text_Address").asTextField.text = jd["Data"]["City"].ValueAsString();
        }
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }
        // A Sex of "男" selects Btn_XB and any other value deselects it; a missing Sex leaves the
        // button as designed.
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
      
        if (jd["Data"]["AddTime"] != null)
        {
            contentPane.GetChild("Text_AddTime").asTextField.text = jd["Data"]["AddTime"].ValueAsString();
        }
        // jd now switches from the profile to the poem data; TangShiLingDu depends on jd holding
        // this poem response.
        jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo", true));
        biaoti = jd["Data"]["biaoti"].ValueAsString();

        //负责给标号进行计数
        int bqStringNum = 0;



        // Punctuation that gets no pinyin in the title and author. The verse lines use a regular
        // expression instead.
        char[] bqStr =  {'》', '《', '>', '<', '！', '？', '）','（',')','(','】',
            '【',' ', ']', '[', ',', '.', '?', '!', '\'', '"', '·' };
        // interval comes from the poem response and is read by TangShiLingDu.
        interval = jd["Data"]["interval"].ValueAsString();
        //生成标题
        for (int i = 0; i < biaoti.Length; i++)
        {
            GComponent item = List_Title.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch)
            {//拼音开关开启
                if (Array.IndexOf(bqStr, biaoti.ToCharArray()[i]) >= 0)
                {//是标点符号
                    item.GetChild("Text_PY").visible = false;
                }
                else
                {
                    item.GetChild("Text_PY").visible = true;
                    item.GetChild("Text_PY").asTextField.text = jd["Data"]["biaoti_py"].ValueAsString().Split('|')[bqStringNum];
                    bqStringNum++;
                }
            }
            else
            {
                item.GetChild("Text_PY").visible = false;
            }
            item.GetChild("Text_Zi").asTextField.text = biaoti.ToCharArray()[i].ToString();
            //处理字间距
            if (biaoti.Length == 9)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -10;
            }
            else if (biaoti.Length == 10)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -13;

            }
            else if (biaoti.Length >= 11)
            {
                item.scale = new Vector2(0.9f, 0.9f);
                List_Title.columnGap = -15;
            }
        }

        // The author pinyin is a separate '|' list, so its index starts again from 0.
        bqStringNum = 0;
        //生成作者名字
        string zuozhe = jd["Data"]["zuozhe"].ValueAsString();
        string zuozhepy = jd["Data"]["zuozhe_py"].ValueAsString();
        Debug.Log(zuozhepy);
        for (int i = 0; i < zuozhe.Length; i++)
        {
            GComponent item = List_ZuoZhe.AddItemFromPool().asCom;
            if (GlobalData.PinYinSwitch)
            {
                if (Array.IndexOf(bqStr, zuozhe.ToCharArray()[i]) >= 0)
                {
                    Debug.Log("是特殊符号");
                    item.GetChild("Text_PY").visible = false;
                }
                else
                {
                    item.GetChild("Text_PY").visible = true;
                    item.GetChild("Text_PY").asTextField.text = zuozhepy.Split('|')[bqStringNum];
                    bqStringNum++;
                }
            }
            else
            {
                item.GetChild("Text_PY").visible = false;
            }
            item.GetChild("Text_Zi").asTextField.text = zuozhe.ToCharArray()[i].ToString();
        }

        //诗句
        string shijuone = jd["Data"]["ju1"].ValueAsString();
        string shijupy = jd["Data"]["ju1_py"].ValueAsString();
        // zimuscrool is the index of each character across all verse lines, starting at -1 so the
        // first character is 0. zimuscroolstr counts the punctuation passed so far, and their
        // difference indexes ju1_py, which holds one list for the whole poem. For the line "床前，明",
        // 床 uses entry 0, 前 uses entry 1, "，" raises zimuscroolstr to 1, and 明 uses 3 - 1 = 2.
        int zimuscrool = -1;
        int zimuscroolstr = 0;
        // Verse lines are separated by '$'. Each line becomes one List_Shi item holding a
        // List_Line of single characters, and spaces are removed before the characters are laid
        // out.
        for (int i = 0; i < shijuone.Split('$').Length; i++)
        {
            Debug.Log(shijuone.Split('$')[i]);
            GComponent obj = List_Shi.AddItemFromPool().asCom;
            obj.GetChild("List_Line").asList.RemoveChildrenToPool();
            //去掉句子中带有的空格
            string strtemp = shijuone.Split('$')[i];
            strtemp = strtemp.Replace(" ", "");
          
            for (int j = 0; j < strtemp.ToCharArray().Length; j++)
            {
                if (j < strtemp.ToCharArray().Length)
                {
                    zimuscrool++;
                }
              
              
                GComponent strobj = obj.GetChild("List_Line").asList.AddItemFromPool().asCom;
                strobj.GetChild("Text_Zi").asTextField.text = strtemp.ToCharArray()[j].ToString();
                if (GlobalData.PinYinSwitch)
                {

                    if (j < strtemp.ToCharArray().Length)
                    {
                        // The regex removes punctuation characters; a character with anything left
                        // after that is treated as a word and gets pinyin, while punctuation only
                        // advances zimuscroolstr.
                        if (!string.IsNullOrEmpty(Regex.Replace(strobj.GetChild("Text_Zi").asTextField.text, @"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\""‘’“”-]", "")))
                        {
                            strobj.GetChild("Text_PY").visible = true;
                            strobj.GetChild("Text_PY").asTextField.text = shijupy.Split('|')[zimuscrool - zimuscroolstr];
                        }
                        else
                        {
                            Debug.Log("是标点符号");
                            strobj.GetChild("Text_PY").visible = false;
                            zimuscroolstr++;
                        }
                    }
                    else
                    {
                        strobj.GetChild("Text_PY").visible = false;
                    }
                }
                else
                {
                    strobj.GetChild("Text_PY").visible = false;

                }


            }
        }
        // The ratings list is shown, then playback is toggled: on the first run this downloads the
        // recording, and the Play button is shown as selected.
        AddPinJia();

        PlayRecodeAudio();

        Btn_Play.selected = true;
    }

    //唐诗领读 (showNum,yanshi)
    public IEnumerator TangShiLingDu()
    {

        //2.诗题和作者同时显现语音:“请看屏幕，这是唐诗《送孟浩然之广陵》，是作者李白的作品。小朋友，一边看屏幕一边听我来读诗吧！
        //初始化诗题和作者标题为灰色需要等待时间为"0"号位字符的播放时间长
        ShiScrollNum = -1;
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_ZuoZhe.numChildren; i++)
        {
            List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }
        //标题高亮
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        playTime = 0;
        yield return new WaitUntil(() => playTime > float.Parse(interval.Split('|')[0]));
        //3.诗作者高亮和作者语音
        //诗题变灰诗作者和诗句高亮显现，并同时播放对应作者解读语音
        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }
        for (int i = 0; i < List_ZuoZhe.numChildren; i++)
        {
            List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }
        playTime = 0;
        yield return new WaitUntil(() => playTime > float.Parse(interval.Split('|')[1]));

        //2.字幕显现解读
        //上行变灰，下行高亮显现，并同时播放对应字幕语音
        for (int j = 0; j < jd["Data"]["ju1"].ValueAsString().Split('$').Length; j++)
        {
            ShiScrollNum++;
            // The first verse line also takes the highlight away from the author.
            if (ShiScrollNum == 0)
            {
                //首次播放作者取消高亮
                for (int i = 0; i < List_ZuoZhe.numChildren; i++)
                {
                    List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
                }
            }
            else if (ShiScrollNum > 0)
            {
                List_Shi.GetChildAt(ShiScrollNum - 1).asCom.GetChild("Panel_Line").visible = false;
            }
            //诗句高亮下移
            List_Shi.ScrollToView(ShiScrollNum);
          
            //当前行高亮
            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;
            
            playTime = 0;
            yield return new WaitUntil(() => playTime > float.Parse(interval.Split('|')[2 + j]));
        }
        // After the last line's wait, that line is unlit as well, leaving nothing highlighted.
        List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false;
    }

    /// <summary>
    /// Fills List_ZanCom with one row per entry of the "GetWeixinZan" response (head image,
    /// nickname, time), hides the ratings list and removes the loading overlay.
    /// </summary>
    void AddWeiXinZan()
    {
        if (List_PingJiaCom == null)
        {
            List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        }

        List_PingJiaCom.visible = false;
        if (gcom != null)
        {
            gcom.Dispose();
        }
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWeixinZan", true));
        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent item = List_ZanCom.AddItemFromPool().asCom;
            (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["headimgurl"].ValueAsString(), false);
            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["nickname"].ValueAsString();
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();

        }
    }
    /// <summary>
    /// Fills the same List_ZanCom with the "GetWorkMessage" entries. The face rule matches
    /// AddPinJia: the face is shown for IsFace of 2 or more, or for IsFace 1 when the entry belongs
    /// to the viewer, and default.png is used otherwise.
    /// </summary>
    void AddLiuYan()
    {
        if (List_PingJiaCom != null)
        {
            List_PingJiaCom.visible = false;
        }

        if (gcom != null)
        {
            gcom.Dispose();
        }
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkMessage", true));
        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;
        List_ZanCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent item = List_ZanCom.AddItemFromPool().asCom;
            item.GetChild("Text_Message").asTextField.text = jd["Data"].ValueAsArray()[i]["Message"].ValueAsString();

            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString() == GlobalData.Uid)
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            }
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();

        }
    }
    /// <summary>
    /// Fills List_PingJiaCom from the "GetWorkAllFlowers" response, hides the likes list and
    /// removes the loading overlay.
    /// </summary>
    void AddPinJia()
    {
        if (List_ZanCom == null)
        {
            List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        }
        List_ZanCom.visible = false;

        if (gcom != null)
        {
            gcom.Dispose();
        }
        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkAllFlowers", true));
        List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        List_PingJiaCom.visible = true;
        List_PingJiaCom.RemoveChildrenToPool();
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent item = List_PingJiaCom.AddItemFromPool().asCom;

            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString() == GlobalData.Uid)
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString(), false);
            }
            else
            {
                (item.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png", false);
            }

            item.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            // Only the text before the first space of AddTime is shown; "a b" becomes "a".
            item.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0];
            // All three flower icons are hidden first, then the first Stars of them are shown; for
            // example, Stars = 2 shows Img_Zan1 and Img_Zan2.
            for (int j = 0; j < 3; j++)
            {
                item.GetChild("Img_Zan" + (j + 1)).visible = false;
            }
            for (int j = 0; j < jd["Data"].ValueAsArray()[i]["Stars"].ValueAsInt(); j++)
            {
                item.GetChild("Img_Zan" + (j + 1)).visible = true;
            }
        }

    }

    //进度条事件
    void onSilderClick(EventContext e)
    {
        // Seeking is ignored unless audio is playing.
        if (!audioSource.isPlaying)
        {
            return;
        }
        Debug.Log("inputX:" + e.inputEvent.x);
        Debug.Log("inputY:" + e.inputEvent.y);
        // The touch is converted into the slider's parent space, and the x position divided by the
        // slider width becomes the played fraction. A touch at x = 150 on a 300-wide slider gives
        // 0.5, seeks to half the clip length and centres the ball at 150.
        MouseLocalPos = Sliderbg.parent.GlobalToLocal(new Vector2(e.inputEvent.x, e.inputEvent.y));
        Slider.scaleX = MouseLocalPos.x / Slider.width;
        audioSource.time = Slider.scaleX * audioSource.clip.length;
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
    }

    //点赞鼠标悬停事件集合
    void OnTouch(EventContext e)
    {
        // The flower count is the digits left in the name: "Btn_Hua2" gives 2, which selects
        // Btn_Hua1 and Btn_Hua2.
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        if (name.Substring(0, 7) == "Btn_Hua")
        {
            int zan = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
            Debug.Log(zan);
            if (zan == 3)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").asButton.selected = true;
            }
            else if (zan == 2)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = true;
            }
            else if (zan == 1)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
            }
        }
    }
    //点赞鼠标移开事件集合
    void OnTouchOut(EventContext e)
    {
        // Leaving any flower clears all three, whichever were lit.
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected =false;
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = false;     
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").asButton.selected = false;
    }
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);
        // Flower buttons are matched by name prefix; all other senders go through the switch below
        // by exact name.
        if (name.Substring(0, 7) == "Btn_Hua")
        {
            int zan = int.Parse(Regex.Replace(name, "[^0-9.]+", ""));
            // The shown total is the load-time count plus this rating; for example, 10 flowers
            // plus a 3-flower rating displays "赞:13" once SendFlowers completes.
            int Temzan = Zan + zan;
            (e.sender as GButton).selected = true;
            AddProgressTwo();
            XmlCommand.SendFlowers(zpid, zan, loader);
            Action eventSign = () =>
            {
                if (gcom != null)
                {
                    gcom.Dispose();
                }
                Text_Zan.text = "赞:" + Temzan.ToString();

                // If an OtherTSWork component sits on the GlobalData object, it is told to refresh
                // after the rating is sent.
                if (GlobalData.Instance.gameObject.GetComponent<OtherTSWork>() != null)
                {
                    GlobalData.Instance.gameObject.GetComponent<OtherTSWork>().RefreshState();
                }

            };
            loader.StartDownAssetBundle(eventSign, false);
            // The popup closes by playing its opening transition backwards and is hidden when that
            // finishes.
            trans1.PlayReverse(() =>
            {
                contentPane.GetChild("Com_DianZan").asCom.visible = false;
            });
        }
        else
        {
            switch (name)
            {
                case "Btn_PingJia":
                    Btn_PingJia.touchable = false;
                    Btn_PingJia.selected = true;
                    Btn_dianzan.touchable = true;
                    Btn_dianzan.selected = false;
                    AddProgressTwo();
                    XmlCommand.GetWorkAllFlowers(zpid, loader);
                    loader.StartDownAssetBundle(() => { AddPinJia(); }, false);
                    break;
                case "Btn_dianzan":
                    Btn_dianzan.touchable = false;
                    Btn_dianzan.selected = true;
                    Btn_PingJia.touchable = true;
                    Btn_PingJia.selected = false;
                    // This builds the same full-screen overlay as AddProgressTwo; AddWeiXinZan
                    // disposes it when the likes arrive.
                    gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
                    contentPane.AddChild(gcom);
                    gcom.width = contentPane.width;
                    gcom.height = contentPane.height;
                    XmlCommand.GetWeixinZan(zpid, loader);
                    Action EventGetZan = () =>
                    {
                        AddWeiXinZan();
                    };
                    loader.StartDownAssetBundle(EventGetZan, false);
                    break;
                case "Btn_Return":
                    // Audio is stopped before Dispose, and the previous OtherTSWork screen, when
                    // present, is shown again with its focus frames.
                    audioSource.Stop();
                    Dispose();
                    if (GlobalData.Instance.gameObject.GetComponent<OtherTSWork>() != null)
                    {
                        GlobalData.Instance.gameObject.GetComponent<OtherTSWork>().ShowAllFarme();
                        GlobalData.Instance.gameObject.GetComponent<OtherTSWork>().contentPane.visible = true;
                    }
                    break;
                case "Btn_Play":
                    PlayRecodeAudio();
                    break;
                case "Btn_GuanZhu":
                    //如果没有绑定微信
                    if (GlobalData.isBuildWeiXin == false)
                    {
                        if (isguanzhu)
                        {
                            Btn_GuanZhu.selected = true;
                        }
                        else
                        {
                            Btn_GuanZhu.selected = false;
                        }

                        //网页版或机顶盒版不弹窗，弹出提示：
                        //“根据网络安全法规定，请先到移动设备上绑定微信才能使用该功能，谢谢。”
                        if (IsWeb || IsTv)
                        {
                            HideAllFarme();
                            GlobalData.popTip.Show("根据网络安全法规定，请先到移动设备上绑定微信才能使用该功能！", PopType.POPTYPE_RIGTH_CLOSE, null, () =>
                            {
                                ShowAllFarme();
                            });

                        }
                        else if (GlobalData.IsWeiXinInstall==false)
                        {//设备没有安装微信出现下面的提示
                            HideAllFarme();
                            GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！", PopType.POPTYPE_RIGTH_CLOSE, null, () =>
                            {
                                ShowAllFarme();
                            });

                        }
                        else
                        {

                            BuildWeiXin = UIPackage.CreateObject("Public", "BuildWeiXin").asCom;
                            BuildWeiXin.width = contentPane.width;
                            BuildWeiXin.height = contentPane.height;
                            contentPane.AddChild(BuildWeiXin);
                            BuildWeiXin.GetChild("Btn_Close").onClick.Add(() => { BuildWeiXin.Dispose(); });
                            BuildWeiXin.GetChild("Btn_BuildWeiXin").onClick.Add(() =>
                            {
                                //打开微信绑定
                                OnWeinXinLogin();
                            });
                        }
                    }
                    else
                    {
                        // When bound, GuanZhuClick follows or unfollows according to the button's
                        // current selection.
                        GuanZhuClick();
                    }
                    break;
                case "Btn_LiuYan":
                    trans.Play();
                    break;
                case "Btn_Send":
                    // Messages shorter than 5 characters are rejected before anything is sent.
                    if (Text_Message.text.Length < 5)
                    {
                        GlobalData.popTip.Show("留言太短，请重新编辑!");
                        return;
                    }
                    AddProgressTwo();
                    XmlCommand.SendWorkMessage(zpid, Text_Message.text, loader);
                    // After a successful send, the poem and profile are requested again and Init
                    // rebuilds the screen from them.
                    Action EventSendMessage = () =>
                    {
                        XmlCommand.GetZuWordInfo(zuid, loader);
                        XmlCommand.GetWorkUserInfo(userid, loader, zpid, 0);
                        loader.StartDownAssetBundle(Init, false);
                        trans.PlayReverse();
                        GlobalData.popTip.Show("留言成功!");
                    };
                    loader.StartDownAssetBundle(EventSendMessage, true);
                    break;
                case "Btn_DianZanClose":
                    contentPane.GetChild("Com_DianZan").asCom.visible = false;
                    break;
                case "Btn_Friend"://微信分享，09.13新需求，type属性，0：表示分享好友,1：表示分享朋友圈
                    WeiXinShare(0, shareurl, "ICON1.png", " 唐诗领读员评选活动，感谢大家的支持和分享！", "我家宝宝上传了唐诗朗读作品《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                    break;
                case "Btn_FriendCircle":
                    WeiXinShare(1, shareurl, "ICON2.png", "唐诗领读员评选活动，感谢大家的支持和分享！", "我家宝宝上传了唐诗朗读作品《" + biaoti + "》，邀请大家都来听一听哦~", Application.streamingAssetsPath + "/ICON.png");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Starts WeChat login through the Android main activity instance or through the native iOS
    /// call; on other platforms nothing happens.
    /// </summary>
    void OnWeinXinLogin()
    {
        if (Application.platform == RuntimePlatform.Android)
        {

            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            jc.CallStatic<AndroidJavaObject>("GetInstance").Call("OnWeiXinLoginClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        
            WeiXinLogin();
        }
    }

    /// <summary>
    /// Binds the WeChat login code to this account. Code 0 marks WeChat as bound and sets the
    /// follow button to the opposite of isguanzhu before calling GuanZhuClick, so a user who was
    /// not followed gets followed and one who was gets unfollowed. Any other code closes the dialog
    /// and shows Msg.
    /// </summary>
    public void GetWXToken(string code)
    {
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(() =>
        {
            JsonData jd = JsonMapper.ToObject(loader.GetString("Bind", true));
            if (jd["Code"].ValueAsInt() == 0)
            {
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                GlobalData.isBuildWeiXin = true;
                Btn_GuanZhu.selected = !isguanzhu;
                GuanZhuClick();
            }
            else
            {
                if (BuildWeiXin != null)
                {
                    BuildWeiXin.Dispose();
                }
                GlobalData.popTip.Show(jd["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
            }
        });
    }

    /// <summary>
    /// Follows the user when the button is selected and unfollows otherwise; in both cases the
    /// completion callback removes the loading overlay.
    /// </summary>
    void GuanZhuClick()
    {
        if (Btn_GuanZhu.selected == true)
        {
            AddProgressTwo();
            XmlCommand.FollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null)
                {
                    gcom.Dispose();
                }
                JsonData jd = JsonMapper.ToObject(loader.GetString("FollowUser", true));
            }, false);
        }
        else
        {
            AddProgressTwo();
            XmlCommand.UnFollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null)
                {
                    gcom.Dispose();
                }
                JsonData jd = JsonMapper.ToObject(loader.GetString("UnFollowUser", true));

            }, false);
        }
    }
   

    /// <summary>
    /// Android receives iconname but not imgurl, while iOS receives imgurl but not iconname. type 0
    /// shares to a friend and 1 to the friend circle; other platforms do nothing.
    /// </summary>
    public void WeiXinShare(int type, string url, string iconname, string title, string description, string imgurl)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            jc.CallStatic<AndroidJavaObject>("GetInstance").Call("OnWeiXinShareClick", type, url, iconname, title, description);

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //type与安卓保持一致，0 表示分享微信好友 1表示分享朋友圈
            WeiXinShareWeChat(type, url, title, description, imgurl);
        }


    }

    /// <summary>
    /// 播放录音
    /// </summary>
    void PlayRecodeAudio()
    {
        if (audioSource.clip == null)
        {
            PlayPostAudioIE();
            return;
        }
        if (!audioSource.isPlaying)
        {//当前不是在播放录音

            if (audioSource.time == 0)
            {//当播放指针=0，播放录音重前位置开始不需要重新加载资源
                audioSource.Play();
                if (isLingDu)
                {
                    StopAllCoroutines();
                    StartCoroutine(TangShiLingDu());
                }
              
            }
            else
            {//不是从播放指针=0的位置进行暂停播放
                audioSource.Play();
            }
        }
        else
        {//在播放录音会进行停止
            audioSource.Pause();
        }
    }
    /// <summary>
    /// 播放从服务器上拉下来的录音
    /// </summary>
    public void PlayPostAudioIE()
    {
        Debug.Log("mp3url:" + mp3url);
        // The recording is queued on loader under its address and read back with GetAudio using
        // the same address.
        loader.AddList(LoadFileType.Audio, mp3url);
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        gcom.width = contentPane.width;
        gcom.height = contentPane.height; contentPane.AddChild(gcom);
        loader.StartDownAssetBundle(() =>
        {
            gcom.Dispose();
            Debug.Log("连接服务器成功开始播放录音\n");
            audioSource.clip = loader.GetAudio(mp3url);
            audioSource.time = 0;
            Debug.Log(audioSource.time);
            Debug.Log(audioSource.clip.length);
            audioSource.Play();
            if (isLingDu)
            {
                // Any running highlight sequence is stopped first, so only one TangShiLingDu
                // follows the audio.
                StopAllCoroutines();
                StartCoroutine(TangShiLingDu());
            }
        }, false);
    }


    /// <summary>
    /// Formats seconds as "mm:ss" using the minutes left after whole hours: 125.7 gives m = 2 and s
    /// = 5, so "02:05"; 3725 gives "02:05" as well.
    /// </summary>
    private string ChangeTime(float time)
    {
        string hour;
        string minute;
        string second;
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
            second = "0" + s;
        }
        else
        {
            second = "" + s;
        }
        return minute + ":" + second;
    }
    /// <summary>
    /// Covers the screen with the "LoaderProgressTwo" overlay and stores it in gcom, where the next
    /// completion callback disposes it.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;

    }
    public override void Update()
    {
        base.Update();

        // Nothing below runs until the recording has been loaded into the clip.
        if (audioSource.clip == null)
        {
            return;
        }
        if (audioSource.isPlaying)
        {
            //播放计时
            if (isLingDu)
            {
                playTime += Time.deltaTime;
            }
            //绘制进度条
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            Text_Time.text = ChangeTime(audioSource.time);
            //滑动球位置
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
        }
        //弹出鲜花赞面板
        if (audioSource.time > audioSource.clip.length * 0.8f && iszan == false)//当播放播放在80%的时间时开始弹出
        {
            //C端状态下不要弹出点赞动画界面
            if (IsTv)
            {
                return;
            }
            contentPane.GetChild("Com_DianZan").asCom.visible = true;
            trans1.Play();
            iszan = true;
        }

        // Runs on every frame in which the source is stopped at position 0. It clears all
        // highlights, rewinds the bar and unselects Play so that the next press starts again from
        // the beginning.
        if (audioSource.time == 0 && !audioSource.isPlaying)//当已经播放完成并且播放指针为0 在Update方法中进行一次响应
        {
            if (contentPane == null)
            {
                return;
            }
            Debug.Log("播放结束");
            for (int i = 0; i < List_Title.numChildren; i++)
            {
                List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
            }
            for (int i = 0; i < List_ZuoZhe.numChildren; i++)
            {
                List_ZuoZhe.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
            }
            for (int i = 0; i < List_Shi.numChildren; i++)
            {
                List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
            }
            //播放指针重新回零
            audioSource.time = 0;
            Slider.scaleX = 0;
            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
            Btn_Play.selected = false;
        }
    }

    public override void OnDisable()
    {
    }

    public override void OnDestroy()
    {
        // Leaving this screen clears AudioManager's effect dictionary.
        AudioManager.Clear_AudioEffectBDic();
    }

}
