/*
 * Maps the ModuleInfo part of a GSDML module or access point for XmlSerializer. Name and InfoText
 * come back as ExternalTextRefT, which holds only a TextId that ISO15745Profile.GetTextByTextID
 * turns into text in the chosen language. VendorName and the releases come back as ValueT, which
 * holds the text itself. A child element missing from the file leaves its property null, so
 * readers must check it before reading TextId or Value.
 */
using System.Xml.Serialization;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type for the ModuleInfo element: the name and description (as text ids) and the vendor and
    /// the releases (as values).
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ModuleInfo {
        
        private ExternalTextRefT nameField;
        
        private ExternalTextRefT infoTextField;
        
        private ValueT vendorNameField;
        
        private ValueT hardwareReleaseField;
        
        private ValueT softwareReleaseField;
        
        /// <summary>
        /// Holds only the id of the name; the shown text comes from the external text list of the
        /// current Language or, failing that, the primary language.
        /// </summary>
        public ExternalTextRefT Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public ExternalTextRefT InfoText {
            get {
                return this.infoTextField;
            }
            set {
                this.infoTextField = value;
            }
        }
        
        public ValueT VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }
        
        /// <summary>
        /// Release values stay strings exactly as written; nothing here parses or compares them as
        /// numbers.
        /// </summary>
        public ValueT HardwareRelease {
            get {
                return this.hardwareReleaseField;
            }
            set {
                this.hardwareReleaseField = value;
            }
        }
        
        public ValueT SoftwareRelease {
            get {
                return this.softwareReleaseField;
            }
            set {
                this.softwareReleaseField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for an element that names a text by its TextId (Name, InfoText).
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ExternalTextRefT {
        
        private string textIdField;
        
        /// <summary>
        /// Read from the TextId attribute, not a child element; it is null when the attribute is
        /// absent, and GetTextByTextID then returns null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TextId {
            get {
                return this.textIdField;
            }
            set {
                this.textIdField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for an element that holds its text in a Value attribute (VendorName,
    /// HardwareRelease, SoftwareRelease).
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ValueT {
        
        private string valueField;
        
        /// <summary>
        /// Read from the Value attribute and used as written, with no lookup in the external text
        /// lists.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
