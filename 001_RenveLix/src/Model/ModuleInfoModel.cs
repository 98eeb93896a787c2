using RenveLix.GSDModel;

namespace RenveLix.Model
{
    /// <summary>
    /// 模块描述信息: the type, description, releases, vendor and byte order of a board or module,
    /// read from its description item. Texts are looked up on each read, in the profile's language.
    /// </summary>
    public class ModuleInfoModel
    {
        private readonly ModuleItemBaseT _moduleItem;

        public ModuleInfoModel(ISO15745Profile profile, ModuleItemBaseT moduleItem)
        {
            Profile = profile;
            _moduleItem = moduleItem;
        }

        public ISO15745Profile Profile { get; }

        /// <summary>
        /// 模块类型，即描述文件中的模块名称
        /// </summary>
        public string ModuleType => Profile.GetTextByTextID(_moduleItem.ModuleInfo.Name.TextId);

        /// <summary>
        /// 模块说明；描述文件没有说明时为 null
        /// </summary>
        public string Description => Profile.GetTextByTextID(_moduleItem.ModuleInfo.InfoText?.TextId);

        public string HardwareRelease => _moduleItem.ModuleInfo.HardwareRelease?.Value;

        public string SoftwareRelease => _moduleItem.ModuleInfo.SoftwareRelease?.Value;

        public string VendorName => _moduleItem.ModuleInfo.VendorName?.Value;

        /// <summary>
        /// 参数和过程数据中多字节数值是否高字节在前
        /// </summary>
        public bool IsBigEndian => _moduleItem.IsBigEndian;
    }
}
