using System;
using System.Collections.Specialized;
using System.IO;
using SettingsPackageLib;
using Tortaza;

namespace OpenOfficePlugin
{
	/// <summary>
	/// Finds an installed office module on Windows or Linux, fills paths such as application,
	/// executable and BootstrapFile, and records an icon.
	/// </summary>
	public class OpenOfficeAppFinder : IAppFinder
	{
		private const string WindowsInstallerPath = "Installer";
		private const string OpenOfficeInstallerGUID = "{D9789BA3-4033-4D81-9B10-7EE99EFA4691}";
		private const string BootstrapSection = "Bootstrap";

		/// <summary>
		/// Default constructor
		/// </summary>
		public OpenOfficeAppFinder()
		{
		}

		/// <summary>
		/// Find the application using the package information given
		/// </summary>
		/// <param name="package">the Package that we are converting</param>
		/// <param name="appNames">the possible names of this application (eg ooffice, ooffice30, soffice)</param>
		/// <param name="locations">possible install locations</param>
		/// <param name="versionInformation">extra version information</param>
		/// <returns>a dictionary of paths to the application:
		///				application:		path to the application run directory
		///				executable:			path to the executable
		///				possibleexecutablenames:the initial lookup names
		/// </returns>
		public StringDictionary Find(SettingsPackage package, string[] appNames, PackageLocation[] locations, PackageVersionInformation[] versionInformation)
		{
			if (Tortaza.WindowsVersion.IsWindows())
			{
				StringDictionary paths = new StringDictionary();

				// Star packages look only at this key; if it is missing, paths stays empty and
				// Find returns an empty dictionary.
				if (package.Name.StartsWith("Star"))
				{
					// StarOffice 8 Special case
					RegistryKeyEx key = RegistryEx.LocalMachine.OpenSubKey(@"SOFTWARE\Sun Microsystems\StarOffice\8", false);

					if (key != null)
					{
						paths["executable"] = PathEx.GetCorrectCaseForPath((string)key.GetValue("Path"));
						paths["application"] = PathEx.GetDirectoryName(paths["executable"]);
						paths["OOName"] = package.Name;
					
						key.Close();
					}
				}
				else
				{
					// List hardcoded to 2.0 in the registry (until we deem otherwise)
					RegistryKeyEx hardCodedOOffice = RegistryEx.LocalMachine.OpenSubKey(@"SOFTWARE\OpenOffice.org\OpenOffice.org\2.0", false);
					if (null != hardCodedOOffice)
					{
						paths["executable"] = PathEx.GetCorrectCaseForPath((string)hardCodedOOffice.GetValue("Path"));
						paths["application"] = PathEx.GetDirectoryName(paths["executable"]);
						paths["OOName"] = package.Name;

						hardCodedOOffice.Close();
					}
					else
					{
						AppFinder.AppFinder appFinder = new AppFinder.AppFinder();
						paths = appFinder.Find(package, appNames, locations, versionInformation);
						if (paths.Count > 0)
						{
							paths["OOName"] = package.Name;
						}
					}
				}
				if (paths.Count > 0)
				{
					// Added before the module check so callers can use it; an empty result
					// replaces the whole dictionary anyway.
					paths["possibleexecutablenames"] = String.Join(";", appNames);
					
					// if the directory is the install directory the we need to correct it before
					// doing anything with it
					CorrectWindowsInstallerPaths(paths);

					if (!ModuleIsInstalled(paths["application"], package.Name))
					{
						// If the particular module isn't installed, then return an empty dictionary
						// This allows support for multiple OpenOffice products in different locations with the same product name
						return new StringDictionary();
					}

					// extract the bitmap
					ExtractIconFromExecutable(package, paths);
					
					// create the paths required
					if (FillRegistryPaths(paths))
					{
						return paths;
					}
				}
			}
			else
			{
				AppFinder.AppFinder appFinder = new AppFinder.AppFinder();
				StringDictionary paths = appFinder.Find(package, appNames, locations, versionInformation);
				// Without an application directory nothing else is tried and an empty dictionary
				// is returned.
				if (paths.ContainsKey("application"))
				{
					paths["OOName"] = package.Name;

					// if the package name is staroffice, check whether we can find Bin executables
					if (package.Name.StartsWith("Star"))
					{
						// work out which one we're looking for
						string binFileName = String.Empty;
						// A Star package that matches none of the modules below keeps an empty name,
						// so the check looks for the program directory itself.
						if (package.Name.IndexOf("Writer") > -1)
						{
							binFileName = "swriter";
						}
						else if (package.Name.IndexOf("Calc") > -1)
						{
							binFileName = "scalc";
						}
						else if (package.Name.IndexOf("Impress") > -1)
						{
							binFileName = "simpress";
						}
						else if (package.Name.IndexOf("Draw") > -1)
						{
							binFileName = "sdraw";
						}
						else if (package.Name.IndexOf("Base") > -1)
						{
							binFileName = "sbase";
						}
						else if (package.Name.IndexOf("Math") > -1)
						{
							binFileName = "smath";
						}

						// we've found StarOffice, but we may or may not have the runtimes installed, so we need to check
						bool found = false;
						foreach(string appName in appNames)
						{
							if (FileEx.Exists("/etc/" + appName + "/program/" + binFileName))
							{
								found = true;
								break;
							}
						}
						
						if (!found)
						{
							return new StringDictionary();
						}
					}

					// find an icon
					m_icon = FindIconLinux(package.Name, appFinder);
					
					// create the paths required
					if (FillRegistryPaths(paths))
					{
						return paths;
					}
				}
			}
			
			return new StringDictionary();
		}

