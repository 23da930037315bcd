// Stands in for Interop.Word.dll, the Word 2003 (11.0) object model that OfficeAccessor drives by
// reflection: the application's user information, options, view, recent files, AutoCorrect lists,
// key bindings and normal template. Values live in the user's Word.StandIn.xml (see StandInStore),
// read when the application starts and written by NormalTemplate.Save and Quit.
using System;
using System.Reflection;
using OfficeStandIn;

[assembly: AssemblyVersion("11.0.0.0")]
[assembly: AssemblyFileVersion("11.0.0.0")]

namespace Word
{
	public class ApplicationClass
	{
		internal StandInStore m_store = new StandInStore("Word");

		public string UserName
		{
			get { return m_store.Get("UserName", Environment.UserName); }
			set { m_store.Set("UserName", value); }
		}

		public string UserAddress
		{
			get { return m_store.Get("UserAddress", ""); }
			set { m_store.Set("UserAddress", value); }
		}

		public Documents Documents { get { return new Documents(); } }
		/// <summary>
		/// Gives a view even with no document open, where Word raises an error.
		/// </summary>
		public Window ActiveWindow { get { return new Window(m_store); } }
		public Options Options { get { return new Options(m_store); } }
		public RecentFiles RecentFiles { get { return new RecentFiles(m_store); } }
		public KeyBindings KeyBindings { get { return new KeyBindings(m_store); } }
		public AutoCorrect AutoCorrect { get { return new AutoCorrect(m_store); } }
		/// <summary>
		/// Each read gives a new Template, so Saved set through one read is gone at the next,
		/// unlike Word's single normal template.
		/// </summary>
		public Template NormalTemplate { get { return new Template(m_store); } }

		public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
		{
			m_store.Save();
		}
	}

	public class Documents
	{
		/// <summary>
		/// Creates no document and ignores its arguments, unlike Word, which opens a new document.
		/// </summary>
		public Document Add(object Template = null, object NewTemplate = null, object DocumentType = null, object Visible = null)
		{
			return new Document();
		}
	}

	public class Document
	{
		/// <summary>
		/// Does nothing, unlike Word, which closes the document and saves it as SaveChanges asks.
		/// </summary>
		public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
		{
		}
	}

	public class Window
	{
		private StandInStore m_store;
		internal Window(StandInStore store) { m_store = store; }
		public View View { get { return new View(m_store); } }
	}

	/// <summary>Type is a WdViewType: 1 normal, 2 outline, 3 print layout, 6 web layout…</summary>
	public class View
	{
		private StandInStore m_store;
		internal View(StandInStore store) { m_store = store; }

		public int Type
		{
			get { return int.Parse(m_store.Get("View.Type", "1")); }
			set { m_store.Set("View.Type", value); }
		}
	}

	public class Options
	{
		private StandInStore m_store;
		internal Options(StandInStore store) { m_store = store; }

		public int SaveInterval
		{
			get { return int.Parse(m_store.Get("Options.SaveInterval", "10")); }
			set { m_store.Set("Options.SaveInterval", value); }
		}

		public bool CheckSpellingAsYouType
		{
			get { return bool.Parse(m_store.Get("Options.CheckSpellingAsYouType", "True")); }
			set { m_store.Set("Options.CheckSpellingAsYouType", value); }
		}
	}

	public class Template
	{
		private StandInStore m_store;
		internal Template(StandInStore store) { m_store = store; }

		public bool Saved { get; set; }

		public void Save()
		{
			m_store.Save();
			Saved = true;
		}
	}

	/// <summary>Rows: full path of the file.</summary>
	public class RecentFiles : StandInCollection
	{
		internal RecentFiles(StandInStore store) : base(store, "RecentFiles") { }
		protected override object MakeItem(string[] row) { return new RecentFile(row[0]); }

		/// <summary>Puts the document (its path) at the top of the list.</summary>
		public RecentFile Add(object Document, object ReadOnly = null)
		{
			return new RecentFile(AddFirst(Convert.ToString(Document))[0]);
		}
	}

	public class RecentFile
	{
		private string m_fullName;
		internal RecentFile(string fullName) { m_fullName = fullName; }
		public string Name { get { return System.IO.Path.GetFileName(m_fullName); } }
		public string Path { get { return System.IO.Path.GetDirectoryName(m_fullName); } }
	}

	public class AutoCorrect
	{
		private StandInStore m_store;
		internal AutoCorrect(StandInStore store) { m_store = store; }
		public AutoCorrectEntries Entries { get { return new AutoCorrectEntries(m_store); } }
		public FirstLetterExceptions FirstLetterExceptions { get { return new FirstLetterExceptions(m_store); } }
		public TwoInitialCapsExceptions TwoInitialCapsExceptions { get { return new TwoInitialCapsExceptions(m_store); } }
		public OtherCorrectionsExceptions OtherCorrectionsExceptions { get { return new OtherCorrectionsExceptions(m_store); } }
		public HangulAndAlphabetExceptions HangulAndAlphabetExceptions { get { return new HangulAndAlphabetExceptions(m_store); } }
	}

	/// <summary>Rows: name, replacement text.</summary>
	public class AutoCorrectEntries : StandInCollection
	{
		internal AutoCorrectEntries(StandInStore store) : base(store, "AutoCorrect.Entries") { }
		protected override object MakeItem(string[] row) { return new AutoCorrectEntry(row); }

		public AutoCorrectEntry Add(string Name, string Value)
		{
			return new AutoCorrectEntry(AddFirst(Name, Value));
		}
	}

