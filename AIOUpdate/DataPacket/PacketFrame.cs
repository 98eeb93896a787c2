// Update protocol frames, both ways, numbers little-endian, text ASCII padded with 0:
//   length(2, the whole frame) | command(1) | content | CRC-16/MODBUS(2, over the bytes before it)
// One UDP datagram holds one frame; over serial, frames follow each other. MakeSure is answered by
// BackInf, and Ask comes unasked once the box has restarted into download mode. Content, if any:
//   Consult        slot(1) | the update file's head(32) | packet count(2)
//   Download       slot(1) | packet n(2) | file bytes at 32 + 1024 * n (1024, the last one shorter)
//   DownloadReply  packet n(2)
//   BackInf        MAC(6) | slot count N(1) | N x [slot(1) name(12) hardware number(12)
//                  hardware version(8) software version(8)], the board (slot 0) first
// Update file (.norverioData): head [name(12) hardware number(12) software version(8)], then the image;
// a board's image carries the box's MAC at file bytes 16532-16537.
using System;
using System.Text;

namespace AIOUpdate.DataPacket
{
    internal static class PacketFrame
    {
        public const byte Restart = 0x01, MakeSure = 0x02, Consult = 0x03, Download = 0x04, Finish = 0x05;
        public const byte RestartReply = 0x81, Ask = 0x82, BackInf = 0x83, ConsultReply = 0x84, DownloadReply = 0x85, FinishReply = 0x86;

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

        public static string GetText(byte[] datas, int offset, int count)
        {
            return Encoding.ASCII.GetString(datas, offset, count).TrimEnd('\0');
        }
    }
}
