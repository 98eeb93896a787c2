// Frames of the update protocol, the same in both directions (multi-byte numbers little-endian):
//   offset  size  field
//   0       2     frame length L, all bytes of the frame including the CRC
//   2       1     command code
//   3       L-5   content
//   L-2     2     CRC-16/MODBUS (poly 0xA001, init 0xFFFF) over bytes 0..L-3, low byte first
// Over UDP (port 1024) one datagram holds one frame; over serial (115200 8N1) frames follow each other.
//
// PC -> box                 content
//   0x01 restart             -
//   0x02 confirm             -
//   0x03 negotiation         slot(1), the update file's 32-byte head, packet count(2)
//   0x04 download packet     slot(1), packet number n(2), the file's bytes at 32 + 1024 * n (1024, the last one shorter)
//   0x05 finish              -
// box -> PC
//   0x81 restart reply       -
//   0x82 data query          -   (sent once the box is in download mode)
//   0x83 device info         MAC(6), slot count N(1), N x [slot(1) name(12) hardware number(12)
//                            hardware version(8) software version(8)]; the board (slot 0) first
//   0x84 negotiation reply   -
//   0x85 download reply      packet number(2)
//   0x86 finish reply        -
// Text fields are ASCII padded with 0.
//
// Update file (.norverioData): a 32-byte head [name(12) hardware number(12) software version(8)], then the
// firmware image. AioUpdate writes the box's own MAC or the chosen one at file bytes 16532-16537
// (image bytes 16500-16505) before sending; the box takes it from a board's image.
using System;
using System.Text;

namespace AIOUpdate.DataPacket
{
    /// <summary>
    /// 帧的组装、CRC和字段长度（格式见文件头）
    /// </summary>
    internal static class PacketFrame
    {
        public const byte Restart = 0x01, MakeSure = 0x02, Consult = 0x03, Download = 0x04, Finish = 0x05;
        public const byte RestartReply = 0x81, Ask = 0x82, BackInf = 0x83, ConsultReply = 0x84, DownloadReply = 0x85, FinishReply = 0x86;

        /// <summary>
        /// 帧长(2) + 命令码(1) + CRC(2)
        /// </summary>
        public const int Overhead = 5;
        public const int HeadLength = 32, PacketLength = 1024;
        public const int NameLength = 12, HardwareNumberLength = 12, VersionLength = 8, MacLength = 6;
        public const int SlotInfoLength = 1 + NameLength + HardwareNumberLength + 2 * VersionLength;

        public static byte[] Build(byte command, byte[] content)
        {
            byte[] frame = new byte[content.Length + Overhead];
            frame[0] = (byte)frame.Length;
            frame[1] = (byte)(frame.Length >> 8);
            frame[2] = command;
            Array.Copy(content, 0, frame, 3, content.Length);
            ushort crc = CRC16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>
        /// CRC-16/MODBUS over the first count bytes
        /// </summary>
        public static ushort CRC16(byte[] datas, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= datas[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        /// <summary>
        /// 读取补0的ASCII文本字段
        /// </summary>
        public static string GetText(byte[] datas, int offset, int count)
        {
            return Encoding.ASCII.GetString(datas, offset, count).TrimEnd('\0');
        }
    }
}
