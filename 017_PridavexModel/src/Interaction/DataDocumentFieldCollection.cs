/*
 * Holds an ordered list of DataDocumentField items for DataDocumentMap, which reads and writes it
 * through ToArray and FromArray so the XML serializer sees a plain array. All storage is the list
 * inherited from CollectionBase; the typed members only cast and pass calls on. The nested
 * Enumerator gives foreach typed items, and Xml and FromXml hand the collection to Serializer.
 */
namespace Pridavex.Model.Interaction {
    using System;
    using System.Collections;
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    public class DataDocumentFieldCollection : System.Collections.CollectionBase {

        public virtual DataDocumentField this[int index] {
            get {
                // The index must be from 0 to Count - 1, or the list throws; the cast only
                // restores the static type.
                return ((DataDocumentField)(List[index]));
            }
            set {
                List[index] = value;
            }
        }

        /// <summary>
        /// A null collection gives null, not an empty array, so an unset field writes no Field
        /// elements.
        /// </summary>
        public static DataDocumentField[] ToArray(DataDocumentFieldCollection DataDocumentFieldCollection) {
            if ((DataDocumentFieldCollection == null)) {
                return null;
            }
            else {
                // ToArray(Type) builds a new DataDocumentField[], so the cast holds; its items are
                // the same objects, not copies.
                return ((DataDocumentField[])(DataDocumentFieldCollection.InnerList.ToArray(typeof(DataDocumentField))));
            }
        }
        
        /// <summary>
        /// Null input gives an empty collection. A null item in the array makes Add throw
        /// ArgumentNullException, since CollectionBase rejects null values.
        /// </summary>
        public static DataDocumentFieldCollection FromArray(DataDocumentField[] Array) {
            DataDocumentFieldCollection Collection = new DataDocumentFieldCollection();
            if ((Array == null)) {
                return Collection;
            }
            int i = 0;
            for (; (i < Array.GetLength(0)); i = (i + 1)) {
                Collection.Add(Array[i]);
            }
            return Collection;
        }

        public virtual int Add(DataDocumentField DataDocumentField) {
            // Returns the new item's index: with 2 items already stored, the result is 2.
            return List.Add(DataDocumentField);
        }
        
        public virtual void AddRange(DataDocumentFieldCollection DataDocumentFieldCollection) {
            System.Collections.IEnumerator enumerator = DataDocumentFieldCollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                DataDocumentField item = ((DataDocumentField)(enumerator.Current));
                List.Add(item);
            }
        }

        public virtual bool Contains(DataDocumentField DataDocumentField) {
            // DataDocumentField does not override Equals, so this matches the same object, not
            // equal field values.
            return List.Contains(DataDocumentField);
        }
        
        public virtual void Remove(DataDocumentField DataDocumentField) {
            // Unlike ArrayList, CollectionBase throws ArgumentException when the item is not in
            // the list.
            List.Remove(DataDocumentField);
        }

        public virtual void Insert(int index, DataDocumentField DataDocumentField) {
            List.Insert(index, DataDocumentField);
        }
        
        public virtual int IndexOf(DataDocumentField DataDocumentField) {
            return List.IndexOf(DataDocumentField);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                // GetType() passes the runtime type, so a subclass is written with its own
                // members.
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static DataDocumentFieldCollection FromXml(string Xml) {
            return (DataDocumentFieldCollection)Serializer.FromXml(Xml, typeof(DataDocumentFieldCollection));
        }

        /// <summary>
        /// Wraps the base enumerator so foreach yields DataDocumentField without a cast; changing
        /// the collection during the loop makes the next MoveNext throw.
        /// </summary>
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(DataDocumentFieldCollection Collection) {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual DataDocumentField Current {
                get {
                    return ((DataDocumentField)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return Current;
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
