namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataDocumentMap {
        
        private DataDocumentFieldCollection __Field;
        
        private string __contextId;
        
        private string __viewName;
        
        private string __dataDocumentName;
        
        [System.Xml.Serialization.XmlElementAttribute("Field", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataDocumentField[] _Field {
            get {
                return DataDocumentFieldCollection.ToArray(this.__Field);
            }
            set {
                this.__Field = DataDocumentFieldCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DataDocumentFieldCollection Field {
            get {
                if ((this.__Field == null)) {
                    this.__Field = new DataDocumentFieldCollection();
                }
                return this.__Field;
            }
            set {
                this.__Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string contextId {
            get {
                return this.__contextId;
            }
            set {
                this.__contextId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string viewName {
            get {
                return this.__viewName;
            }
            set {
                this.__viewName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataDocumentName {
            get {
                return this.__dataDocumentName;
            }
            set {
                this.__dataDocumentName = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static DataDocumentMap FromXml(string Xml) {
            return (DataDocumentMap)Serializer.FromXml(Xml, typeof(DataDocumentMap));
        }
    }
}
