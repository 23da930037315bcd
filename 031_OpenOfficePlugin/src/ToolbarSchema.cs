/*
 * Names for OpenOffice toolbar XML files. Prefixed forms such as toolbar:toolbaritem go into XPath
 * queries and element creation, with the toolbar and xlink prefixes mapped to the two namespaces;
 * Unqualified forms are local names passed to SetAttribute together with a namespace.
 */
namespace OpenOfficePlugin {
	public class ToolbarSchema
	{
		public const string ToolbarNamespace = "http://openoffice.org/2001/toolbar";
		public const string XLinkNamespace = "http://www.w3.org/1999/xlink";

		public const string ToolbarLayoutsElement = "toolbar:toolbarlayouts";

		public const string UserDefinedNameAttribute = "toolbar:userdefname";
		public const string IDAttribute = "toolbar:id";
		public const string PositionAttribute = "toolbar:align";
		public const string FloatingAttribute = "toolbar:floating";
		public const string TopAttribute = "toolbar:floatingpostop";
		public const string LeftAttribute = "toolbar:floatingposleft";
		public const string LinesAttribute = "toolbar:floatinglines";
		public const string VisibleAttribute = "toolbar:visible";
		public const string VisibleAttributeUnqualified = "visible";
		public const string StyleAttribute = "toolbar:style";
		public const string StyleAttributeUnqualified = "style";

		public const string ToolbarElement = "toolbar:toolbar";
		public const string ToolbarItemElement = "toolbar:toolbaritem";
		public const string SeparatorElement = "toolbar:toolbarseparator";

		/// <summary>
		/// Holds a button's reference, read and written as slot: followed by a number or .uno:
		/// followed by a name.
		/// </summary>
		public const string SlotAttribute = "xlink:href";
		public const string SlotAttributeUnqualified = "href";

		public const string WidthAttribute = "toolbar:width";
		public const string WidthAttributeUnqualified = "width";

		protected ToolbarSchema()
		{
		}

	}
}
