// Issues 14, 20: the TV version (--tv): focus frames moved by the remote's arrows and Enter, the TVKey keyboard, QR login.
using Xunit;

/// <summary>
/// The --tv runs are worked by key commands. GComponent TVKaung prints where a focus frame is
/// shown.
/// </summary>
public class TvTests
{
    // Enter on the agreement's focused 同意, then Down to the agree toggle, Enter, Up to 手机号登录.
    const string Agree = "wait 3\nkey Return\nkey DownArrow\nkey Return\nkey UpArrow\n";

    // Enter on 手机号登录 shows the QR code, whose confirmed scan (qrlogin) logs in; Enter closes the start-up medal pop-up.
    const string Home = Agree + "key Return\nwait 3\nkey Return\n";

    /// <summary>
    /// Counts non-overlapping occurrences: Count("abab", "ab") is 2. Split on an empty part leaves
    /// one piece, so that counts 0.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    static string Map(string name) { return System.IO.Path.Combine(PlayerRun.Root, "tests/data", name, "map.txt"); }

    [Fact]
    public void ArrowsAndEnterWorkTheLoginScreenWhoseLoginShowsTheQRCodeAndAConfirmedScanLogsIn()
    {
        string output = PlayerRun.Run(Agree + "tree\nkey Return\ntree\nkey DownArrow\nkey Return\ntree\n", "--tv");
        // Only what printed before the first socket send: the agreement and login screens.
        string login = output.Substring(0, output.IndexOf("SEND "));
        Assert.Contains("GImage Img_Agree", login);
        // The login screen holds just one focus frame.
        Assert.Equal(1, Count(login, "GComponent TVKaung"));
        Assert.Contains("SEND wss://api.scanlogin.example/ws/scanlogin {\"Id\":\"\",\"Type\":\"getimg\",\"Data\":\"\"}", output);
        Assert.Contains("    QRCode\n    Text \"打开手机上的小笨猫识字，在主界面上右上方有扫一扫，点击按钮扫描二维码来进行登录吧！\"\n    Btn_Close\n      Farme\n    Btn_OtherLogin\n", output);
        // 其他方式登录 (Down, Enter) leaves the QR code for the login panel.
        Assert.Contains("GComponent LoginPanel", output.Substring(output.LastIndexOf("GComponent LoginView")));

        // With qrlogin the scan is confirmed, so Enter and three seconds end on MainUI.
        output = PlayerRun.Run(Agree + "key Return\nwait 3\ntree\n", "--tv", "--web", Map("qrlogin"));
        Assert.Contains("POST https://api.sample.example/api/Account/GetUserInfo", output);
        Assert.Contains("GComponent MainUI", output);
        Assert.DoesNotContain("QRCodeCanvas", output);
    }

    [Fact]
    public void EnterOnAnInputOpensTVKeyWhoseKeysWriteTheTextBack()
    {
        string keys = "key Return\nkey Return\nkey Return\nkey RightArrow\nkey RightArrow\nkey Return\n" +
            "click TVKey/Num_8\nclick TVKey/Btn_Caps\nclick TVKey/Btn_A\nclick TVKey/Btn_Delete\n" + string.Concat(System.Linq.Enumerable.Repeat("click TVKey/Num_0\n", 8));
        // After Confirm the number is written back to the phone input. Escape after a minute asks
        // to quit, and Right and Enter close that, with the frame back on the login view.
        string output = PlayerRun.Run(Agree + "key RightArrow\n" + keys + "tree\nclick TVKey/Btn_Confirm\nkey RightArrow\nkey Return\ntree\n" +
            "wait 60\nkey Escape\ntree\nkey RightArrow\nkey Return\ntree\n", "--tv");
        // Delete takes the letter back, so only digits remain in Input_Key.
        Assert.Contains("GTextField Input_Key \"13800000000\"", output);
        Assert.Contains("GButton Btn_A \"a\" [selected]", output);
        Assert.Contains("GTextInput Ipnut_BuildPhone \"13800000000\"", output);
        Assert.Contains("POST https://api.sample.example/api/Account/GetUnLoginSmsCode {\"Tel\":\"13800000000\"", output);
        Assert.Contains("content \"是否要退出\"", output);
        Assert.DoesNotContain("是否要退出", output.Substring(output.LastIndexOf("GComponent LoginView")));
        Assert.Contains("GComponent TVKaung", output.Substring(output.LastIndexOf("GComponent LoginView")));
    }