	public class AutoCorrectEntry
	{
		private string[] m_row;
		internal AutoCorrectEntry(string[] row) { m_row = row; }
		public string Name { get { return m_row[0]; } }
		public string Value { get { return m_row[1]; } }
	}

	/// <summary>An AutoCorrect exception list; rows: the exception.</summary>
	public abstract class ExceptionList : StandInCollection
	{
		internal ExceptionList(StandInStore store, string listName) : base(store, listName) { }
		internal string[] AddName(string name) { return AddFirst(name); }
	}

	public class FirstLetterExceptions : ExceptionList
	{
		internal FirstLetterExceptions(StandInStore store) : base(store, "AutoCorrect.FirstLetterExceptions") { }
		protected override object MakeItem(string[] row) { return new FirstLetterException(row[0]); }
		public FirstLetterException Add(string Name) { return new FirstLetterException(AddName(Name)[0]); }
	}

	public class TwoInitialCapsExceptions : ExceptionList
	{
		internal TwoInitialCapsExceptions(StandInStore store) : base(store, "AutoCorrect.TwoInitialCapsExceptions") { }
		protected override object MakeItem(string[] row) { return new TwoInitialCapsException(row[0]); }
		public TwoInitialCapsException Add(string Name) { return new TwoInitialCapsException(AddName(Name)[0]); }
	}

	public class OtherCorrectionsExceptions : ExceptionList
	{
		internal OtherCorrectionsExceptions(StandInStore store) : base(store, "AutoCorrect.OtherCorrectionsExceptions") { }
		protected override object MakeItem(string[] row) { return new OtherCorrectionsException(row[0]); }
		public OtherCorrectionsException Add(string Name) { return new OtherCorrectionsException(AddName(Name)[0]); }
	}

	public class HangulAndAlphabetExceptions : ExceptionList
	{
		internal HangulAndAlphabetExceptions(StandInStore store) : base(store, "AutoCorrect.HangulAndAlphabetExceptions") { }
		protected override object MakeItem(string[] row) { return new HangulAndAlphabetException(row[0]); }
		public HangulAndAlphabetException Add(string Name) { return new HangulAndAlphabetException(AddName(Name)[0]); }
	}

	public class NamedException
	{
		private string m_name;
		internal NamedException(string name) { m_name = name; }
		public string Name { get { return m_name; } }
	}

	public class FirstLetterException : NamedException { internal FirstLetterException(string name) : base(name) { } }
	public class TwoInitialCapsException : NamedException { internal TwoInitialCapsException(string name) : base(name) { } }
	public class OtherCorrectionsException : NamedException { internal OtherCorrectionsException(string name) : base(name) { } }
	public class HangulAndAlphabetException : NamedException { internal HangulAndAlphabetException(string name) : base(name) { } }

	/// <summary>Rows: key category, command, key code, second key code (255: none).</summary>
	public class KeyBindings : StandInCollection
	{
		internal KeyBindings(StandInStore store) : base(store, "KeyBindings") { }
		protected override object MakeItem(string[] row) { return new KeyBinding(row); }

		/// <summary>The binding at a 1-based position.</summary>
		public KeyBinding Item(object Index)
		{
			return new KeyBinding((string[])Rows[Convert.ToInt32(Index) - 1]);
		}

		/// <summary>Binds the key (and second key) to the command, replacing what the key did.</summary>
		public KeyBinding Add(object KeyCategory, object Command, object KeyCode, object KeyCode2 = null, object CommandParameter = null)
		{
			string keyCode2 = KeyCode2 == null || KeyCode2 is Missing ? "255" : Convert.ToString(Convert.ToInt32(KeyCode2));
			string keys = Convert.ToInt32(KeyCode) + "," + keyCode2;
			for (int i = Rows.Count - 1; i >= 0; i--)
			{
				string[] old = (string[])Rows[i];
				if (old[2] + "," + old[3] == keys)
					Rows.RemoveAt(i);
			}
			// CommandParameter is not stored, unlike Word, which keeps it with the binding.
			string[] row = new string[] { Convert.ToString(Convert.ToInt32(KeyCategory)), Convert.ToString(Command), Convert.ToString(Convert.ToInt32(KeyCode)), keyCode2 };
			Rows.Add(row);
			return new KeyBinding(row);
		}
	}

	public class KeyBinding
	{
		private string[] m_row;
		internal KeyBinding(string[] row) { m_row = row; }
		public int KeyCategory { get { return int.Parse(m_row[0]); } }
		public string Command { get { return m_row[1]; } }
		public int KeyCode { get { return int.Parse(m_row[2]); } }
		public int KeyCode2 { get { return int.Parse(m_row[3]); } }

		/// <summary>The keys as Word shows them, e.g. "Ctrl+Alt+A" or "Ctrl+K,B".</summary>
		public string KeyString
		{
			get { return KeyCode2 == 255 ? Keys(KeyCode) : Keys(KeyCode) + "," + Keys(KeyCode2); }
		}

		private static string Keys(int code)
		{
			string keys = ((code & 0x200) != 0 ? "Ctrl+" : "") + ((code & 0x100) != 0 ? "Shift+" : "") + ((code & 0x400) != 0 ? "Alt+" : "");
			int key = code & 0xff;
			return keys + (key >= 48 && key <= 90 ? ((char)key).ToString() : key >= 112 && key <= 127 ? "F" + (key - 111) : "#" + key);
		}
	}
}
