/*
 * Forwards each call unchanged to the same-named method of CnifLibX.Tools.ByteToolsHelper, so
 * BoxPconn code can reach it in its own namespace.
 */
namespace BoxPconn.Tools
{
    public static class ByteToolsHelper
    {
        public static string GetString(byte[] bytes) => CnifLibX.Tools.ByteToolsHelper.GetString(bytes);

        public static byte[] HexStringToByteArray(string hex) => CnifLibX.Tools.ByteToolsHelper.HexStringToByteArray(hex);

        public static byte[] MyByteToSpecialLen(byte[] bytes, int len) => CnifLibX.Tools.ByteToolsHelper.MyByteToSpecialLen(bytes, len);
    }
}
