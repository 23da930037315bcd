/*
 * Holds the XPath expressions DocumentTypeList uses to read a document type file. RootNode is an
 * absolute path, DocumentType is relative to the root, and the rest are relative to each entry.
 * The text() paths select text nodes, so a selected node's Value is the element's content.
 */
namespace ProgressionDesktopLib
{
	/// <summary>
	/// Summary description for DocumentTypeListSchema.
	/// </summary>
	public sealed class DocumentTypeListSchema
	{
		private DocumentTypeListSchema()
		{
		}

		public static string RootNode
		{
			get
			{
				return c_rootNode;
			}
		}

		public static string DocumentTypeNode
		{
			get
			{
				return c_documentTypeNode;
			}
		}

		public static string NameNodeText
		{
			get
			{
				return c_nameNodeText;
			}
		}

		public static string FileExtensionNode
		{
			get
			{
				return c_fileExtensionNode;
			}
		}

		public static string ExtensionNodeText
		{
			get
			{
				return c_extensionNodeText;
			}
		}

		public static string DescriptionNodeText
		{
			get
			{
				return c_descriptionNodeText;
			}
		}

		public static string Text
		{
			get
			{
				return c_text;
			}
		}

		/// <summary>
		/// Only this expression is absolute; each of the others is evaluated against the node
		/// selected before it.
		/// </summary>
		private const string c_rootNode              = "/DocumentTypes";
		private const string c_documentTypeNode      = "DocumentType";
		private const string c_text                  = "text()";
		private const string c_nameNodeText          = "Name/text()";
		private const string c_fileExtensionNode     = "FileExtension";
		private const string c_extensionNodeText     = "Extension/text()";
		private const string c_descriptionNodeText   = "Description/text()";
	}
}
