/*
 * Names of the elements and attributes of the neutral settings document that the toolbar code
 * reads and writes; the indentation follows their nesting. Name and From are attributes on
 * Toolbars_item, though Name is also used as a child element name, and Style holds both a
 * toolbar's style and a button's type. Besides the toolbar names, it lists containers for
 * autocorrect entries, capitalisation exceptions, custom dictionaries and recent files.
 */
using System;
using System.IO;

namespace OpenOfficePlugin
{
	public class OpenOfficeSchema
	{

		public const string OpenOfficeRegistryNamespace = "http://openoffice.org/2001/registry";

		public const string NameAttribute = "Name";
		public const string FromAttribute = "From";

		// Toolbar elements
		public const string ToolbarsElement = "Toolbars";
			public const string ToolbarElement = "Toolbars_item";
				public const string VisibleElement = "Visible";
				public const string PositionElement	= "Position";
					/// <summary>
					/// A value of the Position element rather than an element name, marking a
					/// floating toolbar.
					/// </summary>
					public const string FloatingValue = "floating";
				public const string HeightElement = "Height";
				public const string WidthElement = "Width";
				public const string TopElement = "Top";
				public const string LeftElement = "Left";
				public const string StyleElement = "Style";
				public const string ButtonsElement = "Buttons";
				public const string ButtonElement = "Buttons_item";
					public const string DisplayNameElement = "DisplayName";
					public const string TypeElement = "Type";
					public const string NeutralNameElement = "NeutralName";
					public const string OpenOfficeIdElement = "OpenOfficeId";
					public const string OpenOfficeUnoNameElement = "OpenOfficeUnoName";

					/// <summary>
					/// Separator elements sit among Buttons_item elements inside Buttons.
					/// </summary>
					public const string SeparatorElement = "Separator";
					 
					public const string IconStyleAttribute = "IconStyle";
					public const string IconElement = "Icon";
						public const string BuiltinIconIdAttribute = "BuiltinIconId";
						public const string PictureElement = "Picture";
						public const string MaskElement = "Mask";

		public const string AutoCorrectEntriesElement = "AutoCorrectEntries";
			public const string AutoCorrectEntryElement = "AutoCorrectEntry";

		public const string FirstLetterExceptionsElement = "FirstLetterExceptions";
			public const string FirstLetterExceptionElement = "FirstLetterException";

		public const string TwoInitialCapsExceptionsElement = "TwoInitialCapsExceptions";
			public const string TwoInitialCapsExceptionElement = "TwoInitialCapsException";

		public const string CustomDictionariesElement = "CustomDictionaries";
			public const string DictionaryElement = "Dictionary";
				public const string PathAttribute = "Path";
				public const string LanguageAttribute = "Language";
			public const string WordElement = "Word";

		public const string RecentFilesElement = "RecentFiles";
			public const string RecentFileElement = "RecentFile";

		/// <summary>
		/// Protected, so only subclasses can create instances; the members are reached as
		/// constants.
		/// </summary>
		protected OpenOfficeSchema()
		{
		}

	}
}
