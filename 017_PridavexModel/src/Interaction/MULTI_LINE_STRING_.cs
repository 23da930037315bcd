namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("MULTI_LINE_STRING_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MULTI_LINE_STRING : SingleValueBaseControl {

        private int rowsField;

        private bool rowsFieldSpecified;

        [XmlAttribute()]
        public int rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
                this.rowsFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool rowsSpecified {
            get {
                return this.rowsFieldSpecified;
            }
            set {
                this.rowsFieldSpecified = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static MULTI_LINE_STRING FromXml(string Xml) {
            return ((MULTI_LINE_STRING)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(MULTI_LINE_STRING))));
        }

        [XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }
}
