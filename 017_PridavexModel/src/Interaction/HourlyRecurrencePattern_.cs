namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("HourlyRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HourlyRecurrencePattern {

        private int hoursIntervalField;

        private bool isEnabledField;

        public HourlyRecurrencePattern() {
            this.hoursIntervalField = 1;
            this.isEnabledField = true;
        }
        
        [XmlAttribute()]
        public int hoursInterval {
            get {
                return this.hoursIntervalField;
            }
            set {
                this.hoursIntervalField = value;
            }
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
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static HourlyRecurrencePattern FromXml(string Xml) {
            return ((HourlyRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(HourlyRecurrencePattern))));
        }
    }
}
