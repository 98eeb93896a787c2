namespace CnifLibX.Tools
{
    /// <summary>
    /// The one body of the frames' CRC: RenveLix.Tools.CRC hands on to it, BoxPconn calls it.
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// CRC-16/Modbus, low byte first: "123456789" gives 0x4B37, returned as {0x37, 0x4B}.
        /// </summary>
        public static byte[] GetCRC(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }
    }
}
