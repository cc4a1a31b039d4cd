// Stand-in for the Unity engine's assets: Texture, Texture2D, RenderTexture, Graphics.Blit, Shader, Material,
// Sprite, TextAsset, AssetBundle, Resources. Pictures are decoded with StbImageSharp and written with
// StbImageWriteSharp; pixels are kept bottom row first, as Unity keeps them. A bundle is a file; its text is what
// the FairyGUI replacement reads as a view.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        // The pixels, bottom row first (Graphics.Blit and ReadPixels copy them).
        internal virtual Color32[] Pixels() { return new Color32[width * height]; }
    }

    public class Texture2D : Texture
    {
        Color32[] pix;
        byte[] encoded;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat; name = "";
        }

        internal override Color32[] Pixels()
        {
            if (pix != null) return pix;
            pix = new Color32[width * height];
            if (encoded != null)
            {
                var img = StbImageSharp.ImageResult.FromMemory(encoded, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = ((height - 1 - y) * width + x) * 4;
                        pix[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                    }
                encoded = null;
            }
            return pix;
        }

        // Size from the PNG/JPG header; the pixels are decoded when first read.
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageInfo? info = null;
            try { if (data != null) info = StbImageSharp.ImageInfo.FromStream(new MemoryStream(data)); } catch (Exception) { }
            if (info == null) return false;
            width = info.Value.Width; height = info.Value.Height;
            encoded = data; pix = null;
            return true;
        }

        internal static Texture2D FromBytes(byte[] data, string name)
        {
            var t = new Texture2D(2, 2);
            t.LoadImage(data);
            t.name = name;
            return t;
        }

        Color32 At(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1);
            return Pixels()[y * width + x];
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels()[y * width + x] = color; }
        public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels(), Math.Min(colors.Length, width * height)); }
        /// <summary>
        /// Does nothing here, since reads already see every change; Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            fx -= x; fy -= y;
            Color a = Lerp(At(x, y), At(x + 1, y), fx), b = Lerp(At(x, y + 1), At(x + 1, y + 1), fx);
            return Lerp(a, b, fy);
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Copies a region of RenderTexture.active (the screen when null: blank) to (destX, destY); a region outside it is an error.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            if (source.x < 0 || source.y < 0 || source.x + source.width > (src != null ? src.width : Screen.width) || source.y + source.height > (src != null ? src.height : Screen.height))
                Debug.Log("Trying to read pixel out of bounds");
            var dst = Pixels();
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (dx >= width || dy >= height) continue;
                    bool inside = src != null && sx >= 0 && sy >= 0 && sx < src.width && sy < src.height;
                    dst[dy * width + dx] = inside ? src.Pixels()[sy * src.width + sx] : new Color32(0, 0, 0, 255);
                }
        }

        byte[] TopDownRgba()
        {
            var p = Pixels();
            var b = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = p[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    b[i] = c.r; b[i + 1] = c.g; b[i + 2] = c.b; b[i + 3] = c.a;
                }
            return b;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        Color32[] pix;
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; name = ""; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        internal override Color32[] Pixels() { return pix ?? (pix = new Color32[width * height]); }

        /// <summary>
        /// Always a new texture, and ReleaseTemporary keeps none; Unity reuses released temporaries
        /// of matching size and format.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        // Copies source into dest, scaled to dest's size (nearest pixel); no shading is done.
        public static void Blit(Texture source, RenderTexture dest, Material mat = null)
        {
            var s = source.Pixels();
            var d = dest.Pixels();
            if (source.width == 0 || source.height == 0) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    d[y * dest.width + x] = s[y * source.height / dest.height * source.width + x * source.width / dest.width];
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; Unity's Shader.Find gives null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        /// <summary>The bundle file's bytes; its text is the view the FairyGUI replacement reads.</summary>
        public byte[] bytes { get; internal set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        // As in Unity, a bundle can't be loaded while another of the same name is: null.
        internal static AssetBundle FromBytes(byte[] bytes, string name)
        {
            if (loaded.Exists(l => l.name == name))
            {
                Debug.Log("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var b = new AssetBundle { bytes = bytes, name = name };
            loaded.Add(b);
            return b;
        }

        // Named by its path under StreamingAssets/<platform>/, e.g. "fgui/mainui.unity3d"; null when missing.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.Log("Unable to open archive file: " + path); return null; }
            string full = Path.GetFullPath(path).Replace('\\', '/');
            string root = Path.GetFullPath(Application.streamingAssetsPath).Replace('\\', '/').TrimEnd('/') + "/";
            string name = Path.GetFileName(full);
            if (full.StartsWith(root))
            {
                string rel = full.Substring(root.Length);
                int slash = rel.IndexOf('/');
                name = slash < 0 ? rel : rel.Substring(slash + 1);
            }
            return FromBytes(File.ReadAllBytes(path), name);
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }

        /// <summary>
        /// The argument is ignored; Unity, given true, also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

        // A bundle holds no asset content beyond its text: a prefab asset is a plain GameObject named so, with the
        // components its text lists: <prefab name="N"><component type="FTRuntime.SwfClip, FTRuntime"/></prefab>.
        public T LoadAsset<T>(string name) where T : Object
        {
            // Any type but GameObject gives null here, unlike Unity, which returns a bundled asset
            // of that type.
            if (typeof(T) != typeof(GameObject)) return null;
            // A name the text doesn't list still gives a GameObject with no added components;
            // Unity gives null for a missing asset.
            GameObject g = GameObject.NewAsset(name);
            if (text.Contains("<prefab"))
                foreach (var p in System.Xml.Linq.XElement.Parse(text).Elements("prefab"))
                    if ((string)p.Attribute("name") == name)
                        foreach (var c in p.Elements("component")) g.AddComponent(Type.GetType((string)c.Attribute("type"), true));
            return g as T;
        }
    }

    public static class Resources
    {
        static readonly string[] audio = { ".wav", ".mp3" }, picture = { ".png", ".jpg", ".jpeg" }, text = { ".txt", ".json", ".xml", ".bytes" };

        // Reads Application.dataPath/Resources/<path>.<ext>; null when there is no such file.
        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            string[] exts = t == typeof(AudioClip) ? audio : t == typeof(TextAsset) ? text : picture;
            foreach (var ext in exts)
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                byte[] b = File.ReadAllBytes(file);
                string name = Path.GetFileName(path);
                if (t == typeof(AudioClip)) return AudioClip.FromBytes(b, name) as T;
                if (t == typeof(TextAsset)) return new TextAsset { bytes = b, name = name } as T;
                var tex = Texture2D.FromBytes(b, name);
                if (t == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) as T;
                if (t == typeof(RenderTexture))
                {
                    var rt = new RenderTexture(tex.width, tex.height, 0) { name = name };
                    Graphics.Blit(tex, rt);
                    return rt as T;
                }
                return tex as T;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
