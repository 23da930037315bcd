namespace Pridavex.Model.Interaction
{
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.CodeDom.Compiler;

[System.Xml.Serialization.XmlRootAttribute("TAB_STRIP_", Namespace="", IsNullable=false)]
[DesignerCategory("code")]
[GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[DebuggerStepThroughAttribute()]
[Serializable()]
public class TAB_STRIP : EventableBaseControl {
private string m_hiddenSelectedTabValue = "";
private TABS __TABS_;

private ActionCommands __ActionCommands_;

private KS_TREE_STYLE_TYPE __style;

private bool __styleSpecified;

private KS_GLOBAL_ORIENTATION __orientation;

private bool __orientationSpecified;

private int __tabWidth;

private bool __tabWidthSpecified;

private bool __loadAllTabs;

private bool __loadAllTabsSpecified;

private bool __alwaysDisplayTabs;

private bool __alwaysDisplayTabsSpecified;

public string HiddenSelectedTabValueString 
{
get 
{
return m_hiddenSelectedTabValue;
}
set 
{
m_hiddenSelectedTabValue = value;

}
}

[System.Xml.Serialization.XmlElementAttribute("TABS_")]
public TABS _TABS_ {
get {
return this.__TABS_;
}
set {
this.__TABS_ = value;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public TABS TABS_ {
get {
if ((this.__TABS_ == null)) {
this.__TABS_ = new TABS();
}
return this.__TABS_;
}
set {
this.__TABS_ = value;
}
}

[System.Xml.Serialization.XmlElementAttribute("ActionCommands_")]
public ActionCommands _ActionCommands_ {
get {
return this.__ActionCommands_;
}
set {
this.__ActionCommands_ = value;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public ActionCommands ActionCommands_ {
get {
if ((this.__ActionCommands_ == null)) {
this.__ActionCommands_ = new ActionCommands();
}
return this.__ActionCommands_;
}
set {
this.__ActionCommands_ = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public KS_TREE_STYLE_TYPE style {
get {
return this.__style;
}
set {
this.__style = value;
this.styleSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool styleSpecified {
get {
return this.__styleSpecified;
}
set {
this.__styleSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public KS_GLOBAL_ORIENTATION orientation {
get {
return this.__orientation;
}
set {
this.__orientation = value;
this.orientationSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool orientationSpecified {
get {
return this.__orientationSpecified;
}
set {
this.__orientationSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public int tabWidth {
get {
return this.__tabWidth;
}
set {
this.__tabWidth = value;
this.tabWidthSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool tabWidthSpecified {
get {
return this.__tabWidthSpecified;
}
set {
this.__tabWidthSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool loadAllTabs {
get {
return this.__loadAllTabs;
}
set {
this.__loadAllTabs = value;
this.loadAllTabsSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool loadAllTabsSpecified {
get {
return this.__loadAllTabsSpecified;
}
set {
this.__loadAllTabsSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool alwaysDisplayTabs {
get {
return this.__alwaysDisplayTabs;
}
set {
this.__alwaysDisplayTabs = value;
this.alwaysDisplayTabsSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool alwaysDisplayTabsSpecified {
get {
return this.__alwaysDisplayTabsSpecified;
}
set {
this.__alwaysDisplayTabsSpecified = value;
}
}

public override string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}
public static TAB_STRIP FromXml(string Xml) 
{
return ((TAB_STRIP)(Serializer.FromXml(Xml, typeof(TAB_STRIP))));
}
}
}
