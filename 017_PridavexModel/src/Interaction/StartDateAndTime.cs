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
    [XmlRoot("StartDateAndTime_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class StartDateAndTime {
        
        private string __startDate;
        
        private string __startTime;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string startDate {
            get => this.__startDate;
            set => this.__startDate = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string startTime {
            get => this.__startTime;
            set => this.__startTime = value;
        }
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static StartDateAndTime FromXml(string Xml) => ((StartDateAndTime)(Serializer.FromXml(Xml, typeof(StartDateAndTime))));
    }
}
