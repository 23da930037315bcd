/*
 * Builds a template's package tree from the neutralizers available on this system: compiled
 * extractor and inserter plugins first, then settings packages. Settings packages come from .xml
 * resources in a DLL and from .xml files in a folder, both beside this assembly. Each one is
 * rewritten into a per-instance temporary folder as a full copy and a reduced copy ending in F.
 * Each copy is then wrapped in the Extractor type from SettingsPackageNeutralizer.dll. Every
 * candidate goes through AddNeutralizerInformation. When detection is on, that method filters by
 * platform and by the neutralizer's own Find before adding it to the template.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using Progression;
using SettingsPackageLib;
using Tortaza;
using Paths;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// Loads all the extractors/inserters found on the system.
	/// </summary>
	public class NeutralizerDetector
	{
		/// <summary>
		/// Both are resolved beside this assembly's own file, not the current directory.
		/// </summary>
		private const string SettingsPackageDirectoryName = @"SettingsPackages";
		private const string SettingsPackageDllName = @"SettingsPackages.dll";

		/// <summary>
		/// Matched with StartsWith against trimmed lines, so attributes after the tag name still
		/// match; Component has no end tag because meeting it ends the copy.
		/// </summary>
		private const string c_package = @"<Package";
		private const string c_endPackage = @"</Package>";
		private const string c_find = @"<Find";
		private const string c_endFind = @"</Find>";
		private const string c_order = @"<Order";
		private const string c_endOrder = @"</Order>";
		private const string c_process = @"<Process";
		private const string c_endProcess = @"</Process>";
		private const string c_component = @"<Component";
		private const string c_neutrality = @"<Neutrality";
		private const string c_endNeutrality = @"</Neutrality>";
		private const string c_description = @"<Description";
		private const string c_endDescription = @"</Description>";
		private const string c_features = @"<Features";
		private const string c_endFeatures = @"</Features>";

		/// <summary>
		/// The same folder is written by both package loaders and then scanned by
		/// FindSettingsFromFolder.
		/// </summary>
		private string m_settingsPackageTempDirectory = null;
		protected Resources m_resources = null;

		public NeutralizerDetector()
		{
			m_settingsPackageTempDirectory = PathEx.GetTempFolderName();
			m_resources = new Resources(@"ProgressionDesktopLib.MyResources", GetType().Assembly);
		}

		public Template Detect(Template detectedTemplate)
		{
			return Detect(detectedTemplate, true);
		}

		public Template Detect(Template detectedTemplate, bool runDetection)
		{
			// Load info about compiled static extrators and inserters

			LoadExtractorsAndInserters(detectedTemplate, runDetection);
			// Load info about settings packages

			LoadSettingsPackages(detectedTemplate, runDetection);

			return detectedTemplate;
		}

		#region Extractor/Inserter Detection
		/// <summary>
		/// Each plugin is stored with only the class name for its own role filled in, so
		/// NeutralizerInformation later loads just that role. An exception here ends this pass and
		/// skips the remaining plugins, but settings packages still load afterwards.
		/// </summary>
		protected void LoadExtractorsAndInserters(Template detectedTemplate, bool runDetection)
		{
			try
			{
				// Get the compiled extractors/inserters
				PluginManager pluginManager = PluginManager.Instance;
				object [] extractors = pluginManager.GetPlugins(@"Progression.IExtractor");
				foreach (IExtractor extractor in extractors)
				{
					AddNeutralizerInformation(detectedTemplate, extractor, extractor.GetType().FullName, String.Empty, String.Empty, runDetection);
				}

				object [] inserters = pluginManager.GetPlugins(@"Progression.IInserter");
				foreach (IInserter inserter in inserters)
				{
					AddNeutralizerInformation(detectedTemplate, inserter, String.Empty, inserter.GetType().FullName, String.Empty, runDetection);
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{
				e = ExceptionHelper.GetInnermostException(e);
			}
		}

		/// <summary>
		/// With runDetection false every neutralizer is added unchecked. With it true, a
		/// neutralizer is added only if it lists the current platform and, when it implements
		/// IFind, its Find returns true. The paths it found then travel into
		/// NeutralizerInformation.
		/// </summary>
		private void AddNeutralizerInformation(Template detectedTemplate, INeutralizer neutralizer, string extractorClassName, string inserterClassName, string packageFilePath, bool runDetection)
		{
			bool runPackage = true;
			StringDictionary foundPaths = null;

			// If I should try to detect this neutralizer on this system, 
			// then see if I can't detect it on this system.
			if (runDetection)
			{
				// The checks run in the order Windows, then Mac, so any other system is treated as
				// Linux.
				if (WindowsVersion.IsWindows())
				{
					// If this extractor works on Windows, then let it run
					runPackage = (Array.IndexOf(neutralizer.SupportedPlatforms, WindowsVersion.Platform.Windows) > -1);
				}
				else if (WindowsVersion.IsMac())
				{
					// If this extractor works on Mac, then let it run
					runPackage = (Array.IndexOf(neutralizer.SupportedPlatforms, WindowsVersion.Platform.Mac) > -1);
				}
				else
				{
					// If this extractor works on Linux, then let it run
					runPackage = (Array.IndexOf(neutralizer.SupportedPlatforms, WindowsVersion.Platform.Linux) > -1);
				}
			}

			IFind neutralizerToSelect = neutralizer as IFind;
			if (runPackage)
			{
				// Only IFind neutralizers are probed; the others keep the platform result.
				// Resetting to false means a throw from Find leaves the neutralizer out.
				if (runDetection && neutralizerToSelect != null)
				{
					runPackage = false;

					Type neutType = neutralizer.GetType();
					// Just to see if the extractor is a SettingsPackageExtractorLib and
					// needs system paths injected
					System.Reflection.MemberInfo[] members = neutType.GetMember(@"SetSystemPathDictionary", System.Reflection.MemberTypes.Method, BindingFlags.Public | BindingFlags.Instance);
					if (members != null && members.Length > 0)
					{
						neutType.InvokeMember(@"SetSystemPathDictionary", BindingFlags.InvokeMethod, null, neutralizer, new object[] {new SystemPathDictionary()});
					}

					// Run the detection

					try
					{
						runPackage = neutralizerToSelect.Find();
						string error = neutralizerToSelect.Error;

						if (runPackage)
						{
							foundPaths = neutralizerToSelect.FoundPaths;
							// StringDictionary returns null for a missing key, so the progress
							// step fires only when Find reported an executable path.
							if (foundPaths[@"executable"] != null)
							{
								Progress.Instance.Step(@"APP_DETECTED");
							}
						}
					}
					catch (System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch (Exception)
					{
					}
				}
			}

			if (!runDetection || runPackage)
			{
				// Add the neutralizer to the tree in the notebook
				TemplatePackageBlock type = detectedTemplate.Packages.GetOrAddPackage(neutralizer.Type);
				TemplatePackageBlock category = type.GetOrAddPackage(neutralizer.Category);
				TemplatePackageBlock name = category.GetOrAddPackage(neutralizer.Name);
				name.Migrate = true;
				name.Icon = neutralizer.Icon;
				name.Description = neutralizer.Description;
				name.DisplayCategory = neutralizer.DisplayCategory;

				// Add the info about the extractor/inserter
				name.NeutralizerInformation.AssemblyPath = neutralizer.GetType().Assembly.CodeBase;
				Uri assemblyUrl = new Uri(name.NeutralizerInformation.AssemblyPath);
				name.NeutralizerInformation.AssemblyPath = assemblyUrl.LocalPath;
				name.NeutralizerInformation.ExtractorClassName = extractorClassName;
				name.NeutralizerInformation.InserterClassName = inserterClassName;
				name.NeutralizerInformation.PackagePath = packageFilePath;
				name.NeutralizerInformation.NeutralizerPaths = new SerializableStringDictionary(foundPaths);
				name.NeutralizerInformation.StoreNeutral = neutralizer.StoreNeutral;
				name.NeutralizerInformation.ApplyNeutral = neutralizer.ApplyNeutral;
				name.NeutralizerInformation.SupportedPlatforms = neutralizer.SupportedPlatforms;
				name.Features = new FeatureList(neutralizer.Features);
			}
		}
		#endregion Extractor/Inserter Detection

		#region Settings Package Detection
		/// <summary>
		/// Resources are copied before folder files, and both use FileMode.Create on the same
		/// folder. So a folder file named like a resource replaces the resource's copy before the
		/// single scan.
		/// </summary>
		protected void LoadSettingsPackages(Template detectedTemplate, bool runDetection)
		{
			LoadPackagesFromDll();
			LoadPackagesFromDirectory();

			FindSettingsFromFolder(detectedTemplate, m_settingsPackageTempDirectory, runDetection);
		}

		private void LoadPackagesFromDll()
		{
			string settingsPackageDllFile = SettingsPackageDll;
			if (FileEx.Exists(settingsPackageDllFile))
			{
				Assembly settingsPackageAssembly = Assembly.LoadFrom(settingsPackageDllFile);

				string [] resourceNames = settingsPackageAssembly.GetManifestResourceNames();
				foreach (string resourceName in resourceNames)
				{
					if (resourceName.EndsWith(@".xml"))
					{
						// Keeps the last two dot-separated segments. For A.B.Foo.xml,
						// LastIndexOf('.') finds the dot before xml, and one back lands on the
						// last o of Foo. The dot before Foo is then found, so Substring yields
						// Foo.xml.
						int indexOfPackageEnd = resourceName.LastIndexOf('.') - 1;
						int indexOfPackageBegin = resourceName.LastIndexOf('.', indexOfPackageEnd) + 1;
						string fileName = resourceName.Substring(indexOfPackageBegin);
				
						using (StreamReaderEx settingsPackage = new StreamReaderEx(settingsPackageAssembly.GetManifestResourceStream(resourceName)))
						{
							CopySettingsPackage(settingsPackage, m_settingsPackageTempDirectory, fileName);
						}
					}
				}
			}
		}

		/// <summary>
		/// A missing folder leaves the empty array, so nothing is copied; a file that throws
		/// IOException is skipped and the rest continue.
		/// </summary>
		private void LoadPackagesFromDirectory()
		{
			string settingsPackageDirFile = SettingsPackageDirectory;
			string [] settingsPackages = new string[0];
			if (Directory.Exists(settingsPackageDirFile))
			{
				settingsPackages = Directory.GetFiles(settingsPackageDirFile, @"*.xml");
			}

			foreach (string settingsPackageFile in settingsPackages)
			{
				string settingsPackageFileName = PathEx.GetFileName(settingsPackageFile);
				try
				{
					using (StreamReaderEx settingsPackage = new StreamReaderEx(settingsPackageFile))
					{
						CopySettingsPackage(settingsPackage, m_settingsPackageTempDirectory, settingsPackageFileName);
					}
				}
				catch (IOException)
				{}
			}
		}

		/// <summary>
		/// The named file gets each non-blank line up to and including a Component or closing
		/// Package line, then the rest of the source verbatim. The F file gets only the lines
		/// DetermineWhereToWrite selects, followed by a closing Package tag.
		/// </summary>
		private void CopySettingsPackage(StreamReader sourceStream, string destinationDirectory, string destinationFileName)
		{
			string settingsPackageFile = PathEx.Combine(destinationDirectory, destinationFileName);
			using (StreamWriterEx output = new StreamWriterEx(new FileStreamEx(settingsPackageFile, FileMode.Create)))
			using (StreamWriterEx outputForFind = new StreamWriterEx(new FileStreamEx(settingsPackageFile + @"F", FileMode.Create)))
			{
				// Remembers an opened but unclosed movable block across lines, so every line
				// inside a multi-line block reaches the F file.
				bool inMovableBlock = false;
				// Copy everything up to the "<find" or "<order":
				string currentLine = String.Empty;
				while ((currentLine = ReadNextLine(sourceStream)) != null)
				{
					output.WriteLine(currentLine);
					string workingLine = currentLine.Trim();

					bool writeToFind = false;
					bool stopCopy = DetermineWhereToWrite(workingLine, ref inMovableBlock, out writeToFind);

					if (writeToFind)
					{
						outputForFind.WriteLine(currentLine);
					}

					if (stopCopy)
					{
						outputForFind.WriteLine(c_endPackage);
						// After a stop tag the remainder is copied in one piece, blank lines
						// included, unlike the line loop above.
						output.Write(sourceStream.ReadToEnd());
						break;
					}
				}
			}
		}

		/// <summary>
		/// Skips lines that are empty or whitespace only and returns null at end of stream, so
		/// blank lines never reach the tag checks.
		/// </summary>
		private string ReadNextLine(StreamReader sr)
		{
			string workingLine = null;
			while ((workingLine = sr.ReadLine()) != null)
			{
				if (workingLine.Trim().Length != 0)
				{
					break;
				}
			}
			return workingLine;
		}

		/// <summary>
		/// Returns true to stop line-by-line copying, on a Component line or the closing Package
		/// tag. Sets writeToFind for the Package line, for movable opening and closing tags, and
		/// for every line inside a block. For example, &lt;Description&gt;Text&lt;/Description&gt;
		/// on one line opens and closes the block, so it is written but the next line is not.
		/// </summary>
		private bool DetermineWhereToWrite(string workingLine, ref bool inMovableBlock, out bool writeToFind)
		{
			writeToFind = false;

			if (workingLine.StartsWith(c_find) ||
				workingLine.StartsWith(c_order) ||
				workingLine.StartsWith(c_process) ||
				workingLine.StartsWith(c_neutrality) ||
				workingLine.StartsWith(c_description) ||
				workingLine.StartsWith(c_features))
			{
				// If, we're starting a process or order block, 
				// we need to copy ever line to the find extractor.
				writeToFind = true;
				inMovableBlock = true;
			}

			if (workingLine.StartsWith(c_endFind) ||
				workingLine.StartsWith(c_endOrder) ||
				workingLine.StartsWith(c_endProcess) ||
				workingLine.StartsWith(c_endNeutrality) ||
				workingLine.StartsWith(c_endDescription) ||
				workingLine.StartsWith(c_endFeatures))
			{
				// If, we're leaving the after process or order blocks, 
				// we need to stop copying stuff to the find extractor.
				writeToFind = true;
				inMovableBlock = false;
			}

			if (inMovableBlock)
			{
				// If, we're in a block that needs to be copied 
				// to a find extractor, then write the line.
				writeToFind = true;
			}

			// Checked after the block logic, so a Component line inside an open block is still
			// written to the F file before copying stops.
			if (workingLine.StartsWith(c_component))
			{
				return true;
			}

			if (workingLine.StartsWith(c_package))
			{
				writeToFind = true;
			}

			// Cleared because the caller writes its own closing Package tag to the F file.
			if (workingLine.StartsWith(c_endPackage))
			{
				writeToFind = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates one extractor per copied package, passing the file path to its constructor. It
		/// is stored with fixed class names and the path as PackagePath. Without
		/// SettingsPackageNeutralizer.dll nothing is done.
		/// </summary>
		private void FindSettingsFromFolder(Template detectedTemplate, string targetDir, bool runDetection)
		{
			Type extractorType = ExtractorType;
			if (extractorType == null)
			{
				return;
			}

			string [] settingsPackages = new string[0];
			if (Directory.Exists(targetDir))
			{
				settingsPackages = Directory.GetFiles(targetDir, @"*.xml");
			}

			foreach (string settingsPackageFile in settingsPackages)
			{
				// Directory.GetFiles with a three-letter extension pattern also returns longer
				// extensions such as .xmlF, so this keeps only the full copies.
				if (settingsPackageFile.EndsWith(@".xml"))
				{ 
					try
					{
						object newExtractor = Activator.CreateInstance(extractorType, new object[] {settingsPackageFile});
						AddNeutralizerInformation(detectedTemplate, (INeutralizer)newExtractor, @"SettingsPackageNeutralizer.Extractor", @"SettingsPackageNeutralizer.Inserter", settingsPackageFile, runDetection);
					}
					catch (System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch (Exception e)
					{
						// A failing package is logged with its path and message, and the loop
						// continues.
						string errorMessage = String.Format(m_resources.GetString("DetectionError"), settingsPackageFile, e.Message);
						Log.Instance.LogItem(errorMessage, Log.LogLevel.Error);
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the DLL is missing or lacks the type; GetType here is case-sensitive
		/// and does not throw.
		/// </summary>
		private Type ExtractorType
		{
			get
			{
				Uri uri = new Uri(GetType().Assembly.CodeBase);
				string binDir = PathEx.GetDirectoryName(uri.LocalPath);

				string extractorPath = PathEx.Combine(binDir, @"SettingsPackageNeutralizer.dll");
				if (!FileEx.Exists(extractorPath))
				{
					return null;
				}

				Assembly extractorAssembly = Assembly.LoadFrom(extractorPath);
				if (extractorAssembly == null)
				{
					return null;
				}
			
				return extractorAssembly.GetType(@"SettingsPackageNeutralizer.Extractor", false, false);
			}
		}

		private string SettingsPackageDirectory
		{
			get
			{
				string executableFile = GetType().Assembly.CodeBase;
				Uri executableUri= new Uri(executableFile);

				executableFile = executableUri.LocalPath;
				return PathEx.Combine(PathEx.GetDirectoryName(executableFile), SettingsPackageDirectoryName);
			}
		}

		private string SettingsPackageDll
		{
			get
			{
				string executableFile = GetType().Assembly.CodeBase;
				Uri executableUri= new Uri(executableFile);

				executableFile = executableUri.LocalPath;
				return PathEx.Combine(PathEx.GetDirectoryName(executableFile), SettingsPackageDllName);
			}
		}

		private string SettingsPackageSchema
		{
			get
			{
				string executableFile = GetType().Assembly.CodeBase;
				Uri executableUri= new Uri(executableFile);

				executableFile = executableUri.LocalPath;
				return PathEx.Combine(PathEx.GetDirectoryName(executableFile), @"SettingsPackage.xsd");
			}
		}

		public string SettingsPackageTempDirectory
		{
			get
			{
				return m_settingsPackageTempDirectory;
			}
		}
		#endregion Settings Package Detection
	}
}
