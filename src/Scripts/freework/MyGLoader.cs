/*
 * A GLoader that fetches its texture from a URL with UnityWebRequest and keeps the downloaded
 * textures in a static cache keyed by URL, shared by all instances. AddUrl uses a cached texture
 * at once, or starts a download coroutine hosted on GlobalData.Instance. The coroutine drops its
 * result if the loader has been given a different URL meanwhile. A download made with isClear set
 * is displayed but not added to the cache.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.Networking;

public class MyGLoader : GLoader
{
    private UnityWebRequest unityWebRequest;
    private string url;

    private NTexture tempTexture;
    /// <summary>
    /// Shared by every MyGLoader; no code here removes entries, so a URL downloaded once is served
    /// from memory afterwards.
    /// </summary>
    public static Dictionary<string, NTexture> DownLoadTex = new Dictionary<string, NTexture>();
    bool isRun = false;

    /// <summary>
    /// Running total in kilobytes, using integer division for each download, so 1500 bytes adds 1.
    /// </summary>
    public static float DownLoadFileSize = 0;

    protected override void LoadExternal()
    {
        base.LoadExternal();
    }

    protected override void FreeExternal( NTexture texture)
    {
        base.FreeExternal(texture);
    }

    public void AddUrl(string url,bool isClear = false)
    {
        // A repeat call for the URL already being downloaded is ignored.
        if (isRun && this.url == url)
        {
            return;
        }
        this.url = url;
        if (!DownLoadTex.ContainsKey(url))
        {
            try
            {
                unityWebRequest = UnityWebRequestTexture.GetTexture(url);
                // GLoader is not a MonoBehaviour, so the coroutine is hosted by
                // GlobalData.Instance.
                GlobalData.Instance.StartCoroutine(DownFileFinish(unityWebRequest, url, isClear));
            }
            catch
            {
                Debug.LogWarning("路径错误");
            }
        }
        else
        {
            DownLoadTex.TryGetValue(url, out tempTexture);
            this.texture = tempTexture;
        }
    }

    IEnumerator DownFileFinish(UnityWebRequest unityWebRequest, string url, bool isClear = false)
    {
        isRun = true;

        unityWebRequest.timeout = 30;
        yield return unityWebRequest.SendWebRequest();
        isRun = false;
        if (url != this.url)
        {//下载期间已换了地址（如翻页后复用的条目），旧图不再显示
            unityWebRequest.Dispose();
            yield break;
        }
        if (unityWebRequest.isNetworkError)
        {

            unityWebRequest.Dispose();
        }
        else
        {
            // Counted only for successful requests that still match the current URL.
            DownLoadFileSize += unityWebRequest.downloadedBytes / 1024;
            try
            {
                this.texture = new NTexture(DownloadHandlerTexture.GetContent(unityWebRequest));

                unityWebRequest.Dispose();

                if (isClear)
                {//外部管理
                    yield break;
                }
                // Two loaders can download the same URL at once; without this check the second Add
                // would throw on the duplicate key.
                if (!DownLoadTex.ContainsKey(url))
                {
                    DownLoadTex.Add(url, this.texture);
                }
            }
            catch
            {
                Debug.Log("图片路径错误");
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
