/// <summary>
/// 唐诗录音页面：与乐园录音同一个录音页面（加载 tangshi/mp3/{zuid}，上传朗读作品）
/// </summary>
public class LuYin : LeYuanLuYin
{
    protected override int FirstLine { get { return 2; } }
}
