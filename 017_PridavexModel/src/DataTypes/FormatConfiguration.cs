namespace Pridavex.Model.DataTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class FormatConfiguration {
        
        private CultureFormat[] cultureFormatsField;
        
        private string nameField;
        
        private string maskField;
        
        private string unmaskRegexField;
        
        private int scaleField;
        
        private bool scaleFieldSpecified;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public CultureFormat[] CultureFormats {
            get {
                return this.cultureFormatsField;
            }
            set {
                this.cultureFormatsField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int scale {
            get {
                return this.scaleField;
            }
            set {
                this.scaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool scaleSpecified {
            get {
                return this.scaleFieldSpecified;
            }
            set {
                this.scaleFieldSpecified = value;
            }
        }
    }
}
