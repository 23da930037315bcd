namespace Pridavex.Model.DataTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class DataTypeConfigurations {
        
        private DataTypeConfiguration[] dataTypeConfigurationField;
        
        [System.Xml.Serialization.XmlElementAttribute("DataTypeConfiguration")]
        public DataTypeConfiguration[] DataTypeConfiguration {
            get {
                return this.dataTypeConfigurationField;
            }
            set {
                this.dataTypeConfigurationField = value;
            }
        }
    }
}
