/*
 * Base for neutralization steps, holding the selection template, a detection template and a
 * PlatformNeutralPackage wired to every registered IFileConverter plugin. Initialize, called by
 * the three-argument constructor or after the parameterless one, must run before Password or any
 * file-set work. BuildExclusionListAndPerUserFileSets turns the selected file sets into inclusion
 * and exclusion lists, expanding symbol-bearing sets into one concrete copy per user, and
 * IsExcludedByDeeperPath checks paths against those exclusions. Helpers order neutralizers, kill
 * an application's processes and list fixed drives.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;

using ProgressionDesktopLib;
using Tortaza;
using UsersLib = Users;
using NetLib = NetworkLib;
using Paths;
using Progression;

namespace ProgressionDesktopCore
{
	public abstract class NeutralizationProcess
	{
		/// <summary>
		/// Set only when a registered plugin's type is named ShortcutConverter and null otherwise,
		/// so subclasses must check it before use.
		/// </summary>
		protected IFileConverter m_shortcutConverter = null;
		protected Template m_selectionTemplate;
		protected Template m_detectTemplate;
		protected PlatformNeutralPackage m_pnp;

		/// <summary>
		/// Both lists stay null until BuildExclusionListAndPerUserFileSets runs, and each call
		/// replaces them.
		/// </summary>
		protected ProgressionDesktopLib.FileSetList m_inclusionFileSets = null;
		protected ProgressionDesktopLib.FileSetList m_exclusionFileSets = null;
		protected Resources m_resources;

		public abstract Template Template
		{
			get;
		}

		/// <summary>
		/// Leaves the templates and package unset; Initialize must be called before the object is
		/// used.
		/// </summary>
		public NeutralizationProcess()
		{
			m_resources = new Resources("ProgressionDesktopCore.MyResources", this.GetType().Assembly);
		}

		public NeutralizationProcess(PlatformNeutralPackage pnp, Template selectionTemplate, string detectResultsFilePath)
		{
			m_resources = new Resources("ProgressionDesktopCore.MyResources", this.GetType().Assembly);
			Initialize(pnp, selectionTemplate, detectResultsFilePath);
		}

		public void Initialize(PlatformNeutralPackage pnp, Template selectionTemplate, string detectResultsFilePath)
		{
			m_selectionTemplate = selectionTemplate;

			// The detection template is created here only when the file exists; if the file is
			// missing or fails to load, a full DetectionProcess run supplies it instead.
			bool loaded = false;
			if (FileEx.Exists(detectResultsFilePath))
			{
				m_detectTemplate = new Template();
				loaded = m_detectTemplate.Load(detectResultsFilePath);
			}

			if (!loaded)
			{
				DetectionProcess dp = new DetectionProcess();
				dp.Detect();
				m_detectTemplate = dp.DetectedTemplate;
			}
	
			m_pnp = pnp;

			// Get all plugins (IFileConverter) that are registered.
			// Hook them up to the PNP.  When a file is found that the PNP
			// associates with a plugin, the plugin is called.  This is
			// useful for files like shortcuts that contain fully
			// resolved paths and need to be converted to relative paths
			// before storing.
			object [] plugins = PluginManager.Instance.GetPlugins("Progression.IFileConverter");
			// Every plugin is registered with the package, the shortcut converter included; if
			// several are named ShortcutConverter, the last one wins.
			foreach (IFileConverter plugin in plugins)
			{
				if (plugin.GetType().Name == "ShortcutConverter")
					m_shortcutConverter = plugin;
				m_pnp.RegisterConverter(plugin);
			}
		}

		/// <summary>
		/// Write-only and passed straight to the package, so it throws if set before Initialize has
		/// assigned m_pnp.
		/// </summary>
		public string Password
		{
			set
			{
				m_pnp.Password = value;
			}
		}

		/// <summary>
		/// Orders two neutralizers by their "Type;Category;Name" keys using prefix rules compared
		/// without case. nx's rules are tried first: if nx lists "App;Mail" in OrderBefore and ny
		/// is "app;mail;Reader", the result is -1 even when ny also asks to go first. ny's rules
		/// are then applied the other way round, and 0 is returned when no rule matches.
		/// </summary>
		protected int CompareNeutralizers(INeutralizer nx, INeutralizer ny)
		{
			CaseInsensitiveString xName = new CaseInsensitiveString(String.Format("{0};{1};{2}", nx.Type, nx.Category, nx.Name));
			CaseInsensitiveString yName = new CaseInsensitiveString(String.Format("{0};{1};{2}", ny.Type, ny.Category, ny.Name));

			if (xName == yName)
				return 0;

			// If nx says it should go before ny, then return -1.
			foreach (string orderBefore in nx.OrderBefore)
			{
				if (yName.StartsWith(new CaseInsensitiveString(orderBefore)))
					return -1;
			}
		
			// If nx says it should go after ny, then return 1.
			foreach (string orderAfter in nx.OrderAfter)
			{
				if (yName.StartsWith(new CaseInsensitiveString(orderAfter)))
					return 1;
			}

			// If ny says it should go before nx, then return 1.
			foreach (string orderBefore in ny.OrderBefore)
			{
				if (xName.StartsWith(new CaseInsensitiveString(orderBefore)))
					return 1;
			}
		
			// If ny says it should go after nx, then return -1.
			foreach (string orderAfter in ny.OrderAfter)
			{
				if (xName.StartsWith(new CaseInsensitiveString(orderAfter)))
					return -1;
			}

			return 0;
		}

		/// <summary>
		/// Builds a kill list from the "executable" and "findblockname" paths: for
		/// C:\Tools\edit.exe it adds edit.exe, edit and the 8.3 short name. The findblockname value
		/// is added as given rather than reduced to a file name. Nothing is killed when both
		/// entries are missing or empty.
		/// </summary>
		protected void KillProcessBeforeNeutralizing(TemplatePackageBlock neutralizerBlock)
		{	
			ArrayList processList = new ArrayList();
			StringDictionary sortedPackages = neutralizerBlock.NeutralizerInformation.NeutralizerPaths;

			string path = sortedPackages["executable"];
			if (path != null && path.Length > 0)
			{
				processList.Add(PathEx.GetFileName(path));
				processList.Add(PathEx.GetFileNameWithoutExtension(path));
				processList.Add(PathEx.Get8dot3FileName(path));
			}

			string findBlockPath = sortedPackages["findblockname"];
			if (findBlockPath != null && findBlockPath.Length > 0)
			{
				processList.Add(findBlockPath);
				processList.Add(PathEx.GetFileNameWithoutExtension(findBlockPath));
				processList.Add(PathEx.Get8dot3FileName(findBlockPath));
			}

			if (processList.Count > 0)
			{
				ProcessManipulation tkill = new ProcessManipulation();
				tkill.KillProcesses(processList, ProcessManipulation.KillProcessOptions.None);
			}
		}

		/// <summary>
		/// Only exclusion sets with a PathPrecedence strictly greater than minimumPathPrecedence
		/// count, so a set at equal precedence does not exclude. Folders and files use different
		/// tests, and the first match ends the search. ExclusionFileSets must be built first, since
		/// a null list makes the foreach throw.
		/// </summary>
		protected bool IsExcludedByDeeperPath(CaseInsensitiveString filePath, bool folder, int minimumPathPrecedence)
		{
			bool excluded = false;
			foreach (ProgressionDesktopLib.FileSet excludePath in ExclusionFileSets)
			{
				if (excludePath.PathPrecedence > minimumPathPrecedence)
				{
					if (folder)
					{
						if (excludePath.IncludesFolder(filePath))
						{
							excluded = true;
							break;
						}
					}
					else
					{
						if (excludePath.IncludesFile(filePath))
						{
							excluded = true;
							break;
						}
					}
				}
			}
			return excluded;
		}

		protected void BuildExclusionListAndPerUserFileSets(Hashtable sourceUserToEnvironmentMap)
		{
			BuildExclusionListAndPerUserFileSets(sourceUserToEnvironmentMap, null);
		}
		/// <summary>
		/// A null destination map means only folders are expanded per user, and the path
		/// dictionaries are not rebuilt.
		/// </summary>
		protected void BuildExclusionListAndPerUserFileSets(Hashtable sourceUserToEnvironmentMap, Hashtable destinationUserToEnvironmentMap)
		{
			m_inclusionFileSets = new ProgressionDesktopLib.FileSetList();
			m_exclusionFileSets = new ProgressionDesktopLib.FileSetList();

			Hashtable symbolTableMap = BuildSymbolTableMapFromSystemPathDictionaryMap(sourceUserToEnvironmentMap);
			Hashtable destinationSymbolTableMap = null;
			if (destinationUserToEnvironmentMap != null)
				destinationSymbolTableMap = BuildSymbolTableMapFromSystemPathDictionaryMap(destinationUserToEnvironmentMap);

			// Get first Symbol table.
			SymbolTable firstSourceSymbolTable = null;
			if (symbolTableMap.Count > 0)
				foreach (SymbolTable st in symbolTableMap.Values)
				{
					firstSourceSymbolTable = st;
					break;
				}
			SymbolTable firstDestinationSymbolTable = null;
			if (destinationSymbolTableMap != null && destinationSymbolTableMap.Count > 0)
				foreach (SymbolTable st in destinationSymbolTableMap.Values)
				{
					firstDestinationSymbolTable = st;
					break;
				}

			foreach (ProgressionDesktopLib.FileSet fileSet in m_selectionTemplate.FileSetList)
			{
				// File sets whose Migrate flag is false are dropped from both lists.
				if (fileSet.Migrate)
				{
					ArrayList fileSetsToMerge = new ArrayList();
					fileSetsToMerge.Add(fileSet);
					if (firstSourceSymbolTable != null && FileSetIsVariable(fileSet, firstSourceSymbolTable, firstDestinationSymbolTable))
					{
						// A variable fileset: build one file set per user.

						fileSetsToMerge = new ArrayList();

						// Replace the variables with literals to form concrete file sets.
						foreach (string user in symbolTableMap.Keys)
						{
							SymbolTable symbolTable = (SymbolTable) symbolTableMap[user];
							ProgressionDesktopLib.FileSet implementedFileSet = new ProgressionDesktopLib.FileSet(fileSet);
							implementedFileSet.Folder = symbolTable.ReplaceSymbols(implementedFileSet.Folder);

							// Users missing from the destination map keep the PathDictionary that
							// came with new FileSet(fileSet). Users present in it get a new one
							// whose keys use source symbols and whose values and global
							// destination use destination symbols.
							if (destinationSymbolTableMap != null && destinationSymbolTableMap.ContainsKey(user))
							{
								SymbolTable destinationSymbolTable = (SymbolTable) destinationSymbolTableMap[user];
								PathDictionary globalAndSpecialCaseMap = new PathDictionary();
								globalAndSpecialCaseMap.GlobalDestination = destinationSymbolTable.ReplaceSymbols(fileSet.PathDictionary.GlobalDestination);

								foreach (string filePath in fileSet.PathDictionary.FilePaths.Keys)
								{
									string source = symbolTable.ReplaceSymbols(filePath);
									string destination = destinationSymbolTable.ReplaceSymbols(fileSet.PathDictionary.FilePaths[filePath]);
									globalAndSpecialCaseMap.FilePaths.Add(source, destination);
								}
								foreach (string folderPath in fileSet.PathDictionary.FolderPaths.Keys)
								{
									string source = symbolTable.ReplaceSymbols(folderPath);
									string destination = destinationSymbolTable.ReplaceSymbols(fileSet.PathDictionary.FolderPaths[folderPath]);
									globalAndSpecialCaseMap.FolderPaths.Add(source, destination);
								}

								implementedFileSet.PathDictionary = globalAndSpecialCaseMap;
							}

							fileSetsToMerge.Add(implementedFileSet);
						}
					}

					foreach (ProgressionDesktopLib.FileSet mergeFileSet in fileSetsToMerge)
					{
						// The Exclude flag alone decides the list, for plain and per-user sets
						// alike.
						if (mergeFileSet.Exclude)
							m_exclusionFileSets.Add(mergeFileSet);
						else
							m_inclusionFileSets.Add(mergeFileSet);
					}
				}
			}
		}

		/// <summary>
		/// Reports whether any symbol from the first user's tables appears in the folder or, when a
		/// destination table is given, in the global destination or any path mapping. The folder is
		/// tested first and returns at once, and a global destination of "*" is skipped. Without a
		/// destination table only the folder is checked. ReplaceSymbols works on the local
		/// checkString, so the file set's own strings are not reassigned.
		/// </summary>
		private bool FileSetIsVariable(ProgressionDesktopLib.FileSet fileSet, SymbolTable firstSourceSymbolTable, SymbolTable firstDestinationSymbolTable)
		{
			bool check = false;

			string checkString = fileSet.Folder;
			if (firstSourceSymbolTable.ReplaceSymbols(ref checkString))
			{
				return true;
			}

			// Check the symbol tables to see if there are symbols in the source
			// or destination.
			if (firstDestinationSymbolTable != null)
			{
				checkString = fileSet.PathDictionary.GlobalDestination;

				if (checkString != "*" && firstDestinationSymbolTable.ReplaceSymbols(ref checkString))
					return true;

				foreach (string filePath in fileSet.PathDictionary.FilePaths.Keys)
				{
					checkString = filePath;
					if (firstSourceSymbolTable.ReplaceSymbols(ref checkString))
					{
						check = true;
						break;
					}
					
					checkString = fileSet.PathDictionary.FilePaths[filePath];
					if (firstDestinationSymbolTable.ReplaceSymbols(ref checkString))
					{
						check = true;
						break;
					}
				}
				foreach (string folderPath in fileSet.PathDictionary.FolderPaths.Keys)
				{
					checkString = folderPath;
					if (firstSourceSymbolTable.ReplaceSymbols(ref checkString))
					{
						check = true;
						break;
					}
					checkString = fileSet.PathDictionary.FolderPaths[folderPath];
					if (firstDestinationSymbolTable.ReplaceSymbols(ref checkString))
					{
						check = true;
						break;
					}
				}
			}
			
			return check;
		}



		/// <summary>
		/// Builds one SymbolTable per user from that user's SystemPathDictionary, adding each entry
		/// as a symbol with its value.
		/// </summary>
		private Hashtable BuildSymbolTableMapFromSystemPathDictionaryMap(Hashtable userToEnvironmentMap)
		{
			Hashtable symbolTableMap = new Hashtable();

			foreach (object key in userToEnvironmentMap.Keys)
			{
				SystemPathDictionary systemPathDictionary = (SystemPathDictionary) userToEnvironmentMap[key];
				SymbolTable symbolTable = new SymbolTable();
				foreach (string symbol in systemPathDictionary.Keys)
				{
					symbolTable.AddSymbol(symbol, systemPathDictionary[symbol]);
				}
				// Key needs to be unaltered, so ToString() instead of a CaseInsensitiveString.
				symbolTableMap[key.ToString()] = symbolTable;
			}

			return symbolTableMap;
		}

		protected ProgressionDesktopLib.FileSetList InclusionFileSets
		{
			get
			{
				return m_inclusionFileSets;
			}
		}

		protected ProgressionDesktopLib.FileSetList ExclusionFileSets
		{
			get
			{
				return m_exclusionFileSets;
			}
		}

		/// <summary>
		/// Returns a string[] of all the fixed local drives on the system.
		/// </summary>
		/// <returns>The fixed local drives.</returns>
		protected string[] GetLocalDrives()
		{
			string [] drives = Drive.GetDrives();
			ArrayList localDrives = new ArrayList();
			foreach (string drive in drives)
			{
				if (Drive.GetDriveType(drive) == Drive.EDriveType.Fixed)
					localDrives.Add(drive);
			}

			return (string[]) localDrives.ToArray(typeof(string));
		}

		// A counter to make unique identifiers.
		protected static ulong m_count = 0;
	}
}
