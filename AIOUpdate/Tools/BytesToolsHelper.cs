/*
 * Byte helpers for the upgrade path: joining two arrays and turning a MAC string into six bytes.
 */
using System;

namespace AIOUpdate.Tools
{
    public static class BytesToolsHelper
    {
        /// <summary>
        /// 把两个数组连接成一个新数组
        /// </summary>
        public static byte[] MyContat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Array.Copy(first, 0, result, 0, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>
        /// 把"00-1A-2B-3C-4D-5E"或"00:1A:2B:3C:4D:5E"形式的MAC地址转成6个字节
        /// </summary>
        public static byte[] MyStringToMAC(string mac)
        {
            // Both separators are accepted, even mixed: "00-1A-2B-3C-4D-5E" gives 0x00, 0x1A,
            // 0x2B, 0x3C, 0x4D, 0x5E.
            string[] parts = mac.Split('-', ':');
            if (parts.Length != 6)
            {
                throw new Exception("MAC地址格式错误：" + mac);
            }
            byte[] result = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                // Base 16 parsing throws FormatException on non-hex text and OverflowException
                // above FF, so bad parts surface as exceptions.
                result[i] = Convert.ToByte(parts[i], 16);
            }
            return result;
        }
    }
}
