namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("WeeklyRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WeeklyRecurrencePattern {

        private int weeksIntervalField;

        private string selectedDaysOfWeekField;

        private bool isEnabledField;

        public WeeklyRecurrencePattern() {
            this.weeksIntervalField = 1;
            this.isEnabledField = false;
        }
        
        [XmlAttribute()]
        public int weeksInterval {
            get {
                return this.weeksIntervalField;
            }
            set {
                this.weeksIntervalField = value;
            }
        }
        
        [XmlAttribute()]
        public string selectedDaysOfWeek {
            get {
                return this.selectedDaysOfWeekField;
            }
            set {
                this.selectedDaysOfWeekField = value;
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
        
        public static WeeklyRecurrencePattern FromXml(string Xml) {
            return ((WeeklyRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(WeeklyRecurrencePattern))));
        }
    }
}
