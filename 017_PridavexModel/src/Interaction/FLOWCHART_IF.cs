namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_IF_", Namespace="", IsNullable=false)]
    public class FLOWCHART_IF {
        
        private FLOWCHART_CONDITION __FLOWCHART_CONDITION_;
        
        private FLOWCHART_THEN __FLOWCHART_THEN_;
        
        private FLOWCHART_ELSE __FLOWCHART_ELSE_;
        
        private bool __isDisabled;
        
        private bool __isDisabledSpecified;
        
        private string __description;
        
        private bool __includeElse;
        
        private bool __includeElseSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_CONDITION_")]
        public FLOWCHART_CONDITION _FLOWCHART_CONDITION_ {
            get {
                return this.__FLOWCHART_CONDITION_;
            }
            set {
                this.__FLOWCHART_CONDITION_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_CONDITION FLOWCHART_CONDITION_ {
            get {
                if ((this.__FLOWCHART_CONDITION_ == null)) {
                    this.__FLOWCHART_CONDITION_ = new FLOWCHART_CONDITION();
                }
                return this.__FLOWCHART_CONDITION_;
            }
            set {
                this.__FLOWCHART_CONDITION_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_THEN_")]
        public FLOWCHART_THEN _FLOWCHART_THEN_ {
            get {
                return this.__FLOWCHART_THEN_;
            }
            set {
                this.__FLOWCHART_THEN_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_THEN FLOWCHART_THEN_ {
            get {
                if ((this.__FLOWCHART_THEN_ == null)) {
                    this.__FLOWCHART_THEN_ = new FLOWCHART_THEN();
                }
                return this.__FLOWCHART_THEN_;
            }
            set {
                this.__FLOWCHART_THEN_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_ELSE_")]
        public FLOWCHART_ELSE _FLOWCHART_ELSE_ {
            get {
                return this.__FLOWCHART_ELSE_;
            }
            set {
                this.__FLOWCHART_ELSE_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_ELSE FLOWCHART_ELSE_ {
            get {
                if ((this.__FLOWCHART_ELSE_ == null)) {
                    this.__FLOWCHART_ELSE_ = new FLOWCHART_ELSE();
                }
                return this.__FLOWCHART_ELSE_;
            }
            set {
                this.__FLOWCHART_ELSE_ = value;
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
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool includeElse {
            get {
                return this.__includeElse;
            }
            set {
                this.__includeElse = value;
                this.includeElseSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeElseSpecified {
            get {
                return this.__includeElseSpecified;
            }
            set {
                this.__includeElseSpecified = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_IF FromXml(string Xml) {
            return ((FLOWCHART_IF)(Serializer.FromXml(Xml, typeof(FLOWCHART_IF))));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }
}
