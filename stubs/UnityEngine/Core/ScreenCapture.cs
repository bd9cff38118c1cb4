// Stand-in for the Unity engine, not the engine: ScreenCapture, writing a blank (black) PNG of the
// screen's size times the factor at the end of the frame (nothing is drawn).
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>
        /// Writes the PNG after this frame's LateUpdate; a superSize above 1 multiplies each side.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int width = Screen.width * Mathf.Max(1, superSize);
            int height = Screen.height * Mathf.Max(1, superSize);
            void Write()
            {
                Player.FrameUpdated -= Write;
                File.WriteAllBytes(filename, Png(width, height));
            }
            Player.FrameUpdated += Write;
        }

        private static byte[] Png(int width, int height)
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                // Each row: filter type 0, then black RGB pixels.
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(body);
            uint crc = ~0u;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
                }
            }
            png.Write(BigEndian((int)~crc));
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
