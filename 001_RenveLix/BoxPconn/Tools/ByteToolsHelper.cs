namespace BoxPconn.Tools
{
    /// <summary>
    /// 设备数据的字节工具，hands on to CnifLibX.Tools.ByteToolsHelper.
    /// </summary>
    public static class ByteToolsHelper
    {
        /// <summary>
        /// 设备文本转字符串，取到第一个 0 字节为止。
        /// </summary>
        public static string GetString(byte[] bytes) => CnifLibX.Tools.ByteToolsHelper.GetString(bytes);

        /// <summary>
        /// 十六进制字符串转字节数组。
        /// </summary>
        public static byte[] HexStringToByteArray(string hex) => CnifLibX.Tools.ByteToolsHelper.HexStringToByteArray(hex);

        /// <summary>
        /// 变为指定长度：长了截去尾部，短了在尾部补 0。
        /// </summary>
        public static byte[] MyByteToSpecialLen(byte[] bytes, int len) => CnifLibX.Tools.ByteToolsHelper.MyByteToSpecialLen(bytes, len);
    }
}
