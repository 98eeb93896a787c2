/*
 * Wraps one module record read from the box and exposes its fields as read-only properties,
 * grouped by Category and labelled by DisplayName for a property-grid style view. Every getter
 * reads the stored record on each call, so nothing is cached; byte-array text fields go through
 * ByteToolsHelper.GetString and the module ID is turned into a hex string.
 */
using BoxPconn.Model;
using BoxPconn.Tools;
using System.ComponentModel;

namespace RenveLix.ViewModel
{
    public class OnlineModuleInfo
    {
        private BoxIOInfoStruct boxIOInfo;

        public OnlineModuleInfo(BoxIOInfoStruct boxIOInfo)
        {
            this.boxIOInfo = boxIOInfo;
        }

        [Category("Module")]
        [DisplayName("AioBox_SlotNum")]
        public byte SlotNum => boxIOInfo.SlotNum;

        [Category("Module")]
        [DisplayName("AIOBoxBase_ID")]
        public string ModuleID => "0x" + boxIOInfo.ModuleID.ToString("X");

        [Category("Module")]
        [DisplayName("AIOBoxBase_Name")]
        public string DeviceName => ByteToolsHelper.GetString(boxIOInfo.DeviceName);

        [Category("Module")]
        [DisplayName("AioBox_HardwareNum")]
        public string HardwareNum => ByteToolsHelper.GetString(boxIOInfo.HardwareNum);

        [Category("Module")]
        [DisplayName("AioBox_HardwareVersion")]
        public string HardwareVersion => ByteToolsHelper.GetString(boxIOInfo.HardwareVersion);

        [Category("Module")]
        [DisplayName("AioBox_SoftwareVersion")]
        public string SoftwareVersion => ByteToolsHelper.GetString(boxIOInfo.SoftwareVersion);

        [Category("Module")]
        [DisplayName("AioBox_SoftwareDate")]
        public string SoftwareDate => ByteToolsHelper.GetString(boxIOInfo.SoftwareDate);

        /// <summary>
        /// The Params group reports the input, output and parameter lengths exactly as the record
        /// holds them, with no conversion.
        /// </summary>
        [Category("Params")]
        [DisplayName("AioBoxDiByteLen")]
        public ushort ModuleDILen => boxIOInfo.ModuleDILen;

        [Category("Params")]
        [DisplayName("AioBoxDoByteLen")]
        public ushort ModuleDOLen => boxIOInfo.ModuleDOLen;

        [Category("Params")]
        [DisplayName("AioBoxAiWordLen")]
        public ushort ModuleAILen => boxIOInfo.ModuleAILen;

        [Category("Params")]
        [DisplayName("AioBoxAoWordLen")]
        public ushort ModuleAOLen => boxIOInfo.ModuleAOLen;

        [Category("Params")]
        [DisplayName("AioBox_ConfigsLen")]
        public ushort ModulePrmLen => boxIOInfo.ModulePrmLen;

        [Category("Module")]
        [DisplayName("AioBox_ModuleState")]
        public ushort ModuleState => boxIOInfo.ModuleState;
    }
}
