namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_STEP_", Namespace="", IsNullable=false)]
    public class FLOWCHART_STEP {
        
        private FLOWCHART_PARAMETERCollection __FLOWCHART_PARAMETERS_;
        
        private DependentControlSettingCollection __DependentControlSetting_;
        
        private bool __isDisabled;
        
        private bool __isDisabledSpecified;
        
        private string __name;
        
        private string __prompt;
        
        private string __description;
        
        private string __image;
        
        private bool __continueOnFail;
        
        private bool __continueOnFailSpecified;
        
        private string __stepNameTemplate;
        
        [System.Xml.Serialization.XmlArrayAttribute("FLOWCHART_PARAMETERS_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_PARAMETER_", IsNullable=false)]
        public FLOWCHART_PARAMETER[] _FLOWCHART_PARAMETERS_ {
            get {
                return FLOWCHART_PARAMETERCollection.ToArray(__FLOWCHART_PARAMETERS_);
            }
            set {
                __FLOWCHART_PARAMETERS_ = FLOWCHART_PARAMETERCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_PARAMETERCollection FLOWCHART_PARAMETERS_ {
            get {
                if ((this.__FLOWCHART_PARAMETERS_ == null)) {
                    this.__FLOWCHART_PARAMETERS_ = new FLOWCHART_PARAMETERCollection();
                }
                return this.__FLOWCHART_PARAMETERS_;
            }
            set {
                this.__FLOWCHART_PARAMETERS_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DependentControlSetting_")]
        public DependentControlSetting[] _DependentControlSetting_ {
            get {
                return DependentControlSettingCollection.ToArray(__DependentControlSetting_);
            }
            set {
                __DependentControlSetting_ = DependentControlSettingCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DependentControlSettingCollection DependentControlSetting_ {
            get {
                if ((this.__DependentControlSetting_ == null)) {
                    this.__DependentControlSetting_ = new DependentControlSettingCollection();
                }
                return this.__DependentControlSetting_;
            }
            set {
                this.__DependentControlSetting_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isDisabled {
            get {
                return this.__isDisabled;
            }
            set {
                this.__isDisabled = value;
                this.isDisabledSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isDisabledSpecified {
            get {
                return this.__isDisabledSpecified;
            }
            set {
                this.__isDisabledSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string prompt {
            get {
                return this.__prompt;
            }
            set {
                this.__prompt = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image {
            get {
                return this.__image;
            }
            set {
                this.__image = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool continueOnFail {
            get {
                return this.__continueOnFail;
            }
            set {
                this.__continueOnFail = value;
                this.continueOnFailSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool continueOnFailSpecified {
            get {
                return this.__continueOnFailSpecified;
            }
            set {
                this.__continueOnFailSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stepNameTemplate {
            get {
                return this.__stepNameTemplate;
            }
            set {
                this.__stepNameTemplate = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_STEP FromXml(string Xml) {
            return ((FLOWCHART_STEP)(Serializer.FromXml(Xml, typeof(FLOWCHART_STEP))));
        }
    }
}
