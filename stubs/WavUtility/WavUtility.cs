// Stand-in for the WavUtility script (Unity community code, global namespace): writes an AudioClip's
// samples as a 16-bit PCM WAV file.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class WavUtility
{
    // Returns the WAV bytes; with saveAsFile, also writes them to persistentDataPath/dirname/filename.wav.
    public static byte[] FromAudioClip(string filename, AudioClip audioClip, out string filepath, bool saveAsFile = true, string dirname = "recordings")
    {
        float[] samples = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(samples, 0);
        int dataSize = samples.Length * 2;
        var ms = new MemoryStream(44 + dataSize);
        var w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(36 + dataSize);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        w.Write((short)1);
        w.Write((short)audioClip.channels);
        w.Write(audioClip.frequency);
        w.Write(audioClip.frequency * audioClip.channels * 2);
        w.Write((short)(audioClip.channels * 2));
        w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(dataSize);
        foreach (float s in samples)
            w.Write((short)(Math.Clamp(s, -1f, 1f) * short.MaxValue));
        w.Flush();
        byte[] bytes = ms.ToArray();
        filepath = Path.Combine(Application.persistentDataPath, dirname, filename + ".wav");
        if (saveAsFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            File.WriteAllBytes(filepath, bytes);
        }
        return bytes;
    }
}
