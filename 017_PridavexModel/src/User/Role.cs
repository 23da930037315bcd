namespace Pridavex.Model.User {
    using System.Xml.Serialization;
    using Pridavex.Model.Contexts;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Role {
        
        private string nameField;

        private KS_GLOBAL_TRUE_FALSE allowEffectiveDateOverrideField;
        

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_GLOBAL_TRUE_FALSE allowEffectiveDateOverride {
            get {
                return this.allowEffectiveDateOverrideField;
            }
            set {
                this.allowEffectiveDateOverrideField = value;
            }
        }
    }
}
