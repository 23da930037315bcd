namespace Pridavex.Model.User {
    using System.Xml.Serialization;
    using Pridavex.Model.Contexts;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class User {
        
        private Pridavex.Model.Application.Application[] applicationsField;
        
        private UserPreference[] userPreferencesField;
        
        private Role[] rolesField;
        
        private string idField;
        
        private string nameField;
        
        private string languageField;
        
        private KS_GLOBAL_TRUE_FALSE allowLanguageSpecificationField;
        
        private KS_GLOBAL_TRUE_FALSE displayRawErrorField;
        
        private string currentRoleField;
        
        private UserCurrentTimeZone currentTimeZoneField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Pridavex.Model.Application.Application[] Applications {
            get {
                return this.applicationsField;
            }
            set {
                this.applicationsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UserPreference[] UserPreferences {
            get {
                return this.userPreferencesField;
            }
            set {
                this.userPreferencesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Role[] Roles {
            get {
                return this.rolesField;
            }
            set {
                this.rolesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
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
        public string language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_GLOBAL_TRUE_FALSE allowLanguageSpecification {
            get {
                return this.allowLanguageSpecificationField;
            }
            set {
                this.allowLanguageSpecificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_GLOBAL_TRUE_FALSE displayRawError {
            get {
                return this.displayRawErrorField;
            }
            set {
                this.displayRawErrorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string currentRole {
            get {
                return this.currentRoleField;
            }
            set {
                this.currentRoleField = value;
            }
        }

        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public UserCurrentTimeZone currentTimeZone {
            get {
                return this.currentTimeZoneField;
            }
            set {
                this.currentTimeZoneField = value;
            }
        }
    }
}
