namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("MonthlyRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MonthlyRecurrencePattern {

        private int monthsIntervalField;

        private bool isEnabledField;

        public MonthlyRecurrencePattern() {
            this.monthsIntervalField = 1;
            this.isEnabledField = true;
        }
        
        [XmlAttribute()]
        public int monthsInterval {
            get {
                return this.monthsIntervalField;
            }
            set {
                this.monthsIntervalField = value;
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
        
        public static MonthlyRecurrencePattern FromXml(string Xml) {
            return ((MonthlyRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(MonthlyRecurrencePattern))));
        }
    }
}
