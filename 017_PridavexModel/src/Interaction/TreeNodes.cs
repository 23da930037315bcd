using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [Serializable()]
    [XmlRoot("TreeNodes_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class TreeNodes {
        
        private TreeNodeCollection __TreeNode_;
        
        [System.Xml.Serialization.XmlElementAttribute("TreeNode_")]
        public TreeNode[] _TreeNode_ {
            get => TreeNodeCollection.ToArray(this.__TreeNode_);
            set => this.__TreeNode_ = TreeNodeCollection.FromArray(value);
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TreeNodeCollection TreeNode_ {
            get {
                if ((this.__TreeNode_ == null)) {
                    this.__TreeNode_ = new TreeNodeCollection();
                }
                return this.__TreeNode_;
            }
            set => this.__TreeNode_ = value;
        }
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static TreeNodes FromXml(string Xml) => ((TreeNodes)(Serializer.FromXml(Xml, typeof(TreeNodes))));
        #pragma warning disable 1591
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get => "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            set {
            }
        }
        #pragma warning restore 1591
    }
}
