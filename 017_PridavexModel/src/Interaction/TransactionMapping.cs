namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TransactionMapping {
        
        private TransactionFieldMapCollection __Field;
        
        private string __relativeFileName;
        
        [System.Xml.Serialization.XmlElementAttribute("Field", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TransactionFieldMap[] _Field {
            get {
                return TransactionFieldMapCollection.ToArray(this.__Field);
            }
            set {
                this.__Field = TransactionFieldMapCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TransactionFieldMapCollection Field {
            get {
                if ((this.__Field == null)) {
                    this.__Field = new TransactionFieldMapCollection();
                }
                return this.__Field;
            }
            set {
                this.__Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string relativeFileName {
            get {
                return this.__relativeFileName;
            }
            set {
                this.__relativeFileName = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static TransactionMapping FromXml(string Xml) {
            return (TransactionMapping)Serializer.FromXml(Xml, typeof(TransactionMapping));
        }
    }
}
