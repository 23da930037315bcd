/*
 * Wraps an ordered, index-addressed list of Item objects on CollectionBase and casts each stored
 * object to Item when it is read. Static ToArray and FromArray move data between this list and an
 * Item[] for the XML properties that expose arrays. Xml and FromXml serialize the collection as a
 * whole through Serializer. The nested Enumerator adapts the base enumerator so that foreach
 * yields Item values.
 */
namespace Pridavex.Model.Application
{
    using System;
    using System.Collections;
    
    [System.SerializableAttribute()]
    public class ItemCollection : System.Collections.CollectionBase {

        public virtual Item this[int index] {
            get {
                return ((Item)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// The array is built fresh from InnerList, so replacing its slots leaves the collection
        /// unchanged. A null collection yields null.
        /// </summary>
        public static Item[] ToArray(ItemCollection ItemCollection) {
            if ((ItemCollection == null)) {
                return null;
            }
            return ((Item[])(ItemCollection.InnerList.ToArray(typeof(Item))));
        }

        public static ItemCollection FromArray(Item[] Array) {
            ItemCollection c = new ItemCollection();
            if ((Array == null)) {
                return c;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                c.Add(Array[i]);
            }
            return c;
        }

        public virtual int Add(Item Item) {
            return this.List.Add(Item);
        }

        public virtual void AddRange(ItemCollection ItemCollection) {
            System.Collections.IEnumerator enumerator = ItemCollection.GetEnumerator();
            for (
; enumerator.MoveNext(); ) {
                Item item = ((Item)(enumerator.Current));
                this.List.Add(item);
            }
        }

        /// <summary>
        /// Compares each element with Equals. Unlike Add and Remove, this call does no validation,
        /// so a null argument is accepted.
        /// </summary>
        public virtual bool Contains(Item Item) {
            return this.List.Contains(Item);
        }

        public virtual void Remove(Item Item) {
            this.List.Remove(Item);
        }

        public virtual void Insert(int index, Item Item) {
            this.List.Insert(index, Item);
        }

        /// <summary>
        /// Returns the position of the first Equals match, or -1 when there is none.
        /// </summary>
        public virtual int IndexOf(Item Item) {
            return this.List.IndexOf(Item);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static ItemCollection FromXml(string Xml) {
            return ((ItemCollection)(Serializer.FromXml(Xml, typeof(ItemCollection))));
        }

        public class Enumerator : System.Collections.IEnumerator {

            private System.Collections.IEnumerator _enumerator;

            public Enumerator(ItemCollection Collection) {
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual Item Current {
                get {
                    return ((Item)(this._enumerator.Current));
                }
            }

            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }

            /// <summary>
            /// Forwarded to the base enumerator, which moves back before the first element, so
            /// MoveNext must be called again before Current.
            /// </summary>
            public virtual void Reset() {
                this._enumerator.Reset();
            }

            public virtual bool MoveNext() {
                return this._enumerator.MoveNext();
            }
        }
    }
}
