using System.Xml.Serialization;
using Pridavex.Model.DataDocuments;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;


namespace Pridavex.Model.Interaction
{
	/// <summary>
	/// GRID_SELECTOR_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GRID_SELECTOR_", Namespace="", IsNullable=false)]
    public partial class GRID_SELECTOR : BaseSelector {
        
        private string m_pageCount;
        
        /// <summary>
        /// PageCount
        /// </summary>
        public string PageCount {
            get {
                return this.m_pageCount;
            }
            set {
                this.m_pageCount = value;
            }
        }
        
        private Pridavex.Model.DataDocuments.PageCollection m_pageSummary;
        
        /// <summary>
        /// PageSummary
        /// </summary>
        public Pridavex.Model.DataDocuments.PageCollection PageSummary {
            get {
                return this.m_pageSummary;
            }
            set {
                this.m_pageSummary = value;
            }
        }

        private int m_pageNumber = 1;

        /// <summary>
        /// PageNumber
        /// </summary>
        public int PageNumber
        {
            get
            {
                return this.m_pageNumber;
            }
            set
            {
                this.m_pageNumber = value;
            }
        }

        private int m_recordsPerPage = 10;

        /// <summary>
        /// RecordsPerPage
        /// </summary>
        public int RecordsPerPage
        {
            get
            {
                return this.m_recordsPerPage;
            }
            set
            {
                this.m_recordsPerPage = value;
            }
        }
        
        private int m_rowCount;
        
        /// <summary>
        /// RowCount
        /// </summary>
        public int RowCount {
            get {
                return this.m_rowCount;
            }
            set {
                this.m_rowCount = value;
            }
        }
        
        private GRID __GRID_;
        
