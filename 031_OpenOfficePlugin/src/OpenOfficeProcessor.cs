/*
 * Reads and writes office-suite user settings for a settings package. Extract methods turn files
 * and registry values from the user and shared installation into XML elements under
 * options.outputParent, and their Insert counterparts write those elements back as files or return
 * registry text in an object array. FillRegistryPaths must run first, because it resolves the
 * bootstrap file into the BaseInstallation, UserInstallation, SharedRegistry and UserRegistry
 * entries of options.variables, which the path-handling methods read. Template inserts convert a
 * stored template by writing a macro into the user's Standard basic library, launching the office
 * invisibly and then restoring the files they swapped out. Autocorrect lists pass through a
 * temporary copy of an XML entry inside a zip archive, and dictionaries through a length-prefixed
 * binary word format.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing;
using Microsoft.Win32;
using System.Globalization;
using System.Collections.Specialized;
using System.Web;
using System.Reflection;
using Progression;
using Tortaza;
using Xceed.FileSystem;
using Xceed.Zip;
using SettingsPackageLib;

namespace OpenOfficePlugin
{
	/// <summary>
	/// Holds no instance state: methods work only from the options object passed in, chiefly its
	/// variables table, so calls share data through that table and the files on disk.
	/// </summary>
	public class OpenOfficeProcessor : ITransform, IProcessor
	{
		#region OpenOffice 1.0/1.1 menubar variables

		/// <summary>
		/// Entry names inside the autocorrect zip archive; the autocorrect entry, first-letter
		/// exception and two-initial-caps exception Extract/Insert pairs each work on one of these.
		/// </summary>
		protected const string c_autocorrectList = "DocumentList.xml";
		protected const string c_firstLetterExceptionList = "SentenceExceptList.xml";
		protected const string c_twoInitialCapsExceptionList = "WordExceptList.xml";

		/// <summary>
		/// Keys read from the Bootstrap section of the bootstrap file; BaseInstallation and
		/// UserInstallation also serve as keys in the variables table for the resolved share and
		/// user folders.
		/// </summary>
		private const string BaseInstallation = "BaseInstallation";
		private const string UserInstallation = "UserInstallation";
		private const string BootstrapSection = "Bootstrap";
		private const string SharedFolder = "share";
		private const string UserFolder = "user";

		/// <summary>
		/// Tokens written to the settings XML in place of the two special integer color values;
		/// IntColorExtract and IntColorInsert map them in both directions.
		/// </summary>
		public const string ByAuthor = "ByAuthor";
		public const string ByAuthorValue = "-1";
		public const string Automatic = "Automatic";
		public const string AutomaticValue = "-2130706433";

		#endregion
		#region public constructors

		public OpenOfficeProcessor()
		{
		}

		#endregion
		#region public methods

		/// <summary>
		/// Resolves the bootstrap file's BaseInstallation and UserInstallation values into folders,
		/// stores them and the registry folders beneath them in options.variables, and then
		/// prepares the user profile.
		/// </summary>
		public string FillRegistryPaths(ProcessorVariableOptions options)
		{
			// Returns null when the file named by the BootstrapFile variable is absent, leaving
			// the variables untouched; otherwise the method returns the string "true".
			if(!FileEx.Exists(options.variables["BootstrapFile"]))
				return null;

			IniDocument bootstrap = new IniDocument(options.variables["BootstrapFile"]);
			IniSection bootstrapSection = bootstrap.Sections[BootstrapSection];

			if(bootstrapSection.Contains(BaseInstallation))
			{
				string pathValue = bootstrapSection.GetValue(BaseInstallation);
				// Example: a value of "$ORIGIN/.." with application "/opt/oo/program" resolves to
				// "/opt/oo", so BaseInstallation becomes "/opt/oo/share" and SharedRegistry
				// becomes that folder plus registry/data/org/openoffice.
				options.variables[BaseInstallation] = PathEx.Combine(ExtractMagicPath(bootstrapSection, pathValue, options.variables), SharedFolder);
				options.variables["SharedRegistry"] = BuildRegistryPath(options.variables[BaseInstallation]);
			}

			if(bootstrapSection.Contains(UserInstallation))
			{
				string pathValue = bootstrapSection.GetValue(UserInstallation);
				// The user profile is resolved the same way but suffixed with the user folder;
				// UserRegistry, derived from it, is where RunInstallationIfNecessary writes
				// Setup.xcu.
				options.variables[UserInstallation] = PathEx.Combine(ExtractMagicPath(bootstrapSection, pathValue, options.variables), UserFolder);
				options.variables["UserRegistry"] = BuildRegistryPath(options.variables[UserInstallation]);
			}

			// Runs after both paths are stored because it reads UserInstallation, UserRegistry and
			// application from the same table.
			RunInstallationIfNecessary(options.variables, options.package.Name);

			return "true";
		}

		/// <summary>
		/// Expands a bootstrap value into a local path in four passes: $NAME references,
		/// ${file:section:key} references into another ini file, removal of "/.." segments, and
		/// file: URI conversion. The remaining forward slashes are then replaced by the platform
		/// separator.
		/// </summary>
		private string ExtractMagicPath(IniSection bootstrapSection, string valueName, SymbolTable paths)
		{
			// Matches a dollar sign followed by word characters or whitespace. The braced ${...}
			// form is not matched here because '{' is neither, so it survives for the second loop.
			Regex pathFinder = new Regex(@"\$([\w\s]+)");
			Match match = pathFinder.Match(valueName);
			while(match.Success)
			{
				CaseInsensitiveString magicPath = match.Groups[1].Value;
				string replacementPath = null;
				// ORIGIN maps to the application variable and SYSUSERCONFIG to a per-user folder
				// that depends on the platform; any other name is looked up as a key in the same
				// bootstrap section.
				if(magicPath == "ORIGIN")
				{
					replacementPath = paths["application"];
				}
				else if(magicPath == "SYSUSERCONFIG")
				{
					if(EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows || EnvironmentEx.OSVersion.Platform == PlatformID.Win32NT)
						replacementPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData);
					else
						replacementPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments);
				}
				else
				{
					replacementPath = bootstrapSection.GetValue(magicPath);
				}

				// A name with no value becomes empty, so the reference is removed rather than left
				// in place and the loop can move past it.
				if(replacementPath == null)
					replacementPath = string.Empty;

				// Replace substitutes every occurrence of the matched text, and the search then
				// restarts from the beginning, so references brought in by a substituted value are
				// expanded too.
				valueName = valueName.Replace(match.Groups[0].Value, replacementPath);
				match = pathFinder.Match(valueName);
			}

			// These magic paths could point to other paths
			Regex nestedMagicPathFinder = new Regex(@"\$\{(?<iniPath>([A-Za-z]:)?[^:}]+):(?<section>[^:}]+):(?<value>[^:}]+)\}");
			// Splits ${path:section:key} into three groups. The optional drive letter lets a
			// Windows path such as C:/x/bootstraprc keep its colon, while other colons separate
			// the parts.
			match = nestedMagicPathFinder.Match(valueName);
			while(match.Success)
			{
				string replacementPath = null;

				string iniPath = match.Groups["iniPath"].Value;
				// Forward slashes become the platform separator before the file is checked for.
				iniPath = iniPath.Replace('/', PathEx.DirectorySeparatorChar);

				bool foundValue = false;
				// The value counts as found only when the file exists, holds the section and the
				// section holds the key; any miss falls through to the default below.
				if(FileEx.Exists(iniPath))
				{
					IniDocument inidoc = new IniDocument(iniPath);
					string section = match.Groups["section"].Value;
					if(inidoc.Sections.ContainsSection(section))
					{
					IniSection inisec = inidoc.Sections[section];
						string key = match.Groups["value"].Value;
						if(inisec.Contains(key))
						{
							replacementPath = inisec.GetValue(key);
							foundValue = true;
						}
					}
				}

				if(!foundValue)
				{
					// We've pointed to something bad. We should delete the current ini file
					// and write a new one using the 'default' data
					FileEx.Delete(iniPath);

					// To write the default data, we need the AppName. We can get this from the
					// name of the directory
					// e.g. D:/Src/OpenOffice.org1.9.87 => OpenOffice.org1.9.87
					string appName = PathEx.GetFileName(PathEx.GetDirectoryName(paths["application"]));

					// Example: with application "/opt/Suite2/program", appName is "Suite2", so the
					// reference becomes the ApplicationData folder plus Suite2 on Windows, or the
					// MyDocuments folder plus ".Suite2" elsewhere.
					if(EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows || EnvironmentEx.OSVersion.Platform == PlatformID.Win32NT)
					{
						replacementPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData);
						replacementPath = PathEx.Combine(replacementPath, appName);
					}
					else
					{
						replacementPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments);
						replacementPath = PathEx.Combine(replacementPath, "." + appName);
					}
				}

				if(replacementPath == null)
					replacementPath = string.Empty;

				// As in the first loop, every copy of the reference is replaced and matching
				// restarts from the start of the string.
				valueName = valueName.Replace(match.Groups[0].Value, replacementPath);
				match = nestedMagicPathFinder.Match(valueName);
			}

			// Collapses each "/.." with the segment before it. Example, where the separator is
			// '/': in "/opt/app/program/../share", idx is 16 and previousSlash is 8, so 11
			// characters are removed, leaving "/opt/app/share".
			for(int idx = valueName.IndexOf("/.."); idx > -1; idx = valueName.IndexOf("/.."))
			{
				int previousSlash = valueName.LastIndexOf(PathEx.DirectorySeparatorChar, idx - 1);
				if(previousSlash > -1)
					valueName = valueName.Remove(previousSlash, idx - previousSlash + 3);
			}

			// A file: URI is converted only after segment removal, so any "/.." inside the URI
			// text has already been collapsed.
			if(valueName.StartsWith("file:"))
			{
				valueName = FileUriConverter.ConvertFileUriToLocalPath(valueName);
			}

			// Also turns slashes that came from bootstrap values or substitutions into the
			// platform separator.
			valueName = valueName.Replace('/', PathEx.DirectorySeparatorChar);

			return valueName;
		}

		/// <summary>
		/// Appends the RegistryPath segments in order, so "/opt/oo/share" becomes
		/// "/opt/oo/share/registry/data/org/openoffice".
		/// </summary>
		private string BuildRegistryPath(string basePath)
		{
			foreach(string pathSegment in RegistryPath)
			{
				basePath = PathEx.Combine(basePath, pathSegment);
			}
			return basePath;
		}

		/// <summary>
		/// Prepares a user profile in two independent steps. First, when a particular release file
		/// exists under /etc, it adds a line to a per-user rc file once. Second, when the
		/// UserInstallation folder is missing, it runs a silent setup or copies presets, and then
		/// writes a Setup.xcu that marks the first-start steps as done.
		/// </summary>
		private void RunInstallationIfNecessary(SymbolTable paths, string packageName)
		{
			if(FileEx.Exists("/etc/mandrakelinux-release"))
			{
				// We set DOC_DEFAULTS_WRITER to native so that OpenOffice content (*.odt) isn't renamed to native content (*.sxw)
				string configRcPath = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), ".oofficerc");
				// The rc file in the MyDocuments folder is scanned line by line; any existing
				// DOC_DEFAULTS_WRITER= line, whatever its value, stops the append, so a setting
				// already there is kept.
				bool addRcData = true;
				if(FileEx.Exists(configRcPath))
				{
					StreamReader configRcReader = new StreamReaderEx(configRcPath);
					string configRcLine = configRcReader.ReadLine();
					while(configRcLine != null)
					{
						if(configRcLine.StartsWith("DOC_DEFAULTS_WRITER="))
						{
							addRcData = false;
							break;
						}
						configRcLine = configRcReader.ReadLine();
					}
					configRcReader.Close();
				}

				if(addRcData)
				{
					// Opened in append mode, so the existing lines of the rc file stay.
					StreamWriter configRcWriter = new StreamWriterEx(configRcPath, true);
					configRcWriter.WriteLine("DOC_DEFAULTS_WRITER=NATIVE");
					configRcWriter.Close();
				}
			}

			// Skipped entirely when the profile folder already exists, so this method leaves an
			// existing profile alone and does not rewrite its Setup.xcu.
			if(!Directory.Exists(paths[UserInstallation]))
			{
				// Run OpenOffice installation
				string setupExecutable = PathEx.Combine(paths["application"], "setup");
				// Looks for a setup file without an extension first and falls back to the .exe
				// name when there is none.
				if(!FileEx.Exists(setupExecutable))
					setupExecutable += ".exe";

				if(FileEx.Exists(setupExecutable))
				{
					// response.rsp file
					string installationIni = PathEx.GetTempFileName();

					// The response file installs into the parent of the UserInstallation folder,
					// because that folder itself ends in the user folder name; for example,
					// "/home/u/.suite/user" gives DESTINATIONPATH=/home/u/.suite.
					StreamWriter installationWriter = new StreamWriterEx(installationIni);
					installationWriter.WriteLine("[ENVIRONMENT]");
					installationWriter.WriteLine("INSTALLATIONMODE=INSTALL_WORKSTATION");
					installationWriter.WriteLine("INSTALLATIONTYPE=WORKSTATION");
					installationWriter.WriteLine(string.Format("DESTINATIONPATH={0}", PathEx.GetDirectoryName(paths[UserInstallation])));
					installationWriter.WriteLine("UPDATEMODE=IF_AVAILABLE");
					installationWriter.WriteLine(string.Empty);
					installationWriter.WriteLine("[JAVA]");
					installationWriter.WriteLine("JavaSupport=preinstalled_or_none");
					installationWriter.Close();

					ExternalProcessLauncher setupProcess = new ExternalProcessLauncher();
					setupProcess.Executable = setupExecutable;
					// The response file path is quoted so a temp path containing spaces stays a
					// single argument.
					setupProcess.Arguments = string.Format("-R:\"{0}\" -v -nogui", installationIni);
					// Outside Windows the setup process gets LD_LIBRARY_PATH set to the
					// application folder's parent followed by the application folder, joined by
					// ':'.
					if(EnvironmentEx.OSVersion.Platform != PlatformID.Win32Windows && EnvironmentEx.OSVersion.Platform != PlatformID.Win32NT)
					{
						Hashtable environment = new Hashtable();
						environment["LD_LIBRARY_PATH"] = string.Format("{0}:{1}", PathEx.GetDirectoryName(paths["application"]), paths["application"]);
						setupProcess.EnvironmentVariables = environment;
					}

					setupProcess.LaunchProcess();

					// The response file is deleted once LaunchProcess returns.
					FileEx.Delete(installationIni);
				}
				else
				{
					// Check for presets to put down as stock settings
					string stockSettingsPath = PathEx.Combine(PathEx.GetDirectoryName(paths["application"]), "presets");
					// Without a setup program, a presets folder beside the application folder, if
					// there is one, is copied recursively into the new profile folder.
					if(Directory.Exists(stockSettingsPath))
						CopyDirectory(stockSettingsPath, paths[UserInstallation]);
				}

				// Even if we don't run the installation, we do create this directory and file
				// to prevent the OOo installation wizard from running
				Directory.CreateDirectory(paths["UserRegistry"]);
				// Setup.xcu is written fresh. It sets both completion flags to true and stamps
				// LicenseAcceptDate with the current local time in the sortable form that {0:s}
				// gives, such as yyyy-MM-ddTHH:mm:ss.
				StreamWriter wizardCompleted = new StreamWriterEx(PathEx.Combine(paths["UserRegistry"], "Setup.xcu"));
				wizardCompleted.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
				wizardCompleted.WriteLine(@"<oor:component-data xmlns:oor=""http://openoffice.org/2001/registry"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" oor:name=""Setup"" oor:package=""org.openoffice"">");
				wizardCompleted.WriteLine(@" <node oor:name=""Office"">");
				wizardCompleted.WriteLine(@"  <prop oor:name=""ooSetupInstCompleted"" oor:type=""xs:boolean"">");
				wizardCompleted.WriteLine(@"   <value>true</value>");
				wizardCompleted.WriteLine(@"  </prop>");
				wizardCompleted.WriteLine(@"  <prop oor:name=""LicenseAcceptDate"" oor:type=""xs:string"">");
				wizardCompleted.WriteLine(string.Format(@"   <value>{0:s}</value>", DateTime.Now));
				wizardCompleted.WriteLine(@"  </prop>");
				wizardCompleted.WriteLine(@"  <prop oor:name=""FirstStartWizardCompleted"" oor:type=""xs:boolean"">");
				wizardCompleted.WriteLine(@"   <value>true</value>");
				wizardCompleted.WriteLine(@"  </prop>");
				wizardCompleted.WriteLine(@" </node>");
				wizardCompleted.WriteLine(@"</oor:component-data>");
				wizardCompleted.Close();
			}
		}

		/// <summary>
		/// Copies a folder tree depth-first, creating destination folders as needed and overwriting
		/// files that already exist; a missing source does nothing.
		/// </summary>
		private void CopyDirectory(string source, string destination)
		{
			if(Directory.Exists(source))
			{
				if(!Directory.Exists(destination))
					Directory.CreateDirectory(destination);
				foreach(string innerDirectory in Directory.GetDirectories(source))
				{
					CopyDirectory(innerDirectory, PathEx.Combine(destination, PathEx.GetFileName(innerDirectory)));
				}
				foreach(string file in Directory.GetFiles(source))
				{
					FileEx.Copy(file, PathEx.Combine(destination, PathEx.GetFileName(file)), true);
				}
			}
		}

		/// <summary>
		/// Seeds the user's basic folder from presets/basic beside the parent of baseInstallation,
		/// which is the install root when baseInstallation ends in share. Files already present at
		/// the destination are left as they are, so existing user macros are not overwritten.
		/// </summary>
		private void SetupBasicPathsIfNecessary(string baseInstallation, string pathToBasicDir)
		{
			string stockPath = PathEx.Combine(PathEx.Combine(PathEx.GetDirectoryName(baseInstallation), "presets"), "basic");
			if(Directory.Exists(stockPath))
			{
				// Get whatever is at this level: these are the .xlb files
				foreach(string basicInfoFile in Directory.GetFiles(stockPath))
				{
					string basicPath = PathEx.Combine(pathToBasicDir, PathEx.GetFileName(basicInfoFile));
					if(!FileEx.Exists(basicPath))
						FileEx.Copy(basicInfoFile, basicPath, true);
				}
				// Now get the nested directories -- n.b we only go one level deep!
				foreach(string basicScriptDir in Directory.GetDirectories(stockPath))
				{
					foreach(string basicFile in Directory.GetFiles(basicScriptDir))
					{
						// Each file in a subfolder goes to the same-named subfolder under
						// pathToBasicDir; deeper levels are not visited.
						string basicPath = PathEx.Combine(PathEx.Combine(pathToBasicDir, PathEx.GetFileName(basicScriptDir)), Path.GetFileName(basicFile));
						if(!FileEx.Exists(basicPath))
							FileEx.Copy(basicFile, basicPath, true);
					}
				}
			}
		}

		/// <summary>
		/// Swaps in the embedded Common.xcu resource for the length of a template conversion and
		/// returns the path the original was moved to. Pass that path to RemoveTempCommonXcu
		/// afterwards to put the original back.
		/// </summary>
		private string SetupTempCommonXcu(string commonXcu)
		{
			string dirName = PathEx.GetDirectoryName(commonXcu);
			if(!Directory.Exists(dirName))
				Directory.CreateDirectory(dirName);

			// Move the original common.xcu
			string tempCommonXcu = PathEx.GetTempFileName();
			// GetTempFileName creates an empty file, so it is deleted to give Move a free target.
			// When there is no original, the returned path simply does not exist and nothing is
			// restored later.
			FileEx.Delete(tempCommonXcu);
			if(FileEx.Exists(commonXcu))
				FileEx.Move(commonXcu, tempCommonXcu);

			// Read in stock settings
			using(StreamReader commonXcuReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin.Common.xcu")))
			{
				// FileMode.Create truncates any file already at that path before the resource text
				// is written.
				using(StreamWriter commonXcuWriter = new StreamWriterEx(new FileStreamEx(commonXcu, FileMode.Create)))
				{
					commonXcuWriter.Write(commonXcuReader.ReadToEnd());
				}
			}

			return tempCommonXcu;
		}

		/// <summary>
		/// Undoes SetupTempCommonXcu: it deletes the substituted file, then moves the saved
		/// original back if one was saved.
		/// </summary>
		private void RemoveTempCommonXcu(string commonXcu, string tempCommonXcu)
		{
			// Remove settings file we created
			if(FileEx.Exists(commonXcu))
				FileEx.Delete(commonXcu);

			// Restore the original common.xcu
			if(FileEx.Exists(tempCommonXcu))
				FileEx.Move(tempCommonXcu, commonXcu);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void DefaultWordTemplateExtract(ProcessorExtractOptions options)
		{
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] DefaultWordTemplateInsert(ProcessorInsertOptions options)
		{
			// Converts a stored Word template into the user's Writer.stw template. The order is
			// fixed: remove the old target, fetch the stored file, swap in Common.xcu and the
			// conversion macro, launch the office, then restore the swapped files. Returns the new
			// template's path in office form, or null when nothing was stored or no template was
			// produced.
			string defaultTemplate = options.theValues.InnerText;
			// Returns null without touching any file when nothing is stored under that name.
			if(!options.pnp.HasSettingFile(defaultTemplate))
				return null;

			const string templateNameUtf = "Writer.stw";

			string documentTemplate = PathEx.Combine(PathEx.Combine(options.variables[UserInstallation], "template"), templateNameUtf);
			// The old template is deleted first, so its presence afterwards shows that the
			// conversion wrote a new one.
			if(FileEx.Exists(documentTemplate))
				FileEx.Delete(documentTemplate);

			// The temp name's file is deleted and ".dot" appended, giving a path with a .dot
			// extension where no file exists yet.
			string wordDocument = PathEx.GetTempFileName();
			FileEx.Delete(wordDocument);
			wordDocument += ".dot";
			options.pnp.GetSettingFile(defaultTemplate, wordDocument, OverwriteOption.Overwrite);

			// Run OpenOffice to convert temp dot file into our template stw file
			string basicDir = PathEx.Combine(options.variables[UserInstallation], "basic");
			string standardDir = PathEx.Combine(basicDir, "Standard");
			const string macroName = "ConvertWordTemplate.xba";
			const string oooModuleConfigFile = "ConvertWordTemplateScript.xlb"; //OpenOffice 1.0.2
			const string onnooModuleConfigFile = "script.xlb"; // Noonoo 1.0.3
			// Standard is created up front because the macro and its library file are written into
			// it.
			if(!Directory.Exists(standardDir))
				Directory.CreateDirectory(standardDir);

			string commonXcu = PathEx.Combine(PathEx.Combine(options.variables["UserRegistry"], "Office"), "Common.xcu");
			// From here until RemoveTempCommonXcu, the user's Common.xcu is replaced by the
			// embedded one.
			string tempCommonXcu = SetupTempCommonXcu(commonXcu);

			// Runs after Standard exists; presets only fill in files that are missing.
			SetupBasicPathsIfNecessary(options.variables[BaseInstallation], basicDir);

			// Save original script.xlb if existing...
			string tempModuleConfigFile = PathEx.GetTempFileName();
			// An existing script.xlb is moved to a temp path because the embedded library file is
			// written under that name; it is moved back after the conversion.
			FileEx.Delete(tempModuleConfigFile);
			if(FileEx.Exists(PathEx.Combine(standardDir, onnooModuleConfigFile)))
				FileEx.Move(PathEx.Combine(standardDir, onnooModuleConfigFile), tempModuleConfigFile);

			// Read in corresponding ConvertWordTemplate.xba
			using(StreamReader convertMacroReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + macroName)))
			{
				// The macro module is written into Standard under its own file name.
				using(StreamWriter convertMacroWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, macroName), FileMode.Create)))
				{
					convertMacroWriter.Write(convertMacroReader.ReadToEnd());
				}
			}

			// Read in corresponding script database config file
			using(StreamReader convertMacroConfigReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + oooModuleConfigFile)))
			{
				// The embedded library file, stored under a per-macro resource name, is saved in
				// Standard as script.xlb.
				using(StreamWriter convertMacroConfigWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, onnooModuleConfigFile), FileMode.Create)))
				{
					convertMacroConfigWriter.Write(convertMacroConfigReader.ReadToEnd());
				}
			}

			// Both the target template and the temp source are passed to the macro as file URLs.
			string oooTemplateDir = ConvertLocalPathToOpenOfficePath(documentTemplate);
			string oooTempDocument = ConvertLocalPathToOpenOfficePath(wordDocument);
			ExternalProcessLauncher convertTemplateProcess = new ExternalProcessLauncher();
			// The soffice variable is preferred when it holds a value, otherwise the executable
			// variable is used; the working directory is that program's folder.
			convertTemplateProcess.Executable = options.variables.ContainsNonNullValueForSymbol("soffice") ? options.variables["soffice"] : options.variables["executable"];
			convertTemplateProcess.WorkingDirectory = PathEx.GetDirectoryName(convertTemplateProcess.Executable);
			// The macro URL carries the two file URLs as quoted arguments in URL-encoded form: %22
			// is a double quote, %2C a comma and %20 a space.
			convertTemplateProcess.Arguments = string.Format(@"-invisible ""macro:///Standard.ConvertWordTemplate.ConvertDotToStw(%22{0}%22%2C%20%22{1}%22))""", oooTempDocument, oooTemplateDir);
			try
			{	// The ConvertWordTemplate() script doesn't return,
				// it's as if the whole OpenOffice process is blocked
				// so... just eat the exception
				convertTemplateProcess.LaunchProcess();
			}
			catch(ExternalProcessException)
			{
			}

			// Clean up!
			FileEx.Delete(PathEx.Combine(standardDir, macroName));
			// Cleanup reverses the setup: the macro and temp .dot are removed, the written
			// script.xlb is deleted and the saved one moved back, and then Common.xcu is restored.
			// These steps are not in a finally block, so they run only when every step above
			// completes.
			FileEx.Delete(wordDocument);
			FileEx.Delete(PathEx.Combine(standardDir, onnooModuleConfigFile));
			if(FileEx.Exists(tempModuleConfigFile))
				FileEx.Move(tempModuleConfigFile, PathEx.Combine(standardDir, onnooModuleConfigFile));

			RemoveTempCommonXcu(commonXcu, tempCommonXcu);

			// Notify our caller
			if(FileEx.Exists(documentTemplate))
			{
				string completedTemplate = null;
				// The major variable must parse as an integer. Version 1 or lower gets an absolute
				// file URL, and later versions get the $(user)-relative form shown below.
				int oooMajorVersion = int.Parse(options.variables["major"]);
				if(oooMajorVersion <= 1)
				{
					completedTemplate = ConvertLocalPathToOpenOfficePath(documentTemplate);
				}
				else
				{
					// Win => file:///C:/Windows/Application%20Data/OpenOffice.org2/user/template/Writer.stw
					// Lnx => file:///home/user/.OpenOffice.org2/user/template/Writer.stw
					completedTemplate = @"$(user)/template/" + templateNameUtf;
				}

				return new object [] { completedTemplate };
			}
			else
				return null;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void DefaultOOTemplateExtract(ProcessorExtractOptions options)
		{
			// The first element of theValues holds the office's path to the default template.
			// $(user) is expanded first, then the remaining variables and any file URL are
			// resolved by ConvertOpenOfficePathToLocalPath.
			string openOfficePath = ((object[])options.theValues)[0] as string;
			openOfficePath = openOfficePath.Replace("$(user)", options.variables[UserInstallation]);
			string localDefaultTemplate = ConvertOpenOfficePathToLocalPath(openOfficePath, options.variables);
			// Nothing is recorded when the resolved file is missing.
			if(FileEx.Exists(localDefaultTemplate))
			{
				// This may throw SecurityException if the user can't read
				// the right attributes of the file
				localDefaultTemplate = PathEx.GetCorrectCaseForPath(localDefaultTemplate);
				// The file is added under its case-corrected local path, and the same path becomes
				// the element text, which DefaultOOTemplateInsert later uses as the name of the
				// stored file.
				options.pnp.AddSettingFile(localDefaultTemplate);

				XmlDocument doc = options.outputParent.OwnerDocument;
				XmlElement mine = doc.CreateElement(options.setting.Name);
				mine.InnerText = localDefaultTemplate;
				options.outputParent.AppendChild(mine);
			}
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] DefaultOOTemplateInsert(ProcessorInsertOptions options)
		{
			// Writes the stored template to Default.stw in the user template folder and returns
			// the path the office should use: a file URL when shortversion is "1.1", the $(user)
			// form when it is "2.0", and a null element for any other version.
			string localTemplate = PathEx.Combine(PathEx.Combine(options.variables[UserInstallation], "template"), "Default.stw");
			string defaultTemplateSetting = options.theValues.InnerText;
			// Returns null, with no file written, when nothing is stored under the element's text.
			if(!options.pnp.HasSettingFile(defaultTemplateSetting))
				return null;
			
			options.pnp.GetSettingFile(defaultTemplateSetting, localTemplate, OverwriteOption.Overwrite);
			string oooPath = null;
			if(options.variables["shortversion"] == "1.1")
			{
				oooPath = ConvertLocalPathToOpenOfficePath(localTemplate);
			}
			else if(options.variables["shortversion"] == "2.0")
			{
				oooPath = "$(user)/template/Default.stw";
			}

			return new object [] { oooPath };
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void DefaultPowerpointTemplateExtract(ProcessorExtractOptions options)
		{
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] DefaultPowerpointTemplateInsert(ProcessorInsertOptions options)
		{
			// Follows the same steps as DefaultWordTemplateInsert, line for line, with a .pot
			// source, the Impress.sti target and the ConvertPowerpointTemplate macro; a change to
			// one of the three conversion flows usually has to be repeated in the others.
			string defaultTemplate = options.theValues.InnerText;
			if(!options.pnp.HasSettingFile(defaultTemplate))
				return null;

			const string templateNameUtf = "Impress.sti";

			string documentTemplate = PathEx.Combine(PathEx.Combine(options.variables[UserInstallation], "template"), templateNameUtf);
			if(FileEx.Exists(documentTemplate))
				FileEx.Delete(documentTemplate);

			// As in the Word flow, the temp file is deleted and ".pot" appended, so the path has
			// that extension and no file yet.
			string powerpointDocument = PathEx.GetTempFileName();
			FileEx.Delete(powerpointDocument);
			powerpointDocument += ".pot";
			options.pnp.GetSettingFile(defaultTemplate, powerpointDocument, OverwriteOption.Overwrite);

			// Run OpenOffice to convert temp pot file into our template sti file
			string basicDir = PathEx.Combine(options.variables[UserInstallation], "basic");
			string standardDir = PathEx.Combine(basicDir, "Standard");
			const string macroName = "ConvertPowerpointTemplate.xba";
			const string oooModuleConfigFile = "ConvertPowerpointTemplateScript.xlb"; //OpenOffice 1.0.2
			const string onnooModuleConfigFile = "script.xlb"; // Noonoo 1.0.3
			if(!Directory.Exists(standardDir))
				Directory.CreateDirectory(standardDir);

			string commonXcu = PathEx.Combine(PathEx.Combine(options.variables["UserRegistry"], "Office"), "Common.xcu");
			// Common.xcu stays replaced until RemoveTempCommonXcu below.
			string tempCommonXcu = SetupTempCommonXcu(commonXcu);

			SetupBasicPathsIfNecessary(options.variables[BaseInstallation], basicDir);

			// Save original script.xlb if existing...
			string tempModuleConfigFile = PathEx.GetTempFileName();
			// An existing script.xlb is set aside because the embedded library file is written
			// under that name.
			FileEx.Delete(tempModuleConfigFile);
			if(FileEx.Exists(PathEx.Combine(standardDir, onnooModuleConfigFile)))
				FileEx.Move(PathEx.Combine(standardDir, onnooModuleConfigFile), tempModuleConfigFile);

			// Read in corresponding ConvertPowerpointTemplate.xba
			using(StreamReader convertMacroReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + macroName)))
			{
				using(StreamWriter convertMacroWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, macroName), FileMode.Create)))
				{
					convertMacroWriter.Write(convertMacroReader.ReadToEnd());
				}
			}

			// Read in corresponding script database config file
			using(StreamReader convertMacroConfigReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + oooModuleConfigFile)))
			{
				using(StreamWriter convertMacroConfigWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, onnooModuleConfigFile), FileMode.Create)))
				{
					convertMacroConfigWriter.Write(convertMacroConfigReader.ReadToEnd());
				}
			}

			string oooTemplateDir = ConvertLocalPathToOpenOfficePath(documentTemplate);
			string oooTempDocument = ConvertLocalPathToOpenOfficePath(powerpointDocument);
			ExternalProcessLauncher convertTemplateProcess = new ExternalProcessLauncher();
			convertTemplateProcess.Executable = options.variables.ContainsNonNullValueForSymbol("soffice") ? options.variables["soffice"] : options.variables["executable"];
			convertTemplateProcess.WorkingDirectory = PathEx.GetDirectoryName(convertTemplateProcess.Executable);
			// %22, %2C and %20 encode the quotes, the comma and the space around the two file
			// URLs.
			convertTemplateProcess.Arguments = string.Format(@"-invisible ""macro:///Standard.ConvertPowerpointTemplate.ConvertPotToSti(%22{0}%22%2C%20%22{1}%22))""", oooTempDocument, oooTemplateDir);
			try
			{	// The ConvertPowerpointTemplate() script doesn't return,
				// it's as if the whole OpenOffice process is blocked
				// so... just eat the exception
				convertTemplateProcess.LaunchProcess();
			}
			catch(ExternalProcessException)
			{
			}

			// Clean up!
			FileEx.Delete(PathEx.Combine(standardDir, macroName));
			// These restores are not in a finally block either, so an exception above leaves the
			// swapped files in place.
			FileEx.Delete(powerpointDocument);
			FileEx.Delete(PathEx.Combine(standardDir, onnooModuleConfigFile));
			if(FileEx.Exists(tempModuleConfigFile))
				FileEx.Move(tempModuleConfigFile, PathEx.Combine(standardDir, onnooModuleConfigFile));

			RemoveTempCommonXcu(commonXcu, tempCommonXcu);

			// Notify our caller
			if(FileEx.Exists(documentTemplate))
			{
				string completedTemplate = null;
				// Version 1 or lower gets an absolute file URL; later versions get the $(user)
				// form.
				int oooMajorVersion = int.Parse(options.variables["major"]);
				if(oooMajorVersion <= 1)
				{
					completedTemplate = ConvertLocalPathToOpenOfficePath(documentTemplate);
				}
				else
				{
					// Win => file:///C:/Windows/Application%20Data/OpenOffice.org2/user/template/Impress.sti
					// Lnx => file:///home/user/.OpenOffice.org2/user/template/Impress.sti
					completedTemplate = @"$(user)/template/" + templateNameUtf;
				}

				return new object [] { completedTemplate };
			}
			else
				return null;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void ExcelTemplatesExtract(ProcessorExtractOptions options)
		{
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] ExcelTemplatesInsert(ProcessorInsertOptions options)
		{
			// Choose our template...
			string excelTemplate = null;
			// Picks the first stored book.xlt, trying the DefaultTemplates folder before
			// AlternateTemplates; the name is the element text plus "\book.xlt", so a
			// DefaultTemplates text of "C:\T" checks "C:\T\book.xlt".
			XmlNode defaultTemplateNode = options.theValues.SelectSingleNode("DefaultTemplates");
			if(defaultTemplateNode != null && options.pnp.HasSettingFile(defaultTemplateNode.InnerText + "\\book.xlt"))
				excelTemplate = defaultTemplateNode.InnerText + "\\book.xlt";

			if(excelTemplate == null)
			{
				XmlNode alternateTemplateNode = options.theValues.SelectSingleNode("AlternateTemplates");
				if(alternateTemplateNode != null && options.pnp.HasSettingFile(alternateTemplateNode.InnerText + "\\book.xlt"))
					excelTemplate = alternateTemplateNode.InnerText + "\\book.xlt";
			}

			// Returns null when neither folder has a stored book.xlt, before any file is touched.
			if(excelTemplate == null)
				return null;

			const string templateNameUtf = "Calc.stc";

			string documentTemplate = PathEx.Combine(PathEx.Combine(options.variables[UserInstallation], "template"), templateNameUtf);
			if(FileEx.Exists(documentTemplate))
				FileEx.Delete(documentTemplate);

			// The temp file is deleted and ".xlt" appended, so the stored template lands at a
			// fresh path with that extension.
			string excelDocument = PathEx.GetTempFileName();
			FileEx.Delete(excelDocument);
			excelDocument += ".xlt";
			options.pnp.GetSettingFile(excelTemplate, excelDocument, OverwriteOption.Overwrite);

			// Run OpenOffice to convert temp xlt file into our template stc file
			string basicDir = PathEx.Combine(options.variables[UserInstallation], "basic");
			string standardDir = PathEx.Combine(basicDir, "Standard");
			const string macroName = "ConvertExcelTemplate.xba";
			const string oooModuleConfigFile = "ConvertExcelTemplateScript.xlb"; //OpenOffice 1.0.2
			const string onnooModuleConfigFile = "script.xlb"; // Noonoo 1.0.3
			if(!Directory.Exists(standardDir))
				Directory.CreateDirectory(standardDir);

			string commonXcu = PathEx.Combine(PathEx.Combine(options.variables["UserRegistry"], "Office"), "Common.xcu");
			// Common.xcu stays replaced until RemoveTempCommonXcu below.
			string tempCommonXcu = SetupTempCommonXcu(commonXcu);

			SetupBasicPathsIfNecessary(options.variables[BaseInstallation], basicDir);

			// Save original script.xlb if existing...
			string tempModuleConfigFile = PathEx.GetTempFileName();
			// An existing script.xlb is set aside because the embedded library file is written
			// under that name.
			FileEx.Delete(tempModuleConfigFile);
			if(FileEx.Exists(PathEx.Combine(standardDir, onnooModuleConfigFile)))
				FileEx.Move(PathEx.Combine(standardDir, onnooModuleConfigFile), tempModuleConfigFile);

			// Read in corresponding ConvertExcelTemplate.xba
			using(StreamReader convertMacroReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + macroName)))
			{
				using(StreamWriter convertMacroWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, macroName), FileMode.Create)))
				{
					convertMacroWriter.Write(convertMacroReader.ReadToEnd());
				}
			}

			// Read in corresponding script database config file
			using(StreamReader convertMacroConfigReader = new StreamReaderEx(GetType().Assembly.GetManifestResourceStream("OpenOfficePlugin." + oooModuleConfigFile)))
			{
				using(StreamWriter convertMacroConfigWriter = new StreamWriterEx(new FileStreamEx(PathEx.Combine(standardDir, onnooModuleConfigFile), FileMode.Create)))
				{
					convertMacroConfigWriter.Write(convertMacroConfigReader.ReadToEnd());
				}
			}

			string oooTemplateDir = ConvertLocalPathToOpenOfficePath(documentTemplate);
			string oooTempDocument = ConvertLocalPathToOpenOfficePath(excelDocument);
			ExternalProcessLauncher convertTemplateProcess = new ExternalProcessLauncher();
			convertTemplateProcess.Executable = options.variables.ContainsNonNullValueForSymbol("soffice") ? options.variables["soffice"] : options.variables["executable"];
			convertTemplateProcess.WorkingDirectory = PathEx.GetDirectoryName(convertTemplateProcess.Executable);
			// %22, %2C and %20 encode the quotes, the comma and the space around the two file
			// URLs.
			convertTemplateProcess.Arguments = string.Format(@"-invisible ""macro:///Standard.ConvertExcelTemplate.ConvertXltToStc(%22{0}%22%2C%20%22{1}%22))""", oooTempDocument, oooTemplateDir);
			try
			{	// The ConvertExcelTemplate() script doesn't return,
				// it's as if the whole OpenOffice process is blocked
				// so... just eat the exception
				convertTemplateProcess.LaunchProcess();
			}
			catch(ExternalProcessException)
			{
			}

			// Clean up!
			FileEx.Delete(PathEx.Combine(standardDir, macroName));
			// The restores run only when every earlier step completes, because they are not in a
			// finally block.
			FileEx.Delete(excelDocument);
			FileEx.Delete(PathEx.Combine(standardDir, onnooModuleConfigFile));
			if(FileEx.Exists(tempModuleConfigFile))
				FileEx.Move(tempModuleConfigFile, PathEx.Combine(standardDir, onnooModuleConfigFile));

			RemoveTempCommonXcu(commonXcu, tempCommonXcu);

			// Notify our caller
			if(FileEx.Exists(documentTemplate))
			{
				string completedTemplate = null;
				// Version 1 or lower gets an absolute file URL; later versions get the $(user)
				// form.
				int oooMajorVersion = int.Parse(options.variables["major"]);
				if(oooMajorVersion <= 1)
				{
					completedTemplate = ConvertLocalPathToOpenOfficePath(documentTemplate);
				}
				else
				{
					// Win => file:///C:/Windows/Application%20Data/OpenOffice.org2/user/template/Calc.stc
					// Lnx => file:///home/user/.OpenOffice.org2/user/template/Calc.stc
					completedTemplate = @"$(user)/template/" + templateNameUtf;
				}

				return new object [] { completedTemplate };
			}
			else
				return null;
		}

		private string ConvertOpenOfficePathToLocalPath(string openOfficePath, SymbolTable variables)
		{
			// NOTE: See dispatchsearchpathdirectory.cxx - SubstituteVariables()
			//       for hints on symbols to replace

			openOfficePath = openOfficePath.Replace("$(prog)", variables["application"]);
			openOfficePath = openOfficePath.Replace("$(inst)", variables[BaseInstallation]);
			openOfficePath = openOfficePath.Replace("$(user)", variables[UserInstallation]);
			openOfficePath = openOfficePath.Replace("$(work)", EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments));
			// $(home) becomes the parent of the MyDocuments folder on Windows and the MyDocuments
			// folder itself elsewhere.
			if(WindowsVersion.IsWindows())
			{
				openOfficePath = openOfficePath.Replace("$(home)", PathEx.GetDirectoryName(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments)));
			}
			else
			{
				openOfficePath = openOfficePath.Replace("$(home)", EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments));
			}
			openOfficePath = openOfficePath.Replace("$(temp)", PathEx.GetTempPath());

			// Turn file references into local paths
			// This bit is from ConfigurationHelper::resolveVariable() from
			// configurationhelper.cxx
			if(openOfficePath.StartsWith("file://"))
			{
				// Separators go back to '/' so UriBuilder parses the whole path; the scheme is
				// forced to file, and LocalPath gives the unescaped local form.
				openOfficePath = openOfficePath.Replace(PathEx.DirectorySeparatorChar, '/');
				UriBuilder file = new UriBuilder(openOfficePath);
				file.Scheme = Uri.UriSchemeFile;
				openOfficePath = file.Uri.LocalPath;
				openOfficePath = openOfficePath.Replace('/', PathEx.DirectorySeparatorChar);
			}
			else if(openOfficePath.IndexOf("://") == -1)
			{
				// Text without any scheme is treated as an encoded path; UrlDecode turns %20 into
				// a space and also turns '+' into a space. Text with another scheme keeps its form
				// apart from the substitutions.
				openOfficePath = HttpUtility.UrlDecode(openOfficePath);
				openOfficePath = openOfficePath.Replace('/', PathEx.DirectorySeparatorChar);
			}

			return openOfficePath;
		}

		private string ConvertLocalPathToOpenOfficePath(string localPath)
		{
			localPath = FileUriConverter.ConvertLocalPathToFileUri(localPath);
			// Mac OS X in particular uses file:// (opposed to file:///) as its base path
			if(!localPath.StartsWith("file:///"))
				localPath = localPath.Replace("file://", "file:///");
			return localPath;
		}

		/// <reference path="TransformMethodOptions.cs" />
		public string MapOpenOfficePathExtract(TransformOptions options)
		{
			// Transform hook that resolves a stored office path with the same substitutions the
			// processor methods use.
			string openOfficePath = SettingsConverter.ConvertToString(options.theValue);

			return ConvertOpenOfficePathToLocalPath(openOfficePath, options.variables);
		}

		/// <reference path="TransformMethodOptions.cs" />
		public string MapOpenOfficePathInsert(TransformOptions options)
		{
			// TranslateFile may rewrite localPath through the path dictionary before it becomes a
			// file URL.
			string localPath = SettingsConverter.ConvertToString(options.theValue);
			options.pathDictionary.TranslateFile(ref localPath);

			return ConvertLocalPathToOpenOfficePath(localPath);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void ToolbarsExtract(ProcessorExtractOptions options)
		{
			// Needs both a stock directory token and a toolbars directory token; if either is
			// missing, nothing is written, not even an empty setting element.
			if(((object[])options.theValues)[0] == null || ((object[])options.theValues)[1] == null)
				return;

			string stockDirectory = (((object[])options.theValues)[0] as DirectoryToken).Directory;
			string toolbarsDirectory = (((object[])options.theValues)[1] as DirectoryToken).Directory;

			ToolbarNeutralizerBase toolbarNeutralizer = null;
			// Only shortversion "2.0" selects ToolbarNeutralizer20; any other value uses
			// ToolbarNeutralizer10.
			if(options.variables["shortversion"] == "2.0")
			{
				toolbarNeutralizer = new ToolbarNeutralizer20();
			}
			else
			{	// This will also handle "3.0" versions too
				toolbarNeutralizer = new ToolbarNeutralizer10();
			}

			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement mine = doc.CreateElement(options.setting.Name);
			// The setting element is appended before Extract fills it, so it is in the output even
			// if Extract adds no children.
			options.outputParent.AppendChild(mine);
			toolbarNeutralizer.Extract(toolbarsDirectory, stockDirectory, mine);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] ToolbarsInsert(ProcessorInsertOptions options)
		{
			// The DTD folder lies under the shared installation and the target under the user's
			// soffice.cfg; for shortversion "2.0" the target is narrowed to the writer module's
			// toolbar folder.
			string utf8DtdDirectory = PathEx.Combine(options.variables[BaseInstallation], @"dtd/officedocument/1_0".Replace('/', PathEx.DirectorySeparatorChar));
			string userConfigDir = PathEx.Combine(options.variables[UserInstallation], @"config/soffice.cfg".Replace('/', PathEx.DirectorySeparatorChar));
			if(options.variables["shortversion"] == "2.0")
			{
				userConfigDir = PathEx.Combine(userConfigDir, @"modules/swriter/toolbar".Replace('/', PathEx.DirectorySeparatorChar));
			}

			ToolbarNeutralizerBase toolbarNeutralizer = null;
			if(options.variables["shortversion"] == "2.0")
			{
				toolbarNeutralizer = new ToolbarNeutralizer20();
			}
			else
			{	// This will also handle "3.0" versions too
				toolbarNeutralizer = new ToolbarNeutralizer10();
			}

			// Update the toolbars with a valid DTD path
			// -- they don't like relative paths at all
			toolbarNeutralizer.Insert(userConfigDir, utf8DtdDirectory, options.theValues);

			// Returns null, so this method produces no registry value of its own.
			return null;
		}

		/// <reference path="TransformMethodOptions.cs" />
		public object IntColorExtract(TransformOptions options)
		{
			// Maps the two special values to their tokens; any other value is treated as an
			// unsigned RGB integer and turned into the XML color form by ColorConversion.
			string colorString = SettingsConverter.ConvertToString(options.theValue);
			if(colorString == ByAuthorValue)
				return ByAuthor;
			else if(colorString == AutomaticValue)
				return Automatic;

			// A value whose type Convert cannot turn into a UInt32 throws InvalidCastException,
			// which falls through to Automatic.
			try
			{
				// (Unassigned is black)
				uint uintColor = System.Convert.ToUInt32(options.theValue);
				return SettingsConverter.ConvertToString(ColorConversion.RGBIntToColor(uintColor));
			}
			catch(InvalidCastException)
			{
			}

			return Automatic;
		}

		/// <reference path="TransformMethodOptions.cs" />
		public object IntColorInsert(TransformOptions options)
		{
			// Reverses IntColorExtract. Automatic becomes the integer 0 for the RevisedLinesColor
			// setting and the Automatic string value for every other setting.
			string xmlColor = SettingsConverter.ConvertToString(options.theValue);
			if(xmlColor == ByAuthor)
				return ByAuthorValue;
			else if(xmlColor == Automatic)
			{
				if(options.setting.Name == "RevisedLinesColor")
					return 0;
				else
					return AutomaticValue;
			}

			// Packs the color as 0xRRGGBB: red 0x12, green 0x34 and blue 0x56 give 0x123456, which
			// is 1193046.
			Color color = ColorConversion.XMLToColor(xmlColor);
			return color.B + (color.G << 8) + (color.R << 16);
		}

		/// <summary>
		/// Copies one archive entry, found by its path inside the zip, to a disk file, overwriting
		/// that file if it exists.
		/// </summary>
		protected void ExtractFromZipFile(string pathToZip, string pathToExtract, string pathToExtractTo)
		{
			ZipArchive myArchive = new ZipArchive(new DiskFile(pathToZip));

			AbstractFile fileToExtract = myArchive.GetFile(pathToExtract);

			fileToExtract.CopyTo(new DiskFile(pathToExtractTo), true);
		}

		/// <summary>
		/// Writes a disk file over the named archive entry; the overwrite flag lets an existing
		/// entry be replaced.
		/// </summary>
		protected void UpdateZipFile(string pathToZip, string pathToUpdate, string pathToUpdateFrom)
		{
			ZipArchive myArchive = new ZipArchive(new DiskFile(pathToZip));

			AbstractFile fileFrom = new DiskFile(pathToUpdateFrom);
			fileFrom.CopyTo(myArchive.GetFile(pathToUpdate), true);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void AutoCorrectEntriesExtract(ProcessorExtractOptions options)
		{
			// The first element of theValues is the token for the autocorrect archive; without it
			// nothing is written.
			if(((object[])options.theValues)[0] == null)
				return;

			FileToken autoCorrectList = ((object[])options.theValues)[0] as FileToken;

			// Extract DocumentList.xml from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(autoCorrectList.FilePath, c_autocorrectList, pathToNew);

			// Open extracted DocumentList.xml
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement mine = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(mine);
			XmlDocument newXml = new XmlDocument();
			newXml.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(newXml.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			// Only a root block-list element in the block-list namespace is read. Each child
			// element becomes an AutoCorrectEntry whose Name attribute is the abbreviation and
			// whose text is the replacement.
			XmlNode blockList = newXml.SelectSingleNode("block-list:block-list", ns);

			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					XmlElement entryNode = doc.CreateElement("AutoCorrectEntry");
					// Attributes are looked up by their prefixed name, so they are found only when
					// the file uses the block-list prefix.
					entryNode.SetAttribute("Name", childNode.GetAttribute("block-list:abbreviated-name"));
					entryNode.InnerText = childNode.GetAttribute("block-list:name");
					mine.AppendChild(entryNode);
				}
			}

			// Delete DocumentList.xml
			FileEx.Delete(pathToNew);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] AutoCorrectEntriesInsert(ProcessorInsertOptions options)
		{
			// Merges the stored entries into the user's autocorrect archive. Locations[0] is the
			// archive to update; when it is missing, it is first created as a copy of
			// Locations[1].
			PackageSetting setting = options.setting as PackageSetting;

			string pathToBase = setting.Locations[0].File;
			if(!FileEx.Exists(pathToBase))
			{
				string clonePath = setting.Locations[1].File;
				Directory.CreateDirectory(PathEx.GetDirectoryName(pathToBase));
				FileEx.Copy(clonePath, pathToBase, true);
			}

			// Extract the DocumentList.xml from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(pathToBase, c_autocorrectList, pathToNew);

			// Load the extracted DocumentList.xml
			Hashtable autoCorrectEntries = new Hashtable();

			// Stored entries go into the table first, keyed by abbreviation.
			XmlElement myValue = options.theValues;
			foreach(XmlElement node in myValue.SelectNodes("AutoCorrectEntry"))
			{
				autoCorrectEntries.Add(node.GetAttribute("Name"), node.InnerText);
			}

			XmlDocument oldDoc = new XmlDocument();
			oldDoc.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(oldDoc.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			XmlNode blockList = oldDoc.SelectSingleNode("block-list:block-list", ns);
			// Archive entries whose abbreviation is already in the table are dropped by the
			// ArgumentException catch, so a stored entry wins: stored teh→the plus archived
			// teh→tea gives teh→the.
			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					// We might get a 'key already exists'
					// exception if user backed up
					try
					{
						autoCorrectEntries.Add(childNode.GetAttribute("block-list:abbreviated-name"), childNode.GetAttribute("block-list:name"));
					}
					catch(ArgumentException)
					{
					}
				}
			}

			// Write out the DocumentList with our new entries
			XmlDocument newDoc = new XmlDocument(oldDoc.NameTable);
			// The list is rebuilt from the table, so entry order follows Hashtable enumeration
			// rather than the archive's original order.
			XmlElement newBlockList = newDoc.CreateElement("block-list:block-list", "http://openoffice.org/2001/block-list");
			newDoc.AppendChild(newBlockList);
			foreach(DictionaryEntry entry in autoCorrectEntries)
			{
				XmlElement block = newDoc.CreateElement("block-list:block", "http://openoffice.org/2001/block-list");
				newBlockList.AppendChild(block);
				// Attributes are set by namespace URI so they come out in the block-list
				// namespace.
				block.SetAttribute("abbreviated-name", "http://openoffice.org/2001/block-list", SettingsConverter.ConvertToString(entry.Key));
				block.SetAttribute("name", "http://openoffice.org/2001/block-list", SettingsConverter.ConvertToString(entry.Value));
			}
			// UTF8Encoding(false, false) writes no byte order mark; the output overwrites the temp
			// extract, which is then copied back into the archive.
			StreamWriter saveNew = new StreamWriterEx(pathToNew, false, new System.Text.UTF8Encoding(false, false));
			newDoc.Save(saveNew);
			saveNew.Close();

			// Update the archive with the new DocumentList.xml
			UpdateZipFile(pathToBase, c_autocorrectList, pathToNew);

			// Clean-up and return
			FileEx.Delete(pathToNew);

			return null;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void FirstLetterExceptionsExtract(ProcessorExtractOptions options)
		{
			// Reads the sentence exception list the same way AutoCorrectEntriesExtract reads its
			// list, keeping only each abbreviated-name as a FirstLetterException.
			if(((object[])options.theValues)[0] == null)
				return;

			FileToken autoCorrectList = ((object[])options.theValues)[0] as FileToken;

			// Extract the exception list from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(autoCorrectList.FilePath, c_firstLetterExceptionList, pathToNew);

			// Open extracted exception list
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement mine = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(mine);
			XmlDocument newXml = new XmlDocument();
			newXml.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(newXml.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			XmlNode blockList = newXml.SelectSingleNode("block-list:block-list", ns);

			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					XmlElement entryNode = doc.CreateElement("FirstLetterException");
					entryNode.InnerText = childNode.GetAttribute("block-list:abbreviated-name");
					mine.AppendChild(entryNode);
				}
			}

			// Delete extracted exception list
			FileEx.Delete(pathToNew);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] FirstLetterExceptionsInsert(ProcessorInsertOptions options)
		{
			// Performs the same merge as AutoCorrectEntriesInsert, but each word is both key and
			// value, and only abbreviated-name is written back.
			PackageSetting setting = options.setting as PackageSetting;

			string pathToBase = setting.Locations[0].File;
			if(!FileEx.Exists(pathToBase))
			{
				string clonePath = setting.Locations[1].File;
				Directory.CreateDirectory(PathEx.GetDirectoryName(pathToBase));
				FileEx.Copy(clonePath, pathToBase, true);
			}

			// Extract the exception list from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(pathToBase, c_firstLetterExceptionList, pathToNew);

			// Load the extracted exception list
			Hashtable autoCorrectEntries = new Hashtable();

			XmlElement myValue = options.theValues;
			foreach(XmlElement node in myValue.SelectNodes("FirstLetterException"))
			{
				// Stored words are added first, so a word also found in the archive is caught as a
				// duplicate below and kept once.
				autoCorrectEntries.Add(node.InnerText, node.InnerText);
			}

			XmlDocument oldDoc = new XmlDocument();
			oldDoc.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(oldDoc.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			XmlNode blockList = oldDoc.SelectSingleNode("block-list:block-list", ns);
			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					// We might get a 'key already exists'
					// exception if user backed up
					try
					{
						autoCorrectEntries.Add(childNode.GetAttribute("block-list:abbreviated-name"), childNode.GetAttribute("block-list:abbreviated-name"));
					}
					catch(ArgumentException)
					{
					}
				}
			}

			// Write out the exception list with our new entries
			XmlDocument newDoc = new XmlDocument(oldDoc.NameTable);
			XmlElement newBlockList = newDoc.CreateElement("block-list:block-list", "http://openoffice.org/2001/block-list");
			newDoc.AppendChild(newBlockList);
			foreach(DictionaryEntry entry in autoCorrectEntries)
			{
				XmlElement block = newDoc.CreateElement("block-list:block", "http://openoffice.org/2001/block-list");
				newBlockList.AppendChild(block);
				block.SetAttribute("abbreviated-name", "http://openoffice.org/2001/block-list", SettingsConverter.ConvertToString(entry.Key));
			}
			StreamWriter saveNew = new StreamWriterEx(pathToNew, false, new System.Text.UTF8Encoding(false, false));
			newDoc.Save(saveNew);
			saveNew.Close();

			// Update the archive with the new exception list
			UpdateZipFile(pathToBase, c_firstLetterExceptionList, pathToNew);

			// Clean-up and return
			FileEx.Delete(pathToNew);

			return null;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void TwoInitialCapsExceptionsExtract(ProcessorExtractOptions options)
		{
			// Reads the word exception list the same way, keeping each abbreviated-name as a
			// TwoInitialCapsException.
			if(((object[])options.theValues)[0] == null)
				return;

			FileToken autoCorrectList = ((object[])options.theValues)[0] as FileToken;

			// Extract the exception list from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(autoCorrectList.FilePath, c_twoInitialCapsExceptionList, pathToNew);

			// Open extracted exception list
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement mine = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(mine);
			XmlDocument newXml = new XmlDocument();
			newXml.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(newXml.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			XmlNode blockList = newXml.SelectSingleNode("block-list:block-list", ns);

			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					XmlElement entryNode = doc.CreateElement("TwoInitialCapsException");
					entryNode.InnerText = childNode.GetAttribute("block-list:abbreviated-name");
					mine.AppendChild(entryNode);
				}
			}

			// Delete extracted exception list
			FileEx.Delete(pathToNew);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] TwoInitialCapsExceptionsInsert(ProcessorInsertOptions options)
		{
			// Performs the same merge as FirstLetterExceptionsInsert, on the word exception list.
			PackageSetting setting = options.setting as PackageSetting;

			string pathToBase = setting.Locations[0].File;
			if(!FileEx.Exists(pathToBase))
			{
				string clonePath = setting.Locations[1].File;
				Directory.CreateDirectory(PathEx.GetDirectoryName(pathToBase));
				FileEx.Copy(clonePath, pathToBase, true);
			}

			// Extract the exception list from the archive
			string pathToNew = PathEx.GetTempFileName();
			ExtractFromZipFile(pathToBase, c_twoInitialCapsExceptionList, pathToNew);

			// Load the extracted exception list
			Hashtable autoCorrectEntries = new Hashtable();

			XmlElement myValue = options.theValues;
			foreach(XmlElement node in myValue.SelectNodes("TwoInitialCapsException"))
			{
				// The indexer is used here, so a word repeated in the stored list is kept once
				// instead of raising an exception.
				autoCorrectEntries[node.InnerText] = node.InnerText;
			}

			XmlDocument oldDoc = new XmlDocument();
			oldDoc.Load(pathToNew);
			XmlNamespaceManager ns = new XmlNamespaceManager(oldDoc.NameTable);
			ns.AddNamespace("block-list", "http://openoffice.org/2001/block-list");
			XmlNode blockList = oldDoc.SelectSingleNode("block-list:block-list", ns);
			if(blockList != null && blockList is XmlElement)
			{
				foreach(XmlElement childNode in ((XmlElement)blockList).ChildNodes)
				{
					// We might get a 'key already exists'
					// exception if user backed up
					try
					{
						autoCorrectEntries.Add(childNode.GetAttribute("block-list:abbreviated-name"), childNode.GetAttribute("block-list:abbreviated-name"));
					}
					catch(ArgumentException)
					{
					}
				}
			}

			// Write out the exception list with our new entries
			XmlDocument newDoc = new XmlDocument(oldDoc.NameTable);
			XmlElement newBlockList = newDoc.CreateElement("block-list:block-list", "http://openoffice.org/2001/block-list");
			newDoc.AppendChild(newBlockList);
			foreach(DictionaryEntry entry in autoCorrectEntries)
			{
				XmlElement block = newDoc.CreateElement("block-list:block", "http://openoffice.org/2001/block-list");
				newBlockList.AppendChild(block);
				block.SetAttribute("abbreviated-name", "http://openoffice.org/2001/block-list", SettingsConverter.ConvertToString(entry.Key));
			}
			StreamWriter saveNew = new StreamWriterEx(pathToNew, false, new System.Text.UTF8Encoding(false, false));
			newDoc.Save(saveNew);
			saveNew.Close();

			// Update the archive with the new exception list
			UpdateZipFile(pathToBase, c_twoInitialCapsExceptionList, pathToNew);

			// Clean-up and return
			FileEx.Delete(pathToNew);

			return null;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void CustomDictionariesExtract(ProcessorExtractOptions options)
		{
			// The first element of theValues is the registry node for the active dictionaries; its
			// value child holds their names joined by a separator.
			XmlElement node = ((object[])options.theValues)[0] as XmlElement;
			if(node == null)
				return;

			XmlElement valueNode = node.SelectSingleNode("value") as XmlElement;
			if(valueNode == null)
				return;

			// The separator defaults to a space and can be overridden by the registry separator
			// attribute; only its first character is used. Example: "a.dic:b.dic" with separator
			// ":" gives a.dic and b.dic.
			string separator = " ";
			if(valueNode.HasAttribute("separator", "http://openoffice.org/2001/registry"))
				separator = valueNode.GetAttribute("separator", "http://openoffice.org/2001/registry");

			// Create node to hold dictionaries
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement allDics = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(allDics);
			
			// Each name is looked up on disk; a name that is not found adds nothing.
			string[] splitValue = valueNode.InnerText.Split(separator[0]);
			foreach(string dicName in splitValue)
			{
				ExtractDictionary(dicName, allDics, options.variables);
			}
		}
		
		/// <summary>
		/// Reads one dictionary file into a Dictionary element with Name, an empty Path, an
		/// optional Language and one Word child per entry. The layout is a 16-bit length and that
		/// many characters for a header string, a 16-bit language id and one byte, followed by
		/// repeated 16-bit-length words until end of file.
		/// </summary>
		private void ExtractDictionary(string dictionary, XmlElement dictionariesElement, SymbolTable variables)
		{
			// This "dictionary" name allows us to apply
			// auto-reject and auto-pardon words for any spelling language
			if(dictionary == "IgnoreAllList")
				return;

			// An empty result from FindDictionary means the file was not found, and no element is
			// added.
			string dicFile = FindDictionary(dictionary, variables);
			if(dicFile != string.Empty)
			{
				XmlElement dicNode = dictionariesElement.OwnerDocument.CreateElement("Dictionary");
				dicNode.SetAttribute("Name", dictionary);
				dicNode.SetAttribute("Path", string.Empty);

				BinaryReader dicReader = new BinaryReader(new FileStreamEx(dicFile, FileMode.Open, FileAccess.Read));
				// OO.org uses PASCAL-style string length preamble
				short wordLength = dicReader.ReadInt16();
				string magic = new string(dicReader.ReadChars(wordLength));
				// Only the two header strings checked here lead to reading the language and words;
				// any other header still adds the element, with no words.
				if(magic == "WBSWG2" || magic == "WBSWG6")
				{
					// Record language if specified
					short dicLanguageId = dicReader.ReadInt16();
					// 255 is the id InsertDictionary writes when there is no Language attribute,
					// so it is left off here and the round trip stays unchanged.
					if(dicLanguageId != 255)
						dicNode.SetAttribute("Language", SettingsConverter.ConvertToString(dicLanguageId));
					// ...then reserved character (always 0)
					dicReader.ReadByte();

					// From here it's a list of words until we run out of file...
					while(dicReader.BaseStream.Position != dicReader.BaseStream.Length)
					{
						XmlElement wordNode = dictionariesElement.OwnerDocument.CreateElement("Word");
						// OO.org uses PASCAL-style string length preamble
						short dicWordLength = dicReader.ReadInt16();
						wordNode.InnerText = new string(dicReader.ReadChars(dicWordLength));
						dicNode.AppendChild(wordNode);
					}
				}

				dicReader.Close();
				dictionariesElement.AppendChild(dicNode);
			}
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] CustomDictionariesInsert(ProcessorInsertOptions options)
		{
			// Writes each stored dictionary file and returns the registry property that lists the
			// active dictionaries.
			XmlElement allDics = options.theValues;
			XmlNodeList myDics = allDics.SelectNodes("Dictionary");
			// Three extra slots hold the fixed names appended after the stored ones; stored a.dic
			// and b.dic give "a.dic:b.dic:sun.dic:soffice.dic:IgnoreAllList" as the value text.
			string[] dicNames = new string[myDics.Count + 3];
			int dicIdx = 0;
			foreach(XmlElement dicNode in myDics)
			{
				dicNames[dicIdx++] = InsertDictionary(dicNode, options.variables);
			}
			dicNames[dicIdx++] = "sun.dic";
			dicNames[dicIdx++] = "soffice.dic";
			// IgnoreAllList is skipped on extract by ExtractDictionary and added back here on
			// every call.
			dicNames[dicIdx] = "IgnoreAllList";

			if(dicNames.Length > 0)
			{
				// Return format "<dictionary>:<dictionary>"
				string userRegistryValue = string.Format(@"<prop oor:name=""ActiveDictionaries"" oor:type=""oor:string-list""><value oor:separator="":"">{0}</value></prop>", string.Join(":", dicNames));
				return new object [] { userRegistryValue };
			}
			else
				return null;
		}
		
		/// <summary>
		/// Writes one Dictionary element to disk in the layout ExtractDictionary reads and returns
		/// the bare file name for the registry list. An existing file found by FindDictionary is
		/// overwritten in place; otherwise the file goes under the user wordbook folder.
		/// </summary>
		protected string InsertDictionary(XmlElement dictionaryNode, SymbolTable variables)
		{
			// Dictionaries are stored under the wordbook folders by file name alone
			string dictionary = PathEx.GetFileName(dictionaryNode.GetAttribute("Name"));
			string dicFile = FindDictionary(dictionary, variables);
			if(dicFile == string.Empty)
			{
				dicFile = PathEx.Combine(PathEx.Combine(variables[UserInstallation], "wordbook"), dictionary);
				string dicDir = PathEx.GetDirectoryName(dicFile);
				if(!Directory.Exists(dicDir))
					Directory.CreateDirectory(dicDir);
			}
	
			// Exceptions while writing are swallowed, except ThreadAbortException, which is
			// rethrown; the name is returned either way, so it stays in the active list even when
			// the file was not fully written.
			try
			{
			BinaryWriter dicWriter = new BinaryWriter(new FileStreamEx(dicFile, FileMode.Create, FileAccess.Write));
			string magic = "WBSWG6";
			// PASCAL-style string length preamble
			dicWriter.Write((short)magic.Length);
			dicWriter.Write(magic.ToCharArray());
			if(dictionaryNode.HasAttribute("Language"))
			{
				// A Language attribute that does not parse as a 16-bit integer throws here, which
				// stops the write and is caught below.
				short languageId = short.Parse(dictionaryNode.GetAttribute("Language"));
				dicWriter.Write(languageId);
			}
			else
				dicWriter.Write((short)255);
			dicWriter.Write((byte)0);
			// Now write all the words out
			foreach(XmlElement wordElement in dictionaryNode.SelectNodes("Word"))
			{
				// PASCAL-style string length preamble
				dicWriter.Write((short)wordElement.InnerText.Length);
				dicWriter.Write(wordElement.InnerText.ToCharArray());
			}
			dicWriter.Close();
			}
			catch(ThreadAbortException)
			{
				throw;
			}
			catch(Exception)
			{
			}

			return dictionary;
		}
		
		/// <summary>
		/// Searches the user wordbook folder, then its direct subfolders, then the same two places
		/// under the shared installation, and returns the first match or an empty string.
		/// </summary>
		private string FindDictionary(string dictionaryName, SymbolTable variables)
		{
			if(FileEx.Exists(PathEx.Combine(PathEx.Combine(variables[UserInstallation], "wordbook"), dictionaryName)))
			{
				return PathEx.Combine(PathEx.Combine(variables[UserInstallation], "wordbook"), dictionaryName);
			}
			else if(Directory.Exists(PathEx.Combine(variables[UserInstallation], "wordbook")))
			{
				foreach(string subDir in Directory.GetDirectories(PathEx.Combine(variables[UserInstallation], "wordbook")))
				{
					if(FileEx.Exists(PathEx.Combine(subDir, dictionaryName)))
						return PathEx.Combine(subDir, dictionaryName);
				}
			}

			if(FileEx.Exists(PathEx.Combine(PathEx.Combine(variables[BaseInstallation], "wordbook"), dictionaryName)))
			{
				return PathEx.Combine(PathEx.Combine(variables[BaseInstallation], "wordbook"), dictionaryName);
			}
			else if(Directory.Exists(PathEx.Combine(variables[BaseInstallation], "wordbook")))
			{
				foreach(string subDir in Directory.GetDirectories(PathEx.Combine(variables[BaseInstallation], "wordbook")))
				{
					if(FileEx.Exists(PathEx.Combine(subDir, dictionaryName)))
						return PathEx.Combine(subDir, dictionaryName);
				}
			}

			// Didn't find anything...
			return string.Empty;
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void RecentFilesExtract(ProcessorExtractOptions options)
		{
			// The first element of theValues is the pick list registry node.
			XmlElement pickList = ((object[])options.theValues)[0] as XmlElement;
			// A profile with no picklist has no recent files to store.
			if(pickList == null)
				return;

			// Create node to hold recent links
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement myParent = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(myParent);

			// The XPath prefixes are resolved through this manager, so a fresh name table is
			// enough.
			NameTable nameTable = new NameTable();
			XmlNamespaceManager nsManager = new XmlNamespaceManager(nameTable);
			nsManager.AddNamespace("oor", "http://openoffice.org/2001/registry");
			nsManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

			// The URL value of each node in the pick list becomes a RecentFile element holding the
			// resolved local path.
			foreach(XmlElement recentLink in pickList.SelectNodes("node/prop[@oor:name=\"URL\"]/value", nsManager))
			{
				XmlElement childNode = doc.CreateElement("RecentFile");
				string recentLocalPath = ConvertOpenOfficePathToLocalPath(recentLink.InnerText, options.variables);
				childNode.InnerText = recentLocalPath;
				myParent.AppendChild(childNode);
			}
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] RecentFilesInsert(ProcessorInsertOptions options)
		{
			// Builds the PickList registry fragment as text: one replace node per RecentFile,
			// named p0, p1 and so on in document order, so two files give nodes p0 and p1.
			XmlElement recentFiles = options.theValues;
			int recentIndex = 0;
			StringBuilder recentDocuments = new StringBuilder("<node oor:name=\"PickList\">");
			foreach(XmlElement recentFile in recentFiles.SelectNodes("RecentFile"))
			{
				recentDocuments.Append(string.Format(CultureInfo.InvariantCulture, "<node oor:name=\"p{0}\" oor:op=\"replace\">", recentIndex++));
				recentDocuments.Append("<prop oor:name=\"URL\" oor:type=\"oor:string\"><value>");
				string recentFileText = recentFile.InnerText;
				// When the path dictionary rewrites the path, backslashes become the platform
				// separator; a path it leaves unchanged keeps its separators.
				if(options.pathDictionary.TranslateFile(ref recentFileText))
				{
					recentFileText = recentFileText.Replace('\\', PathEx.DirectorySeparatorChar);
				}
				// The path is escaped, as it is written into XML text.
				recentDocuments.Append(System.Security.SecurityElement.Escape(recentFileText));
				recentDocuments.Append("</value></prop></node>");
			}
			recentDocuments.Append("</node>");

			return new object [] { SettingsConverter.ConvertToString(recentDocuments) };
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public void CustomListsExtract(ProcessorExtractOptions options)
		{
			// The value is one string with lists separated by newlines and entries by commas; an
			// empty or null value writes nothing.
			string customLists = SettingsConverter.ConvertToString(((object[])options.theValues)[0]);
			if(customLists == null || customLists.Length == 0)
				return;

			string[] entireList = customLists.Split('\n');

			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement valueNode = doc.CreateElement(options.setting.Name);
			// The element is tagged with the KeyTree type name, and each list becomes an _item
			// holding Entries/Entries_item/Entry elements; "a,b\nc" gives two items, the first
			// with entries a and b.
			valueNode.SetAttribute("Type", typeof(KeyTree).Name);
			foreach(string list in entireList)
			{
				XmlElement myValue = doc.CreateElement(options.setting.Name + "_item");
				valueNode.AppendChild(myValue);

				XmlElement myEntries = doc.CreateElement("Entries");
				myValue.AppendChild(myEntries);
				string[] entries = list.Split(',');
				foreach(string entry in entries)
				{
					XmlElement item = doc.CreateElement("Entries_item");
					myEntries.AppendChild(item);

					XmlElement value = doc.CreateElement("Entry");
					item.AppendChild(value);
					value.InnerText = entry;
				}
			}
			options.outputParent.AppendChild(valueNode);
		}

		/// <reference path="ProcessorMethodOptions.cs" />
		public object[] CustomListsInsert(ProcessorInsertOptions options)
		{
			// Joins the stored lists back together with newlines and commas, reversing
			// CustomListsExtract, and then adds month and weekday name lists that are not already
			// present.
			StringBuilder lists = new StringBuilder();
			XmlNodeList myTree = options.theValues.SelectNodes(options.setting.Name + "_item");
			bool firstList = true;
			foreach(XmlNode myValue in myTree)
			{
				if(firstList)
					firstList = false;
				else
					lists.Append('\n');

				XmlNodeList myEntries = myValue.SelectNodes("Entries/Entries_item");
				bool firstEntry = true;
				foreach(XmlNode entries in myEntries)
				{
					if(firstEntry)
						firstEntry = false;
					else
						lists.Append(',');
				
					lists.Append(entries.InnerText);
				}
			}

			// listValue holds only the stored lists; the presence checks below test against it,
			// not against lists as it grows.
			string listValue = lists.ToString();

			StringBuilder monthsList = new StringBuilder();
			StringBuilder monthsShortList = new StringBuilder();
			// Only the month varies; the names come from the current culture through the MMMM and
			// MMM formats, so the added lists follow the machine's language.
			for(int month = 1; month <= 12; month += 1)
			{
				DateTime dt = new DateTime(2000, month, 1);
				if(month > 1)
				{
					monthsList.Append(',');
					monthsShortList.Append(',');
				}
				monthsList.Append(dt.ToString("MMMM"));
				monthsShortList.Append(dt.ToString("MMM"));
			}
			string monthsLongValue = monthsList.ToString();
			// The long month list is added unless listValue already contains the whole
			// comma-joined list as a substring; a newline separates it from stored lists when
			// there are any.
			if(listValue.IndexOf(monthsLongValue) == -1)
			{
				if(listValue != string.Empty)
					lists.Append('\n');
				lists.Append(monthsLongValue);
			}
			string monthsShortValue = monthsShortList.ToString();
			// The short list always gets a leading newline, because lists already holds either
			// stored lists or the long month list at this point.
			if(listValue.IndexOf(monthsShortValue) == -1)
			{
				lists.Append('\n');
				lists.Append(monthsShortValue);
			}

			StringBuilder daysList = new StringBuilder();
			StringBuilder daysShortList = new StringBuilder();
			// 1 October 2006 is a Sunday, so the week starts there
			for(int day = 1; day <= 7; day += 1)
			{
				DateTime dt = new DateTime(2006, 10, day);
				if(day > 1)
				{
					daysList.Append(',');
					daysShortList.Append(',');
				}
				daysList.Append(dt.ToString("dddd"));
				daysShortList.Append(dt.ToString("ddd"));
			}
			// Day lists follow the same presence rule against listValue as the month lists.
			string daysLongValue = daysList.ToString();
			if(listValue.IndexOf(daysLongValue) == -1)
			{
				if(lists.Length > 0)
					lists.Append('\n');
				lists.Append(daysLongValue);
			}
			string daysShortValue = daysShortList.ToString();
			if(listValue.IndexOf(daysShortValue) == -1)
			{
				lists.Append('\n');
				lists.Append(daysShortValue);
			}

			// Example: stored "a,b" under an English culture returns "a,b" followed by the long
			// and short month lists and the long and short day lists, each on its own line.
			return new object [] { lists.ToString() };
		}

		#endregion
		#region private static fields

		/// <summary>
		/// Folder segments that BuildRegistryPath appends, in this order, below an installation
		/// folder.
		/// </summary>
		private static string[] RegistryPath = { "registry", "data", "org", "openoffice" };

		#endregion
	}
}
