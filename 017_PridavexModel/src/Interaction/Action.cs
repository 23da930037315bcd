namespace Pridavex.Model.Interaction {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Pridavex.Model.Application;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Action_", Namespace="", IsNullable=false)]
    public class Action {
        
        private ActionCollection __Actions_;
        
        private PRE_ACTION __PRE_ACTION_;
        
        private ActionPropertyCollection __ActionProperties_;
        
        private string __id;
        
        private string __name;
        
        private string __prompt;
        
        private string __description;
        
        private string __image;
        
        private KS_ACTION_TYPE __type;
        
        private KS_POST_ACTION_TYPE __postType;
        
        private bool __postTypeSpecified;
        
        private ActionSelectionRequirement __selectionRequirement;
        
        private bool __selectionRequirementSpecified;
        
        private bool __rightClickFlag;
        
        private bool __rightClickFlagSpecified;
        
        private bool __displayToolbarText;
        
        private bool __displayToolbarTextSpecified;
        
        private bool __enabled;
        
        private int __windowTop;
        
        private bool __windowTopSpecified;
        
        private int __windowLeft;
        
        private bool __windowLeftSpecified;
        
        private int __windowWidth;
        
        private bool __windowWidthSpecified;
        
        private int __windowHeight;
        
        private bool __windowHeightSpecified;
        
        private string __pageName;
        
        private KS_PAGE_LOCATIONS __pageLocation;
        
        private bool __pageLocationSpecified;
        
        private string __conduit;
        
        private string __className;
        
        private string __plugin;
        
        private KS_ACTION_HOST __actionHost;
        
        private bool __actionHostSpecified;
        
        private bool __requiresOwnership;
        
        private bool __requiresOwnershipSpecified;
        
        private string __title;
        
        private KS_ACTION_ORIGIN m_actionOrigin;

        private bool m_actionOriginSpecified = false;
        
        public Action() {
            this.enabled = true;
        }
        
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
                if ((this.__Actions_ == null))
                    this.__Actions_ = new ActionCollection();
                return this.__Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_")]
        public PRE_ACTION _PRE_ACTION_ {
            get {
                return this.__PRE_ACTION_;
            }
            set {
                this.__PRE_ACTION_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public PRE_ACTION PRE_ACTION_ {
            get {
                if ((this.__PRE_ACTION_ == null))
                    this.__PRE_ACTION_ = new PRE_ACTION();
                return this.__PRE_ACTION_;
            }
            set {
                this.__PRE_ACTION_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute("ActionProperties_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ActionProperty_", IsNullable=false)]
        public ActionProperty[] _ActionProperties_ {
            get {
                return ActionPropertyCollection.ToArray(this.__ActionProperties_);
            }
            set {
                this.__ActionProperties_ = ActionPropertyCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ActionPropertyCollection ActionProperties_ {
            get {
                if ((this.__ActionProperties_ == null))
                    this.__ActionProperties_ = new ActionPropertyCollection();
                return this.__ActionProperties_;
            }
            set {
                this.__ActionProperties_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string prompt {
            get {
                return this.__prompt;
            }
            set {
                this.__prompt = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image {
            get {
                return this.__image;
            }
            set {
                this.__image = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_ACTION_TYPE type {
            get {
                return this.__type;
            }
            set {
                this.__type = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_POST_ACTION_TYPE postType {
            get {
                return this.__postType;
            }
            set {
                this.__postType = value;
                this.postTypeSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool postTypeSpecified {
            get {
                return this.__postTypeSpecified;
            }
            set {
                this.__postTypeSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ActionSelectionRequirement selectionRequirement {
            get {
                return this.__selectionRequirement;
            }
            set {
                this.__selectionRequirement = value;
                this.selectionRequirementSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool selectionRequirementSpecified {
            get {
                return this.__selectionRequirementSpecified;
            }
            set {
                this.__selectionRequirementSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool rightClickFlag {
            get {
                return this.__rightClickFlag;
            }
            set {
                this.__rightClickFlag = value;
                this.rightClickFlagSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rightClickFlagSpecified {
            get {
                return this.__rightClickFlagSpecified;
            }
            set {
                this.__rightClickFlagSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool displayToolbarText {
            get {
                return this.__displayToolbarText;
            }
            set {
                this.__displayToolbarText = value;
                this.displayToolbarTextSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool displayToolbarTextSpecified {
            get {
                return this.__displayToolbarTextSpecified;
            }
            set {
                this.__displayToolbarTextSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled {
            get {
                return this.__enabled;
            }
            set {
                this.__enabled = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int windowTop {
            get {
                return this.__windowTop;
            }
            set {
                this.__windowTop = value;
                this.windowTopSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool windowTopSpecified {
            get {
                return this.__windowTopSpecified;
            }
            set {
                this.__windowTopSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int windowLeft {
            get {
                return this.__windowLeft;
            }
            set {
                this.__windowLeft = value;
                this.windowLeftSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool windowLeftSpecified {
            get {
                return this.__windowLeftSpecified;
            }
            set {
                this.__windowLeftSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int windowWidth {
            get {
                return this.__windowWidth;
            }
            set {
                this.__windowWidth = value;
                this.windowWidthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool windowWidthSpecified {
            get {
                return this.__windowWidthSpecified;
            }
            set {
                this.__windowWidthSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int windowHeight {
            get {
                return this.__windowHeight;
            }
            set {
                this.__windowHeight = value;
                this.windowHeightSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool windowHeightSpecified {
            get {
                return this.__windowHeightSpecified;
            }
            set {
                this.__windowHeightSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pageName {
            get {
                return this.__pageName;
            }
            set {
                this.__pageName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_PAGE_LOCATIONS pageLocation {
            get {
                return this.__pageLocation;
            }
            set {
                this.__pageLocation = value;
                this.pageLocationSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pageLocationSpecified {
            get {
                return this.__pageLocationSpecified;
            }
            set {
                this.__pageLocationSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string conduit {
            get {
                return this.__conduit;
            }
            set {
                this.__conduit = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string className {
            get {
                return this.__className;
            }
            set {
                this.__className = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string plugin {
            get {
                return this.__plugin;
            }
            set {
                this.__plugin = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_ACTION_HOST actionHost {
            get {
                return this.__actionHost;
            }
            set {
                this.__actionHost = value;
                this.actionHostSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool actionHostSpecified {
            get {
                return this.__actionHostSpecified;
            }
            set {
                this.__actionHostSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool requiresOwnership {
            get {
                return this.__requiresOwnership;
            }
            set {
                this.__requiresOwnership = value;
                this.requiresOwnershipSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool requiresOwnershipSpecified {
            get {
                return this.__requiresOwnershipSpecified;
            }
            set {
                this.__requiresOwnershipSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.__title;
            }
            set {
                this.__title = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static Action FromXml(string Xml) {
            return (Action)Serializer.FromXml(Xml, typeof(Action));
        }
        
        public KS_ACTION_ORIGIN ActionOrigin {
            get {
                return this.m_actionOrigin;
            }
            set {
                this.m_actionOrigin = value;
                this.m_actionOriginSpecified = true;
            }
        }
        
        public bool ActionOriginSpecified {
            get {
                return this.m_actionOriginSpecified;
            }
            set {
                this.m_actionOriginSpecified = value;
            }
        }
    }
}
