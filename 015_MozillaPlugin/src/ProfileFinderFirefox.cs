using System;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using BrowserLib;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// This class finds all the Firefox profiles on the local machine
	/// </summary>
	public class ProfileFinderFirefox : ProfileFinder
	{
		/// <summary>
		/// Profile entries live in this file directly under the application path, and every lookup
		/// below is relative to it.
		/// </summary>
		private const string c_profileInfo = "profiles.ini";
		private const string c_name = "Name";
		private const string c_isRelative = "IsRelative";
		private const string c_path = "Path";
		private const string c_default = "Default";
		private const string c_profilePrefix = "Profile";
		private const string c_profileDirectory = "Profiles";

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileFinderFirefox"/> class.
		/// </summary>
		public ProfileFinderFirefox()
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
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), @"Mozilla\Firefox");
				if (Directory.Exists(path))
				{
					return path;
				}

				// re-check for test: linux
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), @".mozilla/firefox");
				if (Directory.Exists(path))
				{
					return path;
				}

				// re-check for test: mac
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), @"Library/Application Support/Firefox");
				if (Directory.Exists(path))
				{
					return path;
				}

				// An empty result is combined with "profiles.ini" by the callers, so nothing under
				// the current directory is intended to match.
				return string.Empty;
			}
		}

		/// <summary>
		/// Finds the profiles.
		/// </summary>
		protected override void FindProfilesWorker()
		{
			string fileName = PathEx.Combine(ApplicationPath, c_profileInfo);
			if (FileEx.Exists(fileName))
			{
				IniDocument iniFile = new IniDocument(fileName);
				foreach (DictionaryEntry dentry in iniFile.Sections)
				{
					IniSection section = (IniSection) dentry.Value;
					// A section without both a name and a path cannot yield a profile, so sections
					// such as a general header are skipped here.
					if (section.Contains(c_name) && section.Contains(c_path))
					{
						string path = section.GetValue(c_path);

						// could be relative
						if (section.Contains(c_isRelative))
						{
							// Only the exact value "1" means relative; any other value leaves the
							// path as written.
							if (section.GetValue(c_isRelative) == "1")
							{
								path = PathEx.Combine(ApplicationPath, path);
							}
						}
						// The ini stores forward slashes, so they are switched to the local
						// separator before the existence check.
						path = path.Replace('/', PathEx.DirectorySeparatorChar);

						if (Directory.Exists(path))
						{
							Profile profile = new Profile();
							profile.Name = section.GetValue(c_name);
							profile.Location = path;
							// The mere presence of a Default key marks the profile as default,
							// whatever its value.
							profile.IsDefaultProfile = section.Contains(c_default);

							AddProfile(profile);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the profile.
		/// </summary>
		/// <param name="profileName">Name of the profile.</param>
		public override void AddProfile(string profileName)
		{
			// read the ini file
			string iniFilePath = PathEx.Combine(ApplicationPath, c_profileInfo);
			IniDocument iniFile = new IniDocument(iniFilePath);

			// find out how many profiles there are
			int otherProfiles = 0;
			// Counting sections named with the Profile prefix gives the next index, e.g. Profile0
			// and Profile1 present gives Profile2.
			foreach (DictionaryEntry dentry in iniFile.Sections)
			{
				string key = (string)dentry.Key;
				if (key.StartsWith(c_profilePrefix))
				{
					otherProfiles++;
				}
			}

			// set up section name
			string section = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", c_profilePrefix, otherProfiles);
			IniSection profileSection = new IniSection(section);
			iniFile.Sections.Add(profileSection);

			string relativePath = string.Format("{0}/{1}", c_profileDirectory, profileName);
			profileSection.SetValue(c_isRelative, "1");
			profileSection.SetValue(c_name, profileName);
			profileSection.SetValue(c_path, relativePath);
			// The ini is saved before the folder is created, so a failing CreateDirectory leaves
			// an entry pointing at a missing folder.
			iniFile.Save(iniFilePath);
			Directory.CreateDirectory(PathEx.Combine(ApplicationPath, relativePath));
		}
	}
}
