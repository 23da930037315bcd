/*
 * Declares a finder that maps application names and package locations to a string dictionary, with
 * an icon.
 */
using System.Collections.Specialized;

namespace SettingsPackageLib
{
	public interface IAppFinder
	{
		StringDictionary Find(SettingsPackage package, string[] appNames, PackageLocation[] locations, PackageVersionInformation[] versionInformation);
		string Icon { get; }
	}
}
