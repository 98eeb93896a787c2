using System;
using System.Linq;

namespace RenveLix.Tools
{
    /// <summary>
    /// 字节工具。MyContat and MyByteTakeSpecial hand on to CnifLibX.Tools.ByteToolsHelper; the
    /// address and MAC texts of the scan dialog are converted here. These are plain static methods,
    /// not extensions, so that files using both namespaces see one extension of each name.
    /// </summary>
    public static class BytesToolsHelper
    {
        /// <summary>
        /// True when both arrays have the same length and bytes.
        /// </summary>
        public static bool ByteEquals(byte[] left, byte[] right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (left == null || right == null)
            {
                return false;
            }
            return left.SequenceEqual(right);
        }

        /// <summary>
        /// 拼接两个字节数组，返回新数组 source + other。
        /// </summary>
        public static byte[] MyContat(byte[] source, byte[] other)
        {
            return CnifLibX.Tools.ByteToolsHelper.MyContat(source, other);
        }

        /// <summary>
        /// 从 start 起截取 len 个字节（不足时到末尾为止）。
        /// </summary>
        public static byte[] MyByteTakeSpecial(byte[] source, int start, int len)
        {
            return CnifLibX.Tools.ByteToolsHelper.MyByteTakeSpecial(source, start, len);
        }

        /// <summary>
        /// 点分地址转 4 字节，"192.168.1.10" 得到 {192, 168, 1, 10}. Text that is not four decimal
        /// numbers 0-255 throws.
        /// </summary>
        public static byte[] MyStringToVersion(string text)
        {
            var parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 4)
            {
                throw new FormatException("地址格式错误：" + text);
            }
            return parts.Select(p => byte.Parse(p)).ToArray();
        }

        /// <summary>
        /// 字节转点分文本，{192, 168, 1, 10} 得到 "192.168.1.10"。
        /// </summary>
        public static string MyVerToString(byte[] bytes)
        {
            return string.Join(".", bytes);
        }

        /// <summary>
        /// MAC 字节转文本，两位大写十六进制以 ':' 分隔，例如 "00:1A:2B:3C:4D:5E" (the form
        /// MACAddressBox splits and shows).
        /// </summary>
        public static string MyMACToString(byte[] mac)
        {
            return string.Join(":", mac.Select(b => b.ToString("X2")));
        }
    }
}
