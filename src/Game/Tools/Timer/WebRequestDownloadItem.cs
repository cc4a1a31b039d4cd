/*
 * Downloads and caches remote resources for a queued batch, running three stages in order on
 * coroutines hosted by GlobalData.Instance. Callers fill per-request parallel lists through the
 * AddList overloads, then call StartDownAssetBundle. Form posts go out one at a time, then raw
 * posts go out together, then file downloads are queued. Each stage counts finished requests and
 * starts the next stage when its count reaches its list size. Results land in static dictionaries
 * shared by every instance, keyed by resource name. AllLoadDone resets the batch and fires the
 * callback and OnLoadDownEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequestDownloadItem : DownloadItem
{
	public delegate void OnLoadDonwDele();

	/// <summary>
	/// The four static caches outlive any single instance, so a key loaded by one batch is reused
	/// by later batches until AllClear replaces them.
	/// </summary>
	public static Dictionary<string, AudioClip> DownLoadAudio = new Dictionary<string, AudioClip>();

	public static Dictionary<string, Texture> DownLoadTex = new Dictionary<string, Texture>();

	public static Dictionary<string, AssetBundle> DownLoadAss = new Dictionary<string, AssetBundle>();

	public static Dictionary<string, string> DownLoadStr = new Dictionary<string, string>();

	public Dictionary<string, UnityWebRequest> DownLoadDic = new Dictionary<string, UnityWebRequest>();

	/// <summary>
	/// Requests from DownFileFinish that are still in flight; GetProcess reads progress from the
	/// first entry.
	/// </summary>
	public List<UnityWebRequest> unityWebRequests = new List<UnityWebRequest>();

	/// <summary>
	/// loadList, resNameList and fileTypeList are parallel: index i of each describes the same
	/// download.
	/// </summary>
	private List<string> loadList = new List<string>();

	private List<string> resNameList = new List<string>();

	private List<LoadFileType> fileTypeList = new List<LoadFileType>();

	/// <summary>
	/// FromList, wwwFromList and FromNameList are parallel per form post, just as PostList,
	/// PostData, postTypes and PostNameList are per raw post.
	/// </summary>
	private List<string> FromList = new List<string>();

	private List<string> PostList = new List<string>();

	private List<string> FromNameList = new List<string>();

	private List<string> PostNameList = new List<string>();

	private List<WWWForm> wwwFromList = new List<WWWForm>();

	private List<string> PostData = new List<string>();

	private List<PostType> postTypes = new List<PostType>();

	public UnityWebRequest m_webRequest;

	public UnityWebRequest m_isLoadwebRequest;

	private bool isRuning;

	/// <summary>
	/// fromnum indexes the current form post; postnum and loadCount count finished posts and
	/// downloads, and reaching a list's Count ends that stage.
	/// </summary>
	private int fromnum;

	private int postnum;

	public bool IsShowPro = true;

	private int loadCount;

	private LoaderProgress loaderProgress;

	private Texture texture;

	private AudioClip audioClip;

	private AssetBundle assetBundle;

	private string str;

	/// <summary>
	/// Running total in whole kilobytes of everything DownFileFinish has received; Clear divides it
	/// by 1024 to compare against megabytes.
	/// </summary>
	public static float DownLoadFileSize = 0f;

	/// <summary>
	/// Static switch that turns on progress display for a batch even when IsShowPro is false;
	/// AllLoadDone resets it.
	/// </summary>
	public static bool ISSHOWPRO = false;

	public event OnLoadDonwDele OnLoadDownEvent;

	public WebRequestDownloadItem(string url, string path)
		: base(url, path)
	{
		// Each constructor subscribes EventNull so AllLoadDone can raise OnLoadDownEvent without a
		// null check.
		this.OnLoadDownEvent += EventNull;
	}

	public WebRequestDownloadItem(string url)
		: base(url)
	{
		this.OnLoadDownEvent += EventNull;
	}

	public WebRequestDownloadItem()
	{
		this.OnLoadDownEvent += EventNull;
	}

	public bool GetIsRuning()
	{
		return isRuning;
	}

	/// <summary>
	/// Replaces every queue and zeroes the counters, so the next batch starts from index 0;
	/// AllLoadDone calls this after every batch.
	/// </summary>
	public void Init()
	{
		fromnum = 0;
		postnum = 0;
		loadCount = 0;
		loadList = new List<string>();
		resNameList = new List<string>();
		fileTypeList = new List<LoadFileType>();
		FromList = new List<string>();
		PostList = new List<string>();
		FromNameList = new List<string>();
		PostNameList = new List<string>();
		wwwFromList = new List<WWWForm>();
		PostData = new List<string>();
		postTypes = new List<PostType>();
	}

	/// <summary>
	/// Queues a plain download; with no resname the URL itself becomes the cache key.
	/// </summary>
	public void AddList(LoadFileType fileType, string url, string resname = "")
	{
		loadList.Add(url);
		if (string.IsNullOrEmpty(resname))
		{
			resNameList.Add(url);
		}
		else
		{
			resNameList.Add(resname);
		}
		fileTypeList.Add(fileType);
	}

	/// <summary>
	/// Queues a form post whose response text is stored in DownLoadStr under key, or under the URL
	/// when key is empty.
	/// </summary>
	public void AddList(LoadFileType fileType, string url, WWWForm www, string key = "")
	{
		FromList.Add(url);
		wwwFromList.Add(www);
		if (string.IsNullOrEmpty(key))
		{
			FromNameList.Add(url);
		}
		else
		{
			FromNameList.Add(key);
		}
	}

	/// <summary>
	/// Queues a raw post; postType picks a JSON body with signature headers or a plain
	/// UnityWebRequest.Post.
	/// </summary>
	public void AddList(LoadFileType fileType, string url, string postdata, PostType postType, string key = "")
	{
		PostList.Add(url);
		PostData.Add(postdata);
		postTypes.Add(postType);
		if (string.IsNullOrEmpty(key))
		{
			PostNameList.Add(url);
		}
		else
		{
			PostNameList.Add(key);
		}
	}

	/// <summary>
	/// Starts the whole pipeline; form posts run first and hand off to the later stages themselves.
	/// </summary>
	public void StartDownAssetBundle(Action callback = null, bool isShowPro = true, bool isCanClearLastList = true)
	{
		IsShowPro = isShowPro;
		GlobalData.Instance.StartCoroutine(GetformData(callback));
	}

	/// <summary>
	/// Single-file path using the base class URL: with isCreateFile the bytes are written to
	/// m_saveFilePath, otherwise they are only fetched.
	/// </summary>
	public override void StartDownload(Action callback = null, bool isCreateFile = true)
	{
		IsShowPro = true;
		base.StartDownload(null, true);
		if (isCreateFile)
		{
			GlobalData.Instance.StartCoroutine(DownloadAndCreateFile(callback));
		}
		else
		{
			GlobalData.Instance.StartCoroutine(Download(callback));
		}
	}

	/// <summary>
	/// Reads the cached bundle; with isClearMemory the entry is dropped after reading, but the
	/// bundle already read is still returned.
	/// </summary>
	public AssetBundle GetAssetBundle(string resname, bool isClearMemory = false)
	{
		Debug.Log(resname);
		DownLoadAss.TryGetValue(resname, out assetBundle);
		AssetBundle result = assetBundle;
		if (isClearMemory)
		{
			RemoveAssetBundle(resname);
		}
		return result;
	}

	private void RemoveAssetBundle(string resname)
	{
		if (DownLoadAss.ContainsKey(resname))
		{
			DownLoadAss.TryGetValue(resname, out assetBundle);
			// Unload(false) frees the bundle itself while leaving objects already loaded from it
			// usable.
			assetBundle.Unload(false);
			DownLoadAss.Remove(resname);
		}
	}

	public string GetString(string resname, bool isClearMemory = false)
	{
		DownLoadStr.TryGetValue(resname, out str);
		string result = str;
		if (isClearMemory)
		{
			RemoveDownLoadStr(resname);
		}
		return result;
	}

	private void RemoveDownLoadStr(string resname)
	{
		if (DownLoadStr.ContainsKey(resname))
		{
			DownLoadStr.TryGetValue(resname, out str);
			str = null;
			DownLoadStr.Remove(resname);
		}
	}

	public Texture GetTextureData(string resname, bool isClearMemory = false)
	{
		DownLoadTex.TryGetValue(resname, out texture);
		Texture result = texture;
		if (isClearMemory)
		{
			RemoveTextureData(resname);
		}
		return result;
	}

	private void RemoveTextureData(string resname)
	{
		if (DownLoadTex.ContainsKey(resname))
		{
			DownLoadTex.TryGetValue(resname, out texture);
			texture = null;
			DownLoadTex.Remove(resname);
		}
	}

	public AudioClip GetAudio(string resname, bool isClearMemory = false)
	{
		DownLoadAudio.TryGetValue(resname, out audioClip);
		AudioClip result = audioClip;
		if (isClearMemory)
		{
			RemoveAudio(resname);
		}
		return result;
	}

	private void RemoveAudio(string resname)
	{
		if (DownLoadAudio.ContainsKey(resname))
		{
			DownLoadAudio.TryGetValue(resname, out audioClip);
			audioClip = null;
			DownLoadAudio.Remove(resname);
		}
	}

	/// <summary>
	/// Sends one form post per invocation, then starts a fresh coroutine for the next index, so the
	/// posts go out strictly one after another.
	/// </summary>
	private IEnumerator GetformData(Action callback = null)
	{
		if (IsShowPro || ISSHOWPRO)
		{
			loaderProgress = GlobalData.Instance.gameObject.GetComponent<LoaderProgress>();
			loaderProgress.m_item = this;
			loaderProgress.ShowProgress("正在下载文件...");
		}
		isRuning = true;
		// With no form posts queued, control moves directly to the raw post stage.
		if (FromNameList.Count == 0)
		{
			GlobalData.Instance.StartCoroutine(GetPostData(callback));
			yield break;
		}
		// A request already held in DownLoadDic under this key is reused, and nothing is sent for
		// it.
		if (DownLoadDic.ContainsKey(FromNameList[fromnum]))
		{
			DownLoadDic.TryGetValue(FromNameList[fromnum], out m_webRequest);
		}
		else
		{
			m_isStartDownload = true;
			if (loaderProgress != null)
			{
				loaderProgress.ShowProgress("正在接收数据...");
			}
			if (wwwFromList[fromnum] != null)
			{
				m_webRequest = UnityWebRequest.Post(FromList[fromnum], wwwFromList[fromnum]);
			}
			if (m_webRequest == null)
			{
				Debug.LogWarning("没有连接的对象");
			}
			m_webRequest.timeout = 30;
			yield return m_webRequest.SendWebRequest();
			m_isStartDownload = false;
			// A network error is only logged; the counter still advances, so one failed form does
			// not stall the chain.
			if (m_webRequest.isNetworkError)
			{
				Debug.Log("Download Error:" + m_webRequest.error);
			}
			else
			{
				// The indexer overwrites any earlier text stored under the same key.
				DownLoadStr[FromNameList[fromnum]] = m_webRequest.downloadHandler.text;
			}
		}
		fromnum++;
		// After the last form, the form lists are cleared and fromnum returns to 0 before the raw
		// posts start.
		if (fromnum >= FromNameList.Count)
		{
			fromnum = 0;
			Debug.Log("表单全部发送完成");
			FromList.Clear();
			wwwFromList.Clear();
			FromNameList.Clear();
			GlobalData.Instance.StartCoroutine(GetPostData(callback));
		}
		else
		{
			GlobalData.Instance.StartCoroutine(GetformData(callback));
		}
	}

	/// <summary>
	/// Starts every raw post in the same frame without waiting; each PostDataFinsh adds to postnum,
	/// and whichever one reaches PostNameList.Count starts the download stage.
	/// </summary>
	private IEnumerator GetPostData(Action callback = null)
	{
		isRuning = true;
		if (PostNameList.Count == 0)
		{
			Debug.Log("没有需要Post的资源,直接加载AssetBundle");
			AssetBundleDownLoad(callback);
			yield break;
		}
		// Cached and empty-body entries are counted here at once, so the count still reaches the
		// total even when nothing is sent for them.
		for (int i = 0; i < PostNameList.Count; i++)
		{
			if (DownLoadDic.ContainsKey(PostNameList[i]))
			{
				DownLoadDic.TryGetValue(PostNameList[i], out m_webRequest);
				Debug.Log("已经有相同文件，不用再下载了");
				Debug.Log(PostNameList[i]);
				if (loaderProgress && (IsShowPro || ISSHOWPRO))
				{
					loaderProgress.ShowProgress("正在下载文件...");
				}
				if (m_webRequest != null)
				{
					postnum++;
					if (postnum >= PostNameList.Count)
					{
						postnum = 0;
						Debug.Log("全部Post完成");
						PostList.Clear();
						PostData.Clear();
						PostNameList.Clear();
						AssetBundleDownLoad(callback);
					}
				}
				continue;
			}
			m_isStartDownload = true;
			if (loaderProgress && (IsShowPro || ISSHOWPRO))
			{
				loaderProgress.ShowProgress("正在接收数据...");
			}
			if (string.IsNullOrEmpty(PostData[i]))
			{
				//没有数据的不发，但也要计数，否则全部Post完不成
				m_isStartDownload = false;
				postnum++;
				if (postnum >= PostNameList.Count)
				{
					postnum = 0;
					Debug.Log("全部Post完成");
					PostList.Clear();
					PostData.Clear();
					PostNameList.Clear();
					AssetBundleDownLoad(callback);
				}
				continue;
			}
			if (postTypes[i] == PostType.Json)
			{
				m_webRequest = new UnityWebRequest(PostList[i], "POST");
				if (!string.IsNullOrEmpty(GlobalData.Uid))
				{
					long num = ConvertDateTimeToInt(DateTime.Now);
					// Any two-character body is replaced by "{}", and the signature is then
					// computed over that replacement.
					if (PostData[i].Length == 2)
					{
						PostData[i] = "{}";
					}
					Debug.Log(PostData[i]);
					// The signature is the MD5 of Uid, timestamp, Token and body joined in that
					// order; for example Uid "7", timestamp 1000, Token "t" and body "{}" hash the
					// string "71000t{}".
					string str = GlobalData.Uid + num + GlobalData.Token + PostData[i];
					Debug.Log("Uid:" + GlobalData.Uid);
					Debug.Log("Timestamp:" + num);
					Debug.Log("Signature:" + BuildMd5(str));
					m_webRequest.SetRequestHeader("Uid", GlobalData.Uid);
					m_webRequest.SetRequestHeader("Timestamp", num.ToString());
					m_webRequest.SetRequestHeader("Signature", BuildMd5(str));
				}
				byte[] bytes = Encoding.UTF8.GetBytes(PostData[i]);
				m_webRequest.uploadHandler = new UploadHandlerRaw(bytes);
				m_webRequest.SetRequestHeader("Content-Type", "application/json");
				m_webRequest.downloadHandler = new DownloadHandlerBuffer();
			}
			else
			{
				m_webRequest = UnityWebRequest.Post(PostList[i], PostData[i]);
			}
			Debug.Log(PostNameList[i]);
			GlobalData.Instance.StartCoroutine(PostDataFinsh(m_webRequest, i, callback));
		}
	}

	/// <summary>
	/// Returns milliseconds since the Unix epoch taken in local time: ticks are 100 ns, so a
	/// difference of 25,000,000 ticks divided by 10000 gives 2500.
	/// </summary>
	private static long ConvertDateTimeToInt(DateTime time)
	{
		DateTime dateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
		return (time.Ticks - dateTime.Ticks) / 10000;
	}

	/// <summary>
	/// Uses index to reach PostNameList; that list is cleared only after the last post is counted,
	/// so the index stays valid while any post is outstanding.
	/// </summary>
	private IEnumerator PostDataFinsh(UnityWebRequest unityWebRequest, int index, Action callback = null, bool isShowPro = true)
	{
		isRuning = true;
		unityWebRequest.timeout = 30;
		m_isStartDownload = true;
		yield return unityWebRequest.SendWebRequest();
		m_isStartDownload = false;
		if (unityWebRequest.isNetworkError)
		{
			GlobalData.popTip.Show("连接服务器失败", PopType.POPTYPE_RIGTH_CLOSE);
		}
		else
		{
			Debug.Log("PostNameList[len]" + PostNameList[index] + "  text:" + unityWebRequest.downloadHandler.text);
			try
			{
				// The parse checks only that the body is JSON; the text is stored in the following
				// lines whether or not it parses.
				JsonMapper.ToObject(unityWebRequest.downloadHandler.text);
			}
			catch
			{
				//回的不是Json（如服务器错误页），同连接失败
				GlobalData.popTip.Show("连接服务器失败", PopType.POPTYPE_RIGTH_CLOSE);
			}
			DownLoadStr[PostNameList[index]] = unityWebRequest.downloadHandler.text;
		}
		postnum++;
		if (postnum >= PostNameList.Count)
		{
			postnum = 0;
			Debug.Log("全部Post完成");
			PostList.Clear();
			PostData.Clear();
			PostNameList.Clear();
			AssetBundleDownLoad(callback);
		}
	}

	/// <summary>
	/// Holds each download until m_isStartDownload is clear, then sets it while its own request is
	/// sending, so downloads started together are sent one after another.
	/// </summary>
	private IEnumerator DownFileFinish(UnityWebRequest unityWebRequest, int index, Action callback = null)
	{
		isRuning = true;
		yield return new WaitUntil(() => !m_isStartDownload);
		unityWebRequest.timeout = 30;
		m_isStartDownload = true;
		// The request is added to the list before sending so GetProcess can report its progress.
		unityWebRequests.Add(unityWebRequest);
		yield return unityWebRequest.SendWebRequest();
		// Integer division gives whole kilobytes: 3,500 bytes adds 3.
		DownLoadFileSize += unityWebRequest.downloadedBytes / 1024uL;
		m_isStartDownload = false;
		if (unityWebRequest.isNetworkError)
		{
			//下载失败的文件不存，但也要计数，否则全部下载完不成
			unityWebRequests.Remove(unityWebRequest);
			unityWebRequest.Dispose();
			loadCount++;
			if (loadCount >= resNameList.Count)
			{
				AllLoadDone(callback);
			}
			yield break;
		}
		try
		{
			switch (fileTypeList[index])
			{
			case LoadFileType.AssetBundles:
				// When the key is already cached, the first stored result is kept and this
				// response is thrown away.
				if (!DownLoadAss.ContainsKey(resNameList[index]))
				{
					assetBundle = DownloadHandlerAssetBundle.GetContent(unityWebRequest);
					DownLoadAss.Add(resNameList[index], assetBundle);
				}
				break;
			case LoadFileType.String:
				if (!DownLoadStr.ContainsKey(resNameList[index]))
				{
					str = unityWebRequest.downloadHandler.text;
					DownLoadStr.Add(resNameList[index], str);
				}
				break;
			case LoadFileType.Images:
				if (!DownLoadTex.ContainsKey(resNameList[index]))
				{
					texture = DownloadHandlerTexture.GetContent(unityWebRequest);
					DownLoadTex.Add(resNameList[index], texture);
				}
				break;
			case LoadFileType.Audio:
				if (!DownLoadAudio.ContainsKey(resNameList[index]))
				{
					audioClip = DownloadHandlerAudioClip.GetContent(unityWebRequest);
					DownLoadAudio.Add(resNameList[index], audioClip);
				}
				break;
			}
			// Counting happens only after the request has been removed from the list; the catch
			// block relies on this.
			unityWebRequests.Remove(unityWebRequest);
			unityWebRequest.Dispose();
			loadCount++;
			if (loaderProgress != null && (IsShowPro || ISSHOWPRO))
			{
				loaderProgress.ShowProgressTwo(loadCount, resNameList.Count);
			}
			if (loadCount >= resNameList.Count)
			{
				Debug.Log("Done");
				AllLoadDone(callback);
			}
		}
		catch
		{
			Debug.Log("下载数量超过数组上限，以后再解决！");
			//取内容出错时请求还没移出（已计数的都已移出）：照样计数，否则全部下载完不成
			if (unityWebRequests.Remove(unityWebRequest))
			{
				unityWebRequest.Dispose();
				loadCount++;
				if (loadCount >= resNameList.Count)
				{
					AllLoadDone(callback);
				}
			}
		}
	}

	/// <summary>
	/// Starts the download stage: entries already cached are counted at once, and every other entry
	/// gets its own DownFileFinish coroutine.
	/// </summary>
	private void AssetBundleDownLoad(Action callback = null)
	{
		// An empty download queue finishes the batch immediately.
		if (resNameList.Count == 0)
		{
			AllLoadDone(callback);
			Debug.Log("没有登录assestBundle下载资源,直接返回加载完成方法");
			return;
		}
		Debug.Log("loadCount:" + loadCount);
		Debug.Log("resNameList" + resNameList.Count);
		for (int i = 0; i < resNameList.Count; i++)
		{
			Debug.Log("下载文件:" + loadList[i]);
			switch (fileTypeList[i])
			{
			case LoadFileType.AssetBundles:
				if (loaderProgress && (IsShowPro || ISSHOWPRO))
				{
					loaderProgress.ShowProgress("正在下载文件....");
				}
				if (DownLoadAss == null)
				{
					DownLoadAss = new Dictionary<string, AssetBundle>();
				}
				// A key whose cached bundle is null is removed and downloaded again rather than
				// counted.
				if (DownLoadAss.ContainsKey(resNameList[i]))
				{
					DownLoadAss.TryGetValue(resNameList[i], out assetBundle);
					if (assetBundle != null)
					{
						loadCount++;
						if (loadCount < resNameList.Count)
						{
							break;
						}
						AllLoadDone(callback);
						break;
					}
					DownLoadAss.Remove(resNameList[i]);
					Debug.Log("assetbundle丢失，需要重新下载");
					m_webRequest = UnityWebRequestAssetBundle.GetAssetBundle(loadList[i]);
					GlobalData.Instance.StartCoroutine(DownFileFinish(m_webRequest, i, callback));
				}
				else
				{
					m_webRequest = UnityWebRequestAssetBundle.GetAssetBundle(loadList[i]);
					GlobalData.Instance.StartCoroutine(DownFileFinish(m_webRequest, i, callback));
				}
				break;
			case LoadFileType.String:
				if (loaderProgress && (IsShowPro || ISSHOWPRO))
				{
					loaderProgress.ShowProgress("正在下载文件....");
				}
				if (DownLoadStr == null)
				{
					DownLoadStr = new Dictionary<string, string>();
				}
				if (DownLoadStr.ContainsKey(resNameList[i]))
				{
					loadCount++;
					if (loadCount < resNameList.Count)
					{
						break;
					}
					AllLoadDone(callback);
				}
				else
				{
					m_webRequest = UnityWebRequest.Get(loadList[i]);
					GlobalData.Instance.StartCoroutine(DownFileFinish(m_webRequest, i, callback));
				}
				break;
			case LoadFileType.Images:
				if (loaderProgress && (IsShowPro || ISSHOWPRO))
				{
					loaderProgress.ShowProgress("正在下载图片....");
				}
				if (DownLoadTex == null)
				{
					DownLoadTex = new Dictionary<string, Texture>();
				}
				if (DownLoadTex.ContainsKey(resNameList[i]))
				{
					loadCount++;
					if (loadCount < resNameList.Count)
					{
						break;
					}
					AllLoadDone(callback);
				}
				else
				{
					m_webRequest = UnityWebRequestTexture.GetTexture(loadList[i]);
					GlobalData.Instance.StartCoroutine(DownFileFinish(m_webRequest, i, callback));
				}
				break;
			case LoadFileType.Audio:
				if (loaderProgress && (IsShowPro || ISSHOWPRO))
				{
					loaderProgress.ShowProgress("正在下载音频....");
				}
				if (DownLoadAudio == null)
				{
					DownLoadAudio = new Dictionary<string, AudioClip>();
				}
				if (DownLoadAudio.ContainsKey(resNameList[i]))
				{
					loadCount++;
					if (loadCount >= resNameList.Count)
					{
						AllLoadDone(callback);
					}
				}
				else
				{
					// Every audio entry is decoded as MPEG, whatever the URL points to.
					m_webRequest = UnityWebRequestMultimedia.GetAudioClip(loadList[i], AudioType.MPEG);
					GlobalData.Instance.StartCoroutine(DownFileFinish(m_webRequest, i, callback));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns the MD5 digest as 32 lowercase hex characters with no separators.
	/// </summary>
	public static string BuildMd5(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		byte[] value = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);
		return BitConverter.ToString(value).Replace("-", "").ToLower();
	}

	/// <summary>
	/// Hides the progress only when IsShowPro is set, clears both display flags and the queues, and
	/// only then runs the callback followed by OnLoadDownEvent.
	/// </summary>
	private void AllLoadDone(Action callback)
	{
		Debug.Log("全部下载完成");
		unityWebRequests = null;
		unityWebRequests = new List<UnityWebRequest>();
		Init();
		if (IsShowPro && loaderProgress != null)
		{
			loaderProgress.Hide();
		}
		isRuning = false;
		ISSHOWPRO = false;
		IsShowPro = false;
		if (callback != null)
		{
			callback();
		}
		this.OnLoadDownEvent();
	}

	/// <summary>
	/// The callback runs whether or not the request failed; the file is written only on success.
	/// </summary>
	private IEnumerator DownloadAndCreateFile(Action callback = null)
	{
		m_webRequest = UnityWebRequest.Get(m_srcUrl);
		m_isStartDownload = true;
		if (m_webRequest == null)
		{
			Debug.LogWarning("没有连接的对象");
		}
		m_webRequest.timeout = 30;
		yield return m_webRequest.SendWebRequest();
		m_isStartDownload = false;
		if (m_webRequest.isNetworkError)
		{
			GlobalData.popTip.Show("连接服务器失败", PopType.POPTYPE_RIGTH_CLOSE);
		}
		else
		{
			byte[] data = m_webRequest.downloadHandler.data;
			FileTool.CreatFile(m_saveFilePath, data);
		}
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// The progress panel is attached before sending and hidden when the request ends, and the
	/// callback runs on success and on failure.
	/// </summary>
	private IEnumerator Download(Action callback = null)
	{
		m_webRequest = UnityWebRequest.Get(m_srcUrl);
		if (loaderProgress == null)
		{
			loaderProgress = GlobalData.Instance.gameObject.GetComponent<LoaderProgress>();
		}
		loaderProgress.m_item = this;
		m_isStartDownload = true;
		m_webRequest.timeout = 30;
		yield return m_webRequest.SendWebRequest();
		m_isStartDownload = false;
		loaderProgress.Hide();
		if (m_webRequest.isNetworkError)
		{
			GlobalData.popTip.Show("网络错误，请检查网络", PopType.POPTYPE_RIGTH_CLOSE);
		}
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Sets the static flag, so progress also shows for a batch started with isShowPro false.
	/// </summary>
	public void ShowProgress()
	{
		ISSHOWPRO = true;
		if (loaderProgress == null)
		{
			loaderProgress = GlobalData.Instance.gameObject.GetComponent<LoaderProgress>();
		}
		loaderProgress.m_item = this;
		loaderProgress.ShowProgress("正在下载文件...");
	}

	/// <summary>
	/// Returns the first in-flight request's progress, 0 when none is running, and 1 when reading
	/// it throws.
	/// </summary>
	public override float GetProcess()
	{
		float result;
		if (unityWebRequests.Count > 0)
		{
			try
			{
				result = unityWebRequests[0].downloadProgress;
			}
			catch
			{
				result = 1f;
			}
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// Reports the byte count of whichever request was last assigned to m_webRequest.
	/// </summary>
	public override long GetCurrentLength()
	{
		if (m_webRequest != null)
		{
			return (long)m_webRequest.downloadedBytes;
		}
		return 0L;
	}

	public override long GetLength()
	{
		return 0L;
	}

	public override void DownLoaded()
	{
	}

	public void EventNull()
	{
	}

	public void Stop()
	{
	}

	/// <summary>
	/// Drops this instance's request map, then empties every shared cache on TV builds or once the
	/// running total reaches 30 MB, i.e. 30720 KB divided by 1024.
	/// </summary>
	public override void Clear()
	{
		if (DownLoadDic != null)
		{
			DownLoadDic.Clear();
		}
		DownLoadDic = null;
		Debug.Log(DownLoadFileSize / 1024f + "MB");
		if (GlobalData.ISTV)
		{
			AllClear(true);
		}
		else if (DownLoadFileSize / 1024f >= 30f)
		{
			AllClear(true);
		}
		Debug.Log("Unity保留的总内存：" + UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong() / 1024 / 1024 + "Mb");
		Debug.Log(" -Unity分配的内存：" + UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() / 1024 / 1024 + "Mb");
		Debug.Log(" -保留但未分配：" + UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemoryLong() / 1024 / 1024 + "Mb");
	}

	/// <summary>
	/// Unloads every cached bundle, replaces the four caches and resets the size counter.
	/// </summary>
	public static void AllClear(bool ispublicload = true)
	{
		Debug.Log("缓存资源过多,清空缓存资源");
		foreach (AssetBundle ab in DownLoadAss.Values)
		{
			if (ab != null)
			{
				ab.Unload(false);
			}
		}
		DownLoadAudio = null;
		DownLoadAudio = new Dictionary<string, AudioClip>();
		DownLoadTex = null;
		DownLoadTex = new Dictionary<string, Texture>();
		DownLoadAss = null;
		DownLoadAss = new Dictionary<string, AssetBundle>();
		DownLoadStr = null;
		DownLoadStr = new Dictionary<string, string>();
		DownLoadFileSize = 0f;
		// Stops every coroutine on GlobalData.Instance, including any downloads or posts still
		// running for any instance of this class.
		GlobalData.Instance.StopAllCoroutines();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		if (GlobalData.ZiAllLearnDone)
		{
			return;
		}
		if (!ispublicload)
		{
			return;
		}
		// Reloading the learning setups is skipped without a MainUI component, when ispublicload
		// is false, or when ZiAllLearnDone is set.
		if (GlobalData.Instance.GetComponent<MainUI>() == null)
		{
			return;
		}
		SZPublicLoader component = GlobalData.Instance.gameObject.GetComponent<SZPublicLoader>();
		if (!GlobalData.IsTodayTaskDone && !GlobalData.ISTV && !GlobalData.IsTodayTaskDone)
		{
			component.LearnSetup1Load(null);
			if (!GlobalData.ISWEB)
			{
				component.LearnSetup2Load(null);
				component.LearnSetup3Load(null);
			}
		}
	}
}