    [Fact]
    public void ArrowsReachTheHomeMapsAreasEnterOpensOneAndReturnBringsTheFocusBack()
    {
        string output = PlayerRun.Run(Home + "key UpArrow\nkey Return\nwait 2\ntree\nkey UpArrow\nkey Return\ntree\n" +
            "key RightArrow\nkey Return\nwait 2\ntree\n", "--tv", "--web", Map("qrlogin"));
        // The first home print after the medal screen must show its frame again.
        int back = output.IndexOf("GComponent MainUI", output.IndexOf("GComponent AchievementUI"));
        Assert.True(back > 0);
        Assert.Contains("  GButton Btn_Setting \"设置\"\n  GComponent TVKaung\n", output.Substring(back));
        Assert.Contains("GComponent MyGuanZhu", output.Substring(output.LastIndexOf("GComponent MainUI")));
        Assert.Contains("GComponent TangShiList", PlayerRun.Run(Home + "key DownArrow\nkey LeftArrow\nkey Return\nwait 2\ntree\n", "--tv", "--web", Map("qrlogin"))); // a map area
    }

    // Each digit a game's right pick (1-4 from the left; the seeded shuffle is alike on every start): Right to it, then the press.
    static string Picks(string places, string press)
    {
        string keys = "";
        // Each digit d adds d-1 Rights, then the press and one second. Picks("13", "key Return\n")
        // is Return, wait, two Rights, Return, wait. A digit below 1 makes Repeat throw.
        foreach (char p in places) keys += string.Concat(System.Linq.Enumerable.Repeat("key RightArrow\n", p - '1')) + press + "wait 1\n";
        return keys;
    }

