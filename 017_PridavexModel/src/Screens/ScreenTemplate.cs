namespace Pridavex.Model.Screens {
    using System.Xml.Serialization;
    using Pridavex.Model.Application;

    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScreenTemplate {
        
        private KS_SCREEN_TEMPLATES nameField;
        
        private string classNameField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_SCREEN_TEMPLATES name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            get {
                return this.classNameField;
            }
            set {
                this.classNameField = value;
            }
        }
    }
}
