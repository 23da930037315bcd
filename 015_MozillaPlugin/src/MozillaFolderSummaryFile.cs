/*
 * Reads and writes a mork folder summary file as a table of MozillaFolderSummary objects keyed by
 * file path. Read loads the file through MorkFile, applies its updates, and copies each row of the
 * folder table into a new summary, parsing numeric columns from hex text. Write does not read the
 * existing file: it opens a MorkFile for writing, fills its column and atom dictionaries, turns
 * every summary into a row of column-to-atom references, and writes the result. The Summaries
 * table is the state shared by the two, so callers can Read, edit or replace entries, then Write.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Specialized;

using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// Parse's Mozilla's .msf file
	/// </summary>
	public class MozillaFolderSummaryFile
	{
		/// <summary>
		/// Path used both as the source for Read and as the target for Write.
		/// </summary>
		private string m_filePath;
		/// <summary>
		/// Maps the case-corrected file path of each folder to its MozillaFolderSummary; Read adds
		/// to it and Write serializes every value in it.
		/// </summary>
		private Hashtable summaries;

		/// <summary>
		/// Creates a new MozillaFolderSummaryFile object
		/// </summary>
		public MozillaFolderSummaryFile(string filePath)
		{
			m_filePath = filePath;
			this.summaries = new Hashtable();
		}

		public Hashtable Summaries
		{
			get 
			{
				return summaries;
			}
			set 
			{
				summaries = value;
			}
		}

		/// <summary>
		/// True only when the row has the column, its value is not null and its text is not empty;
		/// a value that is not a string makes the cast throw.
		/// </summary>
		protected bool IsValid(Hashtable folderSummary, string schemaItem)
		{
			return folderSummary.ContainsKey(schemaItem) && 
				folderSummary[schemaItem] != null && (string)folderSummary[schemaItem] != String.Empty;
		}

		/// <summary>
		/// Reads the mork file into MozillaFolderSummary objects
		/// </summary>
		public void Read()
		{
			// A missing file leaves Summaries as it was, with no error.
			if (!FileEx.Exists(m_filePath))
			{
				return;
			}

			// OpenRead, Read and ApplyUpdates run in this order before Tables is consulted.
			MorkFile morkFile = new MorkFile(m_filePath);
			morkFile.OpenRead();
			morkFile.Read();
			morkFile.ApplyUpdates();

			// Tables are keyed by a "1:" scope prefix and the table name; without the folder table
			// nothing is added.
			if (morkFile.Tables.ContainsKey("1:" + MorkFolderSummarySchema.FolderSummaryTable))
			{
				Hashtable folderSummaries = (Hashtable)morkFile.Tables["1:" + MorkFolderSummarySchema.FolderSummaryTable];
				foreach (string key in folderSummaries.Keys)
				{
					Hashtable folderSummary = (Hashtable)folderSummaries[key];
					MozillaFolderSummary mozillaFolderSummary = new MozillaFolderSummary();

					// Each column is copied only when IsValid holds, so absent or empty columns
					// keep the defaults of MozillaFolderSummary.
					if (IsValid(folderSummary, MorkFolderSummarySchema.CharSet))
					{
						mozillaFolderSummary.CharSet = (string)folderSummary[MorkFolderSummarySchema.CharSet];
					}
					
					if (IsValid(folderSummary, MorkFolderSummarySchema.FolderName))
					{
						mozillaFolderSummary.FolderName = (string)folderSummary[MorkFolderSummarySchema.FolderName];
					}
					
					if (IsValid(folderSummary, MorkFolderSummarySchema.FilePath))
					{
						mozillaFolderSummary.FilePath = (string)folderSummary[MorkFolderSummarySchema.FilePath];
					}
					
					if (IsValid(folderSummary, MorkFolderSummarySchema.OnlineName))
					{
						mozillaFolderSummary.OnlineName = (string)folderSummary[MorkFolderSummarySchema.OnlineName];
					}
					
					// Numeric columns hold hex digits without a prefix, the form Write produces
					// with {0:X}; "0x" is prepended before ConvertToNumber, so stored text "1A" is
					// passed as "0x1A".
					if (IsValid(folderSummary, MorkFolderSummarySchema.Flags))
					{
						mozillaFolderSummary.Flags = (int)SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.Flags]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.TotalMsgs))
					{
						mozillaFolderSummary.TotalMsgs = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.TotalMsgs]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.TotalUnreadMsgs))
					{
						mozillaFolderSummary.TotalUnreadMsgs = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.TotalUnreadMsgs]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.PendingUnreadMsgs))
					{
						mozillaFolderSummary.PendingUnreadMsgs = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.PendingUnreadMsgs]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.PendingMsgs))
					{
						mozillaFolderSummary.PendingMsgs = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.PendingMsgs]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.ExpungedBytes))
					{
						mozillaFolderSummary.ExpungedBytes = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.ExpungedBytes]);
					}

					if (IsValid(folderSummary, MorkFolderSummarySchema.FolderSize))
					{
						mozillaFolderSummary.FolderSize = SettingsConverter.ConvertToNumber("0x" + (string)folderSummary[MorkFolderSummarySchema.FolderSize]);
					}

					// Entries are keyed by the path with its case corrected, so a later row with
					// the same path replaces an earlier one.
					if (mozillaFolderSummary.FilePath != null)
					{
						summaries[PathEx.GetCorrectCaseForPath(mozillaFolderSummary.FilePath)] = mozillaFolderSummary;
					}
				}
			}
		}

		/// <summary>
		/// Take the MozillaFolderSummary objects, and serialize them into the
		/// msf mork format
		/// </summary>
		public void Write()
		{
			// The MorkFile starts empty for writing; every table, dictionary and row it will write
			// is set below before morkFile.Write runs.
			MorkFile morkFile = new MorkFile(m_filePath);

			morkFile.OpenWrite();

			Hashtable rows = new Hashtable(Summaries.Count);

			// The table key uses the same "1:" prefix that Read looks up.
			string tableId = "1:" + Oid.GetReferenceString(MorkFolderSummarySchema.FolderSummaryTableId);

			morkFile.Tables[tableId] = rows;
			morkFile.TableKindScope = MorkFolderSummarySchema.TableKindFolders;
			morkFile.TableKinds[tableId] = "c";
			morkFile.RowScopes[tableId] = "9";

			// Preset atoms: field text equal to one of these values reuses its key instead of
			// taking a new one, so a zero count formatted as "0" becomes a reference to "80".
			morkFile.AtomDictionary["80"] = "0";
			morkFile.AtomDictionary["81"] = String.Empty;
			morkFile.AtomDictionary["82"] = "4";
			morkFile.AtomDictionary["83"] = "1";
			morkFile.AtomDictionary["84"] = "2";

			morkFile.ColumnDictionary[MorkFolderSummarySchema.CharSetId] = MorkFolderSummarySchema.CharSet;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.FolderNameId] = MorkFolderSummarySchema.FolderName;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.FilePathId] = MorkFolderSummarySchema.FilePath;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.FlagsId] = MorkFolderSummarySchema.Flags;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.TotalMsgsId] = MorkFolderSummarySchema.TotalMsgs;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.TotalUnreadMsgsId] = MorkFolderSummarySchema.TotalUnreadMsgs;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.PendingUnreadMsgsId] = MorkFolderSummarySchema.PendingUnreadMsgs;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.PendingMsgsId] = MorkFolderSummarySchema.PendingMsgs;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.ExpungedBytesId] = MorkFolderSummarySchema.ExpungedBytes;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.FolderSizeId] = MorkFolderSummarySchema.FolderSize;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.FolderSummaryTableId] = MorkFolderSummarySchema.FolderSummaryTable;
			morkFile.ColumnDictionary[MorkFolderSummarySchema.TableKindFoldersId] = MorkFolderSummarySchema.TableKindFolders;

			// Row keys count from 1 in uppercase hex, so the tenth summary gets key "A"; new atom
			// keys start at 135, written "87", past the preset ones.
			int outerId = 1;
			int dictionaryId = 135;

			// Summaries is a Hashtable, so rows are numbered in its enumeration order, not in the
			// order entries were added.
			foreach (MozillaFolderSummary folderSummary in Summaries.Values)
			{
				Hashtable row = new Hashtable();

				AddField(folderSummary.CharSet, row, MorkFolderSummarySchema.CharSetId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(folderSummary.FolderName, row, MorkFolderSummarySchema.FolderNameId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(folderSummary.FilePath, row, MorkFolderSummarySchema.FilePathId, morkFile.AtomDictionary, ref dictionaryId);
				// Numbers are written as uppercase hex with no prefix, the form Read expects.
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.Flags), row, MorkFolderSummarySchema.FlagsId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.TotalMsgs), row, MorkFolderSummarySchema.TotalMsgsId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.TotalUnreadMsgs), row, MorkFolderSummarySchema.TotalUnreadMsgsId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.PendingUnreadMsgs), row, MorkFolderSummarySchema.PendingUnreadMsgsId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.PendingMsgs), row, MorkFolderSummarySchema.PendingMsgsId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.ExpungedBytes), row, MorkFolderSummarySchema.ExpungedBytesId, morkFile.AtomDictionary, ref dictionaryId);
				AddField(String.Format(CultureInfo.InvariantCulture, "{0:X}", folderSummary.FolderSize), row, MorkFolderSummarySchema.FolderSizeId, morkFile.AtomDictionary, ref dictionaryId);

				rows[String.Format(CultureInfo.InvariantCulture, "{0:X}", outerId++)] = row;
			}

			// Runs only after every row is in the table and both dictionaries are filled.
			morkFile.Write();
		}

		/// <summary>
		/// Adds one column to a row: a null or empty value maps the column to an empty string;
		/// other text reuses the key of an atom with equal value, or is stored under dictionaryId
		/// in lowercase hex, which is then advanced. Column and atom keys both pass through
		/// Oid.GetReferenceString. Adding the same column twice to one row throws, since
		/// Hashtable.Add rejects duplicate keys.
		/// </summary>
		private void AddField(string field, Hashtable row, string rowId, StringDictionary atomDictionary, ref int dictionaryId)
		{
			if (field == null)
			{
				field = String.Empty;
			}

			if (field != String.Empty)
			{
				string key = null;
				// Linear scan over all atoms for each field, so identical text across summaries
				// shares one atom.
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
