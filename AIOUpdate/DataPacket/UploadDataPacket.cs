/*
 * Checks and decodes the frames the device sends back. Set DatasIn to a received frame, and
 * DataNum before a data reply, then read the property for the expected reply. Each runs CheckFrame
 * on length, CRC and command, then CheckLength on the content size, and returns a DataErrorType.
 * The code reads a little-endian frame length from bytes 0 and 1, the command from byte 2, content
 * from byte 3 on, and the CRC from the last two bytes. BackInf decodes a device-information frame
 * only after IsBackInf has passed.
 */
using System;
using System.Collections.Generic;
using IUpdateLib;

namespace AIOUpdate.DataPacket
{
    /// <summary>
    /// 设备发给上位机的报文：每个校验属性把DatasIn当作对应的应答来解析
    /// </summary>
    public class UploadDataPacket
    {
        /// <summary>
        /// Its properties are get-only, so every passing check can return this same instance;
        /// callers test Basic.
        /// </summary>
        private static readonly DataErrorType Right = new DataErrorType(DataErrorBasicType.DataRight);

        /// <summary>
        /// 收到的一帧
        /// </summary>
        public byte[] DatasIn { get; set; } = new byte[0];

        /// <summary>
        /// 期望的“下载数据包响应”包号
        /// </summary>
        public ushort DataNum { get; set; }

        /// <summary>
        /// 重启应答
        /// </summary>
        public DataErrorType RestarDoing => Check(PacketFrame.RestartReply, 0);

        /// <summary>
        /// 数据询问
        /// </summary>
        public DataErrorType IsAsk => Check(PacketFrame.Ask, 0);

        /// <summary>
        /// 返回设备信息
        /// </summary>
        public DataErrorType IsBackInf
        {
            get
            {
                DataErrorType error = CheckFrame(PacketFrame.BackInf);
                if (error.Basic != DataErrorBasicType.DataRight)
                    return error;
                // Content starts with the MAC, so the slot count byte sits at 3 + MacLength. A
                // frame too short to hold it is read as count 0 instead of indexing past the end.
                int countAt = 3 + PacketFrame.MacLength;
                int count = DatasIn.Length > countAt ? DatasIn[countAt] : 0;
                error = CheckLength(PacketFrame.MacLength + 1 + count * PacketFrame.SlotInfoLength);
                if (error.Basic != DataErrorBasicType.DataRight)
                    return error;
                // count == 0 is tested first, so DatasIn[countAt + 1] is read only when a record
                // exists. That byte is the first record's slot number and must be 0.
                if (count == 0 || DatasIn[countAt + 1] != 0)
                    return new DataErrorType(DataErrorBasicType.DataContentError, "（第一项不是通讯板）");
                return Right;
            }
        }

        /// <summary>
        /// 设备信息：通讯板在第一项，其后为各模块
        /// </summary>
        public List<AioModuleInfo> BackInf
        {
            get
            {
                List<AioModuleInfo> list = new List<AioModuleInfo>();
                // Reads without any check, so call it only after IsBackInf returned DataRight for
                // the same DatasIn.
                int count = DatasIn[3 + PacketFrame.MacLength];
                for (int i = 0; i < count; i++)
                {
                    // Record i follows the 3 header bytes, the MAC and the count byte. It holds
                    // slot, name, hardware number, hardware version and software version in that
                    // order.
                    int at = 4 + PacketFrame.MacLength + i * PacketFrame.SlotInfoLength;
                    AioModuleInfo info;
                    // Slot 0 becomes a CommunicationBoardInformation whose MAC BitConverter
                    // formats as hyphen-separated upper-case hex pairs; any other slot becomes an
                    // IOBoardInformation.
                    if (DatasIn[at] == 0)
                        info = new CommunicationBoardInformation { ModuleMAC = BitConverter.ToString(DatasIn, 3, PacketFrame.MacLength) };
                    else
                        info = new IOBoardInformation();
                    info.SlotNumber = DatasIn[at];
                    at += 1;
                    info.ModuleName = PacketFrame.GetText(DatasIn, at, PacketFrame.NameLength);
                    at += PacketFrame.NameLength;
                    info.ModuleHardwareNumber = PacketFrame.GetText(DatasIn, at, PacketFrame.HardwareNumberLength);
                    at += PacketFrame.HardwareNumberLength;
                    info.HardwareVersion = PacketFrame.GetText(DatasIn, at, PacketFrame.VersionLength);
                    at += PacketFrame.VersionLength;
                    info.SoftwareVersion = PacketFrame.GetText(DatasIn, at, PacketFrame.VersionLength);
                    list.Add(info);
                }
                return list;
            }
        }

