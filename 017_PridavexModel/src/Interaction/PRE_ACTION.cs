namespace Pridavex.Model.Interaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_", Namespace="", IsNullable=false)]
    public class PRE_ACTION {
        
        private object __Item;
        
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_CONFIRM_", typeof(PRE_ACTION_CONFIRM))]
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_INPUT_", typeof(PRE_ACTION_INPUT))]
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_ALERT_", typeof(PRE_ACTION_ALERT))]
        public object Item {
            get {
                return this.__Item;
            }
            set {
                this.__Item = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PRE_ACTION FromXml(string Xml) {
            return (PRE_ACTION)Serializer.FromXml(Xml, typeof(PRE_ACTION));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_CONFIRM_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_CONFIRM {
        
        private bool __affirmativeResponse;
        
        private bool __affirmativeResponseSpecified;
        
        private string __title;
        
        private string __text;
        
        private bool __postbackOnNegativeResponse;
        
        private bool __postbackOnNegativeResponseSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool affirmativeResponse {
            get {
                return this.__affirmativeResponse;
            }
            set {
                this.__affirmativeResponse = value;
                this.affirmativeResponseSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool affirmativeResponseSpecified {
            get {
                return this.__affirmativeResponseSpecified;
            }
            set {
                this.__affirmativeResponseSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool postbackOnNegativeResponse {
            get {
                return this.__postbackOnNegativeResponse;
            }
            set {
                this.__postbackOnNegativeResponse = value;
                this.postbackOnNegativeResponseSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool postbackOnNegativeResponseSpecified {
            get {
                return this.__postbackOnNegativeResponseSpecified;
            }
            set {
                this.__postbackOnNegativeResponseSpecified = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PRE_ACTION_CONFIRM FromXml(string Xml) {
            return (PRE_ACTION_CONFIRM)Serializer.FromXml(Xml, typeof(PRE_ACTION_CONFIRM));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xs" +
                    "d";
            }
            set {
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_INPUT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_INPUT {
        
        private PRE_ACTION_INPUT_PROMPT __PRE_ACTION_INPUT_PROMPT_;
        
        private string __title;
        
        private string __text;
        
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_INPUT_PROMPT_")]
        public PRE_ACTION_INPUT_PROMPT _PRE_ACTION_INPUT_PROMPT_ {
            get {
                return this.__PRE_ACTION_INPUT_PROMPT_;
            }
            set {
                this.__PRE_ACTION_INPUT_PROMPT_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PRE_ACTION_INPUT_PROMPT PRE_ACTION_INPUT_PROMPT_ {
            get {
                if ((this.__PRE_ACTION_INPUT_PROMPT_ == null))
                    this.__PRE_ACTION_INPUT_PROMPT_ = new PRE_ACTION_INPUT_PROMPT();
                return this.__PRE_ACTION_INPUT_PROMPT_;
            }
            set {
                this.__PRE_ACTION_INPUT_PROMPT_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PRE_ACTION_INPUT FromXml(string Xml) {
            return (PRE_ACTION_INPUT)Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xs" +
                    "d";
            }
            set {
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_INPUT_PROMPT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_INPUT_PROMPT {
        
        private string __fieldName;
        
        private string __value;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fieldName {
            get {
                return this.__fieldName;
            }
            set {
                this.__fieldName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.__value;
            }
            set {
                this.__value = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PRE_ACTION_INPUT_PROMPT FromXml(string Xml) {
            return (PRE_ACTION_INPUT_PROMPT)Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT_PROMPT));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_ALERT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_ALERT {
        
        private string __title;
        
        private string __text;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static PRE_ACTION_ALERT FromXml(string Xml) {
            return (PRE_ACTION_ALERT)Serializer.FromXml(Xml, typeof(PRE_ACTION_ALERT));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xs" +
                    "d";
            }
            set {
            }
        }
    }
}
