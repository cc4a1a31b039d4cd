// Stand-in for the Unity engine's assets: Texture, Texture2D, AudioClip, AssetBundle.
// A bundle is a file; its text is what the FairyGUI replacement reads as a view.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class AssetBundle : Object
    {
        /// <summary>The bundle file's bytes; its text is the view the FairyGUI replacement reads.</summary>
        public byte[] bytes { get; internal set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
    }
}
