/*
 * Abstract base for one download that holds the source URL and save path; subclasses supply
 * progress, lengths, completion and cleanup.
 */
using System;

/// <summary>
/// 下载项基类
/// </summary>
public abstract class DownloadItem
{
	//下载地址
	protected string m_srcUrl;

	//保存路径
	protected string m_saveFilePath;

	//是否正在下载
	protected bool m_isStartDownload;

	public bool isStartDownload
	{
		get { return m_isStartDownload; }
	}

	public DownloadItem(string url, string path)
	{
		m_srcUrl = url;
		m_saveFilePath = path;
	}

	public DownloadItem(string url)
	{
		m_srcUrl = url;
	}

	public DownloadItem()
	{
	}

	/// <summary>
	/// 开始下载，要保存文件时先建好目录
	/// </summary>
	public virtual void StartDownload(Action callback = null, bool isCreateFile = true)
	{
		// The base only prepares the directory; callback is left to overrides.
		if (isCreateFile)
		{
			FileTool.CreateDirectory(m_saveFilePath);
		}
	}

	//下载进度 0-1
	public abstract float GetProcess();

	//已下载的字节数
	public abstract long GetCurrentLength();

	//文件总长度
	public abstract long GetLength();

	//下载完成
	public abstract void DownLoaded();

	//清理
	public abstract void Clear();
}
