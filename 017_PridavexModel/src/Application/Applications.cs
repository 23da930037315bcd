namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Folders_", Namespace="", IsNullable=false)]
    public class Folders {
        
        private FolderCollection __Folder_;
        
        [System.Xml.Serialization.XmlElement("Folder_")]
        public Folder[] _Folder_ {
            get {
                return FolderCollection.ToArray(__Folder_);
            }
            set {
                __Folder_ = FolderCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public FolderCollection Folder_ {
            get {
                if ((this.__Folder_ == null)) {
                    this.__Folder_ = new FolderCollection();
                }
                return __Folder_;
            }
            set {
                this.__Folder_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Folders FromXml(string Xml) {
            return ((Folders)(Serializer.FromXml(Xml, typeof(Folders))));
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Application\\Applications.xsd";
            }
            set {
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("Folder_", Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public class Folder {
        
        private ItemCollection __Items_;
        
        private FolderCollection __Folders;
        
        private string __id;
        
        private string __name;
        
        private string __description;
        
        private string __helpId;
        
        private string __instructionId;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Item_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("Items_")]
        public Item[] _Items_ {
            get {
                return ItemCollection.ToArray(__Items_);
            }
            set {
                __Items_ = ItemCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public ItemCollection Items_ {
            get {
                if ((this.__Items_ == null)) {
                    this.__Items_ = new ItemCollection();
                }
                return __Items_;
            }
            set {
                this.__Items_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("Folders")]
        public Folder[] _Folders {
            get {
                return FolderCollection.ToArray(__Folders);
            }
            set {
                __Folders = FolderCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public FolderCollection Folders {
            get {
                if ((this.__Folders == null)) {
                    this.__Folders = new FolderCollection();
                }
                return __Folders;
            }
            set {
                this.__Folders = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string helpId {
            get {
                return this.__helpId;
            }
            set {
                this.__helpId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string instructionId {
            get {
                return this.__instructionId;
            }
            set {
                this.__instructionId = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Folder FromXml(string Xml) {
            return ((Folder)(Serializer.FromXml(Xml, typeof(Folder))));
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.Xml.Serialization.XmlRootAttribute("Item_", Namespace="", IsNullable=false)]
    public class Item {
        
        private ActionCollection __Actions_;
        
        private string __id;
        
        private string __name;
        
        private string __description;
        
        private KS_SCREEN_TEMPLATES __type;
        
        private string __screenName;
        
        private string __objectId;
        
        private string __helpId;
        
        private string __instructionId;
        
        private string __itemDisplayType;
        
        private string __funcListID;
        
        [System.Xml.Serialization.XmlArrayAttribute("Actions_")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_ {
            get {
                return ActionCollection.ToArray(__Actions_);
            }
            set {
                __Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public ActionCollection Actions_ {
            get {
                if ((this.__Actions_ == null)) {
                    this.__Actions_ = new ActionCollection();
                }
                return __Actions_;
            }
            set {
                this.__Actions_ = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_SCREEN_TEMPLATES type {
            get {
                return this.__type;
            }
            set {
                this.__type = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string screenName {
            get {
                return this.__screenName;
            }
            set {
                this.__screenName = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string objectId {
            get {
                return this.__objectId;
            }
            set {
                this.__objectId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string helpId {
            get {
                return this.__helpId;
            }
            set {
                this.__helpId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string instructionId {
            get {
                return this.__instructionId;
            }
            set {
                this.__instructionId = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string itemDisplayType {
            get {
                return this.__itemDisplayType;
            }
            set {
                this.__itemDisplayType = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string funcListID {
            get {
                return this.__funcListID;
            }
            set {
                this.__funcListID = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Item FromXml(string Xml) {
            return ((Item)(Serializer.FromXml(Xml, typeof(Item))));
        }
    }
    [System.SerializableAttribute()]
    public class ApplicationCollection : System.Collections.CollectionBase {
        
        public virtual Application this[int index] {
            get {
                return ((Application)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static Application[] ToArray(ApplicationCollection ApplicationCollection) {
            if ((ApplicationCollection == null)) {
                return null;
            }
            else {
                return ((Application[])(ApplicationCollection.InnerList.ToArray(typeof(Application))));
            }
        }
        
        public static ApplicationCollection FromArray(Application[] Array) {
            ApplicationCollection result = new ApplicationCollection();
            if ((Array == null)) {
                return result;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                result.Add(Array[i]);
            }
            return result;
        }
        
        public virtual int Add(Application Application) {
            return this.List.Add(Application);
        }
        
        public virtual void AddRange(ApplicationCollection ApplicationCollection) {
            System.Collections.IEnumerator enumerator = ApplicationCollection.GetEnumerator();
            for (
            ; enumerator.MoveNext();
            ) {
                Application Application = ((Application)(enumerator.Current));
                this.List.Add(Application);
            }
        }
        
        public virtual bool Contains(Application Application) {
            return this.List.Contains(Application);
        }
        
        public virtual void Remove(Application Application) {
            this.List.Remove(Application);
        }
        
        public virtual void Insert(int index, Application Application) {
            this.List.Insert(index, Application);
        }
        
        public virtual int IndexOf(Application Application) {
            return this.List.IndexOf(Application);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static ApplicationCollection FromXml(string Xml) {
            return ((ApplicationCollection)(Serializer.FromXml(Xml, typeof(ApplicationCollection))));
        }
        
        public class Enumerator : object, System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;

            public Enumerator(ApplicationCollection Collection) {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual Application Current {
                get {
                    return ((Application)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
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

    [System.SerializableAttribute()]
    public class ActionPropertiesCollection : System.Collections.CollectionBase {
        
        public virtual object this[int index] {
            get {
                return this.List[index];
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static object[] ToArray(ActionPropertiesCollection ActionPropertiesCollection) {
            if ((ActionPropertiesCollection == null)) {
                return null;
            }
            else {
                return ((object[])(ActionPropertiesCollection.InnerList.ToArray(typeof(object))));
            }
        }
        
        public static ActionPropertiesCollection FromArray(object[] Array) {
            ActionPropertiesCollection result = new ActionPropertiesCollection();
            if ((Array == null)) {
                return result;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1)) {
                result.Add(Array[i]);
            }
            return result;
        }
        
        public virtual int Add(object _object) {
            return this.List.Add(_object);
        }
        
        public virtual void AddRange(ActionPropertiesCollection ActionPropertiesCollection) {
            System.Collections.IEnumerator enumerator = ActionPropertiesCollection.GetEnumerator();
            for (
            ; enumerator.MoveNext();
            ) {
                object _object = enumerator.Current;
                this.List.Add(_object);
            }
        }
        
        public virtual bool Contains(object _object) {
            return this.List.Contains(_object);
        }
        
        public virtual void Remove(object _object) {
            this.List.Remove(_object);
        }
        
        public virtual void Insert(int index, object _object) {
            this.List.Insert(index, _object);
        }
        
        public virtual int IndexOf(object _object) {
            return this.List.IndexOf(_object);
        }
        
        public virtual Enumerator GetEnumerator() {
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static ActionPropertiesCollection FromXml(string Xml) {
            return ((ActionPropertiesCollection)(Serializer.FromXml(Xml, typeof(ActionPropertiesCollection))));
        }

        
        public class Enumerator : object, System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;

            public Enumerator(ActionPropertiesCollection Collection) {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual object Current {
                get {
                    return _enumerator.Current;
                }
            }
            
            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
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
