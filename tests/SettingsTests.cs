// Issue 7: the parent check, the settings, the learning settings, the avatar, the WeChat binding and the QR scan.
using System.IO;
using Xunit;

/// <summary>
/// Each test builds a command script from the constants below, runs it in a fresh Player and
/// searches the printed trees, request lines and popup texts; scripts that need files pass --data,
/// --camera or image paths under Root.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// The wait 3 lets the start screen give way to LoginView and XieYi1, as StartTests checks.
    /// </summary>
    const string Agree = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\n";
    /// <summary>
    /// Closes the AchieveOpen panel that covers MainUI after the login.
    /// </summary>
    const string Home = "wait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    /// <summary>
    /// The phone and password here are the values StartTests sees posted to the login request; the
    /// logged-in user is 10001.
    /// </summary>
    const string Login = Agree + "click LoginView/Btn_Login2\ntype LoginView/LoginPanel/Text_InputLogin 13800000000\n" +
        "type LoginView/LoginPanel/Text_InputPass 123456\nclick LoginView/LoginPanel/Btn_Login\n" + Home;
    // Random is seeded: the check asks 39 + 42.
    const string Parent = "click JiaZhangQueRen/Num_8\nclick JiaZhangQueRen/Num_1\n";
    /// <summary>
    /// 39 + 42 is 81, so Parent clicks Num_8 then Num_1. Settings and Camera both reach the parent
    /// check, so Parent must come right after the click that opens it.
    /// </summary>
    const string Settings = Login + "click MainUI/Btn_Setting\n" + Parent;
    const string Camera = Login + "click MainUI/Com_Head/Com_HeadMask/Loader_Head\n" + Parent;

    [Fact]
    public void ParentCheckSaysAWrongAnswerAndLetsTheRightOneOn()
    {
        // Two Num_1 clicks enter 11, which the first tree shows as wrong; the two Btn_Delete
        // clicks remove both digits, so Parent's 8 and 1 make 81 and not 1181.
        string output = PlayerRun.Run(Login + "click MainUI/Btn_Setting\nclick JiaZhangQueRen/Num_1\nclick JiaZhangQueRen/Num_1\ntree\n" +
            "click JiaZhangQueRen/Btn_Delete\nclick JiaZhangQueRen/Btn_Delete\n" + Parent + "tree\n");
        // right marks the final tree's SettingView, the screen the right answer opens.
        int right = output.LastIndexOf("GComponent SettingView");
        Assert.Contains("Text_Num1 \"39\"\n  GTextField Text_Num2 \"42\"\n  GTextField Text_Answer \"11\"\n  GTextField Text_Tip \"答错了！\"", output);
        // The wrong-answer tip must come only from the first tree, before right.
        Assert.True(right > output.LastIndexOf("答错了！"));
        Assert.DoesNotContain("JiaZhangQueRen", output.Substring(right));
    }

    [Fact]
    public void SettingsShowTheUserOpenTheAgreementAndGoBack()
    {
        // Trees are taken on SettingView, on XieYi3 after Btn_XieYi3, and after Btn_Confirm and
        // Btn_Return.
        string output = PlayerRun.Run(Settings + "tree\nclick SettingView/Btn_XieYi3\ntree\nclick XieYi3/Btn_Confirm\nclick SettingView/Btn_Return\ntree\n");
        Assert.Contains("Text_Name \"小明\"", output);
        // The age field ends in 岁 and is followed directly by Text_Sex and by Text_Account, which
        // holds the login phone.
        Assert.Contains("岁\"\n  GTextField Text_Sex \"男\"\n  GTextField Text_Account \"13800000000\"", output);
        Assert.Contains("GComponent XieYi3", output);
        // back starts at the last XieYi3 heading, so it holds the final tree but not the first
        // tree's SettingView.
        string back = output.Substring(output.LastIndexOf("GComponent XieYi3"));
        Assert.Contains("GComponent MainUI", back);
        Assert.DoesNotContain("SettingView", back);
    }

    [Fact]
    public void LearningSettingsSendEachChangeThenShowTheSavedValues()
    {
        // Btn_TimeSwitch2 and Btn_PYSwitch2 each send one update before the tree and the close.
        string output = PlayerRun.Run(Settings + "click SettingView/Btn_XueXiCanShu\nclick XueXiCanShuSetting/Btn_TimeSwitch2\n" +
            "click XueXiCanShuSetting/Btn_PYSwitch2\ntree\nclick XueXiCanShuSetting/Btn_Close\ntree\n");
        // The whole setting goes out in every request, not only the field that changed.
        Assert.Contains("POST https://api.sample.example/api/Home/UpdateSetting {\"DayGroup\":1,\"Model\":0,\"TimeManage\":2,\"PinDu\":true," +
            "\"PinYin\":true,\"DianDu\":true,\"DaoDu\":1,\"FuXi\":true,\"YingYue\":true}", output);
        // The second request carries TimeManage 3 and PinYin false; the tree after it shows
        // Btn_TimeSwitch3 and Btn_PYSwitch1 as selected.
        Assert.Contains("\"TimeManage\":3,\"PinDu\":true,\"PinYin\":false,", output);
        Assert.Contains("Btn_TimeSwitch3 \"不限时\" [selected]", output);
        Assert.Contains("Btn_PYSwitch1 \"拼音开\" [selected]", output);
        // Closing XueXiCanShuSetting leaves SettingView in the final tree.
        Assert.Contains("GComponent SettingView", output.Substring(output.LastIndexOf("XueXiCanShuSetting")));
    }

    [Fact]
    public void ShootingSavesThePhotoAndUploadNeedsWeChatThenBindsAndUploads()
    {
        // A fresh data directory, so the saved photo can be looked up by its path.
        string data = PlayerRun.NewDataDir();
        // The first upload gets the missing-app popup; after SetWeiXinInstall 0 the second upload
        // opens BuildWeiXin, and the GetWXToken message hands the app the code wx001 that the Bind
        // request then carries.
        string output = PlayerRun.Run(Camera + "click CameraCanvas/Panel/Btn_Camera\ntree\nclick PhotoUp/Com_Loader/Btn_Upload\ntree\nclick Popup/Btn_No\n" +
            "send GlobalData SetWeiXinInstall 0\nclick PhotoUp/Com_Loader/Btn_Upload\ntree\nclick PhotoUp/BuildWeiXin/Btn_BuildWeiXin\n" +
            "send GlobalData GetWXToken wx001\ntree\n", "--data", data);
        // The photo is saved under Head, named after user 10001.
        Assert.True(File.Exists(Path.Combine(data, "Head/10001.jpg")));
        Assert.Contains("GComponent PhotoUp", output);
        Assert.Contains("content \"您的设备没有安装微信,不能使用此功能！\"", output);
        Assert.Contains("GComponent BuildWeiXin", output);
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.OnWeiXinLoginClick", output);
        Assert.Contains("POST https://api.sample.example/api/WeiXin/Bind {\"code\":\"wx001\"", output);
        // The upload names the file face plus the user id and passes the same id as Uid.
        Assert.Contains("POST https://image.ixmenix.com/api/Upload/Face txtfile=face10001.jpg&Uid=10001", output);
        Assert.Contains("content \"头像上传完成！\"", output);
    }

    [Fact]
    public void AlbumAsksForPermissionsThenShowsTheNativeAlbumsPicture()
    {
        string png = Path.Combine(PlayerRun.Root, "tests/data/qr.png");
        // SetWritePermission 1 leads to the read-write popup, SetWritePermission 0 lets
        // GetImagePath deliver the picture, and after Btn_No, SetCameraPermission 1 leads to the
        // camera popup.
        string output = PlayerRun.Run(Camera + "click CameraCanvas/Panel/Btn_Photo\nsend GlobalData SetWritePermission 1\ntree\n" +
            "send GlobalData SetWritePermission 0\nsend GlobalData GetImagePath " + png + "\ntree\nclick Popup/Btn_No\nsend GlobalData SetCameraPermission 1\ntree\n");
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.SendWritePremissionsRequest", output);
        Assert.Contains("content \"需要开启读写权限，才能访问本地相册！\"", output);
        Assert.Contains("content \"需要摄像头权限，才能使用相机功能！\"", output);
        Assert.Contains("ANDROID com.ixmenix.sz.GetPhoto.PhotoClick", output);
        // album begins at the last native album call, so it holds only the trees taken after the
        // picture arrived.
        string album = output.Substring(output.LastIndexOf("PhotoClick"));
        Assert.Contains("GComponent UploadHead", album);
        Assert.Contains("GButton Btn_sure", album);
        // That part shows UploadHead with Btn_sure and no Text_Tip.
        Assert.DoesNotContain("GTextField Text_Tip", album);
    }

    [Fact]
    public void CameraIsLetGoOnSwitchAndCloseAndADeviceWithoutOneKeepsTheScreen()
    {
        // Switching twice and closing must release the camera, so that reopening it through the
        // avatar and a second parent check, answered with 7 and 2, finds it free; qr.png serves as
        // the camera picture.
        string output = PlayerRun.Run(Camera + "click CameraCanvas/Panel/Btn_Change\nclick CameraCanvas/Panel/Btn_Change\nclick CameraCanvas/Panel/Btn_Close\n" +
            "click MainUI/Com_Head/Com_HeadMask/Loader_Head\nclick JiaZhangQueRen/Num_7\nclick JiaZhangQueRen/Num_2\ntree\n", "--camera", Path.Combine(PlayerRun.Root, "tests/data/qr.png"));
        Assert.Contains("CameraCanvas\n  Panel\n    RawImage", output);
        // Log holds this first run's stderr here, before the second run below overwrites it.
        Assert.DoesNotContain("it is in use", PlayerRun.Log);

        // no camera: the settings' avatar opens the screen without a preview, and its close closes it
        output = PlayerRun.Run(Settings + "click SettingView/Loader_Head\ntree\nclick CameraCanvas/Panel/Btn_Close\nwait 2\ntree\n", "--camera", Path.Combine(PlayerRun.Root, "tests/data/no-camera.png"));
        Assert.Contains("CameraCanvas", output);
        // After the final SettingView heading no CameraCanvas remains, so Btn_Close went back to
        // the settings.
        Assert.DoesNotContain("CameraCanvas", output.Substring(output.LastIndexOf("GComponent SettingView")));
    }

    [Fact]
    public void AlbumPictureUploadsAsTheHeadAndAMissingOneGoesBackToTheCamera()
    {
        // SetWeiXinInstall is sent before the login this time, so after Btn_sure the BuildWeiXin
        // button can bind the code wx003 before the upload.
        string output = PlayerRun.Run("send GlobalData SetWeiXinInstall 0\n" + Camera + "click CameraCanvas/Panel/Btn_Photo\nsend GlobalData SetWritePermission 0\n" +
            "send GlobalData GetImagePath " + Path.Combine(PlayerRun.Root, "tests/data/qr.png") + "\nclick UploadHead/Btn_sure\n" +
            "click UploadHead/BuildWeiXin/Btn_BuildWeiXin\nsend GlobalData GetWXToken wx003\ntree\n");
        Assert.Contains("POST https://image.company.example/api/Upload/Face txtfile=face10001.jpg&Uid=10001", output);
        Assert.Contains("content \"头像上传完成！\"", output);
        // Log must carry no out-of-bounds error from handling the album picture.
        Assert.DoesNotContain("out of bounds", PlayerRun.Log);

        // A second run, with a picture path that does not exist.
        output = PlayerRun.Run(Camera + "click CameraCanvas/Panel/Btn_Photo\nsend GlobalData SetWritePermission 0\nsend GlobalData GetImagePath missing.jpg\nwait 2\ntree\n");
        // back covers the tree after the native album call: the app is on CameraCanvas again and
        // has not opened UploadHead.
        string back = output.Substring(output.LastIndexOf("PhotoClick"));
        Assert.Contains("CameraCanvas", back);
        Assert.DoesNotContain("UploadHead", back);
    }

    [Fact]
    public void WeChatBindingAsksTheNativeLoginAndBindsItsCode()
    {
        // Btn_XiaoGuo opens XiaoGuoJiaBei1, Btn_Build asks the native login, and the code wx002
        // sent back is bound, after which XiaoGuoJiaBei2 appears.
        string output = PlayerRun.Run("send GlobalData SetWeiXinInstall 0\n" + Login + "click MainUI/Btn_XiaoGuo\ntree\nclick XiaoGuoJiaBei1/Btn_Build\n" +
            "send GlobalData GetWXToken wx002\ntree\n");
        Assert.Contains("GButton Btn_XiaoGuo \"笑果家北\"", output);
        Assert.Contains("GComponent XiaoGuoJiaBei1", output);
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.OnWeiXinLoginClick", output);
        Assert.Contains("POST https://api.sample.example/api/WeiXin/Bind {\"code\":\"wx002\"", output);
        Assert.Contains("GComponent XiaoGuoJiaBei2", output);
    }

    [Fact]
    public void ScanDecodesTheCamerasQRCodeAndSendsItWithTheUser()
    {
        // --camera makes qr.png the camera picture; wait 3 gives the scan time to read it before
        // Btn_Close.
        string output = PlayerRun.Run(Login + "click MainUI/Btn_SaoSao\ntree\nwait 3\nclick QRCodeCanvas/Panel/Btn_Close\ntree\n",
            "--camera", Path.Combine(PlayerRun.Root, "tests/data/qr.png"));
        Assert.Contains("Text \"用于智能电视版扫码登录,请扫描智能电视上的二维码进行登录！\"", output);
        // The message joins user 10001's token from the login with the key read from the picture,
        // under the type postkey and an empty Id.
        Assert.Contains("SEND wss://api.scanlogin.example/ws/scanlogin {\"Id\":\"\",\"Type\":\"postkey\",\"Data\":{\"Uid\":\"10001\",\"Token\":\"tk10001\",\"Key\":\"tvkey123\"}}", output);
        Assert.Equal(output.IndexOf("SEND "), output.LastIndexOf("SEND ")); // the decoded code is sent once
        // After the final MainUI heading QRCodeCanvas is gone, so the close took it away.
        Assert.DoesNotContain("QRCodeCanvas", output.Substring(output.LastIndexOf("GComponent MainUI")));
    }
}
