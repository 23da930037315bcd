using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Tortaza;
using SettingsPackageLib;
using Progression;
using ProgressionDesktopLib;
using Paths;
using Users;

namespace SettingsPackageNeutralizer
{
	public abstract class Neutralizer: INeutralizerWithPackage, IFind
	{
		public Neutralizer()
		{
			m_resources = new Resources("SettingsPackageNeutralizer.MyResources", GetType().Assembly);
			m_found = false;
			m_paths = new StringDictionary();
			m_foundError = string.Empty;
			m_rootElement = null;
			m_accessorMap = new AccessorMap();
		}

		public Neutralizer(string path) : this()
		{
			PackagePath = path;
		}

		#region IDisposable
		public void Close()
		{
			m_accessorMap.Close();
		}
		#endregion IDisposable

		#region INeutralizerWithPackage
		public virtual PathDictionary PathDictionary
		{
			get {return null;}
			set {}
		}

		public string PackagePath
		{
			get {return m_packagePath;}
			set
			{
				m_packagePath = value;
				// Settings are read through m_package. Name, order, features, processes and
				// finders come from m_findPackage, which is a sibling file with "F" appended to
				// the path when one exists and otherwise the same package opened again. Only the
				// find package is opened here.
				m_package = new SettingsPackage(value);
				if (FileEx.Exists(value + "F"))
				{
					m_findPackage = new SettingsPackage(value + "F");
				}
				else
				{
					m_findPackage = new SettingsPackage(value);
				}
				m_findPackage.OpenRead();
			}
		}

		public string Name
		{
			get {return m_findPackage.Name;}
		}

		public string Category
		{
			get {return m_findPackage.Category;}
		}

		public string Type
		{
			get {return m_findPackage.Type;}
		}

		public string DisplayCategory
		{
			get {return m_findPackage.DisplayCategory;}
		}

		public string Description
		{
			get {return m_findPackage.Description;}
		}

		public SettingsPackage Package
		{
			get {return m_findPackage;}
		}

		public string[] OrderBefore
		{
			get {return m_findPackage.Order.Before;}
		}

		public string[] OrderAfter
		{
			get {return m_findPackage.Order.After;}
		}

		public bool StoreNeutral
		{
			get
			{
				// On Windows 8 and earlier, a package named exactly "Microsoft Outlook" is never
				// stored neutral, whatever the package says.
				if (WindowsVersion.GetVersion() <= WindowsVersion.Version.Win8 && Name == "Microsoft Outlook")
					return false;
				return m_findPackage.StoreNeutral;
			}
		}

		public bool ApplyNeutral
		{
			get {return m_findPackage.ApplyNeutral;}
		}

		public WindowsVersion.Platform[] SupportedPlatforms
		{
			get {return m_findPackage.SupportedPlatforms;}
		}

		public FeatureList Features
		{
			get
			{
				// these always get built on first get.
				if (m_features == null)
				{
					m_features = new FeatureList();
					foreach (PackageFeature pf in m_findPackage.Features)
					{
						// Only "boolean" features are built. Features of any other type are left
						// out of the list.
						if (pf.Type == "boolean")
						{
							string defaultValue = pf.DefaultValue;
							// An empty default counts as true, so a boolean feature with no
							// default starts out checked.
							bool defaultBoolValue = defaultValue == string.Empty || SettingsConverter.ConvertToBool(defaultValue);
							BooleanFeature feature = new BooleanFeature(pf.Name, defaultBoolValue);
							m_features.AddFeature(feature);
						}
					}
				}
				return m_features;
			}
		}

		public string Icon 
		{
			set {m_icon = value;}
			get {return m_icon;}
		}

		// this can be called after Find.
		public string[] ProcessNamesToKill(bool includeSelfInListToKill, FeatureList features)
		{
			ArrayList list = new ArrayList();
			foreach (PackageProcess process in Package.Processes)
			{
				if (process.Stop)
				{
					string[] ifAnyAreSet = process.IfAnyAreSet;
					bool should;
					// A process with no IfAnyAreSet conditions is always stopped. Otherwise it is
					// stopped when at least one named boolean feature is true. Features that are
					// missing or not boolean are ignored.
					if (ifAnyAreSet.Length == 0)
					{
						should = true;
					}
					else
					{
						should = false;
						foreach (string ifAnyIsSet in ifAnyAreSet)
						{
							Feature feature = features.GetFeature(ifAnyIsSet);
							if (feature != null && feature is BooleanFeature)
							{
								should = ((BooleanFeature)feature).BooleanValue;
								if (should)
									break;
							}
						}
					}
					if (should)
					{
						// Each process is listed three ways so a match can be found however the
						// running process is named. For example, a path ending in "App.exe" gives
						// the full path, "App", and its short 8.3 form.
						string symbolledProcess = m_symbolTable.ReplaceSymbols(process.Process);
						list.Add(symbolledProcess);
						list.Add(PathEx.GetFileNameWithoutExtension(symbolledProcess));
						list.Add(PathEx.Get8dot3FileName(symbolledProcess));
					}
				}
			}
			// "possibleexecutablenames" is a ';' separated list filled in by the finder. Each
			// entry is added as it stands, empty entries included.
			if (includeSelfInListToKill && m_paths.ContainsKey("possibleexecutablenames"))
			{
				string possible = m_paths["possibleexecutablenames"];
				foreach (string possibleName in possible.Split(';'))
				{
					list.Add(possibleName);
				}
			}
			return (string[])list.ToArray(typeof(string));
		}


