/*
 * Reads and writes top-level entries of XML property-list files, where each entry is a key element
 * directly followed by its value element inside /plist/dict. Extract and Insert each load the file
 * into the shared m_doc field and then rebuild the namespace manager from the root element's
 * attributes before any XPath query runs, so the instance keeps the state of its latest call.
 * Loading first tries a plain parse and, if that fails, parses a temporary copy with the DOCTYPE
 * lines removed. Only the "value" subtype reads or changes data, but Insert saves the document
 * back to disk on every call that has a non-empty file path.
 */
using System;
using System.IO;
using System.Xml;

using Tortaza;
using SettingsPackageLib;

#pragma warning disable 1591

namespace Accessor
{
	/// <summary>
	/// This PListAccessor operates with the domain "PLST::".
	/// </summary>
	public class PListAccessor : IAccessor
	{
		/// <summary>
		/// Holds the document from the latest Extract or Insert; the helper methods read this field
		/// rather than taking the document as a parameter.
		/// </summary>
		XmlDocument     m_doc;
        /// <summary>
        /// A new manager is created on every load using the reader's name table, and it starts
        /// empty until AddNamespaces fills it.
        /// </summary>
        XmlNamespaceManager m_nameManager;

		public PListAccessor()
		{
            m_doc = null;
		}

		public void InitializeSymbolTable(SymbolTable paths)
		{

		}

		public void Close()
		{
		}

		public object Extract(PackageLocation location)
		{
            object theValue = null;

			// Let's see if this section and value exist.
			if (location.File != String.Empty && FileEx.Exists(location.File))
			{
				m_doc = new XmlDocument();
				if (!LoadXMLFile(m_doc, location.File))
					return null;

                // Namespaces have to be registered after the load, because LoadXMLFile has just
                // replaced m_nameManager with an empty one.
                AddNamespaces();

                string subType = location.SubType;
                if (subType == "value")
                    theValue = GetNodeValue(location.Location);
			}

			return theValue;
		}

        public void Insert(PackageLocation location, object theValue)
	{
            if (location.File != String.Empty)
            {
                m_doc = new XmlDocument();
                // A missing file is not an error here: m_doc stays empty and SetNodeValue builds
                // /plist/dict from scratch. A file that exists but still fails to parse without
                // its DOCTYPE makes Insert return before saving, so that file is left as it was.
                if (FileEx.Exists(location.File))
                {
                    if (!LoadXMLFile(m_doc, location.File))
                        return;
                }

                AddNamespaces();

                string subType = location.SubType;
                if (subType == "value")
                    SetNodeValue(location, theValue);

                // The save happens for any subtype, including ones SetNodeValue never touches.
                SaveDocumentToDisk(m_doc, location.File);
            }
		}

        private bool LoadXMLFile(XmlDocument doc, string filePath)
        {
            return LoadXMLFile(doc, filePath, true);
        }

        /// <summary>
        /// The parse goes into m_doc, which is the same document every caller passes in as doc. The
        /// result is true only when Load completes without throwing.
        /// </summary>
        private bool LoadXMLFile(XmlDocument doc, string filePath, bool tryDocTypeLess)
        {
            NameTable nt = new NameTable();
            m_nameManager = new XmlNamespaceManager(nt);
            XmlTextReader xr = new XmlTextReader(filePath, nt);
            // With no resolver, the reader does not fetch external resources such as the DTD named
            // in a DOCTYPE.
            xr.XmlResolver = null;

            bool isValidFile = false;

            // Any IO or parse failure only leaves isValidFile false so that the DOCTYPE-free retry
            // can run. A ThreadAbortException is rethrown so that aborting the thread still works.
            try
            {
                try
                {
                    m_doc.Load(xr);
                    isValidFile = true;
                }
                catch (System.IO.IOException)
                {}
                catch (System.Threading.ThreadAbortException)
                { throw; } // rethrow the exception.
                catch (Exception)
                {}
            }
            finally
            {
                xr.Close();
            }

            // The retry passes tryDocTypeLess as false, so the fallback runs at most once and
            // cannot recurse.
            if (tryDocTypeLess && !isValidFile)
                isValidFile = LoadDocTypeLessFile(m_doc, filePath);

            return isValidFile;
        }

        private bool LoadDocTypeLessFile(XmlDocument doc, string filePath)
        {
            // The stripped copy is written to a temporary file, and the fallback parses that copy
            // instead of the original file.
            string tempPath = PathEx.GetTempFileName(true);

            StreamReader sr = new StreamReaderEx(filePath);
            StreamWriter sw = new StreamWriterEx(tempPath);
            string line;
            bool skippingLine = false;

            // Only lines that begin with "<!DOCTYPE" at the very first column start skipping. For
            // example, a two-line DOCTYPE whose closing ">" sits on the second line drops both
            // lines, while a one-line DOCTYPE drops only itself.
            while ((line = sr.ReadLine()) != null)
            {
                // Skip the DOCTYPE tag, as XmlDocuments don't like to parse it.
                if (line.StartsWith("<!DOCTYPE"))
                    skippingLine = true;

                if(!skippingLine)
                    sw.WriteLine(line);

                // OK, this seems to handle the ">" line of the DOCTYPE tag.
                if (skippingLine && line.IndexOf(">") > -1)
                    skippingLine = false;
            }

            sr.Close();
            sw.Close();

            return LoadXMLFile(doc, tempPath, false);
        }

