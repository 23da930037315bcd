namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_CATCH_", Namespace="", IsNullable=false)]
    public class FLOWCHART_CATCH {
        
        private FLOWCHART_STEPCollection __FLOWCHART_STEP_;
        
        private string __description;
        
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
        
        public static FLOWCHART_CATCH FromXml(string Xml) {
            return ((FLOWCHART_CATCH)(Serializer.FromXml(Xml, typeof(FLOWCHART_CATCH))));
        }
    }
}
