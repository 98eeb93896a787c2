using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CnifLibX.Tools
{
    /// <summary>
    /// The project file (.apj) holds its XML compressed: UTF-8 bytes, GZip, then Base64.
    /// </summary>
    public static class CompressHelper
    {
        /// <summary>
        /// 压缩文本，返回 Base64 文本。
        /// </summary>
        public static string Compress(this string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Text that is not Base64 or not GZip data throws.
        /// </summary>
        public static string Decompress(this string text)
        {
            var bytes = Convert.FromBase64String(text);
            using (var input = new MemoryStream(bytes))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
