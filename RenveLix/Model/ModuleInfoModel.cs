/*
 * Wraps one module entry of a description together with its profile, so the view can show the
 * module's type, description, releases, vendor and byte order. The optional release and vendor
 * parts give null when absent.
 */
using RenveLix.GSDModel;

namespace RenveLix.Model
{
    /// <summary>Texts are looked up on each read, in the profile's language.</summary>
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
        /// Name is read without a null check, so every module entry needs a Name.
        /// </summary>
        public string ModuleType => Profile.GetTextByTextID(_moduleItem.ModuleInfo.Name.TextId);

        /// <summary>描述文件没有说明时为 null</summary>
        public string Description => Profile.GetTextByTextID(_moduleItem.ModuleInfo.InfoText?.TextId);

        public string HardwareRelease => _moduleItem.ModuleInfo.HardwareRelease?.Value;

        public string SoftwareRelease => _moduleItem.ModuleInfo.SoftwareRelease?.Value;

        public string VendorName => _moduleItem.ModuleInfo.VendorName?.Value;

        public bool IsBigEndian => _moduleItem.IsBigEndian;
    }
}
