/*
 * Extends the generic version lookup: it runs VersionFinder.VersionFinder.Find and, when the
 * result holds a "major" entry, adds registry and application-data paths chosen by that number.
 * Majors 8, 7 and 6 each get the same four keys; any other major returns the basic result
 * unchanged. A result without "major" yields an empty dictionary.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

using Tortaza;

using SettingsPackageLib;
using VersionFinder;

namespace DreamweaverPlugin
{
	public class DreamweaverVersionFinder : IVersionFinder
	{
		#region method Find

		public StringDictionary Find(SettingsPackage package,string executable,PackageLocation[] locations,StringDictionary applicationPaths)
		{
			VersionFinder.VersionFinder finder = new VersionFinder.VersionFinder();
			StringDictionary basic = finder.Find(package,executable,locations,applicationPaths);
			
			string dir = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData);
			// parse the information
			if(basic.ContainsKey("major"))
			{
				// The stored value is converted to a number before comparing, so a "major" of "7"
				// selects the MX 2004 paths.
				int major = (int)SettingsConverter.ConvertToNumber(basic["major"]);

				// set the values
				if(major == 8)
				{
					basic["registryPath"] = "HKCU\\Software\\Macromedia\\Dreamweaver 8";
					basic["registrySitesPath"] = "HKCU\\Software\\Macromedia\\Common\\8\\Sites";
					basic["dreamweaverAppData"] = PathEx.Combine(dir,"Macromedia\\Dreamweaver MX 8");
					basic["personalDictionary"] = PathEx.Combine(dir,"Macromedia\\Common\\Personal Dictionary MX.tlx");
				}
				else if(major == 7)
				{
					basic["registryPath"] = "HKCU\\Software\\Macromedia\\Dreamweaver MX 2004";
					basic["registrySitesPath"] = "HKCU\\Software\\Macromedia\\Common\\2004\\Sites";
					basic["dreamweaverAppData"] = PathEx.Combine(dir,"Macromedia\\Dreamweaver MX 2004");
					basic["personalDictionary"] = PathEx.Combine(dir,"Macromedia\\Common\\Personal Dictionary MX.tlx");
				}
				else if(major == 6)
				{
					basic["registryPath"] = "HKCU\\Software\\Macromedia\\Dreamweaver 6";
					// Only for major 6 does the sites key sit under the application's own key
					// instead of under Common.
					basic["registrySitesPath"] = "HKCU\\Software\\Macromedia\\Dreamweaver 6\\Sites";
					basic["dreamweaverAppData"] = PathEx.Combine(dir,"Macromedia\\Dreamweaver MX");
					basic["personalDictionary"] = PathEx.Combine(dir,"Macromedia\\Common\\Personal Dictionary.tlx");
				}

				return basic;
			}
			else
			{
				// Whatever else basic held is dropped, so callers see no entries at all.
				return new StringDictionary();
			}
		}

		#endregion
	}
}
