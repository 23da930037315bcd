namespace Pridavex.Model.Interaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ActionCommand_", Namespace="", IsNullable=false)]
    public class ActionCommand {
        
        private PRE_ACTION_COMMAND __PRE_ACTION_COMMAND_;
        
        private bool __isDisabled;
        
        private bool __isDisabledSpecified;
        
        private bool __isVisible;
        
        private bool __isVisibleSpecified;
        
        private string __commandName;
        
        private string __caption;
        
        private string __description;
        
        private string __image;
        
        private KS_ACTIONCOMMAND_DISPLAY_TYPE __displayMode;
        
        private bool __displayModeSpecified;
        
        private bool __requiresWebValidation;
        
        private bool __requiresWebValidationSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_COMMAND_")]
        public PRE_ACTION_COMMAND _PRE_ACTION_COMMAND_ {
            get {
                return this.__PRE_ACTION_COMMAND_;
            }
            set {
                this.__PRE_ACTION_COMMAND_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PRE_ACTION_COMMAND PRE_ACTION_COMMAND_ {
            get {
                if ((this.__PRE_ACTION_COMMAND_ == null))
                    this.__PRE_ACTION_COMMAND_ = new PRE_ACTION_COMMAND();
                return this.__PRE_ACTION_COMMAND_;
            }
            set {
                this.__PRE_ACTION_COMMAND_ = value;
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
        public bool isVisible {
            get {
                return this.__isVisible;
            }
            set {
                this.__isVisible = value;
                this.isVisibleSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isVisibleSpecified {
            get {
                return this.__isVisibleSpecified;
            }
            set {
                this.__isVisibleSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string commandName {
            get {
                return this.__commandName;
            }
            set {
                this.__commandName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string caption {
            get {
                return this.__caption;
            }
            set {
                this.__caption = value;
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
        public KS_ACTIONCOMMAND_DISPLAY_TYPE displayMode {
            get {
                return this.__displayMode;
            }
            set {
                this.__displayMode = value;
                this.displayModeSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool displayModeSpecified {
            get {
                return this.__displayModeSpecified;
            }
            set {
                this.__displayModeSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool requiresWebValidation {
            get {
                return this.__requiresWebValidation;
            }
            set {
                this.__requiresWebValidation = value;
                this.requiresWebValidationSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool requiresWebValidationSpecified {
            get {
                return this.__requiresWebValidationSpecified;
            }
            set {
                this.__requiresWebValidationSpecified = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ActionCommand FromXml(string Xml) {
            return (ActionCommand)Serializer.FromXml(Xml, typeof(ActionCommand));
        }
    }
}
