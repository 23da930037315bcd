namespace Pridavex.Model.NodeTypes
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("NodeTypes_", Namespace="", IsNullable=false)]
    public class NodeTypes {
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\NodeTypes\NodeTypes.xsd";
            }
            set {
            }
        }
        
        private NodeTypeCollection __NodeType_;
        
        [System.Xml.Serialization.XmlElementAttribute("NodeType_")]
        public NodeType[] _NodeType_ {
            get {
                return NodeTypeCollection.ToArray(this.__NodeType_);
            }
            set {
                this.__NodeType_ = NodeTypeCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public NodeTypeCollection NodeType_ {
            get {
                if ((this.__NodeType_ == null))
                {
                    this.__NodeType_ = new NodeTypeCollection();
                }
                return this.__NodeType_;
            }
            set {
                this.__NodeType_ = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static NodeTypes FromXml (string Xml)
        {
            return ((NodeTypes)(Pridavex.Model.NodeTypes.Serializer.FromXml(Xml, typeof(NodeTypes))));
        }
    }
    
    [System.SerializableAttribute()]
    public class NodeTypeCollection : System.Collections.CollectionBase {
        
        public virtual NodeType this[int index] {
            get {
                return ((NodeType)(this.List[index]));
            }
            set {
                this.List[index] = value;
            }
        }
        
        public static NodeType[] ToArray (NodeTypeCollection NodeTypeCollection)
        {
            if ((NodeTypeCollection == null))
            {
                return null;
            }
            return ((NodeType[])(NodeTypeCollection.InnerList.ToArray(typeof(NodeType))));
        }
        
        public static NodeTypeCollection FromArray (NodeType[] Array)
        {
            NodeTypeCollection collection = new NodeTypeCollection();
            if ((Array == null))
            {
                return collection;
            }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
            {
                collection.Add(Array[i]);
            }
            return collection;
        }
        
        public virtual int Add (NodeType NodeType)
        {
            return this.List.Add(NodeType);
        }
        
        public virtual void AddRange (NodeTypeCollection NodeTypeCollection)
        {
            System.Collections.IEnumerator enumerator = NodeTypeCollection.GetEnumerator();
            for (
            ; enumerator.MoveNext(); 
            )
            {
                NodeType node = ((NodeType)(enumerator.Current));
                this.List.Add(node);
            }
        }
        
        public virtual bool Contains (NodeType NodeType)
        {
            return this.List.Contains(NodeType);
        }
        
        public virtual void Remove (NodeType NodeType)
        {
            this.List.Remove(NodeType);
        }
        
        public virtual void Insert (int index, NodeType NodeType)
        {
            this.List.Insert(index, NodeType);
        }
        
        public virtual int IndexOf (NodeType NodeType)
        {
            return this.List.IndexOf(NodeType);
        }

        public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        
        public virtual string Xml {
            get {
                return Pridavex.Model.NodeTypes.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static NodeTypeCollection FromXml (string Xml)
        {
            return ((NodeTypeCollection)(Pridavex.Model.NodeTypes.Serializer.FromXml(Xml, typeof(NodeTypeCollection))));
        }
        
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator (NodeTypeCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual NodeType Current {
                get {
                    return ((NodeType)(_enumerator.Current));
                }
            }

            object System.Collections.IEnumerator.Current {
                get {
                    return this.Current;
                }
            }
            
            public virtual void Reset()
            {
                _enumerator.Reset();
            }

            public virtual bool MoveNext()
            {
                return _enumerator.MoveNext();
            }
        }
    }
}
