/*
 * Builds a string table that maps fixed key names to this machine's folder paths, its computer
 * name and its user name, and can pair its values with those of another instance. The default
 * constructor fills the table through Initialize, which calls AddPath once for each entry it
 * reads. The second constructor only copies an existing StringDictionary and reads nothing from
 * the machine. Merge walks this instance's keys, looks each one up in the other instance, and
 * builds a PathDictionary that maps this side's path to the other side's path. The indexer, Keys
 * and Paths all expose the same table, so a change made through Paths is visible through the
 * indexer.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;

using Tortaza;

namespace Paths
{
	/// <summary>
	/// Holds system paths
	/// </summary>
	[Serializable]
	public class SystemPathDictionary
	{
		/// <summary>
		/// These constants are the key names used in the table. Initialize fills only some of them:
		/// Application, Executable, PossibleExecutableNames, FindBlockName and the version keys are
		/// never set there, so such entries come only from the copying constructor or the indexer
		/// setter.
		/// </summary>
		public const string Application = "application";
		public const string Executable = "executable";
		public const string PossibleExecutableNames = "possibleexecutablenames";
		public const string Os = "os";
		public const string FindBlockName = "findblockname";
		public const string Version = "version";
		public const string ShortVersion = "shortversion";
		public const string MajorVersion = "major";
		public const string MinorVersion = "minor";
		public const string BuildVersion = "build";
		public const string RevisionVersion = "revision";
		public const string WinDir = "WinDir";
		public const string SystemPath = "system";
		public const string Startup = "startup";
		public const string AppData = "appdata";
		public const string ApplicationData = "applicationdata";
		public const string CommonApplicationData = "commonapplicationdata";
		public const string Cookies = "cookies";
		public const string Desktop = "desktop";
		public const string Favorites = "favorites";
		public const string History = "history";
		public const string InternetCache = "internetcache";
		public const string LocalApplicationData = "localapplicationdata";
		public const string Personal = "personal";
		public const string MyMusic = "mymusic";
		public const string MyVideo = "myvideo";
		public const string MyPictures = "mypictures";
		public const string ProgramFiles = "programfiles";
		public const string CommonProgramFiles = "commonprogramfiles";
		public const string Programs = "programs";
		public const string Recent = "recent";
		public const string SendTo = "sendto";
		public const string StartMenu = "startmenu";
		public const string Templates = "templates";
		public const string CommonDesktop = "commondesktop";
		public const string CommonStartMenu = "commonstartmenu";
		public const string CommonDocuments = "commondocuments";
		public const string Temp = "tempdirectory";
		public const string Fonts = "fonts";
		public const string UserProfile = "userprofile";
		public const string Profile = "profile";
		public const string Profiles = "profiles";
		public const string QuickLaunch = "quicklaunch";
		public const string UserName = "username";
		public const string ComputerName = "computername";

		/// <summary>
		/// This is the table behind every member. Both constructors create it and nothing replaces
		/// it afterwards, so the reference returned by Paths stays current.
		/// </summary>
		SerializableStringDictionary m_paths;

		/// <summary>
		/// Creates a new instance of the <see cref="SystemPathDictionary"/> class.
		/// </summary>
		public SystemPathDictionary()
		{
			m_paths = new SerializableStringDictionary();
			// Initialize has to run after the table exists, because AddPath writes straight into
			// m_paths.
			Initialize();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SystemPathDictionary"/> class.
		/// </summary>
		/// <param name="paths">The paths.</param>
		public SystemPathDictionary(StringDictionary paths)
		{
			m_paths = new SerializableStringDictionary();

			// Entries are copied one at a time, so later changes to the caller's dictionary do not
			// reach this instance. The paths argument must not be null, or the foreach fails.
			foreach (string key in paths.Keys)
			{
				m_paths[key] = paths[key];
			}
		}

		/// <summary>
		/// Merges the Path collection with another collection.
		/// </summary>
		/// <param name="newDict">New dictionary</param>
		/// <returns>A <see cref="PathDictionary"/></returns>
		public PathDictionary Merge(SystemPathDictionary newDict)
		{
			// A null argument returns null rather than an empty PathDictionary, so callers have to
			// check the result.
			if (newDict == null)
			{
				return null;
			}

			// Create a resultant PathDictionary.
			PathDictionary envDict = new PathDictionary();

			// Iterate the paths collection.
			foreach (string path in m_paths.Keys)
			{
				// Skip these paths.
				if (path == ComputerName ||
					path == UserName)
				{
					// Do nothing.
				}
				else
				{
					// Check if the new dictionary supports this key and then add both path values to the collection.
					if (newDict.m_paths.ContainsKey(path))
					{
						// The key name itself is dropped from the result. For example, if this
						// side maps desktop to C:\Users\a\Desktop and newDict maps desktop to
						// D:\Users\b\Desktop, FolderPaths gets C:\Users\a\Desktop set to
						// D:\Users\b\Desktop. Keys that hold the same folder, such as Os and
						// WinDir, write to the same FolderPaths entry twice.
						string paths = (string)m_paths[path];
						string inPath = newDict[path];
						// Either value can be null when it came through the indexer setter or the
						// copying constructor. Such pairs are skipped, as are keys that exist only
						// in this instance.
						if (paths != null && inPath != null)
						{
							// Add path to collection.
							envDict.FolderPaths[paths] = inPath;
						}
					}
				}
			}

			// Return PathDictionary.
			return envDict;
		}

		/// <summary>
		/// Gets the <see cref="System.String"/> with the specified key.
		/// </summary>
		public string this[string key]
		{
			get
			{
				return m_paths[key];
			}
			// The setter writes straight to the table and bypasses AddPath's empty-string filter,
			// so empty values can be stored this way.
			set
			{
				m_paths[key] = value;
			}
		}

		/// <summary>
		/// Gets the keys collection.
		/// </summary>
		public ICollection Keys
		{
			get
			{
				return m_paths.Keys;
			}
		}

		/// <summary>
		/// Gets the SystemPath Dictionary.
		/// </summary>
		public SerializableStringDictionary Paths
		{
			get
			{
				return m_paths;
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		void Initialize()
		{
			// Add system paths to dictionary.
			AddPath(Os, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Windows));
			// Os and WinDir both get the Windows folder, so they always hold the same value when
			// set here.
			AddPath(WinDir, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Windows));
			AddPath(SystemPath, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System));

			AddPath(Startup, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Startup));
			// AppData and ApplicationData hold the same folder under two names, as do UserProfile
			// and Profile further down.
			AddPath(AppData, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData));
			AddPath(ApplicationData, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData));
			AddPath(CommonApplicationData, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.CommonApplicationData));
			AddPath(Cookies, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Cookies));
			AddPath(Desktop, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Desktop));
			AddPath(Favorites, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Favorites));
			AddPath(History, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.History));
			AddPath(InternetCache, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.InternetCache));
			AddPath(LocalApplicationData, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.LocalApplicationData));
			AddPath(Personal, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Personal));
			AddPath(MyMusic, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyMusic));
			AddPath(MyVideo, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyVideos));
			AddPath(MyPictures, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyPictures));
			AddPath(ProgramFiles, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ProgramFiles));
			AddPath(CommonProgramFiles, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ProgramFilesCommon));
			AddPath(Programs, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Programs));
			AddPath(Recent, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Recent));
			AddPath(SendTo, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.SendTo));
			AddPath(StartMenu, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.StartMenu));
			AddPath(Templates, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Templates));

			AddPath(CommonDesktop, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.CommonDesktopDirectory));
			AddPath(CommonStartMenu, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.CommonStartMenu));
			AddPath(CommonDocuments, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.CommonDocuments));

			// The temp folder comes from Path.GetTempPath and is passed through
			// PathEx.GetCorrectCaseForPath instead of going through the special-folder lookup.
			AddPath(Temp, PathEx.GetCorrectCaseForPath(System.IO.Path.GetTempPath()));
			AddPath(Fonts, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Fonts));
			AddPath(UserProfile, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.UserProfile));
			AddPath(Profile, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.UserProfile));
			AddPath(Profiles, EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Profiles));
			// QuickLaunch is derived by appending a fixed subfolder to the ApplicationData folder.
			// Nothing checks that the resulting folder exists.
			AddPath(QuickLaunch, PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), @"Microsoft\Internet Explorer\Quick Launch"));

			// The computer name is lowercased with the invariant culture, so the stored value does
			// not depend on the current culture.
			string compPath = Computer.FullName.ToLower(CultureInfo.InvariantCulture);
			AddPath(ComputerName, compPath);

			string userName;
			// On NT or later the user name comes from the USERNAME environment variable. If the
			// variable is null, the value of the SystemPath constant, "system", is stored instead.
			// An empty variable gets past the null check, but AddPath then discards it, so no
			// username entry is made.
			if (WindowsVersion.GetVersion() >= WindowsVersion.WinVersion.WinNT)
			{
				string name = EnvironmentEx.GetEnvironmentVariable("USERNAME");
				// If could not determine user name, assume they are running as system.
				if (name == null)
				{
					name = SystemPath;
				}

				AddPath(UserName, name.ToLower(CultureInfo.InvariantCulture));
			}
			else
			{
				userName = string.Empty;
				// On earlier versions the name is read from the value named "username" under the
				// local machine's Network\Logon key. If the key or the value is missing, userName
				// stays empty and AddPath skips it.
				RegistryKeyEx k = RegistryEx.LocalMachine.OpenSubKey(@"Network\Logon");
				if (k != null)
				{
					userName = (string)k.GetValue(UserName);
					if (userName == null)
					{
						userName = string.Empty;
					}
					k.Close();
				}
				AddPath(UserName, userName);
			}
		}

		/// <summary>
		/// Adds the path.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="destination">The destination.</param>
		void AddPath(string source, string destination)
		{
			// Only empty strings are rejected here, so a null destination still reaches Add. Any
			// ArgumentException from Add is swallowed, which leaves the table unchanged and lets
			// Initialize go on to the next entry.
			if (source != string.Empty && destination != string.Empty)
			{
				try
				{
					m_paths.Add(source, destination);
				}
				catch (ArgumentException)
				{
				}
			}
		}
	}
}