		public void SetSystemPathDictionary(SystemPathDictionary dictionary)
		{
			foreach (string key in dictionary.Keys)
			{
				m_symbolTable.AddSymbol(key, dictionary[key]);
			}
		}

		public void SetUser(string name)
		{
			if (name == null)
			{
				m_symbolTable.RemoveSymbol("UserName");
			}
			else
			{
				// The name is lower-cased with the invariant culture, so symbols replaced with it
				// do not depend on the machine's culture or the name's casing.
				m_symbolTable.AddSymbol("UserName", name.ToLower(CultureInfo.InvariantCulture));
			}

		}

		public void SetCurrentUser(string name)
		{
			if (name == null)
			{
				m_symbolTable.RemoveSymbol("CurrentUser");
			}
			else
			{
				m_symbolTable.AddSymbol("CurrentUser", name.ToLower(CultureInfo.InvariantCulture));
			}

		}

		protected void AddDefaultSymbols(FeatureList features)
		{
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "WindowsToWindows", "true");
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "Settings", "true");
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "SameToSame", "true");
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "Neutralize", "false");
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "Computer Name", "false");
			m_symbolTable.AddSymbol(PackageFeature.FeaturePrefix + "Admin", User.CurrentUserIsAdmin() ? "true" : "false");

			foreach (Feature feature in features)
			{
				// The caller's feature values are written after the fixed defaults, so a feature
				// with the same name replaces a default such as "Neutralize".
				m_symbolTable[PackageFeature.FeaturePrefix + feature.Name] = SettingsConverter.ConvertToString(feature.Value);
			}
		}

		/// <summary>
		/// An empty names list matches any application, and an empty versions list matches any
		/// version. Both the name test and the version test must pass.
		/// </summary>
		protected bool ShouldDealWith(CaseInsensitiveString[] names, Version[] versions)
		{
			bool nameShouldBeUsed = false;
			bool versionShouldBeUsed = false;
			if (names.Length == 0)
			{
				nameShouldBeUsed = true;
			}
			if (versions.Length == 0)
			{
				versionShouldBeUsed = true;
			}
			foreach (CaseInsensitiveString name in names)
			{
				// "findblockname" is the executable's file name in upper case, set by
				// FindApplication. CaseInsensitiveString makes the comparison ignore case.
				if (name == m_paths["findblockname"])
				{
					nameShouldBeUsed = true;
					break;
				}
			}
			string major = m_paths["major"];
			string minor = m_paths["minor"];
			string build = m_paths["build"];
			string revision = m_paths["revision"];
			// If no version was found ("major" is absent), a non-empty versions list never
			// matches.
			if (major != null)
			{
				foreach (Version version in versions)
				{
					// -1 in any part is a wildcard. Minor also treats 0x7ffffffe as a wildcard.
					// For example, a version of 5 with the rest at -1 matches any found version
					// whose major is "5".
					if ((version.Major == -1) || (major == SettingsConverter.ConvertToString(version.Major)))
					{
						if ((version.Minor == -1) || (version.Minor == 0x7ffffffe) || (minor == SettingsConverter.ConvertToString(version.Minor)))
						{
							if ((version.Build == -1) || (build == SettingsConverter.ConvertToString(version.Build)))
							{
								if ((version.Revision == -1) || (revision == SettingsConverter.ConvertToString(version.Revision)))
								{
									versionShouldBeUsed = true;
									break;
								}
							}
						}
					}
				}
			}
			if (nameShouldBeUsed)
			{
				return versionShouldBeUsed;
			}
			return false;
		}

		/// <summary>
		/// Looks at OS version, if and migrate if features.
		/// </summary>
		/// <param name="scopedItem"></param>
		/// <returns></returns>
		protected bool ShouldDealWith(IScopedItem scopedItem)
		{
			bool shouldDeal = true;

			// if OSVersion specified, should only look in OSVersion for values
			if (shouldDeal)
			{
				// An empty OSVersion matches every OS.
				if (scopedItem.OSVersion != string.Empty)
				{
					if (!WindowsVersion.OSisThisVersion(scopedItem.OSVersion))
					{
						shouldDeal = false;
					}
				}
			}
			
			// if perform if feature, get value from symboltable
			if (shouldDeal)
			{
				if (scopedItem.MigrateIfSet != string.Empty)
				{
					string migrateIfCompoundValue = scopedItem.MigrateIfSet;

					// Features joined with '|' must all be true, so "A|B" needs both A and B. A
					// feature with no symbol counts as false.
					string[] migrateIfValues = migrateIfCompoundValue.Split('|');
					foreach (string migrateIfValue in migrateIfValues)
					{
						string checkBox = PackageFeature.FeaturePrefix + migrateIfValue;
						string value = m_symbolTable[checkBox];
						if (value == null || (!SettingsConverter.ConvertToBool(value)))
						{
							shouldDeal = false;
							break;
						}
					}
				}
			}
			return shouldDeal;
		}

		protected string ConvertStringToElement(string tag)
		{
			return XmlConvert.EncodeLocalName(tag);
		}


		public bool Find()
		{
			// The result is cached once it is found. A failed search runs again on the next call,
			// after resetting the found paths and block.
			if (m_found)
			{
				return m_found;
			}
			m_foundError = string.Empty;
			m_paths = new StringDictionary();
			m_found = false;
			m_foundBlock = null;
			PackageFind[] findBlocks = Package.Finders;
			// A package with no find blocks counts as found, with no paths.
			if (findBlocks.Length == 0)
			{
				m_found = true;
				return m_found;
			}
			// the packageFind defines an app, and all the ways to find it.
			foreach (PackageFind packageFind in findBlocks)
			{
				string operatingSystem = packageFind.OperatingSystem;
				// Blocks for another OS are skipped. Any value other than these three is not
				// filtered.
				switch (operatingSystem)
				{
					case "Windows":
						if (WindowsVersion.IsWindows() == false)
						{
							continue;
						}
						break;
					case "Mac":
						if (WindowsVersion.IsMac() == false)
						{
							continue;
						}
						break;
					case "Linux":
						if (WindowsVersion.IsLinux() == false)
						{
							continue;
						}
						break;
				}

				// find app using finder.
				IAppFinder finder = GetFinder(packageFind);
				if (finder == null)
				{
					// if finder's not found...
					Log.Instance.LogItem(string.Format(m_resources.GetString("UnableToLoadFinder"), packageFind.Method, Package.Name), Log.LogLevel.ERROR);
				}
				else
				{
					// The first block whose finder succeeds wins. Later blocks are not tried.
					m_found = FindApplication(finder, packageFind.Names, packageFind.Locations, packageFind.VersionInformation, m_paths);
					if (m_found)
					{
						m_foundBlock = packageFind;
						if (packageFind.VersionFinders.Length == 0)
						{
							// if no version finders
							// (used by desc specified environment locations)
							IVersionFinder dvf = GetDefaultVersionFinder();
							// Without a default version finder, the application stays found with
							// no version information.
							if (dvf == null)
								break;
							string executable = m_paths["executable"];
							// there's no locations object, but that's what it's for.
							FindApplicationVersion(dvf, executable, new PackageLocation[0], m_paths);
							break;
						}
						// needs to use at least one version finder to find its version,
						// which may be the wrong version
						foreach (PackageVersionFind pvf in packageFind.VersionFinders)
						{
							IVersionFinder versionFinder = GetVersionFinder(pvf);

							if (versionFinder == null)
							{
								// if version finder's not found...

								Log.Instance.LogItem(string.Format(m_resources.GetString("UnableToLoadVersionFinder"), pvf.Method, Package.Name), Log.LogLevel.ERROR);
							}
							else
							{
								string executable = m_paths["executable"];
								// The first version finder that returns results ends the search.
								// If none do, the application still counts as found, with no
								// version information in m_paths.
								if (FindApplicationVersion(versionFinder, executable, pvf.Locations, m_paths))
									return m_found;
							}
						}
						break;
					}
				}
			}
			return m_found;

		}


		public bool Found
		{
			get 
			{
				return m_found;
			}
		}

		public StringDictionary FoundPaths
		{
			get 
			{
				return m_paths;
			}
			set 
			{
				m_paths = value;
			}
		}

		public string Error
		{
			get 
			{
				return m_foundError;
			}
		}

		protected IAppFinder GetFinder(PackageFind packageFind)
		{
			string finderMethod;
			// An empty method falls back to the default plug-in file name.
			if (packageFind.Method == string.Empty)
			{
				finderMethod = Neutralizer.DefaultAppFinderFileName;
			}
			else
			{
				finderMethod = packageFind.Method;
			}
			object finderObject = PluginManager.Instance.GetPlugin(finderMethod, "SettingsPackageLib.IAppFinder");
			// A plug-in that does not implement the interface gives null, and the caller logs
			// this.
			IAppFinder finder = finderObject as IAppFinder;
			return finder;
		}

		protected IAppFinder GetDefaultFinder()
		{
			string finderMethod = Neutralizer.DefaultAppFinderFileName;
			object finderObject = PluginManager.Instance.GetPlugin(finderMethod, "SettingsPackageLib.IAppFinder");
			IAppFinder finder = finderObject as IAppFinder;
			return finder;
		}

		protected IVersionFinder GetVersionFinder(PackageVersionFind packageVersionFind)
		{
			string versionFinderMethod;
			if (packageVersionFind.Method == string.Empty)
			{
				versionFinderMethod = Neutralizer.DefaultVersionFinderFileName;
			}
			else
			{
				versionFinderMethod = packageVersionFind.Method;
			}
			object versionFinderObject = PluginManager.Instance.GetPlugin(versionFinderMethod, "SettingsPackageLib.IVersionFinder");
			IVersionFinder versionFinder = versionFinderObject as IVersionFinder;
			return versionFinder;
		}

		protected IVersionFinder GetDefaultVersionFinder()
		{
			string versionFinderMethod = Neutralizer.DefaultVersionFinderFileName;
			object versionFinderObject = PluginManager.Instance.GetPlugin(versionFinderMethod, "SettingsPackageLib.IVersionFinder");
			IVersionFinder versionFinder = versionFinderObject as IVersionFinder;
			return versionFinder;
		}

		// used by FindApplication
		const string DefaultAppFinderFileName = "AppFinder.dll";
		const string DefaultVersionFinderFileName = "VersionFinder.dll";

		protected bool FindApplication(IAppFinder finder, string[] appNames, PackageLocation[] locations, PackageVersionInformation[] versionInformation, StringDictionary paths)
		{
			// try to find it in one of the location
			// if found, output found state, last found object.
			// found component, executable, version, major, minor, build, revision
			foreach (PackageLocation location in locations)
			{
				// Symbols in the package's locations are replaced in place, so the objects are
				// changed for every later use.
				ReplaceLocationSymbols(location);
			}
			StringDictionary results = null;
			results = finder.Find(Package, appNames, locations, versionInformation);

			// if found != null, append to paths
			if (results.Count != 0)
			{
				foreach (string key in results.Keys)
				{
					paths[key] = results[key];
				}
				m_icon = finder.Icon;

				if (paths.ContainsKey("executable"))
				{
					// This is the value matched against find names by ShouldDealWith.
					paths["findblockname"] = PathEx.GetFileName(paths["executable"]).ToUpper(CultureInfo.InvariantCulture);
				}
				return true;
			}
			// if not found, pass that along.
			return false;
		}

		protected bool FindApplicationVersion(IVersionFinder finder, string executable, PackageLocation[] locations, StringDictionary paths)
		{
			// try to find it in one of the location
			// if found, append found value to paths, return true
			// if not found, pass that along.
			foreach (PackageLocation location in locations)
			{
				ReplaceLocationSymbols(location);
			}
			StringDictionary results = null;
			results = finder.Find(Package, executable, locations, paths);
			// if found != null, append to paths
			if (results.Count != 0)
			{
				foreach (string key in results.Keys)
				{
					paths[key] = results[key];
				}
				return true;
			}
			// if not found, pass that along.
			return false;
		}

		protected void ReplaceLocationSymbols(PackageLocation location)
		{
			location.File = m_symbolTable.ReplaceSymbols(location.File);
			location.Location = m_symbolTable.ReplaceSymbols(location.Location);
		}

		#endregion INeutralizerWithPackage

		#region template pattern
		protected void NeutralizeScopedItem(PlatformNeutralPackage pnp, IScopedItem scopedItem, XmlElement parentElement)
		{
			if (ShouldDealWith(scopedItem))
			{
				if (scopedItem is PackageSetting)
				{
					// Order matters: dictionary keys, locations, defaults and the name all have
					// symbols replaced before the setting is read.
					MapDictionaryEntries(scopedItem as PackageSetting);
					MapLocations(scopedItem as PackageSetting);
					MapDefaults(scopedItem as PackageSetting);
					MapSetting(scopedItem as PackageSetting);
					NeutralizePackageSetting(pnp, scopedItem as PackageSetting, parentElement);
				}
				else if (scopedItem is PackageSettingsList)
				{
					MapLocations(scopedItem as PackageSettingsList);
					MapDefaults(scopedItem as PackageSettingsList);
					NeutralizePackageSettingsList(pnp, scopedItem as PackageSettingsList, parentElement);
				}
				else if (scopedItem is PackageVariable)
				{
					EvaluateVariable(pnp, scopedItem as PackageVariable, parentElement);
				}
			}
		}
		
		protected void NeutralizePackageSetting(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement parentElement)
		{
			// get objects
			// if there were no locations, there will be no objects...
			object[] values = null;
			if (setting.Locations != null)
			{
				// value is only gotten from anything if it's got locations to pull it from.
				// processors should only be used with multiple objects
				if (setting.Locations.Length > 0 || setting.Processor != null)
				{
					values = GetObjects(pnp, setting, parentElement);
				}
			}

			// if there were null objects, use the default loop

			bool wasObjectFromLoop = false;
			bool haveDefaults = false;
			// wasObjectFromLoop is true when there are no values at all, or when at least one
			// value is non-null. Defaults are used only when no value was read or every value read
			// is null.
			if (values == null || (values.Length == 0))
			{
				wasObjectFromLoop = true;
				if (setting.DefaultValues != null && setting.DefaultValues.Length != 0)
				{
					haveDefaults = true;
				}
			}
			else
			{
				foreach (object value in values)
				{
					if (value != null)
					{
						wasObjectFromLoop = true;
						break;
					}
				}
				if (!wasObjectFromLoop && setting.DefaultValues != null && setting.DefaultValues.Length != 0)
				{
					haveDefaults = true;
				}
			}

			// if there's a processor and objects available, process them
			// if there's no processor, but there's one location, it's a simple value, so handle it.
			// if there's no processor, but there's more than one location, evaluate by looking for the non-null one, and go on...
			// if there's no processor and no locations, and there's defaults, handle those.

			PackageProcessor processor = setting.Processor;
			if (processor != null)
			{
				// if defaults, process the defaults -- processor should be able to handle nulls.
				if (haveDefaults)
				{
					// compact defaults into a sibling array
					int i = 0;
					// Only the raw default strings are passed to the processor, in package order.
					object[] defaultValues = new object[setting.DefaultValues.Length];
					foreach (PackageDefaultValue packageDefaultValue in setting.DefaultValues)
					{
						defaultValues[i] = packageDefaultValue.Value;
						i++;
					}
					NeutralizeDefaultAndProcess(pnp, setting, parentElement, defaultValues);
				}
				// or process normally if values
				else if (wasObjectFromLoop)
				{
					NeutralizeAndProcess(pnp, setting, parentElement, values);
				}
			}
			else if (setting.Locations.Length > 0)
			{
				// handle whatever value we got
				if (wasObjectFromLoop)
				{
					// find last non-null value
					object valueObject = null;
					// When more than one location gives a value, the last non-null one wins.
					for (int i = values.Length - 1; i >= 0; i--)
					{
						if (values[i] != null)
						{
							valueObject = values[i];
							break;
						}
					}

					if (valueObject is FileToken)
					{
						NeutralizeFile(pnp, setting, valueObject as FileToken, parentElement);
					}
					else if (valueObject is DirectoryToken)
					{
						NeutralizeDirectory(pnp, setting, valueObject as DirectoryToken, parentElement);
					}
					else if (valueObject is KeyTree)
					{
						NeutralizeTreeSetting(pnp, setting, parentElement, valueObject as KeyTree);
					}
					else
					{
						NeutralizeSimpleSetting(pnp, setting, parentElement, valueObject);
					}
				}
				// handle default
				else if (haveDefaults) 
				{
					// Only the first default is used when there is no processor.
					PackageDefaultValue defaultValue = setting.DefaultValues[0];
					if (defaultValue != null)
					{
						NeutralizeDefaultSetting(pnp, setting, parentElement, defaultValue.Value);
					}
				}
				// nothing
				else
				{
					string handledLocation = setting.Locations[0].Location;
					if (handledLocation == null || (handledLocation.Trim().Length == 0))
					{
						handledLocation = setting.Locations[0].File;
					}
					// if a value was not found, and the setting has no default, throw.
					throw new DebugPackageException(string.Format(m_resources.GetString("FailedToStoreOrApply"), setting.Name, handledLocation));
				}
			}
			else if (setting.Locations.Length == 0)
			{
				// handle default
				if (haveDefaults) 
				{
					PackageDefaultValue defaultValue = setting.DefaultValues[0];
					if (defaultValue != null)
					{
						NeutralizeDefaultSetting(pnp, setting, parentElement, defaultValue.Value);
					}
				}
				// nothing
				// all good - things designed like this have a location with no File to unpack just the default.
			}

			// children
			if (setting.HasChildren)
			{
				// Children are handled even when the setting itself had no value.
				XmlElement element = FindOrCreateElement(pnp, parentElement, setting.Name, setting.Create);
				NeutralizeChildren(pnp, setting, element);
			}
		}

		protected void NeutralizePackageSettingsList(PlatformNeutralPackage pnp, PackageSettingsList settingsList, XmlElement parentElement)
		{
			object[] values = GetObjects(pnp, settingsList, parentElement);

			// if there's one object, it's a key tree.
			// if there's no objects from the get, find the default
			// if there's no default, it's empty which is okay.
			// if we have a keytree now, set the symbols
			KeyTree keyTree = null;
			// there's one, then that's it.
			if (values.Length == 1 && values[0] != null)
			{
				keyTree = values[0] as KeyTree;
			}
			else if (settingsList.DefaultValues.Length > 0)
			{
				// there's defaults, do defaults to key tree, and pass on.
				keyTree = DefaultToTree(settingsList, keyTree);
			}
			// it's earlier been checked that you can't have more than one location.
			if (keyTree != null)
			{
				XmlElement listElement = FindOrCreateSettingsList(pnp, parentElement, settingsList);
				SettingsListToSymbols(pnp, settingsList, listElement, keyTree);
			}
		}

		private void SettingsListToSymbols(PlatformNeutralPackage pnp, PackageSettingsList settingsList, XmlElement listElement, KeyTree results)
		{
			if (settingsList.Type == PackageSettingsList.SettingsListType.Data)
			{
				// Items are numbered from 1.
				int i = 1;
				// foreach value run the children
				foreach (KeyTree.Value value in results.Values)
				{
					// create an item element
					XmlElement neutralElement = GetSettingsListItemElement(listElement, settingsList.Name, value, i);

					// set symbol to item name (ie ONE, TWO --- where name is ONE, two is TWO), set symbol __value
					m_symbolTable.AddSymbol(settingsList.Name, value.Name);
					string valueName = settingsList.Name + ValueSuffix;
					string symbolValue = SettingsConverter.ConvertToString(value.Data);
					m_symbolTable.AddSymbol(valueName, symbolValue);
					if (settingsList.HasChildren)
					{
						NeutralizeChildren(pnp, settingsList, neutralElement);
					}
					m_symbolTable.RemoveSymbol(settingsList.Name);
					m_symbolTable.RemoveSymbol(valueName);

					i++;
				}
			}
			else if (settingsList.Type == PackageSettingsList.SettingsListType.Folder)
			{
				int i = 1;
				// foreach key run the children
				foreach (KeyTree tree in results.SubKeys)
				{
					// create an item element
					XmlElement neutralElement = GetSettingsListItemElement(listElement, settingsList.Name, tree, i);

					// For a folder list, only the subkey name is bound. There is no _value symbol.
					m_symbolTable.AddSymbol(settingsList.Name, SettingsConverter.ConvertToString(tree.Key));
					if (settingsList.HasChildren)
					{
						NeutralizeChildren(pnp, settingsList, neutralElement);
					}
					m_symbolTable.RemoveSymbol(settingsList.Name);

					i++;
				}
			}
		}

		protected void EvaluateVariable(PlatformNeutralPackage pnp, PackageVariable packageVariable, XmlElement parentElement)
		{
			// Locations should try to access stuff in the registry first.
			if (packageVariable.Locations != null)
			{
				for (int i = 0; i < packageVariable.Locations.Length; i++)
				{
					// Symbols in the locations are replaced in place before they are read.
					packageVariable.Locations[i] = MapLocation(packageVariable.Locations[i]);
				}
			}
			// if there's a processor, use it, otherwise just assign the first valid thing...
			PackageProcessor processor = packageVariable.Processor;
			object theValue = null;
			if (processor == null)
			{
				if (packageVariable.Locations != null && packageVariable.Locations.Length > 0)
				{
					object lastValue = null;
					// Every location is read, and the last non-null value wins.
					foreach (PackageLocation location in packageVariable.Locations)
					{
						lastValue = GetLocalSetting(location, packageVariable.Transform, null);
						if (lastValue != null)
						{
							theValue = lastValue;
						}
					}
				}
				else if (packageVariable.Settings != null && packageVariable.Settings.Length > 0)
				{
					object lastValue = null;
					// use the oldest value for variables.
					foreach (PackageSetting setting in packageVariable.Settings)
					{
						lastValue = GetStoredSetting(setting, parentElement);
						if (lastValue != null && packageVariable.Transform != null)
						{
							lastValue = Transform(packageVariable.Transform, setting, lastValue);
						}
						if (lastValue != null)
						{
							theValue = lastValue;
						}
					}
				}
			}
			else
			{
				// if there are locations...
				object[] values = null;
				int count = 0;
				if (packageVariable.Locations.Length > 0)
				{
					values = new object[packageVariable.Locations.Length];
					foreach (PackageLocation location in packageVariable.Locations)
					{
						values[count] = GetLocalSetting(location, null, null);
						count++;
					}
				}
				else if (packageVariable.Settings.Length > 0)
				{
					values = new object[packageVariable.Settings.Length];
					foreach (PackageSetting setting in packageVariable.Settings)
					{
						values[count] = GetStoredSetting(setting, parentElement);
						count++;
					}
				}

				// find processor, and process
				theValue = ProcessVariable(pnp, packageVariable, values);
			}
			// set symbol
			// if we didn't process a location or setting, try to get the default values.
			if (theValue == null && packageVariable.DefaultValues != null && packageVariable.DefaultValues.Length > 0)
			{
				// Symbols in the first default are replaced before it is used.
				theValue = MapDefault(packageVariable.DefaultValues[0]).Value;
			}
			// don't add symbol if name is null, this just got processed to initialize a DebugPackageException object being used for logging
			if (packageVariable.Name != null)
			{
				// Set the symbol if there is a valid value or no symbol exists under this variable's name.
				// this prevents an empty-string symbol set if the variable has no value and no symbol is set prior
				// if a symbol is already set (regardless of value) leave it as-is when no value is present.
				if (theValue != null || m_symbolTable[packageVariable.Name] == null)
					m_symbolTable.AddSymbol(packageVariable.Name, SettingsConverter.ConvertToString(theValue));
			}
		}

		protected object ProcessVariable(PlatformNeutralPackage pnp, PackageVariable variable, object[] theValues)
		{
			// process it!
			object result = null;

			// processors can do anything, we need to get our app back to ourselves if they don't reset
			string originalDirectory = EnvironmentEx.CurrentDirectory;

			try
			{
				string method = variable.Processor.Method;
				ProcessorVariableOptions options = new ProcessorVariableOptions(m_package, null, pnp, theValues, m_symbolTable);
				result = PluginManager.Instance.InvokePluginMethod(
					variable.Processor.Processor, "SettingsPackageLib.IProcessor", method, new object[] { options });
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{
				string error = string.Format(m_resources.GetString("CustomProcessor"),
					variable.Processor.Processor, variable.Processor.Method, e.Message);
				Log.Instance.LogItem(error, Log.LogLevel.ERROR);
			}
			finally
			{
				EnvironmentEx.CurrentDirectory = originalDirectory;
			}
			return result;
		}

		protected void NeutralizeChildren(PlatformNeutralPackage pnp, IPackageSetting setting, XmlElement parentElement)
		{
			// if there's a neutralized element...
			if (parentElement != null)
			{
				// foreach child
				foreach (IScopedItem scopedItem in setting.Children)
				{
					try
					{
						NeutralizeScopedItem(pnp, scopedItem, parentElement);
					}
					catch (DebugPackageException e)
					{
						// in earlier packages, failed to store was bad. it's not anymore.
						// but maybe at least notify the user
						LogDebugPackageException(e, scopedItem, pnp);
					}
					catch (PackageException e)
					{
						// if it was a bad package, we need to know about it, but these are usually ok...
						Log.Instance.LogItem(e.Message.TrimEnd(), Log.LogLevel.ERROR);
					}
				}
			}
		}

		protected object GetLocalSetting(PackageLocation location, PackageTransform transform, IPackageSetting setting)
		{
			// Returns null when nothing is found. The transform runs only on a non-null value.
			object obj = m_accessorMap.Extract(location);
			if (obj != null && transform != null)
			{
				obj = Transform(transform, setting, obj);
			}
			return obj;
		}

		protected virtual string GetStoredSetting(IPackageSetting setting, XmlElement parentElement)
		{
			// find setting node from parent, return inner text.
			string val = null;
			// The setting name is used as an XPath relative to parentElement.
			XmlElement element = parentElement.SelectSingleNode(setting.Name) as XmlElement;
			if (element != null)
			{
				val = element.InnerText;
			}
			return val;
		}

		protected string BuildFilePath(string name)
		{
			StringBuilder builder = new StringBuilder();
			// For example, Category "Office", Name "Word" and name "a.xml" give
			// "Office\Word\a.xml".
			builder.AppendFormat(@"{1}{0}{2}{0}{3}", '\\', Category, Name, name);
			return builder.ToString();
		}

		/// <summary>
		/// Maps key to value, ignoring case. The first matching entry wins, and input with no match
		/// is returned unchanged.
		/// </summary>
		protected string MapKeyThroughDictionary(PackageDictionary dictionary, string stringValue)
		{
			string mappedResult = stringValue;
			CaseInsensitiveString check = (CaseInsensitiveString)stringValue;
			foreach (PackageDictionaryEntry entry in dictionary.Entries)
			{
				if (check == entry.Key)
				{
					mappedResult = entry.Value;
					break;
				}
			}
			return mappedResult;
		}

		/// <summary>
		/// The reverse of MapKeyThroughDictionary: maps value to key, ignoring case, and returns
		/// the input unchanged when nothing matches.
		/// </summary>
		protected string MapValueThroughDictionary(PackageDictionary dictionary, string stringValue)
		{
			string mappedResult = stringValue;
			CaseInsensitiveString check = (CaseInsensitiveString)stringValue;
			foreach (PackageDictionaryEntry entry in dictionary.Entries)
			{
				if (check == entry.Value)
				{
					mappedResult = entry.Key;
					break;
				}
			}
			return mappedResult;
		}

		protected void MapLocations(IPackageSetting setting)
		{
			if (setting.Locations != null)
			{
				for (int i = 0; i < setting.Locations.Length; i++)
				{
					setting.Locations[i] = MapLocation(setting.Locations[i]);
				}
			}
		}

		protected void MapDefaults(IPackageSetting setting)
		{
			if (setting.DefaultValues != null)
			{
				for (int i = 0; i < setting.DefaultValues.Length; i++)
				{
					setting.DefaultValues[i] = MapDefault(setting.DefaultValues[i]);
				}
			}
		}

		protected void MapDictionaryEntries(IPackageSetting setting)
		{
			if (setting.Dictionary != null)
			{
				PackageDictionary dictionary = setting.Dictionary;
				for (int i = 0; i < dictionary.Entries.Length; i++)
				{
					PackageDictionaryEntry entry = dictionary.Entries[i];
					setting.Dictionary.Entries[i] = MapDictionaryEntry(entry);
				}
			}
		}

		// symbols can be in the settings name,
		// so dictionaries don't know how to deal with symbols.
		protected PackageDictionaryEntry MapDictionaryEntry(PackageDictionaryEntry original)
		{
			// Only keys holding a symbol delimiter are rewritten. The entry is changed in place
			// and values are left as they are.
			if (original.Key.IndexOf(SymbolTable.BeginSymbolDelimiter) != -1)
			{
				original.Key = m_symbolTable.ReplaceSymbols(original.Key);
			}
			return original;
		}

		protected PackageSetting MapSetting(PackageSetting original)
		{
			original.Name = m_symbolTable.ReplaceSymbols(original.Name);
			return original;
		}

		protected PackageLocation MapLocation(PackageLocation original)
		{
			original.File = m_symbolTable.ReplaceSymbols(original.File);
			original.Location = m_symbolTable.ReplaceSymbols(original.Location);
			return original;
		}

		protected PackageDefaultValue MapDefault(PackageDefaultValue original)
		{
			original.Value = m_symbolTable.ReplaceSymbols(original.Value);
			return original;
		}

		protected object Transform(PackageTransform transform, IPackageSetting setting, object theValue)
		{
			// transforms can change this directory around on us...
			// processors can do anything, we need to get our app back to ourselves if they don't reset
			string originalDirectory = EnvironmentEx.CurrentDirectory;

			object result = null;
			try
			{
				string method = transform.Method;
				// The transform's method name gets the subclass's suffix, so the store and apply
				// sides can call different methods for the same transform.
				method += TransformSuffix;
				TransformOptions options = new TransformOptions(m_package, setting, theValue, m_symbolTable, PathDictionary);
				result = PluginManager.Instance.InvokePluginMethod(
					transform.Transform, "SettingsPackageLib.ITransform", method, new object[] { options });
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{
				string error = string.Format(m_resources.GetString("CustomProcessor"),
					transform.Transform, transform.Method, e.Message);
				Log.Instance.LogItem(error, Log.LogLevel.ERROR);
			}
			finally
			{
				EnvironmentEx.CurrentDirectory = originalDirectory;
			}
			return result;
		}

		protected void StartPackageProcesses()
		{
			foreach (PackageProcess process in Package.Processes)
			{
				if (process.Start)
				{
					string symbolledProcess = m_symbolTable.ReplaceSymbols(process.Process);
					ExternalProcessLauncher launcher = new ExternalProcessLauncher();
					launcher.Executable = symbolledProcess;
					launcher.Arguments = process.Arguments;
					launcher.LaunchHidden = process.StartHidden;

					try
					{
						launcher.LaunchProcess();
					}
					catch (ThreadAbortException)
					{
						launcher.Cancel();
					}
					catch (ExternalProcessException)
					{
					}
					catch (Win32Exception)
					{
					}
					catch (System.Security.SecurityException)
					{
					}
				}
			}
		}

		protected void KillPackageProcesses(bool includeSelfInListToKill, FeatureList features)
		{
			string[] killNames = ProcessNamesToKill(includeSelfInListToKill, features);
			if (killNames.Length > 0)
			{
				ProcessManipulation manipulator = new ProcessManipulation();
				manipulator.KillProcesses(killNames, ProcessManipulation.KillProcessOptions.Windows);
			}
		}

		protected void LogDebugPackageException(DebugPackageException e, IScopedItem scopedItem, PlatformNeutralPackage pnp)
		{
			// in earlier packages, failed to store was bad. it's not anymore.
			// but maybe at least notify the user
			string error = e.Message.TrimEnd();
			// if the scoped item has a resource id to display, display that...
			PackageSetting setting = scopedItem as PackageSetting;
			if (setting != null && setting.FailLogMessageResourceID != null)
			{
				// A child table is used so the two item symbols do not leak into the shared table.
				SymbolTable itemSymbols = new SymbolTable(m_symbolTable);
				itemSymbols["ScopedItemName"] = scopedItem.Name;
				itemSymbols["ScopedItemPath"] = scopedItem.Path;
				Log.Instance.BeginLocalizedGroup(setting.FailLogMessageResourceID, itemSymbols, Log.LogLevel.ERROR);
				Log.Instance.LogItem(error, Log.LogLevel.WARNING);
				Log.Instance.EndGroup();
			}
			// else use the package message
			else
			{
				Log.Instance.LogItem(error, Log.LogLevel.WARNING);
			}
		}
		#endregion template pattern

		#region template methods
		protected abstract object[] GetObjects(Progression.PlatformNeutralPackage pnp, IPackageSetting setting, XmlElement parentElement);
		protected abstract XmlElement GetSettingsListItemElement(XmlElement parentElement, string settingsListName, KeyTree.Value theValue, int itemNumber);
		protected abstract XmlElement GetSettingsListItemElement(XmlElement parentElement, string settingsListName, KeyTree key, int itemNumber);
		protected abstract XmlElement FindOrCreateSettingsList(Progression.PlatformNeutralPackage pnp, XmlElement parentElement, PackageSettingsList settingsList);
		protected abstract void NeutralizeFile(Progression.PlatformNeutralPackage pnp, PackageSetting setting, Progression.FileToken file, XmlElement settingElement);
		protected abstract void NeutralizeDirectory(Progression.PlatformNeutralPackage pnp, PackageSetting setting, DirectoryToken directory, XmlElement settingElement);
		protected abstract void NeutralizeTreeSetting(Progression.PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, KeyTree keyTree);
		protected abstract void NeutralizeSimpleSetting(Progression.PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object neutralizedObject);
		protected abstract void NeutralizeDefaultSetting(Progression.PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object defaultObject);
		protected abstract string TransformSuffix {get;}
		protected abstract void NeutralizeAndProcess(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object[] theValues);
		protected abstract void NeutralizeDefaultAndProcess(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object[] theValues);
		protected abstract KeyTree DefaultToTree(PackageSettingsList settingsList, KeyTree keyTree);
		protected abstract XmlElement FindOrCreateElement(PlatformNeutralPackage pnp, XmlElement parent, string elementName, bool create);
		#endregion template methods

		#region paths
		public const string FeaturesOption = "Features";
		protected const string NameAttribute = "Name";
		protected const string DataAttribute = "Data";
		protected const string ItemSuffix = "_item";
		protected const string ValueSuffix = "_value";
		protected const string TypeAttribute = "Type";
		protected const string DefaultAttribute = "Default";
		protected SettingsPackage m_package;
		protected SettingsPackage m_findPackage;
		protected Resources m_resources;
		protected SymbolTable m_symbolTable = new SymbolTable();
		protected string m_packagePath;
		protected bool m_found;
		protected StringDictionary m_paths;
		protected string m_foundError;
		protected PackageFind m_foundBlock;
		protected XmlElement m_rootElement;
		protected AccessorMap m_accessorMap;
		#endregion paths

		#region !:stuff
		#region features
		FeatureList m_features = null;
		#endregion features

		#region icon
		string m_icon = null;
		#endregion icon
		#endregion !:stuff
	}
}
