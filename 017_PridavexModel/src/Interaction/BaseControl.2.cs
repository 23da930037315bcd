namespace Pridavex.Model.Interaction
{
using System.Xml.Serialization;
using System;
using PridavexExtensions;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiValueBaseControl))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(SingleValueBaseControl))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(STATUS))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(COMBOBOX))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(LISTBOX))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(BUTTON))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(COLOR_PICKER))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TAB_STRIP))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(HTML))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(LOOKUP))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MULTI_LINE_STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MASKED_STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(QUANTITY))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RATE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(KEY))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(PASSWORD))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(IMAGE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(CHECKBOX))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(AMOUNT))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TIME))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(DATETIME))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(DATE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(INTEGER))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RICH_TEXT_EDITOR))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(HYPERLINK))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RADIOBUTTON_GROUP))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(UPLOADER))]
public class EventableBaseControl : BaseControl {
    
    private string __postbackActionCommand;
    
    private string __postbackActionCommandArg;
    
    private bool __postbackOnChange;
    
    private bool __postbackOnChangeSpecified;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string postbackActionCommand {
        get {
            return this.__postbackActionCommand;
        }
        set {
            this.__postbackActionCommand = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string postbackActionCommandArg {
        get {
            return this.__postbackActionCommandArg;
        }
        set {
            this.__postbackActionCommandArg = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool postbackOnChange {
        get {
            return this.__postbackOnChange;
        }
        set {
            this.__postbackOnChange = value;
            this.postbackOnChangeSpecified = true;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool postbackOnChangeSpecified {
        get {
            return this.__postbackOnChangeSpecified;
        }
        set {
            this.__postbackOnChangeSpecified = value;
        }
    }
    
    public override string Xml {
        get {
            return Serializer.ToXml(this, this.GetType());
        }
    }
    
    public static EventableBaseControl FromXml(System.String Xml) {
        return ((EventableBaseControl)(Serializer.FromXml(Xml, typeof(EventableBaseControl))));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(STATUS))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RATE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(COLOR_PICKER))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(KEY))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(PASSWORD))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(IMAGE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(CHECKBOX))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(AMOUNT))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TIME))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(DATETIME))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(DATE))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(INTEGER))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RICH_TEXT_EDITOR))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(HYPERLINK))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RADIOBUTTON_GROUP))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MULTI_LINE_STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(MASKED_STRING))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(QUANTITY))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(HTML))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(LOOKUP))]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class SingleValueBaseControl : EventableBaseControl {
    
    private string __Value;
    
    private int __precision;
    
    private bool __precisionSpecified;
    
    private int __scale;
    
    private bool __scaleSpecified;
    
    public string Value {
        get {
            return this.__Value;
        }
        set {
            this.__Value = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int precision {
        get {
            return this.__precision;
        }
        set {
            this.__precision = value;
            this.precisionSpecified = true;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool precisionSpecified {
        get {
            return this.__precisionSpecified;
        }
        set {
            this.__precisionSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int scale {
        get {
            return this.__scale;
        }
        set {
            this.__scale = value;
            this.scaleSpecified = true;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool scaleSpecified {
        get {
            return this.__scaleSpecified;
        }
        set {
            this.__scaleSpecified = value;
        }
    }
    
    public override string Xml {
        get {
            return Serializer.ToXml(this, this.GetType());
        }
    }
    
    public static SingleValueBaseControl FromXml(System.String Xml) {
        return ((SingleValueBaseControl)(Serializer.FromXml(Xml, typeof(SingleValueBaseControl))));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlRootAttribute("AMOUNT_", Namespace="", IsNullable=false)]
public class AMOUNT : SingleValueBaseControl {
    
    public override string Xml {
        get {
            return Serializer.ToXml(this, this.GetType());
        }
    }
    
    public new static AMOUNT FromXml(System.String Xml) {
        return ((AMOUNT)(Serializer.FromXml(Xml, typeof(AMOUNT))));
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
}
