namespace Pridavex.Model.Interaction
{

    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_COMMAND_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_COMMAND {
        
        private object __Item;
        
        [XmlElementAttribute("PRE_ACTION_COMMAND_CONFIRM_", typeof(PRE_ACTION_COMMAND_CONFIRM))]
        [XmlElementAttribute("PRE_ACTION_COMMAND_ALERT_", typeof(PRE_ACTION_COMMAND_ALERT))]
        [XmlElementAttribute("PRE_ACTION_COMMAND_INPUT_", typeof(PRE_ACTION_COMMAND_INPUT))]
        public object Item {
            get {
                return this.__Item;
            }
            set {
                this.__Item = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an PRE_ACTION_COMMAND object
        /// </summary>
        public static PRE_ACTION_COMMAND FromXml(string Xml) {
            return ((PRE_ACTION_COMMAND)(Serializer.FromXml(Xml, typeof(PRE_ACTION_COMMAND))));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_COMMAND_CONFIRM_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_COMMAND_CONFIRM {
        
        private string __title;
        private string __text;
        private bool __postbackOnNegativeResponse;
        private bool __postbackOnNegativeResponseSpecified;
        private bool __affirmativeResponse;
        private bool __affirmativeResponseSpecified;
        
        [XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool postbackOnNegativeResponse {
            get {
                return this.__postbackOnNegativeResponse;
            }
            set {
                this.__postbackOnNegativeResponse = value;
                this.postbackOnNegativeResponseSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool postbackOnNegativeResponseSpecified {
            get {
                return this.__postbackOnNegativeResponseSpecified;
            }
            set {
                this.__postbackOnNegativeResponseSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool affirmativeResponse {
            get {
                return this.__affirmativeResponse;
            }
            set {
                this.__affirmativeResponse = value;
                this.affirmativeResponseSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool affirmativeResponseSpecified {
            get {
                return this.__affirmativeResponseSpecified;
            }
            set {
                this.__affirmativeResponseSpecified = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an PRE_ACTION_COMMAND_CONFIRM object
        /// </summary>
        public static PRE_ACTION_COMMAND_CONFIRM FromXml(string Xml) {
            return ((PRE_ACTION_COMMAND_CONFIRM)(Serializer.FromXml(Xml, typeof(PRE_ACTION_COMMAND_CONFIRM))));
        }
        
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_COMMAND_ALERT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_COMMAND_ALERT {
        
        private string __title;
        private string __text;
        
        [XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an PRE_ACTION_COMMAND_ALERT object
        /// </summary>
        public static PRE_ACTION_COMMAND_ALERT FromXml(string Xml) {
            return ((PRE_ACTION_COMMAND_ALERT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_COMMAND_ALERT))));
        }
        
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_COMMAND_INPUT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_COMMAND_INPUT {
        
        private PRE_ACTION_COMMAND_INPUT_PROMPT __PRE_ACTION_COMMAND_INPUT_PROMPT_;
        private string __title;
        private string __text;
        
        [XmlElementAttribute("PRE_ACTION_COMMAND_INPUT_PROMPT_")]
        public PRE_ACTION_COMMAND_INPUT_PROMPT _PRE_ACTION_COMMAND_INPUT_PROMPT_ {
            get {
                return this.__PRE_ACTION_COMMAND_INPUT_PROMPT_;
            }
            set {
                this.__PRE_ACTION_COMMAND_INPUT_PROMPT_ = value;
            }
        }

        [XmlIgnoreAttribute()]
        public PRE_ACTION_COMMAND_INPUT_PROMPT PRE_ACTION_COMMAND_INPUT_PROMPT_ {
            get {
                if ((__PRE_ACTION_COMMAND_INPUT_PROMPT_ == null)) {
                    __PRE_ACTION_COMMAND_INPUT_PROMPT_ = new PRE_ACTION_COMMAND_INPUT_PROMPT();
                }
                return __PRE_ACTION_COMMAND_INPUT_PROMPT_;
            }
            set {
                __PRE_ACTION_COMMAND_INPUT_PROMPT_ = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string text {
            get {
                return this.__text;
            }
            set {
                this.__text = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an PRE_ACTION_COMMAND_INPUT object
        /// </summary>
        public static PRE_ACTION_COMMAND_INPUT FromXml(string Xml) {
            return ((PRE_ACTION_COMMAND_INPUT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_COMMAND_INPUT))));
        }
        
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_COMMAND_INPUT_PROMPT_", Namespace="", IsNullable=false)]
    public class PRE_ACTION_COMMAND_INPUT_PROMPT {
        
        private string __fieldName;
        private string __value;
        
        [XmlAttributeAttribute()]
        public string fieldName {
            get {
                return this.__fieldName;
            }
            set {
                this.__fieldName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string value {
            get {
                return this.__value;
            }
            set {
                this.__value = value;
            }
        }

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an PRE_ACTION_COMMAND_INPUT_PROMPT object
        /// </summary>
        public static PRE_ACTION_COMMAND_INPUT_PROMPT FromXml(string Xml) {
            return ((PRE_ACTION_COMMAND_INPUT_PROMPT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_COMMAND_INPUT_PROMPT))));
        }
    }
}
