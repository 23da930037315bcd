// Stands in for Outlook's object model (the Outlook interop: Application, NameSpace, Folders,
// MAPIFolder, Items, TaskItem, RecurrencePattern, Attachments and their enums). Outlook's stores,
// folders and items are kept in one XML file under the user's application data,
// Microsoft/Outlook/Outlook.StandIn.xml: <Outlook><Store Name Provider="mspst.dll"><Folder Name
// DefaultItemType="olTaskItem"><Item Subject=... (a TaskItem property per attribute)>
// <Recurrence RecurrenceType=... (a RecurrencePattern property per attribute) /><Attachment FileName
// PathName>content</Attachment></Item></Folder></Store></Outlook>.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Outlook
{
	public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7 }
	public enum OlObjectClass { olAppointment = 26, olContact = 40, olMail = 43, olNote = 44, olPost = 45, olTask = 48 }
	public enum OlTaskStatus { olTaskNotStarted = 0, olTaskInProgress = 1, olTaskComplete = 2, olTaskWaiting = 3, olTaskDeferred = 4 }
	public enum OlSensitivity { olNormal = 0, olPersonal = 1, olPrivate = 2, olConfidential = 3 }
	public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }
	public enum OlRecurrenceType { olRecursDaily = 0, olRecursWeekly = 1, olRecursMonthly = 2, olRecursMonthNth = 3, olRecursYearly = 5, olRecursYearNth = 6 }
	[Flags]
	public enum OlDaysOfWeek { olSunday = 1, olMonday = 2, olTuesday = 4, olWednesday = 8, olThursday = 16, olFriday = 32, olSaturday = 64 }

	/// <summary>Reads an element's attributes as Outlook property values.</summary>
	public class StandInItem
	{
		// Outlook's "None" date
		static readonly DateTime NoDate = new DateTime(4501, 1, 1);
		protected readonly XmlElement m_element;

		protected StandInItem(XmlElement element)
		{
			m_element = element;
		}

		protected string Text(string name)
		{
			return m_element.HasAttribute(name) ? m_element.GetAttribute(name) : null;
		}

		protected DateTime Date(string name)
		{
			return m_element.HasAttribute(name) ? DateTime.Parse(Text(name), CultureInfo.InvariantCulture) : NoDate;
		}

		protected int Number(string name)
		{
			return m_element.HasAttribute(name) ? int.Parse(Text(name), CultureInfo.InvariantCulture) : 0;
		}

		protected bool Flag(string name)
		{
			return m_element.HasAttribute(name) && bool.Parse(Text(name));
		}

		protected T Enum<T>(string name, T defaultValue)
		{
			return m_element.HasAttribute(name) ? (T)System.Enum.Parse(typeof(T), Text(name)) : defaultValue;
		}
	}

	public class Application
	{
		public NameSpace GetNamespace(string type)
		{
			if (type != "MAPI")
				throw new ArgumentException(type);
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft/Outlook/Outlook.StandIn.xml");
			XmlDocument doc = new XmlDocument();
			if (File.Exists(path))
				doc.Load(path);
			else
				doc.LoadXml("<Outlook />");
			return new NameSpace(doc.DocumentElement);
		}
	}

	public class NameSpace
	{
		readonly Folders m_folders;

		internal NameSpace(XmlElement root)
		{
			m_folders = new Folders(root, "Store", null, "");
		}

		public Folders Folders
		{
			get { return m_folders; }
		}

		public MAPIFolder GetFolderFromID(string entryID)
		{
			MAPIFolder folder = m_folders.Find(entryID);
			if (folder == null)
				throw new System.Runtime.InteropServices.COMException("The folder " + entryID + " was not found.");
			return folder;
		}
	}

	public class Folders
	{
		readonly ArrayList m_folders = new ArrayList();
		int m_next;

		internal Folders(XmlElement parent, string name, MAPIFolder store, string path)
		{
			foreach (XmlElement element in parent.SelectNodes(name))
				m_folders.Add(new MAPIFolder(element, store, path));
		}

		public int Count
		{
			get { return m_folders.Count; }
		}

		public MAPIFolder GetFirst()
		{
			m_next = 0;
			return GetNext();
		}

		public MAPIFolder GetNext()
		{
			return m_next < m_folders.Count ? (MAPIFolder)m_folders[m_next++] : null;
		}

		internal MAPIFolder Find(string entryID)
		{
			foreach (MAPIFolder folder in m_folders)
			{
				MAPIFolder found = folder.EntryID == entryID ? folder : folder.Folders.Find(entryID);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class MAPIFolder : StandInItem
	{
		readonly MAPIFolder m_store;
		readonly Folders m_folders;
		readonly string m_path;

		internal MAPIFolder(XmlElement element, MAPIFolder store, string path) : base(element)
		{
			m_store = store ?? this;
			m_path = path + Name + "\0";
			m_folders = new Folders(element, "Folder", m_store, m_path);
		}

		public string Name
		{
			get { return Text("Name"); }
		}

		/// <summary>Flags, then the names from the store down to the folder, as hex.</summary>
		public string EntryID
		{
			get { return "00000000" + Hex(m_path); }
		}

		/// <summary>A wrapped store entry id: flags, the store wrap's MAPIUID, version and flag, the provider DLL's name, then the store's name.</summary>
		public string StoreID
		{
			get { return "0000000038A1BB1005E5101AA1BB08002B2A56C20000" + Hex(m_store.Text("Provider") + "\0" + m_store.Name + "\0"); }
		}

		static string Hex(string text)
		{
			return BitConverter.ToString(Encoding.UTF8.GetBytes(text)).Replace("-", "");
		}

		public Folders Folders
		{
			get { return m_folders; }
		}

		public OlItemType DefaultItemType
		{
			get { return Enum("DefaultItemType", OlItemType.olMailItem); }
		}

		public Items Items
		{
			get { return new Items(m_element); }
		}
	}

	public class Items
	{
		readonly XmlNodeList m_items;
		int m_next;

		internal Items(XmlElement folder)
		{
			m_items = folder.SelectNodes("Item");
		}

		public object GetFirst()
		{
			m_next = 0;
			return GetNext();
		}

		public object GetNext()
		{
			if (m_next >= m_items.Count)
				return null;
			// Every item comes back as a TaskItem, whatever the folder's DefaultItemType or the
			// item's Class, where Outlook returns a MailItem, ContactItem and so on by the item's
			// own type.
			return new TaskItem((XmlElement)m_items[m_next++]);
		}
	}

	public class TaskItem : StandInItem
	{
		internal TaskItem(XmlElement element) : base(element) { }

		/// <summary>
		/// These properties are read-only here, unlike Outlook's TaskItem, where they can be set.
		/// ReminderSoundFile is the only one with a setter, and its change stays in memory because
		/// nothing writes the document back.
		/// </summary>
		public OlObjectClass Class { get { return Enum("Class", OlObjectClass.olTask); } }
		public string Subject { get { return Text("Subject"); } }
		public string Body { get { return Text("Body") ?? ""; } }
		public string ContactNames { get { return Text("ContactNames") ?? ""; } }
		public DateTime StartDate { get { return Date("StartDate"); } }
		public DateTime DueDate { get { return Date("DueDate"); } }
		public DateTime DateCompleted { get { return Date("DateCompleted"); } }
		public int PercentComplete { get { return Number("PercentComplete"); } }
		public string Categories { get { return Text("Categories") ?? ""; } }
		public int TotalWork { get { return Number("TotalWork"); } }
		public int ActualWork { get { return Number("ActualWork"); } }
		public string Mileage { get { return Text("Mileage") ?? ""; } }
		public string BillingInformation { get { return Text("BillingInformation") ?? ""; } }
		public string Companies { get { return Text("Companies") ?? ""; } }
		public OlTaskStatus Status { get { return Enum("Status", OlTaskStatus.olTaskNotStarted); } }
		public OlSensitivity Sensitivity { get { return Enum("Sensitivity", OlSensitivity.olNormal); } }
		public OlImportance Importance { get { return Enum("Importance", OlImportance.olImportanceNormal); } }
		public bool IsRecurring { get { return m_element.SelectSingleNode("Recurrence") != null; } }
		public bool ReminderSet { get { return Flag("ReminderSet"); } }
		public DateTime ReminderTime { get { return Date("ReminderTime"); } }
		public bool ReminderPlaySound { get { return Flag("ReminderPlaySound"); } }

		public string ReminderSoundFile
		{
			get { return Text("ReminderSoundFile"); }
			set { m_element.SetAttribute("ReminderSoundFile", value); }
		}

		public RecurrencePattern GetRecurrencePattern()
		{
			XmlElement recurrence = (XmlElement)m_element.SelectSingleNode("Recurrence");
			if (recurrence == null)
			{
				recurrence = m_element.OwnerDocument.CreateElement("Recurrence");
				m_element.AppendChild(recurrence);
			}
			return new RecurrencePattern(recurrence);
		}

		public Attachments Attachments
		{
			get { return new Attachments(m_element); }
		}
	}

	public class RecurrencePattern : StandInItem
	{
		internal RecurrencePattern(XmlElement element) : base(element) { }

		public OlRecurrenceType RecurrenceType { get { return Enum("RecurrenceType", OlRecurrenceType.olRecursWeekly); } }
		public bool Regenerate { get { return Flag("Regenerate"); } }
		public int Interval { get { return Number("Interval"); } }
		public OlDaysOfWeek DayOfWeekMask { get { return Enum("DayOfWeekMask", (OlDaysOfWeek)0); } }
		public int DayOfMonth { get { return Number("DayOfMonth"); } }
		public int Instance { get { return Number("Instance"); } }
		public int MonthOfYear { get { return Number("MonthOfYear"); } }
		public DateTime PatternStartDate { get { return Date("PatternStartDate"); } }
		public DateTime PatternEndDate { get { return Date("PatternEndDate"); } }
		public bool NoEndDate { get { return !m_element.HasAttribute("PatternEndDate") && !m_element.HasAttribute("Occurrences"); } }
		public int Occurrences { get { return Number("Occurrences"); } }
	}

	public class Attachments : IEnumerable
	{
		readonly ArrayList m_attachments = new ArrayList();

		internal Attachments(XmlElement item)
		{
			foreach (XmlElement attachment in item.SelectNodes("Attachment"))
				m_attachments.Add(new Attachment(attachment));
		}

		public IEnumerator GetEnumerator()
		{
			return m_attachments.GetEnumerator();
		}
	}

	public class Attachment : StandInItem
	{
		internal Attachment(XmlElement element) : base(element) { }

		public string FileName { get { return Text("FileName"); } }
		/// <summary>The linked file's path; null for an attachment held in the item.</summary>
		public string PathName { get { return Text("PathName"); } }

		public void SaveAsFile(string path)
		{
			// Writes the element's text as a text file, where Outlook writes the attachment's own
			// bytes.
			File.WriteAllText(path, m_element.InnerText);
		}
	}
}
