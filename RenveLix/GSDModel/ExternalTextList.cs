/*
 * XmlSerializer types for a text table: one PrimaryLanguage list plus any number of Language
 * lists. Each list is a flat run of Text elements, and each Text pairs a TextId with its Value.
 * Lists differ only in Lang, which PrimaryLanguage lacks.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace RenveLix.GSDModel
{
    /// <summary>
    /// XML type for the ExternalTextList element: the texts in the primary language and in each
    /// further Language.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class ExternalTextListT {
        
        private TextListT primaryLanguageField;
        
        private System.Collections.Generic.List<TextListT> languageField;
        
        /// <summary>
        /// No XmlElement attribute renames it, so the element is named PrimaryLanguage; the
        /// property stays null when the file has none.
        /// </summary>
        public TextListT PrimaryLanguage {
            get {
                return this.primaryLanguageField;
            }
            set {
                this.primaryLanguageField = value;
            }
        }
        
        /// <summary>
        /// Each Language element becomes one TextListT in document order, with no wrapper around
        /// them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Language")]
        public System.Collections.Generic.List<TextListT> Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for the PrimaryLanguage and Language elements. Lang is the xml:lang code of a
    /// Language list ("zh", "en"); the primary language has none.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class TextListT {
        
        private System.Collections.Generic.List<TextT> textField;
        
        private string langField;
        
        /// <summary>
        /// Text elements repeat directly inside the list. Duplicate TextId values are not rejected,
        /// so both entries load.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Text")]
        public System.Collections.Generic.List<TextT> Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        /// <summary>
        /// Qualified in the XML namespace, so this binds xml:lang, and an unprefixed lang attribute
        /// is left unread.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lang", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.w3.org/XML/1998/namespace")]
        public string Lang {
            get {
                return this.langField;
            }
            set {
                this.langField = value;
            }
        }
    }
    
    /// <summary>
    /// XML type for one Text element: the text Value for TextId.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public class TextT {
        
        private string textIdField;
        
        private string valueField;
        
        /// <summary>
        /// TextId and Value are both attributes, so the text lives in Value rather than in element
        /// content.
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
