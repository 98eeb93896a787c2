using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type for one VirtualSubmoduleItem element: the process data (IOData) and the parameter
    /// records (RecordDataList) of a board or module. Either may be absent.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class VirtualSubmoduleItem {
        
        private IODataT iODataField;
        
        private VirtualSubmoduleItemRecordDataList recordDataListField;
        
        private string idField;
        
        public IODataT IOData {
            get {
                return this.iODataField;
            }
            set {
                this.iODataField = value;
            }
        }
        
        public VirtualSubmoduleItemRecordDataList RecordDataList {
            get {
                return this.recordDataListField;
            }
            set {
                this.recordDataListField = value;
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
    }
    
    /// <summary>
    /// XML type for the IOData element: the input and the output data items, each in process-image
    /// order.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IODataT {
        
        private IODataListT inputField;
        
        private IODataListT outputField;
        
        public IODataListT Input {
            get {
                return this.inputField;
            }
            set {
                this.inputField = value;
            }
        }
        
        public IODataListT Output {
            get {
                return this.outputField;
            }
            set {
                this.outputField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for the Input and Output elements of IOData. Each DataItem child element becomes
    /// one list entry.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class IODataListT {
        
        private System.Collections.Generic.List<DataItemT> dataItemField;
        
        [System.Xml.Serialization.XmlElementAttribute("DataItem")]
        public System.Collections.Generic.List<DataItemT> DataItem {
            get {
                return this.dataItemField;
            }
            set {
                this.dataItemField = value;
            }
        }
    }
}
