// Issue 13: my follows, another user's profile, their medals and works, flowers and messages, driven as a user would.
using Xunit;

/// <summary>
/// Each test drives the Player with a text script of one command a line (wait, click, type, send,
/// add, tree) and asserts on the one string it printed. Lines starting with POST show each request
/// and its JSON body, and tree dumps the screens with nested items indented, so many assertions
/// match exact newlines and indentation.
/// </summary>
public class FollowTests
{
    /// <summary>
    /// Gets from app start to the main screen: three clicks on the start screens, the phone number
    /// and password typed into the login panel, wait 3 after the login click, then
    /// MainUI/AchieveOpen is closed so later commands reach MainUI.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\n" +
        "click LoginView/LoginPanel/Btn_Login\nwait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    /// <summary>
    /// Passed with --web in place of the default data. There the profile opened is the logged-in
    /// user's own, so the DongTai request carries UserId 10001 rather than 10002.
    /// </summary>
    static readonly string Self = System.IO.Path.Combine(PlayerRun.Root, "tests/data/self/map.txt"); // the user follows himself
    /// <summary>
    /// Ends on PlayerStateUI for the first entry (ZP0) of the follow list, and every profile test
    /// starts from here. GlobalData gets SetWeiXinInstall 0 before the follow list is opened.
    /// </summary>
    const string Profile = Login + "send GlobalData SetWeiXinInstall 0\nclick MainUI/Btn_GuanZhu\nclick MyGuanZhu/List_Friend/ZP0\n";

    // The commands, one a line; at the line `at` the web map gets `line` first, so the requests from then on get a second answer.
    class SecondAnswer : System.IO.StringReader
    {
        /// <summary>
        /// at is compared with whole command lines, map is the path of the web map file to append
        /// to, and line is the text appended.
        /// </summary>
        readonly string at, map, line;

        public SecondAnswer(string commands, string at, string map, string line) : base(commands) { this.at = at; this.map = map; this.line = line; }

        public override string ReadLine()
        {
            string next = base.ReadLine();
            // The append happens as the matching command is handed over, before the Player carries
            // it out, so the requests made by that very command already see the new line. A
            // command equal to at that occurs twice appends twice.
            if (next == at) System.IO.File.AppendAllText(map, line + "\n");
            return next;
        }
    }

