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
    [XmlRoot("SELECTOR_PANEL_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class SELECTOR_PANEL : BaseControl {
        
        private BaseSelector __Item;
        
        [System.Xml.Serialization.XmlElementAttribute("GRID_SELECTOR_", typeof(GRID_SELECTOR))]
        [System.Xml.Serialization.XmlElementAttribute("TREE_SELECTOR_", typeof(TREE_SELECTOR))]
        public BaseSelector _Item {
            get => this.__Item;
            set => this.__Item = value;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BaseSelector Item {
            get {
                if ((this.__Item == null)) {
                    this.__Item = new BaseSelector();
                }
                return this.__Item;
            }
            set => this.__Item = value;
        }
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static SELECTOR_PANEL FromXml(string Xml) => ((SELECTOR_PANEL)(Serializer.FromXml(Xml, typeof(SELECTOR_PANEL))));
    }
}
