/*
 * Finds where an application's executable is installed and returns its path, folder and candidate
 * names, plus an icon. `Find` tries the caller's package locations first. It then falls back in
 * order to the registry App Paths entries, to shortcut targets from the Start menu, desktop and
 * Quick Launch, and to a recursive scan of the program files folder. The registry table and the
 * executable-file table are static caches, filled once per process and shared by all instances.
 * Every candidate must pass the package's version-resource checks. When several files match, the
 * one with the highest version wins.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;
using System.Collections.Specialized;
using Microsoft.Win32;

using Tortaza;

using ProgressionDesktopLib;

using SettingsPackageLib;

using Paths;

using Shortcut;

namespace AppFinder
{
	public class AppFinder : IAppFinder
	{
		/// <summary>
		/// Cache built by GetRegistryNames, mapping a lowercased executable or display name to a
		/// lowercased full path; null until first built.
		/// </summary>
		private static StringDictionary m_registryNames = null;
		private const string m_registryAppPaths = @"Software\Microsoft\Windows\CurrentVersion\App Paths";
		private const string m_registryMachineUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
		private const string m_registryProductKey = "Products";
		private const string m_registryPathValue = "Path";
		private const string m_registryDisplayNameValue = "DisplayName";
		private const string m_registryInstallLocationValue = "InstallLocation";
		private const string m_executableExtension = ".exe";
		private const string m_exefileSearchPattern = "*.exe";
		private const string m_lnkfileSearchPattern = "*.lnk";
		/// <summary>
		/// Lowercased file name to every full path seen with that name; shared by the shortcut and
		/// directory searches, so entries from one are visible to the other.
		/// </summary>
		private static NonUniqueHashtable m_executableFiles = new NonUniqueHashtable();
		/// <summary>
		/// Set before the scan starts, so the scan runs at most once per process even if it finds
		/// nothing.
		/// </summary>
		private static bool m_executableFileSearchDone = false;
		private static bool m_shortcutFileSearchDone = false;

        private const string m_nameDelimeters = " ";

		private AccessorMap m_accessorMap;
		private SystemPathDictionary m_systemPathDictionary;
		private Resources		m_resources;

		public AppFinder()
		{
			m_systemPathDictionary = new SystemPathDictionary();
			m_accessorMap = new AccessorMap();
			m_resources = new Resources("AppFinder.AppFinderResources", this.GetType().Assembly);
		}

        /// <summary>
        /// Holds the last extracted icon as base64; it is not cleared when a later Find extracts
        /// nothing, so it can keep an earlier result.
        /// </summary>
        string m_icon = null;

		#region IAppFinder Members

		/// <summary>
		/// Result keys are "executable", "application" (its folder) and, on success,
		/// "possibleexecutablenames"; an empty dictionary means nothing was found. The order of
		/// appNames is the order of preference.
		/// </summary>
		public StringDictionary Find(SettingsPackage package, string[] appNames, PackageLocation[] locations, PackageVersionInformation[] versionInformation)
		{
			Progress.Instance.BeginGroup ( package.Name );

			StringDictionary pathPairs = new StringDictionary();

			if (locations != null)
			{
				foreach (PackageLocation location in locations)
				{
					// The location is turned into a path string. It may name the executable itself
					// or the folder that holds it.
					object obj = m_accessorMap.Extract(location);

					string path = obj != null ? SettingsConverter.ConvertToString(obj) : null;

					if (path != null && path.Length > 0)
					{
						// For a folder, each app name is tried in turn inside it, e.g. "C:\Tools"
						// with "foo.exe" gives "C:\Tools\foo.exe"; the first that exists replaces
						// the path.
						if (!FileEx.Exists(path) && Directory.Exists(path))
						{
							foreach (string lappName in appNames)
							{
								string combinedPath = PathEx.Combine(path, lappName);

								if (FileEx.Exists(combinedPath))
								{
									path = combinedPath;

									break;
								}
							}
						}

						if (FileEx.Exists(path))
						{
							if (FileMatchesVersionInformation(path, versionInformation))
							{
								bool isNameMatching = false;

								// The file name must equal one of appNames ignoring case, so a
								// location pointing at some other existing file is rejected even
								// if its version info matches.
								CaseInsensitiveString fileName = PathEx.GetFileName(path);

								foreach (string lappName in appNames)
									if ((CaseInsensitiveString) lappName == fileName)
									{
										isNameMatching = true;

										break;
									}

								if (isNameMatching)
								{
									path = PathEx.GetCorrectCaseForPath(path);

									pathPairs["executable"] = path;
									pathPairs["application"] = PathEx.GetDirectoryName(path);

									// The first location that qualifies ends the search; later
									// locations are not examined.
									break;
								}
							}
						}
					}
				}
			}

			// The fallbacks run from cheapest to most expensive, and each runs only if every
			// earlier one found nothing.
			if (pathPairs.Count == 0)
			{
				pathPairs = SearchRegistry(appNames, versionInformation);

				if (pathPairs.Count == 0)
					pathPairs = SearchShortcuts(appNames, versionInformation);

				if (pathPairs.Count == 0)
				{
					pathPairs = SearchDirectories(appNames, versionInformation);

					Progress.Instance.Step("DETECTION_CACHE_FILLED");				
				}
			}

			if (pathPairs.Count > 0)
			{
				// Joined with ";", e.g. {"a.exe","b.exe"} becomes "a.exe;b.exe".
				pathPairs["possibleexecutablenames"] = String.Join(";", appNames);

				ExtractIconFromExecutable(pathPairs);
			}

			Progress.Instance.EndGroup();

			return pathPairs;
		}

		/// <summary>
		/// An empty requirement list accepts any existing file. Off Windows the version resource is
		/// not read, so only existence is checked.
		/// </summary>
		protected bool FileMatchesVersionInformation ( string path, PackageVersionInformation[] versionInformation )
		{
			if (!FileEx.Exists(path))
				return false;

			if (!WindowsVersion.IsWindows())
				return true;

			FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);

			foreach (PackageVersionInformation requirement in versionInformation)
				if (!FileVersionMatchesRequirement(info, requirement))
					return false;

			return true;
		}

		/// <summary>
		/// Requirement names other than the five handled leave the value null and so fail. The
		/// file's value is trimmed and the requirement's value is not, and the two are compared
		/// ignoring case.
		/// </summary>
		protected bool FileVersionMatchesRequirement (FileVersionInfo info, PackageVersionInformation requirement)
		{
			string versionInformationValue = null;

			switch (requirement.Name)
			{
				case "Company":
					versionInformationValue = info.CompanyName;
					break;

				case "Description":
					versionInformationValue = info.FileDescription;
					break;

				case "InternalName":
					versionInformationValue = info.InternalName;
					break;

				case "OriginalFilename":
					versionInformationValue = info.OriginalFilename;
					break;

				case "ProductName":
					versionInformationValue = info.ProductName;
					break;
			}

			if (versionInformationValue == null)
				return false;

			return new CaseInsensitiveString( versionInformationValue.Trim() ) == new CaseInsensitiveString( requirement.Value );
		}

		/// <summary>
		/// Only the first app name present in the registry table is considered; the loop stops
		/// there whether or not its file passes the version check.
		/// </summary>
		protected StringDictionary SearchRegistry(string[] appNames, PackageVersionInformation[] versionInformation)
		{
			StringDictionary pathPairs = new StringDictionary();

			StringDictionary registryNames = GetRegistryNames();

			foreach (string appName in appNames)
			{
				string lappName = appName.ToLower( CultureInfo.InvariantCulture );

				if (registryNames.ContainsKey(lappName))
				{
					if (!FileMatchesVersionInformation(registryNames[lappName], versionInformation))
						break;

					// Table values are stored lowercased, so the on-disk casing is restored before
					// the path is returned.
					string path = PathEx.GetCorrectCaseForPath(registryNames[lappName]);

					pathPairs["executable"] = path;
					pathPairs["application"] = PathEx.GetDirectoryName(path);

					break;
				}
			}

			return pathPairs;
		}

		/// <summary>
		/// ResolveShortcuts adds shortcut targets into the shared executable table, so this lookup
		/// can also see files from an earlier directory scan.
		/// </summary>
		protected StringDictionary SearchShortcuts(string[] appNames, PackageVersionInformation[] versionInformation)
		{
			StringDictionary pathPairs = new StringDictionary();

			NonUniqueHashtable shortcuts = ResolveShortcuts();

			AddTargetIfFound(appNames, shortcuts, pathPairs, versionInformation);

			return pathPairs;
		}

		protected StringDictionary SearchDirectories(string[] appNames, PackageVersionInformation[] versionInformation)
		{
			StringDictionary pathPairs = new StringDictionary();

			NonUniqueHashtable shortcuts = GetExectableFileNames();

			AddTargetIfFound(appNames, shortcuts, pathPairs, versionInformation);

			return pathPairs;

		}

		/// <summary>
		/// Each target is lowercased and given ".exe" if it lacks it, to match the table's keys.
		/// The first target with any version-matching file fills the dictionary and ends the
		/// method.
		/// </summary>
		protected void AddTargetIfFound(string[] targets, NonUniqueHashtable targetContainer, StringDictionary dictionary, PackageVersionInformation[] versionInformation)
		{
			foreach (string target in targets)
			{
				string ltarget = target.ToLower( CultureInfo.InvariantCulture );

				if (!ltarget.EndsWith(m_executableExtension))
					ltarget += m_executableExtension;

				if (targetContainer.ContainsKey(ltarget))
				{
					ArrayList pathInformation = new ArrayList();

					foreach (string s in targetContainer.GetArrayAt(ltarget))
						if (FileMatchesVersionInformation(s, versionInformation))
							pathInformation.Add ( s );

					string newestFile = null;
					Version newestVersion = new Version(0, 0, 0, 0);

					foreach (string s in pathInformation)
					{
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(s);

						Version version = null;

						// ProductVersion is preferred. A string that Version cannot parse, such as
						// one with extra text, is ignored and FileVersion is tried next.
						if (info.ProductVersion != null && info.ProductVersion != String.Empty)
							try
							{
								version = new Version(info.ProductVersion);
							}
							catch (ArgumentException)
							{}
							catch (FormatException)
							{}

						if (version == null && info.FileVersion != null && info.FileVersion != String.Empty)
							try
							{
								version = new Version(info.FileVersion);
							}
							catch (ArgumentException)
							{}
							catch (FormatException)
							{}

						if (version == null)
							version = new Version(0, 0, 0, 1);

						if (version > newestVersion)
						{
							newestVersion = version;
							newestFile = s;
						}
					}

					if (newestFile != null)
					{
						string path = PathEx.GetCorrectCaseForPath(newestFile);

						dictionary["executable"] = path;
						dictionary["application"] = PathEx.GetDirectoryName(path);

						return;
					}
				}
			}
		}

		/// <summary>
		/// Built on first call only. HKEY_LOCAL_MACHINE is read before HKEY_CURRENT_USER, so a
		/// per-user entry for the same name overwrites the machine entry.
		/// </summary>
		protected StringDictionary GetRegistryNames()
		{
			if (m_registryNames == null)
			{
				Progress.Instance.BeginGroup ( m_resources.GetString("SearchRegistry"));

				m_registryNames = new StringDictionary();
				
				SearchAppPaths(RegistryEx.LocalMachine);
				SearchAppPaths(RegistryEx.CurrentUser);

				Progress.Instance.EndGroup();
			}

			return m_registryNames;
		}

		/// <summary>
		/// Each App Paths subkey is named after an executable. Its default value, or else its
		/// "Path" value joined with the key name, gives the full path, which is kept only if the
		/// file exists.
		/// </summary>
		protected void SearchAppPaths(RegistryKeyEx parentKey)
		{
			using (RegistryKeyEx appPathsKey = parentKey.OpenSubKey(m_registryAppPaths))
			{
				if (appPathsKey != null)
				{
					string[] exeNameKeys = appPathsKey.GetSubKeyNames();

					foreach (string exeNameKey in exeNameKeys)
					{

						Progress.Instance.Step(String.Format("{0}\\{1}", appPathsKey.Name, exeNameKey));

						RegistryKeyEx exeName = appPathsKey.OpenSubKey(exeNameKey);

						try
						{

							string exePath = (string) exeName.GetValue(String.Empty);

							// The default value is used only when it contains the key name
							// (case-sensitive); otherwise the "Path" value is tried instead.
							if (exePath != null && exePath.Length > 0 && exePath.IndexOf(exeNameKey) != -1)
							{
								// Surrounding quotes are removed, e.g. "\"C:\A\foo.exe\"" becomes
								// C:\A\foo.exe before the existence check.
								if (exePath[0] == '"' && exePath[exePath.Length -1] == '"')
									exePath = exePath.Substring(1, exePath.Length - 2);

								if (FileEx.Exists(exePath))
									m_registryNames[exeNameKey.ToLower( CultureInfo.InvariantCulture )] = exePath.ToLower( CultureInfo.InvariantCulture );								
							}
							else
							{

								string pathValue = (string) exeName.GetValue(m_registryPathValue);

								if (pathValue != null)
								{
									// Leading and trailing semicolons and quotes are trimmed so
									// the folder can be joined with the executable name.
									pathValue = pathValue.Trim( new char[] { ';', '\"' } );							

									string path = PathEx.Combine(pathValue, exeNameKey).ToLower( CultureInfo.InvariantCulture );

									if (FileEx.Exists(path))
										m_registryNames[exeNameKey.ToLower( CultureInfo.InvariantCulture )] = path;
								}
							}
						}
						catch (InvalidCastException)
						{}
						catch (ArgumentException)
						{}
						catch (SecurityException)
						{}
						finally
						{
							if (exeName != null)
								exeName.Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads DisplayName and InstallLocation from each uninstall entry under HKEY_LOCAL_MACHINE
		/// and stores a guessed executable path under the lowercased display name. Entries missing
		/// either value are skipped.
		/// </summary>
		protected void SearchUninstallPaths(RegistryKeyEx parentKey)
		{
			using (RegistryKeyEx uninstallProductsKey = RegistryEx.LocalMachine.OpenSubKey(m_registryMachineUninstall))
			{
				string[] productsKeys = uninstallProductsKey.GetSubKeyNames();

				foreach (string productsKey in productsKeys)
				{

					RegistryKeyEx product = uninstallProductsKey.OpenSubKey(productsKey);

					try
					{

						string displayNameValue = ( string ) product.GetValue(m_registryDisplayNameValue);
						string installLocationValue = ( string ) product.GetValue(m_registryInstallLocationValue);

						if (displayNameValue != null && installLocationValue != null && displayNameValue != String.Empty && installLocationValue != String.Empty)
						{
							string executableFile = GuessExecutableByPath(productsKey, installLocationValue);

							m_registryNames[displayNameValue.ToLower( CultureInfo.InvariantCulture )] = PathEx.Combine(installLocationValue, executableFile).ToLower( CultureInfo.InvariantCulture );
						}
					}
					catch (InvalidCastException)
					{}
					catch (ArgumentException)
					{}
					catch (SecurityException)
					{}
					finally
					{
						if (product != null)
							product.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Gathers file paths from the install folder and its immediate subfolders, ignoring
		/// folders that cannot be read, then looks for candidate executable names.
		/// </summary>
		protected string GuessExecutableByPath(string name, string installLocationValue)
		{
			ArrayList fileNameList = new ArrayList();

			try
			{

				fileNameList.AddRange(Directory.GetFiles(installLocationValue));

				string[] directoryNames = Directory.GetDirectories(installLocationValue);

				foreach (string directoryName in directoryNames)
				{

					try
					{
						string[] fileNames = Directory.GetFiles(PathEx.Combine(installLocationValue, directoryName));

						fileNameList.AddRange(fileNames);
					}
					catch (IOException)
					{}
					catch (UnauthorizedAccessException)
					{}
					catch (ArgumentException)
					{}
				}

			}
			catch (IOException)
			{}
			catch (UnauthorizedAccessException)
			{}
			catch (ArgumentException)
			{}

			// Candidates are tried in order: the name plus ".exe", the words joined without
			// spaces, the first word, then the second word. For "Foo Bar" that is "Foo Bar.exe",
			// "FooBar.exe", "Foo.exe", "Bar.exe". A multi-word name with no hit returns an empty
			// string, while a one-word name returns its ".exe" form unchanged.
			string fileName = name;

			if (!name.EndsWith(m_executableExtension))
				fileName += m_executableExtension;

			string[] fileNames2 = (string[]) fileNameList.ToArray(typeof(string));

			int index = Array.BinarySearch(fileNames2, fileName);

			if (index < 0)
			{
				string[] words = name.Split(m_nameDelimeters.ToCharArray());

				if (words.Length > 1)
				{
					fileName = string.Join(string.Empty, words);

					if (!fileName.EndsWith(m_executableExtension))
						fileName += m_executableExtension;

					index = Array.BinarySearch(fileNames2, fileName);

					if (index < 0)
					{
						fileName = words[0];

						if (!fileName.EndsWith(m_executableExtension))
							fileName += m_executableExtension;

						index = Array.BinarySearch(fileNames2, fileName);
					}

					if (index < 0)
					{
						fileName = words[1];

						if (!fileName.EndsWith(m_executableExtension))
							fileName += m_executableExtension;

						index = Array.BinarySearch(fileNames2, fileName);
					}

					if (index < 0)					
						fileName = String.Empty;
				}
			}

			return fileName;
		}

		/// <summary>
		/// A full scan runs only when a QuickDetect registry value turns it off. The per-user value
		/// is read first, and the machine value is consulted only while quick detection is still
		/// on, so either one set to false forces the scan. With quick detection on, the table holds
		/// only what the shortcut search added.
		/// </summary>
		protected NonUniqueHashtable GetExectableFileNames()
		{
			if (!m_executableFileSearchDone)
			{
				Progress.Instance.BeginGroup ( m_resources.GetString("SearchFiles"));

				m_executableFileSearchDone = true;

				bool quickDetect = true;

				// A key that cannot be opened for lack of rights leaves quick detection at its
				// default.
				RegistryKeyEx tortazaKeyUser = null;

				try
				{
					tortazaKeyUser = RegistryEx.CurrentUser.OpenSubKey(@"Software\Tortaza");
				}
				catch( UnauthorizedAccessException )
				{
				}
				catch ( SecurityException )
				{
				}

				if (tortazaKeyUser != null)
				{
					object value = tortazaKeyUser.GetValue ( "QuickDetect" );

					if (value != null)
						quickDetect = SettingsConverter.ConvertToBool( value );

					tortazaKeyUser.Close();
				}

				if (quickDetect)
				{
					RegistryKeyEx tortazaKeyMachine = null;
					
					try
					{				
						tortazaKeyMachine = RegistryEx.LocalMachine.OpenSubKey(@"Software\Tortaza");
					}
					catch( UnauthorizedAccessException )
					{
					}
					catch ( SecurityException )
					{
					}

					if (tortazaKeyMachine != null)
					{
						object value = tortazaKeyMachine.GetValue ( "QuickDetect" );

						if (value != null)
							quickDetect = SettingsConverter.ConvertToBool( value );

						tortazaKeyMachine.Close();
					}
				}

				
				if (!quickDetect)
					TraverseDirectoriesRecurse(m_systemPathDictionary["programfiles"], m_executableFiles, m_exefileSearchPattern);

				Progress.Instance.EndGroup();
			}

			return m_executableFiles;
		}

		/// <summary>
		/// Collects .lnk files from the user and common Start menus, desktops and the Quick Launch
		/// folder, resolves each target, and adds targets ending in ".exe" that exist to the shared
		/// executable table keyed by lowercased file name.
		/// </summary>
		protected NonUniqueHashtable ResolveShortcuts()
		{
			if (!m_shortcutFileSearchDone)
			{
				Progress.Instance.BeginGroup ( m_resources.GetString("SearchShortcuts"));

				m_shortcutFileSearchDone = true;

				ArrayList	directories = new ArrayList();

				string tempString = m_systemPathDictionary["startmenu"];

				directories.Add(tempString);

				PathEx.GetFileName(tempString);

				tempString = m_systemPathDictionary["desktop"];

				directories.Add(tempString);

				PathEx.GetFileName(tempString);

				tempString = PathEx.Combine(m_systemPathDictionary["applicationdata"], @"Microsoft\Internet Explorer\Quick Launch");

				directories.Add(tempString);

				tempString = m_systemPathDictionary["commonstartmenu"];

				// The common folders are added only when a non-empty path is known for them; the
				// per-user folders are added unconditionally and skipped later if missing.
				if (tempString != null && tempString.Length > 0)
					directories.Add(tempString);

				tempString = m_systemPathDictionary["commondesktop"];

				if (tempString != null && tempString.Length > 0)
					directories.Add(tempString);

				NonUniqueHashtable	shortcutFiles = new NonUniqueHashtable ( );

				foreach (object directoryObject in directories)
				{
					//iterate through the filetypes ( .lnk files )

					string directory = (string) directoryObject;

					if (Directory.Exists(directory))
						TraverseDirectoriesRecurse(directory, shortcutFiles, m_lnkfileSearchPattern);
				}

				foreach (string lnkname in shortcutFiles.Keys)
				{
					foreach (string inkpath in shortcutFiles.GetArrayAt(lnkname))
					{
						try
						{
							Progress.Instance.Step(inkpath);

							ShellShortcut shortCut = new ShellShortcut( inkpath );

							string target = shortCut.Path;

							string filename = PathEx.GetFileName(target);

							if (filename.EndsWith(m_executableExtension))
							{
								if (FileEx.Exists(target))
									m_executableFiles.Add( filename.ToLower( CultureInfo.InvariantCulture ), target );
							}
						}
						catch (ThreadAbortException)
						{
							throw;
						}
						catch (COMException)
						{}
						catch (UnauthorizedAccessException)
						{}
						catch (Exception)
						{}
					}
				}

				Progress.Instance.EndGroup();
			}

			return m_executableFiles;
		}

		/// <summary>
		/// File listing and subfolder listing sit in separate try blocks, so a folder whose files
		/// cannot be read is still descended into, and the reverse. Every match is added under its
		/// lowercased file name, so duplicates accumulate as several paths for one key.
		/// </summary>
		protected void TraverseDirectoriesRecurse(string path, NonUniqueHashtable dictionary, string searchPattern)
		{
			try
			{
				string[] entries = Directory.GetFiles( path, searchPattern );

				foreach (string entry in entries)
				{
					Progress.Instance.Step(PathEx.Combine(path, entry));

					string filename = PathEx.GetFileName(entry);

					dictionary.Add(filename.ToLower( CultureInfo.InvariantCulture ), entry);
				}
			}
			catch (IOException)
			{}
			catch( UnauthorizedAccessException )
			{}
			catch (ArgumentException)
			{}

			try
			{			
				string[] subpathes = Directory.GetDirectories( path );

				foreach (string subpath in subpathes)
					TraverseDirectoriesRecurse(subpath, dictionary, searchPattern);
			}
			catch (IOException)
			{}
			catch( UnauthorizedAccessException )
			{}
			catch (ArgumentException)
			{}
		}
		#endregion

		public string Icon
		{
			get
			{
				return m_icon;
			}
		}

		/// <summary>
		/// Does nothing when no executable was found, leaving Icon unchanged.
		/// </summary>
		protected void ExtractIconFromExecutable(StringDictionary paths)
		{
			string executable = paths["executable"];

			if (executable != null && executable.Length > 0)
			{
				MultiIcon multiIcon = MultiIcon.FromExe(executable);

				if (multiIcon != null)
				{
					// Looks up an icon of size 16, saves it as icon-file bytes and stores them
					// base64-encoded for the Icon property.
					int index = multiIcon.SearchIcons(16);

					byte[] iconData = multiIcon.SaveIconToByteArray(index);

					m_icon = Convert.ToBase64String(iconData,0,iconData.Length);
				}
			}
		}

		public string FindIconByName (string iconName)
		{
			return null;
		}
	}
}
