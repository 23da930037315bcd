/*
 * Keeps FLOWCHART_PARAMETER_LIST_ITEM objects in an ArrayList-backed CollectionBase, with typed
 * access, array conversion, a typed enumerator and XML text through Serializer. Every typed change
 * goes through the base List view, so CollectionBase validation runs on each add, insert and
 * assignment, while ToArray reads InnerList directly.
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
public class FLOWCHART_PARAMETER_LIST_ITEMCollection : System.Collections.CollectionBase
{
public virtual FLOWCHART_PARAMETER_LIST_ITEM this[int index] 
{
// Reading outside 0..Count-1 throws ArgumentOutOfRangeException; index 2 on a two-item collection
// fails.
get { return((FLOWCHART_PARAMETER_LIST_ITEM)(List[index]));}
// Assigning through List runs CollectionBase validation, which rejects a null value with
// ArgumentNullException.
set { List[index] = value; }
}

public static FLOWCHART_PARAMETER_LIST_ITEM[] ToArray(FLOWCHART_PARAMETER_LIST_ITEMCollection FLOWCHART_PARAMETER_LIST_ITEMCollection) 
{
// A null collection maps to a null array, while FromArray maps a null array to an empty
// collection, so the two are not exact inverses on null.
if ((FLOWCHART_PARAMETER_LIST_ITEMCollection == null)) return null;
return ((FLOWCHART_PARAMETER_LIST_ITEM[])(FLOWCHART_PARAMETER_LIST_ITEMCollection.InnerList.ToArray(typeof(FLOWCHART_PARAMETER_LIST_ITEM))));
}
public static FLOWCHART_PARAMETER_LIST_ITEMCollection FromArray(FLOWCHART_PARAMETER_LIST_ITEM[] Array)
{
FLOWCHART_PARAMETER_LIST_ITEMCollection list = new FLOWCHART_PARAMETER_LIST_ITEMCollection();
if ((Array == null)) return list;
for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
{
list.Add(Array[i]);
}
return list;
}
public virtual int Add(FLOWCHART_PARAMETER_LIST_ITEM FLOWCHART_PARAMETER_LIST_ITEM) 
{
return List.Add(FLOWCHART_PARAMETER_LIST_ITEM);
}
public virtual void AddRange(FLOWCHART_PARAMETER_LIST_ITEMCollection FLOWCHART_PARAMETER_LIST_ITEMCollection) 
{
for (System.Collections.IEnumerator e = FLOWCHART_PARAMETER_LIST_ITEMCollection.GetEnumerator(); e.MoveNext(); ) 
{
FLOWCHART_PARAMETER_LIST_ITEM item = (FLOWCHART_PARAMETER_LIST_ITEM)e.Current;
List.Add(item);
}
}
public virtual bool Contains(FLOWCHART_PARAMETER_LIST_ITEM FLOWCHART_PARAMETER_LIST_ITEM) 
{
return List.Contains(FLOWCHART_PARAMETER_LIST_ITEM);
}
public virtual void Remove(FLOWCHART_PARAMETER_LIST_ITEM FLOWCHART_PARAMETER_LIST_ITEM) 
{
List.Remove(FLOWCHART_PARAMETER_LIST_ITEM);
}
public virtual void Insert(int index, FLOWCHART_PARAMETER_LIST_ITEM FLOWCHART_PARAMETER_LIST_ITEM) 
{
List.Insert(index, FLOWCHART_PARAMETER_LIST_ITEM);
}
public virtual int IndexOf(FLOWCHART_PARAMETER_LIST_ITEM FLOWCHART_PARAMETER_LIST_ITEM) 
{
return List.IndexOf(FLOWCHART_PARAMETER_LIST_ITEM);
}
public virtual FLOWCHART_PARAMETER_LIST_ITEMCollection.Enumerator GetEnumerator() 
{
return new FLOWCHART_PARAMETER_LIST_ITEMCollection.Enumerator(this);
}
public class Enumerator : System.Collections.IEnumerator
{
private IEnumerator _enumerator;
public Enumerator(FLOWCHART_PARAMETER_LIST_ITEMCollection Collection)
{
// The cast selects CollectionBase's own enumerator over the inner list; calling the typed
// GetEnumerator here would build another Enumerator and recurse without end.
_enumerator = ((CollectionBase)Collection).GetEnumerator();
}
public virtual FLOWCHART_PARAMETER_LIST_ITEM Current 
{
get { return(FLOWCHART_PARAMETER_LIST_ITEM)(_enumerator.Current);}
}
object IEnumerator.Current { get { return Current; }}
public virtual void Reset() 
{
_enumerator.Reset();
}
public virtual bool MoveNext() 
{
return _enumerator.MoveNext();
}
}



/// <summary>
/// GetType() makes a derived collection serialize as its runtime type rather than as this class.
/// </summary>
public virtual string Xml 
{
get 
{
return Serializer.ToXml(this, GetType());
}
}

public static FLOWCHART_PARAMETER_LIST_ITEMCollection FromXml(string Xml) 
{
return ((FLOWCHART_PARAMETER_LIST_ITEMCollection)(Serializer.FromXml(Xml, typeof(FLOWCHART_PARAMETER_LIST_ITEMCollection))));
}
}
}
