using System;
using System.Text;

namespace CnifLibX.Tools
{
    /// <summary>
    /// The one body of these helpers: RenveLix.Tools.BytesToolsHelper and BoxPconn.Tools.ByteToolsHelper
    /// hand on to it.
    /// </summary>
    public static partial class ByteToolsHelper
    {
        /// <summary>
        /// 字节数组转十六进制字符串，大写、无分隔符，例如 {0x12, 0xAB} 得到 "12AB"。
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// 十六进制字符串转字节数组，两位一个字节，"12AB" 得到 {0x12, 0xAB}；空串得到空数组。
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return new byte[0];
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Past the end of the source the result is shorter, so the last block of a split file comes back
        /// with just the bytes that remain.
        /// </summary>
        public static byte[] MyByteTakeSpecial(this byte[] source, int start, int len)
        {
            len = Math.Max(0, Math.Min(len, source.Length - start));
            var result = new byte[len];
            Array.Copy(source, start, result, 0, len);
            return result;
        }

        /// <summary>
        /// 拼接两个字节数组，返回新数组 source + other。
        /// </summary>
        public static byte[] MyContat(this byte[] source, byte[] other)
        {
            var result = new byte[source.Length + other.Length];
            Buffer.BlockCopy(source, 0, result, 0, source.Length);
            Buffer.BlockCopy(other, 0, result, source.Length, other.Length);
            return result;
        }

        /// <summary>
        /// 设备文本转字符串：取到第一个 0 字节为止，按系统默认编码解码；null 得到空串。
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.Default.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        /// <summary>
        /// 变为指定长度：长了截去尾部，短了在尾部补 0。
        /// </summary>
        public static byte[] MyByteToSpecialLen(byte[] bytes, int len)
        {
            var result = new byte[len];
            Array.Copy(bytes, result, Math.Min(len, bytes.Length));
            return result;
        }
    }
}
