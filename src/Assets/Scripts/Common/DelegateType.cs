/// <summary>
/// 委托类型
/// </summary>
public enum DelegateType
{
    test
}

public delegate void OnTestDelegate();
