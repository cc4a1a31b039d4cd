/// <summary>
/// 弹窗类型
/// </summary>
public enum PopType
{
    POPTYPE_RIGTH_CLOSE,    //只有关闭按钮
    POPTYPE_CONFIRM_CANCEL, //确定和取消
    POPTYPE_CONFIRM         //只有确定按钮
}