    // A share link's sign: the MD5 of its text, as the app computes it.
    static string Sign(string text)
    {
        // Convert.ToHexString gives uppercase digits, so ToLower is needed to match the sign in
        // the printed link. The tests pass the link's text, such as id=2001 for work 2001.
        return System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text))).ToLower();
    }

    // The last tree printed of a screen, up to the next screen.
    static string Last(string output, string name)
    {
        // The header is searched with a newline on both sides, so OtherWork does not match
        // OtherWorkTwo. If the screen was never printed, LastIndexOf gives -1, the start becomes 0
        // and the whole output is searched.
        string tree = output.Substring(output.LastIndexOf("\nGComponent " + name + "\n") + 1);
        // Searching from 1 skips the header just found. Nested items are indented, so only another
        // unindented GComponent header ends the tree; if there is none, the rest of the output is
        // kept.
        int next = tree.IndexOf("\nGComponent ", 1);
        return next < 0 ? tree : tree.Substring(0, next);
    }

    [Fact]
    public void MyFollowsListFriendsAndFansWithTheirFeedAndPages()
    {
        // Both trees are MyGuanZhu. The first holds the friends list; the second comes after
        // Btn_Next asked for pageindex 2 and Btn_Fan was clicked. The fan assertions use Last so
        // the first tree cannot satisfy them.
        string output = PlayerRun.Run(Login + "click MainUI/Btn_GuanZhu\ntree\nclick MyGuanZhu/Btn_Next\nclick MyGuanZhu/Btn_Fan\ntree\n");
        Assert.Contains("Text_Tip \"我关注了10位小朋友！\"", output);
        Assert.Contains("岁 小红\"\n      GTextField Text_City \"上海市\"\n      GButton Btn_XB \"性别\"\n", output);
        Assert.Contains("Text_City \"未设置城市\"\n      GButton Btn_XB \"性别\" [selected]", output);
        Assert.Contains("小红[/color] 上传了作品《[color=#00008B]小燕子[/color]》", output);
        Assert.Contains("小刚[/color] 获得了勋章“[color=#00008B]识字新星", output);
        Assert.Contains("POST https://api.sample.example/api/Friends/MyFriends {\"pageindex\":2}", output);
        string fans = Last(output, "MyGuanZhu");
        Assert.Contains("Text_Tip \"我有2位粉丝了！\"", fans);
        Assert.Contains("岁 丽丽\"", fans);
        Assert.Contains("Btn_Fan \"我的粉丝\" [selected]", fans);
    }

    [Fact]
    public void ProfileShowsTheUserFollowsAndUnfollowsAndOpensMedalsWorksAndAWork()
    {
        // Btn_GuanZhu is clicked twice: the first click posts FollowUser and the tree after it
        // shows the button selected, and the second posts UnFollowUser. ZP1 of the profile's work
        // list opens OtherWorkTwo for ZId 2001, and ZP0 opens OtherWork for ZId 3001.
        string output = PlayerRun.Run(Profile + "tree\nclick PlayerStateUI/Btn_GuanZhu\ntree\nclick PlayerStateUI/Btn_GuanZhu\n" +
            "click PlayerStateUI/Btn_Gift\nclick OtherAchievementUI/List_Achieve/JZ1\ntree\nclick OtherAchievementUI/AchieveOpen/Btn_Close\n" +
            "click OtherAchievementUI/Btn_Return\nclick PlayerStateUI/Btn_More\nclick OtherLeYuanWork/Btn_ErGe\ntree\n" +
            "click OtherLeYuanWork/List_Work/ZP1\nwait 2\ntree\nclick OtherWorkTwo/Btn_Return\nclick OtherLeYuanWork/Btn_Return\n" +
            "click PlayerStateUI/List_Work/ZP1\nwait 2\ntree\nclick OtherWorkTwo/Btn_Return\nclick PlayerStateUI/List_Work/ZP0\nwait 2\ntree\n");
        Assert.Contains("POST https://api.sample.example/api/Home/DongTai {\"UserId\":10002}", output);
        Assert.Contains("Text_Zan \"12\"\n  GTextField Text_HaoPing \"98\"", output);
        Assert.Contains("Text_Address \"北京市北京市\"", output);
        Assert.Contains("Text_Notice \" 上传了作品《[color=#00008B]小燕子[/color]》！\"", output);
        Assert.Contains("Loader_Head texture 701_2\n      GTextField Text_Zan \"15\"\n      GTextField Text_HaoPing \"99\"\n      GTextField Text_ShiName \"小燕子\"", output);
        Assert.Contains("Text_Message \"你读得真好听！\"", output);
        Assert.Contains("POST https://api.sample.example/api/Friends/FollowUser {\"UserId\":10002}", output);
        Assert.Contains("Btn_GuanZhu \"关注\" [selected]", output);
        Assert.Contains("POST https://api.sample.example/api/Friends/UnFollowUser {\"UserId\":10002}", output);
        Assert.Contains("POST https://api.sample.example/api/Home/GetUserJiangZhang {\"UserId\":10002}", output);
        string medals = Last(output, "OtherAchievementUI");
        Assert.Contains("Text_AddTime \"2026-11-03\"\n      MyGLoader Loader_Img texture 2_2", medals);
        Assert.Contains("Text_Name \"唐诗小能手\"", medals);
        Assert.Contains("Text_Introduce \"完成第一课的学习，获得“识字新星”勋章！\"\n    MyGLoader Loader_Img texture 1_1", medals);
        Assert.Contains("POST https://api.sample.example/api/Works/GetUserAllWorks {\"pageindex\":1,\"Type\":2,\"UserId\":10002}", output);
        Assert.Contains("Btn_ErGe \"儿歌\" [selected]", output);
        Assert.Contains("Text_ZPCount \"13\"\n  GTextField Text_ZanCount \"21\"", output);
        Assert.Contains("Text_Page \"1/2\"", Last(output, "OtherLeYuanWork"));
        Assert.DoesNotContain("MyWorkTwo", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":2001,\"SId\":0,\"UserId\":10002}", output);
        Assert.Contains("GComponent OtherWorkTwo", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":3001,\"SId\":0,\"UserId\":10002}", output);
        Assert.Contains("GComponent OtherWork\n", output);
    }

    [Fact]
    public void OwnProfilesWorkOpensAsMyWork()
    {
        // These are the same two work clicks as in the test above, but on the Self map. Here they
        // open MyWorkTwo and MyWork, and Btn_Friend prints a share line whose link carries the
        // sign of id=2001.
        string output = PlayerRun.Run(Profile + "click PlayerStateUI/List_Work/ZP1\nwait 2\ntree\nclick MyWorkTwo/Btn_Friend\nclick MyWorkTwo/Btn_Return\n" +
            "click PlayerStateUI/List_Work/ZP0\nwait 2\ntree\n", "--web", Self);
        Assert.Contains("POST https://api.sample.example/api/Home/DongTai {\"UserId\":10001}", output);
        Assert.Contains("GComponent MyWorkTwo", output);
        Assert.Contains("OnWeiXinShareClick 0 https://wx.ixmenix.example/ReaderShareApp/2001/?sign=" + Sign("id=2001") + " ", output);
        Assert.Contains("GComponent MyWork\n", output);
        Assert.DoesNotContain("OtherWork", output);
    }

    [Fact]
    public void AHighlightedWorkLightsItsFirstLineWhenTheTitlesTimeIsUpAndSharesALinkSignedForItself()
    {
        // the work reads with highlighting; its piece's intervals are 1|2|2|2|2 (the title, then each line)
        string output = PlayerRun.Run(Profile + "click PlayerStateUI/List_Work/ZP1\ntree\ntree\nclick OtherWorkTwo/Btn_Friend\n", "--web",
            System.IO.Path.Combine(PlayerRun.Root, "tests/data/lingdu/map.txt"));
        // Two trees are printed back to back after the work opens. Last picks the second, which is
        // the one checked for the time, the lit line and the absent Panel_Zi.
        string work = Last(output, "OtherWorkTwo");
        Assert.Contains("Text_Time \"00:01\"", work);
        Assert.Contains("Text_Zi \"衣\"\n      GImage Panel_Line", work);
        Assert.DoesNotContain("Panel_Zi", work);
        Assert.Contains("OnWeiXinShareClick 0 https://wx.ixmenix.example/ReaderShareApp/2001/?sign=" + Sign("id=2001") + " ", output);
    }

    [Fact]
    public void AMessageTheServerRefusesShowsWhyAndLeavesNoLoadingCover()
    {
        string output = PlayerRun.Run(Profile + "click PlayerStateUI/Btn_LiuYan\ntype PlayerStateUI/Com_LiuYan/Text_Message 你读得真好听呀\n" +
            "click PlayerStateUI/Com_LiuYan/Btn_Send\ntree\n", "--web", System.IO.Path.Combine(PlayerRun.Root, "tests/data/sendfail/map.txt"));
        Assert.Contains("POST https://api.sample.example/api/Friends/SendMessage {\"UserId\":10002,\"Message\":\"你读得真好听呀\"}", output);
        Assert.Contains("content \"今天的留言次数已用完\"", output);
        // Only the last PlayerStateUI tree, printed after the refused send, is checked. A
        // LoaderProgressTwo there would mean the loading cover stayed after the error.
        Assert.DoesNotContain("LoaderProgressTwo", Last(output, "PlayerStateUI"));
    }

    [Fact]
    public void FlowersAndMessagesPageAndTheOwnerDeletesOne()
    {
        // OtherTSAllWork, which nothing opens, added on the user's own profile
        // page 2 has other flowers than page 1: the map sends the requests from Btn_Next on to that answer
        string map = System.IO.Path.Combine(PlayerRun.NewDataDir(), "map.txt");
        // SecondAnswer appends to the map it is given, so the Self map is first copied into a new
        // data folder. Appending to tests/data/self/map.txt itself would change the answers for
        // every other test that uses it.
        System.IO.File.Copy(Self, map);
        // add opens OtherTSAllWork directly. Liu502 under AllLiuYanUI/List_Com/1 is the delete
        // button of message 502, so clicking it must post DeleteMessage with lid 502.
        string output = PlayerRun.Run(new SecondAnswer(Profile + "add OtherTSAllWork\nclick OtherTSAllWork/Btn_PingJia\ntree\nclick AllZanUI/Btn_Next\ntree\n" +
            "click AllZanUI/Btn_Return\nclick OtherTSAllWork/Btn_LiuYan\ntree\nclick AllLiuYanUI/List_Com/1/Liu502\n", "click AllZanUI/Btn_Next", map,
            "https://api.sample.example/api/Works/GetUserAllFlowers tests/data/self/GetUserAllFlowers"), "--web", map);
        Assert.Contains("POST https://api.sample.example/api/Works/GetUserAllFlowers {\"pageindex\":1,\"UserId\":10001}", output);
        Assert.Contains("Text_AllZanCount \"18\"", output);
        Assert.Contains("Text_Name \"小刚\"\n      GTextField Text_Time \"2026-12-03\"\n      GImage Img_Zan2\n      GImage Img_Zan3\n", output);
        Assert.Contains("Text_Name \"丽丽\"\n      GTextField Text_Time \"2026-12-04\"\n  ", output);
        Assert.Contains("Text_Page \"1/2\"\n  GButton Btn_Next", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetUserAllFlowers {\"pageindex\":2,\"UserId\":10001}", output);
        Assert.Contains("Btn_Last \"上一页\"\n  GTextField Text_Page \"2/2\"", Last(output, "AllZanUI"));
        Assert.Contains("Text_Name \"小明\"\n      GTextField Text_Time \"2026-12-06\"\n      GImage Img_Zan2\n      GImage Img_Zan3\n", Last(output, "AllZanUI"));
        string messages = Last(output, "AllLiuYanUI");
        Assert.Contains("Text_AllLiuYanCount \"8\"", messages);
        Assert.Contains("Text_Message \"我们一起加油吧！\"\n      GTextField Text_Time \"2026-12-04 16:20\"\n      GImage Img_Line\n      GButton Liu502 \"删除\"", messages);
        Assert.Contains("Text_Page \"1/2\"", messages);
        Assert.Contains("POST https://api.sample.example/api/Friends/DeleteMessage {\"lid\":502}", output);
    }

    [Fact]
    public void AUsersTangPoemWorksPageAndOpenAWork()
    {
        // OtherTSAllWork and its copy OtherAllWork, which nothing opens, added on the profile
        string output = PlayerRun.Run(Profile + "add OtherTSAllWork\ntree\nclick OtherTSAllWork/Btn_Next\ntree\nclick OtherTSAllWork/List_Work/ZP0\nwait 2\ntree\n" +
            "click OtherWork/Btn_Return\nclick OtherTSAllWork/Btn_Return\nadd OtherAllWork\ntree\nclick OtherAlllWork/Btn_LiuYan\ntree\n");
        Assert.Contains("Loader_Img texture 1_2\n      GTextField Text_ShiName \"静夜思\"\n      GTextField Text_Zan \"6\"\n      GTextField Text_HaoPing \"96\"", output);
        // The first tree shows page 1 ending with Btn_Next. After Btn_Next requests pageindex 2,
        // the last OtherTSAllWork tree ends with Btn_Last instead.
        Assert.Contains("Text_HaoPing \"99\"\n  GButton Btn_Next", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetUserWorks {\"pageindex\":2,\"UserId\":10002}", output);
        Assert.Contains("Text_HaoPing \"99\"\n  GButton Btn_Last", Last(output, "OtherTSAllWork"));
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":3001,\"SId\":0,\"UserId\":10002}", output);
        Assert.Contains("GComponent OtherWork\n", output);
        Assert.Contains("Text_ShiName \"小燕子\"\n      GTextField Text_Zan \"15\"", Last(output, "OtherAlllWork"));
        Assert.Contains("POST https://api.sample.example/api/Works/GetUserMessage {\"pageindex\":1,\"UserId\":10002}", output);
        Assert.Contains("Text_Message \"小红唱得真好听！\"", Last(output, "AllLiuYanUI"));
    }
}
