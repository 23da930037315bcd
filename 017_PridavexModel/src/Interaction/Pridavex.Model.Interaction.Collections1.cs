/*
 * Stores FLOWCHART_PARAMETER items in a CollectionBase, adding typed indexing, list operations,
 * array conversion and XML round-tripping via Serializer; all typed methods work on the base
 * class's single inner ArrayList.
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
public class FLOWCHART_PARAMETERCollection : System.Collections.CollectionBase
{
public virtual FLOWCHART_PARAMETER this[int index] 
{
get { return((FLOWCHART_PARAMETER)(List[index]));}
set { List[index] = value; }
}

public static FLOWCHART_PARAMETER[] ToArray(FLOWCHART_PARAMETERCollection FLOWCHART_PARAMETERCollection) 
{
if ((FLOWCHART_PARAMETERCollection == null)) return null;
// ArrayList.ToArray(Type) fills a new FLOWCHART_PARAMETER array, so reordering that array leaves
// the collection unchanged, though the elements are the same object references.
return ((FLOWCHART_PARAMETER[])(FLOWCHART_PARAMETERCollection.InnerList.ToArray(typeof(FLOWCHART_PARAMETER))));
}
public static FLOWCHART_PARAMETERCollection FromArray(FLOWCHART_PARAMETER[] Array)
{
FLOWCHART_PARAMETERCollection list = new FLOWCHART_PARAMETERCollection();
if ((Array == null)) return list;
for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
{
list.Add(Array[i]);
}
return list;
}
/// <summary>
/// Returns the new item's zero-based position, which is the old Count; adding to a collection of
/// three items returns 3. CollectionBase rejects null with ArgumentNullException.
/// </summary>
public virtual int Add(FLOWCHART_PARAMETER FLOWCHART_PARAMETER) 
{
return List.Add(FLOWCHART_PARAMETER);
}
public virtual void AddRange(FLOWCHART_PARAMETERCollection FLOWCHART_PARAMETERCollection) 
{
for (System.Collections.IEnumerator e = FLOWCHART_PARAMETERCollection.GetEnumerator(); e.MoveNext(); ) 
{
FLOWCHART_PARAMETER item = (FLOWCHART_PARAMETER)e.Current;
List.Add(item);
}
}
public virtual bool Contains(FLOWCHART_PARAMETER FLOWCHART_PARAMETER) 
{
return List.Contains(FLOWCHART_PARAMETER);
}
/// <summary>
/// CollectionBase throws ArgumentException when no equal item is found; matching uses Equals and
/// removes only the first match.
/// </summary>
public virtual void Remove(FLOWCHART_PARAMETER FLOWCHART_PARAMETER) 
{
List.Remove(FLOWCHART_PARAMETER);
}
/// <summary>
/// Index may equal Count to append; below 0 or above Count throws ArgumentOutOfRangeException.
/// </summary>
public virtual void Insert(int index, FLOWCHART_PARAMETER FLOWCHART_PARAMETER) 
{
List.Insert(index, FLOWCHART_PARAMETER);
}
public virtual int IndexOf(FLOWCHART_PARAMETER FLOWCHART_PARAMETER) 
{
return List.IndexOf(FLOWCHART_PARAMETER);
}
public virtual FLOWCHART_PARAMETERCollection.Enumerator GetEnumerator() 
{
return new FLOWCHART_PARAMETERCollection.Enumerator(this);
}
public class Enumerator : System.Collections.IEnumerator
{
private IEnumerator _enumerator;
public Enumerator(FLOWCHART_PARAMETERCollection Collection)
{
_enumerator = ((CollectionBase)Collection).GetEnumerator();
}
public virtual FLOWCHART_PARAMETER Current 
{
// Reading Current before the first MoveNext or after the last item throws
// InvalidOperationException from the wrapped ArrayList enumerator.
get { return(FLOWCHART_PARAMETER)(_enumerator.Current);}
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
return Serializer.ToXml(this, GetType());
}
}

public static FLOWCHART_PARAMETERCollection FromXml(string Xml) 
{
return ((FLOWCHART_PARAMETERCollection)(Serializer.FromXml(Xml, typeof(FLOWCHART_PARAMETERCollection))));
}
}
}
