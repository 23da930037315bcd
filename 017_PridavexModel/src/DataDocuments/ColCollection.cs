/*
 * Holds an ordered list of Col items on top of CollectionBase, with typed access, conversion to
 * and from Col arrays, and XML round-tripping. Adds, inserts and removals go through the base List
 * view, so the base validation and change hooks run, while ToArray reads InnerList directly. The
 * nested Enumerator wraps the base enumerator and casts each item to Col, and the XML members hand
 * their work to Serializer.
 */
namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class ColCollection : System.Collections.CollectionBase {
        
        public virtual Col this[int index] {
            get {
                return ((Col)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        /// <summary>
        /// A null collection gives null, not an empty array; otherwise a new Col[] of Count length
        /// is filled from InnerList in list order.
        /// </summary>
        public static Col[] ToArray(ColCollection ColCollection) {
            if ((ColCollection == null)) {
                return null;
            }
            else {
                return ((Col[])(ColCollection.InnerList.ToArray(typeof(Col))));
            }
        }
        
        /// <summary>
        /// Unlike ToArray, a null array yields an empty collection, so ToArray(FromArray(null)) is
        /// an empty array. Items keep their array order; a null element throws, since
        /// CollectionBase rejects null values.
        /// </summary>
        public static ColCollection FromArray(Col[] Array) {
            ColCollection value = new ColCollection();
            if ((Array == null)) {
                return value;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                value.Add(Array[i]);
            }
            return value;
        }
        
        public virtual int Add(Col Col) {
            return this.List.Add(Col);
        }
        
        /// <summary>
        /// Passing this same collection throws on the next MoveNext, because the first Add changes
        /// the list being enumerated. The finally block disposes the enumerator only if it also
        /// implements IDisposable.
        /// </summary>
        public virtual void AddRange(ColCollection ColCollection) {
            System.Collections.IEnumerator e1 = ColCollection.GetEnumerator();
            try {
                for (
                ; e1.MoveNext(); ) {
                    Col c1 = ((Col)(e1.Current));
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
        
        public virtual bool Contains(Col Col) {
            return this.List.Contains(Col);
        }
        
        public virtual void Remove(Col Col) {
            this.List.Remove(Col);
        }
        
        public virtual void Insert(int index, Col Col) {
            this.List.Insert(index, Col);
        }
        
        public virtual int IndexOf(Col Col) {
            return this.List.IndexOf(Col);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(ColCollection Collection) {
                // The cast picks the base GetEnumerator; this class's own would build another
                // Enumerator and recurse without end.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual Col Current {
                get {
                    return ((Col)(this._enumerator.Current));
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
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ColCollection FromXml(string Xml) {
            return ((ColCollection)(Serializer.FromXml(Xml, typeof(ColCollection))));
        }
    }
}
