namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CONTEXT_SCREEN_", Namespace="", IsNullable=false)]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PRIDAVEX_CONTEXT_SCREEN))]
    public class CONTEXT_SCREEN : BaseControl {
        
        private SELECTION_PANEL __SELECTION_PANEL_;
        
        private SELECTOR_PANEL __SELECTOR_PANEL_;
        
        private ActionCollection __Actions_;
        
        private FILTER __FILTER_;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SELECTION_PANEL_")]
        public SELECTION_PANEL _SELECTION_PANEL_ {
            get {
                return this.__SELECTION_PANEL_;
            }
            set {
                this.__SELECTION_PANEL_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SELECTION_PANEL SELECTION_PANEL_ {
            get {
                if ((this.__SELECTION_PANEL_ == null)) {
                    this.__SELECTION_PANEL_ = new SELECTION_PANEL();
                }
                return this.__SELECTION_PANEL_;
            }
            set {
                this.__SELECTION_PANEL_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SELECTOR_PANEL_")]
        public SELECTOR_PANEL _SELECTOR_PANEL_ {
            get {
                return this.__SELECTOR_PANEL_;
            }
            set {
                this.__SELECTOR_PANEL_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SELECTOR_PANEL SELECTOR_PANEL_ {
            get {
                if ((this.__SELECTOR_PANEL_ == null)) {
                    this.__SELECTOR_PANEL_ = new SELECTOR_PANEL();
                }
                return this.__SELECTOR_PANEL_;
            }
            set {
                this.__SELECTOR_PANEL_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FILTER_")]
        public FILTER _FILTER_ {
            get {
                return this.__FILTER_;
            }
            set {
                this.__FILTER_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FILTER FILTER_ {
            get {
                if ((this.__FILTER_ == null)) {
                    this.__FILTER_ = new FILTER();
                }
                return this.__FILTER_;
            }
            set {
                this.__FILTER_ = value;
            }
        }
        
        public override global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static CONTEXT_SCREEN FromXml(string Xml) {
            return ((CONTEXT_SCREEN)(Serializer.FromXml(Xml, typeof(CONTEXT_SCREEN))));
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {	
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CONTROLS_", Namespace="", IsNullable=false)]
    public class CONTROLS {
        
        private CONTROLCollection __CONTROL_;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CONTROL_")]
        public CONTROL[] _CONTROL_ {
            get {
                return CONTROLCollection.ToArray(this.__CONTROL_);
            }
            set {
                this.__CONTROL_ = CONTROLCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public CONTROLCollection CONTROL_ {
            get {
                if ((this.__CONTROL_ == null)) {
                    this.__CONTROL_ = new CONTROLCollection();
                }
                return this.__CONTROL_;
            }
            set {
                this.__CONTROL_ = value;
            }
        }
        
        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static CONTROLS FromXml(string Xml) {
            return ((CONTROLS)(Serializer.FromXml(Xml, typeof(CONTROLS))));
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {	
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CONTROL_", Namespace="", IsNullable=false)]
    public class CONTROL {
        
        private BaseControl __Item;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AGENT_RUN_NOW_", typeof(AGENT_RUN_NOW))]
        [System.Xml.Serialization.XmlElementAttribute("AGENT_SCHEDULER_", typeof(AGENT_SCHEDULER))]
        [System.Xml.Serialization.XmlElementAttribute("AMOUNT_", typeof(AMOUNT))]
        [System.Xml.Serialization.XmlElementAttribute("BROWSER_WINDOW_", typeof(BROWSER_WINDOW))]
        [System.Xml.Serialization.XmlElementAttribute("BUTTON_", typeof(BUTTON))]
        [System.Xml.Serialization.XmlElementAttribute("CHECKBOX_", typeof(CHECKBOX))]
        [System.Xml.Serialization.XmlElementAttribute("COLOR_PICKER_", typeof(COLOR_PICKER))]
        [System.Xml.Serialization.XmlElementAttribute("COLUMN_", typeof(COLUMN))]
        [System.Xml.Serialization.XmlElementAttribute("COLUMN_SELECTOR_", typeof(COLUMN_SELECTOR))]
        [System.Xml.Serialization.XmlElementAttribute("COMBOBOX_", typeof(COMBOBOX))]
        [System.Xml.Serialization.XmlElementAttribute("CONTEXT_SCREEN_", typeof(CONTEXT_SCREEN))]
        [System.Xml.Serialization.XmlElementAttribute("DATE_", typeof(DATE))]
        [System.Xml.Serialization.XmlElementAttribute("DATETIME_", typeof(DATETIME))]
        [System.Xml.Serialization.XmlElementAttribute("DIVISION_", typeof(DIVISION))]
        [System.Xml.Serialization.XmlElementAttribute("FILTER_", typeof(FILTER))]
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_", typeof(FLOWCHART))]
        [System.Xml.Serialization.XmlElementAttribute("FORM_", typeof(FORM))]
        [System.Xml.Serialization.XmlElementAttribute("GRID_", typeof(GRID))]
        [System.Xml.Serialization.XmlElementAttribute("HTML_", typeof(HTML))]
        [System.Xml.Serialization.XmlElementAttribute("HYPERLINK_", typeof(HYPERLINK))]
        [System.Xml.Serialization.XmlElementAttribute("IMAGE_", typeof(IMAGE))]
        [System.Xml.Serialization.XmlElementAttribute("INTEGER_", typeof(INTEGER))]
        [System.Xml.Serialization.XmlElementAttribute("PRIDAVEX_CONTEXT_SCREEN_", typeof(PRIDAVEX_CONTEXT_SCREEN))]
        [System.Xml.Serialization.XmlElementAttribute("PRIDAVEX_SCREEN_", typeof(PRIDAVEX_SCREEN))]
        [System.Xml.Serialization.XmlElementAttribute("KEY_", typeof(KEY))]
        [System.Xml.Serialization.XmlElementAttribute("LISTBOX_", typeof(LISTBOX))]
        [System.Xml.Serialization.XmlElementAttribute("LOOKUP_", typeof(LOOKUP))]
        [System.Xml.Serialization.XmlElementAttribute("MASKED_STRING_", typeof(MASKED_STRING))]
        [System.Xml.Serialization.XmlElementAttribute("MSSTRING_", typeof(MSSTRING))]
        [System.Xml.Serialization.XmlElementAttribute("MULTI_LINE_STRING_", typeof(MULTI_LINE_STRING))]
        [System.Xml.Serialization.XmlElementAttribute("PASSWORD_", typeof(PASSWORD))]
        [System.Xml.Serialization.XmlElementAttribute("QUANTITY_", typeof(QUANTITY))]
        [System.Xml.Serialization.XmlElementAttribute("RADIOBUTTON_GROUP_", typeof(RADIOBUTTON_GROUP))]
        [System.Xml.Serialization.XmlElementAttribute("RATE_", typeof(RATE))]
        [System.Xml.Serialization.XmlElementAttribute("RICH_TEXT_EDITOR_", typeof(RICH_TEXT_EDITOR))]
        [System.Xml.Serialization.XmlElementAttribute("SCHEDULER_", typeof(SCHEDULER))]
        [System.Xml.Serialization.XmlElementAttribute("SELECTION_PANEL_", typeof(SELECTION_PANEL))]
        [System.Xml.Serialization.XmlElementAttribute("SELECTOR_PANEL_", typeof(SELECTOR_PANEL))]
        [System.Xml.Serialization.XmlElementAttribute("SHARE_SELECTOR_", typeof(SHARE_SELECTOR))]
        [System.Xml.Serialization.XmlElementAttribute("STATUS_", typeof(STATUS))]
        [System.Xml.Serialization.XmlElementAttribute("STRING_", typeof(STRING))]
        [System.Xml.Serialization.XmlElementAttribute("TAB_STRIP_", typeof(TAB_STRIP))]
        [System.Xml.Serialization.XmlElementAttribute("TIME_", typeof(TIME))]
        [System.Xml.Serialization.XmlElementAttribute("TREE_", typeof(TREE))]
        [System.Xml.Serialization.XmlElementAttribute("UPLOADER_", typeof(UPLOADER))]
        [System.Xml.Serialization.XmlElementAttribute("URL_SCREEN_", typeof(URL_SCREEN))]
        public BaseControl _Item {
            get {
                return this.__Item;
            }
            set {
                this.__Item = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BaseControl Item {
            get {
                if ((this.__Item == null)) {
                    this.__Item = new BaseControl();
                }
                return this.__Item;
            }
            set {
                this.__Item = value;
            }
        }
        
        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static CONTROL FromXml(string Xml) {
            return ((CONTROL)(Serializer.FromXml(Xml, typeof(CONTROL))));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FILTER_", Namespace="", IsNullable=false)]
    public class FILTER : BaseControl {
        
        private FILTER_ITEMCollection __FILTER_ITEM_;
        
        private string __conduit;
        
        private string __className;
        
        private string __plugin;
        
        private string __dataDocumentName;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FILTER_ITEM_")]
        public FILTER_ITEM[] _FILTER_ITEM_ {
            get {
                return FILTER_ITEMCollection.ToArray(this.__FILTER_ITEM_);
            }
            set {
                this.__FILTER_ITEM_ = FILTER_ITEMCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FILTER_ITEMCollection FILTER_ITEM_ {
            get {
                if ((this.__FILTER_ITEM_ == null)) {
                    this.__FILTER_ITEM_ = new FILTER_ITEMCollection();
                }
                return this.__FILTER_ITEM_;
            }
            set {
                this.__FILTER_ITEM_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string conduit {
            get {
                return this.__conduit;
            }
            set {
                this.__conduit = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            get {
                return this.__className;
            }
            set {
                this.__className = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string plugin {
            get {
                return this.__plugin;
            }
            set {
                this.__plugin = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataDocumentName {
            get {
                return this.__dataDocumentName;
            }
            set {
                this.__dataDocumentName = value;
            }
        }
        
        public override global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FILTER FromXml(string Xml) {
            return ((FILTER)(Serializer.FromXml(Xml, typeof(FILTER))));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FILTER_ITEM_", Namespace="", IsNullable=false)]
    public class FILTER_ITEM {
        
        private string __dataDocumentName;
        
        private KS_CONTROL_TYPES __controlType;
        
        private string __caption;
        
        private string __Value;
        
        private string __unselectedValue;
        
        private string __unselectedName;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dataDocumentName {
            get {
                return this.__dataDocumentName;
            }
            set {
                this.__dataDocumentName = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_CONTROL_TYPES controlType {
            get {
                return this.__controlType;
            }
            set {
                this.__controlType = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string caption {
            get {
                return this.__caption;
            }
            set {
                this.__caption = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.__Value;
            }
            set {
                this.__Value = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unselectedValue {
            get {
                return this.__unselectedValue;
            }
            set {
                this.__unselectedValue = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string unselectedName {
            get {
                return this.__unselectedName;
            }
            set {
                this.__unselectedName = value;
            }
        }
        
        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FILTER_ITEM FromXml(string Xml) {
            return ((FILTER_ITEM)(Serializer.FromXml(Xml, typeof(FILTER_ITEM))));
        }
    }
    
    /// <remarks/>
    [System.Serializable()]
    public class FILTER_ITEMCollection : global::System.Collections.CollectionBase {
        
        public virtual FILTER_ITEM this[int index] {
            get {
                return ((FILTER_ITEM)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static FILTER_ITEM[] ToArray(FILTER_ITEMCollection FILTER_ITEMCollection) {
            if ((FILTER_ITEMCollection == null)) {
                return null;
            }
            else {
                return ((FILTER_ITEM[])(FILTER_ITEMCollection.InnerList.ToArray(typeof(FILTER_ITEM))));
            }
        }
        
        public static FILTER_ITEMCollection FromArray(FILTER_ITEM[] Array) {
            FILTER_ITEMCollection Collection = new FILTER_ITEMCollection();
            if ((Array == null)) {
                return Collection;
            }
            else {
                for (int I = 0; (I < Array.GetLength(0)); I = (I + 1)) {
                    Collection.Add(Array[I]);
                }
                return Collection;
            }
        }
        
        public virtual int Add(FILTER_ITEM FILTER_ITEM) {
            return this.List.Add(FILTER_ITEM);
        }
        
        public virtual void AddRange(FILTER_ITEMCollection FILTER_ITEMCollection) {
            global::System.Collections.IEnumerator enumerator = FILTER_ITEMCollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                FILTER_ITEM Item = ((FILTER_ITEM)(enumerator.Current));
                List.Add(Item);
            }
        }
        
        public virtual bool Contains(FILTER_ITEM FILTER_ITEM) {
            return this.List.Contains(FILTER_ITEM);
        }
        
        public virtual void Remove(FILTER_ITEM FILTER_ITEM) {
            this.List.Remove(FILTER_ITEM);
        }
        
        public virtual void Insert(int index, FILTER_ITEM FILTER_ITEM) {
            this.List.Insert(index, FILTER_ITEM);
        }
        
        public virtual int IndexOf(FILTER_ITEM FILTER_ITEM) {
            return this.List.IndexOf(FILTER_ITEM);
        }
        
        public virtual new Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FILTER_ITEMCollection FromXml(string Xml) {
            return ((FILTER_ITEMCollection)(Serializer.FromXml(Xml, typeof(FILTER_ITEMCollection))));
        }
        
        public class Enumerator : global::System.Collections.IEnumerator {
            
            private global::System.Collections.IEnumerator _enumerator;
            
            public Enumerator(FILTER_ITEMCollection Collection) {
                this._enumerator = ((global::System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual FILTER_ITEM Current {
                get {
                    return ((FILTER_ITEM)(this._enumerator.Current));
                }
            }
            
            object global::System.Collections.IEnumerator.Current {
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_", Namespace="", IsNullable=false)]
    public class FLOWCHART : BaseControl {
        
        private FLOWCHART_STEPCollection __FLOWCHART_STEPS_;
        
        private FLOWCHART_CONDITIONCollection __FLOWCHART_CONDITIONS_;
        
        private FLOWCHART_PROCEDURE __FLOWCHART_PROCEDURE_;
        
        private TREE m_tree;

        private KS_FLOWCHART_FORM_SIZE __formSize;
        
        private bool __tooltipEditing;

        private bool __tooltipEditingSpecified;
        
        private KS_IMAGE_SIZE __imageSize;
        
        private string __conduit;
        
        private string __className;
        
        private string __plugin;

        public TREE FlowchartTree
        {
            get { return m_tree; }
            set { m_tree = value; }
        }
                
        public FLOWCHART() {
            formSize = KS_FLOWCHART_FORM_SIZE.DETAILED;
            imageSize = KS_IMAGE_SIZE.SIZE72;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_STEP_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("FLOWCHART_STEPS_")]
        public FLOWCHART_STEP[] _FLOWCHART_STEPS_ {
            get {
                return FLOWCHART_STEPCollection.ToArray(this.__FLOWCHART_STEPS_);
            }
            set {
                this.__FLOWCHART_STEPS_ = FLOWCHART_STEPCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_STEPCollection FLOWCHART_STEPS_ {
            get {
                if ((this.__FLOWCHART_STEPS_ == null)) {
                    this.__FLOWCHART_STEPS_ = new FLOWCHART_STEPCollection();
                }
                return this.__FLOWCHART_STEPS_;
            }
            set {
                this.__FLOWCHART_STEPS_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_CONDITION_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("FLOWCHART_CONDITIONS_")]
        public FLOWCHART_CONDITION[] _FLOWCHART_CONDITIONS_ {
            get {
                return FLOWCHART_CONDITIONCollection.ToArray(this.__FLOWCHART_CONDITIONS_);
            }
            set {
                this.__FLOWCHART_CONDITIONS_ = FLOWCHART_CONDITIONCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_CONDITIONCollection FLOWCHART_CONDITIONS_ {
            get {
                if ((this.__FLOWCHART_CONDITIONS_ == null)) {
                    this.__FLOWCHART_CONDITIONS_ = new FLOWCHART_CONDITIONCollection();
                }
                return this.__FLOWCHART_CONDITIONS_;
            }
            set {
                this.__FLOWCHART_CONDITIONS_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_PROCEDURE_")]
        public FLOWCHART_PROCEDURE _FLOWCHART_PROCEDURE_ {
            get {
                return this.__FLOWCHART_PROCEDURE_;
            }
            set {
                this.__FLOWCHART_PROCEDURE_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_PROCEDURE FLOWCHART_PROCEDURE_ {
            get {
                if ((this.__FLOWCHART_PROCEDURE_ == null)) {
                    this.__FLOWCHART_PROCEDURE_ = new FLOWCHART_PROCEDURE();
                }
                return this.__FLOWCHART_PROCEDURE_;
            }
            set {
                this.__FLOWCHART_PROCEDURE_ = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_FLOWCHART_FORM_SIZE formSize {
            get {
                return this.__formSize;
            }
            set {
                this.__formSize = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool tooltipEditing {
            get {
                return this.__tooltipEditing;
            }
            set {
                this.__tooltipEditing = value;
                this.tooltipEditingSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tooltipEditingSpecified {
            get {
                return this.__tooltipEditingSpecified;
            }
            set {
                this.__tooltipEditingSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_IMAGE_SIZE imageSize {
            get {
                return this.__imageSize;
            }
            set {
                this.__imageSize = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string conduit {
            get {
                return this.__conduit;
            }
            set {
                this.__conduit = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            get {
                return this.__className;
            }
            set {
                this.__className = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string plugin {
            get {
                return this.__plugin;
            }
            set {
                this.__plugin = value;
            }
        }
        
        public override global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART FromXml(string Xml) {
            return ((FLOWCHART)(Serializer.FromXml(Xml, typeof(FLOWCHART))));
        }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set {	
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_PROCEDURE_NODE_", Namespace="", IsNullable=false)]
    public class FLOWCHART_PROCEDURE_NODE {

        private string m_fcid;

        private object __Item;

        /// <remarks/>
        public string Id {
            get { return m_fcid; }
            set { m_fcid = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_IF_", typeof(FLOWCHART_IF))]
        [System.Xml.Serialization.XmlElementAttribute("FLOWCHART_STEP_", typeof(FLOWCHART_STEP))]
        public object Item {
            get {
                return this.__Item;
            }
            set {
                this.__Item = value;
            }
        }

        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_PROCEDURE_NODE FromXml(string Xml) {
            return ((FLOWCHART_PROCEDURE_NODE)(Serializer.FromXml(Xml, typeof(FLOWCHART_PROCEDURE_NODE))));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("FLOWCHART_PARAMETER_LIST_ITEM_", Namespace="", IsNullable=false)]
    public class FLOWCHART_PARAMETER_LIST_ITEM {
        
        private string __value;
        
        private string __name;
        
        private string __Value;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.__value;
            }
            set {
                this.__value = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.__Value;
            }
            set {
                this.__Value = value;
            }
        }
        
        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_PARAMETER_LIST_ITEM FromXml(string Xml) {
            return ((FLOWCHART_PARAMETER_LIST_ITEM)(Serializer.FromXml(Xml, typeof(FLOWCHART_PARAMETER_LIST_ITEM))));
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_AMOUNT_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_BOOLEAN_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_DATE_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_DATETIME_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_INTEGER_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_LIST_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_LOOKUP_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_MULTI_LINE_STRING_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_QUANTITY_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_RATE_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_STRING_PARAMETER))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FLOWCHART_TIME_PARAMETER))]
    public class FLOWCHART_BASE_PARAMETER {
        
        private string __name;
        
        private string __prompt;
        
        private string __description;
        
        private string __value;
        
        private bool __isRequired;
        
        private bool __isRequiredSpecified;
        
        private string __dependsUponFieldName;
        
        private string __dependsUponFieldValues;
        
        private KS_OPERATION_TYPES __dependsUponOperation;
        
        private bool __dependsUponOperationSpecified;
        
        private KS_DEPENDENCY_TYPES __dependencyType;
        
        private bool __dependencyTypeSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string prompt {
            get {
                return this.__prompt;
            }
            set {
                this.__prompt = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.__value;
            }
            set {
                this.__value = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isRequired {
            get {
                return this.__isRequired;
            }
            set {
                this.__isRequired = value;
                this.isRequiredSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isRequiredSpecified {
            get {
                return this.__isRequiredSpecified;
            }
            set {
                this.__isRequiredSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dependsUponFieldName {
            get {
                return this.__dependsUponFieldName;
            }
            set {
                this.__dependsUponFieldName = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dependsUponFieldValues {
            get {
                return this.__dependsUponFieldValues;
            }
            set {
                this.__dependsUponFieldValues = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_OPERATION_TYPES dependsUponOperation {
            get {
                return this.__dependsUponOperation;
            }
            set {
                this.__dependsUponOperation = value;
                this.dependsUponOperationSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dependsUponOperationSpecified {
            get {
                return this.__dependsUponOperationSpecified;
            }
            set {
                this.__dependsUponOperationSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_DEPENDENCY_TYPES dependencyType {
            get {
                return this.__dependencyType;
            }
            set {
                this.__dependencyType = value;
                this.dependencyTypeSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dependencyTypeSpecified {
            get {
                return this.__dependencyTypeSpecified;
            }
            set {
                this.__dependencyTypeSpecified = value;
            }
        }
        
        public virtual global::System.String Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_BASE_PARAMETER FromXml(string Xml) {
            return ((FLOWCHART_BASE_PARAMETER)(Serializer.FromXml(Xml, typeof(FLOWCHART_BASE_PARAMETER))));
        }
    }
}
