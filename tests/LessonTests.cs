// Issue 8: the daily lesson (steps 1-3, the story with its games, the result, the check-in) and the two "done" screens.
// The tiles and answers are shuffled by UnityEngine.Random, which the engine stand-in seeds alike on every start,
// so the right picks below are the same on every run.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LessonTests
{
    /// <summary>
    /// The same login as the home tests, ending with the medal pop-up closed.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\n" +
        "click LoginView/LoginPanel/Btn_Login\nwait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    const string Learn = Login + "click MainUI/List_Map/0/Btn_LearnCenter\n";

    // Steps 1-3 skipped, the story's first pages turned, then each game: one wrong answer, then the right ones.
    const string Game0Done = Learn + "click LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Next\nclick LearnSetup3/Btn_Next\ntree\n" +
        "click StoryLearnUI/Btn_Next\ntree\nclick StoryLearnUI/Btn_Next\nwait 1\n" +
        "click LearnGame/Btn_Zi2\ntree\nclick LearnGame/Btn_Zi4\ntree\nclick LearnGame/Btn_Zi2\nwait 1\nclick LearnGame/Btn_Zi4\nwait 1\n" +
        "click LearnGame/Btn_Zi3\nwait 1\nclick LearnGame/Btn_Zi1\nwait 1\nclick LearnGame/Btn_Zi4\nwait 1\nclick Popup2/Btn_Yes\n";
    /// <summary>
    /// In Game1 each pick is two clicks on the same tile: Zi8 first is wrong, then 11, 12, 8, 9, 10
    /// and 7 are right. In Game2, Zi1 is wrong and six more picks follow. Every game ends with
    /// Popup2/Btn_Yes.
    /// </summary>
    const string Lesson = Game0Done + "tree\nwait 2\n" +
        "click LearnGame/Btn_Zi8\nclick LearnGame/Btn_Zi8\ntree\nclick LearnGame/Btn_Zi11\nclick LearnGame/Btn_Zi11\ntree\n" +
        "click LearnGame/Btn_Zi12\nclick LearnGame/Btn_Zi12\nwait 1\nclick LearnGame/Btn_Zi8\nclick LearnGame/Btn_Zi8\nwait 1\n" +
        "click LearnGame/Btn_Zi9\nclick LearnGame/Btn_Zi9\nwait 1\nclick LearnGame/Btn_Zi10\nclick LearnGame/Btn_Zi10\nwait 1\n" +
        "click LearnGame/Btn_Zi7\nclick LearnGame/Btn_Zi7\nwait 1\nclick Popup2/Btn_Yes\ntree\nwait 4\ntree\n" +
        "click LearnGame/Btn_Zi1\ntree\nclick LearnGame/Btn_Zi3\ntree\nclick LearnGame/Btn_Zi4\nwait 1\nclick LearnGame/Btn_Zi4\nwait 1\n" +
        "click LearnGame/Btn_Zi3\nwait 1\nclick LearnGame/Btn_Zi3\nwait 1\nclick LearnGame/Btn_Zi3\nwait 1\nclick Popup2/Btn_Yes\nwait 1\n";

    static string TodayDone = System.IO.Path.Combine(PlayerRun.Root, "tests/data/todaydone/map.txt");
    static string Peichen = System.IO.Path.Combine(PlayerRun.Root, "tests/data/peichen/map.txt"); // 12 matching characters

    // Each part is found after the one before it.
    static void InOrder(string output, params string[] parts)
    {
        // The search for each part starts where the previous match ended, so two equal parts need
        // two separate occurrences.
        int at = 0;
        foreach (string part in parts)
        {
            // Ordinal comparison matches the exact characters, so the Chinese and pinyin texts are
            // not changed by culture rules.
            int i = output.IndexOf(part, at, StringComparison.Ordinal);
            // On failure the message gives the position searched from and the missing part.
            Assert.True(i >= 0, "not found after " + at + ": " + part);
            at = i + part.Length;
        }
    }

    /// <summary>
    /// Split returns one more piece than there are matches, e.g. "aXbXc" split on "X" gives 3
    /// pieces, so 2 matches.
    /// </summary>
    static int Count(string output, string part) { return output.Split(part).Length - 1; }

    [Fact]
    public void Step1ShowsTheGroupWithPinyinWholeWordsAndSoundsThenStep2()
    {
        // Trees are taken on opening, two seconds later, and after moving on to step 2.
        string output = PlayerRun.Run(Learn + "tree\nwait 2\ntree\nclick LearnSetup1/Btn_Next\ntree\n");
        // The details of 月 must come after the sentence of 日, and step 2 must follow, asking 山.
        InOrder(output, "GComponent LearnSetup1", "Text_Zi1 \"日\"", "Text_Zi2 \"月\"", "Text_Zi6 \"石\"",
            "Text_PY \"rì\"", "Text_Ci \"日出\"", "Text_Ju \"太阳出来了。\"",
            "Text_PY \"yuè\"", "Text_Ci \"月牙儿\"", "GComponent LearnSetup2", "Text_Zi \"山\"");
    }

    [Fact]
    public void Step1PageButtonsTurnToTheNextAndTheLastCharacter()
    {
        string output = PlayerRun.Run(Learn + "click LearnSetup1/Btn_NextPage\ntree\nclick LearnSetup1/Btn_NextPage\ntree\nclick LearnSetup1/Btn_LastPage\ntree\n");
        // Pinyin yuè, shuǐ, then yuè again, so LastPage undoes the second NextPage.
        InOrder(output, "Text_PY \"yuè\"", "Text_PY \"shuǐ\"", "Text_PY \"yuè\"");
    }

    [Fact]
    public void Step2WrongPickIsMarkedAndTheRightPicksLeadToStep3()
    {
        // Com_Zi1 is the wrong pick. After a one-second wait the remaining clicks give the right
        // answers, and the end popup is confirmed.
        string output = PlayerRun.Run(Learn + "click LearnSetup1/Btn_Next\nclick LearnSetup2/Com_Zi1\ntree\nwait 1\n" +
            "click LearnSetup2/Com_Zi4\nclick LearnSetup2/Com_Zi2\nclick LearnSetup2/Com_Zi5\nclick LearnSetup2/Com_Zi5\n" +
            "click LearnSetup2/Com_Zi2\nclick LearnSetup2/Com_Zi2\ntree\nclick Popup2/Btn_Yes\ntree\n");
        // In the tree after the wrong pick, the tile holding 石 shows Img_Wrong. A later tile
        // holding 山 shows Img_Right.
        InOrder(output, "Text_Zi \"山\"", "Com_Zi1\n    GImage n0\n    GTextField Text_Zi \"石\"\n    GComponent Com_Movie\n      GImage Img_Wrong",
            "Com_Zi3\n    GImage n0\n    GTextField Text_Zi \"山\"\n    GComponent Com_Movie\n      GImage Img_Right",
            "content \"游戏通关\"", "GComponent LearnSetup3");
    }

    // Six of the twelve matching characters are shown; each pick shuffles them again, and the asked one is always among them.
    [Fact]
    public void Step2WithMoreThanSixMatchingCharactersAlwaysShowsTheAskedOne()
    {
        // Four rounds, each picking the first tile, waiting two seconds and taking a tree, with
        // the peichen data.
        string output = PlayerRun.Run(Learn + "click LearnSetup1/Btn_Next\n" + string.Concat(Enumerable.Repeat("click LearnSetup2/Com_Zi1\nwait 2\ntree\n", 4)), "--web", Peichen);
        // The first piece holds what came before any step-2 tree, so it is skipped, leaving one
        // piece per tree.
        string[] screens = output.Split("GComponent LearnSetup2\n").Skip(1).ToArray();
        Assert.Equal(4, screens.Length);
        foreach (string screen in screens)
            Assert.Contains("    GTextField Text_Zi \"" + Regex.Match(screen, "^  GTextField Text_Zi \"(.)\"").Groups[1].Value + "\"", screen);
    }

    [Fact]
    public void Step2LastGoesToStep1AndReturnGoesHomeWhichResumesStep2()
    {
        // Last goes from step 2 to step 1, Next returns, Return goes home, and the learn center is
        // opened again.
        string output = PlayerRun.Run(Learn + "click LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Last\ntree\n" +
            "click LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Return\ntree\nclick MainUI/List_Map/0/Btn_LearnCenter\ntree\n");
        InOrder(output, "GComponent LearnSetup1", "GComponent MainUI", "GComponent LearnSetup2");
        // Only the last of the three trees is step 2; the first was taken after Last.
        Assert.Equal(1, Count(output, "GComponent LearnSetup2"));
    }

    [Fact]
    public void Step3ReadsAlongWithPinyinThenTheStory()
    {
        // Trees are taken on opening step 3 and two seconds later. Then Btn_Zi2 is tapped, four
        // seconds pass, and Next leads to the story.
        string output = PlayerRun.Run(Learn + "click LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Next\ntree\nwait 2\ntree\n" +
            "click LearnSetup3/List_Com/Btn_Zi2\nwait 4\nclick LearnSetup3/Btn_Next\ntree\n");
        Assert.DoesNotContain("PinYinToucjPlay", PlayerRun.Log); // a tapped character's pinyin parts play by their own keys
        // The Image under Btn_Zi1 must come after Btn_Zi5, so it is matched in a later tree than
        // the one showing Btn_Zi0 with its Image.
        InOrder(output, "GComponent LearnSetup3", "Btn_Zi0\n      GTextField Text_Zi \"日\"\n      GTextField Text_Py \"rì\"\n      GImage Image",
            "Btn_Zi5\n      GTextField Text_Zi \"石\"\n      GTextField Text_Py \"shí\"",
            "Btn_Zi1\n      GTextField Text_Zi \"月\"\n      GTextField Text_Py \"yuè\"\n      GImage Image", "GComponent StoryLearnUI");
    }

    [Fact]
    public void StoryPagesWithTheThreeGamesBetweenThem()
    {
        // Lesson holds trees from each story page and from each game's wrong and right picks.
        string output = PlayerRun.Run(Lesson);
        // story page 1, then page 2 (with Last); Game0: a wrong pick, then a right one
        InOrder(output, "GComponent StoryLearnUI", "Btn_Return \"返回\"\n  GButton Btn_Next", "Btn_Last \"上一页\"",
            "GComponent LearnGame\n  GComponent Movie_Fail1\n  GTextField Text_Num \"1/6\"\n  GTextField Text_py \"huǒ\"",
            "GComponent LearnGame\n  GComponent Movie_Success1\n  GTextField Text_Num \"1/6\"",
            // story page 4, then Game1 (pick the pinyin)
            "GComponent StoryLearnUI", "GComponent Movie_Fail1\n  GTextField Text_Num \"1/6\"\n  GTextField Text_py \"山\"",
            "GComponent Movie_Success1", "Text_Zi3 \"shān\"",
            // story page 5, then Game2 (the blank of 火车)
            "GComponent StoryLearnUI", "GTextField Text_Tip2 \"车\"\n  GImage Image_1", "GComponent Movie_Fail1",
            "GComponent Movie_Success1", "Text_Zi3 \"火\"");
    }

    [Fact]
    public void ReturnOnAStoryPageAfterAGameGoesHomeAndTheLessonResumesThere()
    {
        string output = PlayerRun.Run(Game0Done + "click StoryLearnUI/Btn_Return\ntree\nclick MainUI/List_Map/0/Btn_LearnCenter\ntree\n");
        // Searching after the last game tree, home must come first and then the story, not step 1.
        InOrder(output.Substring(output.LastIndexOf("GComponent LearnGame")), "GComponent MainUI", "GComponent StoryLearnUI");
    }

    [Fact]
    public void ResultReportsTheLessonAndLeadsToTheCheckIn()
    {
        // One tree on the result screen, one after its check-in button.
        string output = PlayerRun.Run(Lesson + "tree\nclick LearnResult/Btn_DaKa\ntree\n");
        // The request body is matched in two parts, so the TeachTime value between them is not
        // pinned. The screen must then show the same 85 for both rates.
        InOrder(output, "POST https://api.sample.example/api/Home/FinishWords {\"ZuId\":2,\"TeachTime\":", "\"RightRate\":85,\"Power\":85}",
            "GComponent LearnResult", "Text_RightRate \"认字正确率：85%\"", "Text_Power \"组词正确率：85%\"",
            "GComponent LearnResult", "GComponent DaKa\n  GButton Btn_DaKa");
    }

    [Fact]
    public void CheckInPunchesSharesAndBringsTheMedal()
    {
        // OnApplicationPause is sent after the share. Then one tree is taken at once and one three
        // seconds later.
        string output = PlayerRun.Run(Lesson + "click LearnResult/Btn_DaKa\nclick DaKa/Btn_DaKa\nsend GlobalData OnApplicationPause\ntree\nwait 3\ntree\n");
        // The order checked is the punch request, the share call with the lesson title, the
        // success popup, the medal request, then the result with the medal pop-up over it.
        InOrder(output, "POST https://api.sample.example/api/Home/PunchClock {\"ZuId\":2}",
            "MainActivity.OnWeiXinShareClick 1 https://wx.ixmenix.com/PunchClock/10001/2/", "第2课《日月山水》",
            "content \"打卡成功！\"", "POST https://api.sample.example/api/Home/MyJiangZhang",
            "GComponent LearnResult", "GComponent AchieveOpen", "Text_Introduce \"完成第一课的学习，获得“识字新星”勋章！\"");
        // Once the success text has shown, no later tree still holds the check-in screen.
        Assert.DoesNotContain("GComponent DaKa", output.Substring(output.LastIndexOf("打卡成功")));
    }

    [Fact]
    public void TodaysTaskDoneOpensTodaysGroupToPlayAStepAgain()
    {
        // With todaydone data the learn center opens DayTaskLearnDoneUI. Step 2 is opened from it
        // and returned from, and its own Return then goes home.
        string output = PlayerRun.Run(Learn + "tree\nclick DayTaskLearnDoneUI/Btn_LearnSetup2\ntree\nclick LearnSetup2/Btn_Return\ntree\n" +
            "click DayTaskLearnDoneUI/Btn_Return\ntree\n", "--web", TodayDone);
        InOrder(output, "GComponent DayTaskLearnDoneUI\n  GTextField Text_Group \"第2组\"\n  GList List_Zi\n    GComponent Zi\n      GTextField Text_Zi \"日\"",
            "Text_Zi \"石\"", "GComponent LearnSetup2", "GComponent DayTaskLearnDoneUI", "GComponent MainUI");
        // One tree on opening and one after coming back from step 2.
        Assert.Equal(2, Count(output, "GComponent DayTaskLearnDoneUI"));
    }

    [Fact]
    public void AllLearnedListsTheGroupsAndALearnedOneRestartsItsLesson()
    {
        // "add" puts ZiLearnDoneUI up directly after login. List3 is tapped, then List2.
        string output = PlayerRun.Run(Login + "add ZiLearnDoneUI\nwait 1\nclick ZiLearnDoneUI/List_Com/List3\ntree\n" +
            "click ZiLearnDoneUI/List_Com/List2\ntree\n", "--web", TodayDone);
        // The tree taken after tapping List3 comes before any GetZuWordInfo, so that tap sends
        // none.
        int before = output.IndexOf("GetZuWordInfo");
        InOrder(output.Substring(0, before), "GComponent ZiLearnDoneUI", "Text_Zi \"一\"", "Text_Group \"第1组\"",
            "Text_Zi \"石\"", "Text_Group \"第2组\"", "Text_Zi \"Null\"", "Text_Group \"第3组\"");
        // Tapping List2 requests group 2 and opens its story, leaving the list screen.
        InOrder(output.Substring(before), "GetZuWordInfo {\"ZuId\":2}", "GComponent StoryLearnUI");
        Assert.DoesNotContain("GComponent ZiLearnDoneUI", output.Substring(before));
    }

    [Fact]
    public void TvStoryFetchesTheLessonsOwnPagesAllFiveByItsPlaceInTheGroup()
    {
        // TV: the agreement, the QR login (qrlogin answers), the medal pop-up closed, 学习中心
        string home = "wait 3\nkey Return\nkey DownArrow\nkey Return\nkey UpArrow\nkey Return\nwait 3\nkey Return\nkey Return\nwait 3\n";
        // lesson 6, the first of the second group, today's task done: 听故事
        string output = PlayerRun.Run(home + "key DownArrow\nkey RightArrow\nkey RightArrow\nkey RightArrow\nkey Return\nwait 2\ntree\n",
            "--tv", "--web", System.IO.Path.Combine(PlayerRun.Root, "tests/data/lesson6/map.txt"));
        // The first page's texture 2_1_1 comes from lesson 6 being the first of group 2.
        Assert.Contains("GComponent StoryLearnUI\n  GList List_Story\n    GComponent StoryPage\n      MyGLoader Loader_Story texture 2_1_1\n", output);
        // its opening and page sounds by its place in the group too, fetched by the lesson's preloader and by the story's own list
        Assert.Equal(3, PlayerRun.Log.Split("下载文件:https://lib.sample.example/gushi/mp3/2_1begin.mp3").Length);
        // Three pieces means the file was named twice, once by each of the two fetchers named
        // above.
        Assert.Equal(3, PlayerRun.Log.Split("下载文件:https://lib.sample.example/gushi/mp3/2_1_1.mp3").Length);
        // lesson 2: steps 1-3 by keys, the story's pages 1-3, Game0 by its right picks (1 4 2 4 2 3 from the left), then the story's page 4
        string along = string.Concat(System.Linq.Enumerable.Repeat("key RightArrow\n", 6)) + "key Return\nwait 2\n";
        // For each digit p, the script presses RightArrow p−1 times and then Return. For example,
        // '4' gives three presses and '1' none, so each pick starts at the leftmost tile.
        string picks = string.Concat(System.Linq.Enumerable.Select("142423", p => string.Concat(System.Linq.Enumerable.Repeat("key RightArrow\n", p - '1')) + "key Return\nwait 1\n"));
        // The final Return leaves Game0 for story page 4, whose loader must carry texture 1_2_4.
        output = PlayerRun.Run(home + "key DownArrow\nkey DownArrow\nkey Return\nwait 2\n" + along + along + "wait 12\n" + picks + "key Return\ntree\n",
            "--tv", "--web", System.IO.Path.Combine(PlayerRun.Root, "tests/data/qrlogin/map.txt"));
        Assert.Contains("GComponent StoryLearnUI\n  GList List_Story\n    GComponent StoryPage\n      MyGLoader Loader_Story texture 1_2_4\n", output);
    }
}
