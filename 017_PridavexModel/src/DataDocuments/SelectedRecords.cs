namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SelectedRecords_", Namespace="", IsNullable=false)]
    public class SelectedRecords {
        
        private SelectedRecordCollection __SelectedRecord_;
        
        private bool __checkAll;
        
        private bool __checkAllSpecified;
        
        private bool __uncheckAll;
        
        private bool __uncheckAllSpecified;
        
        private bool __includeSelectedRecords;
        
        private bool __includeSelectedRecordsSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("SelectedRecord_")]
        public SelectedRecord[] _SelectedRecord_ {
            get {
                return SelectedRecordCollection.ToArray(this.__SelectedRecord_);
            }
            set {
                this.__SelectedRecord_ = SelectedRecordCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SelectedRecordCollection SelectedRecord_ {
            get {
                if (this.__SelectedRecord_ == null) {
                    this.__SelectedRecord_ = new SelectedRecordCollection();
                }
                return this.__SelectedRecord_;
            }
            set {
                this.__SelectedRecord_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool checkAll {
            get {
                return this.__checkAll;
            }
            set {
                this.__checkAll = value;
                this.checkAllSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool checkAllSpecified {
            get {
                return this.__checkAllSpecified;
            }
            set {
                this.__checkAllSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool uncheckAll {
            get {
                return this.__uncheckAll;
            }
            set {
                this.__uncheckAll = value;
                this.uncheckAllSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uncheckAllSpecified {
            get {
                return this.__uncheckAllSpecified;
            }
            set {
                this.__uncheckAllSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool includeSelectedRecords {
            get {
                return this.__includeSelectedRecords;
            }
            set {
                this.__includeSelectedRecords = value;
                this.includeSelectedRecordsSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeSelectedRecordsSpecified {
            get {
                return this.__includeSelectedRecordsSpecified;
            }
            set {
                this.__includeSelectedRecordsSpecified = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static SelectedRecords FromXml(string Xml) {
            return ((SelectedRecords)(Serializer.FromXml(Xml, typeof(SelectedRecords))));
        }
    }
}
