namespace Pridavex.Model.Interaction
{
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.CodeDom.Compiler;

[System.Xml.Serialization.XmlRootAttribute("MSSTRING_", Namespace="", IsNullable=false)]
[DesignerCategory("code")]
[GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[DebuggerStepThroughAttribute()]
[Serializable()]
public class MSSTRING : SingleValueBaseControl {
private bool __strikeout;

private bool __strikeoutSpecified;

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool strikeout {
get {
return this.__strikeout;
}
set {
this.__strikeout = value;
this.strikeoutSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool strikeoutSpecified {
get {
return this.__strikeoutSpecified;
}
set {
this.__strikeoutSpecified = value;
}
}

public override string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}
public static MSSTRING FromXml(string Xml) 
{
return ((MSSTRING)(Serializer.FromXml(Xml, typeof(MSSTRING))));
}

[System.Xml.Serialization.XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
public virtual string noNamespaceSchemaLocation 
{
get 
{
return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
}
set {
}
}
}
}