        /// <summary>
        /// 数据协商应答
        /// </summary>
        public DataErrorType IsBackConsult => Check(PacketFrame.ConsultReply, 0);

        /// <summary>
        /// 下载数据包响应，包号须等于DataNum
        /// </summary>
        public DataErrorType IsDownloadDataReply
        {
            get
            {
                DataErrorType error = Check(PacketFrame.DownloadReply, 2);
                if (error.Basic != DataErrorBasicType.DataRight)
                    return error;
                // The packet number is little-endian: bytes 0x05, 0x01 give 261, which must equal
                // DataNum for DataRight.
                int number = DatasIn[3] | DatasIn[4] << 8;
                if (number != DataNum)
                    return new DataErrorType(DataErrorBasicType.DataContentError, "（包号" + number + "，应为" + DataNum + "）");
                return Right;
            }
        }

        /// <summary>
        /// 结束应答
        /// </summary>
        public DataErrorType IsFinish => Check(PacketFrame.FinishReply, 0);

        /// <summary>
        /// Frame checks run first, so a short, corrupt or wrong-command frame reports that cause
        /// rather than a size mismatch; contentLength excludes PacketFrame.Overhead.
        /// </summary>
        private DataErrorType Check(byte command, int contentLength)
        {
            DataErrorType error = CheckFrame(command);
            return error.Basic == DataErrorBasicType.DataRight ? CheckLength(contentLength) : error;
        }

        /// <summary>
        /// 依次检查帧长、CRC、命令码
        /// </summary>
        private DataErrorType CheckFrame(byte command)
        {
            if (DatasIn.Length < PacketFrame.Overhead)
                return new DataErrorType(DataErrorBasicType.LenghtError, "（收到" + DatasIn.Length + "字节）");
            // The declared length must equal the bytes received, e.g. 0x0A, 0x00 declares 10. This
            // also keeps length - 2 inside the array for the CRC read.
            int length = DatasIn[0] | DatasIn[1] << 8;
            if (length != DatasIn.Length)
                return new DataErrorType(DataErrorBasicType.LenghtError, "（帧长" + length + "，收到" + DatasIn.Length + "字节）");
            // CRC16 is given the frame and length - 2, and its result is compared with the last
            // two bytes read low byte first. Because this runs before the command test, a
            // corrupted command byte reports CRCError.
            ushort crc = PacketFrame.CRC16(DatasIn, length - 2);
            if ((DatasIn[length - 2] | DatasIn[length - 1] << 8) != crc)
                return new DataErrorType(DataErrorBasicType.CRCError, "（CRC应为" + crc.ToString("X4") + "）");
            if (DatasIn[2] != command)
                return new DataErrorType(DataErrorBasicType.DataContentError, "（命令码" + DatasIn[2].ToString("X2") + "，应为" + command.ToString("X2") + "）");
            return Right;
        }

        private DataErrorType CheckLength(int contentLength)
        {
            if (DatasIn.Length != contentLength + PacketFrame.Overhead)
                return new DataErrorType(DataErrorBasicType.LenghtError, "（收到" + DatasIn.Length + "字节，应为" + (contentLength + PacketFrame.Overhead) + "字节）");
            return Right;
        }
    }
}
