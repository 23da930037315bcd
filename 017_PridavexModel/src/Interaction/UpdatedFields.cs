namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class UpdatedFields {
        
        private UpdatedFieldCollection __UpdatedField;
        
        [System.Xml.Serialization.XmlElementAttribute("UpdatedField")]
        public UpdatedField[] _UpdatedField {
            get {
                return UpdatedFieldCollection.ToArray(this.__UpdatedField);
            }
            set {
                this.__UpdatedField = UpdatedFieldCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public UpdatedFieldCollection UpdatedField {
            get {
                if ((this.__UpdatedField == null)) {
                    this.__UpdatedField = new UpdatedFieldCollection();
                }
                return this.__UpdatedField;
            }
            set {
                this.__UpdatedField = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static UpdatedFields FromXml(string Xml) {
            return (UpdatedFields)Serializer.FromXml(Xml, typeof(UpdatedFields));
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog" +
                    ".xsd";
            }
            set {
            }
        }
    }
}
