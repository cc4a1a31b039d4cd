/*
 * Acts as the app-wide hub: static fields hold flags, server roots, the signed-in user's profile
 * and learning progress. The component's public methods take a single string from platform
 * callbacks, where "0" means granted or installed, and react by toggling flags, adding or driving
 * components on the same GameObject, or showing a PopTip message. Instance looks the component up
 * on a GameObject named GlobalData. Start caches the streaming-assets path, PopTip and
 * LoaderProgress, which the rest of the code reaches through statics. Static helpers build
 * resource URLs under LibRemote and do small list and string checks.
 */
using System.Collections.Generic;
using System.Net.Security;
using System.Text;
using System.Xml;
using FairyGUI;
using LitJson;
using UnityEngine;


public class GlobalData : FGUI
{

    #region 全局数据

    public static bool ISWEB=false; //判断Web平台
    public static bool ISTV=false;//判断TV
    public static bool ISServerOpen = true; //判断服务器启动
    public static bool ISShowGuangGao = false; //广告开关
    public static bool ISHandClose = false;//手动关闭

    public static int GuangGaoTime = 3;//广告时间
    public static string WebServer = "https://lib.sample.example/ziciju/zi/game/Web/fgui/";//web目录
    public static string WebAndroidServer = "https://lib.sample.example/ziciju/zi/game/Android/fgui/";//安卓目录
    public static string WebIosServer = "https://lib.sample.example/ziciju/zi/game/Ios/fgui/";//APP目录

    public static string LibRemote = "https://lib.sample.example/";//资源库地址
    public static string PostServer = "https://api.sample.example";//数据接口地址

    public static bool IsWeiXinInstall = false;//是否安装微信
    public static bool IsZFBXinInstall = false;//是否安装支付宝

    public static string Version = "1.3.2";//版本号
    public static string Comefrom = "syrevex";//来源渠道

    public static string Platform = "qq";//平台

    public GameObject StoryCanvas; //故事预制
    public GameObject TSLeranCanvasSimple; //学习预制
    public GameObject StartLogoCanvas;//开始画面预制
    public GameObject CameraCanvas;//摄像头预制
    public GameObject QRCodeCanvas;//二维码扫描预制

    public Camera ShotCamera;//摄像机

    public PageTurningTouch pageTurningTouch;
    public AudioManager audioManager;//音频管理
    private static GlobalData _instance;
    public static string AssetBundleLocalPath;//资源地址
    public static PopTip popTip;//弹窗
    public static LoaderProgress loaderProgress;//加载画面
    public static string UserAccount;//帐号
    public static string UserPass;//密码
    public static string Face;//头像地址
    public static string UserBbName;//学习者昵称
    public static string PhoneNum;//手机号
    public static int Age;//年龄
    public static string Birthday;//生日
    public static string Uid;//id
    public static string Token;//token
    public static string UserSex;//性别
    public static string UserProvince;//省
    public static string UserCity;//市
    public static string UserTown;//县
    public static int Zan;//积分
    public static int WXZan;//微信积分
    public static int ZPCount;//励志语句次数
    public static int HuaNum;//画字母数量


    public static string VipEndTime;//vip到期时间

    public static bool IsPhoneNumberConfirmed = false;//是否绑定手机
    public static bool IsUpdatePassword = false;//是否设置密码
    public static bool isBuildWeiXin = false;//是否生成了微信账号

    public static bool IsVIP = false;//判断会员

    public static XmlNodeList TodayXmlNode;//今天的showXml
    public static XmlNodeList YesterdayXmlNode;//昨天xml
    public static XmlNodeList LastYesterdayXmlNode;//前天xml
    public static XmlNodeList TomorrowXmlNode;//明天xml

    public static bool IsPlayBackMusic = true;//舞台播放音乐
    public Camera StageCamera;
    public static XmlDocument AddressXml;//地道xml

    public static int LearnZiCount;//词源词释学习数量

    public static JsonData LearnJson;//词源词释xml

    public static string TiaoZi;//需要训练的手写体名字

    public static bool IsStartLoadDone = false;//启动画面检查是否加载完

    public static XmlDocument ZiXml = new XmlDocument();//生字音频的xml

    public static bool PinYinSwitch;//拼音开关

    public static bool PinDuSwitch;//拼读开关

    public static bool IsNeedUpdate = false;//是否需要更新

    public static bool isOpenCameraPermission = false;//开启相机权限

    public static bool isOpenWritePermission = false;//开启文件读取权限

    public static bool isOpenRecodePermission = false;//开启录音权限

