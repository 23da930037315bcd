namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [XmlRoot("ExclusionConfiguration_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ExclusionConfiguration {

        private bool skipIfOfflineField;

        private bool powerUpIfOfflineField;

        private bool distributeStartingTimesField;

        private ExclusionConfigurationDistributionType distributionTypeField;

        private bool includeEvenStaggerField;

        private int staggerIntervalField;

        private bool includeExclusionRangeField;

        private bool exclusionRangeField;

        private string exclusionStartTimeField;

        private string exclusionEndTimeField;

        public ExclusionConfiguration() {
            this.skipIfOfflineField = false;
            this.powerUpIfOfflineField = false;
            this.distributeStartingTimesField = false;
            this.distributionTypeField = ExclusionConfigurationDistributionType.BY_TIME;
            this.includeEvenStaggerField = false;
            this.staggerIntervalField = 0;
            this.includeExclusionRangeField = false;
            this.exclusionRangeField = false;
        }
        
        [XmlAttribute()]
        public bool skipIfOffline {
            get {
                return this.skipIfOfflineField;
            }
            set {
                this.skipIfOfflineField = value;
            }
        }
        
        [XmlAttribute()]
        public bool powerUpIfOffline {
            get {
                return this.powerUpIfOfflineField;
            }
            set {
                this.powerUpIfOfflineField = value;
            }
        }
        
        [XmlAttribute()]
        public bool distributeStartingTimes {
            get {
                return this.distributeStartingTimesField;
            }
            set {
                this.distributeStartingTimesField = value;
            }
        }
        
        [XmlAttribute()]
        public ExclusionConfigurationDistributionType distributionType {
            get {
                return this.distributionTypeField;
            }
            set {
                this.distributionTypeField = value;
            }
        }
        
        [XmlAttribute()]
        public bool includeEvenStagger {
            get {
                return this.includeEvenStaggerField;
            }
            set {
                this.includeEvenStaggerField = value;
            }
        }
        
        [XmlAttribute()]
        public int staggerInterval {
            get {
                return this.staggerIntervalField;
            }
            set {
                this.staggerIntervalField = value;
            }
        }
        
        [XmlAttribute()]
        public bool includeExclusionRange {
            get {
                return this.includeExclusionRangeField;
            }
            set {
                this.includeExclusionRangeField = value;
            }
        }
        
        [XmlAttribute()]
        public bool exclusionRange {
            get {
                return this.exclusionRangeField;
            }
            set {
                this.exclusionRangeField = value;
            }
        }
        
        [XmlAttribute()]
        public string exclusionStartTime {
            get {
                return this.exclusionStartTimeField;
            }
            set {
                this.exclusionStartTimeField = value;
            }
        }
        
        [XmlAttribute()]
        public string exclusionEndTime {
            get {
                return this.exclusionEndTimeField;
            }
            set {
                this.exclusionEndTimeField = value;
            }
        }

        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ExclusionConfiguration FromXml(string Xml) {
            return ((ExclusionConfiguration)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(ExclusionConfiguration))));
        }
    }
}
