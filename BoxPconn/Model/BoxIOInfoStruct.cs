namespace BoxPconn.Model
{
    /// <summary>
    /// One slot of the box: 0 is the communication board, 1-4 the I/O modules. Text fields are the device's
    /// bytes, NUL padded, read by ByteToolsHelper.GetString. DI, DO and parameter lengths count bytes, AI and
    /// AO lengths count words.
    /// </summary>
    public class BoxIOInfoStruct
    {
        public byte SlotNum { get; set; }

        public uint ModuleID { get; set; }

        public byte[] DeviceName { get; set; }

        public byte[] HardwareNum { get; set; }

        public byte[] HardwareVersion { get; set; }

        public byte[] SoftwareVersion { get; set; }

        public byte[] SoftwareDate { get; set; }

        public ushort ModuleDILen { get; set; }

        public ushort ModuleDOLen { get; set; }

        public ushort ModuleAILen { get; set; }

        public ushort ModuleAOLen { get; set; }

        public ushort ModulePrmLen { get; set; }

        public ushort ModuleState { get; set; }
    }
}
