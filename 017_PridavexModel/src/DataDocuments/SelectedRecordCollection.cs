/*
 * Keeps an ordered list of SelectedRecord items over CollectionBase. SelectedRecords shows it to
 * XmlSerializer as a SelectedRecord[] property made by ToArray and rebuilt by FromArray, and to
 * code as a collection created on first read. Writes use the base List view so base validation
 * applies; the nested Enumerator casts items from the base enumerator, and the XML members
 * delegate to Serializer.
 */
namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class SelectedRecordCollection : System.Collections.CollectionBase {
        
        public virtual SelectedRecord this[int index] {
            get {
                return ((SelectedRecord)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        /// <summary>
        /// Returns null for a null collection; SelectedRecords passes its field unchanged, so an
        /// untouched record list reaches the serializer as null.
        /// </summary>
        public static SelectedRecord[] ToArray(SelectedRecordCollection SelectedRecordCollection) {
            if ((SelectedRecordCollection == null)) {
                return null;
            }
            else {
                return ((SelectedRecord[])(SelectedRecordCollection.InnerList.ToArray(typeof(SelectedRecord))));
            }
        }
        
        /// <summary>
        /// A null array, as when no records are given, still gives an empty collection. Elements
        /// are added in order, so an array of two records yields indices 0 and 1; a null element
        /// throws.
        /// </summary>
        public static SelectedRecordCollection FromArray(SelectedRecord[] Array) {
            SelectedRecordCollection value = new SelectedRecordCollection();
            if ((Array == null)) {
                return value;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                value.Add(Array[i]);
            }
            return value;
        }
        
        public virtual int Add(SelectedRecord SelectedRecord) {
            return this.List.Add(SelectedRecord);
        }
        
        /// <summary>
        /// The source is walked with its typed Enumerator. Passing this same collection throws
        /// after the first Add, because the list under the enumerator has changed.
        /// </summary>
        public virtual void AddRange(SelectedRecordCollection SelectedRecordCollection) {
            System.Collections.IEnumerator e1 = SelectedRecordCollection.GetEnumerator();
            try {
                for (
                ; e1.MoveNext(); ) {
                    SelectedRecord c1 = ((SelectedRecord)(e1.Current));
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
        
        /// <summary>
        /// Contains and IndexOf compare with Equals, so two distinct objects with the same recordNo
        /// match only if SelectedRecord defines such equality.
        /// </summary>
        public virtual bool Contains(SelectedRecord SelectedRecord) {
            return this.List.Contains(SelectedRecord);
        }
        
        public virtual void Remove(SelectedRecord SelectedRecord) {
            this.List.Remove(SelectedRecord);
        }
        
        /// <summary>
        /// Valid indexes run from 0 to Count; Count appends.
        /// </summary>
        public virtual void Insert(int index, SelectedRecord SelectedRecord) {
            this.List.Insert(index, SelectedRecord);
        }
        
        public virtual int IndexOf(SelectedRecord SelectedRecord) {
            return this.List.IndexOf(SelectedRecord);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(SelectedRecordCollection Collection) {
                // The cast calls CollectionBase's enumerator; this class's own GetEnumerator would
                // build another Enumerator endlessly.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual SelectedRecord Current {
                get {
                    return ((SelectedRecord)(this._enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }
            
            /// <summary>
            /// Resets the wrapped enumerator, so MoveNext starts again at the first item.
            /// </summary>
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
        
        /// <summary>
        /// The cast throws if Serializer returns an object of another type.
        /// </summary>
        public static SelectedRecordCollection FromXml(string Xml) {
            return ((SelectedRecordCollection)(Serializer.FromXml(Xml, typeof(SelectedRecordCollection))));
        }
    }
}
