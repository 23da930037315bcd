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
    [XmlRoot("SECTIONS_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class SECTIONS {
        
        private SECTIONCollection __SECTION_;
        
        [System.Xml.Serialization.XmlElementAttribute("SECTION_")]
        public SECTION[] _SECTION_ {
            get => SECTIONCollection.ToArray(this.__SECTION_);
            set => this.__SECTION_ = SECTIONCollection.FromArray(value);
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SECTIONCollection SECTION_ {
            get {
                if ((this.__SECTION_ == null)) {
                    this.__SECTION_ = new SECTIONCollection();
                }
                return this.__SECTION_;
            }
            set => this.__SECTION_ = value;
        }
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static SECTIONS FromXml(string Xml) => ((SECTIONS)(Serializer.FromXml(Xml, typeof(SECTIONS))));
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
