/*
 * Defines a mail filter as a name, an enabled flag and a type string, plus a list of actions, a
 * list of conditions and a rule for combining the conditions, and moves arrays of filters to and
 * from XML. SaveXML appends one Filters element under the caller's element, writes one
 * Filters_item per filter with its Action and Condition children, and returns the text of the
 * whole owning document. LoadXML is handed that Filters element and rebuilds each filter. It maps
 * stored enum names back to values by exact string comparison, so text it does not recognise
 * becomes Unknown instead of raising an error. Actions and conditions can only be appended; the
 * class offers no way to remove or reorder them.
 */
using System;
using System.Xml;
using System.Collections;
using SettingsPackageLib;

namespace MailLib
{
	#region Message Filter Class

	//<summary>
	//This class is the filter class
	//</summary>
	public class MsgFilter
	{
		#region Instance Fields

		private string m_filterName;
		/// <summary>
		/// Kept as free text: SaveXML writes it and LoadXML reads it back verbatim, with no
		/// conversion to bool.
		/// </summary>
		private string m_filterEnabled;
		/// <summary>
		/// Also free text, written to and read from the Type child of Filters_item without any
		/// checking.
		/// </summary>
		private string m_filterType;
		/// <summary>
		/// Holds MsgFilterAction objects in the order AddFilterAction received them; SaveXML writes
		/// them in that order.
		/// </summary>
		private ArrayList m_filterActions;
		/// <summary>
		/// Says how the conditions combine; it starts as Unknown, and LoadXML leaves it there when
		/// the ConditionType element is absent.
		/// </summary>
		private MsgFilter.ConditionType m_filterConditionType;
		/// <summary>
		/// Holds MsgFilterCondition objects in insertion order, appended by AddFilterCondition and
		/// copied out by FilterConditions.
		/// </summary>
		private ArrayList m_filterConditions;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Starts with empty strings, empty lists and Unknown, the same values LoadXML leaves in
		/// place for any element it does not find.
		/// </summary>
		public MsgFilter()
		{				
			m_filterName = string.Empty;
			m_filterEnabled = string.Empty;
			m_filterType = string.Empty;
			m_filterActions = new ArrayList();
			m_filterConditions = new ArrayList();
			m_filterConditionType = MsgFilter.ConditionType.Unknown;
		}

		#endregion

		#region Enumerations

		/// <summary>
		/// Unknown is 0, Or is 1 and And is 2. AND, OR and None are aliases with the same values,
		/// so either spelling in code gives the same stored value.
		/// </summary>
		public enum ConditionType
		{		
			Unknown = 0,
			Or,
			And,
			AND = And,
			OR = Or,
			None = Unknown
		}

		#endregion

		#region Accessor Methods

		public string FilterName
		{
			set { m_filterName = value;	}
			get	{ return m_filterName;	}
		}

		public string FilterEnabled
		{
			set	{ m_filterEnabled = value; }
			get	{ return m_filterEnabled; }
		}

		public string FilterType
		{
			set	{ m_filterType = value; }
			get	{ return m_filterType; }
		}

		/// <summary>
		/// ToArray with the element type builds a new typed array on every read, so changing that
		/// array does not change the filter.
		/// </summary>
		public MsgFilterAction[] FilterActions
		{
			get	{ return (MsgFilterAction[])m_filterActions.ToArray(typeof(MsgFilterAction)); }
		}

		/// <summary>
		/// Appends with no check for null or duplicates; the action keeps its position for SaveXML.
		/// </summary>
		public void AddFilterAction( MsgFilterAction action )
		{
			m_filterActions.Add( action );
		}
		
		public ConditionType FilterConditionType
		{
			set { m_filterConditionType = value; }
			get { return m_filterConditionType; }
		}

		/// <summary>
		/// Like FilterActions, this returns a fresh copy on every read; AddFilterCondition is the
		/// only way to add a condition.
		/// </summary>
		public MsgFilterCondition[] FilterConditions
		{
			get	{ return (MsgFilterCondition[])m_filterConditions.ToArray(typeof(MsgFilterCondition)); }
		}

		public void AddFilterCondition( MsgFilterCondition condition )
		{
			m_filterConditions.Add( condition );
		}

		#endregion

		#region XML Save Method

