namespace Pridavex.Model.Interaction
{

    using System.Xml.Serialization;
    using Pridavex.Model.Application;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [XmlIncludeAttribute(typeof(CONTEXT_SCREEN))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlIncludeAttribute(typeof(PRIDAVEX_CONTEXT_SCREEN))]
    [XmlIncludeAttribute(typeof(RICH_TEXT_EDITOR))]
    [XmlIncludeAttribute(typeof(HYPERLINK))]
    [System.Xml.Serialization.XmlRootAttribute("BaseControl_", Namespace="", IsNullable=false)]
    [XmlIncludeAttribute(typeof(FLOWCHART))]
    [XmlIncludeAttribute(typeof(URL_SCREEN))]
    [XmlIncludeAttribute(typeof(BROWSER_WINDOW))]
    [XmlIncludeAttribute(typeof(PRIDAVEX_SCREEN))]
    [XmlIncludeAttribute(typeof(FILTER))]
    [XmlIncludeAttribute(typeof(BaseSelector))]
    [XmlIncludeAttribute(typeof(TREE_SELECTOR))]
    [XmlIncludeAttribute(typeof(GRID_SELECTOR))]
    [XmlIncludeAttribute(typeof(SELECTOR_PANEL))]
    [XmlIncludeAttribute(typeof(SELECTION_PANEL))]
    [XmlIncludeAttribute(typeof(GRID))]
    [XmlIncludeAttribute(typeof(TREE))]
    [XmlIncludeAttribute(typeof(DIVISION))]
    [XmlIncludeAttribute(typeof(MESSAGES))]
    [XmlIncludeAttribute(typeof(FORM))]
    [XmlIncludeAttribute(typeof(SECTION))]
    [XmlIncludeAttribute(typeof(COLUMN))]
    [XmlIncludeAttribute(typeof(SHARE_SELECTOR))]
    [XmlIncludeAttribute(typeof(AGENT_RUN_NOW))]
    [XmlIncludeAttribute(typeof(SCHEDULER))]
    [XmlIncludeAttribute(typeof(AGENT_SCHEDULER))]
    [XmlIncludeAttribute(typeof(COLUMN_SELECTOR))]
    [XmlIncludeAttribute(typeof(EventableBaseControl))]
    [XmlIncludeAttribute(typeof(TAB_STRIP))]
    [XmlIncludeAttribute(typeof(UPLOADER))]
    [XmlIncludeAttribute(typeof(MultiValueBaseControl))]
    [XmlIncludeAttribute(typeof(COMBOBOX))]
    [XmlIncludeAttribute(typeof(LISTBOX))]
    [XmlIncludeAttribute(typeof(BUTTON))]
    [XmlIncludeAttribute(typeof(SingleValueBaseControl))]
    [XmlIncludeAttribute(typeof(COLOR_PICKER))]
    [XmlIncludeAttribute(typeof(STATUS))]
    [XmlIncludeAttribute(typeof(HTML))]
    [XmlIncludeAttribute(typeof(LOOKUP))]
    [XmlIncludeAttribute(typeof(MULTI_LINE_STRING))]
    [XmlIncludeAttribute(typeof(MASKED_STRING))]
    [XmlIncludeAttribute(typeof(QUANTITY))]
    [XmlIncludeAttribute(typeof(RATE))]
    [XmlIncludeAttribute(typeof(KEY))]
    [XmlIncludeAttribute(typeof(PASSWORD))]
    [XmlIncludeAttribute(typeof(IMAGE))]
    [XmlIncludeAttribute(typeof(CHECKBOX))]
    [XmlIncludeAttribute(typeof(AMOUNT))]
    [XmlIncludeAttribute(typeof(TIME))]
    [XmlIncludeAttribute(typeof(DATETIME))]
    [XmlIncludeAttribute(typeof(DATE))]
    [XmlIncludeAttribute(typeof(INTEGER))]
    [XmlIncludeAttribute(typeof(HELP_BUTTON))]
    [XmlIncludeAttribute(typeof(STRING))]
    [XmlIncludeAttribute(typeof(RADIOBUTTON_GROUP))]
    public class BaseControl {
        
        private DependentControlSettingCollection __DependentControlSetting_;
        private string __id;
        private string __helpInfo;
        private KS_CAPTION_POSITION __captionPosition;
        private bool __captionPositionFieldSpecified;
        private bool __isEditable;
        private bool __isEditableFieldSpecified;
        private bool __isProtected;
        private bool __isProtectedFieldSpecified;
        private bool __isRequired;
        private bool __isRequiredFieldSpecified;
        private bool __isDisabled;
        private bool __isDisabledFieldSpecified;
        private string __caption;
        private bool __isVisible;
        private bool __isVisibleFieldSpecified;
        private int __height;
        private bool __heightFieldSpecified;
        private bool __isMarkedAsError;
        private bool __isMarkedAsErrorFieldSpecified;
        private string __cultureCode;
        private string __formatName;
        private KS_CONTROL_TYPES __type;
        private KS_GLOBAL_ALIGNMENT __labelAlignment;
        private bool __labelAlignmentFieldSpecified;
        private KS_GLOBAL_ALIGNMENT __inputAlignment;
        private bool __inputAlignmentFieldSpecified;
        private int __labelWidth;
        private bool __labelWidthFieldSpecified;
        private int __inputWidth;
        private bool __inputWidthFieldSpecified;
        private string __fieldName;
        private KS_UNIT_TYPE __widthUnitField;

        public BaseControl() {
            this.__widthUnitField = KS_UNIT_TYPE.PCT;
        }
        
