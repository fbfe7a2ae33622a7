// Part of the Unity engine stand-in: textures and screen captures. Nothing is rendered, so the
// screen reads back as a black image of Screen.width x Screen.height; PNG encoding is real.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Texture2D : Texture
    {
        // Three bytes a pixel, as RGB24, the one format used.
        internal readonly byte[] pixels;

        /// <summary>
        /// The format and mipChain arguments are ignored and the buffer is always three bytes a
        /// pixel, whereas Unity sizes it by the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // Reads the (blank) screen into this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    Array.Clear(pixels, ((destY + y) * width + destX + x) * 3, 3);
                }
            }
        }

        /// <summary>
        /// This method is empty. Unity uploads the changed pixels to the GPU here; in this stub the
        /// byte array is all there is.
        /// </summary>
        public void Apply() { }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, tex.width);
            WriteInt(header, 4, tex.height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);

            // Rows top to bottom, each with filter byte 0; Unity's rows run bottom to top.
            var raw = new MemoryStream();
            int stride = tex.width * 3;
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                for (int y = tex.height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(tex.pixels, y * stride, stride);
                }
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail);
        }

        static uint Crc(uint crc, byte[] data, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            return tex;
        }

        /// <summary>
        /// Writes the file at once during the call, whereas Unity takes the shot at the end of the
        /// frame.
        /// </summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(filename, CaptureScreenshotAsTexture().EncodeToPNG());
    }
}
