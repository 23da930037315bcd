using System;
using System.Xml;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Dictionary element: Entry elements mapping a Key to a Value.
	/// </summary>
	public class PackageDictionary
	{
		private PackageDictionaryEntry[] m_entries;

		public PackageDictionary(XmlNode node)
		{
			XmlNodeList nodes = node.SelectNodes(PackageSchema.DictionaryEntryPath);
			m_entries = new PackageDictionaryEntry[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				m_entries[i] = new PackageDictionaryEntry(nodes[i]);
		}

		public PackageDictionaryEntry[] Entries
		{
			get { return m_entries; }
		}
	}

	public class PackageDictionaryEntry
	{
		private string m_key;
		private string m_value;

		public PackageDictionaryEntry(XmlNode node)
		{
			XmlNode key = node.SelectSingleNode(PackageSchema.DictionaryEntryKey);
			XmlNode value = node.SelectSingleNode(PackageSchema.DictionaryEntryValue);
			m_key = key == null ? String.Empty : key.InnerText;
			m_value = value == null ? String.Empty : value.InnerText;
		}

		public string Key
		{
			get { return m_key; }
			set { m_key = value; }
		}

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
