namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("DailyRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DailyRecurrencePattern {

        private int daysIntervalField;

        private bool isEnabledField;

        public DailyRecurrencePattern() {
            this.daysIntervalField = 1;
            this.isEnabledField = true;
        }
        
        [XmlAttribute()]
        public int daysInterval {
            get {
                return this.daysIntervalField;
            }
            set {
                this.daysIntervalField = value;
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
        
        public static DailyRecurrencePattern FromXml(string Xml) {
            return ((DailyRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DailyRecurrencePattern))));
        }
    }
}
