// Stand-in for the Unity engine's WebCamTexture and WebCamDevice: the device's two cameras show the picture
// in Engine.CameraFile (the Player's --camera FILE, decoded with StbImageSharp), or blank frames without it.
using System.IO;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        Color32[] frame;
        public bool isPlaying { get; private set; }
        public int videoRotationAngle { get { return 0; } }

        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Camera 0" }, new WebCamDevice { name = "Camera 1" } }; }
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            width = requestedWidth; height = requestedHeight; name = "";
        }

        public void Play()
        {
            isPlaying = true;
            string file = Engine.CameraFile;
            if (frame != null || string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            var pic = Texture2D.FromBytes(File.ReadAllBytes(file), "");
            width = pic.width; height = pic.height;
            frame = pic.Pixels();
        }

        public void Stop() { isPlaying = false; }

        internal override Color32[] Pixels() { return frame ?? (frame = new Color32[width * height]); }
        public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
    }
}
