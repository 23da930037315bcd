/*
 * Reads a platform-neutral package's stored settings back out of its XML stream and writes them to
 * their target locations through the accessor map. Insert takes the source package path and path
 * dictionary from the options hashtable, opens the package stream as m_rootElement, prepares the
 * symbol table and package processes, then hands each scoped item of every matching component to
 * the base class's NeutralizeScopedItem, which calls back into the overrides here. GetObjects
 * turns stored elements into a KeyTree, a file or directory token, or a string, and the
 * Neutralize* overrides restore files and directories and insert the values at every location.
 * m_pathDictionary is set by Insert and checked for null at each path translation, so paths are
 * translated only after Insert has stored a dictionary.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Progression;
using ProgressionDesktopLib;
using SettingsPackageLib;
using System.Collections;
using Tortaza;
using Paths;

namespace SettingsPackageNeutralizer
{
	/// <summary>
	/// Inserts the settings of a Platform Neutral Package back into the system.
	/// </summary>
	public class Inserter : Neutralizer, IInserter
	{
		public Inserter() : base()
		{
		}
		
		public Inserter(string path) : base(path)
		{
		}

		#region IInserter Members
		/// <summary>
		/// Assigned only in Insert; until then, or when the hashtable holds no PathDictionary,
		/// every translation step below is skipped and paths keep their stored form.
		/// </summary>
		private PathDictionary m_pathDictionary = null;
		public override PathDictionary PathDictionary
		{
			get { return m_pathDictionary; }
		}

		public const string SourcePackageOption = "SourcePackage";
		public const string PathDictionaryOption = "PathDictionary";
		/// <summary>
		/// Returns without opening anything when the source package path is not a string, the path
		/// dictionary is missing or the stream cannot be opened; after a successful open, both the
		/// stream and the package are closed on the normal path and on an abort.
		/// </summary>
		public void Insert(Hashtable settings, PlatformNeutralPackage pnp)
		{
			// Get the path to the package.
			string package = null;
			package = settings[SourcePackageOption] as string;
			if (package == null)
				return; // cannot create

			// The "as" cast means an entry of the wrong type gives null and takes the early
			// return, leaving m_pathDictionary null.
			m_pathDictionary = settings[PathDictionaryOption] as PathDictionary;
			
			if (m_pathDictionary == null)
				return; // cannot create

			m_rootElement = pnp.OpenStream(Category, package);
			if (m_rootElement == null)
                return; // cannot create
			
			// Default symbols and m_paths are added before the table is handed to the accessor
			// map, so the map has the full table before any item is inserted; a FeaturesOption
			// entry of another type throws here.
			AddDefaultSymbols((FeatureList)settings[FeaturesOption]);
			m_symbolTable.AddSymbols(m_paths);
			m_accessorMap.InitializeSymbolTable(m_symbolTable);
			// The package is opened for reading before its processes are started and killed, and
			// before its Components are enumerated.
			m_package.OpenRead();
			StartPackageProcesses();
			KillPackageProcesses(true, (FeatureList)settings[FeaturesOption]);
	

			// Iterate over all tracked components.
			foreach (PackageComponent packageComponent in m_package.Components)
			{
				// Check to see if it has a match installed.
				if (ShouldDealWith(packageComponent.Names,
					packageComponent.Versions))
				{
					foreach(IScopedItem item in packageComponent.ScopedItems)
					{
						try
						{
							// Each item has its own try block, so a package error on one item is
							// logged and the loop goes on with the next item.
							NeutralizeScopedItem(pnp, item, m_rootElement);
						}
						catch (AbortPackageMigrationForUserException)
						{
							// We're aborting, so close the stream
							pnp.CloseStream(Category, package);
							// An abort closes the stream and package and returns at once, so
							// remaining items and components are not processed.
							m_package.Close();

							// Interruption
							return;
						}
						catch (DebugPackageException ex)
						{
							// Debug package exceptions are handed to LogDebugPackageException
							// rather than logged as plain errors.
							LogDebugPackageException(ex, item, pnp);
						}
                        catch (PackageException e)
                        {
                            Log.Instance.LogItem( e.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                        }
                	}
				}
			}

			// Same cleanup as the abort path, after every component has been visited.
			pnp.CloseStream(Category, package);
			m_package.Close();
        }
		#endregion


		#region Neutralizer Members

		/// <summary>
		/// Convert the 0 or more objects that a package setting can produce
		/// into a 0 or more object array, where there is 1 object per package location.
		/// </summary>
		protected override object[]
		GetObjects(PlatformNeutralPackage pnp, IPackageSetting setting, XmlElement parentElement)
		{			
			// Stays null when the setting's element is missing, so the returned array then holds
			// one null rather than being empty.
			object theObject = null;

			// Check to see if group exists.
			XmlElement settingElement = parentElement.SelectSingleNode(setting.Name) as XmlElement;
			if (settingElement != null)
			{
				// A setting with a processor gets its raw element back unchanged, and no Transform
				// is applied to it.
				if (setting.Processor != null)
				{
					theObject = settingElement;
				}
				else
				{
					string type = settingElement.GetAttribute(TypeAttribute);
					if (type == typeof(KeyTree).Name)
					{
						KeyTree keyTree = new KeyTree(setting.Name);

						// List items are child elements named setting name plus ItemSuffix; an
						// item with a Data attribute becomes a value, even if that attribute is
						// empty, while an item without one becomes a subkey named by its Name
						// attribute.
						foreach (XmlElement settingItem in settingElement.SelectNodes
							(setting.Name + ItemSuffix))
						{
							string name = settingItem.GetAttribute(NameAttribute);

							if (settingItem.HasAttribute(DataAttribute))
							{ // value
								string data = settingItem.GetAttribute(DataAttribute);

								keyTree.AddValue(name, data);
							}
							else
							{ // subkey
								keyTree.AddSubKey(name);
							}
						}

						theObject = keyTree;
					}
					else if (type == "Subkey")
					{
						theObject = this.GenerateKeyTreeFromSubkeyXml(settingElement);
					}
					else
					{
						// The dictionary only replaces the text when it yields a mapping; a null
						// result keeps the stored text.
						string value = settingElement.InnerText;
						if (setting.Dictionary != null)
						{
							// find a mapping in the dictionary and use it if present.
							// map the value through the dictionary.
							string mappedValue =
								MapValueThroughDictionary(setting.Dictionary, value);

							if (mappedValue != null)
							{
								value = mappedValue;
							}
						}

						// convert the stringified object to an object of the correct type

						if (type == typeof(Progression.FileToken).Name)
						{
							FileToken file = new Progression.FileToken(value);
							theObject = file;
							file.OwnerPNP = pnp;
						}
						else if (type == typeof(Progression.DirectoryToken).Name)
						{
							DirectoryToken directory = new Progression.DirectoryToken(value);
							theObject = directory;
							directory.OwnerPNP = pnp;
						}
						else
						{							
							// if we are mapping this string (as a path) to another string,
							// then replace '\\' with DirectorySeparatorChar before we put in a string, but if we aren't
							// remapping it then it's probably something other than a path,
							// so evade befouling it
							if (m_pathDictionary != null && m_pathDictionary.TranslateEmbeddedPath(ref value))
							{
								// Separators are rewritten only when the path dictionary
								// translated the text, so a non-path string keeps its backslashes;
								// a translated "a\b" becomes "a/b" when the separator is '/'.
								value = value.Replace('\\', PathEx.DirectorySeparatorChar);
							}

							theObject = value; // { string, or others }
						}
					}

					// transform the final object, if necessary, before returning it
					if (setting.Transform != null)
					{
						// The transform sees the already typed object, whether it is a KeyTree, a
						// token or a string.
						theObject = Transform(setting.Transform, setting, theObject);
					}
				}
			}

			// The result always has exactly one entry.
			object[] allObjects = { theObject };
			return allObjects;
		}

		/// <summary>
		/// Builds a KeyTree recursively from nested XML: children typed "Subkey" become subkeys,
		/// every other element becomes a value, and non-element nodes such as text or comments are
		/// skipped.
		/// </summary>
		protected KeyTree GenerateKeyTreeFromSubkeyXml(XmlElement parentElement)
		{
			// Element names are decoded with XmlConvert, so "My_x0020_Key" becomes "My Key".
			KeyTree keyTree = new KeyTree(XmlConvert.DecodeName(parentElement.Name));

			foreach (XmlNode child in parentElement.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;

				if (childElement != null)
				{
					string type = childElement.GetAttribute(TypeAttribute);
					if (type == "Subkey")
					{
						KeyTree subkey = this.GenerateKeyTreeFromSubkeyXml(childElement);
						keyTree.AddSubKey(subkey);
					}
					else
					{
						// convert the stringified object to an object of the correct type
						object theObject;

						switch (type)
						{
							case "Int32":
								// Int32 values go through the same number conversion as Int64 and
								// are then cast down to int.
								theObject = (int)SettingsConverter.ConvertToNumber(childElement.InnerText);
								break;

							case "Int64":
								theObject = SettingsConverter.ConvertToNumber(childElement.InnerText);
								break;

							case "String":
							{
								string value = childElement.InnerText;
								// Strings get the same embedded-path translation and separator
								// rewrite as in GetObjects.
								if (m_pathDictionary != null && m_pathDictionary.TranslateEmbeddedPath(ref value))
								{
									value = value.Replace('\\', Tortaza.PathEx.DirectorySeparatorChar);
								}
								theObject = value;
								break;
							}

							case "String[]":
							{
								string value = childElement.InnerText;
								if (m_pathDictionary != null && m_pathDictionary.TranslateEmbeddedPath(ref value))
								{
									value = value.Replace('\\', Tortaza.PathEx.DirectorySeparatorChar);
								}
								// The whole text is translated first and then split on '\n', so
								// "a\nb" gives {"a","b"} and a trailing newline gives an empty
								// last element.
								theObject = value.Split('\n');
								break;
							}

							case "Byte[]":
								theObject = SettingsConverter.ConvertToByteArray(childElement.InnerText);
								break;

							default:
								// Unknown types, including an element without a Type attribute
								// (GetAttribute then returns an empty string), are stored as their
								// raw text.
								theObject = childElement.InnerText;
								break;
						}
						keyTree.AddValue(XmlConvert.DecodeName(childElement.Name), theObject);
					}
				}
			}

			return keyTree;
		}

		/// <summary>
		/// Selects the element that is to expand an item of a settings list.
		/// </summary>
        protected override XmlElement GetSettingsListItemElement(XmlElement parentElement,
			string settingsListName, KeyTree.Value theValue, int itemNumber)
        {
			// XPath positions are 1-based, so itemNumber 1 picks the first "{list}{ItemSuffix}"
			// element; null is returned when no such item exists.
			string xpath = String.Format
				(CultureInfo.InvariantCulture, "{0}{1}[{2}]",
				settingsListName, ItemSuffix, itemNumber);
			XmlNode itemElement = parentElement.SelectSingleNode(xpath);
			return itemElement as XmlElement;
        }

		/// <summary>
		/// Same lookup as the value overload, used when the list item expands a key.
		/// </summary>
		protected override XmlElement GetSettingsListItemElement(XmlElement parentElement,
			string settingsListName, KeyTree key, int itemNumber)
		{
			string xpath = String.Format
				(CultureInfo.InvariantCulture, "{0}{1}[{2}]",
				settingsListName, ItemSuffix, itemNumber);
			XmlNode itemElement = parentElement.SelectSingleNode(xpath);
			return itemElement as XmlElement;
		}

		/// <summary>
		/// Finds or creates the element for a settings list.
		/// </summary>
		protected override XmlElement
		FindOrCreateSettingsList(PlatformNeutralPackage pnp, XmlElement parentElement, PackageSettingsList settingsList)
		{
			// Passes create as false; the insert-mode FindOrCreateElement only looks up existing
			// elements anyway.
			return FindOrCreateElement(pnp, parentElement, settingsList.Name, false);
		}

		/// <summary>
		/// Restores a file setting from the package.
		/// </summary>
		/// <param name="pnp">The Platform-Neutral Package.</param>
		/// <param name="setting">The package setting.</param>
		/// <param name="file">The file.</param>
		/// <param name="settingElement">The element the file is stored in.</param>
		protected override void NeutralizeFile(PlatformNeutralPackage pnp, PackageSetting setting,
			FileToken file, XmlElement settingElement)
		{
			// Only Set settings restore file content; other types just insert the file token at
			// each location.
			if (setting.Type == PackageSetting.SettingTypeEnum.Set)
			{
				// Path may change.
				string installPath = file.FilePath;

				// installPath starts as the stored path and changes only when the dictionary
				// translates it, in which case backslashes are rewritten as well.
				if (m_pathDictionary != null && m_pathDictionary.TranslateFile(ref installPath))
					installPath = installPath.Replace('\\', PathEx.DirectorySeparatorChar);

				// Overwrite on any location wins and ends the scan; otherwise Detect on any
				// location is used; otherwise the enum default. Locations [Detect, Overwrite] give
				// Overwrite, [Detect, default] give Detect.
				OverwriteOption overwriteOption = default(OverwriteOption);

				// Get the overwrite option from the PackageSetting
				foreach (PackageLocation location in setting.Locations)
				{
					if (location.FileOverwrite == OverwriteOption.Overwrite)
					{
						overwriteOption = OverwriteOption.Overwrite;
						break;
					}
					else if (location.FileOverwrite == OverwriteOption.Detect)
						overwriteOption = OverwriteOption.Detect;
				}

				// Check setting files for a matching file to write back.
				if (pnp.HasSettingFile(file.FilePath))
				{
					try
					{
						Progress.Instance.Step(String.Format(
							m_resources.GetString("InsertingFile"),
							installPath));

						pnp.GetSettingFile(file.FilePath,
							installPath, overwriteOption);
					}
					catch (PlatformNeutralPackageOutOfDiskSpaceException e)
					{
						Log.Instance.LogItem( e.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
						// Out-of-disk errors are logged and rethrown so the failure is not
						// swallowed like other package errors.
						throw;
					}
					catch (PlatformNeutralPackageException e)
					{
                        // A path that is too long is retried on the desktop under the same file
                        // name; if that is still too long, a short numbered name is built.
                        if (e.InnerException is System.IO.PathTooLongException)
                        {
                            String fileName = PathEx.GetFileName(installPath);
                            String path = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.DesktopDirectory);
                            installPath = PathEx.Combine(path, fileName);
                            try
                            {
                                pnp.GetSettingFile(file.FilePath, installPath, overwriteOption);
                            }
                            catch (PlatformNeutralPackageOutOfDiskSpaceException ooex)
                            {
                                Log.Instance.LogItem(ooex.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                                throw;                                 
                            }
                            catch (PlatformNeutralPackageException pe)
                            {                                
                                if (pe.InnerException is System.IO.PathTooLongException)
                                {
                                    // Name and extension are cut to six and three characters;
                                    // "Reports2020.xlsx" gives the name "Report", tried as
                                    // "Report~1".
                                    String extension = PathEx.GetExtension(fileName);
                                    if (extension.Length > 3)
                                        extension = extension.Substring(0, 3);

                                    fileName = PathEx.GetFileNameWithoutExtension(fileName);
                                    if (fileName.Length > 6)
                                        fileName = fileName.Substring(0, 6);

                                    int index = 1;
                                    String numberedName = String.Format("{0}~{1}",
                                        fileName, index);
                                    // Takes the first index whose name is not yet on the desktop,
                                    // so "Report~1" existing leads to "Report~2".
                                    while (FileEx.Exists(PathEx.Combine(path, numberedName)))
                                    {
                                        index++;
                                        numberedName = String.Format("{0}~{1}",
                                            fileName, index);
                                    }
                                    installPath = PathEx.Combine(path, numberedName);
                                    try
                                    {
                                        pnp.GetSettingFile(file.FilePath, installPath,
                                            overwriteOption);
                                    }
                                    catch (PlatformNeutralPackageOutOfDiskSpaceException ooex)
                                    {
                                        Log.Instance.LogItem(ooex.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                                        throw;
                                    }
                                    catch (PlatformNeutralPackageException ex)
                                    {
                                        Log.Instance.LogItem(ex.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                                    }
                                }
                                else
                                {
                                    Log.Instance.LogItem( pe.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                                }
                            }
                        }
                        else
                        {
						    Log.Instance.LogItem(e.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
                        }
					}
					catch (System.Threading.ThreadAbortException)
					{
						// Rethrown here so the general Exception handler below does not swallow
						// the thread interruption.
						throw; // thread interruption
					}
					catch (Exception e)
					{
						// Any other failure is logged with the stored file path and processing
						// continues with the locations.
						Log.Instance.LogItem(String.Format
							(m_resources.GetString("FailedApplyingFile"), file.FilePath, e.Message.TrimEnd()), Tortaza.Log.LogLevel.Error);
					}
				}

				// Store the object to a location in the registry, replacing the converted
				// path with what it was relocated to.
				foreach (PackageLocation location in setting.Locations)
				{
					// installPath may now be the desktop fallback path, and it is what every
					// location receives. A progress step is shown when File and Location are both
					// set or File is empty; a File with an empty Location gets no step but is
					// still inserted.
					if (location.File != string.Empty)
					{
						if (location.Location != string.Empty)
						{
							Progress.Instance.Step(String.Format
								(m_resources.GetString("InsertingValueInFile"),
								location.File, location.Location));
						}
					}
					else
					{
						Progress.Instance.Step(String.Format(
							m_resources.GetString("InsertingValue"), location.Location));
					}

					// Relocate a file.
					m_accessorMap.Insert(location, installPath);
				}
			}
			else
			{
				foreach (PackageLocation location in setting.Locations)
				{
					Progress.Instance.Step(String.Format(
						m_resources.GetString("InsertingFile"), location.File));
					m_accessorMap.Insert(location, file);
				}
			}
		}

		/// <summary>
		/// Mirrors NeutralizeFile for directories, using folder translation, but has no long-path
		/// fallback, and errors other than package errors are not caught here.
		/// </summary>
		protected override void NeutralizeDirectory(PlatformNeutralPackage pnp, PackageSetting setting,
			DirectoryToken directory, XmlElement settingElement)
		{
			if (setting.Type == PackageSetting.SettingTypeEnum.Set)
			{
				// Path may change.
				string installPath = directory.Directory;

				// Translated with TranslateFolder rather than TranslateFile; an untranslated path
				// keeps its backslashes.
				if (m_pathDictionary != null && m_pathDictionary.TranslateFolder(ref installPath))
					installPath = installPath.Replace('\\', PathEx.DirectorySeparatorChar);

				OverwriteOption overwriteOption = default(OverwriteOption);

				// Get the overwrite option from the PackageSetting
				foreach (PackageLocation location in setting.Locations)
				{
					if (location.FileOverwrite == OverwriteOption.Overwrite)
					{
						overwriteOption = OverwriteOption.Overwrite;
						break;
					}
					else if (location.FileOverwrite == OverwriteOption.Detect)
						overwriteOption = OverwriteOption.Detect;
				}

				// Check setting files for a matching file to write back.
				if (pnp.HasSettingDirectory(directory.Directory))
				{
					Progress.Instance.Step(String.Format(
						m_resources.GetString("InsertingDirectory"),
						installPath));

					try
					{
						pnp.GetSettingDirectory(directory.Directory,
							installPath, overwriteOption);
					}
					catch (PlatformNeutralPackageOutOfDiskSpaceException e)
					{
						Log.Instance.LogItem(e.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
						// Disk-space failures propagate after logging; other package errors are
						// logged and the locations are still written.
						throw;
					}
					catch (PlatformNeutralPackageException e)
					{
						Log.Instance.LogItem(e.Message.TrimEnd(), Tortaza.Log.LogLevel.Error);
					}
				}
				
				// Store the object to a location in the registry, replacing the converted
				// path with what it was relocated to.
				foreach (PackageLocation location in setting.Locations)
				{
					if (location.File != string.Empty)
					{
						if (location.Location != string.Empty)
						{
							Progress.Instance.Step(String.Format
								(m_resources.GetString("InsertingValueInFile"),
								location.File, location.Location));
						}
					}
					else
					{
						Progress.Instance.Step(String.Format(
							m_resources.GetString("InsertingValue"), location.Location));
					}

					// Relocate a file.
					m_accessorMap.Insert(location, installPath);
				}
			}
			else
			{
				foreach (PackageLocation location in setting.Locations)
				{
					Progress.Instance.Step(String.Format(
						m_resources.GetString("InsertingDirectory"), location.File));
					m_accessorMap.Insert(location, directory);
				}
			}
		}

		/// <summary>
		/// Key trees are inserted exactly like simple values.
		/// </summary>
		protected override void NeutralizeTreeSetting(PlatformNeutralPackage pnp,
			PackageSetting setting, XmlElement settingElement, KeyTree keyTree)
		{
			this.NeutralizeSimpleSetting(pnp, setting, settingElement, keyTree);
		}

		/// <summary>
		/// Writes the object to each location, and when the setting names a create or modify log
		/// message, reads the location before and after the write so the change can be logged.
		/// </summary>
		protected override void NeutralizeSimpleSetting(PlatformNeutralPackage pnp,
			PackageSetting setting, XmlElement settingElement, object neutralizedObject)
		{
			// Store the object to a location in the registry.
			foreach (PackageLocation location in setting.Locations)
			{				
				if (location.File != string.Empty)
				{
					if (location.Location != string.Empty)
					{
						Progress.Instance.Step(String.Format
							(m_resources.GetString("InsertingValueInFile"),
							location.File, location.Location));
					}
				}
				else
				{
					Progress.Instance.Step(String.Format(
						m_resources.GetString("InsertingValue"), location.Location));
				}

				///////////////////////////////////////////////////////////////////////////
				// Log

				string key1 = setting.CreateLogMessageResourceID;
				string key2 = setting.ModifyLogMessageResourceID;
				object oldObject = null;
				// The old value is read only when a log message ID exists, so settings without
				// messages cost one accessor call per location.
				if (key1 != null || key2 != null)
					oldObject = m_accessorMap.Extract(location);

				///////////////////////////////////////////////////////////////////////////

				m_accessorMap.Insert(location, neutralizedObject);

				///////////////////////////////////////////////////////////////////////////
				// Log

				if (key1 != null || key2 != null)
				{
					object newObject = m_accessorMap.Extract(location);
						
					// OldValue and NewValue are set on a new table built from m_symbolTable rather
					// than on m_symbolTable itself; a null value formats as an empty string.
					SymbolTable table = new SymbolTable(m_symbolTable);
					table["OldValue"] = String.Format("{0}", oldObject);
					table["NewValue"] = String.Format("{0}", newObject);
						
					// Old null and new "5" logs the create message; old "4" and new "5" logs the
					// modify message; old "5" and new "5", or a null new value, logs nothing.
					if (key1 != null &&
						oldObject == null &&
						newObject != null)
					{
						Log.Instance.LogLocalized(key1, table);
					}
					else if (key2 != null &&
						oldObject != null &&
						newObject != null &&
						!oldObject.Equals(newObject))
					{
						Log.Instance.LogLocalized(key2, table);
					}
				}

				///////////////////////////////////////////////////////////////////////////
			}
		}

		/// <summary>
		/// Does nothing, so default values are not written in insert mode.
		/// </summary>
		protected override void NeutralizeDefaultSetting(PlatformNeutralPackage pnp,
			PackageSetting setting, XmlElement settingElement, object defaultObject)
		{
		}

		/// <summary>
		/// Applies the same conditional path translation as GetObjects to the base class's stored
		/// string; null is passed straight through.
		/// </summary>
		protected override string GetStoredSetting(IPackageSetting setting, XmlElement parentElement)
		{
			string data = base.GetStoredSetting(setting, parentElement);
			if (data == null)
				return null;

			// if we are mapping this string, then replace '\\' with DirectorySeparatorChar
			// before we put in a string, but if we aren't remapping it then it's probably
			// something other than a path, so evade befouling it.
			if (m_pathDictionary != null && m_pathDictionary.TranslateEmbeddedPath(ref data))
				data = data.Replace('\\', PathEx.DirectorySeparatorChar);

			return data;
		}

		/// <summary>
		/// Returns "Insert", the same suffix that NeutralizeAndProcess appends to processor method
		/// names.
		/// </summary>
		protected override string TransformSuffix
		{
			get
			{
				string transform = "Insert";
				return transform;
			}
		}

		/// <summary>
		/// Does nothing in insert mode.
		/// </summary>
		protected override void NeutralizeDefaultAndProcess(PlatformNeutralPackage pnp, PackageSetting setting,
			XmlElement settingElement, object[] theValues)
		{
		}

		/// <summary>
		/// Runs the setting's processor plugin with insert options and writes its returned objects
		/// to the matching locations; the working directory is put back in the finally block
		/// whatever the plugin call does, including when it throws.
		/// </summary>
		protected override void NeutralizeAndProcess(PlatformNeutralPackage pnp, PackageSetting setting,
			XmlElement settingElement, object[] theValues)
		{
			string oldWorkingDirectory = EnvironmentEx.CurrentDirectory;
			try
			{
				// Invoke the process.
				string invokableMethod = setting.Processor.Method;
				// A processor method "Fonts" is invoked as "FontsInsert".
				invokableMethod += "Insert";

				// theValues[0] is the raw element that GetObjects returns for settings with a
				// processor.
				XmlElement processElement = theValues[0] as XmlElement;
				ProcessorInsertOptions options = new ProcessorInsertOptions
					(m_package, setting, pnp, processElement, m_symbolTable, m_pathDictionary);

				object retVal =
					PluginManager.Instance.InvokePluginMethod(
					setting.Processor.Processor,
					"SettingsPackageLib.IProcessor",
					invokableMethod,
					new object[] { options });

				// Get the return array.
				object[] returnedObjects = null;
				if (retVal != null)
					returnedObjects = retVal as object[];

				// Results are stored only when the returned array matches the location count,
				// pairing entry i with Locations[i]; a mismatched or non-array result stores
				// nothing, and null entries leave their location untouched.
				if (returnedObjects != null && setting.Locations != null &&
					returnedObjects.Length == setting.Locations.Length)
				{
					for (int i = 0; i < returnedObjects.Length; ++i)
					{
						if (returnedObjects[i] != null)
						{
							// Store
							if (setting.Locations[i].File != string.Empty)
							{
								if (setting.Locations[i].Location != string.Empty)
								{
									Progress.Instance.Step(String.Format
										(m_resources.GetString("InsertingValueInFile"),
										setting.Locations[i].File, setting.Locations[i].Location));
								}
							}
							else
							{
								Progress.Instance.Step(String.Format(
									m_resources.GetString("InsertingValue"), setting.Locations[i].Location));
							}

							m_accessorMap.Insert(setting.Locations[i], returnedObjects[i]);
						}
					}
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Other exceptions also propagate, since only this one is caught; the finally
				// block runs for both.
				throw; // thread interruption
			}
			finally
			{
				EnvironmentEx.CurrentDirectory = oldWorkingDirectory;
			}
		}

        /// <summary>
        /// Ignores create: the name is encoded, and the existing child element or null is returned.
        /// </summary>
        protected override XmlElement
			FindOrCreateElement(PlatformNeutralPackage pnp, XmlElement parent, string elementName, bool create)
		{
			// We don't pre-create elements in insert mode, the xml aready exists.
			string encoded =
				ConvertStringToElement(elementName);

			// Get the setting.
			XmlNode setting = parent.SelectSingleNode(encoded);
			return setting as XmlElement;
		}
		/// <summary>
		/// Returns null, so no KeyTree is built from defaults in insert mode.
		/// </summary>
		protected override KeyTree DefaultToTree(PackageSettingsList settingsList, KeyTree keyTree)
		{
			return null;
		}
		#endregion
	}
}
