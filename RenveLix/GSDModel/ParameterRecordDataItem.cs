/*
 * XML classes for a parameter record of a device description, read and written by XmlSerializer. A
 * ParameterRecordDataItem holds its Index, Length and TransferSequence as attributes and its Name,
 * Const and Ref parts as child elements. Each ConstT places fixed bytes and each RefT describes
 * one editable field inside the record's bytes. The classes hold no logic: offsets, lengths and
 * data strings are kept as read, and whoever uses them checks or decodes them. Each constructor
 * sets the same value that its property's DefaultValue names, so an attribute left out on reading
 * and one omitted on writing mean the same value.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type for one ParameterRecordDataItem element: a parameter record of Length bytes, sent in
    /// TransferSequence order. Const gives fixed bytes, and each Ref describes one parameter field.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ParameterRecordDataItem {
        
        /// <summary>
        /// Name has no attribute marker, so it is written as a child element.
        /// </summary>
        private ExternalTextRefT nameField;
        
        /// <summary>
        /// XmlElement("Const") makes each Const element a direct child of the record with no
        /// wrapping element, and the list keeps document order.
        /// </summary>
        private System.Collections.Generic.List<ConstT> constField;
        
        private System.Collections.Generic.List<RefT> refField;
        
        /// <summary>
        /// Index, Length and TransferSequence are bytes, so their attribute values must lie in
        /// 0..255; a larger value or a non-number makes deserialization fail.
        /// </summary>
        private byte indexField;
        
        private byte lengthField;
        
        private byte transferSequenceField;
        
        public ParameterRecordDataItem() {
            // Matches the DefaultValue of 0 on TransferSequence: XmlSerializer omits the attribute
            // when the value is 0, and a record read without it gets 0 back from here.
            this.transferSequenceField = ((byte)(0));
        }
        
        public ExternalTextRefT Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Const")]
        public System.Collections.Generic.List<ConstT> Const {
            get {
                return this.constField;
            }
            set {
                this.constField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Ref")]
        public System.Collections.Generic.List<RefT> Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        /// <summary>
        /// Length is the record size in bytes and is kept as read; nothing here checks that the
        /// Const and Ref offsets fit inside it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "0")]
        public byte TransferSequence {
            get {
                return this.transferSequenceField;
            }
            set {
                this.transferSequenceField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for one Const element: fixed bytes from ByteOffset, written as hex bytes separated
    /// by commas, for example "0x00,0x01".
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ConstT {
        
        /// <summary>
        /// ByteOffset is where the Const bytes start in the record. A ushort allows 0 to 65535, and
        /// 0 is both the constructor value and the default for an omitted attribute.
        /// </summary>
        private ushort byteOffsetField;
        
        private string dataField;
        
        public ConstT() {
            this.byteOffsetField = ((ushort)(0));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "0")]
        public ushort ByteOffset {
            get {
                return this.byteOffsetField;
            }
            set {
                this.byteOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for one Ref element: a parameter field of a record. DataType is one of the
    /// RecordDataRefTypeEnum names; a BitArea field is BitLength bits from BitOffset.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class RefT {
        
        private string dataTypeField;
        
        private ushort byteOffsetField;
        
        private byte bitOffsetField;
        
        private byte bitLengthField;
        
        private string defaultValueField;
        
        private string allowedValuesField;
        
        private string textIdField;
        
        public RefT() {
            // BitOffset 0 and BitLength 1 match their DefaultValue attributes. A Ref with neither
            // attribute therefore reads as one bit at bit 0, and those values are left out when
            // written.
            this.bitOffsetField = ((byte)(0));
            this.bitLengthField = ((byte)(1));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ByteOffset {
            get {
                return this.byteOffsetField;
            }
            set {
                this.byteOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "0")]
        public byte BitOffset {
            get {
                return this.bitOffsetField;
            }
            set {
                this.bitOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "1")]
        public byte BitLength {
            get {
                return this.bitLengthField;
            }
            set {
                this.bitLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultValue {
            get {
                return this.defaultValueField;
            }
            set {
                this.defaultValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllowedValues {
            get {
                return this.allowedValuesField;
            }
            set {
                this.allowedValuesField = value;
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
