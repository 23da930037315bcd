namespace Pridavex.Model.User {
    using System.Xml.Serialization;


    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserPreferences {
        
        private UserPreference[] userPreferenceField;
        
        [System.Xml.Serialization.XmlElementAttribute("UserPreference")]
        public UserPreference[] UserPreference {
            get {
                return this.userPreferenceField;
            }
            set {
                this.userPreferenceField = value;
            }
        }
    }
}
