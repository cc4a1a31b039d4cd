/// <summary>
/// 学习结果页面
/// </summary>
public class LearnResult : FGUI
{
    /// <summary>
    /// 播放成就弹窗
    /// </summary>
    public void PlayAchIeveMent()
    {
    }
}
