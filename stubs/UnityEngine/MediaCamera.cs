// Stand-in for the Unity engine's WebCamTexture and WebCamDevice: the device's two cameras show the picture
// in Engine.CameraFile (the Player's --camera FILE, decoded with StbImageSharp), or blank frames without it; with a
// missing file the device has no camera. A camera plays for one texture at a time: another one's Play fails until Stop.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        static readonly HashSet<string> inUse = new HashSet<string>();
        readonly string device;
        Color32[] frame;
        public bool isPlaying { get; private set; }
        public int videoRotationAngle { get { return 0; } }

        public static WebCamDevice[] devices
        {
            get
            {
                string file = Engine.CameraFile;
                if (file != null && !File.Exists(file)) return new WebCamDevice[0];
                return new[] { new WebCamDevice { name = "Camera 0" }, new WebCamDevice { name = "Camera 1" } };
            }
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            // The requested size stands as width and height until Play loads a picture; Unity
            // reports 16 until the first frame arrives.
            device = deviceName; width = requestedWidth; height = requestedHeight; name = "";
        }

        public void Play()
        {
            if (isPlaying) return;
            if (!inUse.Add(device)) { Debug.Log("Couldn't open the camera " + device + ": it is in use"); return; }
            isPlaying = true;
            string file = Engine.CameraFile;
            if (frame != null || string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            var pic = Texture2D.FromBytes(File.ReadAllBytes(file), "");
            width = pic.width; height = pic.height;
            frame = pic.Pixels();
        }

        public void Stop() { if (isPlaying) inUse.Remove(device); isPlaying = false; }

        internal override Color32[] Pixels() { return frame ?? (frame = new Color32[width * height]); }
        public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
    }
}
