using System;
using System.Xml.Serialization;
using Pridavex.Model.Application;
namespace Pridavex.Model.NodeTypes {

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("Action_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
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

    /// <remarks/>
    public Action() {
        enabled = true;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
    public Action[] _Actions_ {
        get {
            return ActionCollection.ToArray(__Actions_);
        }
        set {
            __Actions_ = ActionCollection.FromArray(value);
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ActionCollection Actions_ {
        get {
            if ((__Actions_ == null)) {
                __Actions_ = new ActionCollection();
            }
            return __Actions_;
        }
        set {
            __Actions_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_")]
    public PRE_ACTION _PRE_ACTION_ {
        get {
            return __PRE_ACTION_;
        }
        set {
            __PRE_ACTION_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public PRE_ACTION PRE_ACTION_ {
        get {
            if ((__PRE_ACTION_ == null)) {
                __PRE_ACTION_ = new PRE_ACTION();
            }
            return __PRE_ACTION_;
        }
        set {
            __PRE_ACTION_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("ActionProperty_", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayAttribute("ActionProperties_")]
    public ActionProperty[] _ActionProperties_ {
        get {
            return ActionPropertyCollection.ToArray(__ActionProperties_);
        }
        set {
            __ActionProperties_ = ActionPropertyCollection.FromArray(value);
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ActionPropertyCollection ActionProperties_ {
        get {
            if ((__ActionProperties_ == null)) {
                __ActionProperties_ = new ActionPropertyCollection();
            }
            return __ActionProperties_;
        }
        set {
            __ActionProperties_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string id {
        get {
            return __id;
        }
        set {
            __id = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return __name;
        }
        set {
            __name = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string prompt {
        get {
            return __prompt;
        }
        set {
            __prompt = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string description {
        get {
            return __description;
        }
        set {
            __description = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string image {
        get {
            return __image;
        }
        set {
            __image = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public KS_ACTION_TYPE type {
        get {
            return __type;
        }
        set {
            __type = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public KS_POST_ACTION_TYPE postType {
        get {
            return __postType;
        }
        set {
            __postType = value; postTypeSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool postTypeSpecified {
        get {
            return __postTypeSpecified;
        }
        set {
            __postTypeSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ActionSelectionRequirement selectionRequirement {
        get {
            return __selectionRequirement;
        }
        set {
            __selectionRequirement = value; selectionRequirementSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool selectionRequirementSpecified {
        get {
            return __selectionRequirementSpecified;
        }
        set {
            __selectionRequirementSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool rightClickFlag {
        get {
            return __rightClickFlag;
        }
        set {
            __rightClickFlag = value; rightClickFlagSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool rightClickFlagSpecified {
        get {
            return __rightClickFlagSpecified;
        }
        set {
            __rightClickFlagSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool displayToolbarText {
        get {
            return __displayToolbarText;
        }
        set {
            __displayToolbarText = value; displayToolbarTextSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool displayToolbarTextSpecified {
        get {
            return __displayToolbarTextSpecified;
        }
        set {
            __displayToolbarTextSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool enabled {
        get {
            return __enabled;
        }
        set {
            __enabled = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int windowTop {
        get {
            return __windowTop;
        }
        set {
            __windowTop = value; windowTopSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool windowTopSpecified {
        get {
            return __windowTopSpecified;
        }
        set {
            __windowTopSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int windowLeft {
        get {
            return __windowLeft;
        }
        set {
            __windowLeft = value; windowLeftSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool windowLeftSpecified {
        get {
            return __windowLeftSpecified;
        }
        set {
            __windowLeftSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int windowWidth {
        get {
            return __windowWidth;
        }
        set {
            __windowWidth = value; windowWidthSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool windowWidthSpecified {
        get {
            return __windowWidthSpecified;
        }
        set {
            __windowWidthSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int windowHeight {
        get {
            return __windowHeight;
        }
        set {
            __windowHeight = value; windowHeightSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool windowHeightSpecified {
        get {
            return __windowHeightSpecified;
        }
        set {
            __windowHeightSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string pageName {
        get {
            return __pageName;
        }
        set {
            __pageName = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public KS_PAGE_LOCATIONS pageLocation {
        get {
            return __pageLocation;
        }
        set {
            __pageLocation = value; pageLocationSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool pageLocationSpecified {
        get {
            return __pageLocationSpecified;
        }
        set {
            __pageLocationSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string conduit {
        get {
            return __conduit;
        }
        set {
            __conduit = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string className {
        get {
            return __className;
        }
        set {
            __className = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string plugin {
        get {
            return __plugin;
        }
        set {
            __plugin = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public KS_ACTION_HOST actionHost {
        get {
            return __actionHost;
        }
        set {
            __actionHost = value; actionHostSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool actionHostSpecified {
        get {
            return __actionHostSpecified;
        }
        set {
            __actionHostSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool requiresOwnership {
        get {
            return __requiresOwnership;
        }
        set {
            __requiresOwnership = value; requiresOwnershipSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool requiresOwnershipSpecified {
        get {
            return __requiresOwnershipSpecified;
        }
        set {
            __requiresOwnershipSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string title {
        get {
            return __title;
        }
        set {
            __title = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static Action FromXml(string Xml) {
        return ((Action)(Serializer.FromXml(Xml, typeof(Action))));
    }
    
    public KS_ACTION_ORIGIN ActionOrigin {
        get {
            return m_actionOrigin;
        }
        set {
            m_actionOrigin = value;
            ActionOriginSpecified = true;
        }
    }
    
    public bool ActionOriginSpecified {
        get {
            return m_actionOriginSpecified;
        }
        set {
            m_actionOriginSpecified = value;
        }
    }

    // this is important... we will have a big problem if this is null....
    private ActionPropertiesCollection m_propertyBag = new ActionPropertiesCollection();
    public ActionPropertiesCollection ActionProperties {
      get { return m_propertyBag; }
    }

}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("Actions_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class Actions {
    
    private ActionCollection __Action_;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Action_")]
    public Action[] _Action_ {
        get {
            return ActionCollection.ToArray(__Action_);
        }
        set {
            __Action_ = ActionCollection.FromArray(value);
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ActionCollection Action_ {
        get {
            if ((__Action_ == null)) {
                __Action_ = new ActionCollection();
            }
            return __Action_;
        }
        set {
            __Action_ = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static Actions FromXml(string Xml) {
        return ((Actions)(Serializer.FromXml(Xml, typeof(Actions))));
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
    public virtual string noNamespaceSchemaLocation {
        get {
            return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\NodeTypes\\NodeTypes.xsd";
        }
        set {
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class PRE_ACTION {
    
    private object __Item;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_CONFIRM_", typeof(PRE_ACTION_CONFIRM))]
    [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_INPUT_", typeof(PRE_ACTION_INPUT))]
    [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_ALERT_", typeof(PRE_ACTION_ALERT))]
    public object Item {
        get {
            return __Item;
        }
        set {
            __Item = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static PRE_ACTION FromXml(string Xml) {
        return ((PRE_ACTION)(Serializer.FromXml(Xml, typeof(PRE_ACTION))));
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_CONFIRM_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class PRE_ACTION_CONFIRM {
    
    private bool __affirmativeResponse;

    private bool __affirmativeResponseSpecified;

    private string __title;

    private string __text;

    private bool __postbackOnNegativeResponse;

    private bool __postbackOnNegativeResponseSpecified;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool affirmativeResponse {
        get {
            return __affirmativeResponse;
        }
        set {
            __affirmativeResponse = value; affirmativeResponseSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool affirmativeResponseSpecified {
        get {
            return __affirmativeResponseSpecified;
        }
        set {
            __affirmativeResponseSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string title {
        get {
            return __title;
        }
        set {
            __title = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text {
        get {
            return __text;
        }
        set {
            __text = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool postbackOnNegativeResponse {
        get {
            return __postbackOnNegativeResponse;
        }
        set {
            __postbackOnNegativeResponse = value; postbackOnNegativeResponseSpecified = true;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool postbackOnNegativeResponseSpecified {
        get {
            return __postbackOnNegativeResponseSpecified;
        }
        set {
            __postbackOnNegativeResponseSpecified = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static PRE_ACTION_CONFIRM FromXml(string Xml) {
        return ((PRE_ACTION_CONFIRM)(Serializer.FromXml(Xml, typeof(PRE_ACTION_CONFIRM))));
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
    public virtual string noNamespaceSchemaLocation {
        get {
            return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\NodeTypes\\NodeTypes.xsd";
        }
        set {
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_ALERT_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class PRE_ACTION_ALERT {
    
    private string __title;
    
    private string __text;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string title {
        get {
            return __title;
        }
        set {
            __title = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text {
        get {
            return __text;
        }
        set {
            __text = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static PRE_ACTION_ALERT FromXml(string Xml) {
        return ((PRE_ACTION_ALERT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_ALERT))));
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
    public virtual string noNamespaceSchemaLocation {
        get {
            return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\NodeTypes\\NodeTypes.xsd";
        }
        set {
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_INPUT_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class PRE_ACTION_INPUT {
    
    private PRE_ACTION_INPUT_PROMPT __PRE_ACTION_INPUT_PROMPT_;
    
    private string __title;
    
    private string __text;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PRE_ACTION_INPUT_PROMPT_")]
    public PRE_ACTION_INPUT_PROMPT _PRE_ACTION_INPUT_PROMPT_ {
        get {
            return __PRE_ACTION_INPUT_PROMPT_;
        }
        set {
            __PRE_ACTION_INPUT_PROMPT_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public PRE_ACTION_INPUT_PROMPT PRE_ACTION_INPUT_PROMPT_ {
        get {
            if ((__PRE_ACTION_INPUT_PROMPT_ == null)) {
                __PRE_ACTION_INPUT_PROMPT_ = new PRE_ACTION_INPUT_PROMPT();
            }
            return __PRE_ACTION_INPUT_PROMPT_;
        }
        set {
            __PRE_ACTION_INPUT_PROMPT_ = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string title {
        get {
            return __title;
        }
        set {
            __title = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string text {
        get {
            return __text;
        }
        set {
            __text = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static PRE_ACTION_INPUT FromXml(string Xml) {
        return ((PRE_ACTION_INPUT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT))));
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
    public virtual string noNamespaceSchemaLocation {
        get {
            return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\NodeTypes\\NodeTypes.xsd";
        }
        set {
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("PRE_ACTION_INPUT_PROMPT_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class PRE_ACTION_INPUT_PROMPT {
    
    private string __fieldName;

    private string __value;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string fieldName {
        get {
            return __fieldName;
        }
        set {
            __fieldName = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get {
            return __value;
        }
        set {
            __value = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static PRE_ACTION_INPUT_PROMPT FromXml(string Xml) {
        return ((PRE_ACTION_INPUT_PROMPT)(Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT_PROMPT))));
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("ActionProperties_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class ActionProperties {
    
    private ActionPropertyCollection __ActionProperty_;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ActionProperty_")]
    public ActionProperty[] _ActionProperty_ {
        get {
            return ActionPropertyCollection.ToArray(__ActionProperty_);
        }
        set {
            __ActionProperty_ = ActionPropertyCollection.FromArray(value);
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ActionPropertyCollection ActionProperty_ {
        get {
            if ((__ActionProperty_ == null)) {
                __ActionProperty_ = new ActionPropertyCollection();
            }
            return __ActionProperty_;
        }
        set {
            __ActionProperty_ = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static ActionProperties FromXml(string Xml) {
        return ((ActionProperties)(Serializer.FromXml(Xml, typeof(ActionProperties))));
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
    public virtual string noNamespaceSchemaLocation {
        get {
            return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\NodeTypes\\NodeTypes.xsd";
        }
        set {
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute("ActionProperty_", Namespace="", IsNullable=false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class ActionProperty {
    
    private string __name;

    private string __value;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return __name;
        }
        set {
            __name = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value {
        get {
            return __value;
        }
        set {
            __value = value;
        }
    }

    /// <remarks/>
    public virtual string Xml {
        get {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static ActionProperty FromXml(string Xml) {
        return ((ActionProperty)(Serializer.FromXml(Xml, typeof(ActionProperty))));
    }
}

[Serializable]
public class ActionPropertyCollection : System.Collections.CollectionBase
{

    /// <remarks/>
    public virtual ActionProperty this[int index]
    {
        get
        {
            return ((ActionProperty)(List[index]));
        }
        set
        {
            List[index] = value;
        }
    }

    /// <remarks/>
    public static ActionProperty[] ToArray(ActionPropertyCollection ActionPropertyCollection)
    {
        if ((ActionPropertyCollection == null))
        {
            return null;
        }
        else
        {
            return ((ActionProperty[])(ActionPropertyCollection.InnerList.ToArray(typeof(ActionProperty))));
        }
    }

    /// <remarks/>
    public static ActionPropertyCollection FromArray(ActionProperty[] Array)
    {
        ActionPropertyCollection ActionPropertyCollection = new ActionPropertyCollection();
        if ((Array == null))
        {
            return ActionPropertyCollection;
        }
        else
        {
            int i = 0;
            while ((i < Array.GetLength(0)))
            {
                ActionPropertyCollection.Add(Array[i]);
                i = (i + 1);
            }
            return ActionPropertyCollection;
        }
    }

    /// <remarks/>
    public virtual int Add(ActionProperty ActionProperty)
    {
        return List.Add(ActionProperty);
    }

    /// <remarks/>
    public virtual void AddRange(ActionPropertyCollection ActionPropertyCollection)
    {
        System.Collections.IEnumerator enumerator = ActionPropertyCollection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ActionProperty ActionProperty = ((ActionProperty)(enumerator.Current));
            List.Add(ActionProperty);
        }
    }

    /// <remarks/>
    public virtual bool Contains(ActionProperty ActionProperty)
    {
        return List.Contains(ActionProperty);
    }

    /// <remarks/>
    public virtual void Remove(ActionProperty ActionProperty)
    {
        List.Remove(ActionProperty);
    }

    /// <remarks/>
    public virtual void Insert(int index, ActionProperty ActionProperty)
    {
        List.Insert(index, ActionProperty);
    }

    /// <remarks/>
    public virtual int IndexOf(ActionProperty ActionProperty)
    {
        return List.IndexOf(ActionProperty);
    }

    /// <remarks/>
    public virtual Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    /// <remarks/>
    public virtual string Xml
    {
        get
        {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static ActionPropertyCollection FromXml(string Xml)
    {
        return ((ActionPropertyCollection)(Serializer.FromXml(Xml, typeof(ActionPropertyCollection))));
    }

    /// <remarks/>
    public class Enumerator : object, System.Collections.IEnumerator
    {

        private System.Collections.IEnumerator _enumerator;

        /// <remarks/>
        public Enumerator(ActionPropertyCollection Collection)
        {
            _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
        }

        /// <remarks/>
        public virtual ActionProperty Current
        {
            get
            {
                return ((ActionProperty)(_enumerator.Current));
            }
        }

        /// <remarks/>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <remarks/>
        public virtual void Reset()
        {
            _enumerator.Reset();
        }

        /// <remarks/>
        public virtual bool MoveNext()
        {
            return _enumerator.MoveNext();
        }
    }
}


[Serializable]
public class ActionPropertiesCollection : System.Collections.CollectionBase
{

    /// <remarks/>
    public virtual object this[int index]
    {
        get
        {
            return List[index];
        }
        set
        {
            List[index] = value;
        }
    }

    /// <remarks/>
    public static object[] ToArray(ActionPropertiesCollection ActionPropertiesCollection)
    {
        if ((ActionPropertiesCollection == null))
        {
            return null;
        }
        else
        {
            return ((object[])(ActionPropertiesCollection.InnerList.ToArray(typeof(object))));
        }
    }

    /// <remarks/>
    public static ActionPropertiesCollection FromArray(object[] Array)
    {
        ActionPropertiesCollection ActionPropertiesCollection = new ActionPropertiesCollection();
        if ((Array == null))
        {
            return ActionPropertiesCollection;
        }
        else
        {
            int i = 0;
            while ((i < Array.GetLength(0)))
            {
                ActionPropertiesCollection.Add(Array[i]);
                i = (i + 1);
            }
            return ActionPropertiesCollection;
        }
    }

    /// <remarks/>
    public virtual int Add(object _object)
    {
        return List.Add(_object);
    }

    /// <remarks/>
    public virtual void AddRange(ActionPropertiesCollection ActionPropertiesCollection)
    {
        System.Collections.IEnumerator enumerator = ActionPropertiesCollection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object _object = enumerator.Current;
            List.Add(_object);
        }
    }

    /// <remarks/>
    public virtual bool Contains(object _object)
    {
        return List.Contains(_object);
    }

    /// <remarks/>
    public virtual void Remove(object _object)
    {
        List.Remove(_object);
    }

    /// <remarks/>
    public virtual void Insert(int index, object _object)
    {
        List.Insert(index, _object);
    }

    /// <remarks/>
    public virtual int IndexOf(object _object)
    {
        return List.IndexOf(_object);
    }

    /// <remarks/>
    public virtual Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    /// <remarks/>
    public virtual string Xml
    {
        get
        {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static ActionPropertiesCollection FromXml(string Xml)
    {
        return ((ActionPropertiesCollection)(Serializer.FromXml(Xml, typeof(ActionPropertiesCollection))));
    }

    /// <remarks/>
    public class Enumerator : object, System.Collections.IEnumerator
    {

        private System.Collections.IEnumerator _enumerator;

        /// <remarks/>
        public Enumerator(ActionPropertiesCollection Collection)
        {
            _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
        }

        /// <remarks/>
        public virtual object Current
        {
            get
            {
                return _enumerator.Current;
            }
        }

        /// <remarks/>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <remarks/>
        public virtual void Reset()
        {
            _enumerator.Reset();
        }

        /// <remarks/>
        public virtual bool MoveNext()
        {
            return _enumerator.MoveNext();
        }
    }
}


[Serializable]
public class ActionCollection : System.Collections.CollectionBase
{

    /// <remarks/>
    public virtual Action this[int index]
    {
        get
        {
            return ((Action)(List[index]));
        }
        set
        {
            List[index] = value;
        }
    }

    /// <remarks/>
    public static Action[] ToArray(ActionCollection ActionCollection)
    {
        if ((ActionCollection == null))
        {
            return null;
        }
        else
        {
            return ((Action[])(ActionCollection.InnerList.ToArray(typeof(Action))));
        }
    }

    /// <remarks/>
    public static ActionCollection FromArray(Action[] Array)
    {
        ActionCollection ActionCollection = new ActionCollection();
        if ((Array == null))
        {
            return ActionCollection;
        }
        else
        {
            int i = 0;
            while ((i < Array.GetLength(0)))
            {
                ActionCollection.Add(Array[i]);
                i = (i + 1);
            }
            return ActionCollection;
        }
    }

    /// <remarks/>
    public virtual int Add(Action Action)
    {
        return List.Add(Action);
    }

    /// <remarks/>
    public virtual void AddRange(ActionCollection ActionCollection)
    {
        System.Collections.IEnumerator enumerator = ActionCollection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Action Action = ((Action)(enumerator.Current));
            List.Add(Action);
        }
    }

    /// <remarks/>
    public virtual bool Contains(Action Action)
    {
        return List.Contains(Action);
    }

    /// <remarks/>
    public virtual void Remove(Action Action)
    {
        List.Remove(Action);
    }

    /// <remarks/>
    public virtual void Insert(int index, Action Action)
    {
        List.Insert(index, Action);
    }

    /// <remarks/>
    public virtual int IndexOf(Action Action)
    {
        return List.IndexOf(Action);
    }

    /// <remarks/>
    public virtual Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    /// <remarks/>
    public virtual string Xml
    {
        get
        {
            return Serializer.ToXml(this, GetType());
        }
    }

    /// <remarks/>
    public static ActionCollection FromXml(string Xml)
    {
        return ((ActionCollection)(Serializer.FromXml(Xml, typeof(ActionCollection))));
    }

    /// <remarks/>
    public class Enumerator : object, System.Collections.IEnumerator
    {

        private System.Collections.IEnumerator _enumerator;

        /// <remarks/>
        public Enumerator(ActionCollection Collection)
        {
            _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
        }

        /// <remarks/>
        public virtual Action Current
        {
            get
            {
                return ((Action)(_enumerator.Current));
            }
        }

        /// <remarks/>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <remarks/>
        public virtual void Reset()
        {
            _enumerator.Reset();
        }

        /// <remarks/>
        public virtual bool MoveNext()
        {
            return _enumerator.MoveNext();
        }
    }
}
}
