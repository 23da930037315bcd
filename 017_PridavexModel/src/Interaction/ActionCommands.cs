namespace Pridavex.Model.Interaction
{

    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ActionCommands_", Namespace="", IsNullable=false)]
    public class ActionCommands {
        
        private ActionCommandCollection __ActionCommand_;
        private string __id;
        private KS_ACTIONCOMMAND_ORIENTATION __orientation;
        private bool __orientationFieldSpecified;
        
        [XmlElementAttribute("ActionCommand_")]
        public ActionCommand[] _ActionCommand_ {
            get {
                return ActionCommandCollection.ToArray(__ActionCommand_);
            }
            set {
                __ActionCommand_ = ActionCommandCollection.FromArray(value);
            }
        }

        [XmlIgnoreAttribute()]
        public ActionCommandCollection ActionCommand_ {
            get {
                if ((__ActionCommand_ == null)) {
                    __ActionCommand_ = new ActionCommandCollection();
                }
                return __ActionCommand_;
            }
            set {
                __ActionCommand_ = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_ACTIONCOMMAND_ORIENTATION orientation {
            get {
                return this.__orientation;
            }
            set {
                this.__orientation = value;
                this.orientationSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool orientationSpecified {
            get {
                return this.__orientationFieldSpecified;
            }
            set {
                this.__orientationFieldSpecified = value;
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
        /// Deserializes the Xml to an ActionCommands object
        /// </summary>
        public static ActionCommands FromXml(string Xml) {
            return ((ActionCommands)(Serializer.FromXml(Xml, typeof(ActionCommands))));
        }
    }
}
