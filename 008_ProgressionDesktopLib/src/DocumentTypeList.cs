using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Text;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// Provides an association of file extensions (which consist
	/// of a list of file types (actually extensions) which are
	/// known to be of the same general category).
	/// </summary>
	public class DocumentTypeList
	{
		public DocumentTypeList()
		{
			m_documentTypes = new Hashtable();
		}

		private const string c_extensionListOpen     = "(";
		private const string c_extensionListClose    = ")";
		private const string c_extensionSeparator    = ";";
		private const string c_star                  = "*";

		public static string UserAddedDocumentType
		{
			get
			{
                Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", typeof(DocumentTypeList).Assembly);
                string theResult = res.GetString("UserAddedDocumentType");
				return theResult;
			}
		}


		/// <summary>
		/// Returns sorted list of document types.
		/// </summary>
		public string[] DocumentTypes
		{
			get
			{
				// Sorted by name, so GetDocumentType returns the alphabetically first type when an
				// extension belongs to more than one.
				ArrayList arrayList = new ArrayList(m_documentTypes.Keys);
				arrayList.Sort();
				return (string[]) arrayList.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Empty the DocumentTypeList.
		/// </summary>
		public void Clear()
		{
			m_documentTypes.Clear();
		}

		/// <summary>
		/// Load in a file which defines document types.
		/// </summary>
		/// <param name="file">The name of a DocumentTypes.xml file containing document type definitions.</param>
		/// <returns>True if the file was opened correctly, false if anything went wrong.</returns>
		public bool Load(string file)
		{
			bool result = true;

			try
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the load from fetching external DTDs or entities that the
				// file refers to.
				doc.XmlResolver = null;
				doc.Load(file);

				XmlNode root = doc.SelectSingleNode(DocumentTypeListSchema.RootNode);
				if (root == null)
				{
					result = false;
				}
				else
				{
					XmlNodeList documentTypes = root.SelectNodes(DocumentTypeListSchema.DocumentTypeNode);
					foreach (XmlNode documentType in documentTypes)
					{
						// Stops at the first malformed entry and returns false, but the types
						// already read stay in the list.
						if (!AddDocumentTypeFromXml(documentType))
						{
							result = false;
							break;
						}
					}
				}
			}
			catch (XmlException)
			{
				result = false;
			}
			catch (System.IO.IOException)
			{
				result = false;
			}
			catch (UnauthorizedAccessException)
			{
				result = false;
			}

			return result;
		}

		public void Save(string file)
		{
		}

		/// <summary>
		/// Given a document name, get a list of file extensions.
		/// </summary>
		public FileExtension[] GetExtensions(string document)
		{
			// An unknown document, or one loaded with no extensions, gives an empty array rather
			// than null.
			if (m_documentTypes[document] == null)
				return new FileExtension[0];

			return (FileExtension[]) ((ArrayList) m_documentTypes[document]).ToArray(typeof(FileExtension));
		}

		/// <summary>
		/// Given a file extension, gets the document type to
		/// which the extension belongs. This should allow
		/// the addition of the "word" file type without having
		/// to have the user select the various Word file
		/// extensions.
		/// </summary>
		public string GetDocumentType(FileExtension extension)
		{
			foreach (string documentType in DocumentTypes)
			{
				FileExtension[] fileExtensions = GetExtensions(documentType);
				foreach (FileExtension fileExtension in fileExtensions)
				{
					// Extensions compare as CaseInsensitiveString, so ".doc" matches ".DOC".
					if (fileExtension.Extension == extension.Extension)
						return documentType;
				}
			}

			return null;
		}

		/// <summary>
		/// Adds a file extension to the given document in
		/// the DocumentTypeList.
		/// </summary>
		public void AddExtension(string document, FileExtension extension)
		{
			if (m_documentTypes[document] == null)
				m_documentTypes[document] = new ArrayList();

			ArrayList fileExtensions = (ArrayList) m_documentTypes[document];
			fileExtensions.Add(extension);
		}

		/// <summary>
		/// Removes a file extension to the given document in
		/// the DocumentTypeList.
		/// </summary>
		public void RemoveExtension(string document, FileExtension extension)
		{
			// Throws if the document was never added, since the cast ArrayList is then null.
			ArrayList fileExtensions = (ArrayList) m_documentTypes[document];
			fileExtensions.Remove(extension);
		}

		/// <summary>
		/// Converts a document type (ie: Word, Departments, etc),
		/// folder and file extensions into a display string that
		/// the UI can consume.
		/// </summary>
		public string GetDisplayName(string documentType, string folder, ArrayList fileExtensions)
		{
			string strExtensions = GetDisplayName(fileExtensions);

			StringBuilder result = new StringBuilder();
			// With no folder the text says all files; otherwise the folder is passed as the last
			// format argument.
			if (folder == string.Empty)
			{
				if (documentType == null) // hasn't been defined yet
				{
                    Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", GetType().Assembly);
                    string formatString = res.GetString("AllFilesFormatString");
					result.AppendFormat(formatString, strExtensions);
				}
				else
				{
                    Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", GetType().Assembly);
                    string formatString = res.GetString("AllFilesFormatString");
					// AllFilesFormatString takes the type name here in place of the extension
					// list, and the list follows in parentheses.
					result.AppendFormat(formatString, documentType);
					result.Append(" ");
					strExtensions = c_extensionListOpen + strExtensions + c_extensionListClose;
					result.Append(strExtensions);
				}
			}
			else
			{
				if (documentType == null) // hasn't been defined yet
				{
                    Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", GetType().Assembly);
                    string formatString = res.GetString("AllFilesInFormatString");
					result.AppendFormat(formatString, strExtensions, folder);
				}
				else
				{
                    Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", GetType().Assembly);
                    string formatString = res.GetString("TypeFilesInFormatString");
					strExtensions = c_extensionListOpen + strExtensions + c_extensionListClose;
					result.AppendFormat(formatString, documentType, strExtensions, folder);
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Converts a list of FileExtensions into a (prefixed) semicolon
		/// separated string, suitable for any dialog to consume.
		/// </summary>
		public string GetDisplayName(ArrayList fileExtensions)
		{
			StringBuilder result = new StringBuilder();

			// build the file extension filter string
			foreach (FileExtension extension in fileExtensions)
			{
				result.Append(c_star);
				result.Append(extension.Extension);
				result.Append(c_extensionSeparator);
				result.Append(" ");
			}

			// remove the final extension separator and space
			if (result.Length > 0)
				result.Remove(result.Length - c_extensionSeparator.Length - 1, c_extensionSeparator.Length + 1);

			return result.ToString();
		}

		/// <summary>
		/// read an individual document type and add it to
		/// the documents list.
		/// </summary>
		protected bool AddDocumentTypeFromXml(XmlNode node)
		{
			bool result = true;

			XmlNode name = node.SelectSingleNode(DocumentTypeListSchema.NameNodeText);
			if (name == null)
			{
				result = false;
			}
			else
			{
				// Registers the name with a null list first, so a type with no FileExtension nodes
				// is still listed by DocumentTypes.
				m_documentTypes[name.Value] = null;

				XmlNodeList fileExtensions =
								node.SelectNodes(DocumentTypeListSchema.FileExtensionNode);
				
				foreach (XmlNode fileExtension in fileExtensions)
				{
					if (!AddExtensionFromXml(name.Value, fileExtension))
					{
						result = false;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Read a file extension node and add it to
		/// the given document in the file extension
		/// list.
		/// </summary>
		protected bool AddExtensionFromXml(string documentName, XmlNode node)
		{
			bool result = true;

			XmlNode xmlExtention = node.SelectSingleNode(DocumentTypeListSchema.ExtensionNodeText);
			XmlNode xmlDescription = node.SelectSingleNode(DocumentTypeListSchema.DescriptionNodeText);
			
			if (xmlExtention == null || xmlDescription == null)
			{
				result = false;
			}
			else
			{
				// Extensions are stored upper-cased; FileExtension then adds a leading dot if
				// there is none.
				string extension = xmlExtention.Value.ToUpper(CultureInfo.InvariantCulture);
				string description = xmlDescription.Value;
				AddExtension(documentName, new FileExtension(extension, description));
			}

			return result;
		}

		private readonly Hashtable m_documentTypes;
	}
}
