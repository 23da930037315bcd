namespace Pridavex.Model.DataTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CultureFormats {
        
        private CultureFormat[] cultureFormatField;
        
        [System.Xml.Serialization.XmlElementAttribute("CultureFormat")]
        public CultureFormat[] CultureFormat {
            get {
                return this.cultureFormatField;
            }
            set {
                this.cultureFormatField = value;
            }
        }
    }
}
