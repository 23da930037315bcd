namespace Pridavex.Model.Interaction
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    public class UpdatedFieldCollection : System.Collections.CollectionBase
    {
        
        public virtual UpdatedField this[int index]
        {
            get
            {
                return ((UpdatedField)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static UpdatedField[] ToArray(UpdatedFieldCollection UpdatedFieldCollection)
        {
            if ((UpdatedFieldCollection == null))
            {
                return null;
            }
            else
            {
                return ((UpdatedField[])(UpdatedFieldCollection.InnerList.ToArray(typeof(UpdatedField))));
            }
        }
        
        public static UpdatedFieldCollection FromArray(UpdatedField[] Array)
        {
            UpdatedFieldCollection collection = new UpdatedFieldCollection();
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
        
        public virtual int Add(UpdatedField UpdatedField)
        {
            return List.Add(UpdatedField);
        }
        
        public virtual void AddRange(UpdatedFieldCollection UpdatedFieldCollection)
        {
            System.Collections.IEnumerator enumerator = UpdatedFieldCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                UpdatedField obj = ((UpdatedField)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(UpdatedField UpdatedField)
        {
            return List.Contains(UpdatedField);
        }
        
        public virtual void Remove(UpdatedField UpdatedField)
        {
            List.Remove(UpdatedField);
        }
        
        public virtual void Insert(int index, UpdatedField UpdatedField)
        {
            List.Insert(index, UpdatedField);
        }
        
        public virtual int IndexOf(UpdatedField UpdatedField)
        {
            return List.IndexOf(UpdatedField);
        }
        
        public virtual UpdatedFieldCollection.Enumerator GetEnumerator()
        {
            return new UpdatedFieldCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(UpdatedFieldCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual UpdatedField Current
            {
                get
                {
                    return ((UpdatedField)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static UpdatedFieldCollection FromXml(string Xml)
        {
            return ((UpdatedFieldCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(UpdatedFieldCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class DependentControlSettingCollection : System.Collections.CollectionBase
    {
        
        public virtual DependentControlSetting this[int index]
        {
            get
            {
                return ((DependentControlSetting)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static DependentControlSetting[] ToArray(DependentControlSettingCollection DependentControlSettingCollection)
        {
            if ((DependentControlSettingCollection == null))
            {
                return null;
            }
            else
            {
                return ((DependentControlSetting[])(DependentControlSettingCollection.InnerList.ToArray(typeof(DependentControlSetting))));
            }
        }
        
        public static DependentControlSettingCollection FromArray(DependentControlSetting[] Array)
        {
            DependentControlSettingCollection collection = new DependentControlSettingCollection();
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
        
        public virtual int Add(DependentControlSetting DependentControlSetting)
        {
            return List.Add(DependentControlSetting);
        }
        
        public virtual void AddRange(DependentControlSettingCollection DependentControlSettingCollection)
        {
            System.Collections.IEnumerator enumerator = DependentControlSettingCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DependentControlSetting obj = ((DependentControlSetting)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(DependentControlSetting DependentControlSetting)
        {
            return List.Contains(DependentControlSetting);
        }
        
        public virtual void Remove(DependentControlSetting DependentControlSetting)
        {
            List.Remove(DependentControlSetting);
        }
        
        public virtual void Insert(int index, DependentControlSetting DependentControlSetting)
        {
            List.Insert(index, DependentControlSetting);
        }
        
        public virtual int IndexOf(DependentControlSetting DependentControlSetting)
        {
            return List.IndexOf(DependentControlSetting);
        }
        
        public virtual DependentControlSettingCollection.Enumerator GetEnumerator()
        {
            return new DependentControlSettingCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(DependentControlSettingCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual DependentControlSetting Current
            {
                get
                {
                    return ((DependentControlSetting)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static DependentControlSettingCollection FromXml(string Xml)
        {
            return ((DependentControlSettingCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DependentControlSettingCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class SECTIONCollection : System.Collections.CollectionBase
    {
        
        public virtual SECTION this[int index]
        {
            get
            {
                return ((SECTION)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static SECTION[] ToArray(SECTIONCollection SECTIONCollection)
        {
            if ((SECTIONCollection == null))
            {
                return null;
            }
            else
            {
                return ((SECTION[])(SECTIONCollection.InnerList.ToArray(typeof(SECTION))));
            }
        }
        
        public static SECTIONCollection FromArray(SECTION[] Array)
        {
            SECTIONCollection collection = new SECTIONCollection();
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
        
        public virtual int Add(SECTION SECTION)
        {
            return List.Add(SECTION);
        }
        
        public virtual void AddRange(SECTIONCollection SECTIONCollection)
        {
            System.Collections.IEnumerator enumerator = SECTIONCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SECTION obj = ((SECTION)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(SECTION SECTION)
        {
            return List.Contains(SECTION);
        }
        
        public virtual void Remove(SECTION SECTION)
        {
            List.Remove(SECTION);
        }
        
        public virtual void Insert(int index, SECTION SECTION)
        {
            List.Insert(index, SECTION);
        }
        
        public virtual int IndexOf(SECTION SECTION)
        {
            return List.IndexOf(SECTION);
        }
        
        public virtual SECTIONCollection.Enumerator GetEnumerator()
        {
            return new SECTIONCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(SECTIONCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual SECTION Current
            {
                get
                {
                    return ((SECTION)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static SECTIONCollection FromXml(string Xml)
        {
            return ((SECTIONCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(SECTIONCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class DIVISIONCollection : System.Collections.CollectionBase
    {
        
        public virtual DIVISION this[int index]
        {
            get
            {
                return ((DIVISION)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static DIVISION[] ToArray(DIVISIONCollection DIVISIONCollection)
        {
            if ((DIVISIONCollection == null))
            {
                return null;
            }
            else
            {
                return ((DIVISION[])(DIVISIONCollection.InnerList.ToArray(typeof(DIVISION))));
            }
        }
        
        public static DIVISIONCollection FromArray(DIVISION[] Array)
        {
            DIVISIONCollection collection = new DIVISIONCollection();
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
        
        public virtual int Add(DIVISION DIVISION)
        {
            return List.Add(DIVISION);
        }
        
        public virtual void AddRange(DIVISIONCollection DIVISIONCollection)
        {
            System.Collections.IEnumerator enumerator = DIVISIONCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DIVISION obj = ((DIVISION)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(DIVISION DIVISION)
        {
            return List.Contains(DIVISION);
        }
        
        public virtual void Remove(DIVISION DIVISION)
        {
            List.Remove(DIVISION);
        }
        
        public virtual void Insert(int index, DIVISION DIVISION)
        {
            List.Insert(index, DIVISION);
        }
        
        public virtual int IndexOf(DIVISION DIVISION)
        {
            return List.IndexOf(DIVISION);
        }
        
        public virtual DIVISIONCollection.Enumerator GetEnumerator()
        {
            return new DIVISIONCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(DIVISIONCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual DIVISION Current
            {
                get
                {
                    return ((DIVISION)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static DIVISIONCollection FromXml(string Xml)
        {
            return ((DIVISIONCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(DIVISIONCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class COLUMNCollection : System.Collections.CollectionBase
    {
        
        public virtual COLUMN this[int index]
        {
            get
            {
                return ((COLUMN)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static COLUMN[] ToArray(COLUMNCollection COLUMNCollection)
        {
            if ((COLUMNCollection == null))
            {
                return null;
            }
            else
            {
                return ((COLUMN[])(COLUMNCollection.InnerList.ToArray(typeof(COLUMN))));
            }
        }
        
        public static COLUMNCollection FromArray(COLUMN[] Array)
        {
            COLUMNCollection collection = new COLUMNCollection();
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
        
        public virtual int Add(COLUMN COLUMN)
        {
            return List.Add(COLUMN);
        }
        
        public virtual void AddRange(COLUMNCollection COLUMNCollection)
        {
            System.Collections.IEnumerator enumerator = COLUMNCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                COLUMN obj = ((COLUMN)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(COLUMN COLUMN)
        {
            return List.Contains(COLUMN);
        }
        
        public virtual void Remove(COLUMN COLUMN)
        {
            List.Remove(COLUMN);
        }
        
        public virtual void Insert(int index, COLUMN COLUMN)
        {
            List.Insert(index, COLUMN);
        }
        
        public virtual int IndexOf(COLUMN COLUMN)
        {
            return List.IndexOf(COLUMN);
        }
        
        public virtual COLUMNCollection.Enumerator GetEnumerator()
        {
            return new COLUMNCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(COLUMNCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual COLUMN Current
            {
                get
                {
                    return ((COLUMN)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static COLUMNCollection FromXml(string Xml)
        {
            return ((COLUMNCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(COLUMNCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class CONTROLCollection : System.Collections.CollectionBase
    {
        
        public virtual CONTROL this[int index]
        {
            get
            {
                return ((CONTROL)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static CONTROL[] ToArray(CONTROLCollection CONTROLCollection)
        {
            if ((CONTROLCollection == null))
            {
                return null;
            }
            else
            {
                return ((CONTROL[])(CONTROLCollection.InnerList.ToArray(typeof(CONTROL))));
            }
        }
        
        public static CONTROLCollection FromArray(CONTROL[] Array)
        {
            CONTROLCollection collection = new CONTROLCollection();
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
        
        public virtual int Add(CONTROL CONTROL)
        {
            return List.Add(CONTROL);
        }
        
        public virtual void AddRange(CONTROLCollection CONTROLCollection)
        {
            System.Collections.IEnumerator enumerator = CONTROLCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CONTROL obj = ((CONTROL)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(CONTROL CONTROL)
        {
            return List.Contains(CONTROL);
        }
        
        public virtual void Remove(CONTROL CONTROL)
        {
            List.Remove(CONTROL);
        }
        
        public virtual void Insert(int index, CONTROL CONTROL)
        {
            List.Insert(index, CONTROL);
        }
        
        public virtual int IndexOf(CONTROL CONTROL)
        {
            return List.IndexOf(CONTROL);
        }
        
        public virtual CONTROLCollection.Enumerator GetEnumerator()
        {
            return new CONTROLCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(CONTROLCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual CONTROL Current
            {
                get
                {
                    return ((CONTROL)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static CONTROLCollection FromXml(string Xml)
        {
            return ((CONTROLCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(CONTROLCollection))));
        }
    }
    
    [System.SerializableAttribute()]
    public class ActionCollection : System.Collections.CollectionBase
    {
        
        public virtual Action this[int index]
        {
            get
            {
                return ((Action)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }
        
        public static Action[] ToArray(ActionCollection ActionCollection)
        {
            if ((ActionCollection == null))
            {
                return null;
            }
            else
            {
                return ((Action[])(ActionCollection.InnerList.ToArray(typeof(Action))));
            }
        }
        
        public static ActionCollection FromArray(Action[] Array)
        {
            ActionCollection collection = new ActionCollection();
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
        
        public virtual int Add(Action Action)
        {
            return List.Add(Action);
        }
        
        public virtual void AddRange(ActionCollection ActionCollection)
        {
            System.Collections.IEnumerator enumerator = ActionCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Action obj = ((Action)(enumerator.Current));
                List.Add(obj);
            }
        }
        
        public virtual bool Contains(Action Action)
        {
            return List.Contains(Action);
        }
        
        public virtual void Remove(Action Action)
        {
            List.Remove(Action);
        }
        
        public virtual void Insert(int index, Action Action)
        {
            List.Insert(index, Action);
        }
        
        public virtual int IndexOf(Action Action)
        {
            return List.IndexOf(Action);
        }
        
        public virtual ActionCollection.Enumerator GetEnumerator()
        {
            return new ActionCollection.Enumerator(this);
        }
        
        public class Enumerator : System.Collections.IEnumerator
        {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(ActionCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }
            
            public virtual Action Current
            {
                get
                {
                    return ((Action)(_enumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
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
        
        public virtual string Xml
        {
            get
            {
                return Pridavex.Model.Interaction.Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ActionCollection FromXml(string Xml)
        {
            return ((ActionCollection)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(ActionCollection))));
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRIDAVEX_CONTEXT_SCREEN_", Namespace="", IsNullable=false)]
    public class PRIDAVEX_CONTEXT_SCREEN : CONTEXT_SCREEN
    {
        
        private string __filterUrl;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string filterUrl
        {
            get
            {
                return __filterUrl;
            }
            set
            {
                __filterUrl = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static PRIDAVEX_CONTEXT_SCREEN FromXml(string Xml)
        {
           return (PRIDAVEX_CONTEXT_SCREEN)Serializer.FromXml(Xml, typeof(PRIDAVEX_CONTEXT_SCREEN));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public override string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PRIDAVEX_SCREEN_", Namespace="", IsNullable=false)]
    public class PRIDAVEX_SCREEN : URL_SCREEN
    {
        
        private string __filterUrl;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string filterUrl
        {
            get
            {
                return __filterUrl;
            }
            set
            {
                __filterUrl = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static PRIDAVEX_SCREEN FromXml(string Xml)
        {
           return (PRIDAVEX_SCREEN)Serializer.FromXml(Xml, typeof(PRIDAVEX_SCREEN));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public override string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("KEY_", Namespace="", IsNullable=false)]
    public class KEY : SingleValueBaseControl
    {
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static KEY FromXml(string Xml)
        {
           return (KEY)Serializer.FromXml(Xml, typeof(KEY));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public new virtual string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LISTBOX_", Namespace="", IsNullable=false)]
    public class LISTBOX : MultiValueBaseControl
    {
        
        private LIST __LIST_;
        
        private bool __allowMultiselect;
        
        private bool __allowMultiselectSpecified;
        
        private bool __isOrderable;
        
        private bool __isOrderableSpecified;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LIST_")]
        public LIST _LIST_
        {
            get
            {
                return __LIST_;
            }
            set
            {
                __LIST_ = value;
            }
        }

		/// <summary>
        /// Autogenerated.
		/// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		public LIST LIST_
		{
			get
			{
				if (null == __LIST_)
				{
					__LIST_ = new LIST();
				}
				return __LIST_;
			}
			set
			{
				__LIST_ = value;
			}
		}
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool allowMultiselect
        {
            get
            {
                return __allowMultiselect;
            }
            set
            {
                __allowMultiselect = value;
                allowMultiselectSpecified = true;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowMultiselectSpecified
        {
            get
            {
                return __allowMultiselectSpecified;
            }
            set
            {
                __allowMultiselectSpecified = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isOrderable
        {
            get
            {
                return __isOrderable;
            }
            set
            {
                __isOrderable = value;
                isOrderableSpecified = true;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isOrderableSpecified
        {
            get
            {
                return __isOrderableSpecified;
            }
            set
            {
                __isOrderableSpecified = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static LISTBOX FromXml(string Xml)
        {
           return (LISTBOX)Serializer.FromXml(Xml, typeof(LISTBOX));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public new virtual string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LOOKUP_", Namespace="", IsNullable=false)]
    public class LOOKUP : SingleValueBaseControl
    {
        
        private string __image;
        
        private string __screenName;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image
        {
            get
            {
                return __image;
            }
            set
            {
                __image = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string screenName
        {
            get
            {
                return __screenName;
            }
            set
            {
                __screenName = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static LOOKUP FromXml(string Xml)
        {
           return (LOOKUP)Serializer.FromXml(Xml, typeof(LOOKUP));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public new virtual string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MASKED_STRING_", Namespace="", IsNullable=false)]
    public class MASKED_STRING : SingleValueBaseControl
    {
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static MASKED_STRING FromXml(string Xml)
        {
           return (MASKED_STRING)Serializer.FromXml(Xml, typeof(MASKED_STRING));
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public new virtual string noNamespaceSchemaLocation
        {
            get
            {
                return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
            }
            set
            {
            }
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MESSAGE_", Namespace="", IsNullable=false)]
    public class MESSAGE
    {
        
        private string __text;
        
        private KS_MESSAGE_TYPES __type;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string text
        {
            get
            {
                return __text;
            }
            set
            {
                __text = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_MESSAGE_TYPES type
        {
            get
            {
                return __type;
            }
            set
            {
                __type = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public virtual string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static MESSAGE FromXml(string Xml)
        {
           return (MESSAGE)Serializer.FromXml(Xml, typeof(MESSAGE));
        }
    }
    
    /// <summary>
    /// Autogenerated.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MESSAGES_", Namespace="", IsNullable=false)]
    public class MESSAGES : BaseControl
    {
        
        private MESSAGECollection __MESSAGE_;
        
        private string __infoImage;
        
        private string __warningImage;
        
        private string __errorImage;
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MESSAGE_")]
        public MESSAGE[] _MESSAGE_
        {
            get
            {
                return MESSAGECollection.ToArray(__MESSAGE_);
            }
            set
            {
                __MESSAGE_ = MESSAGECollection.FromArray(value);
            }
        }

		/// <summary>
        /// Autogenerated.
		/// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		public MESSAGECollection MESSAGE_
		{
			get
			{
				if (null == __MESSAGE_)
				{
					__MESSAGE_ = new MESSAGECollection();
				}
				return __MESSAGE_;
			}
			set
			{
				__MESSAGE_ = value;
			}
		}
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string infoImage
        {
            get
            {
                return __infoImage;
            }
            set
            {
                __infoImage = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string warningImage
        {
            get
            {
                return __warningImage;
            }
            set
            {
                __warningImage = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string errorImage
        {
            get
            {
                return __errorImage;
            }
            set
            {
                __errorImage = value;
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public override string Xml
        {
            get
            {
                return Serializer.ToXml(this, GetType());
            }
        }
        
        /// <summary>
        /// Autogenerated.
        /// </summary>
        public static MESSAGES FromXml(string Xml)
        {
           return (MESSAGES)Serializer.FromXml(Xml, typeof(MESSAGES));
        }
    }
}