		/// <summary>
		/// This Method saves the Filters to an XMLElement
		/// </summary>
		public static string SaveXML(MsgFilter[] filters, XmlElement parentElement)
		{
			#region Declarations

			//Prepare the document for data insertion
			XmlDocument xmlDoc = parentElement.OwnerDocument;				

			//Values
			XmlElement filtersItem, filterName, filterEnabled, filterType, filterConditionType;	
			// All filters go under one new Filters element. LoadXML must be handed this element,
			// because it looks only for Filters_item children of the element it receives.
			XmlElement filters_items = xmlDoc.CreateElement("Filters");			
			// The Type attribute records the name of the KeyTree type; LoadXML does not read it.
			filters_items.SetAttribute("Type", typeof(KeyTree).Name);
			parentElement.AppendChild(filters_items);

			#endregion
	
			// An empty filters array still leaves an empty Filters element under parentElement.
			foreach (MsgFilter t in filters)
			{
				#region General Properties

				filtersItem = xmlDoc.CreateElement("Filters_item");
				// The name is stored twice, as this attribute and as the Name child element;
				// LoadXML reads only the child.
				filtersItem.SetAttribute("Name", t.FilterName );				
				filters_items.AppendChild(filtersItem);

				filterName = xmlDoc.CreateElement("Name");			
				filterName.InnerText = t.FilterName;
				filtersItem.AppendChild(filterName);

				filterEnabled = xmlDoc.CreateElement("Enabled");
				filterEnabled.InnerText = t.FilterEnabled;
				filtersItem.AppendChild(filterEnabled);

				filterType = xmlDoc.CreateElement("Type");
				filterType.InnerText = t.FilterType;
				filtersItem.AppendChild(filterType);

				#endregion

				#region Condition And Actions

				//Actions
				if (t.FilterActions != null)
				{
					// Each action becomes an Action element that holds the enum name of its type
					// and its value text.
					foreach(MsgFilterAction action in t.FilterActions)
					{
						XmlElement filterAction, filterActionType, filterActionValue;
						
						filterAction = xmlDoc.CreateElement("Action");
						filtersItem.AppendChild( filterAction );

						filterActionType = xmlDoc.CreateElement("Type");	
						// ToString gives an enum member name, and LoadXML compares stored text
						// against ToString of each member, so both sides produce the same text for
						// the same value.
						filterActionType.InnerText = action.Type.ToString();
						filterAction.AppendChild( filterActionType );

						filterActionValue = xmlDoc.CreateElement("Value");
						filterActionValue.InnerText = action.Value;
						filterAction.AppendChild( filterActionValue );
					}
				}

				//ConditionType
				filterConditionType = xmlDoc.CreateElement("ConditionType");
				// Written after the actions and before the conditions. LoadXML finds children by
				// name, so this order does not matter when reading them back.
				filterConditionType.InnerText = t.FilterConditionType.ToString();
				filtersItem.AppendChild(filterConditionType);

				//Conditions
				if (t.FilterConditions != null)
				{
					// Each condition becomes a Condition element with Item, optional
					// CustomHeaderItem, Conditional and Object children.
					foreach(MsgFilterCondition condition in t.FilterConditions )
					{				
						XmlElement filterCondition, filterConditionItem, filterConditionConditional, filterConditionObject, filterCustomHeaderItem;
						
						filterCondition = xmlDoc.CreateElement("Condition");
						filtersItem.AppendChild( filterCondition );

						filterConditionItem = xmlDoc.CreateElement("Item");
						filterConditionItem.InnerText = condition.Item.ToString();
						filterCondition.AppendChild( filterConditionItem );

						// CustomHeaderItem is written only when it is non-empty. LoadXML reads a
						// missing element as an empty string, so both cases come back with the
						// same value.
						if (condition.CustomHeaderItem.Length > 0)
						{
							filterCustomHeaderItem = xmlDoc.CreateElement("CustomHeaderItem");
							filterCustomHeaderItem.InnerText = condition.CustomHeaderItem;
							filterCondition.AppendChild( filterCustomHeaderItem );
						}

						filterConditionConditional = xmlDoc.CreateElement("Conditional");
						filterConditionConditional.InnerText = condition.Condition.ToString();
						filterCondition.AppendChild( filterConditionConditional );

						filterConditionObject = xmlDoc.CreateElement("Object");
						// Object is written even when it is empty, so LoadXML gets an empty
						// element rather than a missing one.
						filterConditionObject.InnerText = condition.Object;
						filterCondition.AppendChild( filterConditionObject );
					}
				}

				#endregion
			}

			// Returns the XML of the entire owner document, including content outside
			// parentElement, not just the new Filters subtree.
			return xmlDoc.InnerXml;
		}

		#endregion

		#region XML Load Method