    [Fact]
    public void TheMedalPopUpTheLessonAndItsResultScreensGoByKeysAlone()
    {
        string step1 = "key DownArrow\nkey DownArrow\nkey Return\nwait 2\n"; // step 1: down to 上一页, down to 下一步, Enter
        string along = string.Concat(System.Linq.Enumerable.Repeat("key RightArrow\n", 6)) + "key Return\nwait 2\n"; // steps 2, 3: right along the row to 下一步, Enter
        // the medal pop-up (framed), 学习中心, steps 1-3, the story plays on, the games, the result (打卡 unframed), 返回
        string output = PlayerRun.Run(Agree + "key Return\nwait 3\ntree\nkey Return\nkey Return\nwait 3\ntree\n" + step1 + along + along + "wait 12\n" +
            Picks("142423", "key Return\n") + "key Return\nwait 8\n" + Picks("231133", "key Return\nkey Return\n") + "wait 10\n" +
            Picks("443241", "key Return\n") + "wait 4\ntree\nkey RightArrow\nkey Return\nwait 3\ntree\n", "--tv", "--web", Map("qrlogin"));
        // The medal pop-up prints with its frame.
        Assert.Contains("    GButton Btn_Close \"关闭\"\n  GComponent TVKaung\n", output);
        Assert.Contains("GTextField Text_Zi6 \"石\"", output.Substring(output.IndexOf("GComponent LearnSetup1")));
        Assert.Contains("POST https://api.sample.example/api/Home/FinishWords {\"ZuId\":2,", output);
        // All picks are right: FinishWords reports RightRate 100, and LearnResult follows at once.
        Assert.Contains("\"RightRate\":100,\"Power\":100}\nGComponent LearnResult", output);
        Assert.Contains("  GButton Btn_Return \"返回\"\n  GComponent TVKaung\n", output.Substring(output.IndexOf("GComponent LearnResult")));
        Assert.Contains("  GButton Btn_Setting \"设置\"\n  GComponent TVKaung\n", output.Substring(output.LastIndexOf("GComponent MainUI")));

        // today's task done: its steps framed, 听故事 and back (its frames shown again), 返回 home
        output = PlayerRun.Run(Home + "key Return\nwait 3\ntree\nkey DownArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\nwait 2\n" +
            "key Return\ntree\nkey UpArrow\nkey Return\nwait 2\ntree\n", "--tv", "--web", Map("todaydone"));
        // 听故事 is framed twice: on the done screen and again after coming back from the story.
        Assert.Equal(2, Count(output, "GButton Btn_Story \"听故事\"\n  GComponent TVKaung\n"));
        Assert.Contains("GComponent MainUI", output.Substring(output.LastIndexOf("GComponent DayTaskLearnDoneUI")));

        // step 2's 上一步: down from the first tile, Enter: step 1 again
        output = PlayerRun.Run(Home + "key Return\nwait 3\n" + step1 + "tree\nkey DownArrow\nkey Return\nwait 2\ntree\n", "--tv", "--web", Map("qrlogin"));
        string back = output.Substring(output.IndexOf("GComponent LearnSetup2"));
        Assert.Contains("GButton Btn_Last \"上一步\"", back);
        Assert.Contains("\nGComponent LearnSetup1\n  GButton Btn_DouZi1\n", back);
        // Step 2 prints only once, and 上一步 leaves it for step 1.
        Assert.Equal(1, Count(output, "GComponent LearnSetup2"));

        // twelve matching characters, six tiles shown: right along the row to 下一步, Enter: step 3; on to Game1, whose first tile,
        // 米 (17), is not one of the lesson's: its sound is fetched for the game too (step 2 fetched it once)
        output = PlayerRun.Run(Home + "key Return\nwait 3\n" + step1 + along + "tree\n" + along + "wait 12\n" + Picks("313424", "key Return\n") +
            "key Return\nwait 8\nkey Return\nwait 1\n", "--tv", "--web", Map("peichen"));
        Assert.Contains("GComponent LearnSetup3", output);
        Assert.Equal(2, Count(PlayerRun.Log, "下载文件:https://lib.sample.example/ziciju/zi/mp3/17.mp3"));
    }

    [Fact]
    public void ArrowsReachTheStoryListsReturnWhoseEnterBringsTheHomeBack()
    {
        // home: Down twice to 少儿故事, Enter; the list's start focus is its first story: Up to 返回, Enter
        string output = PlayerRun.Run(Home + "key DownArrow\nkey DownArrow\nkey Return\nwait 2\ntree\nkey UpArrow\nkey Return\nwait 2\ntree\n",
            "--tv", "--web", Map("qrlogin"));
        int list = output.IndexOf("GComponent StoryListUI");
        Assert.True(list > 0);
        Assert.Contains("GComponent Story2", output.Substring(list));
        string back = output.Substring(output.LastIndexOf("GComponent MainUI"));
        // The home must print again after the list, and that last home print holds no list.
        Assert.True(output.LastIndexOf("GComponent MainUI") > list);
        Assert.DoesNotContain("StoryListUI", back);
    }

    [Fact]
    public void TheParentChecksKeypadTakesTheAnswerByKeysAndOpensTheSettings()
    {
        // 设置 from the home's 学习中心 by Up and Right; from 1: Down, Down, Right is 8; Down, Right is 确定 (a one-digit answer stays);
        // Up three times, Left twice is 1, whose right answer 81 (39 + 42) opens the settings.
        string output = PlayerRun.Run(Home + "key UpArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\nwait 1\n" +
            "key DownArrow\nkey DownArrow\nkey RightArrow\nkey Return\nkey DownArrow\nkey RightArrow\nkey Return\ntree\n" +
            "key UpArrow\nkey UpArrow\nkey UpArrow\nkey LeftArrow\nkey LeftArrow\nkey Return\nwait 1\ntree\n", "--tv", "--web", Map("qrlogin"));
        // After 确定 the one-digit answer 8 stays in Text_Answer. The settings open only after the
        // later right answer.
        Assert.Contains("Text_Num1 \"39\"\n  GTextField Text_Num2 \"42\"\n  GTextField Text_Answer \"8\"\n", output);
        int settings = output.LastIndexOf("GComponent SettingView");
        Assert.True(settings > output.LastIndexOf("Text_Answer \"8\""));
        // No parent check may remain once the settings show.
        Assert.DoesNotContain("JiaZhangQueRen", output.Substring(settings));
    }

