/*
 * Keeps TransactionFieldMap entries in order for TransactionMapping, whose _Field property uses
 * ToArray and FromArray to exchange them with the XML serializer as an array. Every member
 * delegates to the CollectionBase list and casts the result. Enumerator yields typed items, and
 * Xml and FromXml serialize the whole collection through Serializer.
 */
namespace Pridavex.Model.Interaction {
    using System;
    using System.Collections;
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    public class TransactionFieldMapCollection : System.Collections.CollectionBase {

        public virtual TransactionFieldMap this[int index] {
            get {
                return ((TransactionFieldMap)(List[index]));
            }
            set {
                List[index] = value;
            }
        }

        /// <summary>
        /// The two methods are not symmetric: a null collection gives a null array, while a null
        /// array gives an empty collection.
        /// </summary>
        public static TransactionFieldMap[] ToArray(TransactionFieldMapCollection TransactionFieldMapCollection) {
            if ((TransactionFieldMapCollection == null)) {
                return null;
            }
            else {
                // Builds a new TransactionFieldMap[] holding the same item references.
                return ((TransactionFieldMap[])(TransactionFieldMapCollection.InnerList.ToArray(typeof(TransactionFieldMap))));
            }
        }
        
        public static TransactionFieldMapCollection FromArray(TransactionFieldMap[] Array) {
            TransactionFieldMapCollection Collection = new TransactionFieldMapCollection();
            if ((Array == null)) {
                return Collection;
            }
            int i = 0;
            // GetLength(0) equals Length for this one-dimensional array; each item goes through
            // Add, so a null item throws ArgumentNullException.
            for (; (i < Array.GetLength(0)); i = (i + 1)) {
                Collection.Add(Array[i]);
            }
            return Collection;
        }

        public virtual int Add(TransactionFieldMap TransactionFieldMap) {
            return List.Add(TransactionFieldMap);
        }
        
        public virtual void AddRange(TransactionFieldMapCollection TransactionFieldMapCollection) {
            // Enumerates the argument; the items themselves are added, not copies.
            System.Collections.IEnumerator enumerator = TransactionFieldMapCollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                TransactionFieldMap item = ((TransactionFieldMap)(enumerator.Current));
                List.Add(item);
            }
        }

        public virtual bool Contains(TransactionFieldMap TransactionFieldMap) {
            // Uses reference equality, since TransactionFieldMap does not override Equals.
            return List.Contains(TransactionFieldMap);
        }
        
        public virtual void Remove(TransactionFieldMap TransactionFieldMap) {
            // Throws ArgumentException when the map is not in the list.
            List.Remove(TransactionFieldMap);
        }

        public virtual void Insert(int index, TransactionFieldMap TransactionFieldMap) {
            List.Insert(index, TransactionFieldMap);
        }
        
        public virtual int IndexOf(TransactionFieldMap TransactionFieldMap) {
            // Returns -1 when the item is absent.
            return List.IndexOf(TransactionFieldMap);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static TransactionFieldMapCollection FromXml(string Xml) {
            return (TransactionFieldMapCollection)Serializer.FromXml(Xml, typeof(TransactionFieldMapCollection));
        }

        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            /// <summary>
            /// The cast calls the base GetEnumerator, so this constructor does not call back into
            /// the typed GetEnumerator.
            /// </summary>
            public Enumerator(TransactionFieldMapCollection Collection) {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual TransactionFieldMap Current {
                get {
                    return ((TransactionFieldMap)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return Current;
                }
            }

            public virtual void Reset() {
                // Moves back before the first item; the next MoveNext restarts at index 0.
                _enumerator.Reset();
            }
            
            public virtual bool MoveNext() {
                return _enumerator.MoveNext();
            }
        }
    }
}
