using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Tortaza
{
	/// <summary>
	/// The program's log: items and nested groups, each with a level, kept as XML so it can be
	/// saved, loaded again and appended to.
	/// </summary>
	public class Log
	{
		/// <summary>
		/// How important an entry is, from shown-always down to dump detail. Callers use several
		/// names for the same level.
		/// </summary>
		public enum LogLevel
		{
			All = 0, InformAlways = All,
			Error = 1, ERROR = Error, eError = Error, Failure = Error,
			Warning = 2, WARN = Warning, WARNING = Warning, eWarning = Warning,
			Normal = 3, TERSE = Normal, eInformation = Normal,
			Verbose = 4, Detailed = Verbose,
			Debug = 5, DEBUG = Debug, Full = Debug,
			LowLevel = 6,
			Dump = 7,
			None = 8
		}

		public enum FatalErrorCode
		{
			None,
			OutOfDiskSpace,
			Disconnected,
			UnknownError
		}

		private static readonly string[] s_levelNames = { "All", "Error", "Warning", "Normal", "Verbose", "Debug", "LowLevel", "Dump", "None" };
		private const string c_root = "Log", c_group = "Group", c_item = "Item", c_level = "Level", c_name = "Name", c_fatal = "FatalErrorCode";

		private static Log s_instance = null;
		private XmlDocument m_document;
		private XmlElement m_current;

		public static Log Instance
		{
			get
			{
				lock(typeof(Log))
				{
					if(s_instance == null)
						s_instance = new Log();
					return s_instance;
				}
			}
		}

		public Log()
		{
			m_document = new XmlDocument();
			m_current = m_document.CreateElement(c_root);
			m_document.AppendChild(m_current);
		}

		public Log(string path) : this()
		{
			Load(path);
		}

		public void LogItem(string text)
		{
			LogItem(text, LogLevel.Normal);
		}

		public void LogItem(string text, LogLevel level)
		{
			LogItem(text, level, FatalErrorCode.None);
		}

		public void LogItem(string text, LogLevel level, FatalErrorCode code)
		{
			lock(this)
			{
				XmlElement item = NewEntry(c_item, level);
				if(code != FatalErrorCode.None)
					item.SetAttribute(c_fatal, code.ToString());
				item.InnerText = text == null ? string.Empty : text;
			}
		}

		public void BeginGroup(string name)
		{
			BeginGroup(name, LogLevel.Normal);
		}

		public void BeginGroup(string name, LogLevel level)
		{
			lock(this)
			{
				XmlElement group = NewEntry(c_group, level);
				group.SetAttribute(c_name, name == null ? string.Empty : name);
				m_current = group;
			}
		}

		/// <summary>
		/// Closes the innermost open group; with none open it does nothing.
		/// </summary>
		public void EndGroup()
		{
			lock(this)
			{
				if(m_current != m_document.DocumentElement)
					m_current = (XmlElement)m_current.ParentNode;
			}
		}

		/// <summary>
		/// Logs the resource text named by "Assembly.Base.Id" with its %symbols% filled in.
		/// </summary>
		public void LogLocalized(string qualifiedResourceID, SymbolTable symbols)
		{
			LogLocalized(qualifiedResourceID, symbols, LogLevel.Normal);
		}

		public void LogLocalized(string qualifiedResourceID, SymbolTable symbols, LogLevel level)
		{
			LogItem(Localize(qualifiedResourceID, symbols), level);
		}

		public void BeginLocalizedGroup(string qualifiedResourceID, SymbolTable symbols, LogLevel level)
		{
			BeginGroup(Localize(qualifiedResourceID, symbols), level);
		}

		private static string Localize(string qualifiedResourceID, SymbolTable symbols)
		{
			string text = Resources.LocalizeString(qualifiedResourceID);
			return symbols == null ? text : symbols.ReplaceSymbols(text);
		}

		private XmlElement NewEntry(string kind, LogLevel level)
		{
			XmlElement entry = m_document.CreateElement(kind);
			entry.SetAttribute(c_level, s_levelNames[(int)level]);
			m_current.AppendChild(entry);
			return entry;
		}

		public bool HasErrors
		{
			get { return Find("//*[@" + c_level + "='Error']"); }
		}

		public bool HasFatalErrors
		{
			get { return Find("//*[@" + c_fatal + "]"); }
		}

		private bool Find(string xpath)
		{
			lock(this)
			{
				return m_document.SelectSingleNode(xpath) != null;
			}
		}

		/// <summary>
		/// The top-level items and groups, in the order logged.
		/// </summary>
		public ILogItem[] GetEntries()
		{
			lock(this)
			{
				ArrayList entries = new ArrayList();
				foreach(XmlNode node in m_document.DocumentElement.ChildNodes)
				{
					XmlElement element = node as XmlElement;
					if(element != null)
						entries.Add(new Entry(element));
				}
				return (ILogItem[])entries.ToArray(typeof(ILogItem));
			}
		}

		public string OuterXml
		{
			get
			{
				lock(this)
				{
					return m_document.DocumentElement.OuterXml;
				}
			}
		}

		public void Save(string path)
		{
			lock(this)
			{
				using(StreamWriter writer = new StreamWriterEx(path))
				{
					m_document.Save(writer);
				}
			}
		}

		/// <summary>
		/// Takes the entries of a saved log; later entries are added after them, outside any group.
		/// </summary>
		public void Load(string path)
		{
			lock(this)
			{
				XmlDocument document = new XmlDocument();
				using(StreamReader reader = new StreamReaderEx(path))
				{
					document.Load(reader);
				}
				if(document.DocumentElement == null || document.DocumentElement.Name != c_root)
					throw new XmlException(path);
				m_document = document;
				m_current = document.DocumentElement;
			}
		}

		/// <summary>
		/// Writes the log to its file now, so the file and its space are taken before the work starts.
		/// </summary>
		public void EnsureDiskSpace(string path)
		{
			string directory = PathEx.GetDirectoryName(PathEx.GetFullPath(path));
			if(directory != null && directory.Length > 0)
				Directory.CreateDirectory(directory);
			Save(path);
		}

		private class Entry : ILogItem
		{
			private string m_name;
			private LogLevel m_level;

			public Entry(XmlElement element)
			{
				m_name = element.Name == c_group ? element.GetAttribute(c_name) : element.InnerText;
				m_level = (LogLevel)Enum.Parse(typeof(LogLevel), element.GetAttribute(c_level), true);
			}

			public string Name
			{
				get { return m_name; }
			}

			public LogLevel Level
			{
				get { return m_level; }
			}
		}
	}
}
