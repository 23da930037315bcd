namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_STEPS_", Namespace="", IsNullable=false)]
    public class FLOWCHART_STEPS {
        
        private FLOWCHART_STEPCollection __FLOWCHART_STEP_;
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_STEP_")]
        public FLOWCHART_STEP[] _FLOWCHART_STEP_ {
            get {
                return FLOWCHART_STEPCollection.ToArray(__FLOWCHART_STEP_);
            }
            set {
                __FLOWCHART_STEP_ = FLOWCHART_STEPCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_STEPCollection FLOWCHART_STEP_ {
            get {
                if ((this.__FLOWCHART_STEP_ == null)) {
                    this.__FLOWCHART_STEP_ = new FLOWCHART_STEPCollection();
                }
                return this.__FLOWCHART_STEP_;
            }
            set {
                this.__FLOWCHART_STEP_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_STEPS FromXml(string Xml) {
            return ((FLOWCHART_STEPS)(Serializer.FromXml(Xml, typeof(FLOWCHART_STEPS))));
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
