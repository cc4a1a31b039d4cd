// Issue 10: the Tang poems (list, poem page, learning, recording, works, showcase), driven as a user would.
using Xunit;

/// <summary>
/// Tests open the poem list, or poem TS1, from the first map entry, then check trees, requests and
/// Log; Map switches the web answers and After cuts the output at a mark's last occurrence.
/// </summary>
public class TangPoemTests
{
    /// <summary>
    /// The login ends on MainUI with AchieveOpen closed.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\nclick LoginView/LoginPanel/Btn_Login\n" +
        "wait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    /// <summary>
    /// Opens the poem list from the first map entry.
    /// </summary>
    const string Poems = Login + "click MainUI/List_Map/0/Btn_TangPoetry\n";
    /// <summary>
    /// Opens the first poem card and waits for TangShi to load.
    /// </summary>
    const string Poem = Poems + "click TangShiList/List_Shi/TS1\nwait 2\n";
    /// <summary>
    /// One step forward in TSLearnUI.
    /// </summary>
    const string Next = "click TSLearnUI/Btn_Next\n";

    static string Map(string name) { return System.IO.Path.Combine(PlayerRun.Root, "tests/data", name, "map.txt"); }

    /// <summary>
    /// LastIndexOf gives -1 for a missing mark, so Substring throws and the test fails.
    /// </summary>
    static string After(string output, string mark) { return output.Substring(output.LastIndexOf(mark)); }

    // The last screen on top: the last top-level object printed.
    static string Top(string output) { return output.Substring(output.LastIndexOf("\nGComponent ") + 1); }

    [Fact]
    public void PoemListShowsCardsOpensFreePoemsAndMyWorksAndSendsLockedOnesToVip()
    {
        // A tree of the list; TS2 opens TangShi; Btn_Return and Btn_Work; back from MyTSWork; then
        // TS10 and the final tree.
        string output = PlayerRun.Run(Poems + "tree\nclick TangShiList/List_Shi/TS2\ntree\nclick TangShi/Btn_Return\nclick TangShiList/Btn_Work\n" +
            "click MyTSWork/Btn_Return\nclick TangShiList/List_Shi/TS10\ntree\n");
        // TS1 shows its number, name, author, two characters and Img_State, with texture 1_1.
        Assert.Contains("GComponent TS1\n      GComponent TangShiCom\n        MyGLoader Loader_ShiBg\n      GComponent Loader_Com\n        MyGLoader Loader_Shi texture 1_1\n" +
            "      GTextField Text_Num \"1\"\n      GTextField Text_ShiName \"登鹳雀楼\"\n      GTextField Text_ZuoZhe \"王之涣\"\n      GTextField Text_Zi \"日山\"\n      GImage Img_State\n", output);
        // This card has Img_Vip where TS1 has Img_State.
        Assert.Contains("Text_ShiName \"村居\"\n      GTextField Text_ZuoZhe \"高鼎\"\n      GTextField Text_Zi \"草风\"\n      GImage Img_Vip\n", output);
        // No card has Btn_Show.
        Assert.DoesNotContain("Btn_Show", output);
        // Opening TS2 loads group 2.
        Assert.Contains("POST https://api.sample.example/api/Home/GetZuWordInfo {\"ZuId\":2}", output);
        Assert.Contains("\nGComponent TangShi\n", output);
        // Btn_Work asks for page 1 of the user's works of Type 0.
        Assert.Contains("POST https://api.sample.example/api/Works/GetMyWorks {\"pageindex\":1,\"Type\":0}", output);
        // vip is the output after that request, covering the TS10 click and the final tree.
        string vip = After(output, "GetMyWorks");
        // TS10 loads no group and leaves VIPUI in a tree with no TangShiList heading.
        Assert.DoesNotContain("GetZuWordInfo", vip);
        Assert.DoesNotContain("GComponent TangShiList", vip);
        Assert.Contains("GComponent VIPUI", vip);
    }

