/*
 * Holds Module objects in insertion order. Every add, insert, remove and assignment passes through
 * CollectionBase's List, and every read is cast back to Module. ToArray and FromArray translate to
 * and from Module[] for XML-bound array properties, and Xml and FromXml serialize the collection
 * through Serializer. Enumeration goes through the nested Enumerator, which delegates to the base
 * list's enumerator and exposes Current as Module.
 */
namespace Pridavex.Model.Application
{
    using System;
    using System.Collections;
    
    [System.SerializableAttribute()]
    public class ModuleCollection : System.Collections.CollectionBase {

        public virtual Module this[int index] {
            get {
                return ((Module)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// Null in, null out. An empty collection gives a zero-length array.
        /// </summary>
        public static Module[] ToArray(ModuleCollection ModuleCollection) {
            if ((ModuleCollection == null)) {
                return null;
            }
            return ((Module[])(ModuleCollection.InnerList.ToArray(typeof(Module))));
        }

        /// <summary>
        /// Adds each element through Add, so a null slot in the array throws ArgumentNullException
        /// partway through, and the partly filled collection is not returned.
        /// </summary>
        public static ModuleCollection FromArray(Module[] Array) {
            ModuleCollection c = new ModuleCollection();
            if ((Array == null)) {
                return c;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                c.Add(Array[i]);
            }
            return c;
        }

        public virtual int Add(Module Module) {
            return this.List.Add(Module);
        }

        /// <summary>
        /// Appends the argument's items after the existing ones and keeps their order: [A, B] plus
        /// [C] gives [A, B, C].
        /// </summary>
        public virtual void AddRange(ModuleCollection ModuleCollection) {
            System.Collections.IEnumerator enumerator = ModuleCollection.GetEnumerator();
            for (
; enumerator.MoveNext(); ) {
                Module module = ((Module)(enumerator.Current));
                this.List.Add(module);
            }
        }

        public virtual bool Contains(Module Module) {
            return this.List.Contains(Module);
        }

        public virtual void Remove(Module Module) {
            this.List.Remove(Module);
        }

        public virtual void Insert(int index, Module Module) {
            this.List.Insert(index, Module);
        }

        public virtual int IndexOf(Module Module) {
            return this.List.IndexOf(Module);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static ModuleCollection FromXml(string Xml) {
            return ((ModuleCollection)(Serializer.FromXml(Xml, typeof(ModuleCollection))));
        }

        public class Enumerator : System.Collections.IEnumerator {

            private System.Collections.IEnumerator _enumerator;

            public Enumerator(ModuleCollection Collection) {
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            /// <summary>
            /// Valid only after MoveNext has returned true, as with the base enumerator.
            /// </summary>
            public virtual Module Current {
                get {
                    return ((Module)(this._enumerator.Current));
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

            /// <summary>
            /// Returns false once past the last Module. The base list enumerator throws
            /// InvalidOperationException if the collection was changed after enumeration began.
            /// </summary>
            public virtual bool MoveNext() {
                return this._enumerator.MoveNext();
            }
        }
    }
}
