/*
 * Reads and writes settings in XML files, addressing each one by an XPath expression and serving
 * the "xml" type of the accessor interface. Extract and Insert load the file into m_doc and
 * register prefixes from the root element's attributes in m_nameManager. They then dispatch on the
 * location's subtype ("key", "value", "subkey") to a matching Get or Set helper. Insert then saves
 * the whole document back to the file. The helpers work only on whatever m_doc and m_nameManager
 * the calling method has just set up.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using SettingsPackageLib;
using Tortaza;
using Progression;

namespace Accessor
{
	public class XMLAccessor : SettingsPackageLib.IAccessor
	{
		public XMLAccessor()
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

			// A blank or missing file path yields null, and m_doc is left unchanged.
			if(location.File != string.Empty && FileEx.Exists(location.File))
			{
				NameTable nameTable = new NameTable();
				m_nameManager = new XmlNamespaceManager(nameTable);
				Stream fileStream = new FileStreamEx(location.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				XmlTextReader reader = new XmlTextReader(fileStream, nameTable);
				// With no resolver, the reader does not fetch external DTDs or entities.
				reader.XmlResolver = null;

				m_doc = new XmlDocument();
				try
				{
					m_doc.Load(reader);
				}
				catch(System.Threading.ThreadAbortException)
				{
					throw;
				}
				catch(Exception)
				{
					// Any load failure, including malformed XML, yields null instead of throwing.
					// Thread aborts are rethrown.
					return null;
				}
				finally
				{
					reader.Close();
					fileStream.Close();
				}
				AddNamespaces();

				string subType = location.SubType;
				// An unrecognised subtype returns null.
				if(subType == "key")
				{
					theValue = GetNode(location.Location);
				}
				else if(subType == "value")
				{
					theValue = GetNodeValue(location.Location);
				}
				else if(subType == "subkey")
				{
					theValue = GetNodes(location.Location);
				}
			}
			return theValue;
		}

		public void Insert(PackageLocation location, object theValue)
		{
			if(location.File != string.Empty)
			{
				m_doc = new XmlDocument();

				// When the file does not exist, the document stays empty, so a "value" write can
				// build its path from nothing.
				if(FileEx.Exists(location.File))
				{
					NameTable nameTable = new NameTable();
					m_nameManager = new XmlNamespaceManager(nameTable);
					Stream fileStream = new FileStreamEx(location.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					XmlTextReader reader = new XmlTextReader(fileStream, nameTable);
					reader.XmlResolver = null;

					m_doc = new XmlDocument();
					try
					{
						// Malformed XML is swallowed, and writing continues on m_doc as the failed
						// load left it. Any other failure returns without saving.
						m_doc.Load(reader);
					}
					catch(XmlException)
					{
					}
					catch(System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch(Exception)
					{
						return;
					}
					finally
					{
						reader.Close();
						fileStream.Close();
					}
				}
				AddNamespaces();

				string subType = location.SubType;
				if(subType == "key")
				{
					SetNode(location.Location, theValue);
				}
				else if(subType == "value")
				{
					SetNodeValue(location.Location, theValue);
				}
				else if(subType == "subkey")
				{
					SetNodes(location.Location, theValue);
				}

				// The save runs for every subtype, including unknown ones and writes whose target
				// node was not found.
				SaveDocumentToDisk(m_doc, location.File);
			}
		}

		/// <summary>
		/// Registers each attribute of the first top-level element as a prefix-to-URI pair, keyed
		/// by local name. For example, xmlns:a="urn:x" registers prefix "a", and a default
		/// xmlns="urn:x" registers prefix "default" (the prefix "xmlns" is refused). Attributes
		/// that are not namespace declarations are registered too.
		/// </summary>
		protected void AddNamespaces()
		{
			string name;
			string uri;
			foreach(XmlNode node in m_doc.ChildNodes)
			{
				if(node is XmlElement)
				{
					foreach(XmlAttribute attribute in node.Attributes)
					{
						name = attribute.Name == "xmlns" ? "default" : attribute.LocalName;
						uri = attribute.InnerText;
						m_nameManager.AddNamespace(name, uri);
					}
					break;
				}
			}
		}

		public string[] SupportedTypes()
		{
			string[] types = new string[]{"xml"};
			return types;
		}

		public string[] SupportedSubTypes(string type)
		{
			if(type == "xml")
			{
				string[] subTypes = new string[]{"key", "value", "subkey"};
				return subTypes;
			}
			return new string[0];
		}

		/// <summary>
		/// Returns the inner markup of the first match, or null if nothing matches.
		/// </summary>
		protected string GetNode(string location)
		{
			string insideNode = null;
			XmlNode node = m_doc.SelectSingleNode(location, m_nameManager);
			if(node != null)
			{
				insideNode = node.InnerXml;
			}

			return insideNode;
		}

		protected object GetNodeValue(string location)
		{
			XmlNode node = m_doc.SelectSingleNode(location, m_nameManager);
			if(node == null)
			{
				return null;
			}
			// InnerText joins the text of all descendants, so an element with children yields
			// their combined text.
			return node.InnerText;
		}

		/// <summary>
		/// Builds a tree named after the XPath, with one numbered subkey per match. For example,
		/// three matches give subkeys "1", "2" and "3", and no matches give a tree with no subkeys.
		/// </summary>
		protected KeyTree GetNodes(string location)
		{
			KeyTree keyTree = null;
			XmlNodeList nodes = m_doc.SelectNodes(location, m_nameManager);
			if(nodes != null)
			{
				keyTree = new KeyTree(location);
				// Numbering starts at 1 and runs up to the match count.
				for(int i=1; i<=nodes.Count; i++)
				{
					keyTree.AddSubKey(SettingsConverter.ConvertToString(i));
				}
			}

			return keyTree;
		}

		protected void SetNode(string location, object theValue)
		{
			XmlNode node = m_doc.SelectSingleNode(location, m_nameManager);
			if(node == null)
			{
				return;
			}
			// The converted string is parsed as markup and replaces the node's children. A missing
			// node is not created.
			node.InnerXml = SettingsConverter.ConvertToString(theValue);
		}

		protected void SetNodeValue(string location, object theValue)
		{
			XmlNode node = m_doc.SelectSingleNode(location, m_nameManager);
			if(node == null)
			{
				// if it is not there, try constructing it from the xpath
				node = XPathHelper.CreateNodeFromXPath(m_doc, m_nameManager, location, theValue);
			}
			string newValue = SettingsConverter.ConvertToString(theValue);
			// A null or empty converted value leaves the node's existing text unchanged.
			if(newValue != null && newValue != string.Empty)
			{
				node.InnerText = newValue;
			}
		}

		protected void SetNodes(string location, object theValue)
		{
			XmlNode node = m_doc.SelectSingleNode(location, m_nameManager);
			if(node == null)
			{
				return;
			}
			// This is the same replacement as SetNode: children are replaced with parsed markup,
			// and missing nodes are skipped.
			node.InnerXml = SettingsConverter.ConvertToString(theValue);
		}

		protected void SaveDocumentToDisk(XmlDocument docToSave, string pathToSave)
		{
			if(!System.IO.Directory.Exists(Tortaza.PathEx.GetDirectoryName(pathToSave)))
			{
				System.IO.Directory.CreateDirectory(Tortaza.PathEx.GetDirectoryName(pathToSave));
			}
			XmlTextWriter writer = null;

			try
			{
				// UTF8Encoding(false, ...) writes no byte-order mark. The writer overwrites any
				// existing file.
				writer = new XmlTextWriter(pathToSave, new UTF8Encoding(false, false));
				writer.Formatting = Formatting.Indented;
				docToSave.Save(writer);
			}
			finally
			{
				// The writer is still null if its constructor threw.
				if(writer != null)
				{
					writer.Close();
				}
			}
		}

		/// <summary>
		/// Holds the document from the most recent Extract or Insert call. All the Get and Set
		/// helpers query it.
		/// </summary>
		private XmlDocument m_doc;
		/// <summary>
		/// Holds the prefixes that AddNamespaces registered, and XPath lookups use it to resolve
		/// prefixed names.
		/// </summary>
		private XmlNamespaceManager m_nameManager;
	}
}
