namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Request_", Namespace="", IsNullable=false)]
    public class Request {
        
        private UpdatedFieldCollection __UpdatedFields;
        
        private RootControl __RootControl_;
        
        private PRE_ACTION_COMMAND __PRE_ACTION_COMMAND_;
        
        private PRE_ACTION __PRE_ACTION_;
        
        private string __activeAction;
        
        private string __activeActionCommand;
        
        private string __activeControlId;
        
        private string __activeActionCommandArg;
        
        [System.Xml.Serialization.XmlArrayAttribute("UpdatedFields")]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public UpdatedField[] _UpdatedFields {
            get {
                return UpdatedFieldCollection.ToArray(this.__UpdatedFields);
            }
            set {
                this.__UpdatedFields = UpdatedFieldCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public UpdatedFieldCollection UpdatedFields {
            get {
                if ((this.__UpdatedFields == null)) {
                    this.__UpdatedFields = new UpdatedFieldCollection();
                }
                return this.__UpdatedFields;
            }
            set {
                this.__UpdatedFields = value;
            }
        }



        [System.Xml.Serialization.XmlElementAttribute("RootControl_")]
        public RootControl _RootControl_ {
            get {
                return this.__RootControl_;
            }
            set {
                this.__RootControl_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RootControl RootControl_ {
            get {
                if ((this.__RootControl_ == null)) {
                    this.__RootControl_ = new RootControl();
                }
                return this.__RootControl_;
            }
            set {
                this.__RootControl_ = value;
            }
        }



        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_COMMAND_")]
        public PRE_ACTION_COMMAND _PRE_ACTION_COMMAND_ {
            get {
                return this.__PRE_ACTION_COMMAND_;
            }
            set {
                this.__PRE_ACTION_COMMAND_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PRE_ACTION_COMMAND PRE_ACTION_COMMAND_ {
            get {
                if ((this.__PRE_ACTION_COMMAND_ == null)) {
                    this.__PRE_ACTION_COMMAND_ = new PRE_ACTION_COMMAND();
                }
                return this.__PRE_ACTION_COMMAND_;
            }
            set {
                this.__PRE_ACTION_COMMAND_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_")]
        public PRE_ACTION _PRE_ACTION_ {
            get {
                return this.__PRE_ACTION_;
            }
            set {
                this.__PRE_ACTION_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PRE_ACTION PRE_ACTION_ {
            get {
                if ((this.__PRE_ACTION_ == null)) {
                    this.__PRE_ACTION_ = new PRE_ACTION();
                }
                return this.__PRE_ACTION_;
            }
            set {
                this.__PRE_ACTION_ = value;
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
        public string activeActionCommand {
            get {
                return this.__activeActionCommand;
            }
            set {
                this.__activeActionCommand = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string activeControlId {
            get {
                return this.__activeControlId;
            }
            set {
                this.__activeControlId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string activeActionCommandArg {
            get {
                return this.__activeActionCommandArg;
            }
            set {
                this.__activeActionCommandArg = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static Request FromXml(string Xml) {
            return (Request)Serializer.FromXml(Xml, typeof(Request));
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
