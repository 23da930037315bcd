namespace Pridavex.Model.Interaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Actions_", Namespace="", IsNullable=false)]
    public class Actions {
        
        private ActionCollection __Action_;
        
        [System.Xml.Serialization.XmlElementAttribute("Action_")]
        public Action[] _Action_ {
            get {
                return ActionCollection.ToArray(this.__Action_);
            }
            set {
                this.__Action_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Action_ {
            get {
                if ((this.__Action_ == null))
                    this.__Action_ = new ActionCollection();
                return this.__Action_;
            }
            set {
                this.__Action_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static Actions FromXml(string Xml) {
            return (Actions)Serializer.FromXml(Xml, typeof(Actions));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xs" +
                    "d";
            }
            set {
            }
        }
    }
}
