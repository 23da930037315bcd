/*
 * Constant names for an office type and its two subtypes.
 */
using Microsoft.Win32;

namespace OfficePlugin
{
	public class OfficeSchema
	{
		public const string OfficeType = "office";
		public const string ValueSubType = "value";
		public const string SubKeySubType = "subkey";

	  /// <summary>
	  /// Protected, so only derived classes can construct instances.
	  /// </summary>
	  protected OfficeSchema()
	  {
	  }

	}
}
