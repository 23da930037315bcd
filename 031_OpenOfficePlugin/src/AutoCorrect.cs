/*
 * Namespace and element and attribute names of the block-list XML format; the Undecorated
 * constants are the same attribute names without the block-list prefix.
 */
namespace OpenOfficePlugin {
	public class AutoCorrect {

		public const string Namespace = "http://openoffice.org/2001/block-list";

		public const string BlockListElement = "block-list:block-list";
		public const string BlockElement = "block-list:block";
		public const string OriginalNameAttribute = "block-list:abbreviated-name";
		public const string OriginalNameUndecoratedAttribute = "abbreviated-name";
		public const string ReplacementNameAttribute = "block-list:name";
		public const string ReplacementNameUndecoratedAttribute = "name";

		protected AutoCorrect() {
		}

	}
}