    [Fact]
    public void PoemPageReadsLineByLineWithPinyinAndOpensAppreciationAndNotes()
    {
        // Trees after 2 and 3 more seconds, on Btn_ShangXi, on Btn_YiWen and after Btn_Return.
        string output = PlayerRun.Run(Poem + "wait 2\ntree\nwait 3\ntree\nclick TangShi/Btn_ShangXi\ntree\nclick TSIntroduce/Btn_YiWen\ntree\nclick TSIntroduce/Btn_Return\ntree\n");
        // Each character card pairs the pinyin with the character.
        Assert.Contains("GTextField Text_PY \"xiǎo\"\n      GTextField Text_Zi \"小\"", output);
        // In one tree the line panel starts with the line beginning xiǎo, in another with the line
        // beginning wǒ, as the reading moves on.
        Assert.Contains("GImage Panel_Line\n      GList List_Line\n        GComponent LineZi\n          GTextField Text_PY \"xiǎo\"", output);
        Assert.Contains("GImage Panel_Line\n      GList List_Line\n        GComponent LineZi\n          GTextField Text_PY \"wǒ\"", output);
        // Play is on, and Poem's wait 2 plus this wait 2 match the 00:04 on the clock.
        Assert.Contains("GButton Btn_Play \"播放\" [selected]\n  GTextField Text_Time \"00:04\"", output);
        // Btn_ShangXi selected shows one introduction text, and Btn_YiWen selected shows the
        // other.
        Assert.Contains("GButton Btn_ShangXi \"赏析\" [selected]", output);
        Assert.Contains("Text_Introduce \"小燕子每年春天飞回来", output);
        Assert.Contains("GButton Btn_YiWen \"译文\" [selected]", output);
        Assert.Contains("Text_Introduce \"小燕子穿着花衣裳", output);
        // Btn_Return from TSIntroduce leaves TangShi as the top screen.
        Assert.StartsWith("GComponent TangShi\n", Top(output));

        // Under the pinyinoff map the characters appear with no pinyin fields.
        string plain = PlayerRun.Run(Poem + "tree\n", "--web", Map("pinyinoff"));
        Assert.Contains("GTextField Text_Zi \"小\"", plain);
        Assert.DoesNotContain("Text_PY", plain);
    }

    [Fact]
    public void LearningGoesLineByLineToTheEndPageAndAgain()
    {
        // Btn_Listen opens TSLearnUI on the title; two Next reach the first line, Btn_Last goes
        // back to the author, four more Next reach TSLearnStep4, Btn_LearnAgain restarts and
        // Btn_Return leaves.
        string output = PlayerRun.Run(Poem + "click TangShi/Btn_Listen\ntree\n" + Next + Next + "tree\nclick TSLearnUI/Btn_Last\ntree\n" +
            Next + Next + Next + Next + "tree\nclick TSLearnStep4/Btn_LearnAgain\ntree\nclick TSLearnUI/Btn_Return\ntree\n");
        // The title marks 燕 in red with [color] tags and lists it in List_Zi.
        Assert.Contains("GRichTextField Text_ShiName \"小[color=#FF0000]燕[/color]子\"\n  GList List_Zi\n    GComponent Zi\n      GTextField Text_Zi \"燕\"", output);
        Assert.Contains("Text_ShiName \"小[color=#FF0000]燕[/color]子穿花衣\"", output);
        // The author step shows the author in Text_ShiName.
        Assert.Contains("GRichTextField Text_ShiName \"佚名\"", output);
        Assert.Contains("GComponent TSLearnStep4", output);
        // The end page shows poem 701 and its title, with Btn_PostLY.
        Assert.Contains("GTextField Text_Num \"701\"\n  GTextField Text_ShiName \"小燕子\"", output);
        Assert.Contains("GButton Btn_PostLY", output);
        // After Btn_LearnAgain the last TSLearnUI tree is back on the title, with texture 701.
        Assert.StartsWith("GComponent TSLearnUI\n  GList List_Story\n    GComponent Story\n      MyGLoader Loader_Story texture 701\n  GRichTextField Text_ShiName \"小燕子\"",
            After(output, "GComponent TSLearnUI\n"));
        Assert.StartsWith("GComponent TangShi\n", Top(output));

        // A second run adds TSLearnStep1 directly and moves through steps 2 and 3, where three
        // Next clicks lead to TSLearnStep4.
        string steps = PlayerRun.Run(Poem + "add TSLearnStep1\ntree\nclick TSLearnStep1/Btn_Next\nclick TSLearnStep2/Btn_Next\ntree\n" +
            "click TSLearnStep3/Btn_Next\nclick TSLearnStep3/Btn_Next\nclick TSLearnStep3/Btn_Next\ntree\n");
        // Step 1 shows texture 701_bt and the title.
        Assert.Contains("GComponent TSLearnStep1\n  MyGLoader Loader_ShiBg texture 701_bt\n  GTextField Text_ShiName \"小燕子\"", steps);
        // Step 3 starts on the first line, with texture 701_1.
        Assert.Contains("GComponent TSLearnStep3\n  MyGLoader Loader_ShiBg texture 701_1\n  GTextField Text_ShiName \"小燕子穿花衣\"", steps);
        Assert.Contains("GComponent TSLearnStep4", steps);
    }

