/// <summary>
/// Post数据的格式
/// </summary>
public enum PostType
{
	Json
}
