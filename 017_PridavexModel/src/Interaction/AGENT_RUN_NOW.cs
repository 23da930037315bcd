namespace Pridavex.Model.Interaction
{

    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AGENT_RUN_NOW_", Namespace="", IsNullable=false)]
    public class AGENT_RUN_NOW : BaseControl {
        
        private bool __skipIfOffline;
        private bool __skipIfOfflineSpecified;
        private AGENT_RUN_NOWDistributionType __distributionType;
        private bool __distributionTypeSpecified;
        private string __distributionStartExclusionTime;
        private string __distributionEndExclusionTime;
        private int __staggerInterval;
        private bool __staggerIntervalSpecified;
        
        [XmlAttributeAttribute()]
        public bool skipIfOffline {
            get {
                return this.__skipIfOffline;
            }
            set {
                this.__skipIfOffline = value;
                this.skipIfOfflineSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool skipIfOfflineSpecified {
            get {
                return this.__skipIfOfflineSpecified;
            }
            set {
                this.__skipIfOfflineSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public AGENT_RUN_NOWDistributionType distributionType {
            get {
                return this.__distributionType;
            }
            set {
                this.__distributionType = value;
                this.distributionTypeSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool distributionTypeSpecified {
            get {
                return this.__distributionTypeSpecified;
            }
            set {
                this.__distributionTypeSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string distributionStartExclusionTime {
            get {
                return this.__distributionStartExclusionTime;
            }
            set {
                this.__distributionStartExclusionTime = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string distributionEndExclusionTime {
            get {
                return this.__distributionEndExclusionTime;
            }
            set {
                this.__distributionEndExclusionTime = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int staggerInterval {
            get {
                return this.__staggerInterval;
            }
            set {
                this.__staggerInterval = value;
                this.staggerIntervalSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool staggerIntervalSpecified {
            get {
                return this.__staggerIntervalSpecified;
            }
            set {
                this.__staggerIntervalSpecified = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public override string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an AGENT_RUN_NOW object
        /// </summary>
        public static AGENT_RUN_NOW FromXml(string Xml) {
            return ((AGENT_RUN_NOW)(Serializer.FromXml(Xml, typeof(AGENT_RUN_NOW))));
        }
    }
}
