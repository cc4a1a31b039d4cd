using LitJson;

/// <summary>
/// 唐诗录音页面
/// </summary>
public class LuYin : FGUI
{
    public JsonData jd;//唐诗数据

    /// <summary>
    /// 获得录音权限后开始录音
    /// </summary>
    public void StartRecord()
    {
    }
}
