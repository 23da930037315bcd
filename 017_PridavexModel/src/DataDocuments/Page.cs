namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Page_", Namespace="", IsNullable=false)]
    public class Page {
        
        private string __SortFieldValue;
        
        private int __Pagenum;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SortFieldValue {
            get {
                return this.__SortFieldValue;
            }
            set {
                this.__SortFieldValue = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Pagenum {
            get {
                return this.__Pagenum;
            }
            set {
                this.__Pagenum = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static Page FromXml(string Xml) {
            return ((Page)(Serializer.FromXml(Xml, typeof(Page))));
        }
    }
}
