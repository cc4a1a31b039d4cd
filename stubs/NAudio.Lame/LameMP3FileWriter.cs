// Stand-in for NAudio.Lame's LameMP3FileWriter and LAMEPreset. MP3 encoding is the native LAME library,
// which no served package has in managed code: this writer stores the PCM it is given unencoded, as a WAV
// file (header from the WaveFormat), at the asked path.
using System;
using System.IO;
using NAudio.Wave;

namespace NAudio.Lame
{
    public enum LAMEPreset { ABR_128 = 128 }

    public class LameMP3FileWriter : Stream
    {
        readonly WaveFileWriter writer;

        public LameMP3FileWriter(string outFileName, WaveFormat format, LAMEPreset quality)
        {
            writer = new WaveFileWriter(outFileName, format);
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return writer.Length; } }
        public override long Position { get { return writer.Position; } set { throw new NotSupportedException(); } }
        public override void Write(byte[] buffer, int offset, int count) { writer.Write(buffer, offset, count); }
        public override void Flush() { writer.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        protected override void Dispose(bool disposing) { if (disposing) writer.Dispose(); base.Dispose(disposing); }
    }
}
