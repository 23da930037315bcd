/*
 * Keys into the application paths dictionary; OpenOfficeVersionFinder reads BootstrapFile from it
 * as its fallback version file.
 */
using SettingsPackageLib;

namespace OpenOfficePlugin{
	public class PathsSchema{

		private PathsSchema()
		{
		}

		public const string BaseInstallation = "BaseInstallation";
		public const string UserInstallation = "UserInstallation";
		public const string SharedRegistry = "SharedRegistry";
		public const string UserRegistry = "UserRegistry";
		public const string BootstrapFile = "BootstrapFile";

	}
}
