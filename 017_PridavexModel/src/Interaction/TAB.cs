namespace Pridavex.Model.Interaction
{
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.CodeDom.Compiler;

[System.Xml.Serialization.XmlRootAttribute("TAB_", Namespace="", IsNullable=false)]
[DesignerCategory("code")]
[GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[DebuggerStepThroughAttribute()]
[Serializable()]
public class TAB  {
public bool IsLoaded 
{
get {
return this.m_isLoaded;
}
set {
this.m_isLoaded = value;
}
}

public bool IsRequired 
{
get {
return this.m_isRequired;
}
set {
this.m_isRequired = value;
}
}

private object __Item;

private string __id;

private string __dataDocumentName;

private bool __isSelected;

private bool __isSelectedSpecified;

private bool __isDisabled;

private bool __isDisabledSpecified;

private string __caption;

private string __description;

private bool m_isLoaded = false;

private bool m_isRequired = false;

[System.Xml.Serialization.XmlElementAttribute("TABS_", typeof(TABS))]
[System.Xml.Serialization.XmlElementAttribute("FORM_", typeof(FORM))]
public object Item {
get {
return this.__Item;
}
set {
this.__Item = value;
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
public string dataDocumentName {
get {
return this.__dataDocumentName;
}
set {
this.__dataDocumentName = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool isSelected {
get {
return this.__isSelected;
}
set {
this.__isSelected = value;
this.isSelectedSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool isSelectedSpecified {
get {
return this.__isSelectedSpecified;
}
set {
this.__isSelectedSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool isDisabled {
get {
return this.__isDisabled;
}
set {
this.__isDisabled = value;
this.isDisabledSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool isDisabledSpecified {
get {
return this.__isDisabledSpecified;
}
set {
this.__isDisabledSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public string caption {
get {
return this.__caption;
}
set {
this.__caption = value;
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

public virtual string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}
public static TAB FromXml(string Xml) 
{
return ((TAB)(Serializer.FromXml(Xml, typeof(TAB))));
}
}
}
