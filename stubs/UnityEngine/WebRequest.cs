// Stand-in for the Unity engine's UnityEngine.Networking (UnityWebRequest and its handlers) and WWWForm.
// No network: answers come from files. Engine.WebMapFile holds lines "URL-PREFIX FOLDER" (folders relative to
// Engine.Root); the longest matching prefix wins and the rest of the URL, without its query, is the path in that
// folder. A file:// URL or a plain path reads that file. A missing file is a connection error. A POST prints one
// line "POST url body" to stdout. A request is done as soon as it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Form fields, requests and download handlers that answer from local files and return already
    /// done, so a coroutine yielding the operation goes on at once; timeouts, headers and several
    /// arguments Unity uses have no effect here.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<byte[]> contents = new List<byte[]>();
        readonly List<string> types = new List<string>();
        readonly string boundary = Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { Add(fieldName, value, null, null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            Add(fieldName, fileName ?? "file.dat", contents, mimeType ?? "application/octet-stream");
        }

        void Add(string name, string value, byte[] bytes, string type)
        {
            fields.Add(new KeyValuePair<string, string>(name, value)); contents.Add(bytes); types.Add(type);
        }

        // The encoded body: url-encoded fields, or multipart/form-data once there is binary data.
        public byte[] data
        {
            get
            {
                if (contents.All(c => c == null))
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
                var ms = new MemoryStream();
                for (int i = 0; i < fields.Count; i++)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i].Key + "\"";
                    head += contents[i] == null ? "\r\n\r\n" : "; filename=\"" + fields[i].Value + "\"\r\nContent-Type: " + types[i] + "\r\n\r\n";
                    byte[] body = contents[i] ?? Encoding.UTF8.GetBytes(fields[i].Value ?? "");
                    ms.Write(Encoding.UTF8.GetBytes(head)); ms.Write(body); ms.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                ms.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// WWW has no members in this stub, unlike Unity's, which carries url, text, bytes, error and
    /// more.
    /// </summary>
    public class WWW
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class WebMap
    {
        // The local file a URL reads, or null when no map line matches.
        internal static string Resolve(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url.Substring(7);
            if (!url.Contains("://")) return url;
            int cut = url.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) url = url.Substring(0, cut);
            string map = Engine.WebMapFile ?? Path.Combine(Engine.Root, "stubs/web/map.txt");
            string best = null, folder = null;
            foreach (var raw in File.ReadAllLines(map))
            {
                string line = raw.Trim();
                int sp = line.IndexOfAny(new[] { ' ', '\t' });
                if (line.StartsWith("#") || sp < 0) continue;
                string prefix = line.Substring(0, sp);
                if (url.StartsWith(prefix) && (best == null || prefix.Length > best.Length)) { best = prefix; folder = line.Substring(sp).Trim(); }
            }
            if (best == null) return null;
            return Path.Combine(Engine.Root, folder, Uri.UnescapeDataString(url.Substring(best.Length)));
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        internal string formBody;
        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// The timeout is stored but never applied, unlike Unity, which aborts a request that runs
        /// past it.
        /// </summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public ulong downloadedBytes { get; private set; }
        /// <summary>
        /// This is only 0 before sending and 1 after, unlike Unity, which reports partial progress
        /// while downloading.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST") { uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")), downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            string body = string.Join("&", formData.fields.Select(f => f.Key + "=" + f.Value));
            return new UnityWebRequest(uri, "POST") { formBody = body, uploadHandler = new UploadHandlerRaw(formData.data), downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>
        /// The header is kept but goes nowhere, unlike Unity, which sends it with the request.
        /// </summary>
        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (method == "POST")
            {
                string body = formBody ?? (uploadHandler?.data == null ? "" : Encoding.UTF8.GetString(uploadHandler.data));
                Console.WriteLine("POST " + url + " " + body.Replace("\r", " ").Replace("\n", " "));
            }
            string path = url == null ? null : WebMap.Resolve(url);
            if (path != null && File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                downloadedBytes = (ulong)bytes.Length;
                responseCode = url.Contains("://") && !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? 200 : 0;
                result = Result.Success;
                downloadHandler?.Receive(bytes, url);
            }
            else
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                Debug.Log("UnityWebRequest: no answer for " + url + (path == null ? " (no web map line)" : " (no file " + path + ")"));
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true };
        }

        /// <summary>
        /// Dispose does nothing here, unlike Unity, which releases the request and its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal string url;
        public byte[] data { get; private set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
        internal void Receive(byte[] bytes, string from) { data = bytes; url = from; }
        // The last part of the URL's path.
        internal string FileName { get { string u = url.Split('?', '#')[0]; return u.Substring(u.LastIndexOfAny(new[] { '/', '\\' }) + 1); } }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public Texture2D texture { get { return tex ?? (tex = data == null ? null : Texture2D.FromBytes(data, Path.GetFileNameWithoutExtension(FileName))); } }
        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip clip;
        /// <summary>
        /// url and audioType are ignored, unlike Unity, which uses the type to decode the clip.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        public AudioClip audioClip { get { return clip ?? (clip = data == null ? null : AudioClip.FromBytes(data, Path.GetFileNameWithoutExtension(FileName))); } }
        public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip; }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle ?? (bundle = data == null ? null : AssetBundle.FromBytes(data, FileName)); } }
        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() }; }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// crc is ignored, unlike Unity, which checks a non-zero crc against the downloaded bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc = 0)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle() };
        }
    }
}
