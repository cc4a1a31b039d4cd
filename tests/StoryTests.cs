// Issue 12: the stories (list, chapters, playing a chapter, the picture book, the Flash story, the video).
using Xunit;

/// <summary>
/// Each test starts from Home, which logs in, closes AchieveOpen and waits, then opens a story
/// screen by clicks or by add.
/// </summary>
public class StoryTests
{
    const string Home = "wait 3\nclick XieYi1/Btn_Again\nclick LoginView/Com_XieYi/Btn_Agree\nclick LoginView/Btn_Login2\n" +
        "type LoginView/LoginPanel/Text_InputLogin 13800000000\ntype LoginView/LoginPanel/Text_InputPass 123456\n" +
        "click LoginView/LoginPanel/Btn_Login\nwait 3\nclick MainUI/AchieveOpen/Btn_Close\nwait 2\n";
    /// <summary>
    /// Opens the first story of the first map entry, with waits for the lists to load.
    /// </summary>
    const string Story = Home + "click MainUI/List_Map/0/Btn_ChildStory\nwait 2\nclick StoryListUI/List_Story/0\nwait 2\n";
    /// <summary>
    /// The popup line printed when a story ends.
    /// </summary>
    const string Over = "content \"故事播放完了！\"";

    /// <summary>
    /// Output from the last occurrence of mark; with none, LastIndexOf gives -1 and Substring
    /// throws, so the test fails with an exception.
    /// </summary>
    static string After(string output, string mark) { return output.Substring(output.LastIndexOf(mark)); }

    [Fact]
    public void ListShowsTheStoriesLockedByProgress()
    {
        // List_Story/1 is clicked while the list is shown, yet no StoryUI opens; Btn_Return goes
        // back to MainUI.
        string output = PlayerRun.Run(Home + "click MainUI/List_Map/0/Btn_ChildStory\nclick StoryListUI/List_Story/1\ntree\nclick StoryListUI/Btn_Return\ntree\n");
        Assert.Contains("POST https://api.sample.example/api/Story/GetStoryList {}", output);
        // Story0 has its progress tip and texture and no mask.
        Assert.Contains("GComponent Story0\n      GTextField Text_StoryName \"1、小猫钓鱼\"\n      GTextField Text_Tip \"识字第1组进度时候打开\"\n" +
            "      GComponent Loader_Com\n        MyGLoader Loader_Story texture 1\n    GComponent Story1", output);
        // The third story carries Text_Mask and Mask, and the MainUI right after shows it is the
        // last item of that tree.
        Assert.Contains("\"3、司马光砸缸\"\n      GTextField Text_Tip \"识字第11组进度时候打开\"\n      GComponent Loader_Com\n        MyGLoader Loader_Story texture 3\n" +
            "      GTextField Text_Mask \"未解锁\"\n      GImage Mask\nGComponent MainUI", output);
        Assert.DoesNotContain("StoryUI", output);
        Assert.DoesNotContain("StoryListUI", After(output, "GComponent MainUI"));
    }

    [Fact]
    public void StoryShowsItsChaptersOpenByProgress()
    {
        // Btn_Play and the third chapter open no StoryPlayUI.
        string output = PlayerRun.Run(Story + "click StoryUI/Btn_Play\nclick StoryUI/List_Story/2\ntree\nclick StoryUI/Btn_Return\ntree\n");
        Assert.Contains("GComponent StoryUI\n  GButton Btn_Return \"返回\"\n  GButton Btn_Play \"播放\"\n  GTextField Text_MyWork \"小猫钓鱼\"", output);
        // Chapter 2 has no Group_Mask, while chapter 3 has one.
        Assert.Contains("\"2、蜻蜓飞来了\"\n      GComponent Loader_Com\n        MyGLoader Loader_Story texture 1_2\n    GComponent Story1_3\n" +
            "      GTextField Text_StoryName \"3、蝴蝶飞来了\"\n      GComponent Loader_Com\n        MyGLoader Loader_Story texture 1_3\n      GGroup Group_Mask", output);
        // Chapter 5 is the last item, followed by the type and tip fields, and then StoryListUI
        // starts the next tree.
        Assert.Contains("\"5、钓到大鱼\"\n      GComponent Loader_Com\n        MyGLoader Loader_Story texture 1_5\n      GGroup Group_Mask\n" +
            "  GTextField Text_Type \"童话故事\"\n  GTextField Text_Tip \"做事要一心一意。\"\nGComponent StoryListUI", output);
        Assert.DoesNotContain("StoryPlayUI", output);
        Assert.DoesNotContain("StoryUI", After(output, "GComponent StoryListUI"));
    }

