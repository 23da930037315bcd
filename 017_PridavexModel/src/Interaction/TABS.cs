using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [Serializable()]
    [XmlRoot("TABS_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class TABS {
        
        private TABCollection __TAB_;
        
        private bool __loadAllTabs;
        
        private bool __loadAllTabsSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("TAB_")]
        public TAB[] _TAB_ {
            get => TABCollection.ToArray(this.__TAB_);
            set => this.__TAB_ = TABCollection.FromArray(value);
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TABCollection TAB_ {
            get {
                if ((this.__TAB_ == null)) {
                    this.__TAB_ = new TABCollection();
                }
                return this.__TAB_;
            }
            set => this.__TAB_ = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool loadAllTabs {
            get => this.__loadAllTabs;
            set {
                this.__loadAllTabs = value;
                this.loadAllTabsSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool loadAllTabsSpecified {
            get => this.__loadAllTabsSpecified;
            set => this.__loadAllTabsSpecified = value;
        }
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static TABS FromXml(string Xml) => ((TABS)(Serializer.FromXml(Xml, typeof(TABS))));
    }

    [Serializable()]
    public class TABCollection : CollectionBase {
        public virtual TAB this[int index] {
            get => ((TAB)(this.List[index]));
            set => this.List[index] = value;
        }
        
        public static TAB[] ToArray(TABCollection TABCollection) {
            if ((TABCollection == null)) {
                return null;
            }
            return ((TAB[])(TABCollection.InnerList.ToArray(typeof(TAB))));
        }
        
        public static TABCollection FromArray(TAB[] Array) {
            TABCollection Collection = new TABCollection();
            if ((Array == null)) {
                return Collection;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                Collection.Add(Array[i]);
            }
            return Collection;
        }
        
        public virtual int Add(TAB TAB) => this.List.Add(TAB);
        
        public virtual void AddRange(TABCollection TABCollection) {
            System.Collections.IEnumerator Enumerator = TABCollection.GetEnumerator();
            for (
            ; Enumerator.MoveNext(); ) {
                TAB Item = ((TAB)(Enumerator.Current));
                this.List.Add(Item);
            }
        }
        
        public virtual bool Contains(TAB TAB) => this.List.Contains(TAB);
        
        public virtual void Remove(TAB TAB) {
            this.List.Remove(TAB);
        }
        
        public virtual void Insert(int index, TAB TAB) {
            this.List.Insert(index, TAB);
        }
        
        public virtual int IndexOf(TAB TAB) => this.List.IndexOf(TAB);
        
        public virtual TABCollection.Enumerator GetEnumerator() => new TABCollection.Enumerator(this);
        
        public virtual string Xml => Serializer.ToXml(this, this.GetType());
        
        public static TABCollection FromXml(string Xml) => ((TABCollection)(Serializer.FromXml(Xml, typeof(TABCollection))));
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(TABCollection Collection) {
                this._enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual TAB Current => ((TAB)(this._enumerator.Current));
            
            object System.Collections.IEnumerator.Current => this.Current;
            
            public virtual void Reset() {
                this._enumerator.Reset();
            }
            
            public virtual bool MoveNext() => this._enumerator.MoveNext();
        }
    }
}
