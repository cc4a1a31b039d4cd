// Stand-in for the Unity engine's UnityEngine.Video: VideoPlayer, VideoClip.
// Nothing is decoded: a url's MP4 file (found as web requests find theirs) gives the frame count, frame rate and
// size from its video track's boxes, and the player plays for that long in simulated time.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; internal set; }
        public ulong frameCount { get; internal set; }
        public double frameRate { get; internal set; }
        public uint width { get; internal set; }
        public uint height { get; internal set; }
    }

    public class VideoPlayer : Behaviour
    {
        readonly PlayClock clock = new PlayClock();
        string url_, readUrl;
        VideoClip fromUrl, shown;
        RenderTexture tex;
        public VideoClip clip { get; set; }
        public string url { get { return url_; } set { url_ = value; } }

        // The url's video when a url is set, else the clip.
        VideoClip Current
        {
            get
            {
                if (url_ == null) return clip;
                if (readUrl != url_) { readUrl = url_; fromUrl = ReadMp4(url_); }
                return fromUrl;
            }
        }

        public ulong frameCount { get { return Current == null ? 0 : Current.frameCount; } }
        public float frameRate { get { return Current == null ? 0f : (float)Current.frameRate; } }
        double Length { get { return Current == null ? 0 : Current.length; } }
        public double time { get { return clock.Position(Length, false); } set { clock.Seek(value); } }

        public Texture texture
        {
            get
            {
                var c = Current;
                // Here a texture of the file's size is made as soon as the file is read, even
                // before Play, and nothing is ever drawn into it; Unity's VideoPlayer.texture
                // stays null until the video has been prepared.
                if (c != shown) { shown = c; tex = c == null ? null : new RenderTexture((int)c.width, (int)c.height, 0); }
                return tex;
            }
        }

        public void Play() { if (Current != null) clock.Play(); }
        public void Pause() { clock.Pause(Length, false); }

        static VideoClip ReadMp4(string url)
        {
            string path = UnityEngine.Networking.WebMap.Resolve(url);
            if (path == null || !File.Exists(path)) { Debug.Log("VideoPlayer: cannot read " + url); return null; }
            byte[] b = File.ReadAllBytes(path);
            try
            {
                int[] moov = Box(b, 0, b.Length, "moov"), trak;
                for (int s = moov[0]; (trak = Box(b, s, moov[1], "trak")) != null; s = trak[1])
                {
                    int[] mdia = Box(b, trak[0], trak[1], "mdia"), hdlr = Box(b, mdia[0], mdia[1], "hdlr");
                    if (Type(b, hdlr[0] + 4) != "vide") continue;
                    int[] mdhd = Box(b, mdia[0], mdia[1], "mdhd"), tkhd = Box(b, trak[0], trak[1], "tkhd");
                    int[] minf = Box(b, mdia[0], mdia[1], "minf"), stbl = Box(b, minf[0], minf[1], "stbl");
                    int[] stsz = Box(b, stbl[0], stbl[1], "stsz");
                    bool v1 = b[mdhd[0]] == 1;
                    double scale = U32(b, mdhd[0] + (v1 ? 20 : 12));
                    double dur = v1 ? (double)(U32(b, mdhd[0] + 24) << 32 | U32(b, mdhd[0] + 28)) : U32(b, mdhd[0] + 16);
                    var c = new VideoClip { name = Path.GetFileNameWithoutExtension(path), length = dur / scale, frameCount = U32(b, stsz[0] + 8) };
                    c.frameRate = c.length > 0 ? c.frameCount / c.length : 0;
                    c.width = (uint)(U32(b, tkhd[1] - 8) >> 16);
                    c.height = (uint)(U32(b, tkhd[1] - 4) >> 16);
                    return c;
                }
            }
            catch (Exception) { }
            Debug.Log("VideoPlayer: no video track in " + path);
            return null;
        }

        static ulong U32(byte[] b, int i) { return (ulong)b[i] << 24 | (ulong)b[i + 1] << 16 | (ulong)b[i + 2] << 8 | b[i + 3]; }
        static string Type(byte[] b, int i) { return Encoding.ASCII.GetString(b, i + 4, 4); }

        // The body [start, end) of the first box of that type among the boxes in [s, e).
        static int[] Box(byte[] b, int s, int e, string type)
        {
            while (s + 8 <= e)
            {
                ulong size = U32(b, s);
                int head = 8;
                if (size == 1) { size = U32(b, s + 8) << 32 | U32(b, s + 12); head = 16; }
                else if (size == 0) size = (ulong)(e - s);
                if (size < 8) return null;
                if (Type(b, s) == type) return new[] { s + head, s + (int)size };
                s += (int)size;
            }
            return null;
        }
    }
}
