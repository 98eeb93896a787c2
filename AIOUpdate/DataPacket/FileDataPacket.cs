/*
 * Holds an upgrade file. On every assignment it reads the module name, hardware number and
 * software version from consecutive fixed-width header fields into BackInf.
 */
using IUpdateLib;

namespace AIOUpdate.DataPacket
{
    /// <summary>
    /// 升级文件：设置DatasIn时解析32字节的文件头
    /// </summary>
    public class FileDataPacket
    {
        private byte[] _datasIn;

        public byte[] DatasIn
        {
            get { return _datasIn; }
            set
            {
                _datasIn = value;
                // A new object on each set, so upgrade targets and MAC choices made on the
                // previous BackInf are dropped.
                BackInf = new FieldModuleInformation
                {
                    ModuleName = PacketFrame.GetText(value, 0, PacketFrame.NameLength),
                    ModuleHardwareNumber = PacketFrame.GetText(value, PacketFrame.NameLength, PacketFrame.HardwareNumberLength),
                    SoftwareVersion = PacketFrame.GetText(value, PacketFrame.NameLength + PacketFrame.HardwareNumberLength, PacketFrame.VersionLength),
                };
            }
        }

        /// <summary>
        /// 文件头解析出的信息
        /// </summary>
        public FieldModuleInformation BackInf { get; private set; }
    }
}
