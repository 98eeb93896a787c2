/*
 * Holds the common fields of one slot from the device's reply, filled by UploadDataPacket.BackInf.
 * The ComponentModel attributes group and label each field in a property grid and mark it
 * read-only there.
 */
using System.ComponentModel;

namespace IUpdateLib
{
    /// <summary>
    /// 设备返回的一个插槽的信息（插槽0为通讯板，1-4为模块）
    /// </summary>
    public abstract class AioModuleInfo
    {
        [Category("模块")]
        [DisplayName("插槽号")]
        [ReadOnly(true)]
        public byte SlotNumber { get; set; }

        [Category("模块")]
        [DisplayName("型号")]
        [ReadOnly(true)]
        public string ModuleName { get; set; }

        [Category("模块")]
        [DisplayName("硬件编号")]
        [ReadOnly(true)]
        public string ModuleHardwareNumber { get; set; }

        [Category("版本")]
        [DisplayName("硬件版本")]
        [ReadOnly(true)]
        public string HardwareVersion { get; set; }

        [Category("版本")]
        [DisplayName("软件版本")]
        [ReadOnly(true)]
        public string SoftwareVersion { get; set; }
    }
}
