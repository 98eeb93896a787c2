/*
 * Property-grid object for a loaded upgrade file. FileDataPacket fills the read-only group from
 * the file header, while the MAC and upgrade-target groups stay editable and start cleared.
 */
using System.ComponentModel;

namespace IUpdateLib
{
    /// <summary>
    /// 升级文件的信息（文件头解析出的型号、硬件编号、版本）和用户在属性表中选的升级对象、MAC地址
    /// </summary>
    public class FieldModuleInformation : ParamObject
    {
        [Category("升级文件")]
        [DisplayName("型号")]
        [ReadOnly(true)]
        public string ModuleName { get; set; }

        [Category("升级文件")]
        [DisplayName("硬件编号")]
        [ReadOnly(true)]
        public string ModuleHardwareNumber { get; set; }

        [Category("升级文件")]
        [DisplayName("软件版本")]
        [ReadOnly(true)]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// 更改MAC时写入通讯板的MAC地址，如"00-1A-2B-3C-4D-5E"
        /// </summary>
        [Category("MAC地址")]
        [DisplayName("新MAC地址")]
        public string ModuleMAC { get; set; } = "00-00-00-00-00-00";

        /// <summary>
        /// The flags start false. For ModuleMAC to convert with BytesToolsHelper.MyStringToMAC, it
        /// needs six hex parts separated by '-' or ':'.
        /// </summary>
        [Category("MAC地址")]
        [DisplayName("更改MAC地址")]
        public bool ChangeMAC { get; set; }

        /// <summary>
        /// Display names tie each flag to a slot: 通讯板 is slot 0, and the n# entries are slots 1 to
        /// 4.
        /// </summary>
        [Category("升级对象")]
        [DisplayName("通讯板")]
        public bool UpgradeCommunicationBoard { get; set; }

        [Category("升级对象")]
        [DisplayName("1#插槽模块")]
        public bool UpgradeModule1 { get; set; }

        [Category("升级对象")]
        [DisplayName("2#插槽模块")]
        public bool UpgradeModule2 { get; set; }

        [Category("升级对象")]
        [DisplayName("3#插槽模块")]
        public bool UpgradeModule3 { get; set; }

        [Category("升级对象")]
        [DisplayName("4#插槽模块")]
        public bool UpgradeModule4 { get; set; }
    }
}
