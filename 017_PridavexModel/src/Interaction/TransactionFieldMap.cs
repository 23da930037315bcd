namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TransactionFieldMap {
        
        private string __controlFieldName;
        
        private string __xpath;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string controlFieldName {
            get {
                return this.__controlFieldName;
            }
            set {
                this.__controlFieldName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string xpath {
            get {
                return this.__xpath;
            }
            set {
                this.__xpath = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static TransactionFieldMap FromXml(string Xml) {
            return (TransactionFieldMap)Serializer.FromXml(Xml, typeof(TransactionFieldMap));
        }
    }
}
