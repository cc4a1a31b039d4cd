/// <summary>
/// 下载的文件类型
/// </summary>
public enum LoadFileType
{
	AssetBundles,
	String,
	Images,
	Audio
}
