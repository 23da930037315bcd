namespace Pridavex.Model.DataTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CultureFormat {
        
        private string cultureNameField;
        
        private string maskField;
        
        private string unmaskRegexField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cultureName {
            get {
                return this.cultureNameField;
            }
            set {
                this.cultureNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mask {
            get {
                return this.maskField;
            }
            set {
                this.maskField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unmaskRegex {
            get {
                return this.unmaskRegexField;
            }
            set {
                this.unmaskRegexField = value;
            }
        }
    }
}