    [Fact]
    public void SimpleLearningCanvasGoesThroughTitleAuthorAndLinesAndReturns()
    {
        const string NextLine = "click TSLeranCanvasSimple/Panel/Btn_Next\n";
        // Trees on the title, after one Next and after two, then after Btn_Return.
        string output = PlayerRun.Run(Poem + "add TSLearnSimple\ntree\n" + NextLine + "tree\n" + NextLine + "tree\nclick TSLeranCanvasSimple/Panel/Btn_Return\ntree\n");
        // This canvas marks the word with <color=red> tags and its Btn_Zi6 carries it; the title
        // view has Btn_Next.
        Assert.Contains("TSLeranCanvasSimple\n  Panel\n    Bg\n    Text_ShiName \"小<color=red>燕</color>子\"\n    Btn_Zi6\n      Text \"燕\"\n    Btn_Listen\n    Btn_Return\n    Btn_Next\n", output);
        // The author view lists Btn_Last after Btn_Return.
        Assert.Contains("Text_ShiName \"佚名\"\n    Btn_Listen\n    Btn_Return\n    Btn_Last\n", output);
        Assert.Contains("Text_ShiName \"小<color=red>燕</color>子穿花衣\"\n    Btn_Zi6\n      Text \"燕\"", output);
        // After Btn_Return TangShi is on top and the canvas is gone from that tree.
        Assert.StartsWith("GComponent TangShi\n", Top(output));
        Assert.DoesNotContain("TSLeranCanvasSimple", Top(output));
    }

    [Fact]
    public void AWordOfALaterStepPlaysThatStepsWordOnly()
    {
        // Title, author, first line, second line: three Next clicks reach the second line, and
        // List_Zi/0 plays its word.
        PlayerRun.Run(Poem + "click TangShi/Btn_Listen\n" + Next + Next + Next + "wait 2\nclick TSLearnUI/List_Zi/0\n");
        Assert.Contains("\n14\n", PlayerRun.Log); // 春 of the second line, not 燕 of the title or the first line
        Assert.DoesNotContain("\n13\n", PlayerRun.Log);

        const string NextLine = "click TSLeranCanvasSimple/Panel/Btn_Next\n";
        // The same three steps on the simple canvas, then its word button.
        PlayerRun.Run(Poem + "add TSLearnSimple\n" + NextLine + NextLine + NextLine + "wait 2\nclick TSLeranCanvasSimple/Panel/Btn_Zi6\n");
        Assert.Contains("\n14\n", PlayerRun.Log);
        Assert.DoesNotContain("\n13\n", PlayerRun.Log);
    }

