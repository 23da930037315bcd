namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DataDocumentRequest_", Namespace="", IsNullable=false)]
    public class DataDocumentRequest {
        
        private SelectedRecords __SelectedRecords_;
        
        private string __dataDocumentName;
        
        private string __requestOperation;
        
        private string __whereClause;
        
        private string __recordsPerPage;
        
        private string __pageNumber;
        
        private string __currentRecordNo;
        
        private string __sortField;
        
        private KS_GLOBAL_SORT_ORDER __sortOrder;
        
        private bool __sortOrderSpecified;
        
        private string __parentDataDocumentName;
        
        private string __parentPageNumber;
        
        private string __parentCurrentRecordNo;
        
        [System.Xml.Serialization.XmlElementAttribute("SelectedRecords_")]
        public SelectedRecords _SelectedRecords_ {
            get {
                return this.__SelectedRecords_;
            }
            set {
                this.__SelectedRecords_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SelectedRecords SelectedRecords_ {
            get {
                if (this.__SelectedRecords_ == null) {
                    this.__SelectedRecords_ = new SelectedRecords();
                }
                return this.__SelectedRecords_;
            }
            set {
                this.__SelectedRecords_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataDocumentName {
            get {
                return this.__dataDocumentName;
            }
            set {
                this.__dataDocumentName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestOperation {
            get {
                return this.__requestOperation;
            }
            set {
                this.__requestOperation = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string whereClause {
            get {
                return this.__whereClause;
            }
            set {
                this.__whereClause = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string recordsPerPage {
            get {
                return this.__recordsPerPage;
            }
            set {
                this.__recordsPerPage = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pageNumber {
            get {
                return this.__pageNumber;
            }
            set {
                this.__pageNumber = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string currentRecordNo {
            get {
                return this.__currentRecordNo;
            }
            set {
                this.__currentRecordNo = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sortField {
            get {
                return this.__sortField;
            }
            set {
                this.__sortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_GLOBAL_SORT_ORDER sortOrder {
            get {
                return this.__sortOrder;
            }
            set {
                this.__sortOrder = value;
                this.sortOrderSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sortOrderSpecified {
            get {
                return this.__sortOrderSpecified;
            }
            set {
                this.__sortOrderSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string parentDataDocumentName {
            get {
                return this.__parentDataDocumentName;
            }
            set {
                this.__parentDataDocumentName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string parentPageNumber {
            get {
                return this.__parentPageNumber;
            }
            set {
                this.__parentPageNumber = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string parentCurrentRecordNo {
            get {
                return this.__parentCurrentRecordNo;
            }
            set {
                this.__parentCurrentRecordNo = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static DataDocumentRequest FromXml(string Xml) {
            return ((DataDocumentRequest)(Serializer.FromXml(Xml, typeof(DataDocumentRequest))));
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
