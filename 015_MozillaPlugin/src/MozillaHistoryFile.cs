/*
 * Reads and writes a mork history file as a list of HistoryItem values. Reading takes two calls in
 * order: OpenRead loads the file and applies its updates if it exists, then Read copies each row
 * of the history table into a struct and appends it to the list. Writing takes OpenWrite, any
 * number of AddHistoryItem calls, then Write, which sets up the table and column dictionary, turns
 * every item in the list into a row of atom references, and writes the file. The same list holds
 * items from Read and from AddHistoryItem, so both are written together.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Specialized;
using System.Globalization;

using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// Parses the Mozilla history.dat file
	/// </summary>
	public class MozillaHistoryFile
	{
		/// <summary>
		/// Table name and kind, with the keys under which Write puts them in the column dictionary.
		/// </summary>
		const string HistoryTable = @"ns:history:db:row:scope:history:all";
		const string TableKindHistory = @"ns:history:db:table:kind:history";
		const string HistoryTableId = @"80";
		const string TableKindHistoryId = @"81";
		
		const string Typed = @"Typed";
		const string LastPageVisited = @"LastPageVisited";
		const string ByteOrder = @"ByteOrder";
		const string URL = @"URL";
		const string Referrer = @"Referrer";
		const string LastVisitDate = @"LastVisitDate";
		const string FirstVisitDate = @"FirstVisitDate";
		const string VisitCount = @"VisitCount";
		const string Name = @"Name";
		const string Hostname = @"Hostname";
		const string Hidden = @"Hidden";
		
		/// <summary>
		/// Column dictionary keys for the column names above; Write maps each key to its name, and
		/// rows refer to columns by these keys.
		/// </summary>
		const string TypedId = @"8a";
		const string LastPageVisitedId = @"8b";
		const string ByteOrderId = @"8c";
		const string URLId = @"82";
		const string ReferrerId = @"83";
		const string LastVisitDateId = @"84";
		const string FirstVisitDateId = @"85";
		const string VisitCountId = @"86";
		const string NameId = @"87";
		const string HostnameId = @"88";
		const string HiddenId = @"89";

		/// <summary>
		/// Set by OpenRead only when the file exists, or by OpenWrite; Read and Write use whichever
		/// MorkFile it holds.
		/// </summary>
		MorkFile m_morkFile;
		string m_pathToHistoryFile;
		/// <summary>
		/// HistoryItem values in the order Read found them or AddHistoryItem added them.
		/// </summary>
		ArrayList m_historyItems;
		/// <summary>
		/// One history row; every field is kept as text except the Typed column, which becomes
		/// addToLocationBar.
		/// </summary>
		public struct HistoryItem
		{
			public string url;
			public bool addToLocationBar;
			public string lastPageVisited;
			public string byteOrder;
			public string referrer;
			public string lastVisitDate;
			public string firstVisitDate;
			public string visitCount;
			public string name;
			public string hostName;
			public string hidden;
		}

		/// <summary>
		/// Creates a new MozillaHistoryFile object
		/// </summary>
		public MozillaHistoryFile(string pathToHistoryFile)
		{
			m_pathToHistoryFile = pathToHistoryFile;
			m_historyItems = new ArrayList();
		}

		/// <summary>
		/// Opens the mork file for reading
		/// </summary>
		public void OpenRead()
		{
			// A missing file leaves m_morkFile unset, which makes a later Read return without
			// items.
			if (FileEx.Exists(m_pathToHistoryFile))
			{
				m_morkFile = new MorkFile(m_pathToHistoryFile);
				m_morkFile.OpenRead();
				m_morkFile.Read();
				m_morkFile.ApplyUpdates();
			}
		}

		/// <summary>
		/// Reads the mork file into HistoryItem objects
		/// </summary>
		public void Read()
		{
			// Returns without change if OpenRead was not called or found no file.
			if (m_morkFile == null)
			{
				return;
			}

			// The Hashtable indexer gives null for a missing key, so a file without the history
			// table yields no items.
			Hashtable history = (Hashtable)m_morkFile.Tables["1:" + HistoryTable];
			if (history == null)
			{
				return;
			}

			foreach (string key in history.Keys)
			{
				Hashtable historyItem = (Hashtable)history[key];
				HistoryItem historyItemStruct = new HistoryItem();

				// Only the exact text "1" sets addToLocationBar; any other value, or none, leaves
				// it false.
				if (historyItem[Typed] != null && (string)historyItem[Typed] == "1")
				{
					historyItemStruct.addToLocationBar = true;
				}

				if (historyItem[LastPageVisited] != null && (string)historyItem[LastPageVisited] != String.Empty)
				{
					historyItemStruct.lastPageVisited = (string)historyItem[LastPageVisited];
				}

				if (historyItem[ByteOrder] != null && (string)historyItem[ByteOrder] != String.Empty)
				{
					historyItemStruct.byteOrder = (string)historyItem[ByteOrder];
				}

				if (historyItem[Referrer] != null && (string)historyItem[Referrer] != String.Empty)
				{
					historyItemStruct.referrer = (string)historyItem[Referrer];
				}

				if (historyItem[LastVisitDate] != null && (string)historyItem[LastVisitDate] != String.Empty)
				{
					historyItemStruct.lastVisitDate = (string)historyItem[LastVisitDate];
				}

				if (historyItem[FirstVisitDate] != null && (string)historyItem[FirstVisitDate] != String.Empty)
				{
					historyItemStruct.firstVisitDate = (string)historyItem[FirstVisitDate];
				}

				if (historyItem[VisitCount] != null && (string)historyItem[VisitCount] != String.Empty)
				{
					historyItemStruct.visitCount = (string)historyItem[VisitCount];
				}

				if (historyItem[Name] != null && (string)historyItem[Name] != String.Empty)
				{
					// The UTF-8 bytes of the stored text are decoded as UTF-16 little-endian, so
					// each pair of bytes becomes one char: "ab", bytes 0x61 0x62, becomes U+6261.
					// AddField with makeUnicode applies the reverse conversion on write.
					historyItemStruct.name = Encoding.Unicode.GetString(Encoding.UTF8.GetBytes((string)historyItem[Name]));
				}

				if (historyItem[Hostname] != null && (string)historyItem[Hostname] != String.Empty)
				{
					historyItemStruct.hostName = (string)historyItem[Hostname];
				}

				if (historyItem[Hidden] != null && (string)historyItem[Hidden] != String.Empty)
				{
					historyItemStruct.hidden = (string)historyItem[Hidden];
				}

				// URL is copied without checks, so a row lacking it gives a null url.
				historyItemStruct.url = (string)historyItem[URL];
				m_historyItems.Add(historyItemStruct);
			}
		}

		/// <summary>
		/// The items read or added so far
		/// </summary>
		public HistoryItem[] HistoryItems
		{
			// Returns a new array on each call; changing it does not change the list.
			get { return (HistoryItem[])m_historyItems.ToArray(typeof(HistoryItem)); }
		}

		/// <summary>
		/// Opens a mork file for writing
		/// </summary>
		public void OpenWrite()
		{
			// Replaces any MorkFile loaded by OpenRead; the list of items is kept.
			m_morkFile = new MorkFile(m_pathToHistoryFile);
			m_morkFile.OpenWrite();
		}

		/// <summary>
		/// Adds a history item to be serialized
		/// </summary>
		public void AddHistoryItem(string url, bool addToLocationBar)
		{
			// Only url and addToLocationBar are set; all other fields stay null and Write gives
			// them empty columns.
			HistoryItem historyItem = new HistoryItem();
			historyItem.url = url;
			historyItem.addToLocationBar = addToLocationBar;
			m_historyItems.Add(historyItem);
		}

		/// <summary>
		/// Writes the mork file
		/// </summary>
		public void Write()
		{
			// Requires OpenWrite first, since every step below goes through m_morkFile.
			Hashtable rows = new Hashtable();

			string tableId = "1:" + Oid.GetReferenceString(HistoryTableId);

			m_morkFile.Tables[tableId] = rows;
			m_morkFile.TableKindScope = TableKindHistory;
			m_morkFile.TableKinds[tableId] = "c";
			m_morkFile.RowScopes[tableId] = "9";

			m_morkFile.ColumnDictionary[TypedId] = Typed;
			m_morkFile.ColumnDictionary[LastPageVisitedId] = LastPageVisited;
			m_morkFile.ColumnDictionary[ByteOrderId] = ByteOrder;
			m_morkFile.ColumnDictionary[URLId] = URL;
			m_morkFile.ColumnDictionary[ReferrerId] = Referrer;
			m_morkFile.ColumnDictionary[LastVisitDateId] = LastVisitDate;
			m_morkFile.ColumnDictionary[FirstVisitDateId] = FirstVisitDate;
			m_morkFile.ColumnDictionary[VisitCountId] = VisitCount;
			m_morkFile.ColumnDictionary[NameId] = Name;
			m_morkFile.ColumnDictionary[HostnameId] = Hostname;
			m_morkFile.ColumnDictionary[HiddenId] = Hidden;
			m_morkFile.ColumnDictionary[HistoryTableId] = HistoryTable;
			m_morkFile.ColumnDictionary[TableKindHistoryId] = TableKindHistory;

			m_morkFile.AtomDictionary[HistoryTableId] = String.Empty;
	
			// Row keys count from 1 in uppercase hex, so the tenth item gets "A"; new atom keys
			// start at 129, written "81", just after the preset key "80".
			int outerId = 1;
			int dictionaryId = 129;

			foreach (HistoryItem historyItem in m_historyItems)
			{
				Hashtable row = new Hashtable();

				AddField(historyItem.url, row, URLId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				// Typed is written only for items meant for the location bar; otherwise the row
				// has no Typed column at all.
				if (historyItem.addToLocationBar)
				{
					AddField("1", row, TypedId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				}
				AddField(historyItem.lastPageVisited, row, LastPageVisitedId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.byteOrder, row, ByteOrderId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.referrer, row, ReferrerId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.lastVisitDate, row, LastVisitDateId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.firstVisitDate, row, FirstVisitDateId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.visitCount, row, VisitCountId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				// Name alone is passed with makeUnicode, reversing the conversion Read applied.
				AddField(historyItem.name, row, NameId, m_morkFile.AtomDictionary, true, ref dictionaryId);
				AddField(historyItem.hostName, row, HostnameId, m_morkFile.AtomDictionary, false, ref dictionaryId);
				AddField(historyItem.hidden, row, HiddenId, m_morkFile.AtomDictionary, false, ref dictionaryId);

				rows[String.Format(CultureInfo.InvariantCulture, "{0:X}", outerId++)] = row;
			}

			m_morkFile.Write();
		}

		/// <summary>
		/// Adds one column to a row. Null and empty values map the column to an empty string. When
		/// makeUnicode is set, other text is encoded as UTF-16 little-endian and those bytes are
		/// decoded as UTF-8 before the atom lookup, so the stored atom is the converted text. The
		/// text then reuses the key of an atom with equal value or takes dictionaryId in lowercase
		/// hex, which is then advanced.
		/// </summary>
		private void AddField(string field, Hashtable row, string rowId, StringDictionary atomDictionary, bool makeUnicode, ref int dictionaryId)
		{
			if (field == null)
			{
				field = String.Empty;
			}

			if (field != String.Empty)
			{
				if (makeUnicode)
				{
					field = Encoding.UTF8.GetString(Encoding.Unicode.GetBytes(field));
				}
				
				string key = null;
				// Linear scan, so repeated text such as a shared hostname is stored once.
				foreach (string innerKey in atomDictionary.Keys)
				{
					if (atomDictionary[innerKey] == field)
					{
						key = innerKey;
						break;
					}
				}

				if (key == null)
				{
					key = dictionaryId.ToString("x", CultureInfo.InvariantCulture);
					atomDictionary.Add(key, field);
					dictionaryId++;
				}

				row.Add(Oid.GetReferenceString(rowId), Oid.GetReferenceString(key));
			}
			else
			{
				row.Add(Oid.GetReferenceString(rowId), String.Empty);
			}
		}
	}
}
