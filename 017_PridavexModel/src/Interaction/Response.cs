namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Response_", Namespace="", IsNullable=false)]
    public class Response {
        
        private InteractiveInterface __InteractiveInterface_;
        
        private string __id;
        
        private string __activeAction;
        
        private KS_RESPONSE_CODES __responseCode;
        
        private string __responseMessage;
        
        private string __conduit;
        
        private string __className;
        
        private string __plugin;
        
        [System.Xml.Serialization.XmlElementAttribute("InteractiveInterface_")]
        public InteractiveInterface _InteractiveInterface_ {
            get {
                return this.__InteractiveInterface_;
            }
            set {
                this.__InteractiveInterface_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public InteractiveInterface InteractiveInterface_ {
            get {
                if ((this.__InteractiveInterface_ == null)) {
                    this.__InteractiveInterface_ = new InteractiveInterface();
                }
                return this.__InteractiveInterface_;
            }
            set {
                this.__InteractiveInterface_ = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string activeAction {
            get {
                return this.__activeAction;
            }
            set {
                this.__activeAction = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_RESPONSE_CODES responseCode {
            get {
                return this.__responseCode;
            }
            set {
                this.__responseCode = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string responseMessage {
            get {
                return this.__responseMessage;
            }
            set {
                this.__responseMessage = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string conduit {
            get {
                return this.__conduit;
            }
            set {
                this.__conduit = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            get {
                return this.__className;
            }
            set {
                this.__className = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string plugin {
            get {
                return this.__plugin;
            }
            set {
                this.__plugin = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static Response FromXml(string Xml) {
            return (Response)Serializer.FromXml(Xml, typeof(Response));
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog" +
                    ".xsd";
            }
            set {
            }
        }
    }
}
