// Issue 14: the TV version (--tv): focus frames moved by the remote's arrows and Enter, the TVKey keyboard, QR login.
using Xunit;

public class TvTests
{
    // Enter on the agreement's focused 同意, then Down to the agree toggle, Enter, Up to 手机号登录.
    const string Agree = "wait 3\nkey Return\nkey DownArrow\nkey Return\nkey UpArrow\n";

    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    [Fact]
    public void ArrowsMoveTheFocusOnTheLoginScreenAndEnterPressesIt()
    {
        string output = PlayerRun.Run(Agree + "tree\nkey RightArrow\nkey Return\ntree\n", "--tv");
        int forget = output.IndexOf("GComponent ForgetWordPanel");
        Assert.True(forget > 0);
        Assert.Contains("GImage Img_Agree", output);
        Assert.Equal(1, Count(output.Substring(0, forget), "GComponent TVKaung"));
    }

    [Fact]
    public void EnterOnAnInputOpensTVKeyWhoseKeysWriteTheTextBack()
    {
        string keys = "key Return\nkey Return\nkey Return\nkey RightArrow\nkey RightArrow\nkey Return\n" +
            "click TVKey/Num_8\nclick TVKey/Btn_Caps\nclick TVKey/Btn_A\nclick TVKey/Btn_Delete\n" + string.Concat(System.Linq.Enumerable.Repeat("click TVKey/Num_0\n", 8));
        string output = PlayerRun.Run(Agree + "key RightArrow\n" + keys + "tree\nclick TVKey/Btn_Confirm\nkey RightArrow\nkey Return\ntree\n" +
            "key Escape\ntree\nkey RightArrow\nkey Return\ntree\n", "--tv");
        Assert.Contains("GTextField Input_Key \"13800000000\"", output);
        Assert.Contains("GButton Btn_A \"a\" [selected]", output);
        Assert.Contains("GTextInput Ipnut_BuildPhone \"13800000000\"", output);
        Assert.Contains("POST https://api.sample.example/api/Account/GetUnLoginSmsCode {\"Tel\":\"13800000000\"", output);
        int quit = output.IndexOf("content \"是否要退出\"");
        Assert.True(quit > 0);
        Assert.DoesNotContain("是否要退出", output.Substring(output.LastIndexOf("GComponent LoginView")));
    }
}
