namespace Pridavex.Model.DataTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class FormatConfigurations {
        
        private FormatConfiguration[] formatConfigurationField;
        
        [System.Xml.Serialization.XmlElementAttribute("FormatConfiguration")]
        public FormatConfiguration[] FormatConfiguration {
            get {
                return this.formatConfigurationField;
            }
            set {
                this.formatConfigurationField = value;
            }
        }
    }
}
