/*
 * Stores Row items in order on top of CollectionBase and adds typed access, Row array conversion
 * and XML round-tripping. Writes go through the base List view, so base validation and hooks
 * apply, while ToArray copies from InnerList. Enumeration wraps the base enumerator and casts each
 * item, and the XML members delegate to Serializer.
 */
namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class RowCollection : System.Collections.CollectionBase {
        
        /// <summary>
        /// The getter casts the stored object to Row; an index below 0 or at least Count throws.
        /// </summary>
        public virtual Row this[int index] {
            get {
                return ((Row)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        /// <summary>
        /// Null in gives null out, keeping an absent collection distinct from an empty one.
        /// </summary>
        public static Row[] ToArray(RowCollection RowCollection) {
            if ((RowCollection == null)) {
                return null;
            }
            else {
                return ((Row[])(RowCollection.InnerList.ToArray(typeof(Row))));
            }
        }
        
        /// <summary>
        /// Null input returns a new empty collection. Array order is kept: element i ends up at
        /// index i.
        /// </summary>
        public static RowCollection FromArray(Row[] Array) {
            RowCollection value = new RowCollection();
            if ((Array == null)) {
                return value;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                value.Add(Array[i]);
            }
            return value;
        }
        
        public virtual int Add(Row Row) {
            return this.List.Add(Row);
        }
        
        /// <summary>
        /// Adding a collection to itself fails on the following MoveNext once the list has changed
        /// under the enumerator.
        /// </summary>
        public virtual void AddRange(RowCollection RowCollection) {
            System.Collections.IEnumerator e1 = RowCollection.GetEnumerator();
            try {
                for (
                ; e1.MoveNext(); ) {
                    Row c1 = ((Row)(e1.Current));
                    this.List.Add(c1);
                }
            }
            finally {
                System.IDisposable d1 = (e1 as System.IDisposable);
                if ((d1 != null)) {
                    d1.Dispose();
                }
            }
        }
        
        public virtual bool Contains(Row Row) {
            return this.List.Contains(Row);
        }
        
        /// <summary>
        /// Matches with Equals and removes only the first equal item.
        /// </summary>
        public virtual void Remove(Row Row) {
            this.List.Remove(Row);
        }
        
        public virtual void Insert(int index, Row Row) {
            this.List.Insert(index, Row);
        }
        
        /// <summary>
        /// Returns -1 when no item is equal.
        /// </summary>
        public virtual int IndexOf(Row Row) {
            return this.List.IndexOf(Row);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(RowCollection Collection) {
                // The cast reaches CollectionBase's enumerator; calling this class's GetEnumerator
                // here would create Enumerators forever.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual Row Current {
                get {
                    return ((Row)(this._enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }
            
            public virtual void Reset() {
                this._enumerator.Reset();
            }
            
            public virtual bool MoveNext() {
                return this._enumerator.MoveNext();
            }
        }
        
        /// <summary>
        /// GetType passes the runtime type, so a subclass is serialized as itself.
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static RowCollection FromXml(string Xml) {
            return ((RowCollection)(Serializer.FromXml(Xml, typeof(RowCollection))));
        }
    }
}
