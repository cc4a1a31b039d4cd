/// <summary>
/// 今日任务完成页面
/// </summary>
public class DayTaskLearnDoneUI : FGUI
{
}
