namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DataDoc_", Namespace="", IsNullable=false)]
    public class DataDoc {
        
        private RowSet __RowSet_;
        
        private string __ResponseMessage;
        
        private string __ResponseCode;
        
        private string __RecordsPerPage;
        
        private string __PageCount;
        
        private string __PageNumber;
        
        private string __RowStart;
        
        private string __RowEnd;
        
        private string __Start;
        
        private string __Type;
        
        private string __ContextName;
        
        private string __Name;
        
        private PageCollection __PageSummary_;
        
        private int __RowCount;
        
        [System.Xml.Serialization.XmlElementAttribute("RowSet_")]
        public RowSet _RowSet_ {
            get {
                return this.__RowSet_;
            }
            set {
                this.__RowSet_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RowSet RowSet_ {
            get {
                if (this.__RowSet_ == null) {
                    this.__RowSet_ = new RowSet();
                }
                return this.__RowSet_;
            }
            set {
                this.__RowSet_ = value;
            }
        }
        
        public string ResponseMessage {
            get {
                return this.__ResponseMessage;
            }
            set {
                this.__ResponseMessage = value;
            }
        }
        
        public string ResponseCode {
            get {
                return this.__ResponseCode;
            }
            set {
                this.__ResponseCode = value;
            }
        }
        
        public string RecordsPerPage {
            get {
                return this.__RecordsPerPage;
            }
            set {
                this.__RecordsPerPage = value;
            }
        }
        
        public string PageCount {
            get {
                return this.__PageCount;
            }
            set {
                this.__PageCount = value;
            }
        }
        
        public string PageNumber {
            get {
                return this.__PageNumber;
            }
            set {
                this.__PageNumber = value;
            }
        }
        
        public string RowStart {
            get {
                return this.__RowStart;
            }
            set {
                this.__RowStart = value;
            }
        }
        
        public string RowEnd {
            get {
                return this.__RowEnd;
            }
            set {
                this.__RowEnd = value;
            }
        }
        
        public string Start {
            get {
                return this.__Start;
            }
            set {
                this.__Start = value;
            }
        }
        
        public string Type {
            get {
                return this.__Type;
            }
            set {
                this.__Type = value;
            }
        }
        
        public string ContextName {
            get {
                return this.__ContextName;
            }
            set {
                this.__ContextName = value;
            }
        }
        
        public string Name {
            get {
                return this.__Name;
            }
            set {
                this.__Name = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Page_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("PageSummary_")]
        public Page[] _PageSummary_ {
            get {
                return PageCollection.ToArray(this.__PageSummary_);
            }
            set {
                this.__PageSummary_ = PageCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PageCollection PageSummary_ {
            get {
                if (this.__PageSummary_ == null) {
                    this.__PageSummary_ = new PageCollection();
                }
                return this.__PageSummary_;
            }
            set {
                this.__PageSummary_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RowCount {
            get {
                return this.__RowCount;
            }
            set {
                this.__RowCount = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static DataDoc FromXml(string Xml) {
            return ((DataDoc)(Serializer.FromXml(Xml, typeof(DataDoc))));
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\BackOffice_1.0\\Source\\Contracts\\Models\\CoreModels\\DataDocuments\\DataDocumentDialog.xsd";
            }
            set {
            }
        }
    }
}
