namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataDocumentField {
        
        private string __controlFieldName;
        
        private string __dataDocFieldName;
        
        private string __dataSource;
        
        private string __dataSourceName;
        
        private string __dataSourceValue;
        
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
        public string dataDocFieldName {
            get {
                return this.__dataDocFieldName;
            }
            set {
                this.__dataDocFieldName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataSource {
            get {
                return this.__dataSource;
            }
            set {
                this.__dataSource = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataSourceName {
            get {
                return this.__dataSourceName;
            }
            set {
                this.__dataSourceName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataSourceValue {
            get {
                return this.__dataSourceValue;
            }
            set {
                this.__dataSourceValue = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static DataDocumentField FromXml(string Xml) {
            return (DataDocumentField)Serializer.FromXml(Xml, typeof(DataDocumentField));
        }
    }
}
