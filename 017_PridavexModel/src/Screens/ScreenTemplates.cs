namespace Pridavex.Model.Screens {
    using System.Xml.Serialization;


    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScreenTemplates {
        
        private ScreenTemplate[] screenTemplateField;
        
        [System.Xml.Serialization.XmlElementAttribute("ScreenTemplate")]
        public ScreenTemplate[] ScreenTemplate {
            get {
                return this.screenTemplateField;
            }
            set {
                this.screenTemplateField = value;
            }
        }
    }
}
