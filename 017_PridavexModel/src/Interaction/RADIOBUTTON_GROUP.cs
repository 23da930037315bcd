namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("RADIOBUTTON_GROUP_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RADIOBUTTON_GROUP : SingleValueBaseControl {

        private LIST listField;

        private KS_GLOBAL_ORIENTATION orientationField;

        private bool orientationFieldSpecified;

        [XmlElement("LIST_")]
        public LIST _LIST_ {
            get {
                return this.listField;
            }
            set {
                this.listField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public LIST LIST_ {
            get {
                if ((this.listField == null)) {
                    this.listField = new LIST();
                }
                return this.listField;
            }
            set {
                this.listField = value;
            }
        }
        
        [XmlAttribute()]
        public KS_GLOBAL_ORIENTATION orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
                this.orientationFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool orientationSpecified {
            get {
                return this.orientationFieldSpecified;
            }
            set {
                this.orientationFieldSpecified = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static RADIOBUTTON_GROUP FromXml(string Xml) {
            return ((RADIOBUTTON_GROUP)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(RADIOBUTTON_GROUP))));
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
