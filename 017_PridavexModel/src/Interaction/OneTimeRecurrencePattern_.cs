namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("OneTimeRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class OneTimeRecurrencePattern {

        private bool isEnabledField;

        private bool onNextRebootField;

        private bool configureOnNextRebootField;

        public OneTimeRecurrencePattern() {
            this.isEnabledField = true;
            this.onNextRebootField = false;
            this.configureOnNextRebootField = false;
        }
        
        [XmlAttribute()]
        public bool isEnabled {
            get {
                return this.isEnabledField;
            }
            set {
                this.isEnabledField = value;
            }
        }
        
        [XmlAttribute()]
        public bool onNextReboot {
            get {
                return this.onNextRebootField;
            }
            set {
                this.onNextRebootField = value;
            }
        }
        
        [XmlAttribute()]
        public bool configureOnNextReboot {
            get {
                return this.configureOnNextRebootField;
            }
            set {
                this.configureOnNextRebootField = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static OneTimeRecurrencePattern FromXml(string Xml) {
            return ((OneTimeRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(OneTimeRecurrencePattern))));
        }
    }
}