        [System.Xml.Serialization.XmlElement("GRID_")]
        public GRID _GRID_ {
            get {
                return this.__GRID_;
            }
            set {
                this.__GRID_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public GRID GRID_ {
            get {
                if ((this.__GRID_ == null)) {
                    this.__GRID_ = new GRID();
                }
                return this.__GRID_;
            }
            set {
                this.__GRID_ = value;
            }
        }
        
        private bool __configurableColumns;
        
        private bool __configurableColumnsSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool configurableColumns {
            get {
                return this.__configurableColumns;
            }
            set {
                this.__configurableColumns = value;
                this.configurableColumnsSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool configurableColumnsSpecified {
            get {
                return this.__configurableColumnsSpecified;
            }
            set {
                this.__configurableColumnsSpecified = value;
            }
        }
        
        private string __dataDocumentColorFieldName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataDocumentColorFieldName {
            get {
                return this.__dataDocumentColorFieldName;
            }
            set {
                this.__dataDocumentColorFieldName = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new GRID_SELECTOR FromXml(string Xml) {
            return ((GRID_SELECTOR)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(GRID_SELECTOR))));
        }
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
            	
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            	
            }
        }
    }

	/// <summary>
	/// SELECTION_PANEL_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SELECTION_PANEL_", Namespace="", IsNullable=false)]
    public partial class SELECTION_PANEL : BaseControl {
        
        private string m_recordId;

        /// <summary>
        /// RecordId
        /// </summary>
        public string RecordID
        {
            get
            {
                return this.m_recordId;
            }
            set
            {
                this.m_recordId = value;
            }
        }
        
        private TAB_STRIP __TAB_STRIP_;
        
        [System.Xml.Serialization.XmlElement("TAB_STRIP_")]
        public TAB_STRIP _TAB_STRIP_ {
            get {
                return this.__TAB_STRIP_;
            }
            set {
                this.__TAB_STRIP_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TAB_STRIP TAB_STRIP_ {
            get {
                if ((this.__TAB_STRIP_ == null)) {
                    this.__TAB_STRIP_ = new TAB_STRIP();
                }
                return this.__TAB_STRIP_;
            }
            set {
                this.__TAB_STRIP_ = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new SELECTION_PANEL FromXml(string Xml) {
            return ((SELECTION_PANEL)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(SELECTION_PANEL))));
        }
    }

	/// <summary>
	/// GRID_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GRID_", Namespace="", IsNullable=false)]
    public partial class GRID : BaseControl {

        /// <summary>
        /// Selected Record Index
        /// </summary>
        public int SelectedRecordIndex
        {
            get { return m_selectedRecordIndex; }
            set { m_selectedRecordIndex = value; }
        }
        // By default a row is not selected.
        private int m_selectedRecordIndex = -1;

        /// <summary>
        /// SelectAll
        /// </summary>
        public bool SelectAll
        {
            get { return m_selectAll; }
            set { m_selectAll = value; }
        }
        // By default a row is not selected
        private bool m_selectAll = false;
        
        private GridColumnCollection __GridColumns_;
        
        [System.Xml.Serialization.XmlArrayAttribute("GridColumns_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("GridColumn_", IsNullable=false)]
        public GridColumn[] _GridColumns_ {
            get {
                return GridColumnCollection.ToArray(this.__GridColumns_);
            }
            set {
                this.__GridColumns_ = GridColumnCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public GridColumnCollection GridColumns_ {
            get {
                if ((this.__GridColumns_ == null)) {
                    this.__GridColumns_ = new GridColumnCollection();
                }
                return this.__GridColumns_;
            }
            set {
                this.__GridColumns_ = value;
            }
        }
        
        private GridRowCollection __GridRows_;
        
        [System.Xml.Serialization.XmlArrayAttribute("GridRows_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("GridRow_", IsNullable=false)]
        public GridRow[] _GridRows_ {
            get {
                return GridRowCollection.ToArray(this.__GridRows_);
            }
            set {
                this.__GridRows_ = GridRowCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public GridRowCollection GridRows_ {
            get {
                if ((this.__GridRows_ == null)) {
                    this.__GridRows_ = new GridRowCollection();
                }
                return this.__GridRows_;
            }
            set {
                this.__GridRows_ = value;
            }
        }
        
        private ActionCollection __Actions_;
        
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null)) {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        private int __width;
        
        private bool __widthSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get {
                return this.__width;
            }
            set {
                this.__width = value;
                this.widthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified {
            get {
                return this.__widthSpecified;
            }
            set {
                this.__widthSpecified = value;
            }
        }
        
        private bool __allowMultiselect;
        
        private bool __allowMultiselectSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool allowMultiselect {
            get {
                return this.__allowMultiselect;
            }
            set {
                this.__allowMultiselect = value;
                this.allowMultiselectSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowMultiselectSpecified {
            get {
                return this.__allowMultiselectSpecified;
            }
            set {
                this.__allowMultiselectSpecified = value;
            }
        }
        
        private string __sortField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sortField {
            get {
                return this.__sortField;
            }
            set {
                this.__sortField = value;
            }
        }
        
        private KS_GLOBAL_SORT_ORDER __sortOrder;
        
        private bool __sortOrderSpecified;
        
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
        
        private int __RowCount;
        
        private bool __RowCountSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int RowCount {
            get {
                return this.__RowCount;
            }
            set {
                this.__RowCount = value;
                this.RowCountSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RowCountSpecified {
            get {
                return this.__RowCountSpecified;
            }
            set {
                this.__RowCountSpecified = value;
            }
        }
        
        private string __doubleClickActionName;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doubleClickActionName {
            get {
                return this.__doubleClickActionName;
            }
            set {
                this.__doubleClickActionName = value;
            }
        }
        
        private bool __postbackOnRowSelect = true;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool postbackOnRowSelect {
            get {
                return this.__postbackOnRowSelect;
            }
            set {
                this.__postbackOnRowSelect = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new GRID FromXml(string Xml) {
            return ((GRID)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(GRID))));
        }
    }
    
	/// <summary>
	/// STATUS_TYPE_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("STATUS_TYPE_", Namespace="", IsNullable=false)]
    public partial class STATUS_TYPE {
        
        private string __Name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.__Name;
            }
            set {
                this.__Name = value;
            }
        }
        
        private string __image;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image {
            get {
                return this.__image;
            }
            set {
                this.__image = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static STATUS_TYPE FromXml(string Xml) {
            return ((STATUS_TYPE)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(STATUS_TYPE))));
        }
    }

	/// <summary>
	/// STATUS_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("STATUS_", Namespace="", IsNullable=false)]
    public partial class STATUS : SingleValueBaseControl {
        
        private CONTROL __CONTROL_;
        
        [System.Xml.Serialization.XmlElement("CONTROL_")]
        public CONTROL _CONTROL_ {
            get {
                return this.__CONTROL_;
            }
            set {
                this.__CONTROL_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public CONTROL CONTROL_ {
            get {
                if ((this.__CONTROL_ == null)) {
                    this.__CONTROL_ = new CONTROL();
                }
                return this.__CONTROL_;
            }
            set {
                this.__CONTROL_ = value;
            }
        }
        
        private ActionCollection __Actions_;
        
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null)) {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        private STATUS_TYPECollection __STATUS_TYPE_;
        
        [System.Xml.Serialization.XmlElementAttribute("STATUS_TYPE_")]
        public STATUS_TYPE[] _STATUS_TYPE_ {
            get {
                return STATUS_TYPECollection.ToArray(this.__STATUS_TYPE_);
            }
            set {
                this.__STATUS_TYPE_ = STATUS_TYPECollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public STATUS_TYPECollection STATUS_TYPE_ {
            get {
                if ((this.__STATUS_TYPE_ == null)) {
                    this.__STATUS_TYPE_ = new STATUS_TYPECollection();
                }
                return this.__STATUS_TYPE_;
            }
            set {
                this.__STATUS_TYPE_ = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new STATUS FromXml(string Xml) {
            return ((STATUS)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(STATUS))));
        }
    }

	/// <summary>
	/// STATUS_TYPECollection
	/// </summary>
    [System.Serializable()]
    public partial class STATUS_TYPECollection : System.Collections.CollectionBase {
        
        public virtual STATUS_TYPE this[int index] {
            get {
                return ((STATUS_TYPE)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static STATUS_TYPE[] ToArray(STATUS_TYPECollection STATUS_TYPECollection) {
            if ((STATUS_TYPECollection == null)) {
                return null;
            }
            return ((STATUS_TYPE[])(STATUS_TYPECollection.InnerList.ToArray(typeof(STATUS_TYPE))));
        }
        
        public static STATUS_TYPECollection FromArray(STATUS_TYPE[] Array) {
            STATUS_TYPECollection tmp = new STATUS_TYPECollection();
            if ((Array == null)) {
                return tmp;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                tmp.Add(Array[i]);
            }
            return tmp;
        }
        
        public virtual int Add(STATUS_TYPE STATUS_TYPE) {
            return this.List.Add(STATUS_TYPE);
        }
        
        public virtual void AddRange(STATUS_TYPECollection STATUS_TYPECollection) {
            System.Collections.IEnumerator enumerator = STATUS_TYPECollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                STATUS_TYPE tempSTATUS_TYPE = ((STATUS_TYPE)(enumerator.Current));
                this.List.Add(tempSTATUS_TYPE);
            }
        }
        
        public virtual bool Contains(STATUS_TYPE STATUS_TYPE) {
            return this.List.Contains(STATUS_TYPE);
        }
        
        public virtual void Remove(STATUS_TYPE STATUS_TYPE) {
            this.List.Remove(STATUS_TYPE);
        }
        
        public virtual void Insert(int index, STATUS_TYPE STATUS_TYPE) {
            this.List.Insert(index, STATUS_TYPE);
        }
        
        public virtual int IndexOf(STATUS_TYPE STATUS_TYPE) {
            return this.List.IndexOf(STATUS_TYPE);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static STATUS_TYPECollection FromXml(string Xml) {
            return ((STATUS_TYPECollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(STATUS_TYPECollection))));
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(STATUS_TYPECollection Collection) {
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual STATUS_TYPE Current {
                get {
                    return ((STATUS_TYPE)(this._enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }
            
            public virtual void Reset() {
                this._enumerator.Reset();
            }
            
            public virtual bool MoveNext() {
                return this._enumerator.MoveNext();
            }
        }
    }

	/// <summary>
	/// TreeNode_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("TreeNode_", Namespace="", IsNullable=false)]
    public partial class TreeNode {
        
        private string m_ref;
        
        private string m_parentNodeId;
        
        private string m_rootNodeId;
        
        private string m_rootNodeText;
        
        private string m_folderPath;
        
        private string m_nodeRef;
        
        private string m_shareFK;
        
        private string m_rootNodeFK;
        
        private string m_nodeOwner;
        
        private bool m_isSelected;
        
        private bool m_isDisabled;
        
        private string m_nodeObjectFK;
        
        private string m_nodeNestingString;
        
        private FORM m_detailsForm;
        
        private FORM m_detailsEditForm;
        
        private string m_nodeImage;
        
        private string m_rootTreePresFK;

        /// <summary>
        /// ParentNodeId
        /// </summary>
        public string ParentNodeId
        {
            get
            {
                return this.m_parentNodeId;
            }
            set
            {
                this.m_parentNodeId = value;
            }
        }

        /// <summary>
        /// Ref
        /// </summary>
        public string Ref
        {
            get
            {
                return this.m_ref;
            }
            set
            {
                this.m_ref = value;
            }
        }

        /// <summary>
        /// RootNodeId
        /// </summary>
        public string RootNodeId
        {
            get
            {
                return this.m_rootNodeId;
            }
            set
            {
                this.m_rootNodeId = value;
            }
        }

        /// <summary>
        /// RootNodeText
        /// </summary>
        public string RootNodeText
        {
            get
            {
                return this.m_rootNodeText;
            }
            set
            {
                this.m_rootNodeText = value;
            }
        }

        /// <summary>
        /// FolderPath
        /// </summary>
        public string FolderPath
        {   
            get
            {
                return this.m_folderPath;
            }
            set
            {
                this.m_folderPath = value;
            }
        }

        /// <summary>
        /// ShareFK
        /// </summary>
        public string ShareFK
        {
            get
            {
                return this.m_shareFK;
            }
            set
            {
                this.m_shareFK = value;
            }
        }

        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
            }
        }

        /// <summary>
        /// IsDisabled
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return m_isDisabled;
            }
            set
            {
                m_isDisabled = value;
            }
        }

        /// <summary>
        /// RootNodeFK
        /// </summary>
        public string RootNodeFK
        {
            get
            {
                return m_rootNodeFK;
            }
            set
            {
                m_rootNodeFK = value;
            }
        }

        /// <summary>
        /// RootTreePresFK
        /// </summary>
        public string RootTreePresFK
        {
            get
            {
                return m_rootTreePresFK;
            }
            set
            {
                m_rootTreePresFK = value;
            }
        }

        /// <summary>
        /// NodeNestingString
        /// </summary>
        public string NodeNestingString
        {
            get
            {
                return m_nodeNestingString;
            }
            set
            {
                m_nodeNestingString = value;
            }
        }

        /// <summary>
        /// NodeObjectFK
        /// </summary>
        public string NodeObjectFK
        {
            get
            {
                return m_nodeObjectFK;
            }
            set
            {
                m_nodeObjectFK = value;
            }
        }

        /// <summary>
        /// NodeOwner
        /// </summary>
        public string NodeOwner
        {
            get
            {
                return this.m_nodeOwner;
            }
            set
            {
                this.m_nodeOwner = value;
            }
        }

        /// <summary>
        /// NodeImage
        /// </summary>
        public string NodeImage
        {
            get
            {
                return m_nodeImage;
            }
            set
            {
                m_nodeImage = value;
            }
        }

        /// <summary>
        /// NodeDetailsForm
        /// </summary>
        public FORM NodeDetailsForm
        {
            get
            {
                return m_detailsForm;
            }
            set
            {
                m_detailsForm = value;
            }
        }

        /// <summary>
        /// NodeDetailsEditForm
        /// </summary>
        public FORM NodeDetailsEditForm
        {
            get
            {
                return m_detailsEditForm;
            }
            set
            {
                m_detailsEditForm = value;
            }
        }
        
        private ActionCollection __Actions_;
        
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null)) {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        private TreeNodeCollection __TreeNodes_;
        
        [System.Xml.Serialization.XmlArrayAttribute("TreeNodes_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("TreeNode_", IsNullable=false)]
        public TreeNode[] _TreeNodes_ {
            get {
                return TreeNodeCollection.ToArray(this.__TreeNodes_);
            }
            set {
                this.__TreeNodes_ = TreeNodeCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TreeNodeCollection TreeNodes_ {
            get {
                if ((this.__TreeNodes_ == null)) {
                    this.__TreeNodes_ = new TreeNodeCollection();
                }
                return this.__TreeNodes_;
            }
            set {
                this.__TreeNodes_ = value;
            }
        }
        
        private string __nodeCategory;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nodeCategory {
            get {
                return this.__nodeCategory;
            }
            set {
                this.__nodeCategory = value;
            }
        }
        
        private string __id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        private string __caption;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string caption {
            get {
                return this.__caption;
            }
            set {
                this.__caption = value;
            }
        }
        
        private string __description;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        private string __nodeType;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nodeType {
            get {
                return this.__nodeType;
            }
            set {
                this.__nodeType = value;
            }
        }
        
        private bool __nodeOwnerFlag;
        
        private bool __nodeOwnerFlagSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool nodeOwnerFlag {
            get {
                return this.__nodeOwnerFlag;
            }
            set {
                this.__nodeOwnerFlag = value;
                this.nodeOwnerFlagSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nodeOwnerFlagSpecified {
            get {
                return this.__nodeOwnerFlagSpecified;
            }
            set {
                this.__nodeOwnerFlagSpecified = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static TreeNode FromXml(string Xml) {
            return ((TreeNode)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(TreeNode))));
        }
    }

	/// <summary>
	/// DATE_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DATE_", Namespace="", IsNullable=false)]
    public partial class DATE : SingleValueBaseControl {
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new DATE FromXml(string Xml) {
            return ((DATE)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DATE))));
        }
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }

	/// <summary>
	/// DATETIME_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DATETIME_", Namespace="", IsNullable=false)]
    public partial class DATETIME : SingleValueBaseControl {
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new DATETIME FromXml(string Xml) {
            return ((DATETIME)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DATETIME))));
        }
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }

	/// <summary>
	/// DIVISIONS_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DIVISIONS_", Namespace="", IsNullable=false)]
    public partial class DIVISIONS {
        
        private DIVISIONCollection __DIVISION_;
        
        [System.Xml.Serialization.XmlElementAttribute("DIVISION_")]
        public DIVISION[] _DIVISION_ {
            get {
                return DIVISIONCollection.ToArray(this.__DIVISION_);
            }
            set {
                this.__DIVISION_ = DIVISIONCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DIVISIONCollection DIVISION_ {
            get {
                if ((this.__DIVISION_ == null)) {
                    this.__DIVISION_ = new DIVISIONCollection();
                }
                return this.__DIVISION_;
            }
            set {
                this.__DIVISION_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static DIVISIONS FromXml(string Xml) {
            return ((DIVISIONS)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DIVISIONS))));
        }
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {
            }
        }
    }

	/// <summary>
	/// DIVISION_
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DIVISION_", Namespace="", IsNullable=false)]
    public partial class DIVISION : BaseControl {
        
        private COLUMNCollection __COLUMNS_;
        
        [System.Xml.Serialization.XmlArrayAttribute("COLUMNS_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("COLUMN_", IsNullable=false)]
        public COLUMN[] _COLUMNS_ {
            get {
                return COLUMNCollection.ToArray(this.__COLUMNS_);
            }
            set {
                this.__COLUMNS_ = COLUMNCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public COLUMNCollection COLUMNS_ {
            get {
                if ((this.__COLUMNS_ == null)) {
                    this.__COLUMNS_ = new COLUMNCollection();
                }
                return this.__COLUMNS_;
            }
            set {
                this.__COLUMNS_ = value;
            }
        }
        
        private ActionCollection __Actions_;
        
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null)) {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        private string __title;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        private int __width;
        
        private bool __widthSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get {
                return this.__width;
            }
            set {
                this.__width = value;
                this.widthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified {
            get {
                return this.__widthSpecified;
            }
            set {
                this.__widthSpecified = value;
            }
        }
        
        private bool __underlineTitle;
        
        private bool __underlineTitleSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool underlineTitle {
            get {
                return this.__underlineTitle;
            }
            set {
                this.__underlineTitle = value;
                this.underlineTitleSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool underlineTitleSpecified {
            get {
                return this.__underlineTitleSpecified;
            }
            set {
                this.__underlineTitleSpecified = value;
            }
        }
        
        private string __titleColor;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string titleColor {
            get {
                return this.__titleColor;
            }
            set {
                this.__titleColor = value;
            }
        }
        
        public override string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static new DIVISION FromXml(string Xml) {
            return ((DIVISION)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DIVISION))));
        }
    }
}