		/// <summary>
		/// Rebuilds filters from the element SaveXML created: each Filters_item child becomes one
		/// filter, in document order. Missing text elements become empty strings and unmatched enum
		/// names become Unknown. Example: an Action with Type MarkRead and Value x gives a MarkRead
		/// action whose value is x, but Type markread gives an Unknown action.
		/// </summary>
		public static MsgFilter[] LoadXML(XmlElement filterString)
		{	
			#region Declarations

			ArrayList filterQueue = new ArrayList();

			#endregion
			
			// An element with no Filters_item children produces an empty array, not null.
			foreach (XmlNode item in filterString.SelectNodes("Filters_item"))
			{	
				#region General Declarations and Setup
				
				MsgFilter filter = new MsgFilter();
				MsgFilterAction action;
				MsgFilterCondition condition;
				
				// SelectSingleNode returns null when the child is missing, so each read checks for
				// null first and falls back to an empty string.
				filter.FilterName = item.SelectSingleNode("Name") == null ? string.Empty : item.SelectSingleNode("Name").InnerText;
				filter.FilterEnabled = item.SelectSingleNode("Enabled") == null ? string.Empty : item.SelectSingleNode("Enabled").InnerText;
				filter.FilterType = item.SelectSingleNode("Type") == null ? string.Empty : item.SelectSingleNode("Type").InnerText;
	
                XmlNodeList actions = item.SelectNodes("Action");
				MsgFilterAction.ActionType outActionType;

				#endregion

				#region Add Actions and Conditions
				if (actions != null)
				{
					// Actions are added in document order, matching the order SaveXML wrote them.
					foreach(XmlNode actionNode in item.SelectNodes("Action"))
					{
						
						#region Actions

						// Reset for each node, so an Action with no Type element becomes an
						// Unknown action instead of keeping the previous node's type.
						outActionType = MsgFilterAction.ActionType.Unknown;

						if (actionNode.SelectSingleNode("Type") != null)
						{
							#region Trigger Action Type
							// Matching is exact and case-sensitive on the enum name. Text that
							// matches no branch is read back as Unknown.
							if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.MoveToFolder.ToString())
							{
								outActionType = MsgFilterAction.ActionType.MoveToFolder;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.CopyToFolder.ToString())
							{
								outActionType = MsgFilterAction.ActionType.CopyToFolder;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.ChangePriority.ToString())
							{
								outActionType = MsgFilterAction.ActionType.ChangePriority;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.Label.ToString())
							{
								outActionType = MsgFilterAction.ActionType.Label;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.MarkAsJunk.ToString())
							{
								outActionType = MsgFilterAction.ActionType.MarkAsJunk;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.MarkRead.ToString())
							{
								outActionType = MsgFilterAction.ActionType.MarkRead;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.MarkFlagged.ToString())
							{
								outActionType = MsgFilterAction.ActionType.MarkFlagged;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.Delete.ToString())
							{
								outActionType = MsgFilterAction.ActionType.Delete;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.DeleteFromPop3.ToString())
							{
								outActionType = MsgFilterAction.ActionType.DeleteFromPop3;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.FetchBodyFromPop3.ToString())
							{
								outActionType = MsgFilterAction.ActionType.FetchBodyFromPop3;
							}
							else if (actionNode.SelectSingleNode("Type").InnerText == MsgFilterAction.ActionType.Forward.ToString())
							{
								outActionType = MsgFilterAction.ActionType.Forward;
							}
							else
							{
								outActionType = MsgFilterAction.ActionType.Unknown;
							}	
							#endregion
						}

						// The action is created with its type before Value is set, because the
						// Value setter rewrites text according to Type. For example, a MarkAsJunk
						// action stored with Value 0 comes back with the value false.
						action = new MsgFilterAction( outActionType );
						action.Value = actionNode.SelectSingleNode( "Value" ) == null ?
							string.Empty : actionNode.SelectSingleNode( "Value" ).InnerText;
						
						filter.AddFilterAction(action);
						#endregion
					}
				}

				// Only the exact text And or Or selects a rule. Any other text gives Unknown, and
				// a missing element leaves the constructor's Unknown in place.
				if (item.SelectSingleNode("ConditionType") != null)
				{
					if (item.SelectSingleNode("ConditionType").InnerText == MsgFilter.ConditionType.And.ToString())
					{
						filter.FilterConditionType = MsgFilter.ConditionType.And;
					}
					else if (item.SelectSingleNode("ConditionType").InnerText == MsgFilter.ConditionType.Or.ToString())
					{
						filter.FilterConditionType = MsgFilter.ConditionType.Or;
					}
					else
					{
						filter.FilterConditionType = MsgFilter.ConditionType.Unknown;
					}
				}

                XmlNodeList conditions = item.SelectNodes("Condition");
				MsgFilterCondition.ConditionalType outType;
				
				if (conditions != null)
				{
					foreach(XmlNode conditionize in item.SelectNodes("Condition"))
					{

						#region Conditions
						
						// Reset for each node, so a Condition with no Conditional element is
						// created as Unknown.
						outType = MsgFilterCondition.ConditionalType.Unknown;

						if (conditionize.SelectSingleNode("Conditional") != null)
						{
							#region Trigger Conditional Type
							// Exact, case-sensitive comparison, as for actions: the text Contains
							// gives Contains, while contains gives Unknown.
							if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.DoesNotContain.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.DoesNotContain;								
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.Contains.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.Contains;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.Is.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.Is;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsNot.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsNot;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.BeginsWith.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.BeginsWith;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.EndsWith.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.EndsWith;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsInAddressbook.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsInAddressbook;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsNotInAddressbook.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsNotInAddressbook;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsBefore.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsBefore;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsAfter.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsAfter;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsHigherThan.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsHigherThan;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsLowerThan.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsLowerThan;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsGreaterThan.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsGreaterThan;
							}
							else if (conditionize.SelectSingleNode("Conditional").InnerText == MsgFilterCondition.ConditionalType.IsLessThan.ToString())
							{
								outType = MsgFilterCondition.ConditionalType.IsLessThan;
							}
							else
							{
								outType = MsgFilterCondition.ConditionalType.Unknown;
							}
							#endregion
						}
						
						// Only the conditional is passed to the constructor; the constructor sets
						// Item to Unknown and the strings to empty before they are filled in
						// below.
						condition = new MsgFilterCondition( outType );

						// Stays null when there is no Item element. Null equals none of the names,
						// so the chain below ends at Unknown.
						string itemTypeName = null;
						XmlNode n = conditionize.SelectSingleNode("Item");
						if (n != null)
						{
							itemTypeName = n.InnerText;
						}

						if (itemTypeName == MsgFilterCondition.ItemType.Cc.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Cc;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Custom.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Custom;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Date.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Date;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Priority.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Priority;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Sender.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Sender;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Status.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Status;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.Subject.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.Subject;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.To.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.To;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.ToOrCc.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.ToOrCc;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.AgeInDays.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.AgeInDays;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.HasAttachment.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.HasAttachment;
						}
						else if (itemTypeName == MsgFilterCondition.ItemType.IsJunk.ToString())
						{
							condition.Item = MsgFilterCondition.ItemType.IsJunk;
						}
						else
						{
							condition.Item = MsgFilterCondition.ItemType.Unknown;
						}

						// An absent CustomHeaderItem becomes an empty string, which SaveXML then
						// leaves out again.
						condition.CustomHeaderItem = conditionize.SelectSingleNode( "CustomHeaderItem" ) == null
							? string.Empty : conditionize.SelectSingleNode( "CustomHeaderItem" ).InnerText;
						condition.Object = conditionize.SelectSingleNode( "Object" ) == null ?
							string.Empty : conditionize.SelectSingleNode( "Object" ).InnerText;
						filter.AddFilterCondition(condition);	
						#endregion
					}
				}

