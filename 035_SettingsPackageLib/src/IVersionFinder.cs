/*
 * Declares a lookup that builds a string dictionary from an executable, locations and application
 * paths.
 */
using System.Collections.Specialized;

namespace SettingsPackageLib
{
	public interface IVersionFinder
	{
		StringDictionary Find(SettingsPackage package, string executable, PackageLocation[] locations, StringDictionary applicationPaths);
	}
}
