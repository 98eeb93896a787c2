/*
 * Builds the frames the host sends during an upgrade: restart, confirm, consult, numbered data
 * packets and finish. Callers set DatasIn, SlotNum and DataNum first. Each Create method reads
 * them at call time and passes a command and content to PacketFrame.Build, so one instance yields
 * every data packet as DataNum steps up.
 */
using System;

namespace AIOUpdate.DataPacket
{
    /// <summary>
    /// 上位机发给设备的报文
    /// </summary>
    public class DownloadDataPacket
    {
        /// <summary>
        /// 整个升级文件（32字节文件头 + 固件数据）
        /// </summary>
        public byte[] DatasIn { get; set; }

        /// <summary>
        /// 升级的插槽号，0为通讯板
        /// </summary>
        public byte SlotNum { get; set; }

        /// <summary>
        /// 下载数据包的包号，从0开始
        /// </summary>
        public ushort DataNum { get; set; }

        public byte[] CreateRestarPacket()
        {
            return PacketFrame.Build(PacketFrame.Restart, new byte[0]);
        }

        public byte[] CreateMakeSurePacket()
        {
            return PacketFrame.Build(PacketFrame.MakeSure, new byte[0]);
        }

        /// <summary>
        /// 数据协商：插槽号、文件头、包数
        /// </summary>
        public byte[] CreateConsultPacket()
        {
            // Rounds up so a partial last packet still counts: with a 32-byte head and 1024-byte
            // packets, a 3000-byte file gives (2968 + 1023) / 1024 = 3 packets.
            int count = (DatasIn.Length - PacketFrame.HeadLength + PacketFrame.PacketLength - 1) / PacketFrame.PacketLength;
            byte[] content = new byte[1 + PacketFrame.HeadLength + 2];
            content[0] = SlotNum;
            Array.Copy(DatasIn, 0, content, 1, PacketFrame.HeadLength);
            // The count goes out low byte first and only its low 16 bits are sent, so 300 becomes
            // 0x2C, 0x01.
            content[content.Length - 2] = (byte)count;
            content[content.Length - 1] = (byte)(count >> 8);
            return PacketFrame.Build(PacketFrame.Consult, content);
        }

        /// <summary>
        /// 下载数据包：插槽号、包号、文件中32 + 1024 * 包号处的数据
        /// </summary>
        public byte[] CreateDownloadPacket()
        {
            int offset = PacketFrame.HeadLength + PacketFrame.PacketLength * DataNum;
            // The last packet carries only the bytes that remain. DataNum must stay below the
            // consult count so that offset lies inside the file.
            int length = Math.Min(PacketFrame.PacketLength, DatasIn.Length - offset);
            byte[] content = new byte[3 + length];
            content[0] = SlotNum;
            content[1] = (byte)DataNum;
            content[2] = (byte)(DataNum >> 8);
            Array.Copy(DatasIn, offset, content, 3, length);
            return PacketFrame.Build(PacketFrame.Download, content);
        }

        public byte[] CreateFinishPacket()
        {
            return PacketFrame.Build(PacketFrame.Finish, new byte[0]);
        }
    }
}
