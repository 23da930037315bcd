namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class UpdatedField {
        
        private string __fieldName;
        
        private string __oldValue;
        
        private string __newValue;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fieldName {
            get {
                return this.__fieldName;
            }
            set {
                this.__fieldName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string oldValue {
            get {
                return this.__oldValue;
            }
            set {
                this.__oldValue = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string newValue {
            get {
                return this.__newValue;
            }
            set {
                this.__newValue = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static UpdatedField FromXml(string Xml) {
            return (UpdatedField)Serializer.FromXml(Xml, typeof(UpdatedField));
        }
    }
}
