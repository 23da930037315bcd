/*
 * Stores Folder objects in the order they are added and casts elements back to Folder on read.
 * Every insert and replace goes through CollectionBase's List, so it passes through that class's
 * validation. ToArray and FromArray bridge to Folder[] for the array-typed XML properties, and Xml
 * and FromXml round-trip the collection itself through Serializer. A foreach over the collection
 * picks up the nested Enumerator, whose Current is typed as Folder.
 */
namespace Pridavex.Model.Application
{
    using System;
    using System.Collections;
    
    [System.SerializableAttribute()]
    public class FolderCollection : System.Collections.CollectionBase {

        public virtual Folder this[int index] {
            get {
                return ((Folder)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }

        public static Folder[] ToArray(FolderCollection FolderCollection) {
            if ((FolderCollection == null)) {
                return null;
            }
            return ((Folder[])(FolderCollection.InnerList.ToArray(typeof(Folder))));
        }

        public static FolderCollection FromArray(Folder[] Array) {
            FolderCollection c = new FolderCollection();
            if ((Array == null)) {
                return c;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                c.Add(Array[i]);
            }
            return c;
        }

        public virtual int Add(Folder Folder) {
            return this.List.Add(Folder);
        }

        /// <summary>
        /// Walks the argument in order and appends each Folder to the end. A null argument fails at
        /// its GetEnumerator call.
        /// </summary>
        public virtual void AddRange(FolderCollection FolderCollection) {
            System.Collections.IEnumerator enumerator = FolderCollection.GetEnumerator();
            for (
; enumerator.MoveNext(); ) {
                Folder folder = ((Folder)(enumerator.Current));
                this.List.Add(folder);
            }
        }

        public virtual bool Contains(Folder Folder) {
            return this.List.Contains(Folder);
        }

        /// <summary>
        /// Matches by Equals and removes only the first match. CollectionBase throws
        /// ArgumentException when the Folder is not present.
        /// </summary>
        public virtual void Remove(Folder Folder) {
            this.List.Remove(Folder);
        }

        /// <summary>
        /// index may equal Count, which appends. Anything outside 0..Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual void Insert(int index, Folder Folder) {
            this.List.Insert(index, Folder);
        }

        public virtual int IndexOf(Folder Folder) {
            return this.List.IndexOf(Folder);
        }

        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }

        /// <summary>
        /// Serializes with the runtime type, so a subclass is written as itself rather than as
        /// FolderCollection.
        /// </summary>
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static FolderCollection FromXml(string Xml) {
            return ((FolderCollection)(Serializer.FromXml(Xml, typeof(FolderCollection))));
        }

        public class Enumerator : System.Collections.IEnumerator {

            private System.Collections.IEnumerator _enumerator;

            public Enumerator(FolderCollection Collection) {
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual Folder Current {
                get {
                    return ((Folder)(this._enumerator.Current));
                }
            }

            /// <summary>
            /// Non-generic callers reach the same typed Current through this explicit
            /// implementation.
            /// </summary>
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
