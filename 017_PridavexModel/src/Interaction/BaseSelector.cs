namespace Pridavex.Model.Interaction
{
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.CodeDom.Compiler;

[System.Xml.Serialization.XmlIncludeAttribute(typeof(GRID_SELECTOR))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(TREE_SELECTOR))]
[DesignerCategory("code")]
[GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[DebuggerStepThroughAttribute()]
[Serializable()]
public class BaseSelector : BaseControl {
private string __dataDocumentName;

[System.Xml.Serialization.XmlAttributeAttribute()]
public string dataDocumentName {
get {
return this.__dataDocumentName;
}
set {
this.__dataDocumentName = value;
}
}

public override string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}

public static BaseSelector FromXml(string Xml) 
{
return ((BaseSelector)(Serializer.FromXml(Xml, typeof(BaseSelector))));
}
}
}
