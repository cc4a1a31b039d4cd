// Issue 3: the start, the agreement, the login and the home screen, driven as a user would.
using Xunit;

/// <summary>
/// Most tests start with wait 3, which outlasts the splash, and several pass --web maps to change
/// what the server answers.
/// </summary>
public class StartTests
{
    const string Agree = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\n";
    const string Login = Agree + "click LoginView/Btn_Login2\ntype LoginView/LoginPanel/Text_InputLogin 13800000000\n" +
        "type LoginView/LoginPanel/Text_InputPass 123456\nclick LoginView/LoginPanel/Btn_Login\n";

    /// <summary>
    /// Gives tests/data/&lt;name&gt;/map.txt under Root, passed after --web to pick that scenario's
    /// web answers.
    /// </summary>
    static string Map(string name) { return System.IO.Path.Combine(PlayerRun.Root, "tests/data", name, "map.txt"); }

    [Fact]
    public void SplashDownloadsTheConfigThenOpensTheLoginAndTheAgreement()
    {
        // After wait 3 the splash is gone and XieYi1 is open over LoginView.
        string screen = PlayerRun.Run("wait 3\ntree\n");
        Assert.Contains("GComponent LoginView", screen);
        Assert.Contains("GComponent XieYi1", screen);
        Assert.DoesNotContain("StartLogoCanvas", screen);
        Assert.Contains("GComponent LoginView", PlayerRun.Run("wait 3\ntree\n", "--web", Map("nosplashsound"))); // its sound fails to download
    }

    [Fact]
    public void AdShowsItsCountdownThenCloses()
    {
        // The first tree is taken at once, while the ad counts down; wait 5 outlasts it.
        string screen = PlayerRun.Run("tree\nwait 5\ntree\n", "--web", Map("ad"));
        // later marks the final tree: the countdown at 4 must appear before it, and
        // StartLogoCanvas must be gone from it.
        int later = screen.LastIndexOf("GComponent LoginView");
        Assert.Contains("Btn_Close\n    Text \"4\"", screen.Substring(0, later));
        Assert.DoesNotContain("StartLogoCanvas", screen.Substring(later));
    }

    [Fact]
    public void ServerDownSaysMaintenance()
    {
        Assert.Contains("content \"当前服务器正在维护！\"", PlayerRun.Run("wait 3\ntree\n", "--web", Map("maintenance")));
    }

    [Fact]
    public void AgreementIsRememberedAndItsPagesOpen()
    {
        // Two runs share one data directory, so state written by the first is read by the second.
        string data = PlayerRun.NewDataDir();
        // Only Btn_Again is clicked in XieYi1 here.
        PlayerRun.Run("wait 3\nclick XieYi1/Btn_Again\n", "--data", data);
        string screen = PlayerRun.Run("wait 3\nclick LoginView/Com_XieYi/Btn_YinSi\ntree\n", "--data", data);
        // The second start opens no XieYi1, and Btn_YinSi opens XieYi2.
        Assert.DoesNotContain("XieYi1", screen);
        Assert.Contains("GComponent XieYi2", screen);
    }

    [Fact]
    public void LoginBeforeAgreeingWarns()
    {
        // Btn_Again is clicked but not Btn_Agree, so Btn_Login2 gives the warning and opens no
        // LoginPanel.
        string screen = PlayerRun.Run("wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Btn_Login2\ntree\n");
        Assert.Contains("请先同意协议", screen);
        Assert.DoesNotContain("LoginPanel", screen);
    }

    [Fact]
    public void PhoneLoginOpensTheHomeScreenWithTheUser()
    {
        string output = PlayerRun.Run(Login + "wait 3\ntree\n");
        // The request carries the typed phone and password as passport and password.
        Assert.Contains("POST https://api.sample.example/api/Account/Login {\"passport\":\"13800000000\",\"password\":\"123456\"", output);
        Assert.Contains("POST https://api.sample.example/api/Account/GetUserInfo", output);
        Assert.Contains("GComponent MainUI", output);
        // Two spaces separate the age text from the name.
        Assert.Contains("岁  小明\"", output);
        Assert.Contains("Text_Zan \"5\"", output);
        Assert.Contains("Text_Notice \"", output);
    }

