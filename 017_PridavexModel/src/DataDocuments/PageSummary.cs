namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PageSummary_", Namespace="", IsNullable=false)]
    public class PageSummary {
        
        private PageCollection __Page_;
        
        [System.Xml.Serialization.XmlElementAttribute("Page_")]
        public Page[] _Page_ {
            get {
                return PageCollection.ToArray(this.__Page_);
            }
            set {
                this.__Page_ = PageCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PageCollection Page_ {
            get {
                if (this.__Page_ == null) {
                    this.__Page_ = new PageCollection();
                }
                return this.__Page_;
            }
            set {
                this.__Page_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PageSummary FromXml(string Xml) {
            return ((PageSummary)(Serializer.FromXml(Xml, typeof(PageSummary))));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\BackOffice_1.0\\Source\\Contracts\\Models\\CoreModels\\DataDocuments\\DataDocu" +
                    "mentDialog.xsd";
            }
            set {
            }
        }
    }
}
