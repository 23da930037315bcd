/*
 * Keeps an ordered list of FLOWCHART_PROCEDURE_NODE objects on top of CollectionBase. Static
 * ToArray and FromArray convert to and from plain arrays, the typed Enumerator walks the shared
 * inner list in index order, and Xml and FromXml hand the whole collection to Serializer for text
 * conversion.
 */
namespace Pridavex.Model.Interaction
{
using System.Xml.Serialization;
using System;
using System.Collections;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Xml;

[Serializable()]
public class FLOWCHART_PROCEDURE_NODECollection : System.Collections.CollectionBase
{
public virtual FLOWCHART_PROCEDURE_NODE this[int index] 
{
get { return((FLOWCHART_PROCEDURE_NODE)(List[index]));}
set { List[index] = value; }
}

public static FLOWCHART_PROCEDURE_NODE[] ToArray(FLOWCHART_PROCEDURE_NODECollection FLOWCHART_PROCEDURE_NODECollection) 
{
if ((FLOWCHART_PROCEDURE_NODECollection == null)) return null;
return ((FLOWCHART_PROCEDURE_NODE[])(FLOWCHART_PROCEDURE_NODECollection.InnerList.ToArray(typeof(FLOWCHART_PROCEDURE_NODE))));
}
public static FLOWCHART_PROCEDURE_NODECollection FromArray(FLOWCHART_PROCEDURE_NODE[] Array)
{
// The result is always a new collection; a null array yields an empty one, and items are added in
// array order so positions match, e.g. array element 2 lands at index 2.
FLOWCHART_PROCEDURE_NODECollection list = new FLOWCHART_PROCEDURE_NODECollection();
if ((Array == null)) return list;
for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
{
list.Add(Array[i]);
}
return list;
}
public virtual int Add(FLOWCHART_PROCEDURE_NODE FLOWCHART_PROCEDURE_NODE) 
{
return List.Add(FLOWCHART_PROCEDURE_NODE);
}
public virtual void AddRange(FLOWCHART_PROCEDURE_NODECollection FLOWCHART_PROCEDURE_NODECollection) 
{
// Each item is added through List, so a null element in the source stops the copy with
// ArgumentNullException after the earlier items were already added.
for (System.Collections.IEnumerator e = FLOWCHART_PROCEDURE_NODECollection.GetEnumerator(); e.MoveNext(); ) 
{
FLOWCHART_PROCEDURE_NODE item = (FLOWCHART_PROCEDURE_NODE)e.Current;
List.Add(item);
}
}
public virtual bool Contains(FLOWCHART_PROCEDURE_NODE FLOWCHART_PROCEDURE_NODE) 
{
return List.Contains(FLOWCHART_PROCEDURE_NODE);
}
public virtual void Remove(FLOWCHART_PROCEDURE_NODE FLOWCHART_PROCEDURE_NODE) 
{
List.Remove(FLOWCHART_PROCEDURE_NODE);
}
public virtual void Insert(int index, FLOWCHART_PROCEDURE_NODE FLOWCHART_PROCEDURE_NODE) 
{
List.Insert(index, FLOWCHART_PROCEDURE_NODE);
}
/// <summary>
/// Returns -1 when the item is absent; with Equals matching, the index of the first equal item is
/// returned.
/// </summary>
public virtual int IndexOf(FLOWCHART_PROCEDURE_NODE FLOWCHART_PROCEDURE_NODE) 
{
return List.IndexOf(FLOWCHART_PROCEDURE_NODE);
}
public virtual FLOWCHART_PROCEDURE_NODECollection.Enumerator GetEnumerator() 
{
return new FLOWCHART_PROCEDURE_NODECollection.Enumerator(this);
}
public class Enumerator : System.Collections.IEnumerator
{
private IEnumerator _enumerator;
public Enumerator(FLOWCHART_PROCEDURE_NODECollection Collection)
{
// If the collection is changed after this enumerator is created, its next MoveNext throws
// InvalidOperationException from the ArrayList enumerator.
_enumerator = ((CollectionBase)Collection).GetEnumerator();
}
public virtual FLOWCHART_PROCEDURE_NODE Current 
{
get { return(FLOWCHART_PROCEDURE_NODE)(_enumerator.Current);}
}
object IEnumerator.Current { get { return Current; }}
public virtual void Reset() 
{
// Moves back before the first item; MoveNext must be called again before Current can be read.
_enumerator.Reset();
}
public virtual bool MoveNext() 
{
return _enumerator.MoveNext();
}
}



public virtual string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}

public static FLOWCHART_PROCEDURE_NODECollection FromXml(string Xml) 
{
return ((FLOWCHART_PROCEDURE_NODECollection)(Serializer.FromXml(Xml, typeof(FLOWCHART_PROCEDURE_NODECollection))));
}
}
}