    [Fact]
    public void WrongLoginShowsTheServersMessage()
    {
        // The wronglogin map's message becomes the popup content, and user info is never asked
        // for.
        string output = PlayerRun.Run(Login + "tree\n", "--web", Map("wronglogin"));
        Assert.Contains("content \"密码错误\"", output);
        Assert.DoesNotContain("GetUserInfo", output);
    }

    [Fact]
    public void LoginAnsweredByAnErrorPageSaysTheConnectionFailed()
    {
        // An error page in place of a login answer gives the connection-failed popup and no
        // ProgressPage.
        string output = PlayerRun.Run(Login + "tree\n", "--web", Map("loginerrorpage"));
        Assert.Contains("content \"连接服务器失败\"", output);
        Assert.DoesNotContain("ProgressPage", output);
    }

    [Fact]
    public void ForgotPasswordChecksThePhoneThenSendsCodeAndPassword()
    {
        string panel = "LoginView/ForgetWordPanel/";
        // The first attempt types only 138, which the phone check refuses with a Popup2 message;
        // after Btn_Yes the full number sends the code request, and code and new password go out
        // on Btn_Confirm.
        string output = PlayerRun.Run(Agree + "click LoginView/Btn_Froget\ntype " + panel + "Ipnut_BuildPhone 138\nclick " + panel + "Btn_SendCode\ntree\n" +
            "click Popup2/Btn_Yes\ntype " + panel + "Ipnut_BuildPhone 13800000000\nclick " + panel + "Btn_SendCode\n" +
            "type " + panel + "Input_Code 1234\ntype " + panel + "Input_Password 654321\nclick " + panel + "Btn_Confirm\ntree\n");
        Assert.Contains("请输入正确的手机号码", output);
        Assert.Contains("POST https://api.sample.example/api/Account/GetUnLoginSmsCode {\"Tel\":\"13800000000\"", output);
        // Code, Tel and Password in that order, with the phone from the second attempt.
        Assert.Contains("POST https://api.sample.example/api/Account/UpdatePassword {\"Code\":\"1234\",\"Tel\":\"13800000000\",\"Password\":\"654321\"", output);
    }

    [Fact]
    public void LookingAroundGetsAGuestAccountThenTheHomeScreen()
    {
        // Btn_Guang opens XieYi4; after Btn_Confirm and Btn_Continue a guest account is fetched
        // and used for the login.
        string output = PlayerRun.Run(Agree + "click LoginView/Btn_Guang\ntree\nclick XieYi4/Btn_Confirm\nclick LoginView/SuiBianGuangGuang/Btn_Continue\nwait 3\ntree\n");
        Assert.Contains("GComponent XieYi4", output);
        Assert.Contains("POST https://api.sample.example/api/Account/GetAccounts", output);
        // The login posts the guest passport yk20001.
        Assert.Contains("\"passport\":\"yk20001\"", output);
        Assert.Contains("GComponent MainUI", output);
    }

    [Fact]
    public void SecondStartLogsInByToken()
    {
        // The first run logs in and leaves its state in the new data directory; the second starts
        // from that directory with nothing but wait 3 and a tree.
        string data = PlayerRun.NewDataDir();
        PlayerRun.Run(Login, "--data", data);
        string output = PlayerRun.Run("wait 3\ntree\n", "--data", data);
        // Uid 10001 and token tk10001 are the ones the first login got.
        Assert.Contains("POST https://api.sample.example/api/Account/TokenLogin {\"Uid\":10001,\"Token\":\"tk10001\"", output);
        Assert.Contains("GComponent MainUI", output);
        Assert.DoesNotContain("LoginView", output);
    }

    [Fact]
    public void AdSplashGoesOnToTheLogin()
    {
        // add puts GuangGaoUI on screen after the splash; Btn_Exit and a second wait 3 lead on to
        // LoginView.
        string output = PlayerRun.Run("wait 3\nadd GuangGaoUI\ntree\nclick GuangGaoUI/Btn_Exit\nwait 3\ntree\n");
        Assert.Contains("GComponent GuangGaoUI", output);
        Assert.Contains("GComponent LoginView", output.Substring(output.LastIndexOf("GuangGaoUI")));
    }
}
