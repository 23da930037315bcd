/*
 * Checks whether rasapi32.dll exists in the system folder and, if it does, reports its folder,
 * full path and file name as dictionary entries.
 */
namespace NetworkPlugin
{
    public class DialupAppFinder : SettingsPackageLib.IAppFinder
    {
        #region IAppFinder Members

		public DialupAppFinder()
		{
		}

		public System.Collections.Specialized.StringDictionary Find(SettingsPackageLib.SettingsPackage package, string[] appNames, SettingsPackageLib.PackageLocation[] locations, SettingsPackageLib.PackageVersionInformation[] versionInformation)
		{
			// Stays empty when the library is missing, so callers receive an empty dictionary, not
			// null.
			System.Collections.Specialized.StringDictionary ret = new System.Collections.Specialized.StringDictionary();
			string filename = Tortaza.PathEx.Combine(Tortaza.EnvironmentEx.GetFolderPath(Tortaza.EnvironmentEx.SpecialFolder.System), @"rasapi32.dll");
			if (Tortaza.FileEx.Exists(filename))
			{
				ret["application"] = Tortaza.PathEx.GetDirectoryName(filename);
				ret["executable"] = filename;
				ret["findblockname"] = "rasapi32.dll";
			}

			return ret;
		}

		public string Icon
		{
			get
			{
				// This finder supplies no icon.
				return null;
			}
		}
        #endregion
    }
}
