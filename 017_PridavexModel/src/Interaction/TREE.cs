namespace Pridavex.Model.Interaction
{
using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.CodeDom.Compiler;

[System.Xml.Serialization.XmlRootAttribute("TREE_", Namespace="", IsNullable=false)]
[DesignerCategory("code")]
[GeneratedCodeAttribute("cxsc", "0.57.0.0")]
[DebuggerStepThroughAttribute()]
[Serializable()]
public class TREE : BaseControl {
private string m_selectedRecordId;
private string m_selectedFolderId;
private string m_selectedFolderShareFK;
private string m_selectedNodeType;
private string m_selectedTreeNodeObjectFK;
private KS_TREE_TYPE m_treeType;
private KS_FLOWCHART_FORM_SIZE m_nodeFormSize;
private KS_IMAGE_SIZE m_nodeSize;
private string m_rootTreePresFK;
private bool m_tooltipEditing = false;
private bool m_detailsPanel = false;
private TreeNodeCollection __TreeNodes_;

private int __maxNodeDepth;

private bool __maxNodeDepthSpecified;

private bool __autoCommit;

private bool __autoCommitSpecified;

public string SelectedNodeID
{
get
{
return m_selectedRecordId;
}
set 
{
m_selectedRecordId = value;
}
}


public string SelectedNodeTreePresFK
{
get
{
return this.m_rootTreePresFK;
}
set 
{
m_rootTreePresFK = value;
}
}

public string SelectedFolderShareFK
{
get
{
return this.m_selectedFolderShareFK;
}
set 
{
m_selectedFolderShareFK = value;
}
}


public string SelectedTreeNodeObjectFK
{
get
{
return this.m_selectedTreeNodeObjectFK;
}
set 
{
m_selectedTreeNodeObjectFK = value;
}
}


public string SelectedNodeType 
{
get 
{
return m_selectedNodeType;
}
set 
{
m_selectedNodeType = value;
}
}


public bool DetailsPanel 
{
get 
{
return this.m_detailsPanel;
}
set 
{
this.m_detailsPanel = value;
}
}

public bool TooltipEditing
{
get 
{
return this.m_tooltipEditing;
}
set 
{
this.m_tooltipEditing = value;
}
}

public KS_TREE_TYPE TreeType 
{
get 
{
return m_treeType;
}
set 
{
m_treeType = value;
}
}

public KS_FLOWCHART_FORM_SIZE NodeFormSize 
{
get 
{
return m_nodeFormSize;
}
set 
{
m_nodeFormSize = value;
}
}

public KS_IMAGE_SIZE NodeSize 
{
get 
{
return m_nodeSize;
}
set 
{
m_nodeSize = value;
}
}

[System.Xml.Serialization.XmlArrayAttribute("TreeNodes_")]
[System.Xml.Serialization.XmlArrayItemAttribute("TreeNode_", IsNullable=false)]
public TreeNode[] _TreeNodes_ {
get {
return TreeNodeCollection.ToArray(this.__TreeNodes_);
}
set {
this.__TreeNodes_ = TreeNodeCollection.FromArray(value);
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public TreeNodeCollection TreeNodes_ {
get {
if ((this.__TreeNodes_ == null)) {
this.__TreeNodes_ = new TreeNodeCollection();
}
return this.__TreeNodes_;
}
set {
this.__TreeNodes_ = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public int maxNodeDepth {
get {
return this.__maxNodeDepth;
}
set {
this.__maxNodeDepth = value;
this.maxNodeDepthSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool maxNodeDepthSpecified {
get {
return this.__maxNodeDepthSpecified;
}
set {
this.__maxNodeDepthSpecified = value;
}
}

[System.Xml.Serialization.XmlAttributeAttribute()]
public bool autoCommit {
get {
return this.__autoCommit;
}
set {
this.__autoCommit = value;
this.autoCommitSpecified = true;
}
}

[System.Xml.Serialization.XmlIgnoreAttribute()]
public bool autoCommitSpecified {
get {
return this.__autoCommitSpecified;
}
set {
this.__autoCommitSpecified = value;
}
}

public override string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}

public static TREE FromXml(string Xml) 
{
return ((TREE)(Serializer.FromXml(Xml, typeof(TREE))));
}
}
}