		/// <summary>
		/// Set by either the Windows extraction (Base64 icon data) or the Linux lookup
		/// (FindIconByName result); stays null if neither runs.
		/// </summary>
		private string m_icon = null;

		/// <summary>
		/// The icon found for the application
		/// </summary>
		public string Icon
		{
			get
			{
				return m_icon;
			}
		}

		/// <summary>
		/// Mimics the ExtractIconFromExecutable as closely as possible for Linux
		/// </summary>
		/// <param name="packageName">the name of the SettingsPackage</param>
		/// <param name="appFinder">our appFinder instance</param>
		/// <returns></returns>
		private string FindIconLinux(string packageName, AppFinder.AppFinder appFinder)
		{
			string icon = null;
			string appName = string.Empty;

			// filter the package name by keyword for the relevant application
			// we're not checking for StarOffice or OpenOffice here as we've already done it in Find()
			// for a generic package name
			if (packageName.IndexOf("Writer") > -1)
			{
				appName = "Writer";
			}
			else if (packageName.IndexOf("Impress") > -1)
			{
				appName = "Impress";
			}
			else if (packageName.IndexOf("Calc") > -1)
			{
				appName = "Calc";
			}
			else if (packageName.IndexOf("Draw") > -1)
			{
				appName = "Draw";
			}
			else if (packageName.IndexOf("Base") > -1)
			{
				appName = "Base";
			}
			else if (packageName.IndexOf("Math") > -1)
			{
				appName = "Math";
			}

			// get the proper icon name
			if (packageName.StartsWith("Star"))
			{
				// Star icons are looked up under one name only; open-source builds try two
				// prefixes.
				icon = appFinder.FindIconByName("staroffice8-" + appName.ToLower(System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				// note openoffice.org is usually preceded by ooo on Gnome systems and we don't bother to match it
				icon = appFinder.FindIconByName("openofficeorg-" + appName.ToLower(System.Globalization.CultureInfo.InvariantCulture));
				if (icon == null)
				{
					icon = appFinder.FindIconByName("ooo-" + appName.ToLower(System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			
			// if we failed, use the fallback icon
			if (icon == null)
			{
				// Used when no module name matched or no icon by that name was found.
				icon = appFinder.Icon;
			}
			
			return icon;
		}

		/// <summary>
		/// Corrects an incorrect path for the paths[application] entry. When OO is installed using Windows Installer, it installs to a GUID directory
		/// which can't be launched independently of the install program. This method works around that by locating an install for the same program
		/// but the 'normal' way (by registry entry).
		/// </summary>
		/// <param name="paths">the paths object</param>
		protected void CorrectWindowsInstallerPaths(StringDictionary paths)
		{
			if (Tortaza.WindowsVersion.IsWindows())
			{
				string applicationData = Tortaza.EnvironmentEx.GetFolderPath(Tortaza.EnvironmentEx.SpecialFolder.System);
				string appDataParentDir = Tortaza.PathEx.GetDirectoryName(applicationData);
				string windowsInstaller = PathEx.Combine(appDataParentDir, WindowsInstallerPath);

				// Only paths under the Windows Installer folder, a sibling of the system folder,
				// are replaced.
				if (new CaseInsensitiveString(paths["application"]).StartsWith((CaseInsensitiveString)windowsInstaller))
				{
					// do another registry lookup
					RegistryKeyEx potentialRegistryLookup = RegistryEx.LocalMachine.OpenSubKey(@"Software\OpenOffice.org\OpenOffice.org\2.0", false);

					// if the key exists
					if (potentialRegistryLookup != null)
					{
						string secondLookupPath = (string)potentialRegistryLookup.GetValue("Path");
						if (secondLookupPath != null && secondLookupPath != String.Empty)
						{
							// go up one directory if this path points to the executable
							string secondLookupApplicationPath = Tortaza.PathEx.GetDirectoryName(secondLookupPath);

							// and copy it to be our new application directory
							paths["application"] = secondLookupApplicationPath;

							// correct for the executable too as there is code in OpenOfficeAccessor that uses this
							if (paths.ContainsKey("executable"))
							{
								string possibleExecutableFilename = Tortaza.PathEx.GetFileName(paths["executable"]);
								string possibleExecutablePath = Tortaza.PathEx.Combine(secondLookupApplicationPath, possibleExecutableFilename);
								
								// if the potential path exists
								if (FileEx.Exists(possibleExecutablePath))
								{
									paths["executable"] = PathEx.GetCorrectCaseForPath(possibleExecutablePath);
								}
								else
								{
									// Falls back to the registry path itself when the old
									// executable name does not exist in the new directory.
									paths["executable"] = PathEx.GetCorrectCaseForPath(secondLookupPath);
								}
							}
						}

						// if we couldn't find it, go back to the way it was before, and hope for the best
						potentialRegistryLookup.Close();
					}
				}
			}
		}

		/// <summary>
		/// Finds and extracts the icon linked to this executable
		/// </summary>
		/// <param name="package">the detailed package information</param>
		/// <param name="paths">the StringDictionary with path[executable] and path[application] keys</param>
		protected void ExtractIconFromExecutable(SettingsPackage package, StringDictionary paths)
		{
			string executable = paths["executable"];
			if (executable != null && executable.Length > 0)
			{
				MultiIcon icon = GetMultiIconForThisPackage(package, executable);
				if (icon != null)
				{
					// The chosen index from SearchIcons is what gets saved; the icon data is kept
					// as Base64 text.
					int largestIconAt = icon.SearchIcons(16);
					byte[] bits = icon.SaveIconToByteArray(largestIconAt);
					m_icon = Convert.ToBase64String(bits, 0, bits.Length);
				}
			}
		}

		/// <summary>
		/// Get the module we care about for the given package
		/// The way this works is that this is a constant for a particular product, no 2 OO products with different modules
		/// </summary>
		/// <param name="packageName">the name of the package we're dealing with</param>
		/// <returns>will be one of: Wrt_Bin; Draw_Bin; Impress_Bin; Calc_Bin; Math_Bin, or empty</returns>
		protected string GetModuleWeCareAbout(string packageName)
		{
			// Base has no entry here, so Base packages rely only on the executable check.
			string wantedModule = string.Empty;

			if (packageName.IndexOf("Writer") > -1)
			{
				wantedModule = "Wrt_Bin";
			}
			else if (packageName.IndexOf("Impress") > -1)
			{
				wantedModule = "Impress_Bin";
			}
			else if (packageName.IndexOf("Calc") > -1)
			{
				wantedModule = "Calc_Bin";
			}
			else if (packageName.IndexOf("Draw") > -1)
			{
				wantedModule = "Draw_Bin";
			}
			else if (packageName.IndexOf("Math") > -1)
			{
				wantedModule = "Math_Bin";
			}
			
			return wantedModule;
		}

		/// <summary>
		/// Get a multi icon (ie. an exe with more than one icon in) for this particular package
		/// </summary>
		/// <param name="package">the package we are dealing with</param>
		/// <param name="executable">the executable in the package, as this might have multiple icons too</param>
		/// <returns>a MultiIcon object containing a list of icons, or null</returns>
		protected MultiIcon GetMultiIconForThisPackage(SettingsPackage package, string executable)
		{
			// basically the same method as the GetWantedModule,
			// but packages up the icons
			string applicationData = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System);
			string applicationDataParent = PathEx.GetDirectoryName(applicationData);
			// Installer copies of the module executables are preferred; otherwise the icon at a
			// fixed index in the main executable is used.
			string openOfficeInstallerDirectory = PathEx.Combine(PathEx.Combine(applicationDataParent, WindowsInstallerPath), OpenOfficeInstallerGUID);
			if (package.Name.IndexOf("Writer") > -1)
			{
				string executableToTryFirst = PathEx.Combine(openOfficeInstallerDirectory, "swriter.exe");
				if (FileEx.Exists(executableToTryFirst))
				{
					return MultiIcon.FromExe(executableToTryFirst);
				}

				return MultiIcon.FromExe(executable, 1);
			}
			else if (package.Name.IndexOf("Impress") > -1)
			{
				string executableToTryFirst = PathEx.Combine(openOfficeInstallerDirectory, "simpress.exe");
				if (FileEx.Exists(executableToTryFirst))
				{
					return MultiIcon.FromExe(executableToTryFirst);
				}

				return MultiIcon.FromExe(executable, 7);
			}
			else if (package.Name.IndexOf("Calc") > -1)
			{
				string executableToTryFirst = PathEx.Combine(openOfficeInstallerDirectory, "scalc.exe");
				if (FileEx.Exists(executableToTryFirst))
				{
					return MultiIcon.FromExe(executableToTryFirst);
				}

				return MultiIcon.FromExe(executable, 3);
			}
			else if (package.Name.IndexOf("Draw") > -1)
			{
				string executableToTryFirst = PathEx.Combine(openOfficeInstallerDirectory, "sdraw.exe");
				if (FileEx.Exists(executableToTryFirst))
				{
					return MultiIcon.FromExe(executableToTryFirst);
				}

				return MultiIcon.FromExe(executable, 5);
			}
			else if (package.Name.IndexOf("Math") > -1)
			{
				string executableToTryFirst = PathEx.Combine(openOfficeInstallerDirectory, "smath.exe");
				if (FileEx.Exists(executableToTryFirst))
				{
					return MultiIcon.FromExe(executableToTryFirst);
				}

				return MultiIcon.FromExe(executable, 14);
			}

			// return null if no modules match
			return null;
		}

		#region ModuleIsInstalled

		/// <summary>
		/// This method returns whether the given module is installed, and returns true only if this is the case
		/// </summary>
		/// <param name="openOfficeProgramDirectory">the path to the program directory (usually the place containing 'soffice.exe')</param>
		/// <param name="packageName">the name of the package</param>
		/// <returns>true if the given module name is installed, false if not</returns>
		protected bool ModuleIsInstalled(string openOfficeProgramDirectory, string packageName)
		{
			if (CheckForFileExistence(openOfficeProgramDirectory, packageName))
			{
				return true;
			}
			else
			{
				return CheckInstDBForModule(openOfficeProgramDirectory, packageName);
			}
		}

		/// <summary>
		/// Checks for the existence of executables that correspond to OpenOffice modules
		/// </summary>
		/// <param name="openOfficeProgramDirectory">the path to openoffice\program</param>
		/// <param name="packageName">the name of the package we're searching for</param>
		/// <returns>true if the appropriate executable file exists, false otherwise</returns>
		protected bool CheckForFileExistence(string openOfficeProgramDirectory, string packageName)
		{
			// it is possible to work out what the module should be called from the name of the SettingsPackage
			string wantedModule = string.Empty;
			if (packageName.IndexOf("Writer") > -1)
			{
				wantedModule = "swriter";
			}
			else if (packageName.IndexOf("Impress") > -1)
			{
				wantedModule = "simpress";
			}
			else if (packageName.IndexOf("Calc") > -1)
			{
				wantedModule = "scalc";
			}
			else if (packageName.IndexOf("Draw") > -1)
			{
				wantedModule = "sdraw";
			}
			else if (packageName.IndexOf("Base") > -1)
			{
				wantedModule = "sbase";
			}
			else if (packageName.IndexOf("Math") > -1)
			{
				wantedModule = "smath";
			}

			// With no matching module name this tests for a file named just ".exe".
			return FileEx.Exists(PathEx.Combine(openOfficeProgramDirectory, wantedModule + ".exe"));
		}

		/// <summary>
		/// Checks the Installation Database file for the appropriate module
		/// </summary>
		/// <param name="openOfficeProgramDirectory">the path to openoffice\program</param>
		/// <param name="packageName">the name of the package we're searching for</param>
		/// <returns>true if it's in the Installation Database, false otherwise</returns>
		protected bool CheckInstDBForModule(string openOfficeProgramDirectory, string packageName)
		{
			// it is possible to work out what the module should be called from the name of the SettingsPackage
			string wantedModule = GetModuleWeCareAbout(packageName);

			// instdb.inf/instdb.ins contain the installation setup
			// this is the DB of what's installed in this instance of OOo
			string instDb = null;
			if (FileEx.Exists(PathEx.Combine(openOfficeProgramDirectory, @"instdb.inf")))
			{
				instDb = PathEx.Combine(openOfficeProgramDirectory, @"instdb.inf");
			}
			else if (FileEx.Exists(PathEx.Combine(openOfficeProgramDirectory, @"instdb.ins")))
			{
				instDb = PathEx.Combine(openOfficeProgramDirectory, @"instdb.ins");
			}
			// Also covers the case where neither file exists and instDb stays null.
			if (!FileEx.Exists(instDb))
			{
				// no instdb file, so return failure
				return false;
			}
			// no wantedModule for this type of package
			if (wantedModule.Length == 0)
			{
				return false;
			}

			// open the file and check for the module signature
			string currentModuleName = @"Module gid_Module_Prg_" + wantedModule;
			string endModuleName = @"End";
			string installedParameter = @"Installed";
			string installedParameterYes = @"= YES;";

			try
			{
				bool foundInstallParam = false;

				// this file can be up to around 300Kb in size
				using(StreamReader stream = new StreamReaderEx(instDb))
				{
					// loop whilst we can read a line
					string line;
					bool foundModule = false;
					while ((line = stream.ReadLine()) != null)
					{
						if (foundModule)
						{
							// check for the parameter Installed
							if (line == endModuleName)
							{
								// we've got to the end of this exe, break and let the loop break
								// on the parent false, then return false
								break;
							}
							else
							{
								// firstly, check for the ending characters
								if(!line.TrimStart().StartsWith(installedParameter))
								{
									// not found yet, so continue
									continue;
								}
								else
								{
									// ok, we are in the right place, but if it's not installed, there
									// are no ending characters, so we can break here
									if (!line.EndsWith(installedParameterYes))
									{
										// no relevant param, so we're not installed, break
										break;
									}
									else
									{
										// we are installed, break
										foundInstallParam = true;
										break;
									}
								}
							}
						}
						else if (line == currentModuleName)
						{
							// set the module as found
							foundModule = true;
							continue;
						}
					}
				}

				// return whether the module check passed or not (ie whether a break happened early or not)
				return foundInstallParam;
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception)
			{
				// Any read error counts as not installed.
				return false;
			}
		}
		#endregion

		#region Directories on disk one could look for

		/// <summary>
		/// This method fills the rest of the registry paths we need for a given
		/// </summary>
		/// <param name="paths">the StringDictionary of pathnames</param>
		/// <remarks>This method also checks whether the expected values are found</remarks>
		/// <returns>true if all the paths are found, false if any are missed</returns>
		protected bool FillRegistryPaths(StringDictionary paths)
		{
			// bootstrap fileName support
			string bootstrapFile = null;
			// now we can try and find where the user/mimetypes/config2 directories are located - we have several methods for this
			// 1. look in the program class for bootstrap.ini
			if (FileEx.Exists(PathEx.Combine(paths["application"], @"bootstrap.ini")))
			{
				bootstrapFile = PathEx.Combine(paths["application"], @"bootstrap.ini");
			}
			// 2. look in the program class for bootstraprc
			else if (FileEx.Exists(PathEx.Combine(paths["application"], @"bootstraprc")))
			{
				bootstrapFile = PathEx.Combine(paths["application"], @"bootstraprc");
			}
			// 3. Search in the /etc directories for the file - first for star office
			else if (paths["OOName"].StartsWith("Star") && FileEx.Exists(@"/etc/staroffice8/program/bootstraprc"))
			{
				paths["application"] = @"/etc/staroffice8/program";
				paths["soffice"] = @"/etc/staroffice8/program/soffice";
				bootstrapFile = @"/etc/staroffice8/program/bootstraprc";
			}
			else if(paths["OOName"].StartsWith("Star") && FileEx.Exists(@"/etc/starsuite8/program/bootstraprc"))
			{
				paths["application"] = @"/etc/starsuite8/program";
				paths["soffice"] = @"/etc/starsuite8/program/soffice";
				bootstrapFile = @"/etc/starsuite8/program/bootstraprc";
			}
			// 4. Ximian places bootstraprc in /opt/Ximian-OpenOffice/program
			else if (FileEx.Exists("/opt/Ximian-OpenOffice/program/bootstraprc"))
			{
				paths["application"] = @"/opt/Ximian-OpenOffice/program";
				paths["soffice"] = @"/opt/Ximian-OpenOffice/program/soffice";
				bootstrapFile = @"/opt/Ximian-OpenOffice/program/bootstraprc";
			}
			// 5. Typical OO install location
			else if(FileEx.Exists(@"/opt/openoffice.org2.0/program/bootstraprc"))
			{
				paths["application"] = @"/opt/openoffice.org2.0/program";
				paths["soffice"] = @"/opt/openoffice.org2.0/program/soffice";
				bootstrapFile = @"/opt/openoffice.org2.0/program/bootstraprc";
			}
			// 6. Typical /usr/lib
			else if(System.IO.Directory.Exists(@"/usr/lib"))
			{
				foreach(string directory in System.IO.Directory.GetDirectories(@"/usr/lib"))
				{
					string directoryTest = PathEx.GetFileName(directory);
					// The directory order from GetDirectories decides which install wins when
					// several exist.
					if(directoryTest.StartsWith("openoffice") || directoryTest.StartsWith("ooo"))
					{
						// get the program directory
						string programDirectory = PathEx.Combine(directory, "program");

						// check for the existence of bootstraprc
						string bootstrapTestFile = PathEx.Combine(programDirectory, "bootstraprc");
						if (FileEx.Exists(bootstrapTestFile))
						{
							paths["application"] = programDirectory;
							paths["soffice"] = PathEx.Combine(programDirectory, @"soffice");
							bootstrapFile = bootstrapTestFile;
							break;
						}
					}
				}
			}
			
			// check whether the directory exists here
			if (bootstrapFile != null)
			{
				IniDocument doc = new IniDocument(bootstrapFile);
				// A bootstrap file without a Bootstrap section fails the whole search.
				if (doc.Sections.ContainsSection((CaseInsensitiveString)BootstrapSection))
				{
					paths["BootstrapFile"] = bootstrapFile;
					return true;
				}
			}
			
			return false;
		}
		#endregion
	}
}
