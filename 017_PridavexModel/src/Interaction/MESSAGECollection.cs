/*
 * A typed list of MESSAGE objects built on CollectionBase, which stores items untyped, so the
 * members here cast on the way in and out. Static helpers convert to and from arrays, and Xml and
 * FromXml round-trip the whole collection through the namespace's Serializer. The nested
 * Enumerator wraps the base enumerator so that foreach yields MESSAGE values directly.
 */
namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;
    using System.Collections;
    
    [System.SerializableAttribute()]
    public class MESSAGECollection:CollectionBase {
        
        public virtual MESSAGE this[int index] {
            get {
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
                // underlying list.
                return ((MESSAGE)(List[index]));
            }
            set {
                List[index] = value;
            }
        }
        
        public static MESSAGE[] ToArray(MESSAGECollection MESSAGECollection) {
            // A null collection gives null here, while FromArray(null) gives an empty collection.
            if ((MESSAGECollection == null)) {
                return null;
            }
            // The result is a new typed array, with zero length when the collection is empty.
            return ((MESSAGE[])(MESSAGECollection.InnerList.ToArray(typeof(MESSAGE))));
        }
        
        public static MESSAGECollection FromArray(MESSAGE[] Array) {
            MESSAGECollection Collection = new MESSAGECollection();
            if ((Array == null)) {
                return Collection;
            }
            // Elements are added in array order; CollectionBase rejects a null element with
            // ArgumentNullException.
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                Collection.Add(Array[i]);
            }
            return Collection;
        }
        
        public virtual int Add(MESSAGE MESSAGE) {
            // Returns the index the item landed at, for example 0 for the first item.
            return List.Add(MESSAGE);
        }
        
        public virtual void AddRange(MESSAGECollection MESSAGECollection) {
            // Passing this same collection modifies the list while it is enumerated, and the
            // enumerator then throws InvalidOperationException.
            System.Collections.IEnumerator enumerator = MESSAGECollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                MESSAGE _MESSAGE = ((MESSAGE)(enumerator.Current));
                List.Add(_MESSAGE);
            }
        }
        
        public virtual bool Contains(MESSAGE MESSAGE) {
            return List.Contains(MESSAGE);
        }
        
        public virtual void Remove(MESSAGE MESSAGE) {
            List.Remove(MESSAGE);
        }
        
        public virtual void Insert(int index, MESSAGE MESSAGE) {
            List.Insert(index, MESSAGE);
        }
        
        public virtual int IndexOf(MESSAGE MESSAGE) {
            return List.IndexOf(MESSAGE);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static MESSAGECollection FromXml(string Xml) {
            return ((MESSAGECollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(MESSAGECollection))));
        }
        
        public class Enumerator:System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(MESSAGECollection Collection) {
                // The cast calls the base enumerator instead of this class's GetEnumerator, which
                // would create another Enumerator and recurse.
                this._enumerator = ((CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual MESSAGE Current {
                get {
                    return ((MESSAGE)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }
            
            public virtual void Reset() {
                _enumerator.Reset();
            }
            
            public virtual bool MoveNext() {
                return _enumerator.MoveNext();
            }
        }
    }
}