    public static int SZGuanKa=999;//剩余关卡

    public static bool IsLearnDoneReserve = false;//判断学习词源词释是否反转 

    public static bool ZiAllLearnDone = false;//判断字母端词源词释是否学习完了一组

    public static int LearnZuId = 1;//判断字母端学习的第几组

    public static int LoadZuId = 1;//判断切换场景的时间，页面读哪一组

    public static bool IsTodayTaskDone = false;//今日任务是否完成

    public static string ReviewWrongZi;//复习试卷错词

    public static bool IsDaKa = false;//是否打卡

    public static bool DayGroup1 = true;//第几组 

    public static bool DayGroup2=false;//第几组

    public static bool DayGroup3 = false;//第几组

    public static bool IsReview = false;//是否复习

    public static int Session = 1;//第几册

    public static int LearnTime = 30;//单次学习时长

    public static int TestLearnay = 0;//测试学到第几天，默认0,这样进入页面后天数加1，第一天就是1

    #endregion



    /// <summary>
    /// 设置是否打开写权限功能
    /// </summary>
    public void SetWritePermission(string isopenwritepermission)
    {
        // Adds UploadHead unless both TangShi and LeYuanLuYin are already present, because with ||
        // one missing component is enough. Any answer other than "0" leaves the flag false and
        // shows the prompt.
        if (isopenwritepermission == "0")
        {
            isOpenWritePermission = true;
            if (Instance.gameObject.GetComponent<TangShi>() == null || Instance.gameObject.GetComponent<LeYuanLuYin>() == null)
            {
                Instance.gameObject.AddComponent<UploadHead>();
            }          
        }
        else
        {
            isOpenWritePermission = false;
            popTip.Show("需要开启读写权限，才能访问本地相册！");
        }
    }

    public void NoEnterAlbum()
    {
        // Turning off FairyGUI touch keeps the FGUI layer from taking input while the camera
        // canvas is shown.
        Instance.CameraCanvas.gameObject.SetActive(true);
        GRoot.inst.touchable = false;
    }

    public void SetCameraPermission(string isopencamerapermission)
    {
        if (isopencamerapermission == "0")
        {
            isOpenCameraPermission = true;
            // Unlike SetWritePermission, this adds UploadHead without checking for existing
            // components.
            Instance.gameObject.AddComponent<UploadHead>();
        }
        else
        {
            isOpenCameraPermission = false;
            popTip.Show("需要摄像头权限，才能使用相机功能！");
        }
    }

    public void SetRecodePermission(string isopenrecodepermission)
    {
        if (isopenrecodepermission == "0")
        {
            isOpenRecodePermission = true;
            // LuYin takes priority; if neither recorder is on the object, only the flag changes.
            if (Instance.gameObject.GetComponent<LuYin>() != null)
            {
                Instance.gameObject.GetComponent<LuYin>().StartRecord();
            }
            else if (Instance.gameObject.GetComponent<LeYuanLuYin>() != null)
            {
                Instance.gameObject.GetComponent<LeYuanLuYin>().StartRecord();
            }
        }
        else
        {
            isOpenRecodePermission = false;
            popTip.Show("需要开启录音权限，才能使用设备录音功能！");
        }
    }

    //Android通知Unity，是否安装微信
    public void SetWeiXinInstall(string isweixininstall)
    {
        // Any string other than "0", null included, sets false.
        IsWeiXinInstall = isweixininstall == "0";
    }

    //Android通知Unity，公共消息提醒
    public void RequsetMessange(string str)
    {
        popTip.Show(str);
    }

    public void ZFBPaySuccessMessege(string str)
    {
        // Closes an open VIP page, then switches MainUI. MainUI must be on this object, since a
        // null GetComponent result makes the call below throw.
        if (Instance.gameObject.GetComponent<VIPUI>() != null)
        {
            Instance.gameObject.GetComponent<VIPUI>().Dispose(false);
        }

        Instance.GetComponent<MainUI>().ChangeState(false);
    }

    public void ZFBPayFailMessege(string str)
    {
        popTip.Show("支付失败，如有疑问请联系客服！");
    }

    public void GetWXPaySuccess(string str)
    {
        if (Instance.gameObject.GetComponent<VIPUI>() != null)
        {
            Instance.gameObject.GetComponent<VIPUI>().Dispose(false);
        }

        Instance.GetComponent<MainUI>().ChangeState(false);
    }

    public void GetWXPayFail(string str)
    {
        popTip.Show(str);
    }

