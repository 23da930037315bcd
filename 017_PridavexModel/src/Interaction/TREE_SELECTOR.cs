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
    [XmlRoot("TREE_SELECTOR_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class TREE_SELECTOR : BaseSelector {
        
        private TREE __TREE_;
        
        private KS_TREE_TYPE __treeType;
        
        [System.Xml.Serialization.XmlElementAttribute("TREE_")]
        public TREE _TREE_ {
            get => this.__TREE_;
            set => this.__TREE_ = value;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TREE TREE_ {
            get {
                if ((this.__TREE_ == null)) {
                    this.__TREE_ = new TREE();
                }
                return this.__TREE_;
            }
            set => this.__TREE_ = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_TREE_TYPE treeType {
            get => this.__treeType;
            set => this.__treeType = value;
        }
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static TREE_SELECTOR FromXml(string Xml) => ((TREE_SELECTOR)(Serializer.FromXml(Xml, typeof(TREE_SELECTOR))));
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
