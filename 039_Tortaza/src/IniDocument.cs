using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

namespace Tortaza
{
	[Serializable]
	public class IniException : Exception
	{
		public IniException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// One line of a section: Name=Value, or a line without "=" (a comment or a bare word),
	/// kept as Name with a null Value.
	/// </summary>
	public class IniItem
	{
		public string Name;
		public string Value;

		public IniItem(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}

	public class IniSection
	{
		private string m_name;
		private ArrayList m_items = new ArrayList();
		internal bool m_caseSensitive = false;

		public IniSection(string name)
		{
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}

		public int ItemCount
		{
			get { return m_items.Count; }
		}

		public IniItem GetItem(int index)
		{
			return (IniItem)m_items[index];
		}

		public void AddItem(IniItem item)
		{
			m_items.Add(item);
		}

		private IniItem Find(string key)
		{
			foreach(IniItem item in m_items)
				if(item.Value != null && string.Compare(item.Name, key, m_caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0)
					return item;
			return null;
		}

		public bool Contains(string key)
		{
			return Find(key) != null;
		}

		/// <summary>
		/// The value of the key, or null when the section has no such key.
		/// </summary>
		public string GetValue(string key)
		{
			IniItem item = Find(key);
			return item == null ? null : item.Value;
		}

		public void SetValue(string key, string value)
		{
			IniItem item = Find(key);
			if(item == null)
				m_items.Add(new IniItem(key, value == null ? string.Empty : value));
			else
				item.Value = value == null ? string.Empty : value;
		}

		public string[] GetKeys()
		{
			ArrayList keys = new ArrayList();
			foreach(IniItem item in m_items)
				if(item.Value != null)
					keys.Add(item.Name);
			return (string[])keys.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// The sections of a document in file order; enumerates DictionaryEntry (name, IniSection).
	/// </summary>
	public class IniSectionCollection : IEnumerable
	{
		private OrderedDictionary m_sections;
		private bool m_caseSensitive;

		internal IniSectionCollection(bool caseSensitive)
		{
			m_caseSensitive = caseSensitive;
			m_sections = caseSensitive ? new OrderedDictionary() : new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The named section, or null.
		/// </summary>
		public IniSection this[string name]
		{
			get { return (IniSection)m_sections[name]; }
		}

		public bool ContainsSection(string name)
		{
			return m_sections.Contains(name);
		}

		/// <summary>
		/// Adds the section; one of the same name is replaced.
		/// </summary>
		public void Add(IniSection section)
		{
			section.m_caseSensitive = m_caseSensitive;
			if(m_sections.Contains(section.Name))
				m_sections[section.Name] = section;
			else
				m_sections.Add(section.Name, section);
		}

		public int Count
		{
			get { return m_sections.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_sections.GetEnumerator();
		}
	}

	/// <summary>
	/// An ini file: [Section] headers, Key=Value lines, ; and # comments. Lines before the first
	/// header belong to a section named "". Names match without regard to case, except in
	/// KDE-style files.
	/// </summary>
	public class IniDocument
	{
		private IniSectionCollection m_sections;

		public IniDocument(string filePath) : this(filePath, IniFileType.Standard)
		{
		}

		public IniDocument(string filePath, IniFileType type)
		{
			m_sections = new IniSectionCollection(type == IniFileType.KDEStyle);
			using(StreamReader reader = new StreamReaderEx(filePath))
			{
				Load(reader);
			}
		}

		public IniSectionCollection Sections
		{
			get { return m_sections; }
		}

		private void Load(TextReader reader)
		{
			IniSection section = null;
			string line;
			int number = 0;
			while((line = reader.ReadLine()) != null)
			{
				number++;
				string trimmed = line.Trim();
				if(trimmed.StartsWith("["))
				{
					int end = trimmed.LastIndexOf(']');
					if(end < 0)
						throw new IniException(string.Format("Line {0}: section header without ]", number));
					section = m_sections[trimmed.Substring(1, end - 1)];
					if(section == null)
					{
						section = new IniSection(trimmed.Substring(1, end - 1));
						m_sections.Add(section);
					}
					continue;
				}
				if(section == null)
				{
					if(trimmed.Length == 0)
						continue;
					section = new IniSection(string.Empty);
					m_sections.Add(section);
				}
				int equals = trimmed.IndexOf('=');
				if(trimmed.Length == 0 || trimmed.StartsWith(";") || trimmed.StartsWith("#") || equals < 0)
					section.AddItem(new IniItem(trimmed, null));
				else
					section.AddItem(new IniItem(trimmed.Substring(0, equals).Trim(), trimmed.Substring(equals + 1).Trim()));
			}
		}

		public void Save(string filePath)
		{
			using(StreamWriter writer = new StreamWriterEx(filePath))
			{
				Save(writer);
			}
		}

		public void Save(TextWriter writer)
		{
			foreach(DictionaryEntry entry in m_sections)
			{
				IniSection section = (IniSection)entry.Value;
				if(section.Name.Length != 0)
					writer.WriteLine("[{0}]", section.Name);
				for(int i = 0; i < section.ItemCount; i++)
				{
					IniItem item = section.GetItem(i);
					writer.WriteLine(item.Value == null ? item.Name : item.Name + "=" + item.Value);
				}
			}
			writer.Flush();
		}
	}

	/// <summary>
	/// Splits "Section\Key" locations.
	/// </summary>
	public sealed class IniPath
	{
		public const char Separator = '\\';

		private IniPath()
		{
		}

		/// <summary>
		/// The section: the text before the last separator ("" when there is none).
		/// </summary>
		public static string GetRoot(string path)
		{
			int index = path.LastIndexOf(Separator);
			return index < 0 ? string.Empty : path.Substring(0, index);
		}

		/// <summary>
		/// The key: the text after the last separator (the whole path when there is none).
		/// </summary>
		public static string GetLeaf(string path)
		{
			return path.Substring(path.LastIndexOf(Separator) + 1);
		}
	}
}