        /// <summary>
        /// Every attribute of the first element child, normally the plist root, is registered with
        /// its local name as the prefix and its text as the namespace URI.
        /// </summary>
        protected void AddNamespaces()
        {
            // Go through each node until we find the base XML pList element.
            foreach (XmlNode node in m_doc.ChildNodes)
            {
                if (node is XmlElement)
                {
                    // Manually add the existing namespaces.
                    foreach (XmlAttribute att in node.Attributes)
                    {
                        string attName  = att.LocalName;
                        string attValue = att.InnerText;

                        m_nameManager.AddNamespace(attName, attValue);
                    }

                    // We're done. Break out of the loop.
                    break;
                }
            }
        }

        protected void SaveDocumentToDisk(XmlDocument docToSave, string pathToSave)
        {
            // Make sure the containing directory exists.
            if (!Directory.Exists(PathEx.GetDirectoryName(pathToSave)))
                Directory.CreateDirectory(PathEx.GetDirectoryName(pathToSave));

            // If we're on a Mac, remove the doctype tag if it exists.
            if (WindowsVersion.IsMac())
            {
                // This reads m_doc rather than docToSave; every caller passes m_doc as docToSave,
                // so both refer to the same document.
                XmlNode docType = m_doc.DocumentType;
                if(docType != null)
                    m_doc.RemoveChild(docType);
            }

            // Don't remove all spaces from the document before writing it to disk.
            m_doc.PreserveWhitespace = true;

            // UTF8Encoding(false, false) writes UTF-8 without a byte order mark.
            StreamWriter sw = new StreamWriterEx(pathToSave, false, new System.Text.UTF8Encoding(false, false));
            docToSave.Save(sw);
			sw.Close();
        }

        public string[] SupportedTypes()
        {
            return new string[1] { "plist" };
        }

        public string[] SupportedSubTypes(string type)
        {
        	if (type == "plist")
        		return new string[1]{"value"};

            return new string[0];
        }

        protected object GetNodeValue(string location)
        {
            object value = null;
            // Finds the key element with exactly this text; the value is its following sibling,
            // e.g. <key>A</key><string>x</string> gives "x", and <true/> or <false/> gives its name.
            XmlNode node = m_doc.SelectSingleNode(String.Format("/plist/dict/key[text() = {0}]", ToXPathLiteral(location)), m_nameManager);

            // When no key element has exactly this text, or the key is the last child, the result
            // stays null.
            if (node != null)
            {
                XmlNode nextNode = node.NextSibling;

                if (nextNode != null)
                    value = (nextNode.Name == "true" || nextNode.Name == "false") ? nextNode.Name : nextNode.InnerText;
            }

            return value;
        }

        protected void SetNodeValue(PackageLocation location, object theValue)
        {
            // The dictionary node is built when it is absent, which is the case for a file that
            // did not exist before Insert.
            XmlNode dictNode = m_doc.SelectSingleNode("/plist/dict");

            if (dictNode == null)
                dictNode = XPathHelper.CreateNodeFromXPath(m_doc, m_nameManager, "/plist/dict", String.Empty);

            bool nodeCreated = false;
            XmlNode nodeToInsert = null;

            // The search is relative to dict and quotes the name through ToXPathLiteral, so a key
            // containing quote marks still forms a valid expression.
            XmlNode keyNode = dictNode.SelectSingleNode(String.Format("key[text() = {0}]", ToXPathLiteral(location.Location)), m_nameManager);

            // No keyNode, time to create a new one.
            if (keyNode == null)
            {
                keyNode = m_doc.CreateElement("key");
                keyNode.InnerText = location.Location;

                dictNode.AppendChild(keyNode);

                // Because the keyNode was created, we know that the value
                // node has been created as well.
                nodeCreated = true;
            }

            XmlElement newNode = null;
            // The value element is chosen by DataType: "bool" with a true value gives <true/>.
            // "integer" goes through a number conversion first, so an input of "42" is stored as
            // <integer>42</integer>. Any other DataType produces no value element.
            if (location.DataType == "string")
            {
                newNode           = m_doc.CreateElement("string");
                newNode.InnerText = SettingsConverter.ConvertToString(theValue);
            }
            else if (location.DataType == "bool")
            {
                if (SettingsConverter.ConvertToBool(theValue))
                    newNode = m_doc.CreateElement("true");
                else
                    newNode = m_doc.CreateElement("false");
            }
            else if (location.DataType == "integer")
            {
                newNode = m_doc.CreateElement("integer");
                newNode.InnerText = SettingsConverter.ConvertToString(SettingsConverter.ConvertToNumber(theValue));
            }

            // Did we find some valid data?
            if (newNode != null)
            {
                // A new key, or an existing key that has nothing after it, gets the value appended
                // after it. Otherwise the node directly after the key is treated as the old value
                // and replaced in place, which keeps the key-then-value pairing.
                if (nodeCreated || keyNode.NextSibling == null)
                    dictNode.AppendChild(newNode);
                else
                    dictNode.ReplaceChild(newNode, keyNode.NextSibling);
            }
        }

        /// <summary>
        /// Builds an XPath string literal for any text. "abc" becomes 'abc', and "it's" becomes
        /// "it's" in double quotes. Text such as a'b"c, which has both quote kinds, becomes
        /// concat('a',"'",'b"c'). A null input becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string text)
        {
            if (text == null)
                text = String.Empty;

            if (text.IndexOf('\'') == -1)
                return "'" + text + "'";
            if (text.IndexOf('"') == -1)
                return "\"" + text + "\"";

            return "concat('" + text.Replace("'", "',\"'\",'") + "')";
        }
	}
}

#pragma warning restore 1591
