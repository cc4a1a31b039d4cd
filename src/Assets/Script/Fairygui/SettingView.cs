/// <summary>
/// 设置页面
/// </summary>
public class SettingView : FGUI
{
    /// <summary>
    /// 刷新显示的用户数据
    /// </summary>
    public void SetData()
    {
    }
}
