using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// Root of a GSDML device description (the ISO15745Profile element). Only the parts the program
    /// uses are read: the device access points, the modules and the external texts.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile", IsNullable=false)]
    public class ISO15745Profile {
        
        private ProfileBodyT profileBodyField;
        
        public ProfileBodyT ProfileBody {
            get {
                return this.profileBodyField;
            }
            set {
                this.profileBodyField = value;
            }
        }
        
        /// <summary>
        /// The UI language, e.g. "zh-CN". Not part of the file: MainViewModel sets it after loading, and
        /// GetTextByTextID looks in the text list of this language first.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Language { get; set; }
        
        /// <summary>
        /// ModuleIdentNumber is hex text, so "0x00010001" matches 0x00010001. Returns null when no
        /// device access point has the number.
        /// </summary>
        public DeviceAccessPointItem FindDeviceAccessPointItem(uint moduleIdentNumber) {
            return ProfileBody?.ApplicationProcess?.DeviceAccessPointList?
                .FirstOrDefault(m => Convert.ToUInt32(m.ModuleIdentNumber, 16) == moduleIdentNumber);
        }
        
        public ModuleItem FindModuleItem(uint moduleIdentNumber) {
            return ProfileBody?.ApplicationProcess?.ModuleList?
                .FirstOrDefault(m => Convert.ToUInt32(m.ModuleIdentNumber, 16) == moduleIdentNumber);
        }
        
        /// <summary>
        /// The text in the list of the current Language when there is one ("zh-CN" also finds a list
        /// marked "zh"), else the text in the primary language; null when neither has the id.
        /// </summary>
        public string GetTextByTextID(string textId) {
            ExternalTextListT externalTextList = ProfileBody?.ApplicationProcess?.ExternalTextList;
            if (externalTextList == null || textId == null)
                return null;
            TextT text = null;
            if (!string.IsNullOrEmpty(Language) && externalTextList.Language != null) {
                TextListT language = externalTextList.Language.FirstOrDefault(m => IsLanguage(m.Lang, Language));
                text = language?.Text?.FirstOrDefault(m => m.TextId == textId);
            }
            if (text == null)
                text = externalTextList.PrimaryLanguage?.Text?.FirstOrDefault(m => m.TextId == textId);
            return text?.Value;
        }
        
        /// <summary>
        /// Same code ignoring case, or the same main language: "zh" and "zh-CN" match, "zh" and "en" do not.
        /// </summary>
        private static bool IsLanguage(string lang, string language) {
            if (string.IsNullOrEmpty(lang))
                return false;
            if (string.Equals(lang, language, StringComparison.OrdinalIgnoreCase))
                return true;
            return string.Equals(lang.Split('-')[0], language.Split('-')[0], StringComparison.OrdinalIgnoreCase);
        }
    }
    
    /// <summary>
    /// XML type for the ProfileBody element.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ProfileBodyT {
        
        private ApplicationProcessT applicationProcessField;
        
        public ApplicationProcessT ApplicationProcess {
            get {
                return this.applicationProcessField;
            }
            set {
                this.applicationProcessField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for the ApplicationProcess element: the device access points (communication boards),
    /// the I/O modules and the texts they refer to.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ApplicationProcessT {
        
        private System.Collections.Generic.List<DeviceAccessPointItem> deviceAccessPointListField;
        
        private System.Collections.Generic.List<ModuleItem> moduleListField;
        
        private ExternalTextListT externalTextListField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DeviceAccessPointItem", IsNullable=false)]
        public System.Collections.Generic.List<DeviceAccessPointItem> DeviceAccessPointList {
            get {
                return this.deviceAccessPointListField;
            }
            set {
                this.deviceAccessPointListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ModuleItem", IsNullable=false)]
        public System.Collections.Generic.List<ModuleItem> ModuleList {
            get {
                return this.moduleListField;
            }
            set {
                this.moduleListField = value;
            }
        }
        
        public ExternalTextListT ExternalTextList {
            get {
                return this.externalTextListField;
            }
            set {
                this.externalTextListField = value;
            }
        }
    }
}
