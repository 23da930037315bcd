// Stands in for Interop.Excel.dll, the Excel 2003 (11.0) object model that OfficeAccessor drives by
// reflection: the application's user name and options, recent files and the AutoCorrect
// replacement list. Values live in the user's Excel.StandIn.xml (see StandInStore), read when the
// application starts and written by Quit.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using OfficeStandIn;

[assembly: AssemblyVersion("11.0.0.0")]
[assembly: AssemblyFileVersion("11.0.0.0")]

namespace Excel
{
	public class ApplicationClass
	{
		internal StandInStore m_store = new StandInStore("Excel");

		public ApplicationClass Application { get { return this; } }

		public string UserName
		{
			get { return m_store.Get("UserName", Environment.UserName); }
			set { m_store.Set("UserName", value); }
		}

		public int SheetsInNewWorkbook
		{
			get { return int.Parse(m_store.Get("SheetsInNewWorkbook", "3")); }
			set { m_store.Set("SheetsInNewWorkbook", value); }
		}

		public string StandardFont
		{
			get { return m_store.Get("StandardFont", "Arial"); }
			set { m_store.Set("StandardFont", value); }
		}

		public Workbooks Workbooks { get { return new Workbooks(); } }
		public RecentFiles RecentFiles { get { return new RecentFiles(m_store); } }
		public AutoCorrect AutoCorrect { get { return new AutoCorrect(m_store); } }

		public void Quit()
		{
			m_store.Save();
		}
	}

	public class Workbooks
	{
		public Workbook Add(object Template = null)
		{
			return new Workbook();
		}
	}

	public class Workbook
	{
		public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
		{
		}
	}

	/// <summary>Rows: full path of the file.</summary>
	public class RecentFiles : StandInCollection
	{
		internal RecentFiles(StandInStore store) : base(store, "RecentFiles") { }
		protected override object MakeItem(string[] row) { return new RecentFile(row[0]); }

		/// <summary>Puts the file at the top of the list.</summary>
		public RecentFile Add(string Name)
		{
			return new RecentFile(AddFirst(Name)[0]);
		}
	}

	public class RecentFile
	{
		private string m_fullName;
		internal RecentFile(string fullName) { m_fullName = fullName; }
		public string Name { get { return System.IO.Path.GetFileName(m_fullName); } }
		public string Path { get { return System.IO.Path.GetDirectoryName(m_fullName); } }
	}

	/// <summary>Replacement list rows: text to replace, replacement.</summary>
	public class AutoCorrect : StandInCollection
	{
		internal AutoCorrect(StandInStore store) : base(store, "AutoCorrect.ReplacementList") { }
		protected override object MakeItem(string[] row) { return row; }

		/// <summary>The pair at a 1-based position, as a 1-based array of two (what, replacement).</summary>
		[IndexerName("ReplacementList")]
		public object this[object Index]
		{
			get
			{
				string[] row = (string[])Rows[Convert.ToInt32(Index) - 1];
				Array pair = Array.CreateInstance(typeof(object), new int[] { 2 }, new int[] { 1 });
				pair.SetValue(row[0], 1);
				pair.SetValue(row[1], 2);
				return pair;
			}
		}

		public bool AddReplacement(string What, string Replacement)
		{
			AddFirst(What, Replacement);
			return true;
		}
	}
}
