namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_ELSE_", Namespace="", IsNullable=false)]
    public class FLOWCHART_ELSE {
        
        private FLOWCHART_PROCEDURE_NODECollection __FLOWCHART_PROCEDURE_NODES_;
        
        private bool __isDisabled;
        
        private bool __isDisabledSpecified;
        
        private string __description;
        
        [System.Xml.Serialization.XmlArrayAttribute("FLOWCHART_PROCEDURE_NODES_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_PROCEDURE_NODE_", IsNullable=false)]
        public FLOWCHART_PROCEDURE_NODE[] _FLOWCHART_PROCEDURE_NODES_ {
            get {
                return FLOWCHART_PROCEDURE_NODECollection.ToArray(__FLOWCHART_PROCEDURE_NODES_);
            }
            set {
                __FLOWCHART_PROCEDURE_NODES_ = FLOWCHART_PROCEDURE_NODECollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_PROCEDURE_NODECollection FLOWCHART_PROCEDURE_NODES_ {
            get {
                if ((this.__FLOWCHART_PROCEDURE_NODES_ == null)) {
                    this.__FLOWCHART_PROCEDURE_NODES_ = new FLOWCHART_PROCEDURE_NODECollection();
                }
                return this.__FLOWCHART_PROCEDURE_NODES_;
            }
            set {
                this.__FLOWCHART_PROCEDURE_NODES_ = value;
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
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_ELSE FromXml(string Xml) {
            return ((FLOWCHART_ELSE)(Serializer.FromXml(Xml, typeof(FLOWCHART_ELSE))));
        }
    }
}
