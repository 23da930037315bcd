namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScriptExtension {
        
        private string __assembly;
        
        private string __descriptionFile;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string assembly {
            get {
                return this.__assembly;
            }
            set {
                this.__assembly = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string descriptionFile {
            get {
                return this.__descriptionFile;
            }
            set {
                this.__descriptionFile = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ScriptExtension FromXml (string Xml)
        {
            return ((ScriptExtension)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(ScriptExtension))));
        }
    }
}
