namespace RenveLix.Tools
{
    public static class CRC
    {
        /// <summary>CRC-16/Modbus of data, 2 bytes, low byte first.</summary>
        public static byte[] GetCRC(byte[] data)
        {
            return CnifLibX.Tools.CRC.GetCRC(data);
        }
    }
}
