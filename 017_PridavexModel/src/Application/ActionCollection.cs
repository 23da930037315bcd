/*
 * Keeps an ordered list of Action objects on top of CollectionBase and casts each element on the
 * way out, so callers get Action rather than object. ToArray and FromArray convert to and from
 * plain arrays, which the XML-bound types use as their serialized view. Xml and FromXml hand the
 * whole collection to Serializer. The nested Enumerator wraps the base list's enumerator so that a
 * foreach over the collection yields typed Action values.
 */
namespace Pridavex.Model.Application
{
    using System;
    using System.Collections;
    
    [System.SerializableAttribute()]
    public class ActionCollection : System.Collections.CollectionBase {

        /// <summary>
        /// Indexes run from 0 to Count - 1. Setting through List makes CollectionBase reject a null
        /// value with ArgumentNullException.
        /// </summary>
        public virtual Action this[int index] {
            get {
                return ((Action)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// A null collection gives null, not an empty array.
        /// </summary>
        public static Action[] ToArray(ActionCollection ActionCollection) {
            if ((ActionCollection == null)) {
                return null;
            }
            return ((Action[])(ActionCollection.InnerList.ToArray(typeof(Action))));
        }

        /// <summary>
        /// Unlike ToArray, a null array gives an empty collection, so FromArray(null) followed by
        /// ToArray yields an Action[0] rather than null.
        /// </summary>
        public static ActionCollection FromArray(Action[] Array) {
            ActionCollection c = new ActionCollection();
            if ((Array == null)) {
                return c;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                c.Add(Array[i]);
            }
            return c;
        }

        /// <summary>
        /// Returns the new element's index: adding to a collection of three gives 3. CollectionBase
        /// rejects a null Action.
        /// </summary>
        public virtual int Add(Action Action) {
            return this.List.Add(Action);
        }

        public virtual void AddRange(ActionCollection ActionCollection) {
            System.Collections.IEnumerator enumerator = ActionCollection.GetEnumerator();
            for (
; enumerator.MoveNext(); ) {
                Action action = ((Action)(enumerator.Current));
                this.List.Add(action);
            }
        }

        public virtual bool Contains(Action Action) {
            return this.List.Contains(Action);
        }

        public virtual void Remove(Action Action) {
            this.List.Remove(Action);
        }

        public virtual void Insert(int index, Action Action) {
            this.List.Insert(index, Action);
        }

        public virtual int IndexOf(Action Action) {
            return this.List.IndexOf(Action);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static ActionCollection FromXml(string Xml) {
            return ((ActionCollection)(Serializer.FromXml(Xml, typeof(ActionCollection))));
        }

        public class Enumerator : System.Collections.IEnumerator {

            private System.Collections.IEnumerator _enumerator;

            public Enumerator(ActionCollection Collection) {
                // The cast binds the call to CollectionBase's enumerator; calling the typed
                // GetEnumerator here would build another Enumerator instead.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual Action Current {
                get {
                    return ((Action)(this._enumerator.Current));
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
    }
}
