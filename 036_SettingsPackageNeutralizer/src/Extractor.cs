/*
 * Reads the current local values of a settings package and writes them into an XML stream inside a
 * platform neutral package. Extract prepares the shared symbol table, hands it to the accessor
 * map, opens the package and the output stream, starts and then kills the package processes, and
 * passes each scoped item of the matching components to NeutralizeScopedItem. The protected
 * overrides supply the extraction side of the Neutralizer hooks: they read values, convert them to
 * text and append elements under the setting element. Files and directories on fixed drives are
 * also copied into the package. A full disk is logged and rethrown, while other package errors are
 * only logged.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using Tortaza;
using Tortaza.Elevation;
using SettingsPackageLib;

using Progression;
using Progress = Tortaza.Progress;
using ProgressionDesktopLib;

namespace SettingsPackageNeutralizer
{
	#region Extractor Class

	/// <summary>
	/// Extraction counterpart of the Neutralizer base; it shares the base's m_package,
	/// m_symbolTable, m_accessorMap, m_resources and m_rootElement fields with it.
	/// </summary>
	public class Extractor : Neutralizer, IExtractor, INeutralizer
    {
        #region Constructors

        public Extractor() { }

        /// <summary>
        /// The path is passed unchanged to the base constructor.
        /// </summary>
        public Extractor(string path) : base(path) { }

        #endregion

		#region IExtractor INTERFACE METHODS

		/// <summary>
        /// This method neutralizes the setting package and saves the results in the platform neutral package.
        /// </summary>
		/// <param name="settings">The settings that determine the behaviour of the Neutralizer.</param>
		/// <param name="pnp">The package where the results of the Neutralizer are stored.</param>
        public void Extract(Hashtable settings, PlatformNeutralPackage pnp)
		{
            // The settings table must hold a FeatureList under FeaturesOption, since the cast here
            // and at the KillPackageProcesses call depends on it; default symbols are added first
            // and the locale paths follow.
            AddDefaultSymbols((FeatureList)settings[FeaturesOption]);

            //now add the specific paths for the current locale
            this.m_symbolTable.AddSymbols(this.m_paths);

            // Re-initialize the symbol table in the accessor path map with our new values
            this.m_accessorMap.InitializeSymbolTable(this.m_symbolTable);

            // Package for Outlook needs to behave
            // differently under Vista.
            if (WindowsVersion.GetVersion() <= WindowsVersion.Version.Vista)
            {
                // The comparison is exact and case-sensitive, and it applies only when the
                // detected version is Vista or earlier in the enum's order.
                if (this.Name == "Microsoft Outlook")
                {
                    // The symbol key is built from FeaturePrefix plus "Neutralize", so the Outlook
                    // package sees that feature as "false".
                    this.m_symbolTable[PackageFeature.FeaturePrefix + "Neutralize"] = "false";
                }
            }

            // The package is opened for reading before its components are enumerated; both exit
            // paths below close it again after the stream.
            this.m_package.OpenRead();

            this.m_rootElement = pnp.OpenStream(this.Category, this.Name);
            // When the neutral package yields no stream for this category and name, nothing is
            // extracted and no processes are started or killed.
            if (this.m_rootElement == null)
            {
                return;
            }

			// Processes are started and then killed before any component is read, so extraction
			// runs after that start-and-kill sequence.
			this.StartPackageProcesses();

			this.KillPackageProcesses(false, (FeatureList)settings[FeaturesOption]);

            // Iterate over all package components and extract them
            foreach (PackageComponent component in this.m_package.Components)
            {
                // Only components whose names and versions pass ShouldDealWith are extracted; the
                // others are skipped whole.
                if (this.ShouldDealWith(component.Names, component.Versions))
                {
                    // Iterate over all the items that need to be extracted.
                    foreach (IScopedItem scopedItem in component.ScopedItems)
                    {
                        // Each scoped item has its own try block, so a PackageException on one
                        // item is logged and the loop moves on to the next item.
                        try
                        {
                            // Neutralize settings and save them in the output file.
                            this.NeutralizeScopedItem(pnp, scopedItem, this.m_rootElement);
                        }
                        catch (AbortPackageMigrationForUserException)
                        {
                            // An abort for this user stops the whole package at once: the stream
                            // and the package are closed, and the remaining items and components
                            // are skipped.
                            pnp.CloseStream(this.Category, this.Name);
                            this.m_package.Close();
                            return;
                        }
                        catch (DebugPackageException e)
                        {
                            this.LogDebugPackageException(e, scopedItem, pnp);
                        }
                        catch (PackageException pe)
                        {
                            // Log the exception and continue
                            Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                        }
                    }
                }
            }
            
			// The stream is closed before the package, in the same order as on the abort path.
			pnp.CloseStream(this.Category, this.Name);

			this.m_package.Close();
        }

		#endregion
        #region Neutralize Abstract Methods

        /// <summary>
        /// Returns one entry per location in the setting's order, each read through GetLocalSetting
        /// with the setting's transform. For example, three locations give a three-element array
        /// whose index 0 holds the first location's value.
        /// </summary>
        protected override object[] GetObjects(PlatformNeutralPackage pnp, IPackageSetting setting, XmlElement parentElement)
        {
            // Transform objects
            PackageTransform unTransform = setting.Transform;

            int nUnTransformedLocation = 0;
            object[] objectArray = new object[setting.Locations.Length];
            foreach (PackageLocation loc in setting.Locations)
            {
                // A progress step is shown for a file with a location, or for a bare location. A
                // file entry with an empty location shows no step, but it is still read below.
                if (loc.File != string.Empty)
                {
                    if (loc.Location != string.Empty)
                        Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingValueInFile"), loc.File, loc.Location));
                }
                else
                {
                    Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingValue"), loc.Location));
                }

                objectArray[nUnTransformedLocation] = this.GetLocalSetting(loc, unTransform, setting);

                nUnTransformedLocation++;
            }
            return objectArray;
        }

        /// <summary>
        /// Creates a list item element for a list of PackageDefaultValue element.
        /// </summary>
        protected override XmlElement GetSettingsListItemElement(XmlElement parentElement, string settingsListName, KeyTree.Value theValue, int itemNumber)
        {
            // The item element is named after the list with ItemSuffix appended and is attached to
            // the parent before its attributes are set.
            XmlElement newElement = parentElement.OwnerDocument.CreateElement(settingsListName + ItemSuffix);
            parentElement.AppendChild(newElement);

            newElement.SetAttribute(NameAttribute, theValue.Name);

            string convertedName;
            // Null data becomes an empty Data attribute instead of being passed to the converter.
            if (theValue.Data == null)
            {
                convertedName = string.Empty;
            }
            else
            {
                convertedName = SettingsConverter.ConvertToString(theValue.Data);
            }
            newElement.SetAttribute(DataAttribute, convertedName);

            return newElement;
        }

        /// <summary>
        /// Creates a list item element for a list of PackageUserSettingString element.
        /// </summary>
        protected override XmlElement GetSettingsListItemElement(XmlElement parentElement, string settingsListName, KeyTree key, int itemNumber)
        {
            // Key list items carry only the Name attribute, taken from the subkey's converted key;
            // no data is written for them.
            XmlElement newElement = parentElement.OwnerDocument.CreateElement(settingsListName + ItemSuffix);
            parentElement.AppendChild(newElement);

            newElement.SetAttribute(NameAttribute, SettingsConverter.ConvertToString(key.Key));

            return newElement;
        }

        protected override XmlElement FindOrCreateSettingsList(PlatformNeutralPackage pnp, XmlElement parentElement, PackageSettingsList settingsList)
        {
            // Because create is false, FindOrCreateElement always appends a new element here. Its
            // Type attribute names KeyTree so the list can be read back as a tree.
            XmlElement settingElement = FindOrCreateElement(pnp, parentElement, settingsList.Name, false);
            settingElement.SetAttribute(TypeAttribute, typeof(KeyTree).Name);
            return settingElement;
        }

        protected override void NeutralizeFile(PlatformNeutralPackage pnp, PackageSetting setting, FileToken file, XmlElement settingElement)
        {
            // The step message uses the path before its case is corrected on the next line.
            Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingFile"), file.FilePath));

            // The path is normalized to its on-disk casing before it is copied and recorded, so
            // the stored text matches the copied file.
            file.FilePath = PathEx.GetCorrectCaseForPath(file.FilePath);

            // Only files on fixed drives are copied into the package; on other drive types the
            // path is still recorded below, but no content is copied.
            if (Drive.GetDriveType(file.FilePath) == Drive.EDriveType.FIXED)
            {
                try
                {
                    pnp.AddSettingFile(file.FilePath);
                }
                catch (PlatformNeutralPackageOutOfDiskSpaceException pe)
                {
                    Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                    // A full disk is rethrown after logging so that extraction does not keep
                    // trying to copy into the package.
                    throw;
                }
                catch (PlatformNeutralPackageException pe)
                {
                    Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                    // For any other package error the file gets no element at all.
                    // NeutralizeDirectory differs here and still writes the element.
                    return;
                }
            }

            // An unnamed setting takes the file name from the path, and this assignment changes
            // the setting object itself, so later uses see the new name.
            if (setting.Name == string.Empty) setting.Name = PathEx.GetFileName(file.FilePath);
            XmlElement elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
            if (elemenElement != null)
            {
                elemenElement.InnerText = file.FilePath;
                // The Type attribute is the runtime class name of the token, which tells the
                // element apart from plain values.
                elemenElement.SetAttribute(TypeAttribute, file.GetType().Name);
            }
        }

        protected override void NeutralizeDirectory(PlatformNeutralPackage pnp, PackageSetting setting, DirectoryToken directory, XmlElement settingElement)
        {
            Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingDirectory"), directory.Directory));

            // The directory follows the same steps as NeutralizeFile: fix the casing, copy it if
            // it is on a fixed drive, then record the path.
            directory.Directory = PathEx.GetCorrectCaseForPath(directory.Directory);

            if (Drive.GetDriveType(directory.Directory) == Drive.EDriveType.FIXED)
            {
                try
                {
                    pnp.AddSettingDirectory(directory.Directory);
                }
                catch (PlatformNeutralPackageOutOfDiskSpaceException pe)
                {
                    Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                    throw;
                }
                catch (PlatformNeutralPackageException pe)
                {
                    // Unlike NeutralizeFile, execution falls through after a non-disk error, so
                    // the element with the path is still written.
                    Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                }
            }

            if (setting.Name == string.Empty) setting.Name = PathEx.GetFileName(directory.Directory);
            XmlElement elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
            if (elemenElement != null)
            {
                elemenElement.InnerText = directory.Directory;
                elemenElement.SetAttribute(TypeAttribute, directory.GetType().Name);
            }
        }

        protected override void NeutralizeTreeSetting(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, KeyTree keyTree)
        {
            // A null tree writes nothing, not even an empty element.
            if (keyTree != null)
            {
                XmlElement elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
                RecursivelyExtractTree(pnp, elemenElement, keyTree);
                // The top element is marked "Subkey", the same marker that RecursivelyExtractTree
                // puts on nested keys.
                elemenElement.SetAttribute(TypeAttribute, "Subkey");
            }
        }

        /// <summary>
        /// Walks the tree depth first and appends each node's values before its subkeys, so
        /// siblings keep the tree's order.
        /// </summary>
        protected void RecursivelyExtractTree(PlatformNeutralPackage pnp, XmlElement parentElement, KeyTree keyTree)
        {
            foreach (KeyTree.Value value in keyTree.Values)
            {
                // Values with null data are skipped, so the output has no element for them.
                if (value.Data != null)
                {
                    string convertedValue;

                    convertedValue = SettingsConverter.ConvertToString(value.Data);
                    XmlElement valueElement = parentElement.OwnerDocument.CreateElement(ConvertStringToElement(value.Name));
                    // Type records the CLR type name of the data, for example "Int32" for an int
                    // value, next to its converted text.
                    valueElement.SetAttribute(TypeAttribute, value.Data.GetType().Name);
                    valueElement.InnerText = convertedValue;
                    parentElement.AppendChild(valueElement);
                }
            }

            foreach (KeyTree subKey in keyTree.SubKeys)
            {
                // Subkey names are converted to text and then passed through
                // ConvertStringToElement to become element names, just as value names are.
                string keyName = SettingsConverter.ConvertToString(subKey.Key);

                XmlElement keyElement = parentElement.OwnerDocument.CreateElement(ConvertStringToElement(keyName));
                keyElement.SetAttribute(TypeAttribute, "Subkey");
                parentElement.AppendChild(keyElement);

                // Recursion goes as deep as the key tree goes.
                RecursivelyExtractTree(pnp, keyElement, subKey);
            }
        }

        /// <summary>
        /// Picks a converter by the declared setting type; SZ and EXPAND_SZ share one branch, and
        /// so do DATE and DATETIME. Any type not listed returns string.Empty.
        /// </summary>
        protected string ConvertToSettingType(object theObject, PackageSetting.SettingTypeEnum type)
        {
            string retVal = string.Empty;

            switch (type)
            {
                case PackageSetting.SettingTypeEnum.SZ:
                case PackageSetting.SettingTypeEnum.EXPAND_SZ:
                    retVal = SettingsConverter.ConvertToString(theObject);
                    break;
                case PackageSetting.SettingTypeEnum.PATH:
                    retVal = SettingsConverter.ConvertToFilePath(theObject);
                    break;
                case PackageSetting.SettingTypeEnum.BOOLEAN:
                    // Booleans and numbers are first coerced to their typed form and then turned
                    // into text, so the output follows that type's string form.
                    retVal = SettingsConverter.ConvertToString(SettingsConverter.ConvertToBool(theObject));
                    break;
                case PackageSetting.SettingTypeEnum.DWORD:
                    retVal = SettingsConverter.ConvertToString(SettingsConverter.ConvertToNumber(theObject));
                    break;
                case PackageSetting.SettingTypeEnum.DECIMAL:
                    retVal = SettingsConverter.ConvertToString(SettingsConverter.ConvertToDecimal(theObject));
                    break;
                case PackageSetting.SettingTypeEnum.BINARY:
                    retVal = SettingsConverter.ConvertToBinaryString(theObject);
                    break;
                case PackageSetting.SettingTypeEnum.DATE:
                case PackageSetting.SettingTypeEnum.DATETIME:
                    retVal = SettingsConverter.ConvertToString(SettingsConverter.ConvertToDateTime(theObject));
                    break;
            }
            return retVal;
        }

        protected override void NeutralizeSimpleSetting(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object extractedObject)
        {
            // First, map the key to something else if necessary.
            if (setting.Dictionary != null)
            {
                // The dictionary lookup works on the string form of the value, and its result
                // replaces the extracted object. That result is what gets converted, and its
                // runtime type is written at the non-path branch.
                extractedObject = this.MapKeyThroughDictionary(setting.Dictionary, SettingsConverter.ConvertToString(extractedObject));
            }

            // Then, convert it to the setting's type
            string convertedObject = this.ConvertToSettingType(extractedObject, setting.Type);

            // Only set the value if it is not null.
            if (convertedObject != null)
            {
				XmlElement elemenElement = null;

                // If the object is something like a file location, the files in the locations must be stored.
                if (setting.Type == PackageSetting.SettingTypeEnum.PATH)
                {
                    // An empty path writes no element at all for this setting.
                    if (convertedObject != string.Empty)
                    {
                        convertedObject = PathEx.GetCorrectCaseForPath(convertedObject);

                        // A non-empty path always gets an element with its text, even when it does
                        // not exist or is not on a fixed drive. In that case no Type attribute is
                        // set and nothing is copied.
                        elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
                        elemenElement.InnerText = convertedObject;

                        // A file is checked first; a path that is not a file is then tried as a
                        // directory.
                        if (FileEx.Exists(convertedObject) && Drive.GetDriveType(convertedObject) == Drive.EDriveType.FIXED)
                        {
                            Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingFile"), convertedObject));

                            elemenElement.SetAttribute(TypeAttribute, typeof(FileToken).Name);

                            try
                            {
                                pnp.AddSettingFile(convertedObject);
                            }
                            catch (PlatformNeutralPackageOutOfDiskSpaceException pe)
                            {
                                Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                                // As in NeutralizeFile, only a full disk is passed up; any other
                                // error leaves the element and its Type attribute in place.
                                throw;
                            }
                            catch (PlatformNeutralPackageException pe)
                            {
                                Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                            }
                        }
                        else if (Directory.Exists(convertedObject) && Drive.GetDriveType(convertedObject) == Drive.EDriveType.FIXED)
                        {
                            Progress.Instance.Step(string.Format(this.m_resources.GetString("ExtractingDirectory"), convertedObject));

                            elemenElement.SetAttribute(TypeAttribute, typeof(DirectoryToken).Name);
                            try
                            {
                                pnp.AddSettingDirectory(convertedObject);
                            }
                            catch (PlatformNeutralPackageOutOfDiskSpaceException pe)
                            {
                                Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                                throw;
                            }
                            catch (PlatformNeutralPackageException pe)
                            {
                                Log.Instance.LogItem(pe.Message.TrimEnd(new char[0]));
                            }
                        }
                    }
                }
                else
                {
                    // Non-path settings always get an element whose text is the converted value.
                    elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
                    elemenElement.InnerText = convertedObject;
                    elemenElement.SetAttribute(TypeAttribute, extractedObject.GetType().Name);
                }
            }
        }

        protected override void NeutralizeDefaultSetting(PlatformNeutralPackage pnp, PackageSetting setting, XmlElement settingElement, object defaultObject)
        {
            // Defaults go through the same converter as extracted values, but without the
            // dictionary mapping.
            string convertedObject = this.ConvertToSettingType(defaultObject, setting.Type);

            // Only set the value if it is not null.
            if (convertedObject != null)
            {
                XmlElement elemenElement = null;

                elemenElement = FindOrCreateElement(pnp, settingElement, setting.Name, setting.Create);
                // The default is written only when the element has no text. With create true and
                // an element already filled, for example by an earlier value, the default is not
                // applied. With create false a new empty element is appended, which then always
                // takes the default.
                if (elemenElement.InnerText == string.Empty)
                {
                    elemenElement.InnerText = convertedObject;
                    // Default="true" marks elements whose text came from the package's default
                    // rather than from the machine.
                    elemenElement.SetAttribute(DefaultAttribute, "true");
                    elemenElement.SetAttribute(TypeAttribute, defaultObject.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Reuses an existing child only when create is true and the converted name matches one. In
        /// every other case a new child is appended, so with create false two calls for "Foo" give
        /// two sibling "Foo" elements. The converted name is used as an XPath expression, and the
        /// "as" cast yields null when the match is not an element.
        /// </summary>
        protected override XmlElement FindOrCreateElement(PlatformNeutralPackage pnp, XmlElement parentElement, string elementName, bool create)
        {
            string convertedName = ConvertStringToElement(elementName);

            XmlElement element;
            XmlNode xmlNode = parentElement.SelectSingleNode(convertedName);
            if (create && xmlNode != null)
            {
                element = xmlNode as XmlElement;
            }
            else
            {
                element = parentElement.OwnerDocument.CreateElement(ConvertStringToElement(convertedName));
                parentElement.AppendChild(element);
            }

            return element;
        }

        protected override string TransformSuffix
        {
            // Transforms for extraction are picked by this suffix.
            get { return "Extract"; }
        }

        protected override void NeutralizeDefaultAndProcess(
            PlatformNeutralPackage pnp,
            PackageSetting setting,
            XmlElement settingElement,
            object[] theValues)
        {
            // The current directory is saved first because the plugin call may change it; the
            // finally block restores it whatever the plugin does.
            string oldDirectory = EnvironmentEx.CurrentDirectory;

            try
            {
                string method;
                ProcessorExtractOptions args;

                try
                {
                    method = setting.Processor.Method;
                    // The plugin method name is the configured method plus "Extract", for example
                    // "Signature" becomes "SignatureExtract".
                    method += "Extract";

                    args = new ProcessorExtractOptions(this.m_package, setting, pnp, theValues, this.m_symbolTable, settingElement);

                    PluginManager.Instance.InvokePluginMethod(
                        setting.Processor.Processor,
                        "SettingsPackageLib.IProcessor",
                        method,
                        args
                        );
                }
                catch (ThreadAbortException)
                {
                    // A thread abort is passed on rather than logged, so cancelling the thread
                    // still ends the work.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other plugin failure is logged with the processor, the method and the
                    // message, and extraction continues with the next setting.
                    string s = string.Format(this.m_resources.GetString("CustomProcessor"), setting.Processor.Processor, setting.Processor.Method, e.Message);
                    Log.Instance.LogItem(s);
                }
            }
            finally
            {
                EnvironmentEx.CurrentDirectory = oldDirectory;
            }
        }

        /// <summary>
        /// Its body matches NeutralizeDefaultAndProcess step for step.
        /// </summary>
        protected override void NeutralizeAndProcess(
            PlatformNeutralPackage pnp,
            PackageSetting setting,
            XmlElement settingElement,
            object[] theValues)
        {
            string oldDirectory = EnvironmentEx.CurrentDirectory;

            try
            {
                string method;
                ProcessorExtractOptions args;

                try
                {
                    method = setting.Processor.Method;
                    method += "Extract";

                    args = new ProcessorExtractOptions(this.m_package, setting, pnp, theValues, this.m_symbolTable, settingElement);

                    PluginManager.Instance.InvokePluginMethod(
                        setting.Processor.Processor,
                        "SettingsPackageLib.IProcessor",
                        method,
                        args);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    string s = string.Format(this.m_resources.GetString("CustomProcessor"), setting.Processor.Processor, setting.Processor.Method, e.Message);
                    Log.Instance.LogItem(s);
                }
            }
            finally
            {
                EnvironmentEx.CurrentDirectory = oldDirectory;
            }
        }

        protected override KeyTree DefaultToTree(
            PackageSettingsList settingsList,
            KeyTree keyTree)
        {
            // For a Data list, each default becomes a value whose name and data are both the
            // default's text: defaults "a" and "b" give values a=a and b=b in a tree named
            // "defaults".
            if (settingsList.Type == PackageSettingsList.SettingsListType.Data)
            {
                // If this is a value list, create a tree and fill it with the defaults.
                keyTree = new KeyTree("defaults");
                foreach (PackageDefaultValue value in settingsList.DefaultValues)
                {
                    // Each value gets the name of the value and the data of the value
                    keyTree.AddValue(value.Value, value.Value);
                }
            }
            else if (settingsList.Type == PackageSettingsList.SettingsListType.Flat)
            {
                // If this is a flat list, create a tree and add subkeys for the defaults.
                keyTree = new KeyTree("defaults");
                foreach (PackageDefaultValue value in settingsList.DefaultValues)
                {
                    keyTree.AddSubKey(value.Value);
                }
            }

            // List types other than Data and Flat return the tree passed in, unchanged.
            return keyTree;
        }

        #endregion
	}
	#endregion
}
