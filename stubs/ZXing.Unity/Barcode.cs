// Stand-in for the Unity build of ZXing.Net's non-generic BarcodeWriter and BarcodeReader (Color32 pixels),
// handing on to ZXing.Net itself. Pixel arrays are in Unity's order: the bottom row first.
using System;
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    /// <summary>
    /// Renders a matrix as Color32 pixels, dark modules black and light ones white, and decodes
    /// Color32 pixels by converting them to 8-bit grey.
    /// </summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter() { Renderer = new Color32Renderer(); }
    }

    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int w = matrix.Width, h = matrix.Height;
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    byte v = matrix[x, y] ? (byte)0 : (byte)255;
                    pixels[(h - 1 - y) * w + x] = new Color32(v, v, v, 255);
                }
            return pixels;
        }
    }

    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] pixels, int width, int height)
        {
            var gray = new byte[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    gray[y * width + x] = (byte)((c.r * 299 + c.g * 587 + c.b * 114) / 1000);
                }
            return Decode(new RGBLuminanceSource(gray, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}