    [Fact]
    public void RecordingAPoemAsksForANameThenRecordsListensBackAndUploads()
    {
        // Under the firstwork map Btn_PostLuYin first asks for a name, which is posted; recording
        // starts on Btn_LuYin once SetRecodePermission 0 arrives, the two waits put 12 seconds
        // before the stop, then come Btn_No, a second of playback and the upload.
        string output = PlayerRun.Run(Poem + "click TangShi/Btn_PostLuYin\ntree\ntype TangShi/Com_ChangeName/Text_Name 小明\nclick TangShi/Com_ChangeName/Btn_Confirm\n" +
            "wait 2\nclick LeYuanLuYin/Btn_LuYin\nsend GlobalData SetRecodePermission 0\nwait 4\ntree\n" +
            "wait 8\nclick LeYuanLuYin/Btn_LuYin\ntree\nclick Popup/Btn_No\nclick LeYuanLuYin/Btn_Play\nwait 1\ntree\nclick LeYuanLuYin/Btn_PostLuYin\ntree\n",
            "--web", Map("firstwork"));
        // recording starts at the first LeYuanLuYin heading.
        string recording = output.Substring(output.IndexOf("GComponent LeYuanLuYin"));
        Assert.Contains("GComponent Com_ChangeName", output);
        Assert.Contains("POST https://api.sample.example/api/Account/UpdateUserName {\"NickName\":\"小明\"}", output);
        // Btn_LuYin asks the native side for the recording permission.
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.SendRecodePremissisonsRequset", output);
        // Remove keeps only the text before the first Text_Time, so 衣 must appear in that part of
        // the tree taken 4 seconds in.
        Assert.Contains("Text_Zi \"衣\"\n      GImage Panel_Line", recording.Remove(recording.IndexOf("Text_Time"))); // title 1s, author 2s
        // The recording clock reads 00:04 in that tree.
        Assert.Contains("GTextField Text_Time \"00:04\"", recording);
        Assert.Contains("content \"录音结束，快点击播放按钮听听自己的声音吧！\"", output);
        int stop = output.IndexOf("录音结束");
        // Between the stop popup and the upload, playback shows 00:01 after wait 1.
        Assert.Contains("GTextField Text_Time \"00:01\"", output.Substring(stop, output.IndexOf("Upload/Sound") - stop));
        // The upload names the file SI plus the user id and passes the poem id 701.
        Assert.Contains("POST https://mp3.upload.example/api/Upload/Sound txtfile=SI10001.mp3&Uid=10001&length=14&id=701", output);
        Assert.Contains("content \"音频上传完成！\"", output);
    }

    [Fact]
    public void UploadWithoutWeChatGetsTheAppsPrompt()
    {
        // Without the firstwork map no name is asked for, and with no SetWeiXinInstall sent the
        // upload stops at the missing-app popup.
        string output = PlayerRun.Run(Poem + "click TangShi/Btn_PostLuYin\nwait 2\nclick LeYuanLuYin/Btn_PostLuYin\ntree\n");
        Assert.DoesNotContain("Com_ChangeName", output);
        Assert.Contains("content \"您的设备没有安装微信,不能使用此功能！\"", output);
        Assert.DoesNotContain("Upload/Sound", output);
    }

    [Fact]
    public void MyPoemWorksShowTotalsPagesAndOneWorkPlaysWithItsFlowers()
    {
        // Totals and page 1, Btn_Next to page 2, ZP0 opened and played for a second, then
        // Btn_dianzan.
        string output = PlayerRun.Run(Poems + "click TangShiList/Btn_Work\ntree\nclick MyTSWork/Btn_Next\ntree\nclick MyTSWork/List_Work/ZP0\nwait 1\ntree\n" +
            "click MyWork/Btn_dianzan\ntree\n");
        Assert.Contains("GTextField Text_ZPCount \"14\"\n  GTextField Text_ZanCount \"20\"\n  GTextField Text_WeiXinZanCount \"3\"", output);
        // Each work shows its texture, title, likes, rating and Img_LingDu.
        Assert.Contains("texture 701_2\n      GTextField Text_ShiName \"小燕子\"\n      GTextField Text_Zan \"12\"\n      GTextField Text_HaoPing \"98\"\n      GImage Img_LingDu", output);
        Assert.Contains("Text_Page \"1/2\"", output);
        // Btn_Next asks for page 2, and Text_Page then reads 2/2.
        Assert.Contains("POST https://api.sample.example/api/Works/GetMyWorks {\"pageindex\":2,\"Type\":0}", output);
        Assert.Contains("Text_Page \"2/2\"", output);
        // Opening ZP0 loads the flowers of work 1001.
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkAllFlowers {\"ZId\":1001}", output);
        Assert.Contains("GButton Btn_Play \"播放\" [selected]\n  GTextField Text_Time \"00:01\"", output);
        // A flower entry shows the sender's name, the time and three Img_Zan images.
        Assert.Contains("Text_Name \"小红\"\n      GTextField Text_Time \"2026-12-02 09:00\"\n      GImage Img_Zan1\n      GImage Img_Zan2\n      GImage Img_Zan3", output);
        // Btn_dianzan loads the likes of work 1001.
        Assert.Contains("POST https://api.sample.example/api/WeiXin/GetWeixinZan {\"zuopinid\":1001}", output);
        Assert.Contains("Text_Name \"豆豆妈妈\"", output);
    }