				#endregion

				// Every Filters_item produces a filter, even one whose children were all missing
				// or unrecognised.
				filterQueue.Add(filter);
			}

            return (MsgFilter[])filterQueue.ToArray(typeof(MsgFilter));
		}
		#endregion

	}

	#endregion

	#region Message Filter Action Class

	/// <summary>
	/// Pairs an action type with a text value. The value is not interpreted here, except that the
	/// Value setter normalises it for MarkAsJunk.
	/// </summary>
	public class MsgFilterAction
	{

		#region Instance Fields

		/// <summary>
		/// These fields are public alongside the properties. Writing m_value directly skips the
		/// MarkAsJunk normalisation in the Value setter.
		/// </summary>
		public ActionType m_type;

		public string m_value;

		#endregion

		#region Constructors

		/// <summary>
		/// The value starts empty without going through the Value setter, so a new MarkAsJunk
		/// action has an empty value until Value is assigned.
		/// </summary>
		public MsgFilterAction( ActionType type )
		{				
			m_type = type;
			m_value = string.Empty;
		}

		#endregion

		#region Enumerations

		/// <summary>
		/// Unknown is 0 and Forward is 11. The names after Forward are aliases that share values
		/// with earlier members.
		/// </summary>
		public enum ActionType
		{		
			Unknown = 0,
			MoveToFolder,
			CopyToFolder,
			ChangePriority,
			Label,
			MarkAsJunk,
			MarkRead,
			MarkFlagged,
			Delete,
			DeleteFromPop3,
			FetchBodyFromPop3,
			Forward,
			None = Unknown,
			ToFolder = MoveToFolder,
			SetPriority = ChangePriority,
			SetLabel = Label,
			SetJunkScore = MarkAsJunk,
			SetReadState = MarkRead,
			SetFlagged = MarkFlagged,
			DeleteFromServer = DeleteFromPop3,
			FetchBodyFromServer = FetchBodyFromPop3
		}

		#endregion

		#region Accesor Methods
		
		public ActionType Type
		{
			// Changing Type after Value leaves the stored value as it was; normalisation happens
			// only when Value is set.
			set	{ m_type = value;  }
			get	{ return m_type; }
		}

		public string Value
		{
			set	
			{
				// For MarkAsJunk, "0" or "false" is stored as "false" and any other value,
				// including an empty string, as "true". The value written by SaveXML is then that
				// text rather than the original input.
				if (this.Type == ActionType.MarkAsJunk)
				{
					if (value == "0" || value == "false")
					{
						m_value = "false";
					}
					else
					{
						m_value = "true";
					}
				}
				else
				{
					m_value = value;
				}				
			}
			get	{ return m_value; }
		}		

		#endregion
	}

	#endregion

	#region Message Filter Condition Class

	/// <summary>
	/// Describes one test as an item, a conditional and an Object text to compare against, plus an
	/// optional CustomHeaderItem string.
	/// </summary>
	public class MsgFilterCondition
	{
		#region Constructors
		
		/// <summary>
		/// Only the conditional comes through the constructor. Item starts as Unknown and both
		/// strings as empty, so SaveXML's CustomHeaderItem.Length check has a string to read.
		/// </summary>
		public MsgFilterCondition( ConditionalType condition )
		{				
			m_condition = condition;
			m_item = ItemType.Unknown;
			m_object = string.Empty;
			m_customHeaderItem = string.Empty;
		}

		#endregion


		#region Instance Fields

		/// <summary>
		/// These fields are public and can also be set directly, bypassing the properties below.
		/// </summary>
		public ItemType m_item;

		public ConditionalType m_condition;
		
		public string m_object;

		public string m_customHeaderItem;

		#endregion

		#region Enumerations

		//the condition if it is
		public enum ConditionalType
		{		
			/// <summary>
			/// Unknown is 0 and IsLessThan is 14. The last four names are alternate spellings that
			/// share values with earlier members.
			/// </summary>
			Unknown = 0,
			DoesNotContain,
			Contains,
			Is,
			IsNot,
			BeginsWith,
			EndsWith,
			IsInAddressbook,
			IsNotInAddressbook,
			IsBefore,
			IsAfter,
			IsHigherThan,
			IsLowerThan,
			IsGreaterThan,
			IsLessThan,
			DoesntContain = DoesNotContain,
			Isnt = IsNot,
			IsInAddressBook = IsInAddressbook,
			IsntInAddressBook = IsNotInAddressbook
		}

		//the item it checks
		public enum ItemType
		{		
			/// <summary>
			/// Unknown is 0 and Custom is 12. From, CC, ToOrCC, AttachmentStatus, JunkStatus and
			/// CustomItem share values with earlier members.
			/// </summary>
			Unknown = 0,
			Subject,
			Sender,
			Date,
			Priority,
			Status,
			To,
			Cc,
			ToOrCc,
			AgeInDays,
			HasAttachment,
			IsJunk,
			Custom,
			From = Sender,
			CC = Cc,
			ToOrCC = ToOrCc,
			AttachmentStatus = HasAttachment,
			JunkStatus = IsJunk,
			CustomItem = Custom
		}

		#endregion

		#region Accesor Methods

		public ItemType Item
		{
			set	{ m_item = value; }
			get { return m_item; }
		}

		public ConditionalType Condition
		{
			set	{ m_condition = value; }
			get { return m_condition; }
		}

		public string Object
		{
			set { m_object = value; }
			get	{ return m_object; }
		}

		public string CustomHeaderItem
		{
			set { m_customHeaderItem = value; }
			get { return m_customHeaderItem; }
		}

		#endregion

	}
	
	#endregion

}
