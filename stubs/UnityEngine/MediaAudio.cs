// Stand-in for the Unity engine's audio: AudioClip, AudioSource, Microphone, AudioType.
// No sound is made: a clip knows its length from the file's header (WAV) or MPEG frames (MP3),
// and a source "plays" for that much simulated time.
using System;
using System.IO;
using NAudio.Wave;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21 }

    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        float[] Data { get { return data ?? (data = new float[samples * channels]); } }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            var d = Data;
            for (int i = 0; i < buffer.Length; i++)
            {
                int j = offsetSamples * channels + i;
                buffer[i] = j < d.Length ? d[j] : 0f;
            }
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            var d = Data;
            for (int i = 0; i < buffer.Length && offsetSamples * channels + i < d.Length; i++)
                d[offsetSamples * channels + i] = buffer[i];
            return true;
        }

        // A clip from a file's bytes: WAV (RIFF header) or MP3 (frames counted); 0 length when neither.
        internal static AudioClip FromBytes(byte[] bytes, string name)
        {
            var clip = new AudioClip { name = name, channels = 1 };
            try
            {
                if (bytes.Length > 12 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F')
                {
                    using (var r = new WaveFileReader(new MemoryStream(bytes)))
                    {
                        clip.channels = r.WaveFormat.Channels;
                        clip.frequency = r.WaveFormat.SampleRate;
                        clip.samples = (int)r.SampleCount;
                        clip.data = new float[clip.samples * clip.channels];
                        r.ToSampleProvider().Read(clip.data, 0, clip.data.Length);
                    }
                    return clip;
                }
                var ms = new MemoryStream(bytes);
                if (bytes.Length > 10 && bytes[0] == 'I' && bytes[1] == 'D' && bytes[2] == '3')
                    ms.Position = 10 + ((bytes[6] & 127) << 21 | (bytes[7] & 127) << 14 | (bytes[8] & 127) << 7 | (bytes[9] & 127));
                Mp3Frame f;
                while ((f = Mp3Frame.LoadFromStream(ms, false)) != null)
                {
                    clip.frequency = f.SampleRate;
                    clip.channels = f.ChannelMode == ChannelMode.Mono ? 1 : 2;
                    clip.samples += f.SampleCount;
                }
            }
            catch (EndOfStreamException) { }
            catch (Exception e) { Debug.Log("AudioClip: cannot read " + name + ": " + e.Message); }
            return clip;
        }
    }

    // A play position on simulated time, shared by AudioSource and VideoPlayer.
    internal class PlayClock
    {
        float pos, startAt;
        bool running;

        public void Play() { if (!running) { startAt = Time.time - pos; running = true; } }
        public void Pause(double length, bool loop) { pos = (float)Position(length, loop); running = false; }
        public void Stop() { running = false; pos = 0; }

        public bool IsPlaying(double length, bool loop)
        {
            if (running && !loop && Time.time - startAt >= length) Stop();
            return running;
        }

        public double Position(double length, bool loop)
        {
            if (!IsPlaying(length, loop)) return pos;
            double t = Time.time - startAt;
            return loop && length > 0 ? t % length : t;
        }

        public void Seek(double t) { if (running) startAt = Time.time - (float)t; else pos = (float)t; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clip_;
        readonly PlayClock clock = new PlayClock();
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public AudioClip clip
        {
            get { return clip_; }
            set { if (!ReferenceEquals(value, clip_)) clock.Stop(); clip_ = value; }
        }

        float Length { get { return clip_ == null ? 0f : clip_.length; } }
        public bool isPlaying { get { return clip_ != null && clock.IsPlaying(Length, loop); } }
        public float time { get { return clip_ == null ? 0f : (float)clock.Position(Length, loop); } set { clock.Seek(value); } }

        /// <summary>
        /// If the clip is already playing, this leaves its position unchanged, whereas Unity's
        /// AudioSource.Play starts the clip over from the beginning.
        /// </summary>
        public void Play() { if (clip_ != null) clock.Play(); }
        public void Pause() { clock.Pause(Length, loop); }
        public void Stop() { clock.Stop(); }
    }

    // The microphone records silence: a clip of the asked length whose position follows simulated time.
    public static class Microphone
    {
        static AudioClip clip;
        static float startAt;
        static bool looping;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            startAt = Time.time;
            looping = loop;
            return clip;
        }

        public static void End(string deviceName) { clip = null; }

        public static int GetPosition(string deviceName)
        {
            if (clip == null) return 0;
            int n = (int)((Time.time - startAt) * clip.frequency);
            return looping ? n % clip.samples : Math.Min(n, clip.samples);
        }
    }
}
