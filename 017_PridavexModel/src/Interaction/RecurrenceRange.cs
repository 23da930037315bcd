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
    [XmlRoot("RecurrenceRange_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class RecurrenceRange {
        
        private RecurrenceRangeEndDateType __endDateType;
        
        private int __numberOfOccurences;
        
        private string __endDateTime;
        
        public RecurrenceRange() {
            this.endDateType = RecurrenceRangeEndDateType.NONE;
            this.numberOfOccurences = 1;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RecurrenceRangeEndDateType endDateType {
            get => this.__endDateType;
            set => this.__endDateType = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int numberOfOccurences {
            get => this.__numberOfOccurences;
            set => this.__numberOfOccurences = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string endDateTime {
            get => this.__endDateTime;
            set => this.__endDateTime = value;
        }
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static RecurrenceRange FromXml(string Xml) => ((RecurrenceRange)(Serializer.FromXml(Xml, typeof(RecurrenceRange))));
    }
}
