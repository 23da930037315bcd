namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_PROCEDURE_NODES_", Namespace="", IsNullable=false)]
    public class FLOWCHART_PROCEDURE_NODES {
        
        private FLOWCHART_PROCEDURE_NODECollection __FLOWCHART_PROCEDURE_NODE_;
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_PROCEDURE_NODE_")]
        public FLOWCHART_PROCEDURE_NODE[] _FLOWCHART_PROCEDURE_NODE_ {
            get {
                return FLOWCHART_PROCEDURE_NODECollection.ToArray(__FLOWCHART_PROCEDURE_NODE_);
            }
            set {
                __FLOWCHART_PROCEDURE_NODE_ = FLOWCHART_PROCEDURE_NODECollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_PROCEDURE_NODECollection FLOWCHART_PROCEDURE_NODE_ {
            get {
                if ((this.__FLOWCHART_PROCEDURE_NODE_ == null)) {
                    this.__FLOWCHART_PROCEDURE_NODE_ = new FLOWCHART_PROCEDURE_NODECollection();
                }
                return this.__FLOWCHART_PROCEDURE_NODE_;
            }
            set {
                this.__FLOWCHART_PROCEDURE_NODE_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_PROCEDURE_NODES FromXml(string Xml) {
            return ((FLOWCHART_PROCEDURE_NODES)(Serializer.FromXml(Xml, typeof(FLOWCHART_PROCEDURE_NODES))));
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
