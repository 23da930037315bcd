/*
 * Declares a search that reports success, found paths and an error string.
 */
using System.Collections.Specialized;

namespace SettingsPackageLib
{
	public interface IFind
	{
		bool Find();
		StringDictionary FoundPaths { get; set; }
		string Error { get; }
		bool Found { get; }
	}
}
