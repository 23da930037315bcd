namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DialogMessage {
        
        private string __id;
        
        private string __Value;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.__Value;
            }
            set {
                this.__Value = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static DialogMessage FromXml(string Xml) {
            return (DialogMessage)Serializer.FromXml(Xml, typeof(DialogMessage));
        }
    }
}
