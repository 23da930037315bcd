namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot(ElementName="RecurrencePattern_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RecurrencePattern {

        private HourlyRecurrencePattern hourlyRecurrencePatternField;

        private DailyRecurrencePattern dailyRecurrencePatternField;

        private WeeklyRecurrencePattern weeklyRecurrencePatternField;

        private MonthlyRecurrencePattern monthlyRecurrencePatternField;

        private YearlyRecurrencePattern yearlyRecurrencePatternField;

        private OneTimeRecurrencePattern oneTimeRecurrencePatternField;

        [XmlElement("HourlyRecurrencePattern_")]
        public HourlyRecurrencePattern _HourlyRecurrencePattern_ {
            get {
                return this.hourlyRecurrencePatternField;
            }
            set {
                this.hourlyRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public HourlyRecurrencePattern HourlyRecurrencePattern_ {
            get {
                if ((this.hourlyRecurrencePatternField == null)) {
                    this.hourlyRecurrencePatternField = new HourlyRecurrencePattern();
                }
                return this.hourlyRecurrencePatternField;
            }
            set {
                this.hourlyRecurrencePatternField = value;
            }
        }
        
        [XmlElement("DailyRecurrencePattern_")]
        public DailyRecurrencePattern _DailyRecurrencePattern_ {
            get {
                return this.dailyRecurrencePatternField;
            }
            set {
                this.dailyRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public DailyRecurrencePattern DailyRecurrencePattern_ {
            get {
                if ((this.dailyRecurrencePatternField == null)) {
                    this.dailyRecurrencePatternField = new DailyRecurrencePattern();
                }
                return this.dailyRecurrencePatternField;
            }
            set {
                this.dailyRecurrencePatternField = value;
            }
        }
        
        [XmlElement("WeeklyRecurrencePattern_")]
        public WeeklyRecurrencePattern _WeeklyRecurrencePattern_ {
            get {
                return this.weeklyRecurrencePatternField;
            }
            set {
                this.weeklyRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public WeeklyRecurrencePattern WeeklyRecurrencePattern_ {
            get {
                if ((this.weeklyRecurrencePatternField == null)) {
                    this.weeklyRecurrencePatternField = new WeeklyRecurrencePattern();
                }
                return this.weeklyRecurrencePatternField;
            }
            set {
                this.weeklyRecurrencePatternField = value;
            }
        }
        
        [XmlElement("MonthlyRecurrencePattern_")]
        public MonthlyRecurrencePattern _MonthlyRecurrencePattern_ {
            get {
                return this.monthlyRecurrencePatternField;
            }
            set {
                this.monthlyRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public MonthlyRecurrencePattern MonthlyRecurrencePattern_ {
            get {
                if ((this.monthlyRecurrencePatternField == null)) {
                    this.monthlyRecurrencePatternField = new MonthlyRecurrencePattern();
                }
                return this.monthlyRecurrencePatternField;
            }
            set {
                this.monthlyRecurrencePatternField = value;
            }
        }
        
        [XmlElement("YearlyRecurrencePattern_")]
        public YearlyRecurrencePattern _YearlyRecurrencePattern_ {
            get {
                return this.yearlyRecurrencePatternField;
            }
            set {
                this.yearlyRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public YearlyRecurrencePattern YearlyRecurrencePattern_ {
            get {
                if ((this.yearlyRecurrencePatternField == null)) {
                    this.yearlyRecurrencePatternField = new YearlyRecurrencePattern();
                }
                return this.yearlyRecurrencePatternField;
            }
            set {
                this.yearlyRecurrencePatternField = value;
            }
        }
        
        [XmlElement("OneTimeRecurrencePattern_")]
        public OneTimeRecurrencePattern _OneTimeRecurrencePattern_ {
            get {
                return this.oneTimeRecurrencePatternField;
            }
            set {
                this.oneTimeRecurrencePatternField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public OneTimeRecurrencePattern OneTimeRecurrencePattern_ {
            get {
                if ((this.oneTimeRecurrencePatternField == null)) {
                    this.oneTimeRecurrencePatternField = new OneTimeRecurrencePattern();
                }
                return this.oneTimeRecurrencePatternField;
            }
            set {
                this.oneTimeRecurrencePatternField = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static RecurrencePattern FromXml(string Xml) {
            return ((RecurrencePattern)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(RecurrencePattern))));
        }
    }
}