    [Fact]
    public void ChapterTurnsItsPagesThenSaysTheStoryIsOver()
    {
        // Trees are taken on opening chapter 1, after 6 and after 14 seconds; then Btn_No, a
        // second opening, Btn_Listen, Btn_Return and a last tree.
        string output = PlayerRun.Run(Story + "click StoryUI/List_Story/0\ntree\nwait 6\ntree\nwait 8\ntree\nclick Popup/Btn_No\n" +
            "click StoryUI/List_Story/0\nclick StoryPlayUI/Btn_Listen\nclick StoryPlayUI/Btn_Return\ntree\n");
        // Range(1, 5) builds the five pages, textures 1_1_1 to 1_1_5.
        Assert.Contains("GComponent StoryPlayUI\n  GList List_Story\n" + string.Concat(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(1, 5), i => "    GComponent Page\n      MyGLoader Loader_Story texture 1_1_" + i + "\n")) +
            "  GButton Btn_Listen \"听\"\n  GButton Btn_Return \"返回\"\n", output);
        // Split gives one piece more than there are matches, so StoryPlayUI is printed three times
        // and the over popup once.
        Assert.Equal(4, output.Split("GComponent StoryPlayUI").Length);
        Assert.Equal(2, output.Split(Over).Length);
        // The popup comes after the last StoryPlayUI heading.
        Assert.True(output.IndexOf(Over) > output.LastIndexOf("GComponent StoryPlayUI"));
        Assert.Contains("GComponent StoryUI", After(output, Over));
        // A separate run: one swipe on the pages moves List_Story to page 2.
        Assert.Contains("GList List_Story page 2", PlayerRun.Run(Story + "click StoryUI/List_Story/0\nswipe StoryPlayUI/List_Story\ntree\n"));
        Assert.DoesNotContain("StoryPlayUI", After(output, Over));
    }

    [Fact]
    public void PictureBookTurnsItsPagesOnStoryCanvasThenGivesTheScreenBack()
    {
        // The book is opened with add, watched for 20 seconds until the over popup, closed with
        // Btn_No, then opened again and left through Btn_Listen and Btn_Return.
        string output = PlayerRun.Run(Home + "add StoryBookUI\ntree\nwait 20\ntree\nclick Popup/Btn_No\ntree\n" +
            "add StoryBookUI\nclick StoryCanvas/Book_Ver_T/Btn_Listen\nclick StoryCanvas/Book_Ver_T/Btn_Return\ntree\n");
        // The first tree shows the right page turning, under TurningMask_R.
        Assert.Contains("StoryCanvas\n  Book_Ver_T\n    Btn_Listen\n    Btn_Return\n    NextPage\n    RFront\n    PageRoot_R\n      TurningMask_R", output);
        // The over popup and timetext end a tree whose StoryCanvas shows the front page, and the
        // next tree starts with MainUI.
        Assert.Contains(Over + "\n  GTextField timetext\nStoryCanvas\n  Book_Ver_T\n    Btn_Listen\n    Btn_Return\n    NextPage\n    RFront\n" +
            "    PageRoot_R\n      FrontMask_R\n        FrontPage_R\nGComponent MainUI", output);
        // MainUI heads exactly two trees.
        Assert.Equal(3, output.Split("GComponent MainUI").Length);
        Assert.DoesNotContain("StoryCanvas", After(output, "GComponent MainUI"));
    }

    [Fact]
    public void FlashStoryPlaysItsFivePartsThenGivesTheScreenBack()
    {
        // wait 5 is enough to play all five parts.
        string output = PlayerRun.Run(Home + "add StoryListenUI\ntree\nwait 5\ntree\n");
        // The first tree ends with StoryListenUI holding only Btn_Next, and the second begins with
        // MainUI.
        Assert.Contains("GComponent StoryListenUI\n  GButton Btn_Next \"下一段\"\nGComponent MainUI", output);
        Assert.DoesNotContain("StoryListenUI", After(output, "GComponent MainUI"));
        // Six pieces mean five downloads of the part files.
        Assert.Equal(6, PlayerRun.Log.Split("下载文件:https://lib.sample.example/StreamingAssets/Android/Movie/Story/_").Length); // each part once
    }

    [Fact]
    public void VideoHidesTheScreenShowsItsControlsOnATapAndPauses()
    {
        // Trees on opening, after a tap on bg, and after Btn_Play and wait 2.
        string output = PlayerRun.Run(Home + "add VideoPlayerUI\ntree\nclick VideoPlayer/bg\ntree\nclick VideoPlayer/Btn_Play\nwait 2\ntree\n");
        // The first tree has only bg; the tap adds Btn_Play, the time at 2 of 5 seconds and the
        // slider.
        Assert.Contains("GComponent VideoPlayer\n  GGraph bg\nGComponent VideoPlayer\n  GGraph bg\n  GButton Btn_Play \"播放\"\n" +
            "  GTextField Text_Time \"00:00:02 / 00:00:05\"\n  GSlider Slider\n", output);
        // The output ends with the final tree, Btn_Play selected and the time at 4 seconds.
        Assert.EndsWith("GButton Btn_Play \"播放\" [selected]\n  GTextField Text_Time \"00:00:04 / 00:00:05\"\n  GSlider Slider\n", output);
        // MainUI appears in no tree.
        Assert.DoesNotContain("MainUI", output);
    }
}
