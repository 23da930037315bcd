/*
 * Stores DialogMessage items in order for InteractionDialog's Messages element. _Messages converts
 * through ToArray and FromArray, because the XML serializer works with arrays. The data lives in
 * the CollectionBase list, and each typed member casts and delegates to it. Enumerator adapts the
 * base enumerator for typed loops, and Xml and FromXml go through Serializer.
 */
namespace Pridavex.Model.Interaction {
    using System;
    using System.Collections;
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    public class DialogMessageCollection : System.Collections.CollectionBase {

        public virtual DialogMessage this[int index] {
            get {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
                return ((DialogMessage)(List[index]));
            }
            set {
                List[index] = value;
            }
        }

        /// <summary>
        /// Returns null for a null collection, so no Messages array is written.
        /// </summary>
        public static DialogMessage[] ToArray(DialogMessageCollection DialogMessageCollection) {
            if ((DialogMessageCollection == null)) {
                return null;
            }
            else {
                // The array is new, but its DialogMessage objects are shared with the collection.
                return ((DialogMessage[])(DialogMessageCollection.InnerList.ToArray(typeof(DialogMessage))));
            }
        }
        
        /// <summary>
        /// Null gives an empty collection; a null entry throws when added.
        /// </summary>
        public static DialogMessageCollection FromArray(DialogMessage[] Array) {
            DialogMessageCollection Collection = new DialogMessageCollection();
            if ((Array == null)) {
                return Collection;
            }
            int i = 0;
            for (; (i < Array.GetLength(0)); i = (i + 1)) {
                Collection.Add(Array[i]);
            }
            return Collection;
        }

        public virtual int Add(DialogMessage DialogMessage) {
            return List.Add(DialogMessage);
        }
        
        public virtual void AddRange(DialogMessageCollection DialogMessageCollection) {
            // The argument's items are appended in their own order after the existing ones.
            System.Collections.IEnumerator enumerator = DialogMessageCollection.GetEnumerator();
            while (enumerator.MoveNext()) {
                DialogMessage item = ((DialogMessage)(enumerator.Current));
                List.Add(item);
            }
        }

        public virtual bool Contains(DialogMessage DialogMessage) {
            // Compares by reference, because DialogMessage keeps the default Equals.
            return List.Contains(DialogMessage);
        }
        
        public virtual void Remove(DialogMessage DialogMessage) {
            // Throws ArgumentException if the message is absent.
            List.Remove(DialogMessage);
        }

        public virtual void Insert(int index, DialogMessage DialogMessage) {
            // The index may equal Count, which appends the message at the end.
            List.Insert(index, DialogMessage);
        }
        
        public virtual int IndexOf(DialogMessage DialogMessage) {
            return List.IndexOf(DialogMessage);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                // Uses the runtime type, so a derived class serializes as itself.
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static DialogMessageCollection FromXml(string Xml) {
            return (DialogMessageCollection)Serializer.FromXml(Xml, typeof(DialogMessageCollection));
        }

        /// <summary>
        /// Typed view over the CollectionBase enumerator; it fails if the list is changed during a
        /// loop.
        /// </summary>
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(DialogMessageCollection Collection) {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual DialogMessage Current {
                get {
                    return ((DialogMessage)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    // The untyped Current returns the typed one, so both give the same object.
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
