namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlType(AnonymousType=true)]
    [XmlRoot(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TIME_ZONE_ : RADIOBUTTON_GROUP {

        private bool useAgentTimezonesField;

        public TIME_ZONE_() {
            this.useAgentTimezonesField = false;
        }

        [XmlAttribute()]
        public bool useAgentTimezones {
            get {
                return this.useAgentTimezonesField;
            }
            set {
                this.useAgentTimezonesField = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static TIME_ZONE_ FromXml(string Xml) {
            return ((TIME_ZONE_)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(TIME_ZONE_))));
        }
    }
}
