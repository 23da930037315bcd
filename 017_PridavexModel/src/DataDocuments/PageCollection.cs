/*
 * Keeps an ordered, typed list of Page items over CollectionBase. DataDoc and PageSummary expose
 * their pages to XmlSerializer as Page[] properties built with ToArray and rebuilt with FromArray,
 * while code uses the collection through lazily created PageCollection properties. Changes pass
 * through the base List view, so base validation runs; the nested Enumerator casts each item from
 * the base enumerator, and the XML members delegate to Serializer.
 */
namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class PageCollection : System.Collections.CollectionBase {
        
        public virtual Page this[int index] {
            get {
                return ((Page)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        /// <summary>
        /// A null collection returns null, so a DataDoc whose page list was never created leaves
        /// its page array empty for the serializer.
        /// </summary>
        public static Page[] ToArray(PageCollection PageCollection) {
            if ((PageCollection == null)) {
                return null;
            }
            else {
                return ((Page[])(PageCollection.InnerList.ToArray(typeof(Page))));
            }
        }
        
        /// <summary>
        /// A null array still yields an empty collection, never null. For an array of 3 pages, Add
        /// returns 0, 1 and 2, so each page keeps its array index; a null element throws during
        /// base validation.
        /// </summary>
        public static PageCollection FromArray(Page[] Array) {
            PageCollection value = new PageCollection();
            if ((Array == null)) {
                return value;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                value.Add(Array[i]);
            }
            return value;
        }
        
        /// <summary>
        /// Returns the new item's index, which equals the Count before the call.
        /// </summary>
        public virtual int Add(Page Page) {
            return this.List.Add(Page);
        }
        
        public virtual void AddRange(PageCollection PageCollection) {
            System.Collections.IEnumerator e1 = PageCollection.GetEnumerator();
            try {
                for (
                ; e1.MoveNext(); ) {
                    Page c1 = ((Page)(e1.Current));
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
        
        public virtual bool Contains(Page Page) {
            return this.List.Contains(Page);
        }
        
        public virtual void Remove(Page Page) {
            this.List.Remove(Page);
        }
        
        /// <summary>
        /// Index may range from 0 to Count, where Count appends; items from index onward shift up
        /// by one.
        /// </summary>
        public virtual void Insert(int index, Page Page) {
            this.List.Insert(index, Page);
        }
        
        public virtual int IndexOf(Page Page) {
            return this.List.IndexOf(Page);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(PageCollection Collection) {
                // Calling the base GetEnumerator through the cast avoids this class's own, which
                // would recurse.
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual Page Current {
                get {
                    return ((Page)(this._enumerator.Current));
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
        
        public static PageCollection FromXml(string Xml) {
            return ((PageCollection)(Serializer.FromXml(Xml, typeof(PageCollection))));
        }
    }
}
