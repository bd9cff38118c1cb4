using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Scaffold
{
    /// <summary>
    /// Compresses text to GZip in Base64, which never starts with '{', so readers can tell it from
    /// plain JSON.
    /// </summary>
    public static class CompressionHelper
    {
        /// <summary>
        /// Compresses UTF-8 text. Null and empty text are returned as they are.
        /// </summary>
        public static string CompressString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var bytes = Encoding.UTF8.GetBytes(text);
            using var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                gzip.Write(bytes, 0, bytes.Length);
            }

            return Convert.ToBase64String(output.ToArray());
        }

        /// <summary>
        /// Reverses <see cref="CompressString"/>. Null and empty text are returned as they are;
        /// text that is not compressed throws.
        /// </summary>
        public static string DecompressString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            using var input = new MemoryStream(Convert.FromBase64String(text));
            using var gzip = new GZipStream(input, CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}
