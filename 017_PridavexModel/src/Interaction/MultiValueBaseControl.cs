namespace Pridavex.Model.Interaction
{
using System.Xml.Serialization;
using System;
using PridavexExtensions;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(COMBOBOX))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(LISTBOX))]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class MultiValueBaseControl : EventableBaseControl {
    
    private StringCollection __Value;
    
    private int __precision;
    
    private bool __precisionSpecified;
    
    private int __scale;
    
    private bool __scaleSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute("Value")]
    public string[] _Value {
        get {
            return StringCollection.ToArray(__Value);
        }
        set {
            __Value = StringCollection.FromArray(value);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public StringCollection Value {
        get {
            if ((__Value == null)) {
                __Value = new StringCollection();
            }
            return __Value;
        }
        set {
            __Value = value;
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
    
    public static MultiValueBaseControl FromXml(System.String Xml) {
        return ((MultiValueBaseControl)(Serializer.FromXml(Xml, typeof(MultiValueBaseControl))));
    }
}
}
