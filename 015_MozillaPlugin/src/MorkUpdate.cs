/*
 * Builds up one update from parsed cells: dictionary entries, tables holding rows of
 * column-to-value pairs, and an operation for each table and row. AddTable must come before
 * AddRow, and AddRow before AddCell, for the same ids, because each call fetches the hashtable the
 * earlier one made. Cell references are resolved through Oid against the column dictionary and
 * this update's own atoms. When that fails, the value lookup falls back to the caller's main atom
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace MozillaPlugin
{
	public class MorkUpdate
    {
		/// <summary>
		/// The caller's dictionary is kept by reference, so column entries added by
		/// AddDictionaryEntry are visible to whoever passed it in.
		/// </summary>
		private StringDictionary m_columnDictionary = null;
        private StringDictionary m_mainAtomDictionary = null;
		private Hashtable m_tableKinds = new Hashtable();
		private Hashtable m_rowScopes = new Hashtable();
        /// <summary>
        /// Atoms local to this update start empty; the shared atoms live in m_mainAtomDictionary.
        /// </summary>
        private StringDictionary m_atomDictionary = new StringDictionary();
        /// <summary>
        /// Maps table id to a Hashtable of row id, and each row id to a Hashtable of resolved
        /// column name to value.
        /// </summary>
        private Hashtable m_tables = new Hashtable();
        private Hashtable m_tableOperations = new Hashtable();
        /// <summary>
        /// Keyed by row id alone, so the same row id in two tables shares one entry, and the later
        /// operation overwrites the earlier one.
        /// </summary>
        private Hashtable m_rowOperations = new Hashtable();
        private Oid.ELiteralType m_literalType = Oid.ELiteralType.atom;

		public const string DefaultTableName = "1:ns:addrbk:db:row:scope:card:all";
		public const EUpdateOperation DefaultUpdateOperation = EUpdateOperation.Add;

		public MorkUpdate(StringDictionary columnDictionary, StringDictionary mainAtomDictionary)
		{
			m_columnDictionary = columnDictionary;
            m_mainAtomDictionary = mainAtomDictionary;
		}

		public StringDictionary ColumnDictionary
		{
			get
			{
				return m_columnDictionary;
			}
		}

		public StringDictionary AtomDictionary
		{
			get
			{
				return m_atomDictionary;
			}
		}

		public Hashtable Tables
		{
			get
			{
				return m_tables;
			}
		}

		public Oid.ELiteralType LiteralType
		{
			get
			{
				return m_literalType;
			}
			set
			{
				m_literalType = value;
			}
		}

		public Hashtable TableOperations
		{
			get
			{
				return m_tableOperations;
			}
		}

		public Hashtable RowOperations
		{
			get
			{
				return m_rowOperations;
			}
		}

		public void AddDictionaryEntry(string left, string right, Oid.ELiteralType literalType)
		{
			// Only atom literals go to the local atom dictionary; every other literal type writes
			// into the shared column dictionary. StringDictionary lowercases keys, and a repeated
			// key replaces the old value.
			if (literalType == Oid.ELiteralType.atom)
			{
				m_atomDictionary[left] = right;
			}
			else
			{
				m_columnDictionary[left] = right;
			}
		}

		public void AddTable(string id, EUpdateOperation operation)
		{
			// Re-adding a known table keeps its rows and only replaces its operation.
			if (!m_tables.Contains(id))
			{
				m_tables[id] = new Hashtable();
			}

			m_tableOperations[id] = operation;
		}
		
		public void AddRow(string tableId, string rowId, EUpdateOperation operation)
		{
			// An unknown tableId returns null here, so the next line throws. Re-adding an existing
			// row replaces it with an empty one, dropping its cells.
			Hashtable table = (Hashtable) m_tables[tableId];
			table[rowId] = new Hashtable();
			m_rowOperations[rowId] = operation;
		}

		public void AddCell(string tableId, string rowId, MorkCell cell)
		{
			Hashtable table = (Hashtable) m_tables[tableId];
			Hashtable row = (Hashtable) table[rowId];

			Oid leftOid = new Oid(cell.Left);
			Oid rightOid = new Oid(cell.Right);

			string left = leftOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
			// The left side resolves as a column and the right as an atom. The same Oid logic thus
			// reads different dictionaries for each side.
			string right = rightOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.atom);

            // Try the main atom dictionary if we can't find it in the local dictionary
            if (right == null)
            {
                Oid rightOid2 = new Oid(cell.Right);
                right = rightOid2.ResolveReference(m_columnDictionary, m_mainAtomDictionary, Oid.ELiteralType.atom);
            }

			// If neither dictionary resolves the value, null is stored. A null column name would
			// make the Hashtable throw.
			row[left] = right;
		}

		public void AddTableKind(string tableId, MorkCell cell)
		{
			Oid rightOid = new Oid(cell.Right);
			// The right side is resolved as a column literal, unlike a cell's right side in
			// AddCell.
			m_tableKinds[tableId] = rightOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
		}

		public void AddRowScope(string tableId, MorkCell cell)
		{
			Oid rightOid = new Oid(cell.Right);
			m_rowScopes[tableId] = rightOid.ResolveReference(m_columnDictionary, m_atomDictionary, Oid.ELiteralType.column);
		}

		private const string AddOperationToken = "+";
		private const string CutOperationToken = "-";
		private const string PutOperationToken = "!";

		public enum EUpdateOperation
		{
			Add,
			Cut,
			Put
		}

		/// <summary>
		/// Anything other than the three tokens, including null, falls through to Add. For example,
		/// "-" gives Cut and "x" gives Add.
		/// </summary>
		public static EUpdateOperation GetOperation(string operation)
		{
			EUpdateOperation updateOperation = EUpdateOperation.Add;

			switch (operation)
			{
				case AddOperationToken:
					updateOperation = EUpdateOperation.Add;
					break;
				case CutOperationToken:
					updateOperation = EUpdateOperation.Cut;
					break;
				case PutOperationToken:
					updateOperation = EUpdateOperation.Put;
					break;
			}

			return updateOperation;
		}
    }
}
