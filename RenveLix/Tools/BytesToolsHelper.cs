using System;
using System.Linq;

namespace RenveLix.Tools
{
    /// <summary>
    /// Plain static methods, not extensions, so that files using both this namespace and
    /// CnifLibX.Tools see one extension of each name.
    /// </summary>
    public static class BytesToolsHelper
    {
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

        public static byte[] MyContat(byte[] source, byte[] other)
        {
            return CnifLibX.Tools.ByteToolsHelper.MyContat(source, other);
        }

        /// <summary>从 start 起截取 len 个字节（不足时到末尾为止）。</summary>
        public static byte[] MyByteTakeSpecial(byte[] source, int start, int len)
        {
            return CnifLibX.Tools.ByteToolsHelper.MyByteTakeSpecial(source, start, len);
        }

        /// <summary>"192.168.1.10" gives {192, 168, 1, 10}; text that is not four numbers 0-255 throws.</summary>
        public static byte[] MyStringToVersion(string text)
        {
            var parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 4)
            {
                throw new FormatException("地址格式错误：" + text);
            }
            return parts.Select(p => byte.Parse(p)).ToArray();
        }

        public static string MyVerToString(byte[] bytes)
        {
            return string.Join(".", bytes);
        }

        /// <summary>"00:1A:2B:3C:4D:5E", the form MACAddressBox splits and shows.</summary>
        public static string MyMACToString(byte[] mac)
        {
            return string.Join(":", mac.Select(b => b.ToString("X2")));
        }
    }
}