    [Fact]
    public void OthersWorksHaveTabsAndPagesAndOneTakesFlowersAFollowAndAShare()
    {
        // SetWeiXinInstall 0 comes first so the follow can go through BuildWeiXin; the script
        // switches to Btn_LingDu, pages on, opens ZP0 for 7 seconds, gives three flowers, follows
        // after binding code1, and shares.
        string output = PlayerRun.Run(Poem + "send GlobalData SetWeiXinInstall 0\nclick TangShi/Btn_OtherWork\ntree\nclick OtherTSWork/Btn_LingDu\nclick OtherTSWork/Btn_Next\ntree\n" +
            "click OtherTSWork/List_Works/ZP0\nwait 7\ntree\nclick OtherWork/Com_DianZan/Com_Hua/Btn_Hua3\nclick OtherWork/Btn_GuanZhu\n" +
            "click OtherWork/BuildWeiXin/Btn_BuildWeiXin\nsend GlobalData GetWXToken code1\nclick OtherWork/Btn_FriendCircle\ntree\n");
        // The header shows 15 works.
        Assert.Contains("GTextField Text_ZPCount \"15\"\n  GTextField Text_Introduce \"位同学上传了《小燕子》，加油！\"", output);
        Assert.Contains("Text_AgeAndName \"小红\"\n      GTextField Text_City \"上海市\"\n      GImage Img_LingDu", output);
        // Both pages are asked for with ZuId 1 and Type 2.
        Assert.Contains("POST https://api.sample.example/api/Works/GetZuWorks {\"pageindex\":1,\"ZuId\":1,\"Type\":2}", output);
        Assert.Contains("POST https://api.sample.example/api/Works/GetZuWorks {\"pageindex\":2,\"ZuId\":1,\"Type\":2}", output);
        // Btn_LingDu is selected and the introduction switches to its own text.
        Assert.Contains("GButton Btn_LingDu \"领读\" [selected]", output);
        Assert.Contains("Text_Introduce \"位同学的《小燕子》被评为了领读作品！\"\n", output);
        // ZP0 asks for work 2001 of user 10002.
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":2001,\"SId\":0,\"UserId\":10002}", output);
        Assert.Contains("GComponent Com_DianZan", output);
        // Btn_Hua3 sends Stars 3.
        Assert.Contains("POST https://api.sample.example/api/Works/SendFlowers {\"ZuoPinId\":2001,\"Stars\":3}", output);
        // The like count then reads 15.
        Assert.Contains("GTextField Text_Zan \"赞:15\"", output);
        // The two lines are adjacent: the bind with code1 comes first and the follow of user 10002
        // right after it.
        Assert.Contains("POST https://api.sample.example/api/WeiXin/Bind {\"code\":\"code1\",\"comefrom\":\"syrevex\"}\nPOST https://api.sample.example/api/Friends/FollowUser {\"UserId\":10002}", output);
        Assert.Contains("GButton Btn_GuanZhu \"关注\" [selected]", output);
        // The share passes 1 and a link ending in the work id 2001.
        Assert.Contains("ANDROID com.ixmenix.sz.MainActivity.OnWeiXinShareClick 1 https://wx.ixmenix.com/ReaderShareApp/2001/", output);
    }

    [Fact]
    public void OthersWorksListAUserWithoutABirthday()
    {
        // The nobirthday map gives users without a birthday.
        string output = PlayerRun.Run(Poem + "click TangShi/Btn_OtherWork\ntree\nclick OtherTSWork/List_Works/ZP0\nwait 2\ntree\n", "--web", Map("nobirthday"));
        // A user without a birthday shows the name alone, with no age.
        Assert.Contains("Text_AgeAndName \"小红\"\n      GTextField Text_City \"上海市\"\n      GImage Img_LingDu", output);
        Assert.Contains("Text_AgeAndName \"小明\"", output);
        Assert.Contains("Text_AgeAndName \"1岁  小红\"", After(output, "GComponent OtherWork")); // her work opens too
        // such a user among one's fans, the lead readers and a unit's ranking
        output = PlayerRun.Run(Login + "click MainUI/Btn_GuanZhu\nclick MyGuanZhu/Btn_Fan\ntree\nclick MyGuanZhu/Btn_Return\nadd TSShow\nclick TSShow/Btn_MoreLD\ntree\n" +
            "click TSLDUI/Btn_Return\nclick TSShow/Btn_Return\nclick MainUI/List_Map/0/Btn_Review\nwait 2\nclick ReserveUI/List_Com/0/ZP0\nwait 2\nclick ReserveStartUI/Btn_PaiHang\nwait 2\ntree\n", "--web", Map("nobirthday"));
        // A second run under the same map opens the fans list, the lead readers' list and the
        // ranking of the first unit's review.
        Assert.Contains("Text_AgeAndName \"1岁 丽丽\"", output);
        // In TSLDUI the age is followed by two spaces, while the fans list above has one.
        Assert.Contains("Text_AgeAndName \"1岁  小红\"", After(output, "GComponent TSLDUI"));
        // The ranking shows name and age in separate fields.
        Assert.Contains("Text_Name \"小红\"\n      GTextField Text_Age \"1岁\"", output);
    }

    [Fact]
    public void ShowcaseListsLeadReadersAndAllWorks()
    {
        // A showcase tree, TSLDUI before and after Btn_Next, ALLTSWork, then a click on its second
        // work.
        string output = PlayerRun.Run(Login + "add TSShow\ntree\nclick TSShow/Btn_MoreLD\ntree\nclick TSLDUI/Btn_Next\ntree\nclick TSLDUI/Btn_Return\nclick TSShow/Btn_AllZP\ntree\n" +
            "click ALLTSWork/List_Works/ZP1\n");
        // The header totals: 30 works and 120 flowers.
        Assert.Contains("GTextField Text_ZuoPinCount \"30\"\n  GTextField Text_HongHuaCount \"120\"", output);
        Assert.Contains("GComponent Uid0", output);
        Assert.Contains("Text_ShiName \"登鹳雀楼\"\n      GTextField Text_ShiTime \"2024-05-02 09:30:00\"", output);
        Assert.Contains("Text_Message \"小红上传了《登鹳雀楼》\"", output);
        Assert.Contains("GComponent TSLDUI\n  GTextField Text_LDZPCount \"25\"\n  GTextField Text_LDPeopleCount \"15\"", output);
        // Btn_Next asks for page 2 of the lead readings.
        Assert.Contains("POST https://api.sample.example/api/Works/GetNewLingDu {\"pageindex\":2}", output);
        Assert.DoesNotContain("LoaderProgressTwo", output); // the next page loaded
        Assert.Contains("Text_ShiName \"静夜思\"\n      GTextField Text_UserName \"小刚\"", output);
        // The click on ZP1 asks for work 203 of user 10003.
        Assert.Contains("POST https://api.sample.example/api/Works/GetWorkUserInfo {\"ZId\":203,\"SId\":0,\"UserId\":10003}", output);
    }
}
