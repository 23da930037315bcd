namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_PROCEDURE_", Namespace="", IsNullable=false)]
    public class FLOWCHART_PROCEDURE {
        
        private FLOWCHART_PROCEDURE_NODECollection __FLOWCHART_PROCEDURE_NODES_;
        
        private FLOWCHART_CATCH __FLOWCHART_CATCH_;
        
        private decimal __id;
        
        private bool __idSpecified;
        
        private decimal __folderId;
        
        private string __name;
        
        private string __description;
        
        private KS_PROCEDURE_TYPE __procedureType;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_CATCH_")]
        public FLOWCHART_CATCH _FLOWCHART_CATCH_ {
            get {
                return this.__FLOWCHART_CATCH_;
            }
            set {
                this.__FLOWCHART_CATCH_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_CATCH FLOWCHART_CATCH_ {
            get {
                if ((this.__FLOWCHART_CATCH_ == null)) {
                    this.__FLOWCHART_CATCH_ = new FLOWCHART_CATCH();
                }
                return this.__FLOWCHART_CATCH_;
            }
            set {
                this.__FLOWCHART_CATCH_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
                this.idSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.__idSpecified;
            }
            set {
                this.__idSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal folderId {
            get {
                return this.__folderId;
            }
            set {
                this.__folderId = value;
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
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_PROCEDURE_TYPE procedureType {
            get {
                return this.__procedureType;
            }
            set {
                this.__procedureType = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_PROCEDURE FromXml(string Xml) {
            return ((FLOWCHART_PROCEDURE)(Serializer.FromXml(Xml, typeof(FLOWCHART_PROCEDURE))));
        }
    }
}