        [XmlElementAttribute("DependentControlSetting_")]
        public DependentControlSetting[] _DependentControlSetting_ {
            get {
                return DependentControlSettingCollection.ToArray(__DependentControlSetting_);
            }
            set {
                __DependentControlSetting_ = DependentControlSettingCollection.FromArray(value);
            }
        }

        [XmlIgnoreAttribute()]
        public DependentControlSettingCollection DependentControlSetting_ {
            get {
                if ((__DependentControlSetting_ == null)) {
                    __DependentControlSetting_ = new DependentControlSettingCollection();
                }
                return __DependentControlSetting_;
            }
            set {
                __DependentControlSetting_ = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string helpInfo {
            get {
                return this.__helpInfo;
            }
            set {
                this.__helpInfo = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_CAPTION_POSITION captionPosition {
            get {
                return this.__captionPosition;
            }
            set {
                this.__captionPosition = value;
                this.captionPositionSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool captionPositionSpecified {
            get {
                return this.__captionPositionFieldSpecified;
            }
            set {
                this.__captionPositionFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isEditable {
            get {
                return this.__isEditable;
            }
            set {
                this.__isEditable = value;
                this.isEditableSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isEditableSpecified {
            get {
                return this.__isEditableFieldSpecified;
            }
            set {
                this.__isEditableFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isProtected {
            get {
                return this.__isProtected;
            }
            set {
                this.__isProtected = value;
                this.isProtectedSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isProtectedSpecified {
            get {
                return this.__isProtectedFieldSpecified;
            }
            set {
                this.__isProtectedFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isRequired {
            get {
                return this.__isRequired;
            }
            set {
                this.__isRequired = value;
                this.isRequiredSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isRequiredSpecified {
            get {
                return this.__isRequiredFieldSpecified;
            }
            set {
                this.__isRequiredFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isDisabled {
            get {
                return this.__isDisabled;
            }
            set {
                this.__isDisabled = value;
                this.isDisabledSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isDisabledSpecified {
            get {
                return this.__isDisabledFieldSpecified;
            }
            set {
                this.__isDisabledFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string caption {
            get {
                return this.__caption;
            }
            set {
                this.__caption = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isVisible {
            get {
                return this.__isVisible;
            }
            set {
                this.__isVisible = value;
                this.isVisibleSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isVisibleSpecified {
            get {
                return this.__isVisibleFieldSpecified;
            }
            set {
                this.__isVisibleFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int height {
            get {
                return this.__height;
            }
            set {
                this.__height = value;
                this.heightSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool heightSpecified {
            get {
                return this.__heightFieldSpecified;
            }
            set {
                this.__heightFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool isMarkedAsError {
            get {
                return this.__isMarkedAsError;
            }
            set {
                this.__isMarkedAsError = value;
                this.isMarkedAsErrorSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool isMarkedAsErrorSpecified {
            get {
                return this.__isMarkedAsErrorFieldSpecified;
            }
            set {
                this.__isMarkedAsErrorFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string cultureCode {
            get {
                return this.__cultureCode;
            }
            set {
                this.__cultureCode = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string formatName {
            get {
                return this.__formatName;
            }
            set {
                this.__formatName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_CONTROL_TYPES type {
            get {
                return this.__type;
            }
            set {
                this.__type = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_GLOBAL_ALIGNMENT labelAlignment {
            get {
                return this.__labelAlignment;
            }
            set {
                this.__labelAlignment = value;
                this.labelAlignmentSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool labelAlignmentSpecified {
            get {
                return this.__labelAlignmentFieldSpecified;
            }
            set {
                this.__labelAlignmentFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_GLOBAL_ALIGNMENT inputAlignment {
            get {
                return this.__inputAlignment;
            }
            set {
                this.__inputAlignment = value;
                this.inputAlignmentSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool inputAlignmentSpecified {
            get {
                return this.__inputAlignmentFieldSpecified;
            }
            set {
                this.__inputAlignmentFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int labelWidth {
            get {
                return this.__labelWidth;
            }
            set {
                this.__labelWidth = value;
                this.labelWidthSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool labelWidthSpecified {
            get {
                return this.__labelWidthFieldSpecified;
            }
            set {
                this.__labelWidthFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int inputWidth {
            get {
                return this.__inputWidth;
            }
            set {
                this.__inputWidth = value;
                this.inputWidthSpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool inputWidthSpecified {
            get {
                return this.__inputWidthFieldSpecified;
            }
            set {
                this.__inputWidthFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string fieldName {
            get {
                return this.__fieldName;
            }
            set {
                this.__fieldName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_UNIT_TYPE widthUnit {
            get {
                return this.__widthUnitField;
            }
            set {
                this.__widthUnitField = value;
            }
        }
        
        private bool m_initialized = false;
        
        private bool m_criticalErrorRegistered = false;
        
        private KS_POST_ACTION_TYPE m_selectionType = KS_POST_ACTION_TYPE.NONE;
        
        private string m_actionOrigin;

        /// <summary>
        /// Get the Xml representation of the object
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to an BaseControl object
        /// </summary>
        public static BaseControl FromXml(string Xml) {
            return((BaseControl)(Serializer.FromXml(Xml, typeof(BaseControl))));
        }

        public bool Initialized {
            get {
                return m_initialized;
            }
            set {
                m_initialized = value;
            }
        }

        public KS_POST_ACTION_TYPE SelectionType {
            get {
                return m_selectionType;
            }
            set {
                m_selectionType = value;
            }
        }

        public string ActionOrigin {
            get {
                return m_actionOrigin;
            }
            set {
                m_actionOrigin = value;
            }
        }

        public bool RegisterCriticalError {
            get {
                return m_criticalErrorRegistered;
            }
            set {
                m_criticalErrorRegistered = value;
            }
        }
    }
}
