namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("YearlyRecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class YearlyRecurrencePattern {

        private YearlyRecurrencePatternYearlyRecurrenceType yearlyRecurrenceTypeField;

        private int dayOfMonthField;

        private bool dayOfMonthFieldSpecified;

        private KS_DAY_OF_WEEK specificDayField;

        private bool specificDayFieldSpecified;

        private KS_RECURRENCE_CYCLE specificOccuranceField;

        private bool specificOccuranceFieldSpecified;

        private KS_MONTH_OF_YEAR specificMonthField;

        private bool specificMonthFieldSpecified;

        private KS_MONTH_OF_YEAR recurringMonthField;

        private bool recurringMonthFieldSpecified;

        private bool isEnabledField;

        public YearlyRecurrencePattern() {
            this.yearlyRecurrenceTypeField = YearlyRecurrencePatternYearlyRecurrenceType.INTERVAL_DAY_OF_YEAR;
            this.isEnabledField = false;
        }
        
        [XmlAttribute()]
        public YearlyRecurrencePatternYearlyRecurrenceType yearlyRecurrenceType {
            get {
                return this.yearlyRecurrenceTypeField;
            }
            set {
                this.yearlyRecurrenceTypeField = value;
            }
        }
        
        [XmlAttribute()]
        public int dayOfMonth {
            get {
                return this.dayOfMonthField;
            }
            set {
                this.dayOfMonthField = value;
                this.dayOfMonthFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool dayOfMonthSpecified {
            get {
                return this.dayOfMonthFieldSpecified;
            }
            set {
                this.dayOfMonthFieldSpecified = value;
            }
        }
        
        [XmlAttribute()]
        public KS_DAY_OF_WEEK specificDay {
            get {
                return this.specificDayField;
            }
            set {
                this.specificDayField = value;
                this.specificDayFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool specificDaySpecified {
            get {
                return this.specificDayFieldSpecified;
            }
            set {
                this.specificDayFieldSpecified = value;
            }
        }
        
        [XmlAttribute()]
        public KS_RECURRENCE_CYCLE specificOccurance {
            get {
                return this.specificOccuranceField;
            }
            set {
                this.specificOccuranceField = value;
                this.specificOccuranceFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool specificOccuranceSpecified {
            get {
                return this.specificOccuranceFieldSpecified;
            }
            set {
                this.specificOccuranceFieldSpecified = value;
            }
        }
        
        [XmlAttribute()]
        public KS_MONTH_OF_YEAR specificMonth {
            get {
                return this.specificMonthField;
            }
            set {
                this.specificMonthField = value;
                this.specificMonthFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool specificMonthSpecified {
            get {
                return this.specificMonthFieldSpecified;
            }
            set {
                this.specificMonthFieldSpecified = value;
            }
        }
        
        [XmlAttribute()]
        public KS_MONTH_OF_YEAR recurringMonth {
            get {
                return this.recurringMonthField;
            }
            set {
                this.recurringMonthField = value;
                this.recurringMonthFieldSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool recurringMonthSpecified {
            get {
                return this.recurringMonthFieldSpecified;
            }
            set {
                this.recurringMonthFieldSpecified = value;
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
        
        public static YearlyRecurrencePattern FromXml(string Xml) {
            return ((YearlyRecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(YearlyRecurrencePattern))));
        }
    }
}
