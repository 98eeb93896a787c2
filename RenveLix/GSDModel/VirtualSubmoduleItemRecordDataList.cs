/*
 * XML-serializable holder for a virtual submodule's list of parameter record data items in the
 * GSDML device-profile namespace.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class VirtualSubmoduleItemRecordDataList {
        
        private System.Collections.Generic.List<ParameterRecordDataItem> parameterRecordDataItemField;
        
        /// <summary>
        /// Each list entry is written as its own ParameterRecordDataItem element directly inside
        /// this one, with no wrapping collection element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ParameterRecordDataItem")]
        public System.Collections.Generic.List<ParameterRecordDataItem> ParameterRecordDataItem {
            get {
                return this.parameterRecordDataItemField;
            }
            set {
                this.parameterRecordDataItemField = value;
            }
        }
    }
}
