/*
 * XmlSerializer types for DataItem and BitDataItem elements in the device-profile namespace. Each
 * XML attribute maps to a property backed by a private field. The constructor sets the defaults
 * for optional attributes, and the DefaultValue attributes repeat them, so values equal to a
 * default are left out when writing.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type for one DataItem element of IOData: Length values of DataType (a DataItemTypeEnum
    /// name). With UseAsBits the BitDataItem children name single bits of the value.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class DataItemT {
        
        private System.Collections.Generic.List<BitDataItemT> bitDataItemField;
        
        private string dataTypeField;
        
        private ushort lengthField;
        
        private bool useAsBitsField;
        
        private bool inBitField;
        
        private bool subordinateField;
        
        private string textIdField;
        
        /// <summary>
        /// These values apply when an attribute is absent on read, since XmlSerializer sets only
        /// the attributes present. They must equal the DefaultValue attributes, or an item written
        /// and read back would change.
        /// </summary>
        public DataItemT() {
            this.lengthField = ((ushort)(1));
            this.useAsBitsField = false;
            this.inBitField = false;
            this.subordinateField = false;
        }
        
        /// <summary>
        /// BitDataItem elements repeat directly inside DataItem with no wrapper element, each
        /// adding one entry in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("BitDataItem")]
        public System.Collections.Generic.List<BitDataItemT> BitDataItem {
            get {
                return this.bitDataItemField;
            }
            set {
                this.bitDataItemField = value;
            }
        }
        
        /// <summary>
        /// Kept as plain text, so any name loads; nothing here checks it against a known type.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        /// <summary>
        /// Unsigned 16-bit: an attribute outside 0 to 65535, or not a number, makes deserialization
        /// fail. When absent, the length is one value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "1")]
        public ushort Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UseAsBits {
            get {
                return this.useAsBitsField;
            }
            set {
                this.useAsBitsField = value;
            }
        }
        
        /// <summary>
        /// Read from true/false or 1/0 attribute text; false when absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool InBit {
            get {
                return this.inBitField;
            }
            set {
                this.inBitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Subordinate {
            get {
                return this.subordinateField;
            }
            set {
                this.subordinateField = value;
            }
        }
        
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
    /// XML type for one BitDataItem element: the bit at BitOffset, counted from the least
    /// significant bit of the data item's value, and its text.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class BitDataItemT {
        
        private byte bitOffsetField;
        
        private string textIdField;
        
        /// <summary>
        /// A byte, so offsets above 255 fail to load; without the attribute it stays 0. Offset 3
        /// selects mask 0x08.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte BitOffset {
            get {
                return this.bitOffsetField;
            }
            set {
                this.bitOffsetField = value;
            }
        }
        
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
}
