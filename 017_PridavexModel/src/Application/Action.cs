using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Pridavex.Model.Application
{
	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("Action_", Namespace="", IsNullable=false)]
	public class Action
	{
		private ActionCollection __Actions_;

		private PRE_ACTION __PRE_ACTION_;

		private ActionPropertyCollection __ActionProperties_;

		private string __id;

		private string __name;

		private string __prompt;

		private string __description;

		private string __image;

		private KS_ACTION_TYPE __type;

		private KS_POST_ACTION_TYPE __postType;

		private bool __postTypeSpecified;

		private ActionSelectionRequirement __selectionRequirement;

		private bool __selectionRequirementSpecified;

		private bool __rightClickFlag;

		private bool __rightClickFlagSpecified;

		private bool __displayToolbarText;

		private bool __displayToolbarTextSpecified;

		private bool __enabled;

		private int __windowTop;

		private bool __windowTopSpecified;

		private int __windowLeft;

		private bool __windowLeftSpecified;

		private int __windowWidth;

		private bool __windowWidthSpecified;

		private int __windowHeight;

		private bool __windowHeightSpecified;

		private string __pageName;

		private KS_PAGE_LOCATIONS __pageLocation;

		private bool __pageLocationSpecified;

		private string __conduit;

		private string __className;

		private string __plugin;

		private KS_ACTION_HOST __actionHost;

		private bool __actionHostSpecified;

		private bool __requiresOwnership;

		private bool __requiresOwnershipSpecified;

		private string __title;

		[XmlArrayItem("Action_", IsNullable=false)]
		[XmlArray("Actions_")]
		public Action[] _Actions_
		{
			get
			{
				return ActionCollection.ToArray(__Actions_);
			}
			set
			{
				__Actions_ = ActionCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ActionCollection Actions_
		{
			get
			{
				if ( __Actions_ == null )
				{
					__Actions_ = new ActionCollection();
				}

				return __Actions_;
			}
			set
			{
				__Actions_ = value;
			}
		}

		[XmlElement("PRE_ACTION_")]
		public PRE_ACTION _PRE_ACTION_
		{
			get
			{
				return __PRE_ACTION_;
			}
			set
			{
				__PRE_ACTION_ = value;
			}
		}

		[XmlIgnore()]
		public PRE_ACTION PRE_ACTION_
		{
			get
			{
				if ( __PRE_ACTION_ == null )
				{
					__PRE_ACTION_ = new PRE_ACTION();
				}

				return __PRE_ACTION_;
			}
			set
			{
				__PRE_ACTION_ = value;
			}
		}

		[XmlArray("ActionProperties_")]
		[XmlArrayItem("ActionProperty_", IsNullable=false)]
		public ActionProperty[] _ActionProperties_
		{
			get
			{
				return ActionPropertyCollection.ToArray(__ActionProperties_);
			}
			set
			{
				__ActionProperties_ = ActionPropertyCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ActionPropertyCollection ActionProperties_
		{
			get
			{
				if ( __ActionProperties_ == null )
				{
					__ActionProperties_ = new ActionPropertyCollection();
				}

				return __ActionProperties_;
			}
			set
			{
				__ActionProperties_ = value;
			}
		}

		[XmlAttribute()]
		public string id
		{
			get
			{
				return __id;
			}
			set
			{
				__id = value;
			}
		}

		[XmlAttribute()]
		public string name
		{
			get
			{
				return __name;
			}
			set
			{
				__name = value;
			}
		}

		[XmlAttribute()]
		public string prompt
		{
			get
			{
				return __prompt;
			}
			set
			{
				__prompt = value;
			}
		}

		[XmlAttribute()]
		public string description
		{
			get
			{
				return __description;
			}
			set
			{
				__description = value;
			}
		}

		[XmlAttribute()]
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

		[XmlAttribute()]
		public KS_ACTION_TYPE type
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

		[XmlAttribute()]
		public KS_POST_ACTION_TYPE postType
		{
			get
			{
				return __postType;
			}
			set
			{
				__postType = value;
				postTypeSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool postTypeSpecified
		{
			get
			{
				return __postTypeSpecified;
			}
			set
			{
				__postTypeSpecified = value;
			}
		}

		[XmlAttribute()]
		public ActionSelectionRequirement selectionRequirement
		{
			get
			{
				return __selectionRequirement;
			}
			set
			{
				__selectionRequirement = value;
				selectionRequirementSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool selectionRequirementSpecified
		{
			get
			{
				return __selectionRequirementSpecified;
			}
			set
			{
				__selectionRequirementSpecified = value;
			}
		}

		[XmlAttribute()]
		public bool rightClickFlag
		{
			get
			{
				return __rightClickFlag;
			}
			set
			{
				__rightClickFlag = value;
				rightClickFlagSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool rightClickFlagSpecified
		{
			get
			{
				return __rightClickFlagSpecified;
			}
			set
			{
				__rightClickFlagSpecified = value;
			}
		}

		[XmlAttribute()]
		public bool displayToolbarText
		{
			get
			{
				return __displayToolbarText;
			}
			set
			{
				__displayToolbarText = value;
				displayToolbarTextSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool displayToolbarTextSpecified
		{
			get
			{
				return __displayToolbarTextSpecified;
			}
			set
			{
				__displayToolbarTextSpecified = value;
			}
		}

		[XmlAttribute()]
		public bool enabled
		{
			get
			{
				return __enabled;
			}
			set
			{
				__enabled = value;
			}
		}

		[XmlAttribute()]
		public int windowTop
		{
			get
			{
				return __windowTop;
			}
			set
			{
				__windowTop = value;
				windowTopSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool windowTopSpecified
		{
			get
			{
				return __windowTopSpecified;
			}
			set
			{
				__windowTopSpecified = value;
			}
		}

		[XmlAttribute()]
		public int windowLeft
		{
			get
			{
				return __windowLeft;
			}
			set
			{
				__windowLeft = value;
				windowLeftSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool windowLeftSpecified
		{
			get
			{
				return __windowLeftSpecified;
			}
			set
			{
				__windowLeftSpecified = value;
			}
		}

		[XmlAttribute()]
		public int windowWidth
		{
			get
			{
				return __windowWidth;
			}
			set
			{
				__windowWidth = value;
				windowWidthSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool windowWidthSpecified
		{
			get
			{
				return __windowWidthSpecified;
			}
			set
			{
				__windowWidthSpecified = value;
			}
		}

		[XmlAttribute()]
		public int windowHeight
		{
			get
			{
				return __windowHeight;
			}
			set
			{
				__windowHeight = value;
				windowHeightSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool windowHeightSpecified
		{
			get
			{
				return __windowHeightSpecified;
			}
			set
			{
				__windowHeightSpecified = value;
			}
		}

		[XmlAttribute()]
		public string pageName
		{
			get
			{
				return __pageName;
			}
			set
			{
				__pageName = value;
			}
		}

		[XmlAttribute()]
		public KS_PAGE_LOCATIONS pageLocation
		{
			get
			{
				return __pageLocation;
			}
			set
			{
				__pageLocation = value;
				pageLocationSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool pageLocationSpecified
		{
			get
			{
				return __pageLocationSpecified;
			}
			set
			{
				__pageLocationSpecified = value;
			}
		}

		[XmlAttribute()]
		public string conduit
		{
			get
			{
				return __conduit;
			}
			set
			{
				__conduit = value;
			}
		}

		[XmlAttribute()]
		public string className
		{
			get
			{
				return __className;
			}
			set
			{
				__className = value;
			}
		}

		[XmlAttribute()]
		public string plugin
		{
			get
			{
				return __plugin;
			}
			set
			{
				__plugin = value;
			}
		}

		[XmlAttribute()]
		public KS_ACTION_HOST actionHost
		{
			get
			{
				return __actionHost;
			}
			set
			{
				__actionHost = value;
				actionHostSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool actionHostSpecified
		{
			get
			{
				return __actionHostSpecified;
			}
			set
			{
				__actionHostSpecified = value;
			}
		}

		[XmlAttribute()]
		public bool requiresOwnership
		{
			get
			{
				return __requiresOwnership;
			}
			set
			{
				__requiresOwnership = value;
				requiresOwnershipSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool requiresOwnershipSpecified
		{
			get
			{
				return __requiresOwnershipSpecified;
			}
			set
			{
				__requiresOwnershipSpecified = value;
			}
		}

		[XmlAttribute()]
		public string title
		{
			get
			{
				return __title;
			}
			set
			{
				__title = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static Action FromXml(string Xml)
		{
			return (Action) Serializer.FromXml(Xml, typeof(Action));
		}

		#region Additional definitions for Action class

        public Action()
		{
            this.enabled = true;
        }

        private KS_ACTION_ORIGIN m_actionOrigin;
        
        public KS_ACTION_ORIGIN ActionOrigin
        {
            get
            {
                return m_actionOrigin;
            }
            set
            {
                this.m_actionOrigin = value;
                m_actionOriginSpecified = true;
            }
        }
        
        private bool m_actionOriginSpecified = false;

        public bool ActionOriginSpecified
        {
            get
            {
                return m_actionOriginSpecified;
            }
            set
            {
                this.m_actionOriginSpecified = value;
            }
        }

        private ActionPropertiesCollection m_propertyBag = new ActionPropertiesCollection();

        public ActionPropertiesCollection ActionProperties
        {
            get
            {
                return m_propertyBag;
            }
        }

		#endregion
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("Actions_", Namespace="", IsNullable=false)]
	public class Actions
	{
		private ActionCollection __Action_;

		[XmlElement("Action_")]
		public Action[] _Action_
		{
			get
			{
				return ActionCollection.ToArray(__Action_);
			}
			set
			{
				__Action_ = ActionCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ActionCollection Action_
		{
			get
			{
				if ( __Action_ == null )
				{
					__Action_ = new ActionCollection();
				}

				return __Action_;
			}
			set
			{
				__Action_ = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static Actions FromXml(string Xml)
		{
			return (Actions) Serializer.FromXml(Xml, typeof(Actions));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("PRE_ACTION_", Namespace="", IsNullable=false)]
	public class PRE_ACTION
	{
		private object __Item;

		[XmlElement("PRE_ACTION_ALERT_", typeof(PRE_ACTION_ALERT))]
		[XmlElement("PRE_ACTION_CONFIRM_", typeof(PRE_ACTION_CONFIRM))]
		[XmlElement("PRE_ACTION_INPUT_", typeof(PRE_ACTION_INPUT))]
		public object Item
		{
			get
			{
				return __Item;
			}
			set
			{
				__Item = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static PRE_ACTION FromXml(string Xml)
		{
			return (PRE_ACTION) Serializer.FromXml(Xml, typeof(PRE_ACTION));
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("PRE_ACTION_CONFIRM_", Namespace="", IsNullable=false)]
	public class PRE_ACTION_CONFIRM
	{
		private bool __affirmativeResponse;

		private bool __affirmativeResponseSpecified;

		private string __title;

		private string __text;

		private bool __postbackOnNegativeResponse;

		private bool __postbackOnNegativeResponseSpecified;

		[XmlAttribute()]
		public bool affirmativeResponse
		{
			get
			{
				return __affirmativeResponse;
			}
			set
			{
				__affirmativeResponse = value;
				affirmativeResponseSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool affirmativeResponseSpecified
		{
			get
			{
				return __affirmativeResponseSpecified;
			}
			set
			{
				__affirmativeResponseSpecified = value;
			}
		}

		[XmlAttribute()]
		public string title
		{
			get
			{
				return __title;
			}
			set
			{
				__title = value;
			}
		}

		[XmlAttribute()]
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

		[XmlAttribute()]
		public bool postbackOnNegativeResponse
		{
			get
			{
				return __postbackOnNegativeResponse;
			}
			set
			{
				__postbackOnNegativeResponse = value;
				postbackOnNegativeResponseSpecified = true;
			}
		}

		[XmlIgnore()]
		public bool postbackOnNegativeResponseSpecified
		{
			get
			{
				return __postbackOnNegativeResponseSpecified;
			}
			set
			{
				__postbackOnNegativeResponseSpecified = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static PRE_ACTION_CONFIRM FromXml(string Xml)
		{
			return (PRE_ACTION_CONFIRM) Serializer.FromXml(Xml, typeof(PRE_ACTION_CONFIRM));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("PRE_ACTION_ALERT_", Namespace="", IsNullable=false)]
	public class PRE_ACTION_ALERT
	{
		private string __title;

		private string __text;

		[XmlAttribute()]
		public string title
		{
			get
			{
				return __title;
			}
			set
			{
				__title = value;
			}
		}

		[XmlAttribute()]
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

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static PRE_ACTION_ALERT FromXml(string Xml)
		{
			return (PRE_ACTION_ALERT) Serializer.FromXml(Xml, typeof(PRE_ACTION_ALERT));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("PRE_ACTION_INPUT_", Namespace="", IsNullable=false)]
	public class PRE_ACTION_INPUT
	{
		private PRE_ACTION_INPUT_PROMPT __PRE_ACTION_INPUT_PROMPT_;

		private string __title;

		private string __text;

		[XmlElement("PRE_ACTION_INPUT_PROMPT_")]
		public PRE_ACTION_INPUT_PROMPT _PRE_ACTION_INPUT_PROMPT_
		{
			get
			{
				return __PRE_ACTION_INPUT_PROMPT_;
			}
			set
			{
				__PRE_ACTION_INPUT_PROMPT_ = value;
			}
		}

		[XmlIgnore()]
		public PRE_ACTION_INPUT_PROMPT PRE_ACTION_INPUT_PROMPT_
		{
			get
			{
				if ( __PRE_ACTION_INPUT_PROMPT_ == null )
				{
					__PRE_ACTION_INPUT_PROMPT_ = new PRE_ACTION_INPUT_PROMPT();
				}

				return __PRE_ACTION_INPUT_PROMPT_;
			}
			set
			{
				__PRE_ACTION_INPUT_PROMPT_ = value;
			}
		}

		[XmlAttribute()]
		public string title
		{
			get
			{
				return __title;
			}
			set
			{
				__title = value;
			}
		}

		[XmlAttribute()]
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

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static PRE_ACTION_INPUT FromXml(string Xml)
		{
			return (PRE_ACTION_INPUT) Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("PRE_ACTION_INPUT_PROMPT_", Namespace="", IsNullable=false)]
	public class PRE_ACTION_INPUT_PROMPT
	{
		private string __fieldName;

		private string __value;

		[XmlAttribute()]
		public string fieldName
		{
			get
			{
				return __fieldName;
			}
			set
			{
				__fieldName = value;
			}
		}

		[XmlAttribute()]
		public string value
		{
			get
			{
				return __value;
			}
			set
			{
				__value = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static PRE_ACTION_INPUT_PROMPT FromXml(string Xml)
		{
			return (PRE_ACTION_INPUT_PROMPT) Serializer.FromXml(Xml, typeof(PRE_ACTION_INPUT_PROMPT));
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("ActionProperties_", Namespace="", IsNullable=false)]
	public class ActionProperties
	{
		private ActionPropertyCollection __ActionProperty_;

		[XmlElement("ActionProperty_")]
		public ActionProperty[] _ActionProperty_
		{
			get
			{
				return ActionPropertyCollection.ToArray(__ActionProperty_);
			}
			set
			{
				__ActionProperty_ = ActionPropertyCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ActionPropertyCollection ActionProperty_
		{
			get
			{
				if ( __ActionProperty_ == null )
				{
					__ActionProperty_ = new ActionPropertyCollection();
				}

				return __ActionProperty_;
			}
			set
			{
				__ActionProperty_ = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static ActionProperties FromXml(string Xml)
		{
			return (ActionProperties) Serializer.FromXml(Xml, typeof(ActionProperties));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("ActionProperty_", Namespace="", IsNullable=false)]
	public class ActionProperty
	{
		private string __name;

		private string __value;

		[XmlAttribute()]
		public string name
		{
			get
			{
				return __name;
			}
			set
			{
				__name = value;
			}
		}

		[XmlAttribute()]
		public string value
		{
			get
			{
				return __value;
			}
			set
			{
				__value = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static ActionProperty FromXml(string Xml)
		{
			return (ActionProperty) Serializer.FromXml(Xml, typeof(ActionProperty));
		}
	}

	[Serializable()]
	public class ActionPropertyCollection : System.Collections.CollectionBase
	{
		public virtual ActionProperty this[int index]
		{
			get
			{
				return (ActionProperty) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		public static ActionProperty[] ToArray(ActionPropertyCollection ActionPropertyCollection)
		{
			if ( ActionPropertyCollection == null )
			{
				return null;
			}

			return (ActionProperty[]) ActionPropertyCollection.InnerList.ToArray(typeof(ActionProperty));
		}

		public static ActionPropertyCollection FromArray(ActionProperty[] Array)
		{
			ActionPropertyCollection ReturnValue = new ActionPropertyCollection();

			if ( Array == null )
			{
				return ReturnValue;
			}

			for ( int Counter = 0; ( Counter < Array.GetLength(0) ); Counter += 1 )
			{
				ReturnValue.Add(Array[Counter]);
			}

			return ReturnValue;
		}

		public virtual int Add(ActionProperty ActionProperty)
		{
			return this.List.Add(ActionProperty);
		}

		public virtual void AddRange(ActionPropertyCollection ActionPropertyCollection)
		{
			System.Collections.IEnumerator el = ActionPropertyCollection.GetEnumerator();

			while ( el.MoveNext() )
			{
				ActionProperty O = (ActionProperty) el.Current;
				this.List.Add(O);
			}
		}

		public virtual bool Contains(ActionProperty ActionProperty)
		{
			return this.List.Contains(ActionProperty);
		}

		public virtual void Remove(ActionProperty ActionProperty)
		{
			this.List.Remove(ActionProperty);
		}

		public virtual void Insert(int index, ActionProperty ActionProperty)
		{
			this.List.Insert(index, ActionProperty);
		}

		public virtual int IndexOf(ActionProperty ActionProperty)
		{
			return this.List.IndexOf(ActionProperty);
		}

		public virtual Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;

			public Enumerator(ActionPropertyCollection Collection)
			{
				_enumerator = ((System.Collections.CollectionBase) Collection).GetEnumerator();
			}

			public virtual ActionProperty Current
			{
				get
				{
					return (ActionProperty) _enumerator.Current;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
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

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}

		public static ActionPropertyCollection FromXml(string Xml)
		{
			return (ActionPropertyCollection) Serializer.FromXml(Xml, typeof(ActionPropertyCollection));
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("Application_", Namespace="", IsNullable=false)]
	public class Application
	{
		private ModuleCollection __Modules_;

		private string __name;

		private string __id;

		private string __description;

		private string __image;

		private string __helpId;

		private string __instructionId;

		[XmlArrayItem("Module_", IsNullable=false)]
		[XmlArray("Modules_")]
		public Module[] _Modules_
		{
			get
			{
				return ModuleCollection.ToArray(__Modules_);
			}
			set
			{
				__Modules_ = ModuleCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ModuleCollection Modules_
		{
			get
			{
				if ( __Modules_ == null )
				{
					__Modules_ = new ModuleCollection();
				}

				return __Modules_;
			}
			set
			{
				__Modules_ = value;
			}
		}

		[XmlAttribute()]
		public string name
		{
			get
			{
				return __name;
			}
			set
			{
				__name = value;
			}
		}

		[XmlAttribute()]
		public string id
		{
			get
			{
				return __id;
			}
			set
			{
				__id = value;
			}
		}

		[XmlAttribute()]
		public string description
		{
			get
			{
				return __description;
			}
			set
			{
				__description = value;
			}
		}

		[XmlAttribute()]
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

		[XmlAttribute()]
		public string helpId
		{
			get
			{
				return __helpId;
			}
			set
			{
				__helpId = value;
			}
		}

		[XmlAttribute()]
		public string instructionId
		{
			get
			{
				return __instructionId;
			}
			set
			{
				__instructionId = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static Application FromXml(string Xml)
		{
			return (Application) Serializer.FromXml(Xml, typeof(Application));
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlRoot("Applications_", Namespace="", IsNullable=false)]
	public class Applications
	{
		private ApplicationCollection __Application_;

		[XmlElement("Application_")]
		public Application[] _Application_
		{
			get
			{
				return ApplicationCollection.ToArray(__Application_);
			}
			set
			{
				__Application_ = ApplicationCollection.FromArray(value);
			}
		}

		[XmlIgnore()]
		public ApplicationCollection Application_
		{
			get
			{
				if ( __Application_ == null )
				{
					__Application_ = new ApplicationCollection();
				}

				return __Application_;
			}
			set
			{
				__Application_ = value;
			}
		}

		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, GetType());
			}
		}

		public static Applications FromXml(string Xml)
		{
			return (Applications) Serializer.FromXml(Xml, typeof(Applications));
		}

		[XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Application\Applications.xsd";
			}
			set
			{
			}
		}
	}
}
