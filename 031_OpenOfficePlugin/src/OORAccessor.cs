using System;
using System.Xml;
using System.Collections;
using SettingsPackageLib;
using Tortaza;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace OpenOfficePlugin
{
	/// <summary>
	/// Reads and writes office-suite XML registry files; user documents are cached per file path,
	/// edited in memory and written back only on Close after an Insert.
	/// </summary>
	public class OORAccessor : IAccessor
	{
		private XmlDocument m_docUser;
		private XmlNamespaceManager m_nameManager;
		private ArrayList m_tempFiles;
		private Hashtable m_openUserFiles;
		private bool m_needToSave;

		public OORAccessor()
		{
			m_docUser = null;
			m_needToSave = false;
			m_tempFiles = new ArrayList();
			m_openUserFiles = new Hashtable();
		}

		/// <summary>
		/// Set the paths used, this class doesn't need any paths so this method doesn't do anything.
		/// </summary>
		/// <param name="paths">SymbolTable of the application such as SystemRoot, etc</param>
		public void InitializeSymbolTable(SymbolTable paths)
		{
		}

		/// <summary>
		/// open any files that haven't been closed and close them
		/// </summary>
		public void Close()
		{
			// for each open user registry document, save it if changes have been made
			if (m_needToSave)
			{
				foreach (string relativeDocToSave in m_openUserFiles.Keys)
				{
					// Keys are stored with the path as passed in the location, so separators are
					// normalised here before writing to disk.
					string docToSave = relativeDocToSave.Replace('/', PathEx.DirectorySeparatorChar);
					SaveDocumentToDisk((XmlDocument)m_openUserFiles[relativeDocToSave], docToSave);
				}
			}

			// Temp files are the namespace-patched copies made while opening; they are deleted
			// whether or not anything was saved.
			foreach (string tempFile in m_tempFiles)
			{
				FileEx.Delete(tempFile);
			}
		}
		
		#region Extract
		/// <summary>
		/// Extract a value based on the given location
		/// </summary>
		/// <param name="location">a location specifying a value to get</param>
		/// <returns>the value extracted</returns>
		public object Extract(PackageLocation location)
		{
			object result = null;

			if (location.File != string.Empty)
			{
				// Reuses the cached document for this file if one is open, otherwise loads it; a
				// missing file leaves m_docUser null and every lookup returns null.
				OpenRegistries(location);
				try
				{
					string subType = location.SubType;
					if (subType == "key")
					{
						result = GetNode(location.Location);
					}
					else if (subType == "value")
					{
						result = GetNodeValue(location);
					}
					else if (subType == "subkey")
					{
						result = GetNodes(location.Location);
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					throw;
				}
				catch (Exception)
				{
				}
				// Cleared so a later call cannot act on this file's document by accident; the
				// cached copy in m_openUserFiles stays.
				m_docUser = null;
			}

			return result;
		}

		/// <summary>
		/// Insert a value based on the given location
		/// </summary>
		/// <param name="location">a location specifying where to insert a value</param>
		/// <param name="theValue">the value to insert</param>
		public void Insert(PackageLocation location, object theValue)
		{
			// Set before checking the file, so one Insert, even an empty-file one, makes Close
			// save every open document.
			m_needToSave = true;
			if (location.File != string.Empty)
			{
				OpenRegistries(location);
				if (null == m_docUser)
				{
					// Create the oor registry file here
					string filePath = location.File.Replace('/', PathEx.DirectorySeparatorChar);
					int childFilenameStart = filePath.LastIndexOf(PathEx.DirectorySeparatorChar);
					// Takes the file name without its last five characters, so a name ending in
					// ".xcu" keeps only its stem, e.g. "Common.xcu" becomes "Common".
					string packageFilename = filePath.Substring(childFilenameStart + 1, filePath.Length - 5 - childFilenameStart);
					
					string docDirectory = filePath.Substring(0, childFilenameStart);
					int parentDocDirectoryStart = docDirectory.LastIndexOf(PathEx.DirectorySeparatorChar);
					string parentDocDirectory = docDirectory.Substring(parentDocDirectoryStart + 1);

					// work out the package property based on the filename of the parent directory
					// should be one of org.openoffice.Office.* or org.openoffice.*
					string packageProperty = @"org.openoffice";

					// Only these two parent folder names extend the package; any other folder
					// gives plain "org.openoffice".
					if (parentDocDirectory == "Office" || parentDocDirectory == "ucb")
					{
						packageProperty += "." + parentDocDirectory;
					}
					
					// Shares the namespace manager's name table so XPath queries with the "oor"
					// prefix match nodes of this new document.
					m_docUser = new XmlDocument(m_nameManager.NameTable);
					m_docUser.LoadXml(string.Format(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<oor:component-data xmlns:oor=""http://openoffice.org/2001/registry"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" oor:name=""{0}"" oor:package=""{1}""></oor:component-data>", packageFilename, packageProperty));
					// Cached under the unnormalised path so Close writes the new file even though
					// it did not exist on disk.
					m_openUserFiles[location.File] = m_docUser;
				}

				string subType = location.SubType;
				if (subType == "key")
				{
					SetNode(location.Location, theValue);
				}
				else if (subType == "value")
				{
					SetNodeValue(location, theValue);
				}
				else if (subType == "subkey")
				{
					SetNodes(location.Location, theValue);
				}
			}
		}

		/// <summary>
		/// This method opens the user registry document for the given package location.
		/// Opened documents are kept so they can all be saved to disk on close.
		/// </summary>
		/// <param name="location">a full path to the registry file to open</param>
		protected void OpenRegistries(PackageLocation location)
		{
			// Reset first so a failed lookup never leaves the previous file's document in place.
			m_docUser = null;

			// The manager and its name table are created once and shared by every document this
			// instance opens.
			if (m_nameManager == null)
			{
				NameTable nameTable = new NameTable();
				m_nameManager = new XmlNamespaceManager(nameTable);
				m_nameManager.AddNamespace("oor", "http://openoffice.org/2001/registry");
				m_nameManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
				m_nameManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			}

			// check for an already opened user file
			if (m_openUserFiles.ContainsKey(location.File))
				m_docUser = (XmlDocument)m_openUserFiles[location.File];

			if (m_docUser == null)
			{
				// no file has been opened yet, so open it and record it
				string tempFilename = PathEx.GetTempFileName();
				m_tempFiles.Add(tempFilename);
				// Each open gets a fresh temp file, recorded before use so Close removes it even
				// when loading fails.
				m_docUser = OpenPossiblyMalformedXML(location.File.Replace('/', PathEx.DirectorySeparatorChar), tempFilename, m_nameManager.NameTable);

				if (m_docUser != null && m_docUser.DocumentElement != null)
				{
					m_openUserFiles[location.File] = m_docUser;
				}
			}
		}

		
		/// <summary>
		/// Utility method for opening documents. The default is used first, but on incorrectly written documents we do our own thing
		/// </summary>
		/// <param name="pathToDocument">the path to the document to open</param>
		/// <param name="pathToTempDoc">a description for this format</param>
		/// <param name="nameTable">the nametable for this document</param>
		/// <returns></returns>
		protected XmlDocument OpenPossiblyMalformedXML(string pathToDocument, string pathToTempDoc, XmlNameTable nameTable)
		{
			// Returns null for a missing file; Insert relies on that to create a new document.
			if (!FileEx.Exists(pathToDocument)) return null;

			// Open document, checking for missing namespace attributes 
			StreamReader reader = new StreamReaderEx(pathToDocument);
			StreamWriter writer = new StreamWriterEx(pathToTempDoc, false);
			Regex namespaceStart = new Regex("xmlns:");
			
			string current = reader.ReadLine();
			while (current != null)
			{
				if (namespaceStart.IsMatch(current))
				{
					// Any line declaring a namespace is given the three prefixes this class
					// queries, so XPath and element creation succeed on files that omit them.
					foreach (string prefix in new string[] { "oor", "xs", "xsi" }) //opens and createElement need xsi to work properly
					{
						Regex ns = new Regex("xmlns:" + prefix + "=\\\"([^\\\"]+)\\\"");
						if (!ns.IsMatch(current))
						{
							// The declaration goes before the first space on the line; a line with
							// no space would make IndexOf return -1 and Insert throw.
							current = current.Insert(current.IndexOf(" "), String.Format(" xmlns:{0}=\"{1}\"", prefix, m_nameManager.LookupNamespace(prefix)));
						}
					}
				}
				writer.WriteLine(current);
				current = reader.ReadLine();
			}

			reader.Close();
			writer.Close();

			// Now open the document
			using (XmlTextReader xmlReader = new XmlTextReader(pathToTempDoc))
			{
				// Turned off so loading never fetches external DTDs or entities.
				xmlReader.XmlResolver = null;
				XmlDocument doc = new XmlDocument();
				try
				{
					// A parse failure is swallowed, leaving an empty document rather than null, so
					// callers see an open file with no nodes.
					doc.Load(xmlReader);
				}
				catch (System.Threading.ThreadAbortException)
				{
					throw;
				}
				catch(Exception)
				{
				}
				xmlReader.Close();
				return doc;
			}
		}
		#endregion
		
		#region save the document to disk
		/// <summary>
		/// Save the new document to disk
		/// </summary>
		/// <param name="docToSave">the new document to save</param>
		/// <param name="pathToSave">the path to save the document to</param>
		protected void SaveDocumentToDisk(XmlDocument docToSave, string pathToSave)
		{
			string dir = PathEx.GetDirectoryName(pathToSave);
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			// UTF-8 without a byte-order mark and without throwing on invalid bytes.
			StreamWriter docWriter = new StreamWriterEx(pathToSave, false, new UTF8Encoding(false, false));
			docToSave.Save(docWriter);
			docWriter.Close();
		}		
		#endregion
		
		#region Types and SubTypes
		/// <summary>
		/// Get the types that this accessor can access
		/// </summary>
		/// <returns>a string array containing types</returns>
		public string[] SupportedTypes()
		{
			return new string[] { "oor" };
		}

		/// <summary>
		/// Get the subtypes that this accessor can access
		/// </summary>
		/// <param name="type">one of the types returned from SupportedTypes</param>
		/// <returns>a string array containing subtypes of the given type</returns>
		public string[] SupportedSubTypes(string type)
		{
			if (type == "oor")
			{
				return new string[] { "key", "value", "subkey" };
			}
			return new string[] { };
		}
		#endregion
		
		#region internal XML methods

		/// <summary>
		/// Given a '/' delimited location string, this method produces an XPath string from it using prop and node syntax
		/// </summary>
		/// <param name="location">a '/' delimited location string</param>
		/// <param name="valuePath">whether we want to return the value at this XPath</param>
		/// <returns>the XPath that represents this location</returns>
		protected string BuildXPath(string location, bool valuePath)
		{
			// The first segment is skipped, so a location is expected to start with '/', e.g.
			// "/Common/Save/AutoSave" gives node Common, node Save, prop AutoSave.
			string[] pathParts = location.Split('/');

			StringBuilder path = new StringBuilder();
			path.Append("/oor:component-data");
			for (int i = 1; i < pathParts.Length - 1; i++)
			{
				path.Append(@"/node[@oor:name=""");
				path.Append(pathParts[i]);
				path.Append(@"""]");
			}
			// A trailing '/' leaves the last segment empty, so the path ends at a node instead of
			// a prop.
			if (pathParts[pathParts.Length - 1].Length > 0)
			{
				path.Append(@"/prop[@oor:name=""");
				path.Append(pathParts[pathParts.Length - 1]);
				path.Append(@"""]");
			}
			if (valuePath)
			{
				path.Append("/value");
			}
			return SettingsConverter.ConvertToString(path);
		}


		/// <summary>
		/// Get a node at a particular location in an XML file. Given a '/' delimited location string, it produces an XPath from
		/// this and searches for a node in the user document. If found, the node is returned.
		/// </summary>
		/// <param name="location">a '/' delimited location string</param>
		/// <returns>the node found at the location, null if there are no nodes</returns>
		protected XmlNode GetNode(string location)
		{
			string xPath = BuildXPath(location, false);

			XmlNode retValue = null;

			XmlNode foundUserNode = null;
			if (null != m_docUser)
			{
				foundUserNode = m_docUser.SelectSingleNode(xPath, m_nameManager);
			}

			if (foundUserNode != null)
			{
				retValue = foundUserNode;
			}
			return retValue;
		}

		/// <summary>
		/// Get the value of a given node. Given a '/' delimited location string, this method produces an XPath from
		/// it, finds an XmlElement at this XPath, then retrieves the value of the element. 
		/// </summary>
		/// <param name="location">the location of the value</param>
		/// <returns>the value at the element at the location, null if there is no element</returns>
		protected object GetNodeValue(PackageLocation location)
		{
			string xPath = BuildXPath(location.Location, true);
			XmlNode node = null;
			if (null != m_docUser)
			{
				// Check for an override in the user document
				node = m_docUser.SelectSingleNode(xPath, m_nameManager);
			}
			if (node == null)
			{
				return null;
			}

			// Return null if this element exists, but explicitly states the value is null
			if (node is XmlElement)
			{
				// An empty result from a missing attribute is passed to ConvertToBool as is.
				string isNil = (node as XmlElement).GetAttribute("xsi:nil");
				if (isNil != null && SettingsConverter.ConvertToBool(isNil))
				{
					return null;
				}
			}

			if (location.DataType == "oor:string-list")
			{
				string stringListSeparator = " ";
				if (node is XmlElement && (node as XmlElement).HasAttribute("oor:separator"))
				{
					stringListSeparator = (node as XmlElement).GetAttribute("oor:separator");
				}
				// Each separator character splits separately, and the parts are returned joined by
				// newlines; SetNodeValue reverses this.
				string[] stringList = node.InnerText.Split(stringListSeparator.ToCharArray());
				return String.Join("\n", stringList);
			}

			return node.InnerText;
		}

		/// <summary>
		/// Get the node with subnodes at a particular location in an XML file. Given a '/' delimited location string, it produces an XPath from
		/// this and searches for a node in the user document. 
		/// If found, subnodes are added to a KeyTree and the KeyTree is returned
		/// </summary>
		/// <param name="location">a '/' delimited location string</param>
		/// <returns>a KeyTree if there is a node at the given location, null if not</returns>
		protected KeyTree GetNodes(string location)
		{
			string xPath = BuildXPath(location, false);
			XmlElement userNode = null;
			if (null != m_docUser)
			{
				userNode = m_docUser.SelectSingleNode(xPath, m_nameManager) as XmlElement;
			}
			KeyTree keys = null;

			if (userNode != null)
			{
				// Only direct "node" children become subkeys; "prop" children are not listed.
				keys = new KeyTree(userNode.GetAttribute("name", "http://openoffice.org/2001/registry"));
				foreach (XmlElement node in userNode.SelectNodes("node"))
				{
					keys.AddSubKey(node.GetAttribute("name", "http://openoffice.org/2001/registry"));
				}
			}

			return keys;
		}

		/// <summary>
		/// Set a node at a particular XPath in an XML file. Given a '/' delimited location string, it produces an XPath from
		/// this and searches for a node in the user document. If the node is found, it is cleared then valued is added as the node value
		/// </summary>
		/// <param name="location">a '/' delimited location string</param>
		/// <param name="theValue">the value to add to the node</param>
		protected void SetNode(string location, object theValue)
		{
			string xPath = BuildXPath(location, false);
			XmlNode node = m_docUser.SelectSingleNode(xPath, m_nameManager);
				
			if (node == null)
			{
				node = CreateNode(xPath);
			}

			// Replace all data on this node with new data
			XmlNode parentNode = node.ParentNode;
			// The old node is removed and the value, taken as raw XML, is appended to the parent's
			// markup, which re-parses all its children.
			parentNode.RemoveChild(node);
			parentNode.InnerXml += SettingsConverter.ConvertToString(theValue);
		}

		/// <summary>
		/// Set the value of a given node. Given a '/' delimited location string, this method produces an XPath from
		/// it, finds an XmlElement at this XPath, then sets the value of the element. 
		/// </summary>
		/// <param name="location">the location of the value</param>
		/// <param name="theValue">the value to set</param>
		protected void SetNodeValue(PackageLocation location, object theValue)
		{
			string xPath = BuildXPath(location.Location, true);
			XmlNode node = m_docUser.SelectSingleNode(xPath, m_nameManager);

			if (node == null)
			{
				node = CreateNode(xPath);
				string dataType;
				if (location.DataType.Length > 0)
				{
					dataType = location.DataType;
					if (dataType.IndexOf(":") == -1)
					{
						dataType = "xs:" + dataType;
					}
				}
				else
				{
					dataType = "xs:string";
				}
				XmlElement parent = node.ParentNode as XmlElement;
				// The type goes on the parent prop, since the XPath ends at its value element.
				parent.SetAttribute("type", "http://openoffice.org/2001/registry", dataType);
			}
			if (location.DataType == "oor:string-list")
			{
				string stringValue = SettingsConverter.ConvertToString(theValue);
				if (stringValue != null)
				{
					string stringListSeparator = " ";
					// The first candidate not in the value becomes the separator; if all occur,
					// space is kept and the stored list cannot be split back exactly.
					string[] testSeparators = new string[] { " ", ";", ":", ",", "/" };
					foreach (string testSeparator in testSeparators)
					{
						if (stringValue.IndexOf(testSeparator) == -1)
						{
							stringListSeparator = testSeparator;
							break;
						}
					}
					(node as XmlElement).SetAttribute("separator", "http://openoffice.org/2001/registry", stringListSeparator);

					string[] lines = stringValue.Split('\n');
					theValue = String.Join(stringListSeparator, lines);
				}
			}
			else
			{
				// if value is from .NET Color type, convert to string
				Regex re = new Regex("<Color alpha=\"(\\d+)\" red=\"(\\d+)\" green=\"(\\d+)\" blue=\"(\\d+)\"/>");
				Match m = re.Match(SettingsConverter.ConvertToString(theValue));
				if (m.Success)
				{
					int a = int.Parse(m.Groups[1].Value);
					int r = int.Parse(m.Groups[2].Value);
					int g = int.Parse(m.Groups[3].Value);
					int b = int.Parse(m.Groups[4].Value);
					// Packs ARGB into one int, e.g. 255,0,128,255 gives 0xFF0080FF; an alpha of
					// 128 or more makes the result negative.
					int cValue = (a << 24) + (r << 16) + (g << 8) + (b);
					theValue = cValue;
				}
			}

			// Set as text, so markup characters such as '&' are escaped on save.
			node.InnerText = SettingsConverter.ConvertToString(theValue);					
		}

		/// <summary>
		/// Set a node with subkeys at a particular location
		/// </summary>
		/// <param name="location">a '/' delimited location string</param>
		/// <param name="theValue">a hashtable containing key value pairs</param>
		protected void SetNodes(string location, object theValue)
		{
		}

		/// <summary>
		/// Given an XPath, this method creates Elements to represent this XPath if they don't already exist.
		/// </summary>
		/// <param name="XPath">the XPath to add</param>
		/// <returns>the XmlNode at the end of the XPath</returns>
		protected XmlNode CreateNode(string XPath)
		{
			// Splits on every '/', so a name containing '/' in an attribute value would be cut
			// apart.
			string[] pathParts = XPath.Split('/');
			XmlNode currentNode = m_docUser.SelectSingleNode("/");
			// Breaks a step like node[@oor:name="X"] into element name, optional prefix, attribute
			// and value.
			Regex elementRegex = new Regex(@"(?<element>[^\[]*)(\[@(?<attributePrefix>[^:]*:)?(?<attribute>[^=]*)=""(?<value>[^""]*)""\])?");

			foreach (string path in pathParts)
			{
				if (path != string.Empty)
				{
					XmlNode findNode = currentNode.SelectSingleNode(path, m_nameManager);
					if (findNode == null)
					{
						// If this path isn't found, then add it as a child of current node and make this node the current node
						Match elementMatch = elementRegex.Match(path);
						if (elementMatch.Success)
						{
							// Elements are created without a namespace, matching how the XPath
							// selects them without a prefix.
							findNode = m_docUser.CreateElement(elementMatch.Groups["element"].Value);
							currentNode.AppendChild(findNode);

							// Add attributes
							string attribute = elementMatch.Groups["attribute"].Value;
							if (attribute.Length > 0)
							{
								(findNode as XmlElement).SetAttribute(attribute, "http://openoffice.org/2001/registry", elementMatch.Groups["value"].Value);
							}
						}
					}
					currentNode = findNode;
				}
			}
			return currentNode;
		}
		#endregion
	}
}
