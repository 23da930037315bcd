using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// Write and read mork files
	/// </summary>
	public class MorkFile
	{
		private const String	MorkHeader1_4				= "// <!-- <mdb:mork:z v=\"1.4\"/> -->";
		private const String	ColumnTableHeader			= "< <(a=c)> // (f=iso-8859-1)";
		private const String	CommentString				= "//";
		private const String	TableKind					= "k";
		private const String	TableKindCellFormat			= "(k{0})";
		private const String	RowScope					= "s";
		private const Char		DictStart					= '<';
		private const Char		DictEnd						= '>';
		private const Char		RowStart					= '[';
		private const Char		RowEnd						= ']';
		private const Char		TableStart					= '{';
		private const Char		TableEnd					= '}';
		private const Char		IdSeparator					= ':';
		private const Char		GroupDelimiter				= '@';
		private const Char		AddUpdate					= '+';
		private const Char		CutUpdate					= '-';
		private const Char		PutUpdate					= '!';
		
		private const String	GroupDelimiterSequence		= "@$$";
		private const String	GroupDelimiterSequenceLongBegin	= "@$${";
		private const String	GroupDelimiterSequenceLongEnd	= "@$$}";
		private const String	GroupDelimiterIdStart		= "{@";
		private const String	GroupDelimiterIdEnd			= "}@";

		private const String	CellCommentRegex			= "\\([^)]*//.*\\)";

		private String			m_file						= null;
		private StreamReader	m_reader					= null;
		private StreamWriter	m_writer					= null;
		private StringDictionary m_atomDictionary			= new StringDictionary();
		private StringDictionary m_columnDictionary			= new StringDictionary();
		private Hashtable		m_tables					= new CaseInsensitiveHashtable();
		private Hashtable		m_unresolvedTables			= new CaseInsensitiveHashtable();
		private Hashtable		m_tableKinds				= new CaseInsensitiveHashtable();
		private Hashtable		m_rowScopes					= new CaseInsensitiveHashtable();
		private String			m_tableKindScope			= String.Empty;
		private ArrayList		m_updates					= new ArrayList();
		private Boolean			m_dict					  	= false;
		private Boolean			m_metaInfo				 	= false;
		private Boolean			m_table						= false;
		private Boolean			m_row						= false;
		private Boolean			m_group						= false;
		private String			m_currentTableId			= null;
		private String			m_currentRowId				= null;
		private String			m_currentGroupId			= null;
		private Oid.ELiteralType m_literalType				= Oid.ELiteralType.atom;

		private Char[]			IdSeparators				= new Char[] {' ', '\t', '\n', '<', '{', '[', ']', '('};

		#region Public

		/// <summary>
		/// Create a MorkFile object based for a specified file
		/// </summary>
		/// <param name="file"></param>
		public MorkFile(String file)
		{
			// Hang on to file
			m_file	= file;
		}

		/// <summary>
		/// Get the path to the parsed file
		/// </summary>
		public String Path
		{
			get { return m_file; }
		}

		/// <summary>
		/// Get the atom dictionary
		/// </summary>
		public StringDictionary AtomDictionary
		{
			get { return m_atomDictionary; }
		}

		/// <summary>
		/// Get the column dictionary
		/// </summary>
		public StringDictionary ColumnDictionary
		{
			get { return m_columnDictionary; }
		}

		/// <summary>
		/// Get the list of tables
		/// </summary>
		public Hashtable Tables
		{
			get { return m_tables; }
		}

		/// <summary>
		/// Get the list of rows that could not be resolved due to an invalid
		/// column/atom
		/// </summary>
		public Hashtable UnresolvedTables
		{
			get { return m_unresolvedTables; }
		}

		/// <summary>
		/// Get the list of table kinds
		/// </summary>
		public Hashtable TableKinds
		{
			get { return m_tableKinds; }
		}

		/// <summary>
		/// Get the list of all the row scopes
		/// </summary>
		public Hashtable RowScopes
		{
			get { return m_rowScopes; }
		}

		/// <summary>
		/// Get/set the default scope/namespace of all TableKinds
		/// </summary>
		public String TableKindScope
		{
			get { return m_tableKindScope; }
			set { m_tableKindScope = value; }
		}

		/// <summary>
		/// Open the specified file to read
		/// </summary>
		public void OpenRead()
		{
			Stream stream		= FileEx.OpenRead(m_file);
			m_reader			= new StreamReaderEx(stream);

			// First line must read back as:
			//     // <!-- <mdb:mork:z v="1.4"/> -->

			String header		= m_reader.ReadLine();

			// Only the 1.4 header line is accepted; any other first line, including an empty file,
			// is rejected.
			if (header != MorkHeader1_4)
			{
				throw new IOException("Not a valid mork file");
			}
		}

		/// <summary>
		/// Open the specified file to write
		/// </summary>
		public void OpenWrite()
		{
			// FileMode.Create truncates an existing file, so OpenWrite must not be called on a
			// file that still needs to be read.
			m_writer			= new StreamWriterEx(new FileStreamEx(m_file, FileMode.Create));
			m_writer.WriteLine(MorkHeader1_4);
		}

		/// <summary>
		/// Read the specified for the relevant info
		/// </summary>
		public void Read()
		{
			String				line			= null;

			while (true)
			{
				// Read a line from the input file stream
				line = m_reader.ReadLine();

				// Merge continued lines (end with a backslash)
				line = GetContinuedLines(line);

				// Checks for end of file
				if (line == null)
				{
					break;
				}

				// Remove leading and trailing spaces
				line = line.Trim();

				// Remove comments
				line = RemoveComments(line);

				// Parse the line for the meaningful information
				for(Int32 i = 0; i < line.Length; i++)
				{
					switch (line[i])
					{
						default:
							// Ignore spaces, pad characters, literal characters, cell seperators
							break;

						case DictStart:
							// This is a new column/atom dictionary.  If this is a 
							// group update, the following rows occur inside a new
							// dictionary and should be added to the current update.
							// Otherwise set the current update to null
							if (m_dict)
							{
								// This is a new metainfo section
								m_metaInfo	= true;
								break;
							}
							if (CurrentUpdate != null)
							{
								CurrentUpdate.LiteralType = Oid.ELiteralType.atom;
							}
							m_literalType	= Oid.ELiteralType.atom;
							m_dict = true;
							break;

						case DictEnd:
							// This is the end of a dictionary or its metainfo
							if (m_metaInfo)
							{
								m_metaInfo	= false;
								break;
							}
							m_dict = false;
							break;

						case TableStart:
							// This is TableMetaInfo, not a tableId
							if (m_table)
							{
								m_metaInfo = true;
								break;
							}

							i = HandleTableId(line, i);
							m_table = true;
							break;
						
						case TableEnd:
							// This is the end of the metainfo defition
							if (m_metaInfo)
							{
								m_metaInfo = false;
								break;
							}

							m_table = false;
							m_currentTableId = null;
							break;

						case RowStart:
							// This is a new row
							i = HandleRowId(line, i);
							m_row = true;
							break;

						case RowEnd:
							// This is the end of a row
							m_currentRowId = null;
							m_row = false;
							break;

						case GroupDelimiter:
							// This is the start of a group
							if (IsGroupStart(line.Substring(i, GroupDelimiterSequenceLongBegin.Length)))
							{
								i = HandleGroupIdBegin(line, i);
								m_group = true;
							}

							// This is the end of a group
							else if (IsGroupEnd(line.Substring(i, GroupDelimiterSequenceLongEnd.Length)))
							{
								i = HandleGroupIdEnd(line, i);

								// Load the dictionary from the update
								MorkUpdate update = CurrentUpdate;
								if (update != null)
								{
									foreach (String key in update.AtomDictionary.Keys)
									{
										AtomDictionary[key] = update.AtomDictionary[key];
									}
								}

								m_currentTableId = null;
								m_group = false;
								m_currentGroupId = null;
							}
							break;

						// A cell without an '=' and without a closing paren continues on the next
						// line. The line is rebuilt from the '(' onward and i is reset to 0, so
						// HandleCell always starts at the paren.
						case '(':
							// This is a new cell
							if (CellIsContinued(line, i))
							{
								// This cell continues on the next line, so read the 
								// next line and append it to the end of the current 
								// line
								String nextLine = m_reader.ReadLine();
								// ReadLine returns null at end of file, and TrimStart would then
								// throw; a cell left open at the end of the file is not handled.
								nextLine = nextLine.TrimStart();
								line = line.Substring(i) + nextLine;
								line = GetContinuedLines(line);
								line = RemoveComments(line);
								i = 0;
							}
							i = HandleCell(line, i);
							break;

						case AddUpdate:
							// Add the specified table to the update
							if (m_currentGroupId != null && m_currentTableId != null)
							{
								// Groups record the operation per table id, so a later '+', '-' or
								// '!' inside the same table of a group overwrites an earlier one.
								CurrentUpdate.TableOperations[m_currentTableId] = MorkUpdate.EUpdateOperation.Add;
							}
							break;

						case CutUpdate:
							// Items removed from a parent.  If this is a group
							// update, remove the row from the update
							if (m_currentGroupId != null && m_currentTableId != null)
							{
								CurrentUpdate.TableOperations[m_currentTableId] = MorkUpdate.EUpdateOperation.Cut;
							}
							break;

						case PutUpdate:
							// Items update (change).
							if (m_currentGroupId != null && m_currentTableId != null)
							{
								CurrentUpdate.TableOperations[m_currentTableId] = MorkUpdate.EUpdateOperation.Put;
							}
							break;
					}
				}
			}

			// Close the morkfile
			m_reader.Close();
			m_reader = null;
		}

		/// <summary>
		/// Write the specified file
		/// </summary>
		public void Write()
		{
			// Write the dictionaries
			WriteColumnDictionaryHeader();
			WriteCells(m_columnDictionary);
			WriteDictionaryClose();
			WriteAtomDictionaryHeader();
			WriteCells(m_atomDictionary);
			WriteDictionaryClose();

			// Write the tables/rows
			foreach (String key in Tables.Keys)
			{
				WriteTable(key, (Hashtable) Tables[key]);
			}

			// Close the morkfile
			m_writer.Close();
			m_writer = null;
		}

		public void ApplyUpdates()
		{
			Hashtable lastTableUpdates = new Hashtable();

			// Apply the updates
			foreach (MorkUpdate update in m_updates)
			{
				foreach (String tableName in update.Tables.Keys)
				{
					// Create a hashtable of the tables modified by a cut operation
					// because if we have 'cut', 'add' then all of the cells that
					// shouldn't be cut will already be added to the table.
					if (!lastTableUpdates.ContainsKey(tableName))
					{
						lastTableUpdates[tableName] = new Hashtable();
					}

					// Get a reference to the table to modify
					Hashtable updateTable = (Hashtable) update.Tables[tableName];
					Hashtable table = null;

					// Grab the table operation
					MorkUpdate.EUpdateOperation op = (MorkUpdate.EUpdateOperation) update.TableOperations[tableName];
					switch (op)
					{
						case MorkUpdate.EUpdateOperation.Add:
							if (Tables.ContainsKey(tableName))
							{
								table = (Hashtable) Tables[tableName];
							}
							else
							{
								// Hmm, the operation was add (+) but the table doesn't 
								// exist, so assume its an implicit 'add'.
								table = AddTable(tableName);
							}

							foreach (String rowName in updateTable.Keys)
							{
								// Matches row ids across namespaces. For example, a row written
								// with a short id in one update can match the fully scoped id
								// already in the table.
								String foundRowId = FindMatchingRowId(rowName, tableName, table, tableName);
								if (foundRowId == null)
								{
									foundRowId = rowName;
								}

								Hashtable dst_row = null;
								if (!table.ContainsKey(foundRowId))
								{
									dst_row = new CaseInsensitiveHashtable();
									table[foundRowId] = dst_row;
								}
								else
								{
									dst_row = (Hashtable) table[foundRowId];
								}

								Hashtable row = (Hashtable) updateTable[rowName];

								// Grab the row operation
								MorkUpdate.EUpdateOperation rowOp = (MorkUpdate.EUpdateOperation) update.RowOperations[rowName];

								// If the operation is Cut and there are no cells, then
								// delete this row
								if (row.Count == 0 && rowOp == MorkUpdate.EUpdateOperation.Cut)
								{
									table.Remove(foundRowId);
								}
								else
								{
									foreach (String key in row.Keys)
									{
										dst_row[key] = row[key];
									}
								}
							}
							break;

						case MorkUpdate.EUpdateOperation.Cut:
							// This is really, 'Remove from parent' operation
							table = (Hashtable) Tables[tableName];

							foreach (String rowName in updateTable.Keys)
							{
								// Set by the loop above for every table in this update, so the
								// cast never sees null.
								Hashtable lastTable = (Hashtable) lastTableUpdates[tableName];

								// If we already modified this table, then 
								// skip.  We are trying to catch a 'cut' 
								// operation that comes after an 'add'
								if (!lastTable.ContainsKey(rowName))
								{

									String foundRowId = FindMatchingRowId(rowName, tableName, table, tableName);
									if (foundRowId != null)
									{
										// Update last
										lastTable[rowName] = true;
								
										table.Remove(foundRowId);
							
										// If this row is unresolved, remove it.
										if (UnresolvedTables.ContainsKey(tableName))
										{
											Hashtable dict = (Hashtable) UnresolvedTables[tableName];
											if (dict.ContainsKey(foundRowId))
											{
												dict.Remove(foundRowId);
											}
										}
									}
								}
							}
							break;

						case MorkUpdate.EUpdateOperation.Put:
							// This is really, change the cells but ignore the ones from
							// the parent record.  This is flaky and makes assumptions that
							// all commands follow with 'put' modify the whole row regardless
							// of if the row is different or not
							table = (Hashtable) Tables[tableName];
							
							foreach (String rowName in updateTable.Keys)
							{
								Hashtable updateRow = (Hashtable) updateTable[rowName];
									
								String foundRowId = FindMatchingRowId(rowName, tableName, table, tableName);
								if (foundRowId == null)
								{
									foundRowId = rowName;
								}

								Hashtable row = (Hashtable) table[foundRowId];

								// Clear all cells in the row
								foreach (String key in new ArrayList(row.Keys))
								{
									row[key] = String.Empty;
								}

								// Set the cells that should be changed
								foreach (String key in updateRow.Keys)
								{
									row[key] = updateRow[key];
								}
							}
							break;
					}
				}
			}

			// Resolve all unresolved rows
			foreach (String tableName in UnresolvedTables.Keys)
			{
				Hashtable unresolvedTable = (Hashtable) UnresolvedTables[tableName];
				Hashtable completeTable = (Hashtable) Tables[tableName];

			 	foreach (String rowId in unresolvedTable.Keys)
				{
					Hashtable row = (Hashtable) unresolvedTable[rowId];					
					// Rows missing from the complete table (cut or never created) are skipped, and
					// references that still fail to resolve are dropped.
					Hashtable completeRow = (Hashtable) completeTable[rowId];
					if (completeRow != null)
					{
						foreach (Oid cell in row.Keys)
						{
							Oid column = (Oid) row[cell];

							String resCell = cell.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
							String resColumn = column.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.atom);

							if (resCell != null && resColumn != null)
							{
								completeRow[resCell] = resColumn;
							}
						}
					}
				}
			}
		}

		#endregion

		#region Static

		/// <summary>
		/// Reverses EscapeInvalidCharacters. "\x" yields x, and a run such as "$c3$a9" is gathered
		/// into one byte array before UTF-8 decoding, so multi-byte characters come back whole.
		/// </summary>
		public static String ReplaceEscapedCharacters(String morkEncodedString)
		{
			StringBuilder replacedString = new StringBuilder(morkEncodedString.Length);

			StringReader stringReader = new StringReader(morkEncodedString);

			Int32 chval;
			while ((chval = stringReader.Read()) != -1)
			{
				Char ch = (Char) chval;
				if (ch == '\\')
				{
					// Ignore the quote character (won't be here if quote continuation is implemented)
					Int32 nextChar = stringReader.Read();
					if (nextChar != -1)
					{
						replacedString.Append((Char) nextChar);
					}
				}
				else if (ch == '$')
				{
					// Grab all bytes until a non dollar sign pair
					ArrayList arr = new ArrayList();

					Boolean first = true;
					do
					{
						if (!first)
						{
							// Dump the dollar sign
							stringReader.Read();
						}
						first = false;

						Int32 hd = stringReader.Read();
						Int32 ld = stringReader.Read();

						// A '$' with fewer than two characters left adds no byte; Byte.Parse
						// throws on non-hex digits.
						if (hd != -1 &&
							ld != -1)
						{
							arr.Add(Byte.Parse(new String(new Char[] {(Char) hd, (Char) ld}), 
								NumberStyles.HexNumber, 
								CultureInfo.InvariantCulture));
						}
						
					}
					while (stringReader.Peek() == '$');

					// Grab the bytes in an array
					Byte[] bytes = (Byte[]) arr.ToArray(typeof(Byte));

					// Re-encode the bytes
					String chars = Encoding.UTF8.GetString(bytes);

					// Add it!
					replacedString.Append(chars);
				}
				else
				{
					replacedString.Append(ch);
				}
			}

			return replacedString.ToString();
		}

		/// <summary>
		/// Based on http://developer.mozilla.org/en/docs/Mork#Cell_Values
		/// </summary>
		public static String EscapeInvalidCharacters(String value)
		{
			value = value.Replace("\r\n", "\n");
			value = value.Replace("\r", "\n");

			StringBuilder newValue = new StringBuilder(value.Length);

			StringReader stringReader = new StringReader(value);

			Int32 chval;
			while ((chval = stringReader.Read()) != -1)
			{
				Char ch = (Char) chval;
				if (ch == '\\' ||
					ch == ')' ||
					ch == '$')
				{
					// Escape these charaters
					newValue.Append('\\');
					newValue.Append(ch);
				}
				else if (chval < 33 ||
						 chval > 127)
				{
					// Cast as UTF8 encoded bytes
					Byte[] bytes = Encoding.UTF8.GetBytes(new String(ch, 1));

					// Append all the bytes with escape characters
					foreach (Byte b in bytes)
					{						
						newValue.Append('$');
						newValue.Append(b.ToString("x2", CultureInfo.InvariantCulture));
					}
				}
				else
				{
					newValue.Append(ch);
				}
			}

			return newValue.ToString();
		}

		#endregion

		#region Private matching functions

		private string GetDefaultRowNamespace(string tableId)
		{
			return Oid.GetNamespace(tableId);
		}

		private string FindMatchingRowId(string lookForRowId, string lookForTableId, Hashtable lookInTable, string lookInTableId)
		{
			string rowNamespace		  = GetDefaultRowNamespace(lookForTableId);
			string defaultRowNamespace = GetDefaultRowNamespace(lookInTableId);

			string matchingRowId = null;
			foreach (string rowId in lookInTable.Keys)
			{
				if (Oid.CompareIds(lookForRowId, rowNamespace, rowId, defaultRowNamespace))
				{
					matchingRowId = rowId;
					break;
				}
			}
			return matchingRowId;
		}

		#endregion

		#region Private

		/// <summary>
		/// Any '=' from the cell start to the end of the line counts, even one in a later cell, so
		/// only cells without an '=' anywhere on the rest of the line can be treated as continued.
		/// </summary>
		private Boolean CellIsContinued(String line, Int32 index)
		{
			Boolean continued = true;

			// Find an equals sign
			Int32 end = line.IndexOf('=', index);
			if (end != -1)
			{
				// If we have an '=', ignore this whole concept
				continued = false;
			}

			else
			{
				// If the cell has the ending parenthesis (not escaped)
				Int32 end2 = GetCellEndIndex(line, index);

				if (end2 == -1)
				{
					continued = true;
				}
				else
				{
					continued = false;
				}
			}

			return continued;
		}

		private void WriteColumnDictionaryHeader()
		{
			m_writer.WriteLine(ColumnTableHeader);
			m_writer.Write("  ");
		}

		private void WriteAtomDictionaryHeader()
		{
			m_writer.Write(DictStart);
		}

		private void WriteCells(StringDictionary dict)
		{
			Int32 currentLen = 0;

			foreach (String key in dict.Keys)
			{
				String value = EscapeInvalidCharacters(dict[key]);
				MorkCell cell = new MorkCell(key, value);

				String fullCell = cell.FullCell;
				// Dictionary lines wrap at 68 columns after the two-space indent. Cells longer
				// than 78 characters are split at the '=', and the value is wrapped with trailing
				// backslashes.
				if ((currentLen + fullCell.Length) > 68)
				{
					// Cell is too long to be on 1 line, could also be multiple
					// lines, so try and find the '=' and split the lines accordingly
					if (fullCell.Length > 78 && fullCell.IndexOf('=') >= 0)
					{
						Int32 split = fullCell.IndexOf('=');
						String left = fullCell.Substring(0, split);
						if (currentLen + left.Length > 68)
						{
							m_writer.WriteLine();
							m_writer.Write("  ");
							m_writer.Write(left);
						}
						else
						{
							m_writer.Write(left);
						}
						m_writer.WriteLine();
						m_writer.Write("    ");

						String right = fullCell.Substring(split);
						Int32 maxLineLen = 74;

						if (right.Length > 74)
						{
							// Since a dollar sign must come in 2s, make sure they 
							// fall associated together.  If the earlier character is
							// a backslash, add it as well.
							for (; maxLineLen > 0 && right[maxLineLen] == '\\'; maxLineLen--)
							{
							}
						}

						while (right != String.Empty)
						{
							String buffer	= right.Substring(0, Math.Min(right.Length, maxLineLen));
							if (maxLineLen > right.Length)
							{
								right = String.Empty;
							}
							else
							{
								right		= right.Substring(maxLineLen);
							}

							// See if we have an odd dollar sign at the end
							if (buffer.Length > 1 && buffer[buffer.Length-1] == '$')
							{
								right = buffer[buffer.Length-1] + right;
								buffer= buffer.Substring(0, buffer.Length-1);
								maxLineLen--;
							}

							// See if we have a double dollar
							else if (buffer.Length > 2 && buffer[buffer.Length-2] == '$')
							{
								right = String.Format("{0}{1}{2}", buffer[buffer.Length-2], 
												buffer[buffer.Length-1], right);
								buffer= buffer.Substring(0, buffer.Length-2);
								maxLineLen -= 2;
							}

							// Write half the cell
							m_writer.Write(buffer);
							if (right != String.Empty)
							{
								m_writer.Write('\\');
								m_writer.WriteLine();
							}
							

							// Tracks the column after the indent so the next cell knows how much
							// room remains on the line.
							currentLen			= buffer.Length + (80 - maxLineLen);
							maxLineLen			= 78;

							if (right.Length > maxLineLen)
							{
								for (; maxLineLen > 0 && right[maxLineLen] == '\\'; maxLineLen--)
								{
								}
							}

							// Keep reducing until it is resolved
						}
					}
					else
					{
						// Start new line
						m_writer.WriteLine();
						m_writer.Write("  ");
						m_writer.Write(fullCell);
						currentLen = fullCell.Length;
					}
				}
				else
				{
					// Cell fits, just move on
					m_writer.Write(fullCell);
					currentLen += fullCell.Length;
				}
			}
		}

		private void WriteSortedCells(Hashtable dict)
		{
			Int32 currentLen = 0;

			String[] keys = new String[dict.Keys.Count];
			dict.Keys.CopyTo(keys, 0);
		
			// Cells are sorted by Oid order, and rows by string order below, so output is stable
			// across runs of the same data.
			Array.Sort(keys, new Oid.OidComparer());

			foreach (String key in keys)
			{
				String value	= EscapeInvalidCharacters((String) dict[key]);

				MorkCell cell = new MorkCell(key, value);

				String fullCell = cell.FullCell;
				// Row cells wrap at 70 columns and continue with a four-space indent.
				if ((currentLen + fullCell.Length) > 70)
				{
					// Start new line
					m_writer.WriteLine();
					m_writer.Write("    ");
					m_writer.Write(fullCell);
					currentLen = fullCell.Length;
				}
				else
				{
					// Cell fits, just move on
					m_writer.Write(fullCell);
					currentLen += fullCell.Length;
				}
			}
		}

		private void WriteDictionaryClose()
		{
			m_writer.WriteLine(DictEnd);
			m_writer.WriteLine();
		}

		private void WriteTable(String id, Hashtable table)
		{
			m_writer.Write(TableStart);
			m_writer.Write(id);
			m_writer.Write(' ');

			// The table meta block is written only when a kind or a row scope was recorded for
			// this id.
			if (TableHasMetaInfo(id))
			{
				m_writer.Write(TableStart);
				if (TableKinds.ContainsKey(id))
				{
					// Every table kind is written using the single TableKindScope column, looked
					// up in the column dictionary, not the kind stored per table.
					String lookupId  = Oid.Lookup(TableKindScope, ColumnDictionary, Oid.ELiteralType.column);
					
					String kindCell = String.Format(TableKindCellFormat, lookupId);
					m_writer.Write(kindCell);
				}
				if (RowScopes.ContainsKey(id))
				{
					MorkCell scopeCell = new MorkCell(RowScope, (String) RowScopes[id]);
					m_writer.Write(scopeCell.FullCell);
				}
				m_writer.Write(TableEnd);
			}

			// Write and sort the rows
			String[] keys = new String[table.Keys.Count];
			table.Keys.CopyTo(keys, 0);

			Array.Sort(keys);

			foreach (String rowKey in keys)
			{
				m_writer.WriteLine();
				m_writer.Write("  ");
				m_writer.Write(RowStart);
				m_writer.Write(rowKey);
					
				Hashtable row = (Hashtable) table[rowKey];
				WriteSortedCells(row);

				m_writer.Write(RowEnd);
			}

			m_writer.WriteLine(TableEnd);
		}

		private Boolean TableHasMetaInfo(String id)
		{
			if (TableKinds.ContainsKey(id) ||
				RowScopes.ContainsKey(id))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// If any cell on the line contains "//", the whole line is kept, including any real
		/// comment after it.
		/// </summary>
		private String RemoveComments(String line)
		{
			// It is not enough to just locate the first '//', the point could
			// be anywhere in a string

			Int32 index		= line.IndexOf(CommentString);
			if (index != -1 && !IsCommentInCell(line))
			{
				return line.Substring(0, index);
			}
			return line;
		}

		private Boolean IsCommentInCell(string line)
		{
			// Find comment inside a cell
			Boolean isMatch			= Regex.IsMatch(line, CellCommentRegex);
			return isMatch;
		}

		private Int32 HandleCell(String line, Int32 index)
		{
			// end points at ')'. For example, "(a=b)" at index 0 gives end 4 and length 3, so the
			// cell text is "a=b".
			Int32 end			= GetCellEndIndex(line, index);

			// Move end-index offset add one to include close paren
			Int32 length		= (end-index)-1;

			MorkCell morkCell = new MorkCell(line.Substring(index+1, length));

			// Replace the escaped characters in the right side
			morkCell.Right = ReplaceEscapedCharacters(morkCell.Right);

			ProcessCell(morkCell);

			return end;
		}

		/// <summary>
		/// Find the end cell, ignoring escaped characters
		/// </summary>
		/// <param name="line"></param>
		/// <param name="startIndex"></param>
		/// <returns></returns>
		private Int32 GetCellEndIndex(String line, Int32 startIndex)
		{
			// Find a cell close paren
			Int32 endIndex = -1;

			// Returns -1 when no unescaped ')' remains on the line; callers treat that as a cell
			// that continues on the next line.
			while (endIndex == -1)
			{
				endIndex = line.IndexOf(')', startIndex);
				if (endIndex == -1)
				{
					break;
				}

				// Check to see if it is escaped
				Boolean escaped = false;

				// Counts the run of backslashes just before the ')': an odd count means the paren
				// is escaped, an even count means the backslashes escape each other. The loop
				// stops at i > 0, so a backslash at index 0 is never counted.
				for (Int32 i = endIndex-1; i > 0 && line[i] == '\\'; i--)
				{
					// If there are odd escape characters, then this is
					// considered an escaped token
					escaped = !escaped;
				}

				if (escaped)
				{
					// Keep looking!
					startIndex = endIndex+1;
					endIndex = -1;
				}
			}

			return endIndex;
		}

		private void ProcessCell(MorkCell morkCell)
		{
			// We are definitely reading dictionaries
			if (m_dict)
			{
				if (m_metaInfo)
				{
					if (morkCell.Left == "a" ||
						morkCell.Left == "atomScope")
					{
						if (morkCell.Right == "a")
						{
							if (m_group)
							{
								CurrentUpdate.LiteralType = Oid.ELiteralType.atom;
							}
							else
							{
								m_literalType	= Oid.ELiteralType.atom;
							}
						}
						else
						{
							if (m_group)
							{
								CurrentUpdate.LiteralType = Oid.ELiteralType.column;
							}
							else
							{
								m_literalType	= Oid.ELiteralType.column;
							}
						}
					}
				}
				else
				{
					// This is a cell in a dict
					if (m_group)
					{
						CurrentUpdate.AddDictionaryEntry(morkCell.Left, morkCell.Right,
							CurrentUpdate.LiteralType);
					}
					else
					{
						if (m_literalType == Oid.ELiteralType.atom)
						{
							m_atomDictionary[morkCell.Left] = morkCell.Right;
						}
						else
						{
							m_columnDictionary[morkCell.Left] = morkCell.Right;
						}
					}
				}
			}
			
			// We are reading tables
			else if (m_table && !m_row)
			{
				// Cells directly inside a table but outside a row are table meta cells or
				// shorthand row entries.
				Oid tableOid		= new Oid(morkCell.Left);
				Oid rowOid			= new Oid(morkCell.Right);

				if (m_metaInfo)
				{
					if (m_group)
					{
						if (morkCell.Left == "k")
						{
							CurrentUpdate.AddTableKind(m_currentTableId, morkCell);
						}
						else
						{
							CurrentUpdate.AddRowScope(m_currentTableId, morkCell);
						}
					}
					else
					{
						if (morkCell.Left == "k")
						{
							// This is the table type  k=(k^^)

							m_tableKinds[m_currentTableId] = rowOid.ResolveReference(m_columnDictionary, 
																m_atomDictionary, Oid.ELiteralType.column);
						}
						else
						{
							// Row scope
							m_rowScopes[m_currentTableId] = rowOid.ResolveReference(m_columnDictionary, 
																m_atomDictionary, Oid.ELiteralType.column);
						}
					}
				}
				else
				{							
					// This is a row entry
					String resolvedTable  = tableOid.ResolveReference(m_columnDictionary, 
												m_atomDictionary, Oid.ELiteralType.column);
					String resolvedRow	= rowOid.ResolveReference(m_columnDictionary, 
												m_atomDictionary, Oid.ELiteralType.atom);

					Hashtable currentTable = (Hashtable) Tables[m_currentTableId];

					// The key is the bottom part of the cell
					currentTable[resolvedTable] = resolvedRow;
				}
			}
			
			// We are reading rows
			else if (m_row)
			{
				if (m_group)
				{
					// Save the row for now to handle later
					CurrentUpdate.AddCell(m_currentTableId, m_currentRowId, morkCell);
				}
				else
				{
					Oid cellOid			= new Oid(morkCell.Left);
					Oid colOid			= new Oid(morkCell.Right);

					// This will find it in the last table!!!!
					String key			= cellOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
					String value		= colOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.atom);

					// Check to see if the values could not be resolved.  This can
					// happen if the atom table is defined at a later part of the 
					// table
					if ((key == null) ||
						(value == null))
					{
						if (!UnresolvedTables.ContainsKey(m_currentTableId))
						{
							UnresolvedTables[m_currentTableId] = new CaseInsensitiveHashtable();
						}

						// try creating unresolved rows
						Hashtable unresolvedTable = (Hashtable) UnresolvedTables[m_currentTableId];
						if (!unresolvedTable.ContainsKey(m_currentRowId))
						{
							unresolvedTable[m_currentRowId]	= new Hashtable();
						}

						Hashtable unresolvedRow				= (Hashtable) unresolvedTable[m_currentRowId];
						unresolvedRow[cellOid]				= colOid;
					}
					else
					{
						Hashtable currentTable = (Hashtable) Tables[m_currentTableId];

						// Grab the row
						Hashtable row = (Hashtable) currentTable[m_currentRowId];

						row[key] = value;
					}
				}
			}
		}

		private Int32 HandleTableId(String line, Int32 index)
		{
			String id					= GetId(line, index);
			ProcessTable(id);

			Int32 length				= GetIdLength(line, index);
			return index + length;
		}

		private Int32 HandleRowId(String line, Int32 index)
		{
			String id					= GetId(line, index);
			ProcessRow(id);

			Int32 length				= GetIdLength(line, index);
			return index + length;
		}

		private Int32 HandleGroupIdBegin(String line, Int32 index)
		{
			// Find the beginning of the table id
			Int32 start					= index + GroupDelimiterSequenceLongBegin.Length;
			Int32 end					= line.IndexOf(GroupDelimiterIdStart, start);
			Int32 length				= end-start;

			String val = line.Substring(start, length);
			m_currentGroupId = val;
			
			// Add a new group to be used when implementing the updates
			m_updates.Add(new MorkUpdate(m_columnDictionary, m_atomDictionary));

			// Returns the index of the last character of "{@", so the Read loop's i++ resumes
			// right after the group id.
			return (end + GroupDelimiterIdStart.Length) - 1;
		}

		private Int32 HandleGroupIdEnd(String line, Int32 index)
		{
			// Find the beginning of the table id
			Int32 start					= index + GroupDelimiterSequenceLongEnd.Length;
			Int32 end					= line.IndexOf(GroupDelimiterIdEnd, start);
			Int32 length				= end-start;

			String val = line.Substring(start, length);
			m_currentGroupId = null;

			return (end + GroupDelimiterIdEnd.Length) - 1;
		}

		/// <summary>
		/// "id:scope" ids resolve both halves as column references and rejoin them with ':'. An id
		/// with no ':' resolves just the one part; with more than one ':', only the first part is
		/// kept.
		/// </summary>
		private String GetId(String line, Int32 index)
		{
			Int32 length				= GetIdLength(line, index);
			String id					= line.Substring(index+1, length);

			// Attempt to resolve the id
			String[] ids				= id.Split(IdSeparator);

			if (ids.Length == 2)
			{
				Oid lhs					= new Oid(ids[0].Trim());
				Oid rhs					= new Oid(ids[1].Trim());

				ids[0]					= lhs.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
				ids[1]					= rhs.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);

				id						= ids[0] + IdSeparator + ids[1];
			}
			else
			{	
				Oid lhs					= new Oid(ids[0].Trim());
				ids[0]					= lhs.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
				id						= ids[0];
			}
			return id;
		}

		private Int32 GetIdLength(String line, Int32 index)
		{
			// If no separator follows, endOfId is -1 and the length goes negative, so Substring
			// throws. Ids must be followed by whitespace or a structural character on the same
			// line.
			Int32 endOfId				= line.IndexOfAny(IdSeparators, index+1);

			// Determine the length of the identifier
			Int32 length				= endOfId - index - 1;
			
			return length;
		}

		private Boolean IsGroupStart(String current)
		{
			return (current == GroupDelimiterSequenceLongBegin);
		}

		private Boolean IsGroupEnd(String current)
		{
			return (current == GroupDelimiterSequenceLongEnd);
		}

		private void ProcessTable(String tableId)
		{
			// Check to see if this table was added as a group on 
			// an earlier occassion
			if (m_group)
			{
				// The first character could be a '+' (add),'-' (cut),'!' (put)
				if (!System.Char.IsLetterOrDigit(tableId[0]))
				{
					tableId				= tableId.Substring(1);
				}
				
				// Add this table
				CurrentUpdate.AddTable(tableId, MorkUpdate.EUpdateOperation.Add);
			}
			else
			{
				if (!Tables.ContainsKey(tableId))
				{
					AddTable(tableId);
				}
			}
			m_currentTableId = tableId;
		}

		private Hashtable AddTable(String id)
		{
			Hashtable table				= new CaseInsensitiveHashtable();
			Tables[id]					= table;
			return table;
		}

		private void ProcessRow(String rowId)
		{
			// If a table hasn't been started, then assume we are in the first table
			if (m_currentTableId == null)
			{
				// Assume Default Table
				m_currentTableId		= "1:ns:addrbk:db:row:scope:card:all";
			}

			// If this is a processing operation, append to the previously
			// updated tables
			if (m_group)
			{
				MorkUpdate.EUpdateOperation operation = MorkUpdate.EUpdateOperation.Add;

				// The first character could be a '+' (add), '-' (cut), or '!' (put)
				if (!System.Char.IsLetterOrDigit(rowId[0]))
				{
					operation = MorkUpdate.GetOperation(rowId.Substring(0, 1));
					rowId				= rowId.Substring(1);
				}

				if (!CurrentUpdate.Tables.Contains(m_currentTableId))
				{
					CurrentUpdate.AddTable(m_currentTableId, MorkUpdate.EUpdateOperation.Add);
				}

				CurrentUpdate.AddRow(m_currentTableId, rowId, operation);
			}
			else
			{
				Hashtable currentTable = null;
				if (!Tables.Contains(m_currentTableId))
				{
					currentTable			= AddTable(m_currentTableId);
				}
				else
				{
					currentTable			= (Hashtable) Tables[m_currentTableId];
				}

				// A row id seen again outside a group replaces the earlier row and all its cells.
				currentTable[rowId]		= new CaseInsensitiveHashtable();
			}

			m_currentRowId				= rowId;
		}

		private MorkUpdate CurrentUpdate
		{
			get 
			{ 
				// Returns null before the first group. Callers inside group branches rely on
				// HandleGroupIdBegin having added an update first.
				if (m_updates.Count == 0)
				{
					return null;
				}

				return (MorkUpdate) m_updates[m_updates.Count-1];
			}
		}

		private String GetContinuedLines(String currentLine)
		{
			// Make sure string isn't null or zero chars
			if ((currentLine == null) || (currentLine == String.Empty))
			{
				return currentLine;
			}

			// Check for a line end backslash
			while (currentLine[currentLine.Length-1] == '\\')
			{
				// Read the next line
				String nextLine		= m_reader.ReadLine();

				// On continued lines, lop off the '\'
				currentLine			= currentLine.Substring(0, currentLine.Length-1);

				// Combine the two lines
				currentLine			+= nextLine;
			}

			return currentLine;
		}
		#endregion
	}
}
