using System.ComponentModel.Design;
using System.IO;
using BrowserLib;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// This class finds all the Thunderbird profiles on the local machine
	/// </summary>
	public class ProfileFinderThunderbird : ProfileFinderFirefox
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileFinderThunderbird"/> class.
		/// </summary>
		public ProfileFinderThunderbird()
		{
		}

		/// <summary>
		/// Gets the application path from the existing environment.
		/// </summary>
		/// <value>The application path.</value>
		public override string ApplicationPath
		{
			get
			{
				string path;

				// re-check for test: windows
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), "Thunderbird");
				if (Directory.Exists(path))
				{
					return path;
				}

				// re-check for test: linux
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), @".thunderbird");
				if (Directory.Exists(path))
				{
					return path;
				}
				// A second Linux folder name is tried when the first is absent.
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), @".mozilla-thunderbird");
				if (Directory.Exists(path))
				{
					return path;
				}

				// re-check for test: mac
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), @"Library/Thunderbird");
				if (Directory.Exists(path))
				{
					return path;
				}
				// An empty path makes profile lookup find no ini file, so no profiles are
				// reported.
				return string.Empty;
			}
		}
	}
}
