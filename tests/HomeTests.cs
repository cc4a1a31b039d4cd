// Issue 6: the home screen (MainUI), medals, VIP and the learning gates, driven as a user would.
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Each command of the script ends with a newline, so these constants can be joined by plain
    /// concatenation. The script agrees to the prompts, switches to the password form, types the
    /// phone and password, then waits three seconds for the home screen. A medal pop-up is still
    /// open when it ends.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\nclick LoginView/LoginPanel/Btn_Login\nwait 3\n";
    /// <summary>
    /// Closes the unread-medal pop-up that follows login, so tests that start from Home begin on
    /// the bare home screen.
    /// </summary>
    const string Home = Login + "click MainUI/AchieveOpen/Btn_Close\n";

    /// <summary>
    /// Builds the path tests/data/&lt;name&gt;/map.txt under PlayerRun.Root; tests pass it to
    /// PlayerRun.Run right after "--web".
    /// </summary>
    static string Map(string name) { return System.IO.Path.Combine(PlayerRun.Root, "tests/data", name, "map.txt"); }

    [Fact]
    public void HomeShowsProfileNoticesMedalAndMapPages()
    {
        // Five trees are taken: with the medal pop-up open, after closing it, after five and four
        // more seconds, after the swipe, and after tapping the children's-story button.
        string output = PlayerRun.Run(Login + "tree\nclick MainUI/AchieveOpen/Btn_Close\ntree\nwait 5\ntree\nwait 4\nswipe MainUI/List_Map left\ntree\nclick MainUI/List_Map/2/Btn_ChildStory\ntree\n");
        // The first Btn_Close line lies inside the tree taken with the pop-up open, so the next
        // MainUI header starts the second tree. Everything before that index belongs to the pop-up
        // tree. If Btn_Close were missing, IndexOf would get -1 as its start and throw.
        int closed = output.IndexOf("GComponent MainUI", output.IndexOf("Btn_Close \"关闭\""));
        Assert.Contains("Text_Introduce \"完成第一课的学习，获得“识字新星”勋章！\"", output.Substring(0, closed));
        // The profile line, likes, progress, the selected gender button and the map buttons are
        // searched only after the pop-up closed.
        foreach (string s in new[] { "岁  小明\"", "Text_Zan \"5\"", "Text_WXZan \"0\"", "学习进度:6/3240", "Btn_XB \"性别\" [selected]",
            "GComponent Map4", "Btn_LearnCenter", "Btn_TangPoetry", "Btn_Review", "Btn_ChildStory", "Btn_LeYuan", "Btn_ZiKu" })
            Assert.Contains(s, output.Substring(closed));
        // Notices are searched in the whole output, so each one only has to show in one of the
        // five trees.
        foreach (string notice in new[] { "欢迎来到小笨猫识字！", "每天学六个字，坚持就是胜利。", "新的儿歌已上线，快去儿童乐园听听吧。" })
            Assert.Contains("Text_Notice \"" + notice, output);
        // Searched across all five trees, not just one.
        Assert.DoesNotContain("Btn_Vip", output);
        Assert.Contains("GList List_Map page 2\n    GComponent Map1", output); // swiped to the second map
        // The three lines must be adjacent, so the loader between the medal text and the close
        // button carries texture 2_1.
        Assert.Contains("Text_Introduce \"连续学习三天，获得“坚持小达人”勋章！\"\n    MyGLoader Loader_Img texture 2_1\n    GButton Btn_Close",
            PlayerRun.Run(Login + "tree\n", "--web", Map("medal2"))); // another unread medal, with its art
        // Split yields one more piece than there are matches. Four MainUI headers among the five
        // trees means only the tree after the children's-story tap lacks one.
        Assert.Equal(4, output.Split("GComponent MainUI").Length - 1); // the map button hides the home screen
    }

    [Fact]
    public void RestReminderAfterTheLearnTimeLimit()
    {
        // The two trees are taken 1190 and 1270 seconds of waiting after Home; the reminder must
        // appear between them.
        string output = PlayerRun.Run(Home + "wait 1190\ntree\nwait 80\ntree\n", "--web", Map("resttime"));
        // The last MainUI header starts the second tree, so the prefix holds the first tree and
        // everything before it.
        int later = output.LastIndexOf("GComponent MainUI");
        Assert.DoesNotContain("学习超过", output.Substring(0, later));
        Assert.Contains("你已经学习超过20分钟了", output.Substring(later));
    }

    [Fact]
    public void DateChangeReloadsThroughLogin()
    {
        // "send" delivers the ReLoadGame message to GlobalData, then one tree is taken at once and
        // one five seconds later.
        string output = PlayerRun.Run(Home + "send GlobalData ReLoadGame\ntree\nwait 5\ntree\n");
        int reload = output.IndexOf("日期已变更，将重新加载学习数据");
        // The check is > 0 rather than >= 0, because the login chatter always comes before this
        // notice.
        Assert.True(reload > 0);
        Assert.Contains("POST https://api.sample.example/api/Account/TokenLogin", output.Substring(reload));
        Assert.Contains("GComponent MainUI", output.Substring(reload));
    }

    [Fact]
    public void AfterADateChangeReloadTheLessonsGameOpensAgain()
    {
        // From home: the learn center, steps 1-3 skipped, two story pages turned, then one second
        // for the game to open.
        string game = "click MainUI/List_Map/0/Btn_LearnCenter\nclick LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Next\nclick LearnSetup3/Btn_Next\n" +
            "click StoryLearnUI/Btn_Next\nclick StoryLearnUI/Btn_Next\nwait 1\n";
        // After the reload the medal pop-up is closed again before the same route is replayed.
        string output = PlayerRun.Run(Home + game + "send GlobalData ReLoadGame\nwait 5\nclick MainUI/AchieveOpen/Btn_Close\n" + game + "tree\n");
        // Searching after the last token login counts only the route played after the reload.
        Assert.Contains("GComponent LearnGame", output.Substring(output.LastIndexOf("POST https://api.sample.example/api/Account/TokenLogin")));
    }

    [Fact]
    public void NicknamePopupRefusesAnEmptyNameThenSendsAndShowsTheNewOne()
    {
        // Confirming the empty name box comes first, then Popup/Btn_No, then a typed name, then
        // Return three times back to home.
        string output = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_LeYuan\nclick HappySquareUI/List_Works/ZP701\nclick ErGeUI/Btn_Try\n" +
            "click ErGeUI/Com_ChangeName/Btn_Confirm\ntree\nclick Popup/Btn_No\ntype ErGeUI/Com_ChangeName/Text_Name 豆豆\nclick ErGeUI/Com_ChangeName/Btn_Confirm\n" +
            "click LeYuanLuYin/Btn_Return\nclick ErGeUI/Btn_Return\nclick HappySquareUI/Btn_Return\ntree\n", "--web", Map("firstwork"));
        // Any UpdateUserName before this message would mean the empty name was sent.
        int empty = output.IndexOf("content \"名字不能为空\"");
        Assert.True(empty > 0);
        Assert.DoesNotContain("UpdateUserName", output.Substring(0, empty));
        Assert.Contains("POST https://api.sample.example/api/Account/UpdateUserName {\"NickName\":\"豆豆\"}", output);
        // The last MainUI tree must show the age from the firstwork data beside the new name.
        Assert.Contains("Text_AgeAndName \"8岁  豆豆\"", output.Substring(output.LastIndexOf("GComponent MainUI")));
    }

    [Fact]
    public void ASecondMedalWhosePictureFailsToDownloadShowsItsTextWithoutTheFirstsPicture()
    {
        string output = PlayerRun.Run(Login + "click MainUI/AchieveOpen/Btn_Close\ntree\n", "--web", Map("medalnoart"));
        // Unlike the medal2 run, the loader line has no texture after it.
        Assert.Contains("Text_Introduce \"连续学习三天，获得“坚持小达人”勋章！\"\n    MyGLoader Loader_Img\n    GButton Btn_Close", output);
        // Absent from every line of the run.
        Assert.DoesNotContain("LoaderProgressTwo", output);
    }

    [Fact]
    public void MedalsShowEarnedAndLockedAndOpenOnTap()
    {
        // JZ2 is tapped and its pop-up closed, then JZ3 is tapped and the screen returned from.
        string output = PlayerRun.Run(Home + "click MainUI/Btn_Achievement\ntree\nclick AchievementUI/List_Achieve/JZ2\ntree\n" +
            "click AchievementUI/AchieveOpen/Btn_Close\nclick AchievementUI/List_Achieve/JZ3\ntree\nclick AchievementUI/Btn_Return\ntree\n");
        // The earned JZ2 shows its add date, while JZ3 carries a name.
        Assert.Contains("GComponent JZ2\n      GTextField Text_Name\n      GTextField Text_AddTime \"2024-03-03\"", output);
        Assert.Contains("GComponent JZ3\n      GTextField Text_Name \"唐诗小能手\"", output);
        Assert.Contains("Text_Introduce \"连续学习三天，获得“坚持小达人”勋章！\"", output);
        Assert.Contains("Text_GetCondition \"学会五首唐诗即可获得\"", output);
        // Home must come after the locked medal's condition, and no AchievementUI may follow it.
        int back = output.LastIndexOf("GComponent MainUI");
        Assert.True(back > output.LastIndexOf("学会五首唐诗即可获得"));
        Assert.DoesNotContain("AchievementUI", output.Substring(back));
    }

    [Fact]
    public void VipPlansPayChoiceAndQrPageStayUnpaid()
    {
        // Under shengji data the upgrade prompt leads to VIPUI. The run picks the three-year plan
        // and Btn_ZFB, then has GlobalData report a failure code. The popup and QR page are
        // closed, SetWeiXinInstall 0 is sent, Btn_WX is picked, and a cancel text is reported.
        string output = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_LearnCenter\nclick ShengJiTiXing/Btn_SJKC\nwait 2\n" +
            "click VIPUI/Btn_ThreeYear\nclick VIPUI/ChoiceUI/Btn_ZFB\nwait 4\ntree\nsend GlobalData ZFBPayFailMessege 4000\ntree\n" +
            "click Popup/Btn_No\nclick VIPUI/VIPSaoMa/Btn_Close\nsend GlobalData SetWeiXinInstall 0\nclick VIPUI/ChoiceUI/Btn_WX\nsend GlobalData GetWXPayFail 支付已取消\ntree\n",
            "--web", Map("shengji"));
        Assert.Contains("GButton Btn_OneYear \"一年会员\"", output);
        Assert.Contains("GComponent VIPSaoMa\n    MyGLoader Loader_Vip", output);
        // The QR page posts a status request for its plan.
        Assert.Contains("POST https://pay.paygate.example/Alipay/QrCodePayStatus {\"pid\":\"xbmszvip2\"}", output);
        Assert.Contains("content \"支付失败，如有疑问请联系客服！\"", output);
        // The Btn_WX choice shows up as an ANDROID call line.
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.OnWeiXinPayClick {\"appid\"", output);
        Assert.Contains("content \"支付已取消\"", output);
        // After both payment attempts no Btn_Vip shows, so the account stays unpaid.
        Assert.DoesNotContain("Btn_Vip", output);
    }

    [Fact]
    public void LearnGatesShowUpgradeOrPreview()
    {
        // One tree with the upgrade prompt open, one after closing it.
        string shengji = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_LearnCenter\ntree\nclick ShengJiTiXing/Btn_Close\ntree\n", "--web", Map("shengji"));
        // The close button and the upgrade button must be the prompt's first two children, in that
        // order.
        Assert.Contains("GComponent ShengJiTiXing\n  GButton Btn_Close \"关闭\"\n  GButton Btn_SJKC \"升级课程\"", shengji);
        // After the last Btn_SJKC, which lies in the prompt's own tree, the prompt must be gone.
        Assert.DoesNotContain("ShengJiTiXing", shengji.Substring(shengji.LastIndexOf("Btn_SJKC")));
        // The yugao data set makes the learn center show the YuGao preview instead of the upgrade
        // prompt.
        string yugao = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_LearnCenter\ntree\nclick YuGao/Btn_Close\ntree\n", "--web", Map("yugao"));
        Assert.DoesNotContain("ShengJiTiXing", yugao);
        Assert.Contains("GComponent YuGao", yugao);
        int back = yugao.LastIndexOf("GComponent MainUI");
        // The last home tree must follow the preview and hold no YuGao line.
        Assert.True(back > yugao.IndexOf("GComponent YuGao"));
        Assert.DoesNotContain("YuGao", yugao.Substring(back));
    }
}
