namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_CONDITIONS_", Namespace="", IsNullable=false)]
    public class FLOWCHART_CONDITIONS {
        
        private FLOWCHART_CONDITIONCollection __FLOWCHART_CONDITION_;
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_CONDITION_")]
        public FLOWCHART_CONDITION[] _FLOWCHART_CONDITION_ {
            get {
                return FLOWCHART_CONDITIONCollection.ToArray(__FLOWCHART_CONDITION_);
            }
            set {
                __FLOWCHART_CONDITION_ = FLOWCHART_CONDITIONCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_CONDITIONCollection FLOWCHART_CONDITION_ {
            get {
                if ((this.__FLOWCHART_CONDITION_ == null)) {
                    this.__FLOWCHART_CONDITION_ = new FLOWCHART_CONDITIONCollection();
                }
                return this.__FLOWCHART_CONDITION_;
            }
            set {
                this.__FLOWCHART_CONDITION_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_CONDITIONS FromXml(string Xml) {
            return ((FLOWCHART_CONDITIONS)(Serializer.FromXml(Xml, typeof(FLOWCHART_CONDITIONS))));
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
