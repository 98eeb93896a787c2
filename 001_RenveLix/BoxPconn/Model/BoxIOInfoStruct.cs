namespace BoxPconn.Model
{
    /// <summary>
    /// 盒子上一个槽位的信息，slot 0 为通讯板，1-4 为 I/O 模块。Text fields are the device's bytes,
    /// NUL padded; ByteToolsHelper.GetString reads them.
    /// </summary>
    public class BoxIOInfoStruct
    {
        /// <summary>
        /// 槽位号
        /// </summary>
        public byte SlotNum { get; set; }

        /// <summary>
        /// 模块ID
        /// </summary>
        public uint ModuleID { get; set; }

        /// <summary>
        /// 模块名称
        /// </summary>
        public byte[] DeviceName { get; set; }

        /// <summary>
        /// 硬件编号
        /// </summary>
        public byte[] HardwareNum { get; set; }

        /// <summary>
        /// 硬件版本
        /// </summary>
        public byte[] HardwareVersion { get; set; }

        /// <summary>
        /// 软件版本
        /// </summary>
        public byte[] SoftwareVersion { get; set; }

        /// <summary>
        /// 软件日期
        /// </summary>
        public byte[] SoftwareDate { get; set; }

        /// <summary>
        /// DI 字节数
        /// </summary>
        public ushort ModuleDILen { get; set; }

        /// <summary>
        /// DO 字节数
        /// </summary>
        public ushort ModuleDOLen { get; set; }

        /// <summary>
        /// AI 字数
        /// </summary>
        public ushort ModuleAILen { get; set; }

        /// <summary>
        /// AO 字数
        /// </summary>
        public ushort ModuleAOLen { get; set; }

        /// <summary>
        /// 参数字节数
        /// </summary>
        public ushort ModulePrmLen { get; set; }

        /// <summary>
        /// 模块状态
        /// </summary>
        public ushort ModuleState { get; set; }
    }
}
