// Issue 11: the kids' park (nursery rhymes, children's songs, tongue twisters), recording and works, driven as a user would.
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ParkTests
{
    /// <summary>
    /// The same login as the other test files, ending with the medal pop-up closed.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\n" +
        "click LoginView/LoginPanel/Btn_Login\nwait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    const string Park = Login + "click MainUI/List_Map/0/Btn_LeYuan\n";
    /// <summary>
    /// Opens the piece ZP701 from the park's first tab.
    /// </summary>
    const string Song = Park + "click HappySquareUI/List_Works/ZP701\n";

    // a user with no nickname whose WeChat is bound and who has not uploaded this song yet
    static readonly string FirstWork = Path.Combine(PlayerRun.Root, "tests/data/firstwork/map.txt");

    // The nth tree (1 = first, 0 = last) of the screen: its lines up to the next top-level line.
    static string Screen(string output, string name, int nth = 0)
    {
        // Piece 0 is the text before the first match, so nth 1 is the first tree and nth 0 the
        // last. The header must stand alone on its line. If the name never appears, nth 0 returns
        // the whole output, and an nth past the count throws.
        string[] trees = output.Split("\nGComponent " + name + "\n");
        string tree = trees[nth == 0 ? trees.Length - 1 : nth];
        // The first newline followed by a non-space starts the next top-level line. For example, "
        // B\nGComponent C" cuts to "  B", leaving only the indented body.
        Match next = Regex.Match(tree, "\n[^ ]");
        return next.Success ? tree.Substring(0, next.Index) : tree;
    }

    [Fact]
    public void ParkShowsTheTabsPiecesOpenTheirPagesAndMyWorksOpens()
    {
        // One tree on opening the park, one on the piece ZP702 under the twister tab, and one on
        // my works.
        string output = PlayerRun.Run(Park + "tree\nclick HappySquareUI/Btn_RaoKouLing\nclick HappySquareUI/List_Works/ZP702\nwait 1\ntree\n" +
            "click RaoKouLingUI/Btn_Return\nclick HappySquareUI/Btn_MyWork\ntree\n");
        Assert.Contains("Text_Tip \"精选了12首儿歌\"", output);
        Assert.Contains("ZP702\n      MyGLoader Loader_Img texture 702_2\n      GTextField Text_Name \"两只老虎\"", output);
        // Choosing the twister tab asks for the list with sclass 3.
        Assert.Contains("POST https://api.sample.example/api/Home/GetLeYuanList {\"sclass\":3}", output);
        Assert.Contains("Btn_RaoKouLing \"绕口令\" [selected]", output);
        Assert.Contains("POST https://api.sample.example/api/Home/GetZuWordInfo {\"ZuId\":702}", output);
        Assert.Contains("GComponent RaoKouLingUI", output);
        // Only one tree was taken while RaoKouLingUI was open, so Return must have left no copy of
        // it.
        Assert.Single(Regex.Matches(output, "GComponent RaoKouLingUI"));
        Assert.Contains("GComponent MyLeYuanWork", output);
    }

    [Fact]
    public void SongPageListensWithProgressAndHighlightFollowsLineByLineAndReturns()
    {
        // Trees are taken four seconds into listening, four seconds into following, and after
        // Return.
        string output = PlayerRun.Run(Song + "wait 4\ntree\nclick ErGeUI/Btn_Follow\nwait 4\ntree\nclick ErGeUI/Btn_Return\ntree\n");
        // After four seconds of listening, the line mark sits under 里 and the clock reads 00:04.
        // The following tree has it under 衣.
        string listen = Screen(output, "ErGeUI", 1);
        Assert.Contains("List_Title\n    GComponent Zi\n      GTextField Text_Zi \"小\"", listen);
        Assert.Contains("Text_Zi \"里\"\n      GImage Panel_Line", listen);
        Assert.Contains("Text_Time \"00:04\"", listen);
        Assert.Contains("Text_Zi \"衣\"\n      GImage Panel_Line", Screen(output, "ErGeUI", 2));
        // Exactly two, so the tree after Return has no song page.
        Assert.Equal(2, Regex.Matches(output, "GComponent ErGeUI").Count);
    }

    [Fact]
    public void PlayPausesAndGoesOnFromThere()
    {
        // The first tree must still read 00:01 after the two-second wait, so time does not run
        // while paused.
        string output = PlayerRun.Run(Song + "wait 1\nclick ErGeUI/Btn_Play\nwait 2\ntree\nclick ErGeUI/Btn_Play\nwait 1\ntree\n");
        Assert.Contains("Text_Time \"00:01\"", Screen(output, "ErGeUI", 1));
        Assert.Contains("Text_Time \"00:03\"", Screen(output, "ErGeUI", 2));
    }

    [Fact]
    public void RecordingAsksANameRecordsPlaysBackUploadsAndAwardsTheFirstMedal()
    {
        // A fresh data directory is passed with --data, so the recording file can be looked for in
        // it.
        string data = PlayerRun.NewDataDir();
        // Names the user, asks for the record permission and answers it, records for eleven
        // seconds, declines the popup, plays back, then uploads.
        string output = PlayerRun.Run(Song + "click ErGeUI/Btn_Try\ntype ErGeUI/Com_ChangeName/Text_Name 豆豆\nclick ErGeUI/Com_ChangeName/Btn_Confirm\n" +
            "click LeYuanLuYin/Btn_LuYin\nsend GlobalData SetRecodePermission 0\nwait 2\ntree\nwait 9\nclick LeYuanLuYin/Btn_LuYin\n" +
            "click Popup/Btn_No\nclick LeYuanLuYin/Btn_Play\nwait 3\ntree\nclick LeYuanLuYin/Btn_PostLuYin\ntree\n", "--data", data, "--web", FirstWork);
        Assert.Contains("POST https://api.sample.example/api/Account/UpdateUserName {\"NickName\":\"豆豆\"}", output);
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.SendRecodePremissisonsRequset", output);
        Assert.Contains("Text_Zi \"衣\"\n      GImage Panel_Line", Screen(output, "LeYuanLuYin", 1));
        Assert.Contains("Text_Time \"00:03\"", Screen(output, "LeYuanLuYin", 2));
        // The local file is a .wav named from the user id 10001. The upload below names an .mp3
        // with the same stem and the piece id 701.
        Assert.True(File.Exists(Path.Combine(data, "recordings/SI10001.wav")));
        Assert.Contains("POST https://mp3.upload.example/api/Upload/Sound txtfile=SI10001.mp3&Uid=10001&length=13&id=701", output);
        Assert.Contains("获得了“初音未来”的勋章！", output);
        Assert.Contains("content \"音频上传完成！\"", output);
    }

    [Fact]
    public void UploadWithoutWeChatBindingGetsTheBindPrompt()
    {
        // The default user already has a name, so Btn_Try opens recording without the name box.
        // Posting then shows the bind prompt.
        string output = PlayerRun.Run(Song + "send GlobalData SetWeiXinInstall 0\nclick ErGeUI/Btn_Try\nclick LeYuanLuYin/Btn_PostLuYin\ntree\n");
        Assert.DoesNotContain("Com_ChangeName", output);
        Assert.Contains("GComponent BuildWeiXin\n    GButton Btn_BuildWeiXin \"绑定微信\"", output);
        Assert.DoesNotContain("Upload/Sound", output);
    }

    [Fact]
    public void MyParkWorksShowTabsTotalsAndPagesAndAWorkPlaysAndShares()
    {
        // Opens my works, switches to Btn_TongYao, opens the first work, and shares it to a
        // friend.
        string output = PlayerRun.Run(Park + "send GlobalData SetWeiXinInstall 0\nclick HappySquareUI/Btn_MyWork\ntree\nclick MyLeYuanWork/Btn_TongYao\n" +
            "click MyLeYuanWork/List_Work/ZP1\nwait 3\ntree\nclick MyWorkTwo/Btn_Friend\n");
        // The first list is asked with Type 4; after Btn_TongYao it is asked with Type 1.
        Assert.Contains("POST https://api.sample.example/api/Works/GetMyWorks {\"pageindex\":1,\"Type\":4}", output);
        Assert.Contains("Text_ZPCount \"14\"\n  GTextField Text_ZanCount \"20\"\n  GTextField Text_WeiXinZanCount \"3\"", output);
        Assert.Contains("Text_ShiName \"拔萝卜\"", output);
        Assert.Contains("Text_Page \"1/2\"\n  GButton Btn_Next", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetMyWorks {\"pageindex\":1,\"Type\":1}", output);
        // The last MyWorkTwo tree, taken three seconds after the work opened.
        string work = Screen(output, "MyWorkTwo");
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkAllFlowers {\"ZId\":1002}", output);
        Assert.Contains("Text_Zi \"穿\"", work);
        Assert.Contains("Text_Time \"00:03\"", work);
        Assert.Contains("Text_Name \"小红\"", work);
        Assert.Contains("OnWeiXinShareClick 0 https://wx.ixmenix.example/ReaderShareApp/1002/", output);
        Assert.Contains("我家宝宝上传了童谣《小燕子》", output);
    }

    [Fact]
    public void EachKindsOwnWorksCountPagesAndTurnToTheNextPage()
    {
        string output = PlayerRun.Run(Song + "click ErGeUI/Btn_MyWork\ntree\nclick MyErGeWork/Btn_Next\nclick MyErGeWork/Btn_Return\nclick ErGeUI/Btn_Return\n" +
            "click HappySquareUI/Btn_TongYao\nclick HappySquareUI/List_Works/ZP701\nclick TongYaoUI/Btn_MyWork\ntree\nclick MyTongYaoWork/Btn_Next\n" +
            "click MyTongYaoWork/Btn_Return\nclick TongYaoUI/Btn_Return\nclick HappySquareUI/Btn_RaoKouLing\nclick HappySquareUI/List_Works/ZP701\n" +
            "click RaoKouLingUI/Btn_MyWork\ntree\nclick MyRaoKouLingWork/Btn_Next\ntree\n");
        // Each kind's own works screen shows the same total, 14.
        foreach (string kind in new[] { "MyErGeWork", "MyTongYaoWork", "MyRaoKouLingWork" })
            Assert.Contains("GComponent " + kind + "\n  GTextField Text_ZPCount \"14\"", output);
        // Each of the three screens shows page 1 of 2 once with its Next button.
        Assert.Equal(3, output.Split("Text_Page \"1/2\"\n  GButton Btn_Next").Length - 1);
        // Each Next asks for page 2, with Types 2, 1 and 3 between them.
        Assert.Contains("GetMyWorks {\"pageindex\":2,\"Type\":2}", output);
        Assert.Contains("GetMyWorks {\"pageindex\":2,\"Type\":1}", output);
        Assert.Contains("GetMyWorks {\"pageindex\":2,\"Type\":3}", output);
        // The last twister works tree is on page 2 of 2, with Btn_Last before the page text.
        Assert.Contains("Btn_Last \"上一页\"\n  GTextField Text_Page \"2/2\"", Screen(output, "MyRaoKouLingWork"));
    }

    [Fact]
    public void OthersWorksShowTabsAndPagesAWorkTakesFlowersFollowAndShareAndLeadReadingStandardOpens()
    {
        // Lists others' works, switches to the newest-posts tab, and turns a page. It then opens a
        // work, gives three flowers, and follows, which brings up the bind prompt and a token
        // reply. It shares, goes back, and opens the reading standard and then ZP1.
        string output = PlayerRun.Run(Song + "send GlobalData SetWeiXinInstall 0\nclick ErGeUI/Btn_OtherWork\ntree\nclick OtherWrokErGe/Btn_NewPost\n" +
            "click OtherWrokErGe/Btn_Next\nclick OtherWrokErGe/List_Works/ZP0\nwait 6\ntree\nclick OtherWorkTwo/Com_DianZan/Com_Hua/Btn_Hua3\n" +
            "click OtherWorkTwo/Btn_GuanZhu\nclick OtherWorkTwo/BuildWeiXin/Btn_BuildWeiXin\nsend GlobalData GetWXToken code1\n" +
            "click OtherWorkTwo/Btn_Friend\ntree\nclick OtherWorkTwo/Btn_Return\nclick OtherWrokErGe/Btn_LingDuBiaoZhun\n" +
            "tree\nclick LingDuBiaoZhun/Btn_Confirm\nclick OtherWrokErGe/List_Works/ZP1\ntree\nclick MyWorkTwo/Btn_Return\ntree\n");
        Assert.Contains("Text_ZPCount \"15\"\n  GTextField Text_Introduce \"位同学上传了《小燕子》，加油！\"", output);
        Assert.Contains("Text_AgeAndName \"小红\"\n      GTextField Text_City \"上海市\"\n      GImage Img_LingDu", output);
        Assert.Contains("Text_City \"未填写城市\"", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetZuWorks {\"pageindex\":2,\"ZuId\":701,\"Type\":1}", output);
        // Opening ZP0 fetches that work's user info by the work and user ids.
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":2001,\"SId\":0,\"UserId\":10002}", output);
        Assert.Contains("GComponent Com_DianZan\n    GComponent Com_Hua", output);
        Assert.Contains("POST https://api.sample.example/api/Works/SendFlowers {\"ZuoPinId\":2001,\"Stars\":3}", output);
        Assert.Contains("Text_Zan \"赞:15\"", output);
        // The follow request must come right after the bind, on the next line.
        Assert.Contains("POST https://api.sample.example/api/WeiXin/Bind {\"code\":\"code1\",\"comefrom\":\"syrevex\"}\nPOST https://api.sample.example/api/Friends/FollowUser {\"UserId\":10002}", output);
        // In the last OtherWorkTwo tree the follow button is selected.
        Assert.Contains("Btn_GuanZhu \"关注\" [selected]", Screen(output, "OtherWorkTwo"));
        Assert.Contains("OnWeiXinShareClick 0 https://wx.ixmenix.example/ReaderShareApp/2001/", output);
        // Opening ZP1 asks for the likes on work 1001 and shows MyWorkTwo.
        Assert.Contains("POST https://api.sample.example/api/WeiXin/GetWeixinZan {\"zuopinid\":1001}", output);
        Assert.Contains("Btn_Confirm \"确定\"", Screen(output, "LingDuBiaoZhun"));
        Assert.Contains("Text_AddTime", Screen(output, "MyWorkTwo"));
        // The last MyWorkTwo tree is followed by the works list, so Return goes back there.
        Assert.Contains("\nGComponent OtherWrokErGe\n", output.Substring(output.LastIndexOf("GComponent MyWorkTwo")));
    }

    [Fact]
    public void AnotherTabOfSongsTwistersAndRhymesOthersWorksStartsAtItsFirstPage()
    {
        // On each kind's others'-works screen the run turns a page, then switches to the
        // newest-posts tab; the nobirthday data is used.
        string output = PlayerRun.Run(Song + "click ErGeUI/Btn_OtherWork\nclick OtherWrokErGe/Btn_Next\nclick OtherWrokErGe/Btn_NewPost\ntree\n" +
            "click OtherWrokErGe/Btn_Return\nclick ErGeUI/Btn_Return\nclick HappySquareUI/Btn_RaoKouLing\nclick HappySquareUI/List_Works/ZP701\nclick RaoKouLingUI/Btn_OtherWork\n" +
            "click OtherWrokRaoKouLing/Btn_Next\nclick OtherWrokRaoKouLing/Btn_NewPost\ntree\nclick OtherWrokRaoKouLing/Btn_Return\nclick RaoKouLingUI/Btn_Return\n" +
            "click HappySquareUI/Btn_TongYao\nclick HappySquareUI/List_Works/ZP701\nclick TongYaoUI/Btn_OtherWork\nclick OtherWrokTongYao/Btn_Next\n" +
            "click OtherWrokTongYao/Btn_NewPost\ntree\n", "--web", Path.Combine(PlayerRun.Root, "tests/data/nobirthday/map.txt"));
        // Three pageindex 2 requests with Type 0, one per kind's Next. Then three pageindex 1
        // requests with Type 1, from the tab switch going back to page one.
        Assert.Equal(3, Regex.Matches(output, "GetZuWorks \\{\"pageindex\":2,\"ZuId\":701,\"Type\":0\\}").Count);
        Assert.Equal(3, Regex.Matches(output, "GetZuWorks \\{\"pageindex\":1,\"ZuId\":701,\"Type\":1\\}").Count);
        foreach (string name in new[] { "OtherWrokErGe", "OtherWrokRaoKouLing", "OtherWrokTongYao" })
        {
            string screen = Screen(output, name);
            Assert.Contains("Text_AgeAndName \"小红\"", screen); // a user without a birthday
            Assert.Contains("Text_Page \"1/2\"\n  GButton Btn_Next", screen);
        }
    }

    [Fact]
    public void NurseryRhymesOthersWorksReturnToThePiecePage()
    {
        // Opens the rhymes tab's piece and its others' works, then returns once.
        string output = PlayerRun.Run(Park + "click HappySquareUI/Btn_TongYao\nclick HappySquareUI/List_Works/ZP701\nclick TongYaoUI/Btn_OtherWork\n" +
            "click OtherWrokTongYao/Btn_Return\ntree\n");
        // The header must stand alone on its own line, so a longer name holding TongYaoUI would
        // not match.
        Assert.Contains("\nGComponent TongYaoUI\n", output);
    }
}
