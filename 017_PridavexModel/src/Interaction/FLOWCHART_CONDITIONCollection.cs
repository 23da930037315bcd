/*
 * Holds an ordered, typed list of FLOWCHART_CONDITION items on top of CollectionBase. Its static
 * ToArray and FromArray let an owner such as FLOWCHART_CONDITIONS keep this collection in its
 * field while XML serialization reads and writes a plain array. Xml and FromXml round-trip the
 * whole collection through Serializer. The nested Enumerator casts each item, so foreach yields
 * typed conditions.
 */
namespace Pridavex.Model.Interaction
{
    using System;
    using System.Collections;
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class FLOWCHART_CONDITIONCollection : System.Collections.CollectionBase {
        
        public virtual FLOWCHART_CONDITION this[int index] {
            get {
                // Stored items come back as object and are cast; an index outside 0 to Count-1
                // throws.
                return ((FLOWCHART_CONDITION)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static FLOWCHART_CONDITION[] ToArray(FLOWCHART_CONDITIONCollection FLOWCHART_CONDITIONCollection) {
            if ((FLOWCHART_CONDITIONCollection == null)) {
                // A null collection maps to null rather than an empty array, so a field that was
                // never filled produces no condition elements.
                return null;
            }
            // The result is a new array, so changing it does not change the collection.
            return ((FLOWCHART_CONDITION[])(FLOWCHART_CONDITIONCollection.InnerList.ToArray(typeof(FLOWCHART_CONDITION))));
        }
        
        public static FLOWCHART_CONDITIONCollection FromArray(FLOWCHART_CONDITION[] Array) {
            FLOWCHART_CONDITIONCollection C = new FLOWCHART_CONDITIONCollection();
            if ((Array == null)) {
                // Null input gives an empty collection, so FromArray(ToArray(null)) yields an
                // empty collection, not null.
                return C;
            }
            int i;
            for (i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                // Copies in array order through List.Add; a three-item array lands at indexes 0, 1
                // and 2.
                C.Add(Array[i]);
            }
            return C;
        }
        
        public virtual int Add(FLOWCHART_CONDITION FLOWCHART_CONDITION) {
            // Returns the new item's index, which equals the Count before the call.
            return this.List.Add(FLOWCHART_CONDITION);
        }
        
        public virtual void AddRange(FLOWCHART_CONDITIONCollection FLOWCHART_CONDITIONCollection) {
            System.Collections.IEnumerator en = FLOWCHART_CONDITIONCollection.GetEnumerator();
            for (; en.MoveNext(); ) {
                FLOWCHART_CONDITION ene = ((FLOWCHART_CONDITION)(en.Current));
                // Appends after the existing items in the source's order.
                this.List.Add(ene);
            }
        }
        
        public virtual bool Contains(FLOWCHART_CONDITION FLOWCHART_CONDITION) {
            return this.List.Contains(FLOWCHART_CONDITION);
        }
        
        public virtual void Remove(FLOWCHART_CONDITION FLOWCHART_CONDITION) {
            this.List.Remove(FLOWCHART_CONDITION);
        }
        
        public virtual void Insert(int index, FLOWCHART_CONDITION FLOWCHART_CONDITION) {
            this.List.Insert(index, FLOWCHART_CONDITION);
        }
        
        public virtual int IndexOf(FLOWCHART_CONDITION FLOWCHART_CONDITION) {
            return this.List.IndexOf(FLOWCHART_CONDITION);
        }
        
        public virtual Enumerator GetEnumerator() {
            // Returning the typed Enumerator lets foreach give FLOWCHART_CONDITION without a cast
            // at the call site.
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static FLOWCHART_CONDITIONCollection FromXml(string Xml) {
            return ((FLOWCHART_CONDITIONCollection)(Serializer.FromXml(Xml, typeof(FLOWCHART_CONDITIONCollection))));
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(FLOWCHART_CONDITIONCollection Collection) {
                // The cast calls CollectionBase's own enumerator rather than this class's
                // GetEnumerator, which would only build another wrapper.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual FLOWCHART_CONDITION Current {
                get {
                    return ((FLOWCHART_CONDITION)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    // Untyped callers get the same object as the typed Current.
                    return ((object)(this.Current));
                }
            }
            
            public virtual void Reset() {
                _enumerator.Reset();
            }
            
            public virtual bool MoveNext() {
                // Delegates to the inner enumerator, so changing the collection during enumeration
                // makes this throw.
                return _enumerator.MoveNext();
            }
        }
    }
}
