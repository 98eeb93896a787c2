using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type shared by DeviceAccessPointItem and ModuleItem: the ident number, the module info and
    /// the virtual submodules, whose first entry carries the parameters and the process data.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ModuleItemBaseT {
        
        private ModuleInfo moduleInfoField;
        
        private System.Collections.Generic.List<VirtualSubmoduleItem> virtualSubmoduleListField;
        
        private string idField;
        
        private string moduleIdentNumberField;
        
        private bool isBigEndianField;
        
        public ModuleItemBaseT() {
            this.isBigEndianField = false;
        }
        
        public ModuleInfo ModuleInfo {
            get {
                return this.moduleInfoField;
            }
            set {
                this.moduleInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("VirtualSubmoduleItem", IsNullable=false)]
        public System.Collections.Generic.List<VirtualSubmoduleItem> VirtualSubmoduleList {
            get {
                return this.virtualSubmoduleListField;
            }
            set {
                this.virtualSubmoduleListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <summary>
        /// 模块标识号，十六进制文本，例如 "0x00020001"。
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleIdentNumber {
            get {
                return this.moduleIdentNumberField;
            }
            set {
                this.moduleIdentNumberField = value;
            }
        }
        
        /// <summary>
        /// 多字节数值的字节序：true 为高字节在前，缺省为低字节在前。
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsBigEndian {
            get {
                return this.isBigEndianField;
            }
            set {
                this.isBigEndianField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for one DeviceAccessPointItem element: a communication board (slot 0).
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class DeviceAccessPointItem : ModuleItemBaseT {
    }
    
    /// <summary>
    /// XML type for one ModuleItem element: an I/O module (slots 1-4).
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ModuleItem : ModuleItemBaseT {
    }
}
