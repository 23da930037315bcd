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
    [XmlRoot("STRING_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class STRING : SingleValueBaseControl {
        
        private bool __strikeout;
        
        private bool __strikeoutSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool strikeout {
            get => this.__strikeout;
            set {
                this.__strikeout = value;
                this.strikeoutSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool strikeoutSpecified {
            get => this.__strikeoutSpecified;
            set => this.__strikeoutSpecified = value;
        }
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static STRING FromXml(string Xml) => ((STRING)(Serializer.FromXml(Xml, typeof(STRING))));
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
