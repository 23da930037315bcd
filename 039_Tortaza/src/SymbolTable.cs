namespace Tortaza
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Text;

    /// <summary>
    /// The SymbolTable class implements a serializable data type similar to the IDictionary data interface
    /// that can be traversed as any of the other collection data types.
    /// </summary>
    [Serializable]
    public class SymbolTable : ICloneable, IEnumerable
    {
        /// <summary>
        /// NonSerialized has no effect on a const, which is never stored per instance.
        /// </summary>
        [NonSerialized]
        private const string        m_beginSymbolDelimiter = "%";
        [NonSerialized]
        private const string        m_endSymbolDelimiter = "%";
        /// <summary>
        /// This dictionary is the only state that is serialized and cloned.
        /// </summary>
        private SerializableStringDictionary    m_symbolTable = new SerializableStringDictionary();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SymbolTable class that is empty.
        /// </summary>
        public SymbolTable()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SymbolTable class that contains the contents of another SymbolTable.
        /// </summary>
        /// <param name="copyFrom">The SymbolTable from which to copy the contents.</param>
        public SymbolTable(SymbolTable copyFrom)
        {
            // The copy is shallow per entry, but because values are strings the two tables do not
            // share mutable state.
            AddSymbols(copyFrom.m_symbolTable);
        }
        #endregion

        #region Static Properties

        /// <summary>
        /// The character(s) that are used to denote the beginning of a symbol name.
        /// </summary>
        public static string BeginSymbolDelimiter
        {
            get
            {
                return m_beginSymbolDelimiter;
            }
        }

        /// <summary>
        /// The character(s) that are used to denote the end of a symbol name.
        /// </summary>
        public static string EndSymbolDelimiter
        {
            get
            {
                return m_endSymbolDelimiter;
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Given a symbol name, returns a String where the beginning of the symbol
        /// name is marked with the symbol delimiter and the end of the symbol name
        /// is marked with the end of symbol name delimiter.
        /// </summary>
        /// <param name="symbol">A symbol name to wrap.</param>
        /// <returns>The specified symbol name wrapped with the begin/end delimiters.</returns>
        public static string WrapSymbol(string symbol)
        {
            StringBuilder retString = new StringBuilder(BeginSymbolDelimiter);
            retString.Append(symbol);
            retString.Append(EndSymbolDelimiter);
            return retString.ToString();
        }

        /// <summary>
        /// Given a symbol name, returns a String where the beginning and end delimiters
        /// denoting the symbol have been removed.
        /// </summary>
        /// <param name="symbol">A wrapped symbol name to unwrap.</param>
        /// <returns>The specified symbol name with the begin/end delimiters removed.</returns>
        public static string UnwrapSymbol(string symbol)
        {
            if (symbol.StartsWith(BeginSymbolDelimiter) && symbol.EndsWith(EndSymbolDelimiter))
            {
                int beginDelimLength = BeginSymbolDelimiter.Length;
                int endDelimLength = EndSymbolDelimiter.Length;
                // A symbol made only of one "%" both starts and ends with the delimiter, and the
                // Substring length then goes negative and throws.
                return symbol.Substring(beginDelimLength, symbol.Length - beginDelimLength - endDelimLength);
            }
            else
            {
                return symbol;
            }
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Allocates a new SymbolTable and initializes it as a copy of this SymbolTable.
        /// </summary>
        /// <returns>A copy of this SymbolTable.</returns>
        public object Clone()
        {
            return new SymbolTable(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a value indicating whether the symbol table contains the specified
        /// symbol name.
        /// </summary>
        /// <param name="symbol">The symbol to locate in the symbol table.</param>
        /// <returns>True if the symbol table contains the specified symbol, false otherwise.</returns>
        public bool ContainsSymbol(string symbol)
        {
            // StringDictionary stores keys in lower case, so lookups here ignore case.
            return m_symbolTable.ContainsKey(symbol);
        }

        /// <summary>
        /// Returns a value indicating whether the symbol table contains the specified
        /// symbol name and the value associated with the specified symbol is not null.
        /// </summary>
        /// <param name="symbol">The symbol name with which to query the symbol table.</param>
        /// <returns>True if the symbol table contains the specified symbol and the associated
        /// value is not null, false otherwise.</returns>
        public bool ContainsNonNullValueForSymbol(string symbol)
        {
            return (ContainsSymbol(symbol) && m_symbolTable[symbol] != null);
        }

        /// <summary>
        /// Inserts a symbol and its value into the symbol table.  If the symbol
        /// already exists in the table, its value is overwritten with the new value.
        /// </summary>
        /// <param name="symbol">A symbol name to insert into the symbol table.</param>
        /// <param name="value">The value to associate with the specified symbol.</param>
        public void AddSymbol(string symbol, string value)
        {
            // The indexer overwrites an existing key in place, so duplicate symbols keep the last
            // value.
            m_symbolTable[symbol] = value;
        }

        /// <summary>
        /// A batch-method of AddSymbol.  Adds many symbol-value string pairs to the
        /// symbol table.
        /// </summary>
        /// <param name="dictionary">A dictionary of symbol-value string pairs.</param>
        public void AddSymbols(StringDictionary dictionary)
        {
            // Keys from a StringDictionary arrive in lower case, which ReplaceSymbols relies on
            // when it matches against lower-cased text.
            foreach (string entry in dictionary.Keys)
            {
                AddSymbol(entry, dictionary[entry]);
            }
        }

        /// <summary>
        /// Removes a symbol from the symbol table.
        /// </summary>
        /// <param name="symbol">The name of the symbol to remove from the symbol table.</param>
        public void RemoveSymbol(string symbol)
        {
            m_symbolTable.Remove(symbol);
        }

        /// <summary>
        /// Given a string containing zero or more symbols wrapped by the built-in
        /// start/end symbol delimiters, replaces these symbols with their values
        /// stored within the symbol table.
        /// </summary>
        /// <param name="original">The original string to examine for symbols.</param>
        /// <returns>A string where symbols present in the original have been replaced by their values.</returns>
        public string ReplaceSymbols(string original)
        {
            string   newString = original;
            ReplaceSymbols(ref newString);
            return newString;
        }

        /// <summary>
        /// Given a string containing zero or more symbols wrapped by the built-in
        /// start/end symbol delimiters, replaces these symbols with their values
        /// stored within the symbol table.
        /// </summary>
        /// <param name="original">The original string to examine for symbols that will
        /// be overwritten with the symbols replaced by their associated values.</param>
        /// <returns>Whether one or more symbols were replaced.</returns>
        public bool ReplaceSymbols(ref string original)
        {
            // A null or empty input is left as it is and reports no replacement.
            if (original == null || original == string.Empty) return false;

            string result = original;
            bool replacedSymbols = false;
            foreach (string symbol in m_symbolTable.Keys)
            {
                string wrappedSymbol = WrapSymbol(symbol);
                string replacementValue = m_symbolTable[symbol];

                // Searching the lower-cased copy matches the lower-case keys, but replacements are
                // applied to result, which keeps the casing of the text outside the symbols.
                original = original.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                // A symbol with a null value is skipped only when it appears in the text; when it
                // is absent the loop body runs but finds nothing.
                if (replacementValue != null || original.IndexOf(wrappedSymbol) <= -1)
                {
                    // When the whole input is exactly one symbol, its value is returned directly
                    // and any remaining symbols are not processed.
                    if (original == wrappedSymbol)
                    {
                        original = replacementValue;
                        return true;
                    }
                    else
                    {
                        int startIndex = 0;

                        // Replacing from the last match backwards keeps earlier indexes valid even
                        // when the value differs in length from the wrapped name.
                        startIndex = original.LastIndexOf(wrappedSymbol);
                        while (startIndex != -1)
                        {
                            replacedSymbols = true;

                            // Remove the symbol name
                            result = result.Remove(startIndex, wrappedSymbol.Length);

                            // Insert the symbol value
                            result = result.Insert(startIndex, replacementValue);

                            // move search backwards
                            startIndex--;
                            if (startIndex >= 0)
                            {
                                startIndex = original.LastIndexOf(wrappedSymbol, startIndex);
                            }
                        }
                        // The next symbol is searched in the updated text, so a value that
                        // contains another %name% can be expanded by a later key, depending on
                        // enumeration order.
                        original = result;
                    }
                }
            }

            original = result;
            return replacedSymbols;
        }
        #endregion

        #region Indexers

        /// <summary>
        /// The value associated with the specified key in the symbol table.  If the specified
        /// key is not found, a get operation returns null, and a set operation creates a new
        /// element with the specified symbol.
        /// </summary>
        public string this [string symbolName]
        {
            get
            {
                return GetSymbol(symbolName);
            }
            set
            {
                AddSymbol(symbolName, value);
            }
        }
        #endregion

        #region Public Helper Methods

        /// <summary>
        /// Given a string containing zero or more symbols wrapped by the built-in
        /// start/end symbol delimiters, returns the value of one of the symbols
        /// if it exists.
        /// </summary>
        /// <param name="symbol">A symbol name to query in the symbol table.</param>
        /// <returns>The value associated with the symbol, or if the symbol doesn't
        /// exist in the symbol table, null.</returns>
        public string GetSymbol(string symbol)
        {
            // Both the wrapped form "%name%" and the bare name are accepted, and the lookup
            // ignores case.
            symbol = UnwrapSymbol(symbol).ToLower(System.Globalization.CultureInfo.InvariantCulture);

            if (m_symbolTable.ContainsKey(symbol))
            {
                string retValue = (string)m_symbolTable[symbol];
                // A key stored with a null value is logged and then returned as null, the same
                // result a missing key gives.
                if (retValue == null)
                {
                    Log.Instance.LogItem(string.Format("The variable {0} is undefined.", symbol), Log.LogLevel.Debug);
                }
                return retValue;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Debug Methods

        /// <summary>
        /// Diagnostic hook for dumping this SymbolTable; performs no action.
        /// </summary>
        public void DebugDump()
        {
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns a new enumerator instance that can be used to iterate through
        /// the key-value pairs in the symbol table.
        /// </summary>
        /// <returns>An enumerator over the symbol table.</returns>
        public IEnumerator GetEnumerator()
        {
            // The enumerator yields DictionaryEntry items with keys in lower case.
            return m_symbolTable.GetEnumerator();
        }

        #endregion
    }
}
