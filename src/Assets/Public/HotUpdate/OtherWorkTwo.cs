/*
 * Shows one uploaded recitation work, plays its recording and handles the viewer's actions on it:
 * flowers, following the uploader and WeChat sharing. Start queues four data requests on the
 * shared loader and loads the UI package. ShowUI then binds controls, and Init reads the responses
 * by key to fill the uploader profile, the title and verse lists, the flower and zan lists.
 * Playback runs through audioSource. Update drives the progress bar and a playTime counter, which
 * the TangShiLingDu coroutine waits on to highlight each verse line in turn. Server actions go
 * through AddProgressTwo, whose overlay is kept in gcom and disposed in the loader callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FairyGUI;
using LitJson;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

using UnityEngine.UI;
using System;

/// <summary>
/// FGUI screen for a work described by ZPObj, which must be set before Start runs because Start
/// reads Id, ZuId, FileUrl and UserId from it at once.
/// </summary>
public class OtherWorkTwo : FGUI
{
    /// <summary>
    /// Chooses the share text in the Btn_Friend and Btn_FriendCircle cases; only 1, 2 and 3 send a
    /// share, and any other value makes those buttons do nothing.
    /// </summary>
    public int Type = 1;
    /// <summary>
    /// zpid comes from ZPObj["Id"] and zuid from ZPObj["ZuId"]; zpid keys the work-level requests
    /// and the share link, and zuid keys GetZuWordInfo.
    /// </summary>
    int zpid,zuid;
    public JsonData ZPObj;
    /// <summary>
    /// List_Title gets one item per character of biaoti, and List_Shi gets one item per
    /// '$'-separated line of ju1.
    /// </summary>
    GList List_Title,List_Shi;
    public GLoader Sliderbg, Slider;
    /// <summary>
    /// Also shows play state: Init sets it selected after starting playback, and Update clears it
    /// when playback ends.
    /// </summary>
    public GButton Btn_Play;

    GList List_ZanCom;
    GList List_PingJiaCom;

    /// <summary>
    /// Holds the most recent loading overlay, made by AddProgressTwo or PlayPostAudioIE. Each
    /// completion callback disposes whatever it currently points to, so a new overlay replaces the
    /// reference to any older one.
    /// </summary>
    GComponent gcom;

    GButton Btn_PingJia,Btn_dianzan;

    /// <summary>
    /// Server value of IsGuanZhu from GetWorkUserInfo. OnClick uses it to put the toggle back when
    /// the account is not yet bound, and GetWXToken uses it to choose between FollowUser and
    /// UnFollowUser.
    /// </summary>
    bool isguanzhu;
    GTextField Text_Zan;
    GTextField Text_HaoPing;
    GButton Btn_GuanZhu;
    /// <summary>
    /// Starts as the server's IsZan; Update sets it true when it pops the Com_DianZan panel, so the
    /// panel opens at most once per screen.
    /// </summary>
    bool iszan;

    /// <summary>
    /// When true, playback also runs the TangShiLingDu line highlighting and Update advances
    /// playTime.
    /// </summary>
    bool isLingDu;

    /// <summary>
    /// Flower count from the profile response; a flower click adds its count to this for the label
    /// but does not store the sum back here.
    /// </summary>
    int Zan;


    /// <summary>
    /// Set only when ZPObj has a UserId; passed to the profile, FollowUser and UnFollowUser
    /// requests and compared with GlobalData.Uid when choosing which head image to show.
    /// </summary>
    public string userid;

    /// <summary>
    /// trans1 is transition "t0" of Com_DianZan, played forward to open the flower panel and in
    /// reverse to close it.
    /// </summary>
    Transition trans;
    Transition trans1;
    GTextField Text_Message;

    GImage ScrollBall;  //进度条头部滑块

    string biaoti;   //标题

    /// <summary>
    /// Index of the verse line the coroutine is highlighting; -1 means it is still on the title.
    /// </summary>
    int ShiScrollNum = -1;

    /// <summary>
    /// Built in Start from zpid plus a sign query made by WebRequestDownloadItem.BuildMd5 over
    /// "id=" and zpid.
    /// </summary>
    string shareurl = "";

    /// <summary>
    /// After Init this holds the GetZuWordInfo response, not the profile, and TangShiLingDu reads
    /// ju1 from it.
    /// </summary>
    JsonData jd;

    /// <summary>
    /// Native iOS entry points; WeiXinShare and OnWeinXinLogin call them only when running on
    /// IPhonePlayer.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void WeiXinShareWeChat(int type, string weburl, string title, string description, string picurl);

    [DllImport("__Internal")]
    private static extern void WeiXinLogin();

    /// <summary>
    /// Seconds of playback counted by Update while isLingDu is set; TangShiLingDu resets it to 0
    /// before each wait and compares it with interval.
    /// </summary>
    float playTime;
    /// <summary>
    /// '|'-separated seconds: element 0 is how long the title stays lit, and element 1+i is how
    /// long verse line i stays lit.
    /// </summary>
    string interval;

    public override void Awake()
    {
    }

    /// <summary>
    /// The fourth AudioSource on the AudioMananger object, taken by index 3 in Start; the clip is
    /// cleared there so the first play downloads the recording.
    /// </summary>
    AudioSource audioSource;

    AudioClip recordedClip;

    /// <summary>
    /// Every XmlCommand request is queued on loader before StartDownAssetBundle runs, so ShowUI and
    /// Init can read all four responses by key once the batch finishes.
    /// </summary>
    public override void Start()
    {
        audioSource = GameObject.Find("AudioMananger").GetComponents<AudioSource>()[3];
        audioSource.clip = null;

        zpid = ZPObj["Id"].ValueAsInt();
        zuid = ZPObj["ZuId"].ValueAsInt();

        if (ZPObj["UserId"] != null)
        {
            userid = ZPObj["UserId"].ValueAsInt().ToString();
        }

        mp3url = ZPObj["FileUrl"].ValueAsString();
        // Share link for this work, used only by the two WeChat share buttons.
        shareurl = "https://wx.ixmenix.example/ReaderShareApp/" + zpid + "/" + "?sign=" + WebRequestDownloadItem.BuildMd5("id=" + zpid);

        Debug.Log("mp3url:" + mp3url);

        XmlCommand.GetZuWordInfo(zuid, loader);
        XmlCommand.GetWorkUserInfo(userid, loader, zpid);
        XmlCommand.GetWorkAllFlowers(zpid, loader);
        XmlCommand.GetWeixinZan(zpid, loader);
        // On web the UI package comes from an asset bundle on GlobalData.WebServer and must be
        // registered with UIPackage before ShowUI creates the screen; otherwise it is added from
        // local resources.
        if (IsWeb)
        {
            loader.AddList(LoadFileType.AssetBundles, GlobalData.WebServer + "otherworktwo.unity3d");
            loader.StartDownAssetBundle(() =>
            {
                UIPackage.AddPackage(loader.GetAssetBundle(GlobalData.WebServer + "otherworktwo.unity3d"));
                ShowUI();
            });
        }
        else
        {
            AddGuiResByLocal("otherworktwo");
            loader.StartDownAssetBundle(() =>
            {
                //初始化界面
                ShowUI();
            });
        }
    }

    GComponent BuildWeiXin;

    /// <summary>
    /// Binds every control and handler once, then calls Init to fill them. The share buttons stay
    /// hidden unless GlobalData.IsWeiXinInstall is true.
    /// </summary>
    void ShowUI()
    {
        AddGuiToScreen("OtherWorkTwo", "OtherWorkTwo");

        if (GlobalData.IsWeiXinInstall)
        {
            contentPane.GetChild("Btn_Friend").visible = true;
            contentPane.GetChild("Btn_FriendCircle").visible = true;
            contentPane.GetChild("Btn_Friend").onClick.Add(OnClick);

            contentPane.GetChild("Btn_FriendCircle").onClick.Add(OnClick);
        }

        // Stored because Update plays it to open the flower panel and a flower click plays it in
        // reverse to close it.
        trans1 = contentPane.GetChild("Com_DianZan").asCom.GetTransition("t0");

        List_Title = contentPane.GetChild("List_Title").asList;
        List_Shi = contentPane.GetChild("List_Shi").asList;

        Text_Time = contentPane.GetChild("Text_Time").asTextField;

        Text_Time.text = "00:00";

        // Sliderbg is the full-length track and Slider the filled part; a touch on either seeks,
        // and playback progress is shown through Slider.scaleX.
        Sliderbg = contentPane.GetChild("Mp3Progress").asCom.GetChild("bg").asLoader;
        Slider = contentPane.GetChild("Mp3Progress").asCom.GetChild("Silder").asLoader;
        Btn_Play = contentPane.GetChild("Btn_Play").asButton;
        Btn_Play.onClick.Add(OnClick);

        contentPane.GetChild("Btn_Return").onClick.Add(OnClick);

        Slider.onTouchBegin.Add(onSilderClick);
        Sliderbg.onTouchBegin.Add(onSilderClick);

        Btn_GuanZhu = contentPane.GetChild("Btn_GuanZhu").asButton;
        Btn_GuanZhu.onClick.Add(OnClick);

        // On TV the follow button is hidden, and Update also never opens the flower panel there.
        if (IsTv)
        {
            Btn_GuanZhu.visible = false;
        }

        Text_Zan = contentPane.GetChild("Text_Zan").asTextField;
        Text_HaoPing = contentPane.GetChild("Text_HaoPing").asTextField;

        ScrollBall = contentPane.GetChild("Mp3Progress").asCom.GetChild("ScrollBall").asImage;

        //***************************点赞界面弹出************
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onRollOver.Add(OnTouch);
        // Hover over Btn_HuaN lights buttons 1 to N, leaving clears all three, and a click sends N
        // flowers.
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onRollOver.Add(OnTouch);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onRollOver.Add(OnTouch);


        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onRollOut.Add(OnTouchOut);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onRollOut.Add(OnTouchOut);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onRollOut.Add(OnTouchOut);


        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").onClick.Add(OnClick);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").onClick.Add(OnClick);
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").onClick.Add(OnClick);
        //***************************点赞界面弹出************

        contentPane.GetChild("Com_DianZan").asCom.GetChild("Btn_DianZanClose").onClick.Add(OnClick);



        // Init must run after all fields above are bound, because it writes into Btn_GuanZhu,
        // Text_Zan, Text_HaoPing and the two lists.
        Init();
    }

    /// <summary>
    /// Fills the screen from the loader's GetWorkUserInfo, GetZuWordInfo, GetWorkAllFlowers and
    /// GetWeixinZan responses, then starts playback. It empties the two lists first, so calling it
    /// again rebuilds them instead of adding rows.
    /// </summary>
    void Init()
    {

        List_Title.RemoveChildrenToPool();
        List_Shi.RemoveChildrenToPool();
       

        if (gcom != null)
            gcom.Dispose();

         // jd is reused: it holds the profile first and is replaced by the GetZuWordInfo response
         // further down, which is the value TangShiLingDu later reads.
         jd = JsonMapper.ToObject(loader.GetString("GetWorkUserInfo"));


        isLingDu = jd["Data"]["IsLingDu"].ValueAsBoolean();

        // Age counts the birth year as 1: current year minus the first four characters of
        // Birthday, plus one, so a birth year equal to the current year gives 1. A missing or
        // shorter Birthday leaves it at 1.
        int age = 1;

        if (jd["Data"]["Birthday"] != null && jd["Data"]["Birthday"].ValueAsString().Length >= 4)
        {
            //计算年龄
            age = DateTime.Now.Year - int.Parse(jd["Data"]["Birthday"].ValueAsString().Substring(0, 4)) + 1;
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

        // Text_Zan shows the bare number here; after a flower click OnClick rewrites it with a
        // prefix and the new total.
        Text_Zan.text = "" + jd["Data"]["Flower"];
        Text_HaoPing.text = "" + jd["Data"]["GoodRate"];

        contentPane.GetChild("Text_AgeAndName").asTextField.text = age + "岁  " + jd["Data"]["NickName"];


        // Head image rule: IsFace 2 or more shows Face to everyone, IsFace 1 only to the uploader.
        // Otherwise, if the response has a UserId, Face is shown only when it matches the viewer
        // and nothing is loaded when it does not. Only a response with no UserId gets default.png.
        if (jd["Data"]["IsFace"].ValueAsInt() >= 2 || (jd["Data"]["IsFace"].ValueAsInt()==1&&GlobalData.Uid==userid))
        {
            Debug.Log("头像:" + jd["Data"]["Face"].ValueAsString());
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["Face"].ValueAsString());
        }
        else if (jd["Data"]["UserId"] != null)
        {
            if (GlobalData.Uid == jd["Data"]["UserId"].ValueAsString())
            {
                (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"]["Face"].ValueAsString());
            }
        }
        else
        {
            (contentPane.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
        }

        // An empty or missing City is replaced with a fixed placeholder text.
        if (!string.IsNullOrEmpty(jd["Data"]["City"].ValueAsString()))
        {
            contentPane.GetChild("Text_Address").asTextField.text = jd["Data"]["City"].ValueAsString();
        }
        else
        {
            contentPane.GetChild("Text_Address").asTextField.text = "未填写城市";
        }

        // Btn_XB is selected only when Sex equals the literal compared below; a missing Sex leaves
        // the button as it was.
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



        jd = JsonMapper.ToObject(loader.GetString("GetZuWordInfo"));

        // biaoti is also used in the share descriptions, so Init has to have run before sharing.
        biaoti = jd["Data"]["biaoti"].ValueAsString();

        interval = jd["Data"]["interval"].ValueAsString();

        //添加标题
        for (int i = 0; i < biaoti.Length; i++)
        {
            // One title item per character of biaoti.
            GComponent com = List_Title.AddItemFromPool().asCom;

           

            com.GetChild("Text_Zi").asTextField.text = biaoti[i].ToString();
        }

        // ju1 holds the verse lines separated by '$', and each becomes one List_Shi row, so the
        // row index matches the index into interval minus one.
        string[] ShiArrays = jd["Data"]["ju1"].ValueAsString().Split('$');

        string ju1_py = jd["Data"]["ju1_py"].ValueAsString();

        int pyIndex = -1;

        int sum = 0;

        for (int i = 0; i < ShiArrays.Length; i++)
        {
            Debug.Log(ShiArrays[i]);
            GComponent shi = List_Shi.AddItemFromPool().asCom;

           
            // Each row's inner list is pooled, so it is cleared before new characters are added.
            shi.GetChild("List_Line").asList.RemoveChildrenToPool();

            string shangliu = ShiArrays[i];

            // Spaces are removed so only visible characters get a cell; "a b$cd" gives two rows of
            // two cells each.
            shangliu = shangliu.Replace(" ", "");

            for (int j = 0; j < shangliu.ToCharArray().Length; j++)
            {
                if(j< shangliu.ToCharArray().Length)
                {
                    pyIndex++;
                }

                // A negative gap pulls the character cells closer together.
                shi.GetChild("List_Line").asList.columnGap = -15;

                GComponent lineCom = shi.GetChild("List_Line").asList.AddItemFromPool().asCom;

                lineCom.GetChild("Text_Zi").asTextField.text = shangliu.ToCharArray()[j].ToString();

                // With PinYinSwitch on, only sum is advanced here and the stripped string is not
                // used; the cell text stays as set above.
                if (GlobalData.PinYinSwitch)
                {
                    if (j < shangliu.ToCharArray().Length)
                    {
                       string str= lineCom.GetChild("Text_Zi").asTextField.text;

                        string cleanStr = Regex.Replace(str, @"[\[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\""‘’“”-]", "");
                  
                        sum++;
                    }
                
                }



            }
        }

        // The two comment lists are built before playback starts so they are visible while the
        // recording loads.
        AddPinJia();
        AddWeiXinZan();

        // The clip is null at this point, so this call downloads the recording and starts it.
        PlayRecodeAudio();
        Btn_Play.selected = true;

      

        AddTVFarme();
    }

     

    //唐诗灵动
    public IEnumerator TangShiLingDu() {

        ShiScrollNum = -1;

        // Starts from a clean state: every title and line highlight panel is hidden, then the
        // title panels are lit.
        for(int i = 0; i < List_Title.numChildren;i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
        }

        for (int i = 0; i < List_Shi.numChildren; i++)
        {
            List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
        }


        for (int i = 0; i < List_Title.numChildren; i++)
        {
            List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = true;
        }

        // Reset before each wait so every wait measures only its own interval entry.
        playTime = 0;

        yield return new WaitUntil(() => playTime > float.Parse(interval.Split('|')[0]));

        // The line count comes from ju1 in jd, which must still hold the GetZuWordInfo response
        // set in Init.
        for (int i=0;i<jd["Data"]["ju1"].ValueAsString().Split('$').Length;i++)
        {
            ShiScrollNum++;

            if (ShiScrollNum==0)
            {
                for (int z = 0; z < List_Title.numChildren; z++)
                {
                    List_Title.GetChildAt(z).asCom.GetChild("Panel_Zi").visible = false;
                }
            }
            else if(ShiScrollNum>0)
            {
                List_Shi.GetChildAt(ShiScrollNum-1).asCom.GetChild("Panel_Line").visible = false;
            }

            // Scrolls two rows ahead when possible so the coming lines are in view; near the end
            // it falls back to one row ahead, then to the current row.
            if (List_Shi.numChildren > ShiScrollNum + 2)
            {
                List_Shi.ScrollToView(ShiScrollNum + 2);
            }
            else if(List_Shi.numChildren > ShiScrollNum + 1)
            {
                List_Shi.ScrollToView(ShiScrollNum + 1);
            }
            else
            {
                List_Shi.ScrollToView(ShiScrollNum);
            }

            List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = true;

            playTime = 0;

            // interval needs at least one more '|' entry than there are lines, since line i reads
            // element 1+i.
            yield return new WaitUntil(() => playTime > float.Parse(interval.Split('|')[1 + i]));
        }

        // After the last wait the final line's highlight is turned off.
        List_Shi.GetChildAt(ShiScrollNum).asCom.GetChild("Panel_Line").visible = false;
    }

    /// <summary>
    /// Registers the return, play and follow buttons through AddFarme with false.
    /// </summary>
    void AddTVFarme()
    {
        AddFarme(contentPane.GetChild("Btn_Return"), false);
        AddFarme(Btn_Play, false);
       
        AddFarme(Btn_GuanZhu, false);

    }

    /// <summary>
    /// Fills List_ZanCom from the GetWeixinZan response: head image, nickname and AddTime for each
    /// entry of Data.
    /// </summary>
    void AddWeiXinZan()
    {
        if (gcom != null)
            gcom.Dispose();

        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWeixinZan"));

        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;

        List_ZanCom.RemoveChildrenToPool();

        // An empty Data array leaves the list visible but empty.
        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent com = List_ZanCom.AddItemFromPool().asCom;
            (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["headimgurl"].ValueAsString());

            com.GetChild("Text_Name").asTextField.text= jd["Data"].ValueAsArray()[i]["nickname"].ValueAsString();
            com.GetChild("Text_Time").asTextField.text= jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();

        }
    }

    /// <summary>
    /// Fills List_ZanCom from a GetWorkMessage response, with the same head image rule as
    /// AddPinJia.
    /// </summary>
    void AddLiuYan()
    {
        if (gcom != null)
            gcom.Dispose();

        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkMessage"));

        List_ZanCom = contentPane.GetChild("List_ZanCom").asList;
        List_ZanCom.visible = true;

        List_ZanCom.RemoveChildrenToPool();

        for (int i = 0; i < jd["Data"].Count; i++)
        {
            GComponent com = List_ZanCom.AddItemFromPool().asCom;

            com.GetChild("Text_Message").asTextField.text= jd["Data"].ValueAsArray()[i]["Message"].ValueAsString();

            if(jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString() == GlobalData.Uid)
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }

            com.GetChild("Text_Time").asTextField.text= jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString();
            com.GetChild("Text_Name").asTextField.text= jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
        }
    }

    /// <summary>
    /// Fills List_PingJiaCom from GetWorkAllFlowers. Each row gets a head image, nickname, date and
    /// one visible star image per point of Stars.
    /// </summary>
    void AddPinJia()
    {

        if (gcom != null)
            gcom.Dispose();

        JsonData jd = JsonMapper.ToObject(loader.GetString("GetWorkAllFlowers"));

        List_PingJiaCom = contentPane.GetChild("List_PingJiaCom").asList;
        List_PingJiaCom.visible = true;

        List_PingJiaCom.RemoveChildrenToPool();

        for (int i=0;i< jd["Data"].Count;i++)
        {
            GComponent com = List_PingJiaCom.AddItemFromPool().asCom;
            // IsFace 2 or more shows Face; IsFace 1 shows it only when the row's UserId is the
            // viewer; every other case loads default.png.
            if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() >= 2)
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else if (jd["Data"].ValueAsArray()[i]["IsFace"].ValueAsInt() == 1 && jd["Data"].ValueAsArray()[i]["UserId"].ValueAsString() == GlobalData.Uid)
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(jd["Data"].ValueAsArray()[i]["Face"].ValueAsString());
            }
            else
            {
                (com.GetChild("Com_Head").asCom.GetChild("Loader_Head").asLoader as MyGLoader).AddUrl(GlobalData.LibRemote + "default.png");
            }

            com.GetChild("Text_Name").asTextField.text = jd["Data"].ValueAsArray()[i]["NickName"].ValueAsString();
            // Keeps only the text before the first space of AddTime, so a date-time value shows
            // just its date part.
            com.GetChild("Text_Time").asTextField.text = jd["Data"].ValueAsArray()[i]["AddTime"].ValueAsString().Split(' ')[0];

            // The pooled row may keep stars from earlier use, so all three are hidden before
            // showing Stars of them; Stars 2 lights Img_Zan1 and Img_Zan2.
            for (int z = 0; z < 3; z++)
            {
                com.GetChild("Img_Zan"+(z+1)).visible = false;
            }

            for (int j = 0; j < jd["Data"].ValueAsArray()[i]["Stars"].ValueAsInt(); j++)
            {
                com.GetChild("Img_Zan"+(j+1)).visible = true;
            }
        }
    }

    /// <summary>
    /// Seeks by touch on the track, only while audio is playing.
    /// </summary>
    void onSilderClick(EventContext e)
    {
        if (!audioSource.isPlaying)
            return;

        Debug.Log("inputX:" + e.inputEvent.x);
        Debug.Log("inputY:" + e.inputEvent.y);

        // The touch point is converted into the track's local space, so its x is a distance from
        // the track's left edge.
        MouseLocalPos = Sliderbg.parent.GlobalToLocal(new Vector2(e.inputEvent.x, e.inputEvent.y));

        // Fraction = local x / Slider.width: with x 150 and width 300, scaleX becomes 0.5 and a 60
        // s clip jumps to 30 s.
        Slider.scaleX = MouseLocalPos.x / Slider.width;

        audioSource.time = Slider.scaleX * audioSource.clip.length;

        // The ball is centred on the end of the filled part by subtracting half its width.
        ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;

    }

    /// <summary>
    /// Text_Time shows mm:ss from ChangeTime; MouseLocalPos keeps the last seek point.
    /// </summary>
    GTextField Text_Time;
    Vector2 MouseLocalPos;

    /// <summary>
    /// Hover preview for the flower buttons; the digits left in the name give the count, so
    /// "Btn_Hua2" selects buttons 1 and 2.
    /// </summary>
    void OnTouch(EventContext e)
    {
        string name = (e.sender as GObject).name;
        Debug.Log(name);

        // Substring(0, 7) needs names of at least seven characters; every control bound to these
        // handlers has one.
        if (name.Substring(0, 7) == "Btn_Hua")
        {
            int Count = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            Debug.Log(Count);

            if (Count == 3)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").asButton.selected = true;
                return;
            }
            else if (Count == 2)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = true;
                return;
            }
            else if (Count == 1)
            {
                contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = true;
                return;
            }
        }

    }

    /// <summary>
    /// Clears all three flower buttons whenever the pointer leaves any one of them.
    /// </summary>
    void OnTouchOut(EventContext e)
    {
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua1").asButton.selected = false;
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua2").asButton.selected = false;
        contentPane.GetChild("Com_DianZan").asCom.GetChild("Com_Hua").asCom.GetChild("Btn_Hua3").asButton.selected = false;
    }

    /// <summary>
    /// Single click handler for every button; names starting with Btn_Hua are handled first, the
    /// rest go through the switch.
    /// </summary>
    void OnClick(EventContext e)
    {
        string name = (e.sender as GObject).name;

        Debug.Log(name);

        if (name.Substring(0, 7) == "Btn_Hua")
        {
            // The flower count comes from the digits in the name: Btn_Hua3 gives 3.
            int Count = int.Parse(Regex.Replace(name, @"[^0-9.]+", ""));

            // The new total is computed before the request, so with Zan 10 and three flowers the
            // label becomes 13 whatever the server returns.
            int zan = Zan + Count;

            (e.sender as GButton).selected = true;

            // The overlay goes up before SendFlowers is queued and is removed in the callback; the
            // false argument is passed to StartDownAssetBundle as in the other server actions
            // here.
            AddProgressTwo();
            XmlCommand.SendFlowers(zpid, Count, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null)
                    gcom.Dispose();

                Text_Zan.text = "赞:" + zan;

                //更新点赞跑车数量
                if (GlobalData.Instance.gameObject.GetComponent<OtherTSWork>())
                {
                    GlobalData.Instance.gameObject.GetComponent<OtherTSWork>().RefreshState();
                }
            }, false);

            // The panel closes at once without waiting for the request to finish.
            trans1.PlayReverse(() =>
            {
                contentPane.GetChild("Com_DianZan").asCom.visible = false;
            });

            return;
        }

        switch (name)
        {
            case "Btn_PingJia":
                break;
            case "Btn_dianzan":
                break;
            // Stops this screen's audio and disposes it, then shows the first of four list screens
            // found on GlobalData.Instance, checked in the order written.
            case "Btn_Return":

                audioSource.Stop();

                Dispose(false);

                if (GlobalData.Instance.GetComponent<OtherErGeWork>() != null)
                {
                    GlobalData.Instance.GetComponent<OtherErGeWork>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<OtherErGeWork>().contentPane.visible = true;
                }else if (GlobalData.Instance.GetComponent<OtherWrokTongYao>() != null)
                {
                    GlobalData.Instance.GetComponent<OtherWrokTongYao>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<OtherWrokTongYao>().contentPane.visible = true;
                }else if(GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>() != null)
                {
                    GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<OtherWrokRaoKouLing>().contentPane.visible = true;
                }else if(GlobalData.Instance.GetComponent<OtherLeYuanWork>() != null)
                {
                    GlobalData.Instance.GetComponent<OtherLeYuanWork>().ShowAllFarme();
                    GlobalData.Instance.GetComponent<OtherLeYuanWork>().contentPane.visible = true;
                }
                break;
            // Toggles between download, start, resume and pause; see PlayRecodeAudio.
            case "Btn_Play":
                PlayRecodeAudio();
                break;
            case "Btn_GuanZhu":
                // Without a bound WeChat account the click is undone by putting the toggle back to
                // isguanzhu. Web and TV get a tip; devices with WeChat get the BuildWeiXin panel.
                if (!GlobalData.isBuildWeiXin)
                {
                    if (isguanzhu)
                    {
                        Btn_GuanZhu.selected = true;
                    }
                    else
                    {
                        Btn_GuanZhu.selected = false;
                    }

                    if (IsWeb || IsTv)
                    {
                        HideAllFarme();
                        GlobalData.popTip.Show("根据网络安全法规定，请先到移动设备上绑定微信才能使用该功能！", PopType.POPTYPE_RIGTH_CLOSE, null, () =>
                        {
                            ShowAllFarme();
                        });

                    }
                    else
                    {
                        if (!GlobalData.IsWeiXinInstall)
                        {
                            GlobalData.popTip.Show("您的设备没有安装微信,不能使用此功能！", PopType.POPTYPE_RIGTH_CLOSE);
                            return;
                        }

                        // The bind panel fills the screen; its close button disposes it and its
                        // bind button starts the native WeChat login.
                        BuildWeiXin = UIPackage.CreateObject("Public", "BuildWeiXin").asCom;
                        BuildWeiXin.width = contentPane.width;
                        BuildWeiXin.height = contentPane.height;
                        contentPane.AddChild(BuildWeiXin);

                        BuildWeiXin.GetChild("Btn_Close").onClick.Add(() =>
                        {
                            BuildWeiXin.Dispose();
                        });

                        BuildWeiXin.GetChild("Btn_BuildWeiXin").onClick.Add(() =>
                        {
                            OnWeinXinLogin();
                        });
                    }
                }
                else
                {
                    // Bound accounts send the request at once, using the toggle state the click
                    // just set.
                    GuanZhuClick();

                }
                break;

            case "Btn_LiuYan":
                trans.Play();
                break;
            case "Btn_Send":
                if (Text_Message.text.Length < 5)
                {
                    GlobalData.popTip.Show("留言太短，请重新编辑!",
                        PopType.POPTYPE_RIGTH_CLOSE);
                    return;
                }

                AddProgressTwo();
                XmlCommand.SendWorkMessage(zpid, Text_Message.text, loader);
                loader.StartDownAssetBundle(() =>
                {
                    XmlCommand.GetZuWordInfo(zuid, loader);
                
                    XmlCommand.GetWorkUserInfo(userid, loader, zpid);
                    loader.StartDownAssetBundle(() =>
                    {
                        Init();
                    }, false);

                    trans.PlayReverse();
                    GlobalData.popTip.Show("留言成功!",
                                PopType.POPTYPE_RIGTH_CLOSE);
                }, true);
                break;
            case "Btn_DianZanClose":
                contentPane.GetChild("Com_DianZan").asCom.visible = false;
                break;
            // Type picks the category text; argument 0 and ICON1.png mark the friend share, and
            // the circle case below uses 1 and ICON2.png.
            case "Btn_Friend":

                switch (Type)
                {
                    default:
                        break;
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
                    default:
                        break;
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
    /// Starts WeChat login through the Android MainActivity instance or the iOS native call; other
    /// platforms do nothing.
    /// </summary>
    void OnWeinXinLogin()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinLoginClick");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            //更改微信用户ID
            WeiXinLogin();
        }
    }

    /// <summary>
    /// Binds the WeChat login code on the server and reads the "Bind" response. On Code 0 it marks
    /// the account bound and sends the follow change the user first asked for; otherwise it shows
    /// the server's Msg. In both cases the bind panel is disposed.
    /// </summary>
    public void GetWXToken(string code)
    {
        XmlCommand.Bind(code, "syrevex", loader);
        loader.StartDownAssetBundle(() =>
        {

            JsonData jsonData = JsonMapper.ToObject(loader.GetString("Bind"));
            if (jsonData["Code"].ValueAsInt() == 0)
            {
                if (BuildWeiXin != null)
                    BuildWeiXin.Dispose();

                GlobalData.isBuildWeiXin = true;

                // Sets the toggle to the opposite of the stored state so GuanZhuClick sends the
                // change the user first clicked for.
                Btn_GuanZhu.selected = !isguanzhu;
                GuanZhuClick();
            }
            else
            {
                if (BuildWeiXin != null)
                    BuildWeiXin.Dispose();

                GlobalData.popTip.Show(jsonData["Msg"].ValueAsString(), PopType.POPTYPE_RIGTH_CLOSE);
            }
        });
    }

    /// <summary>
    /// Chooses the request from the toggle state: selected sends FollowUser, unselected
    /// UnFollowUser. Each shows the overlay and disposes it when the response arrives.
    /// </summary>
    private void GuanZhuClick()
    {
        if (Btn_GuanZhu.selected)
        {

            AddProgressTwo();
            XmlCommand.FollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null)
                    gcom.Dispose();

                JsonData jd = JsonMapper.ToObject(loader.GetString("FollowUser"));

            }, false);


        }
        else
        {
            AddProgressTwo();
            XmlCommand.UnFollowUser(userid, loader);
            loader.StartDownAssetBundle(() =>
            {
                if (gcom != null)
                    gcom.Dispose();

                JsonData jd = JsonMapper.ToObject(loader.GetString("UnFollowUser"));
            }, false);
        }
    }

    /// <summary>
    /// Android receives iconname and not imgurl; iOS receives imgurl and not iconname. Other
    /// platforms share nothing.
    /// </summary>
    public void WeiXinShare(int type, string url, string iconname, string title, string description, string imgurl)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ixmenix.sz.MainActivity");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
            jo.Call("OnWeiXinShareClick", type, url, iconname, title, description);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WeiXinShareWeChat(type, url, title, description, imgurl);
        }
    }

    /// <summary>
    /// Recording URL from ZPObj["FileUrl"]; also the key for loader.GetAudio.
    /// </summary>
    string mp3url = "";

    /// <summary>
    /// With no clip yet it downloads and plays. When stopped at time 0 it starts from the beginning
    /// and restarts line highlighting. When paused mid-clip it only resumes, so the coroutine keeps
    /// waiting where it was. When playing it pauses.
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
                if (audioSource.time == 0)
                {
                    audioSource.Play();

                    if (isLingDu)
                    {
                        // StopAllCoroutines ends any earlier highlighting run so only one
                        // TangShiLingDu runs.
                        StopAllCoroutines();
                        StartCoroutine(TangShiLingDu());
                    }
                }
                else
                {
                    audioSource.Play();
                }
            }
            else
            {
                audioSource.Pause();
            }
        }
    }
    /// <summary>
    /// Queues the recording, shows a full-screen overlay and, once the download finishes, sets the
    /// clip, rewinds, plays and starts line highlighting when isLingDu is true.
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
            audioSource.clip = loader.GetAudio(mp3url);
            // Rewinds before Play so the stopped-at-zero test in PlayRecodeAudio and Update
            // matches a fresh clip.
            audioSource.time = 0;
            Debug.Log(audioSource.time);
            Debug.Log(audioSource.clip.length);
            audioSource.Play();

            if (isLingDu)
            {
                StopAllCoroutines();
                StartCoroutine(TangShiLingDu());
            }
        }, false);
    }

    /// <summary>
    /// Formats seconds as mm:ss from whole seconds: 125.7 gives Minute 2 and Second 5, so "02:05".
    /// </summary>
    string ChangeTime(float time)
    {
        string h;
        string m;
        string s;

        // The int cast truncates, so fractional seconds never round up.
        int Hour = (int)time / 3600;
        int Minute = (int)(time - Hour * 3600) / 60;
        int Second = (int)(time - Hour * 3600) % 60;

        if (Hour < 10)
        {
            h = "0" + Hour;
        }
        else
        {
            h = "" + Hour;
        }
        if (Minute < 10)
        {
            m = "0" + Minute;
        }
        else
        {
            m = "" + Minute;
        }
        if (Second < 10)
        {
            s = "0" + Second;
        }
        else
        {
            s = "" + Second;
        }

        return m + ":" + s;

    }

    /// <summary>
    /// Puts a full-screen loading overlay on the screen and keeps it in gcom so the next loader
    /// callback can dispose it.
    /// </summary>
    void AddProgressTwo()
    {
        gcom = UIPackage.CreateObject("Public", "LoaderProgressTwo").asCom;
        contentPane.AddChild(gcom);

       
        gcom.width = contentPane.width;
        gcom.height = contentPane.height;
    }


    /// <summary>
    /// Runs every frame: moves the progress bar and time label, adds to playTime, opens the flower
    /// panel past 80% of the clip and resets the view when playback has stopped at zero.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Nothing happens until the first recording has been downloaded.
        if (audioSource.clip == null)
            return;

        if (audioSource.isPlaying)
        {
            // playTime grows only while audio plays, so pausing also pauses the highlight timing
            // in TangShiLingDu.
            if (isLingDu)
                playTime += Time.deltaTime;

            // Progress = time / length: 15 s into a 60 s clip gives scaleX 0.25 and label "00:15".
            Slider.scaleX = audioSource.time / audioSource.clip.length;
            Text_Time.text = ChangeTime(audioSource.time);

            ScrollBall.x = Slider.width * Slider.scaleX - ScrollBall.width / 2;
        }


        // Past 80% of the clip, for a 60 s clip after 48 s, the flower panel opens once unless
        // iszan is already set.
        if (audioSource.time > audioSource.clip.length * 0.8f)
        {
            if (!iszan)
            {
                // On TV this returns before the panel opens and before the end-of-playback check,
                // and iszan stays false.
                if (IsTv)
                    return;

                contentPane.GetChild("Com_DianZan").asCom.visible = true;
                trans1.Play();
                iszan = true;
            }
        }

        // A stopped source at time 0 counts as finished; this check runs every frame and clears
        // all highlights, rewinds the bar and unselects Btn_Play.
        if (audioSource.time == 0 && !audioSource.isPlaying)
        {
            // Once the screen has been disposed contentPane is null, so the reset is skipped.
            if (contentPane == null)
                return;

            Debug.Log("播放结束");

            for (int i = 0; i < List_Title.numChildren; i++)
            {
                List_Title.GetChildAt(i).asCom.GetChild("Panel_Zi").visible = false;
            }

            for (int i = 0; i < List_Shi.numChildren; i++)
            {
                List_Shi.GetChildAt(i).asCom.GetChild("Panel_Line").visible = false;
            }

            //播放结束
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
    /// Calls AudioManager.Clear_AudioEffectBDic when this component is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        AudioManager.Clear_AudioEffectBDic();
    }

}
