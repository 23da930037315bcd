// Stands in for where Word and Excel keep their settings (registry, Normal.dot, .acl files): one
// XML file per program under the user's application data, read when the program starts and written
// when it saves or quits. Compiled into the Interop.Word and Interop.Excel stand-ins.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace OfficeStandIn
{
	internal class StandInStore
	{
		private readonly string m_path;
		private readonly Hashtable m_values = new Hashtable();
		private readonly Hashtable m_lists = new Hashtable();

		public StandInStore(string program)
		{
			m_path = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft"), program), program + ".StandIn.xml");
			if (!File.Exists(m_path))
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(m_path);
			foreach (XmlElement value in doc.DocumentElement.SelectNodes("Value"))
				m_values[value.GetAttribute("Name")] = value.InnerText;
			foreach (XmlElement list in doc.DocumentElement.SelectNodes("List"))
			{
				ArrayList rows = List(list.GetAttribute("Name"));
				foreach (XmlElement row in list.SelectNodes("Row"))
				{
					XmlNodeList cells = row.SelectNodes("Cell");
					string[] cellValues = new string[cells.Count];
					for (int i = 0; i < cells.Count; i++)
						cellValues[i] = cells[i].InnerText;
					rows.Add(cellValues);
				}
			}
		}

		public string Get(string name, string defaultValue)
		{
			return m_values.ContainsKey(name) ? (string)m_values[name] : defaultValue;
		}

		public void Set(string name, object value)
		{
			m_values[name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The rows (string arrays) of a list; changes to it are kept on Save.</summary>
		public ArrayList List(string name)
		{
			if (!m_lists.ContainsKey(name))
				m_lists[name] = new ArrayList();
			return (ArrayList)m_lists[name];
		}

		public void Save()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("StandIn"));
			foreach (DictionaryEntry value in m_values)
			{
				XmlElement element = doc.CreateElement("Value");
				element.SetAttribute("Name", (string)value.Key);
				element.InnerText = (string)value.Value;
				doc.DocumentElement.AppendChild(element);
			}
			foreach (DictionaryEntry list in m_lists)
			{
				XmlElement listElement = doc.CreateElement("List");
				listElement.SetAttribute("Name", (string)list.Key);
				foreach (string[] row in (ArrayList)list.Value)
				{
					XmlElement rowElement = doc.CreateElement("Row");
					foreach (string cell in row)
						rowElement.AppendChild(doc.CreateElement("Cell")).InnerText = cell;
					listElement.AppendChild(rowElement);
				}
				doc.DocumentElement.AppendChild(listElement);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			doc.Save(m_path);
		}
	}

	/// <summary>An object-model collection over one list of the store, enumerated as item objects.</summary>
	public abstract class StandInCollection : IEnumerable
	{
		internal StandInStore m_store;
		internal string m_listName;

		internal StandInCollection(StandInStore store, string listName)
		{
			m_store = store;
			m_listName = listName;
		}

		internal ArrayList Rows
		{
			get { return m_store.List(m_listName); }
		}

		protected abstract object MakeItem(string[] row);

		public IEnumerator GetEnumerator()
		{
			ArrayList items = new ArrayList();
			foreach (string[] row in Rows)
				items.Add(MakeItem(row));
			return items.GetEnumerator();
		}

		/// <summary>Puts a row first, dropping an earlier row whose first cell is the same.</summary>
		internal string[] AddFirst(params string[] row)
		{
			for (int i = Rows.Count - 1; i >= 0; i--)
				if (((string[])Rows[i])[0] == row[0])
					Rows.RemoveAt(i);
			Rows.Insert(0, row);
			return row;
		}
	}
}
