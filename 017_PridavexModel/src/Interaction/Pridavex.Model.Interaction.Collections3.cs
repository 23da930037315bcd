/*
 * Wraps a CollectionBase as a typed list of FLOWCHART_STEP objects, convertible to arrays and to
 * XML through Serializer.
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
public class FLOWCHART_STEPCollection : System.Collections.CollectionBase
{
public virtual FLOWCHART_STEP this[int index] 
{
get { return((FLOWCHART_STEP)(List[index]));}
set { List[index] = value; }
}

public static FLOWCHART_STEP[] ToArray(FLOWCHART_STEPCollection FLOWCHART_STEPCollection) 
{
if ((FLOWCHART_STEPCollection == null)) return null;
// Copying with the element type yields a FLOWCHART_STEP[] directly; an inner element of another
// type makes the copy throw InvalidCastException.
return ((FLOWCHART_STEP[])(FLOWCHART_STEPCollection.InnerList.ToArray(typeof(FLOWCHART_STEP))));
}
public static FLOWCHART_STEPCollection FromArray(FLOWCHART_STEP[] Array)
{
FLOWCHART_STEPCollection list = new FLOWCHART_STEPCollection();
if ((Array == null)) return list;
for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
{
list.Add(Array[i]);
}
return list;
}
public virtual int Add(FLOWCHART_STEP FLOWCHART_STEP) 
{
return List.Add(FLOWCHART_STEP);
}
public virtual void AddRange(FLOWCHART_STEPCollection FLOWCHART_STEPCollection) 
{
// Items are appended after the existing ones in the source's order; the argument must not be null,
// as GetEnumerator is called on it directly.
for (System.Collections.IEnumerator e = FLOWCHART_STEPCollection.GetEnumerator(); e.MoveNext(); ) 
{
FLOWCHART_STEP item = (FLOWCHART_STEP)e.Current;
List.Add(item);
}
}
public virtual bool Contains(FLOWCHART_STEP FLOWCHART_STEP) 
{
// Scans the inner list with Equals, so the cost grows linearly with Count.
return List.Contains(FLOWCHART_STEP);
}
public virtual void Remove(FLOWCHART_STEP FLOWCHART_STEP) 
{
List.Remove(FLOWCHART_STEP);
}
public virtual void Insert(int index, FLOWCHART_STEP FLOWCHART_STEP) 
{
List.Insert(index, FLOWCHART_STEP);
}
public virtual int IndexOf(FLOWCHART_STEP FLOWCHART_STEP) 
{
return List.IndexOf(FLOWCHART_STEP);
}
public virtual FLOWCHART_STEPCollection.Enumerator GetEnumerator() 
{
return new FLOWCHART_STEPCollection.Enumerator(this);
}
public class Enumerator : System.Collections.IEnumerator
{
private IEnumerator _enumerator;
public Enumerator(FLOWCHART_STEPCollection Collection)
{
_enumerator = ((CollectionBase)Collection).GetEnumerator();
}
public virtual FLOWCHART_STEP Current 
{
get { return(FLOWCHART_STEP)(_enumerator.Current);}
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



public virtual string Xml 
{
get 
{
// Each read serializes the collection's current contents again; nothing is cached.
return Serializer.ToXml(this, GetType());
}
}

/// <summary>
/// The returned object is cast to FLOWCHART_STEPCollection, so a result of another type throws
/// InvalidCastException.
/// </summary>
public static FLOWCHART_STEPCollection FromXml(string Xml) 
{
return ((FLOWCHART_STEPCollection)(Serializer.FromXml(Xml, typeof(FLOWCHART_STEPCollection))));
}
}
}
