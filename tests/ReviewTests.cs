// Issue 9: the character library, skip characters, the review map and test, ranking, history and wrong characters.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ReviewTests
{
    /// <summary>
    /// Waits out the splash, agrees to the agreement, logs in by phone, then closes the achievement
    /// popup on the home screen.
    /// </summary>
    const string Login = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\n" +
        "click LoginView/LoginPanel/Btn_Login\nwait 3\nclick MainUI/AchieveOpen/Btn_Close\n";
    const string Review = Login + "click MainUI/List_Map/0/Btn_Review\nwait 2\n";
    const string Unit1 = Review + "click ReserveUI/List_Com/0/ZP0\nwait 2\n";
    const string Api = "POST https://api.sample.example/api/";

    /// <summary>
    /// The part is escaped, so it is matched literally; matches do not overlap.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    [Fact]
    public void CharacterLibraryListsTheGroupsWithPoemAndAuthor()
    {
        string output = PlayerRun.Run(Login + "click MainUI/Btn_ZiKu\nwait 2\ntree\n");
        // If the screen never appears, IndexOf gives -1 and Substring throws, which fails the test
        // here.
        string ziku = output.Substring(output.IndexOf("GComponent ZiKu"));
        // The count is exact, so one more or one fewer WordList request fails.
        Assert.Equal(2, Count(output, Api + "Home/WordList"));
        Assert.Contains("GComponent Zi1\n      GList List_Zi\n        GComponent Zi\n          GTextField Text_Zi \"一\" #FF0000", ziku); // learned: red
        Assert.Contains("Text_Zi \"日\"\n", ziku); // not yet: black
        Assert.Contains("Text_Group \"第2组\"\n      GTextField Text_ShiName \"静夜思\"\n      GTextField Text_ZuoZhe \"李白\"", ziku);
        Assert.Contains("GButton Btn_TiaoZi", ziku);
    }

    [Fact]
    public void SkipCharactersToggleOnlyCharactersNotYetLearnedThenReturnRefreshesTheLibrary()
    {
        string output = PlayerRun.Run(Login + "click MainUI/Btn_ZiKu\nwait 2\nclick ZiKu/Btn_TiaoZi\nwait 2\ntree\n" +
            "click TiaoZiSetting/List_LineZi/0/List_Zi/0\nclick TiaoZiSetting/List_LineZi/1/List_Zi/2\nwait 2\nclick TiaoZiSetting/Btn_Return\nwait 2\ntree\n");
        string setting = output.Substring(output.IndexOf("GComponent TiaoZiSetting"));
        // The first group's list starts at Id7 and holds no Id1, so only characters not yet
        // learned are offered.
        Assert.Contains("Text_Group \"第1组\"\n    GComponent ZiGroup\n      GList List_Zi\n        GComponent Id7", setting);
        Assert.DoesNotContain("Id1\n", setting);
        // Two taps are made, but exactly one UpdateTiaoZi request is expected, for WordId 9.
        Assert.Equal(1, Count(output, Api + "Home/UpdateTiaoZi"));
        Assert.Contains(Api + "Home/UpdateTiaoZi {\"WordId\":9}", output);
        // A separate run starts as a new app, so the blue comes from this single tap.
        Assert.Contains("Text_Zi \"水\" #0000FF", PlayerRun.Run(Login + "click MainUI/Btn_ZiKu\nwait 2\nclick ZiKu/Btn_TiaoZi\nwait 2\n" +
            "click TiaoZiSetting/List_LineZi/1/List_Zi/2\nwait 2\ntree\n")); // skipped: blue
        // Everything after the last toggle, which is after Btn_Return.
        string back = output.Substring(output.LastIndexOf("UpdateTiaoZi"));
        Assert.Contains(Api + "Home/WordList", back);
        // From the first dump after the return on, the setting screen is gone.
        Assert.DoesNotContain("TiaoZiSetting", back.Substring(back.IndexOf("GComponent")));
        Assert.Contains("GComponent ZiKu", back);
    }

    [Fact]
    public void ReviewMapShowsTheUnitsWithLastTestAndOnlyTheFirstUnlocked()
    {
        string output = PlayerRun.Run(Review + "tree\n");
        Assert.Contains(Api + "Review/GetUnitList", output);
        Assert.Contains("Text_AddTime \"2024-03-05\"\n      GTextField Text_Time \"95.5秒\"\n      GImage Img_Pass\n      MyGLoader ZP0\n      GButton Grade1", output);
        Assert.Contains("Text_Time \"没有数据\"\n      GImage Mask\n      MyGLoader ZP1\n      GButton Grade2", output);
        // 30 units with 29 masks: every unit but the first is locked.
        Assert.Equal(29, Count(output, "GImage Mask"));
        Assert.Contains("Text_Group \"第30单元\"", output);
        Assert.DoesNotContain("Btn_ZhiNengFX", output);
    }

    // The characters in the order the test speaks them: as the unit's page first lists them.
    static string[] SpokenOrder()
    {
        string output = PlayerRun.Run(Unit1 + "tree\n");
        // Each match is "id_character", such as "9_水"; \w also matches Chinese characters.
        return Regex.Matches(output, @"GComponent Zi_(\d+_\w)").Select(m => m.Groups[1].Value).ToArray();
    }

    static string Taps(string[] zi) { return string.Concat(zi.Select(z => "click ReserveStartUI/List_Zi/Zi_" + z + "\n")); }

    [Fact]
    public void ReviewTestMarksAWrongTapThenUploadsTheTimeAndTheWrongCharacter()
    {
        string[] order = SpokenOrder();
        Assert.Equal(18, order.Length);
        // order[1] is tapped while order[0] is spoken, so it counts as one mistake; then all 18
        // are tapped in order.
        string output = PlayerRun.Run(Unit1 + "click ReserveStartUI/Btn_Test\nclick ReserveStartUI/List_Zi/Zi_" + order[1] + "\ntree\nwait 6\n" +
            Taps(order) + "wait 2\ntree\nclick ReserveStartUI/Com_Result2/Btn_Again\ntree\nclick ReserveStartUI/Btn_Return\ntree\n");
        // "9_水".Split('_')[1] gives "水".
        string wrong = order[0].Split('_')[1];
        Assert.Contains("Zi_" + order[1] + "\n      GTextField Text_Zi \"" + order[1].Split('_')[1] + "\"\n      GComponent Com_Wrong", output);
        Assert.Contains("Zi_" + order[0] + "\n      GTextField Text_Zi \"" + wrong + "\"\n      GComponent Com_Right", output);
        // One mistake in 18 gives Score 97, and the upload names the spoken character, not the one
        // tapped.
        Assert.Matches(Regex.Escape(Api) + @"Review/CompleteReview \{""Id"":1,""YTime"":2\d\.\d+,""Score"":97,""CuoZi"":""" + wrong + @""",""CuoZiId"":""" + order[0].Split('_')[0] + @"""\}", output);
        // screens[2] is expected to hold the result dump and screens[3] the dumps from 再来一次 on.
        string[] screens = output.Split("GComponent ReserveStartUI");
        Assert.Matches("Com_Result2\n    GTextField Text_Time \"00分2\\d秒\"\n    GList List_CuoZi\n      GComponent CuoZi\n        GTextField Text_Zi \"" + wrong + "\"\n    GButton", screens[2]);
        Assert.DoesNotContain("Com_Result2", screens[3]);
        Assert.Contains("Text_Time \"0秒\"", screens[3]);
        Assert.Contains("GComponent ReserveUI\n  GList List_Com\n    GComponent Unit", screens[3]);
    }

    // 再来一次 speaks the characters in a new order; the seeded Random gives the same one on every run.
    static readonly string[] Again = { "4_人", "16_禾", "15_木", "13_田", "17_竹", "10_火", "9_水", "3_三", "14_土", "18_米", "1_一", "11_山", "5_口", "8_月", "12_石", "2_二", "7_日", "6_手" };

    [Fact]
    public void ReviewTestWithoutMistakesShowsTheCleanResultAndExitRefreshesTheMap()
    {
        // SpokenOrder comes from a separate run, so this relies on the seeded order being the same
        // each run; the second round uses Again.
        string output = PlayerRun.Run(Unit1 + "click ReserveStartUI/Btn_Test\n" + Taps(SpokenOrder()) + "wait 2\ntree\nclick ReserveStartUI/Com_Result1/Btn_Again\n" +
            Taps(Again) + "wait 2\nclick ReserveStartUI/Com_Result1/Btn_Exit\nwait 2\ntree\n");
        // One CompleteReview per round.
        Assert.Equal(2, Count(output, Api + "Review/CompleteReview"));
        Assert.Matches(Regex.Escape(Api) + @"Review/CompleteReview \{""Id"":1,""YTime"":\d+\.\d+,""Score"":100,""CuoZi"":"""",""CuoZiId"":""""\}", output);
        Assert.Matches("Com_Result1\n    GTextField Text_Time \"00分\\d\\d秒\"", output);
        // Once when the map opens and once when Exit refreshes it.
        Assert.Equal(2, Count(output, Api + "Review/GetUnitList"));
        Assert.Contains("GComponent ReserveUI\n  GList List_Com", output.Substring(output.LastIndexOf("CompleteReview")));
    }

    [Fact]
    public void RankingOpensFromTheTestAndHistoryFromTheUnitsGrade()
    {
        string output = PlayerRun.Run(Unit1 + "click ReserveStartUI/Btn_PaiHang\nwait 2\ntree\nclick PaiHangBang/Btn_Return\n" +
            "click ReserveStartUI/Btn_Return\nclick ReserveUI/List_Com/0/Grade1\nwait 2\ntree\nclick MyHistoryGrade/Btn_Return\ntree\n");
        Assert.Contains(Api + "Review/GetRankingList {\"Id\":1}", output);
        Assert.Contains("Text_Level \"1\"\n      GTextField Text_Name \"小红\"", output);
        Assert.Contains("Text_Level \"3\"\n      GTextField Text_Name \"小明\"", output);
        Assert.Contains(Api + "Review/GetMyHistory {\"Id\":1}", output);
        Assert.Contains("GComponent MyHistoryGrade\n  GTextField Text_Tip \"第1单元\"", output);
        Assert.Contains("Text_Level \"2\"\n      GTextField Text_AddTime \"2024-03-05 18:10\"\n      GTextField Text_Time \"95.5秒\"", output);
        Assert.Contains("Text_Address \"北京市北京市\"", output);
        // Everything from the history screen's content on, which includes the dump after its
        // return.
        string back = output.Substring(output.IndexOf("Text_Address"));
        Assert.Contains("GComponent ReserveUI", back);
        Assert.DoesNotContain("MyHistoryGrade", back);
    }

    // A wrong character's review lesson: steps 1-3 skipped, then the three games, each picked right at once.
    [Fact]
    public void WrongCharacterStartsItsReviewLessonWhichClearsItAndComesBack()
    {
        string output = PlayerRun.Run(Review + "click ReserveUI/Btn_WrongZi\nwait 2\ntree\nclick WrongZiClearUI/List_WrongZi/0/List_Zi/1\nwait 2\ntree\n" +
            "click LearnSetup1/Btn_Next\nclick LearnSetup2/Btn_Next\nclick LearnSetup3/Btn_Next\nwait 1\ntree\nclick LearnGame/Btn_Zi2\nwait 1\nclick Popup2/Btn_Yes\nwait 2\n" +
            "click LearnGame/Btn_Zi9\nclick LearnGame/Btn_Zi9\nwait 1\nclick Popup2/Btn_Yes\nwait 2\nclick LearnGame/Btn_Zi1\nwait 1\nclick Popup2/Btn_Yes\ntree\nwait 3\ntree\n");
        // Splits the output into the wrong-character list, the lesson, and the list after coming
        // back.
        int lesson = output.IndexOf("GComponent LearnSetup1"), back = output.LastIndexOf("GComponent WrongZiClearUI");
        string list = output.Substring(0, lesson);
        Assert.Contains("Text_Tip \"共有3个错字需要消除\"", list);
        Assert.Contains("GComponent Zi0_9\n          GTextField Text_Zi \"水\"\n          GTextField Text_AddTime1 \"2024-03-05\"\n          GTextField Text_AddTime2 \"18:11:30\"", list);
        // The group's 消除 button names its character ids joined by '|'.
        Assert.Contains("GButton Zi0_7|9 \"消除\"", list);
        Assert.Contains("Text_Group \"2\"\n      GList List_Zi\n        GComponent Zi1_11", list);
        string learn = output.Substring(lesson, back - lesson);
        Assert.Contains("Text_Zi1 \"水\"", learn);
        Assert.Contains("Text_Ci \"喝水\"", learn);
        Assert.Contains("Text_Num \"1/1\"\n  GTextField Text_py \"shuǐ\"", learn);
        // The lesson for 水 removes only its own id.
        Assert.Contains(Api + "Review/RemoveCuoZi {\"CuoZiId\":\"9\"}", learn);
        Assert.Contains("content \"小朋友，恭喜你完成了错字复习！\"", learn);
        Assert.DoesNotContain("GComponent WrongZiClearUI", learn);
        // Once when the list opens and once when the lesson returns to it.
        Assert.Equal(2, Count(output, Api + "Review/GetMyCuoZi"));
        Assert.DoesNotContain("LearnGame", output.Substring(back));
        Assert.Contains("Text_Tip \"共有3个错字需要消除\"", output.Substring(back));
    }

    // Nothing in the code calls SZPublicLoader.WrongGame0Add/WrongGame0Load: they are sent to the GlobalData object,
    // once a group's 消除 on the wrong-characters screen has chosen its characters (日, 水).
    [Fact]
    public void WrongCharacterGamesClearTheChosenCharactersOnTheServer()
    {
        string output = PlayerRun.Run(Review + "click ReserveUI/Btn_WrongZi\nwait 2\nclick WrongZiClearUI/List_WrongZi/0/Zi0_7|9\nwait 2\n" +
            "send GlobalData WrongGame0Add\nsend GlobalData WrongGame0Load\nwait 2\ntree\nclick Game/Btn_Zi2\nwait 1\nclick Game/Btn_Zi3\nwait 4\ntree\n" +
            "click Game/Btn_Zi4_7\nclick Game/Btn_Zi4_7\nwait 1\nclick Game/Btn_Zi1_9\nclick Game/Btn_Zi1_9\nwait 1\ntree\n");
        // Four pieces means exactly three Game dumps.
        string[] screens = output.Split("GComponent Game\n");
        Assert.Contains("GTextField Text_PinYin \"rì\"", screens[1]);
        Assert.Contains("GTextField Text_Zi2 \"日\"", screens[1]);
        Assert.Contains("GTextField Text_Zi \"日\"\n  GButton Btn_Exit \"退出\"\n  GButton Btn_Zi1_8", screens[2]);
        Assert.Contains("GTextField Text_Zi4 \"rì\"", screens[2]);
        // Both chosen characters are removed in one request.
        Assert.Contains(Api + "Review/RemoveCuoZi {\"CuoZiId\":\"7|9\"}", output);
        Assert.Contains("content \"小朋友，恭喜你完成了错字复习！\"", screens[3]);
        Assert.Equal(2, Count(output, Api + "Review/GetMyCuoZi"));
        Assert.Equal(4, screens.Length);
    }
}