    private bool isUploadResEnd=true;

    public static GlobalData Instance
    {
        get
        {
            if (_instance == null)
            {
                // GameObject.Find matches by name and returns null when no active object has it,
                // which makes this line throw. A found result is cached for later calls.
                _instance = GameObject.Find("GlobalData").GetComponent<GlobalData>();
            }
            return _instance;
        }
    }
    void Start()
    {
        // Start fills popTip and loaderProgress, so the permission and payment callbacks that call
        // popTip.Show need Start to have run first.
        AssetBundleLocalPath = Application.streamingAssetsPath + "/";
        popTip = GetComponent<PopTip>();
        loaderProgress = GetComponentInChildren<LoaderProgress>();
    }

    /// <summary>
    /// 先加入的组件在上面
    /// </summary>
    public void DestoryScipts()
    {
        // GetComponents returns components in their order on the object. Indices 0–2 survive and
        // the rest are destroyed, so with five scripts, 3 and 4 go. GlobalData must be among the
        // first three or it destroys itself. Destroy is deferred, so the removed scripts still
        // exist for the rest of this frame.
        MonoBehaviour[] scriptes = gameObject.GetComponents<MonoBehaviour>();
        for (int i = 0; i < scriptes.Length; i++)
        {
            //有几个需要的脚本
            if (i >= 3)
            {
                Destroy(scriptes[i]);
            }
        }
    }



    /// <summary>
    /// 获取字音资源
    /// </summary>
    /// <param name="ziId"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string Zi(int ziId, int type = 1)
    {
        // Any type outside 0–3 returns the empty string. Example: Zi(12) gives LibRemote +
        // "ziciju/zi/mp3/12.mp3", and Zi(12, 2) gives the ci path with "_0" before .mp3.
        string zi = "";
        switch (type)
        {
            case 0:
                zi = LibRemote + "ziciju/zi/swf/" + ziId + ".swf";
                break;
            case 1:
                zi = LibRemote + "ziciju/zi/mp3/" + ziId + ".mp3";
                break;
            case 2:
                zi = LibRemote + "ziciju/ci/mp3/" + ziId + "_0.mp3";
                break;
            case 3:
                zi = LibRemote + "ziciju/ju/mp3/" + ziId + ".mp3";
                break;
        }
        return zi;
        
    }
    /// <summary>
    /// 获取拼音音频
    /// </summary>
    public static string PinYin(string str)
    {
        // No escaping is done, so str goes into the path exactly as given.
        return LibRemote + "pinyin/mp3/" + str  + ".mp3";
    }

    //生成随机数组
    public static List<int> RandonList(int len)
    {
        // Draws a random remaining value, moves it to endList, and repeats until all len values
        // are used, giving a random permutation of 0..len-1. A len of 0 or less returns an empty
        // list. Random.Range with int arguments excludes the upper bound, so every index of
        // startList can be picked.
        List<int> startList = new List<int>();
        List<int> endList = new List<int>();
        for (int i = 0; i < len; i++)
        {
            startList.Add(i);
        }
        while (endList.Count < len)
        {

            int result = startList[UnityEngine.Random.Range(0, startList.Count)];
            // Values are unique, so the first match is the drawn element.
            for (int i = 0; i < startList.Count; i++)
            {
                if (result == startList[i])
                {
                    endList.Add(result);
                    startList.RemoveAt(i);
                    break;
                }
            }
        }
        return endList;
    }

    public int GetStringLength(string str)

    {

        // A null str throws here.
        if (str.Equals(string.Empty)) return 0;

        int strlen = 0;

        // ASCIIEncoding turns each non-ASCII character into '?' (byte 63), which is then counted
        // twice, so wide characters count as 2 and a real '?' also counts as 2. Example: "a字"
        // becomes [97, 63] and yields 3.
        ASCIIEncoding strData = new ASCIIEncoding();

        byte[] strBytes = strData.GetBytes(str);

        for (int i = 0; i <= strBytes.Length - 1; i++)
        {

            if (strBytes[i] == 63)

                strlen++;

            strlen++;

        }

        return strlen;

    }

    /// <summary>
    /// 检测是否全为数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool isInterger(string str)
    {
        // Null is not caught here: it passes this check and the foreach throws.
        if (str == "")
        {
            return false;
        }
        foreach (char i in str)
        {
            // char.IsNumber accepts any Unicode numeric character, such as full-width digits or
            // '½', not just 0–9.
            if (!char.IsNumber(i))
            {
                return false;
            }
        }
        return true;
    }
}