    [Fact]
    public void OnAPoemPageDownFromMyWorksReachesEveryonesWorks()
    {
        // the poem list by keys (the home's map area), Enter on its focused poem, Down from 我的作品 to 大家的作品, Enter
        string output = PlayerRun.Run(Home + "key DownArrow\nkey LeftArrow\nkey Return\nwait 2\nkey Return\nwait 3\nkey DownArrow\nkey Return\nwait 2\ntree\n",
            "--tv", "--web", Map("qrlogin"));
        // Enter on 大家的作品 asks for type 0 works of group 2 and opens on 排行.
        Assert.Contains("POST https://api.sample.example/api/Works/GetZuWorks {\"pageindex\":1,\"ZuId\":2,\"Type\":0}", output);
        Assert.Contains("GComponent OtherTSWork\n  GButton Btn_PaiHang \"排行\" [selected]", output);
    }

    [Fact]
    public void ArrowsReachAParkTabWhoseEnterShowsItsList()
    {
        // the park's focus starts on its first piece: Up to 儿歌 above it, Right to 童谣, Enter
        string output = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_LeYuan\nwait 2\nkey UpArrow\nkey RightArrow\nkey Return\nwait 2\ntree\n",
            "--tv", "--web", Map("qrlogin"));
        Assert.Contains("POST https://api.sample.example/api/Home/GetLeYuanList {\"sclass\":1}", output);
        string park = output.Substring(output.LastIndexOf("GComponent HappySquareUI"));
        Assert.Contains("GTextField Text_Tip \"精选了12首童谣\"", park);
        Assert.Contains("GButton Btn_TongYao \"童谣\" [selected]", park);
        Assert.Contains("GComponent ZP702", park);
    }

    [Fact]
    public void AReloadedQRCodeClosesTheOldSocket()
    {
        // the server asks for a new code: the old socket closes; 其他方式登录 closes the new one
        string output = PlayerRun.Run(Agree + "key Return\nwait 1\nkey DownArrow\nkey Return\ntree\n", "--tv", "--web", Map("qrreload"));
        // There must be at least two code requests, and as many closes as sends: the old socket on
        // the reload and, through 其他方式登录, the new one.
        int sent = Count(output, "SEND wss://api.scanlogin.example/ws/scanlogin {\"Id\":\"\",\"Type\":\"getimg\"");
        Assert.True(sent > 1);
        Assert.Equal(sent, Count(output, "CLOSE wss://api.scanlogin.example/ws/scanlogin"));
    }

    [Fact]
    public void LeftOnAUsersMedalsCountsBackSoDownFocusesTheMedalBelowTheRightOne()
    {
        // a user with ten medals, five a row: Right, Right, Left leaves the second medal; Down is the seventh, Enter opens it
        string output = PlayerRun.Run(Home + "click MainUI/Btn_GuanZhu\nclick MyGuanZhu/List_Friend/ZP0\nclick PlayerStateUI/Btn_Gift\nwait 1\n" +
            "key RightArrow\nkey RightArrow\nkey LeftArrow\nkey DownArrow\nkey Return\nwait 1\ntree\n", "--tv", "--web", Map("othermedals"));
        Assert.Contains("Text_Introduce \"获得“童谣小百灵”勋章！\"\n    MyGLoader Loader_Img texture 7_1", output);
    }
}
