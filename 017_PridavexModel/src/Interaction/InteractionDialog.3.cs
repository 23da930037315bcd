namespace Pridavex.Model.Interaction
{
    using System.Xml.Serialization;
    using System;
    using System.Xml.Serialization.Advanced;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;


    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("FORM_", Namespace="", IsNullable=false)]
    public class FORM : BaseControl
    {
        private MESSAGES __MESSAGES_;
        private DIVISIONCollection __DIVISIONS_;
        private ActionCollection __Actions_;
        private int __width;
        private bool __widthSpecified;
        private string __title;
        private string __subTitle;
        private KS_BORDER_TYPES __borderType;
        private bool __borderTypeSpecified;
        private bool __scrolling;
    
        public FORM()
        {
            this.scrolling = true;
        }
        [XmlElementAttribute("MESSAGES_")]
        public MESSAGES _MESSAGES_
        {
            get
            {
                return this.__MESSAGES_;
            }
            set
            {
                this.__MESSAGES_ = value;
            }
        }

        [XmlIgnoreAttribute()]
        public MESSAGES MESSAGES_
        {
            get
            {
                if ((this.__MESSAGES_ == null))
                {
                    this.__MESSAGES_ = new MESSAGES();
                }
                return this.__MESSAGES_;
            }
            set
            {
                this.__MESSAGES_ = value;
            }
        }
        
        [XmlArrayAttribute("DIVISIONS_")]
        [XmlArrayItemAttribute("DIVISION_", IsNullable=false)]
        public DIVISION[] _DIVISIONS_
        {
            get
            {
                return DIVISIONCollection.ToArray(this.__DIVISIONS_);
            }
            set
            {
                this.__DIVISIONS_ = DIVISIONCollection.FromArray(value);
            }
        }

        [XmlIgnoreAttribute()]
        public DIVISIONCollection DIVISIONS_
        {
            get
            {
                if ((this.__DIVISIONS_ == null))
                {
                    this.__DIVISIONS_ = new DIVISIONCollection();
                }
                return this.__DIVISIONS_;
            }
            set
            {
                this.__DIVISIONS_ = value;
            }
        }
        
        [XmlArrayAttribute("Actions_")]
        [XmlArrayItemAttribute("Action_", IsNullable=false)]
        public Action[] _Actions_
        {
            get
            {
                return ActionCollection.ToArray(this.__Actions_);
            }
            set
            {
                this.__Actions_ = ActionCollection.FromArray(value);
            }
        }
        
        [XmlIgnoreAttribute()]
        public ActionCollection Actions_
        {
            get
            {
                if ((this.__Actions_ == null))
                {
                    this.__Actions_ = new ActionCollection();
                }
                return this.__Actions_;
            }
            set
            {
                this.__Actions_ = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int width
        {
            get
            {
                return this.__width;
            }
            set
            {
                this.__width = value;
                this.widthSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool widthSpecified
        {
            get
            {
                return this.__widthSpecified;
            }
            set
            {
                this.__widthSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string title
        {
            get
            {
                return this.__title;
            }
            set
            {
                this.__title = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string subTitle
        {
            get
            {
                return this.__subTitle;
            }
            set
            {
                this.__subTitle = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_BORDER_TYPES borderType
        {
            get
            {
                return this.__borderType;
            }
            set
            {
                this.__borderType = value;
                this.borderTypeSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool borderTypeSpecified
        {
            get
            {
                return this.__borderTypeSpecified;
            }
            set
            {
                this.__borderTypeSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool scrolling
        {
            get
            {
                return this.__scrolling;
            }
            set
            {
                this.__scrolling = value;
            }
        }

        #region Generated Members

        public override String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static FORM FromXml(String Xml)
        {
            return (FORM)Serializer.FromXml(Xml, typeof(FORM));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridColumns_", Namespace="", IsNullable=false)]
    public class GridColumns
    {
        private GridColumnCollection __GridColumn_;

        [XmlElementAttribute("GridColumn_")]
        public GridColumn[] _GridColumn_
        {
            get
            {
                return GridColumnCollection.ToArray(this.__GridColumn_);
            }
            set
            {
                this.__GridColumn_ = GridColumnCollection.FromArray(value);
            }
        }

        [XmlIgnoreAttribute()]
        public GridColumnCollection GridColumn_
        {
            get
            {
                if ((this.__GridColumn_ == null))
                {
                    this.__GridColumn_ = new GridColumnCollection();
                }
                return this.__GridColumn_;
            }
            set
            {
                this.__GridColumn_ = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridColumns FromXml(String Xml)
        {
            return (GridColumns)Serializer.FromXml(Xml, typeof(GridColumns));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }

    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridColumn_", Namespace="", IsNullable=false)]
    public class GridColumn
    {
        private STATUS __Item;
        private string __id;
        private string __fieldName;
        private string __caption;
        private KS_CONTROL_TYPES __type;
        private KS_GLOBAL_ALIGNMENT __alignment;
        private bool __alignmentSpecified;
        private int __height;
        private bool __heightSpecified;
        private int __width;
        private bool __widthSpecified;
        private bool __wrap;
    
        public GridColumn()
        {
            this.wrap = false;
        }
        [XmlElementAttribute("STATUS_")]
        public STATUS _Item
        {
            get
            {
                return this.__Item;
            }
            set
            {
                this.__Item = value;
            }
        }

        [XmlIgnoreAttribute()]
        public STATUS Item
        {
            get
            {
                if ((this.__Item == null))
                {
                    this.__Item = new STATUS();
                }
                return this.__Item;
            }
            set
            {
                this.__Item = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.__id;
            }
            set
            {
                this.__id = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string fieldName
        {
            get
            {
                return this.__fieldName;
            }
            set
            {
                this.__fieldName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string caption
        {
            get
            {
                return this.__caption;
            }
            set
            {
                this.__caption = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_CONTROL_TYPES type
        {
            get
            {
                return this.__type;
            }
            set
            {
                this.__type = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public KS_GLOBAL_ALIGNMENT alignment
        {
            get
            {
                return this.__alignment;
            }
            set
            {
                this.__alignment = value;
                this.alignmentSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool alignmentSpecified
        {
            get
            {
                return this.__alignmentSpecified;
            }
            set
            {
                this.__alignmentSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int height
        {
            get
            {
                return this.__height;
            }
            set
            {
                this.__height = value;
                this.heightSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool heightSpecified
        {
            get
            {
                return this.__heightSpecified;
            }
            set
            {
                this.__heightSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public int width
        {
            get
            {
                return this.__width;
            }
            set
            {
                this.__width = value;
                this.widthSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool widthSpecified
        {
            get
            {
                return this.__widthSpecified;
            }
            set
            {
                this.__widthSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool wrap
        {
            get
            {
                return this.__wrap;
            }
            set
            {
                this.__wrap = value;
            }
        }

	#region Generated Members

	public virtual String Xml
	{
             get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridColumn FromXml(String Xml)
        {
            return (GridColumn)Serializer.FromXml(Xml, typeof(GridColumn));
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridRowField_", Namespace="", IsNullable=false)]
    public class GridRowField
    {
        private string __fieldName;
        private string __fieldValue;
        private string __formatName;
        private string __cultureCode;
    
        [XmlAttributeAttribute()]
        public string fieldName
        {
            get
            {
                return this.__fieldName;
            }
            set
            {
                this.__fieldName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string fieldValue
        {
            get
            {
                return this.__fieldValue;
            }
            set
            {
                this.__fieldValue = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string formatName
        {
            get
            {
                return this.__formatName;
            }
            set
            {
                this.__formatName = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string cultureCode
        {
            get
            {
                return this.__cultureCode;
            }
            set
            {
                this.__cultureCode = value;
            }
        }

	#region Generated Members

	public virtual String Xml
	{
             get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridRowField FromXml(String Xml)
        {
            return (GridRowField)Serializer.FromXml(Xml, typeof(GridRowField));
        }

        #endregion

    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridRowFields_", Namespace="", IsNullable=false)]
    public class GridRowFields
    {
        private GridRowFieldCollection __GridRowField_;
    
        [XmlElementAttribute("GridRowField_")]
        public GridRowField[] _GridRowField_
        {
            get
            {
                return GridRowFieldCollection.ToArray(this.__GridRowField_);
            }
            set
            {
                this.__GridRowField_ = GridRowFieldCollection.FromArray(value);
            }
        }
        
        [XmlIgnoreAttribute()]
        public GridRowFieldCollection GridRowField_
        {
            get
            {
                if ((this.__GridRowField_ == null))
                {
                    this.__GridRowField_ = new GridRowFieldCollection();
                }
                return this.__GridRowField_;
            }
            set
            {
                this.__GridRowField_ = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridRowFields FromXml(String Xml)
        {
            return (GridRowFields)Serializer.FromXml(Xml, typeof(GridRowFields));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridRow_", Namespace="", IsNullable=false)]
    public class GridRow
    {
        private GridRowFieldCollection __GridRowFields_;
        private string __gridRowRef;
        private bool __isSelected;
    
        [XmlArrayAttribute("GridRowFields_")]
        [XmlArrayItemAttribute("GridRowField_", IsNullable=false)]
        public GridRowField[] _GridRowFields_
        {
            get
            {
                return GridRowFieldCollection.ToArray(this.__GridRowFields_);
            }
            set
            {
                this.__GridRowFields_ = GridRowFieldCollection.FromArray(value);
            }
        }
        
        [XmlIgnoreAttribute()]
        public GridRowFieldCollection GridRowFields_
        {
            get
            {
                if ((this.__GridRowFields_ == null))
                {
                    this.__GridRowFields_ = new GridRowFieldCollection();
                }
                return this.__GridRowFields_;
            }
            set
            {
                this.__GridRowFields_ = value;
            }
        }

        [XmlAttributeAttribute()]
        public string gridRowRef
        {
            get
            {
                return this.__gridRowRef;
            }
            set
            {
                this.__gridRowRef = value;
            }
        }

        [XmlAttributeAttribute()]
        public bool isSelected
        {
            get
            {
                return this.__isSelected;
            }
            set
            {
                this.__isSelected = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridRow FromXml(String Xml)
        {
            return (GridRow)Serializer.FromXml(Xml, typeof(GridRow));
        }

        #endregion
    }

    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("GridRows_", Namespace="", IsNullable=false)]
    public class GridRows
    {
        private GridRowCollection __GridRow_;
    
        [XmlElementAttribute("GridRow_")]
        public GridRow[] _GridRow_
        {
            get
            {
                return GridRowCollection.ToArray(this.__GridRow_);
            }
            set
            {
                this.__GridRow_ = GridRowCollection.FromArray(value);
            }
        }
        
        [XmlIgnoreAttribute()]
        public GridRowCollection GridRow_
        {
            get
            {
                if ((this.__GridRow_ == null))
                {
                    this.__GridRow_ = new GridRowCollection();
                }
                return this.__GridRow_;
            }
            set
            {
                this.__GridRow_ = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static GridRows FromXml(String Xml)
        {
            return (GridRows)Serializer.FromXml(Xml, typeof(GridRows));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("HTML_", Namespace="", IsNullable=false)]
    public class HTML : SingleValueBaseControl
    {
        #region Generated Members

        public override String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static HTML FromXml(String Xml)
        {
            return (HTML)Serializer.FromXml(Xml, typeof(HTML));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("HYPERLINK_", Namespace="", IsNullable=false)]
    public class HYPERLINK : SingleValueBaseControl
    {
        #region Generated Members

        public override String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static HYPERLINK FromXml(String Xml)
        {
            return (HYPERLINK)Serializer.FromXml(Xml, typeof(HYPERLINK));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("IMAGE_", Namespace="", IsNullable=false)]
    public class IMAGE : SingleValueBaseControl
    {
        #region Generated Members

        public override String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static IMAGE FromXml(String Xml)
        {
            return (IMAGE)Serializer.FromXml(Xml, typeof(IMAGE));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("INTEGER_", Namespace="", IsNullable=false)]
    public class INTEGER : SingleValueBaseControl
    {
        #region Generated Members

        public override String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static INTEGER FromXml(String Xml)
        {
            return (INTEGER)Serializer.FromXml(Xml, typeof(INTEGER));
        }
    
        [XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation
        {
            get
            {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            }
            set
            {
            }
        }

        #endregion
    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("RootControl_", Namespace="", IsNullable=false)]
    public class RootControl
    {
        private BaseControl __Item;

        [XmlElementAttribute("FLOWCHART_", typeof(FLOWCHART))]
        [XmlElementAttribute("TAB_STRIP_", typeof(TAB_STRIP))]
        public BaseControl _Item
        {
            get
            {
                return this.__Item;
            }
            set
            {
                this.__Item = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public BaseControl Item
        {
            get
            {
                if ((this.__Item == null))
                {
                    this.__Item = new BaseControl();
                }
                return this.__Item;
            }
            set
            {
                this.__Item = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static RootControl FromXml(String Xml)
        {
            return (RootControl)Serializer.FromXml(Xml, typeof(RootControl));
        }

        #endregion

    }
    
    [GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute("InteractiveInterface_", Namespace="", IsNullable=false)]
    public class InteractiveInterface
    {
        private RootControl __RootControl_;
        private string __effectiveDate;
        private bool __verboseUpdates;
        private bool __verboseUpdatesSpecified;
        private bool __includeModel;
        private bool __includeModelSpecified;
    
        [XmlElementAttribute("RootControl_")]
        public RootControl _RootControl_
        {
            get
            {
                return this.__RootControl_;
            }
            set
            {
                this.__RootControl_ = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public RootControl RootControl_
        {
            get
            {
                if ((this.__RootControl_ == null))
                {
                    this.__RootControl_ = new RootControl();
                }
                return this.__RootControl_;
            }
            set
            {
                this.__RootControl_ = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string effectiveDate
        {
            get
            {
                return this.__effectiveDate;
            }
            set
            {
                this.__effectiveDate = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool verboseUpdates
        {
            get
            {
                return this.__verboseUpdates;
            }
            set
            {
                this.__verboseUpdates = value;
                this.verboseUpdatesSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool verboseUpdatesSpecified
        {
            get
            {
                return this.__verboseUpdatesSpecified;
            }
            set
            {
                this.__verboseUpdatesSpecified = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public bool includeModel
        {
            get
            {
                return this.__includeModel;
            }
            set
            {
                this.__includeModel = value;
                this.includeModelSpecified = true;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool includeModelSpecified
        {
            get
            {
                return this.__includeModelSpecified;
            }
            set
            {
                this.__includeModelSpecified = value;
            }
        }

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, GetType()); }
        }

        public static InteractiveInterface FromXml(String Xml)
        {
            return (InteractiveInterface)Serializer.FromXml(Xml, typeof(InteractiveInterface));
        }

        #endregion

    }
    
    [SerializableAttribute()]
    public class GridColumnCollection : System.Collections.CollectionBase
    {
        public virtual GridColumn this[int index]
        {
            get { return (GridColumn)List[index]; }
            set { List[index]= value; }
        }

        public static GridColumn[] ToArray(GridColumnCollection GridColumnCollection)
        {
            if (GridColumnCollection == null) { return null; }
            return (GridColumn[])GridColumnCollection.InnerList.ToArray(typeof(GridColumn));
        }

        public static GridColumnCollection FromArray(GridColumn[] Array)
        {
            GridColumnCollection CollectionObject = new GridColumnCollection();
            if (Array == null) { return CollectionObject; }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
            {
                CollectionObject.Add(Array[i]);
            }
            return CollectionObject;
        }

        public virtual int Add(GridColumn GridColumn)
        {
            return List.Add(GridColumn);
        }

        public virtual void AddRange(GridColumnCollection GridColumnCollection)
        {
            foreach (GridColumn item in GridColumnCollection)
            {
                List.Add(item);
            }
        }

        public virtual bool Contains(GridColumn GridColumn)
        {
            return List.Contains(GridColumn);
        }

        public virtual void Remove(GridColumn GridColumn)
        {
            List.Remove(GridColumn);
        }

        public virtual void Insert(int index, GridColumn GridColumn)
        {
            List.Insert(index, GridColumn);
        }

        public virtual int IndexOf(GridColumn GridColumn)
        {
            return List.IndexOf(GridColumn);
        }

        public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public class Enumerator : System.Collections.IEnumerator
        {
            
            System.Collections.IEnumerator _enumerator;
            
            public Enumerator(GridColumnCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual GridColumn Current
            {
                get
                {
                    return ((GridColumn)(_enumerator.Current));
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

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, this.GetType()); }
        }

        public static GridColumnCollection FromXml(String Xml)
        {
            return (GridColumnCollection)Serializer.FromXml(Xml, typeof(GridColumnCollection));
        }

        #endregion
    }
    
    [SerializableAttribute()]
    public class GridRowCollection : System.Collections.CollectionBase
    {
        public virtual GridRow this[int index]
        {
            get { return (GridRow)List[index]; }
            set { List[index]= value; }
        }

        public static GridRow[] ToArray(GridRowCollection GridRowCollection)
        {
            if (GridRowCollection == null) { return null; }
            return (GridRow[])GridRowCollection.InnerList.ToArray(typeof(GridRow));
        }

        public static GridRowCollection FromArray(GridRow[] Array)
        {
            GridRowCollection CollectionObject = new GridRowCollection();
            if (Array == null) { return CollectionObject; }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
            {
                CollectionObject.Add(Array[i]);
            }
            return CollectionObject;
        }

        public virtual int Add(GridRow GridRow)
        {
            return List.Add(GridRow);
        }

        public virtual void AddRange(GridRowCollection GridRowCollection)
        {
            foreach (GridRow item in GridRowCollection)
            {
                List.Add(item);
            }
        }

        public virtual bool Contains(GridRow GridRow)
        {
            return List.Contains(GridRow);
        }

        public virtual void Remove(GridRow GridRow)
        {
            List.Remove(GridRow);
        }

        public virtual void Insert(int index, GridRow GridRow)
        {
            List.Insert(index, GridRow);
        }

        public virtual int IndexOf(GridRow GridRow)
        {
            return List.IndexOf(GridRow);
        }

        public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public class Enumerator : System.Collections.IEnumerator
        {
            
            System.Collections.IEnumerator _enumerator;
            
            public Enumerator(GridRowCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual GridRow Current
            {
                get
                {
                    return ((GridRow)(_enumerator.Current));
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

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, this.GetType()); }
        }

        public static GridRowCollection FromXml(String Xml)
        {
            return (GridRowCollection)Serializer.FromXml(Xml, typeof(GridRowCollection));
        }

        #endregion
    }
    
    [SerializableAttribute()]
    public class GridRowFieldCollection : System.Collections.CollectionBase
    {
        public virtual GridRowField this[int index]
        {
            get { return (GridRowField)List[index]; }
            set { List[index]= value; }
        }

        public static GridRowField[] ToArray(GridRowFieldCollection GridRowFieldCollection)
        {
            if (GridRowFieldCollection == null) { return null; }
            return (GridRowField[])GridRowFieldCollection.InnerList.ToArray(typeof(GridRowField));
        }

        public static GridRowFieldCollection FromArray(GridRowField[] Array)
        {
            GridRowFieldCollection CollectionObject = new GridRowFieldCollection();
            if (Array == null) { return CollectionObject; }
            for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
            {
                CollectionObject.Add(Array[i]);
            }
            return CollectionObject;
        }

        public virtual int Add(GridRowField GridRowField)
        {
            return List.Add(GridRowField);
        }

        public virtual void AddRange(GridRowFieldCollection GridRowFieldCollection)
        {
            foreach (GridRowField item in GridRowFieldCollection)
            {
                List.Add(item);
            }
        }

        public virtual bool Contains(GridRowField GridRowField)
        {
            return List.Contains(GridRowField);
        }

        public virtual void Remove(GridRowField GridRowField)
        {
            List.Remove(GridRowField);
        }

        public virtual void Insert(int index, GridRowField GridRowField)
        {
            List.Insert(index, GridRowField);
        }

        public virtual int IndexOf(GridRowField GridRowField)
        {
            return List.IndexOf(GridRowField);
        }

        public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public class Enumerator : System.Collections.IEnumerator
        {
            
            System.Collections.IEnumerator _enumerator;
            
            public Enumerator(GridRowFieldCollection Collection)
            {
                _enumerator = ((System.Collections.CollectionBase)(Collection)).GetEnumerator();
            }

            public virtual GridRowField Current
            {
                get
                {
                    return ((GridRowField)(_enumerator.Current));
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

        #region Generated Members

        public virtual String Xml
        {
            get { return Serializer.ToXml(this, this.GetType()); }
        }

        public static GridRowFieldCollection FromXml(String Xml)
        {
            return (GridRowFieldCollection)Serializer.FromXml(Xml, typeof(GridRowFieldCollection));
        }

        #endregion
    }
}
