namespace Pridavex.Model.Interaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ActionProperties_", Namespace="", IsNullable=false)]
    public class ActionProperties {
        
        private ActionPropertyCollection __ActionProperty_;
        
        [System.Xml.Serialization.XmlElementAttribute("ActionProperty_")]
        public ActionProperty[] _ActionProperty_ {
            get {
                return ActionPropertyCollection.ToArray(this.__ActionProperty_);
            }
            set {
                this.__ActionProperty_ = ActionPropertyCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionPropertyCollection ActionProperty_ {
            get {
                if ((this.__ActionProperty_ == null))
                    this.__ActionProperty_ = new ActionPropertyCollection();
                return this.__ActionProperty_;
            }
            set {
                this.__ActionProperty_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ActionProperties FromXml(string Xml) {
            return (ActionProperties)Serializer.FromXml(Xml, typeof(ActionProperties));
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
