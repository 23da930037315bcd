namespace Pridavex.Model.NodeTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("NodeType_", Namespace="", IsNullable=false)]
    public class NodeType {
        
        private ActionCollection __Actions_;
        
        private string __type;
        
        private string __description;
        
        private string __nodeTemplateClass;
        
        private string __image;
        
        private string __treeType;
        
        private bool __isRoot;

        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null))
                {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type {
            get {
                return this.__type;
            }
            set {
                this.__type = value;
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
        public string nodeTemplateClass {
            get {
                return this.__nodeTemplateClass;
            }
            set {
                this.__nodeTemplateClass = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image {
            get {
                return this.__image;
            }
            set {
                this.__image = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string treeType {
            get {
                return this.__treeType;
            }
            set {
                this.__treeType = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isRoot {
            get {
                return this.__isRoot;
            }
            set {
                this.__isRoot = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static NodeType FromXml (string Xml)
        {
            return ((NodeType)(Pridavex.Model.NodeTypes.Serializer.FromXml(Xml, typeof(NodeType))));
        }
    }
}
