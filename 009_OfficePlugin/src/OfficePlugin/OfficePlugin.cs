/*
 * Converts Office application settings between the form they are stored in (registry values,
 * dictionary files, binary blobs, folders) and a portable form made of XML elements or KeyTree
 * objects, and performs some machine changes during migration. Most features come as an
 * Extract/Insert pair: transform pairs take a single options.theValue and return the converted
 * value, while processor pairs write XML under options.outputParent on extract and rebuild stored
 * values from the XmlElement in options.theValues on insert. Several inserts act directly on the
 * machine by writing or deleting registry keys, rewriting dictionary files, creating folders or
 * copying shortcut files. MacroSecurityDisable and LoadUserContext register undo callbacks with
 * RollbackHandler so their registry changes can be reverted. The only state held between calls is
 * the lazily built key-name table used by the keybinding conversion.
 */
#region Using directives

using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Resources;

using Microsoft.Win32;
using Progression;
using Tortaza;
using SettingsPackageLib;
using Users;
using System.Drawing;
using ProgressionDesktopLib;
using Paths;

#endregion

namespace OfficePlugin
{
	/// <summary>
	/// Holds no per-call state; each Extract/Insert method works only from the options object it is
	/// given, apart from the cached key-name table further down.
	/// </summary>
	public class OfficePlugin:
		ITransform, IProcessor
	{
        #region constants

        /// <summary>
        /// XML element names shared by each Extract method and its matching Insert method; renaming
        /// one makes Insert stop finding elements that an earlier Extract wrote.
        /// </summary>
        const string CompleteName = "CompleteName";
        const string FirstName = "FirstName";
        const string LastName = "LastName";
        const string CompleteAddress = "CompleteAddress";
        const string StreetName = "StreetName";
        const string City = "City";
        const string State = "State";
        const string ZipCode = "ZipCode";
        const string Country = "Country";
        const string RecentFile = "RecentFile";
        const string AutoCorrectEntry = "AutoCorrectEntry";

        /// <summary>
        /// Element and attribute names of the custom dictionary XML: one Dictionary element per
        /// file, one Word child per line, and an optional Language attribute.
        /// </summary>
        const string Dictionary = "Dictionary";
        const string Word = "Word";
        const string Language = "Language";
        /// <summary>
        /// Prefix of the optional first line of a custom dictionary file; the text after it is kept
        /// as the Language attribute and written back the same way.
        /// </summary>
        const string LanguageIDPrefix = "#LID ";

        /// <summary>
        /// Prefixes of the generated names for numeric keypad keys and function keys, used both
        /// when building names in KeyCodeToString and when parsing them in StringToKeyCode.
        /// </summary>
        const string NumpadPrefix = "Number";
        const string FunctionKeyPrefix = "F";

        #endregion

        #region constructors

        public OfficePlugin()
        {
        }
		#endregion

		#region ACL files only

		/// <summary>
		/// Lists every *.acl file in the token's directory as a value of a new AutoCorrectList
		/// tree, named "1", "2", ... in the order Directory.GetFiles returns them, with the file
		/// path as data.
		/// </summary>
		public Object ACLFilesOnlyExtract(TransformOptions options)
		{
			DirectoryToken theToken = (DirectoryToken)options.theValue;
			KeyTree outputTree = new KeyTree("AutoCorrectList");

			int count = 0;
			foreach (string oneFile in Directory.GetFiles(theToken.Directory, "*.acl"))
			{
				// Pre-increment gives the first file the name "1", so three files become values
				// "1", "2" and "3".
				outputTree.AddValue(SettingsConverter.ConvertToString(++count), oneFile);
			}

			return outputTree;
		}

		/// <summary>
		/// Rebuilds the AutoCorrectList tree with the same value names, passing each stored path
		/// through the path dictionary so it points at the matching location on the target machine.
		/// </summary>
		public Object ACLFilesOnlyInsert(TransformOptions options)
		{
			KeyTree inputTree = (KeyTree)options.theValue;
			KeyTree outputTree = new KeyTree("AutoCorrectList");

			foreach (KeyTree.Value value in inputTree.Values)
			{
				string s = options.pathDictionary.TranslateFile(SettingsConverter.ConvertToString(value.Data));
				outputTree.AddValue(value.Name, s);
			}

			return outputTree;
		}

		#endregion

		#region SetupMigration

		/// <summary>
		/// Returns null, so nothing is carried over for this setting; the work happens only as a
		/// side effect of the Insert method.
		/// </summary>
		public Object SetupMigrationKeyExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Writes migration markers under HKLM when the installed Office version differs from the
		/// version being migrated from, then returns null so no value of its own is stored.
		/// </summary>
		public Object SetupMigrationKeyInsert(TransformOptions options)
		{
			string shortVersion = options.variables["shortversion"];
			string shortVersionToMigrate = options.variables["versionToMigrate"];
			// When both short versions are equal, no registry keys are written.
			if (shortVersion != shortVersionToMigrate)
			{
				// The source version string goes through a decimal conversion and an int cast, so
				// a value that converts to 11.0 is stored as 11.
				int UpgradeVersion = (int)SettingsConverter.ConvertToDecimal(shortVersionToMigrate);

				//Step 1: Migration\Word
				RegistryKeyEx subkey = RegistryEx.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Office\" + shortVersion + @"\Common\Migration\Word");
				// Writes the same UpgradeVersion and a fixed Lang value of 1033 under both the
				// Word and the Common migration subkeys.
				subkey.SetValue(@"UpgradeVersion", UpgradeVersion);
				subkey.SetValue(@"Lang", 1033);
				subkey.Close();

				subkey = RegistryEx.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Office\" + shortVersion + @"\Common\Migration\Common");
				subkey.SetValue(@"UpgradeVersion", UpgradeVersion);
				subkey.SetValue(@"Lang", 1033);
				subkey.Close();
			}
			return null;
		}


		#endregion

		#region Macro Security

		/// <summary>
		/// Sets the current user's Word security Level value to 1 for the given short version and
		/// registers a rollback that restores the earlier value; does nothing when the Security key
		/// does not exist.
		/// </summary>
		public string MacroSecurityDisable(ProcessorVariableOptions options)
		{
			string shortVersion = options.variables.GetSymbol("shortversion");
			RegistryKeyEx masterKey = RegistryEx.CurrentUser.OpenSubKey(
				string.Format(@"Software\Microsoft\Office\{0}\Word\Security", shortVersion), true);
			if (masterKey != null)
			{
				// Null here means the Level value did not exist, which MacroSecurityReset turns
				// into a delete instead of a write.
				object oldLevel = masterKey.GetValue("Level");
				// The old value is captured and the rollback registered before Level is
				// overwritten, so the undo step has the original value to put back.
				RollbackHandler.Instance.RegisterRollbackMethod(
					new MacroSecurityResetDelegate(MacroSecurityReset),
					shortVersion, oldLevel);
				masterKey.SetValue("Level", 1);
				masterKey.Close();
			}
			return null;
		}

		/// <summary>
		/// Signature must match MacroSecurityReset, since RollbackHandler calls it with the
		/// shortVersion and old level passed at registration.
		/// </summary>
		private delegate void MacroSecurityResetDelegate(string shortVersion, object macroSecurity);

		/// <summary>
		/// Rollback callback: reopens the same Security key and either restores the saved Level or
		/// deletes it when none existed before.
		/// </summary>
		protected void MacroSecurityReset(string shortVersion, object macroSecurity)
		{
			RegistryKeyEx masterKey = RegistryEx.CurrentUser.OpenSubKey(
				string.Format(@"Software\Microsoft\Office\{0}\Word\Security", shortVersion), true);
			if (masterKey != null)
			{
				if (macroSecurity == null)
				{
					masterKey.DeleteValue("Level");
				}
				else
				{
					masterKey.SetValue("Level", macroSecurity);
				}
				masterKey.Close();
			}
		}

		#endregion

        #region LoadUserContext

        /// <summary>
        /// Loads the Office registry context only when migrating for another user with the
        /// Neutralize feature on, and schedules its unload through the rollback handler; returns
        /// null.
        /// </summary>
        public string LoadUserContext(ProcessorVariableOptions options)
        {
            // User names are compared case-insensitively, so "Bob" and "BOB" count as the same
            // user and skip the load.
            if (!string.Equals(options.variables[@"UserName"], options.variables[@"CurrentUser"], StringComparison.OrdinalIgnoreCase) && SettingsConverter.ConvertToBool(options.variables[PackageFeature.FeaturePrefix + @"Neutralize"]))
            {
                OfficeRegistryContext officeContext = new OfficeRegistryContext();
                // The unload is registered only after Load reports success, so a failed load
                // leaves nothing to undo.
                if (officeContext.Load())
                {
                    RollbackHandler.Instance.RegisterRollbackMethod(
                        new UnloadUserContextDelegate(UnloadUserContext), officeContext);
                }
            }
            return null;
        }

        private delegate void UnloadUserContextDelegate(OfficeRegistryContext officeContext);

        /// <summary>
        /// Rollback callback that unloads the context; the result of Unload is read but not acted
        /// on.
        /// </summary>
        protected void UnloadUserContext(OfficeRegistryContext officeContext)
        {
            bool success = officeContext.Unload();
        }

        #endregion

        #region IgnoreZoomIfOutOfBounds

        /// <summary>
        /// Passes on zoom values from 1 to 98 as a string and drops any other value by returning
        /// null.
        /// </summary>
        public Object IgnoreZoomIfOutOfBoundsExtract(TransformOptions options)
        {
            long zoomVal = SettingsConverter.ConvertToNumber(options.theValue);
            // Example: 75 passes and becomes "75"; 0, negative values and 100 return null.
            if (zoomVal <= 0 || zoomVal > 98)
            {
                return null;
            }
            else
            {
                return SettingsConverter.ConvertToString(zoomVal);
            }
        }

        /// <summary>
        /// Applies the same 1 to 98 range as the extract side but returns the number as a long
        /// instead of a string.
        /// </summary>
        public Object IgnoreZoomIfOutOfBoundsInsert(TransformOptions options)
        {
            long zoomVal = SettingsConverter.ConvertToNumber(options.theValue);
            if (zoomVal <= 0 || zoomVal > 98)
            {
                return null;
            }
            else
            {
                return zoomVal;
            }
        }
        #endregion

        #region UserName

        /// <summary>
        /// Writes a user element named after the setting, holding the full name plus first and last
        /// name parts split at the first space.
        /// </summary>
        public void UserNameExtract(ProcessorExtractOptions options)
        {
            XmlDocument outputDoc = options.outputParent.OwnerDocument;
            XmlElement userElement = outputDoc.CreateElement(options.setting.Name);
            options.outputParent.AppendChild(userElement);

            // Only the first raw value is used.
            string toExtract = SettingsConverter.ConvertToString(options.theValues[0]);
            XmlElement fullNameElement = outputDoc.CreateElement(CompleteName);
            fullNameElement.InnerText = toExtract;
            userElement.AppendChild(fullNameElement);

            // Splitting into at most two parts keeps everything after the first space together:
            // "Ada King Lovelace" gives FirstName "Ada" and LastName "King Lovelace".
            string[] splitName = toExtract.Split(new char[] { ' ' }, 2);
            // String.Split returns at least one element, so FirstName is written for any name; a
            // name without a space gets no LastName.
            if (splitName.Length > 0)
            {
                XmlElement firstNameElement = outputDoc.CreateElement(FirstName);
                firstNameElement.InnerText = splitName[0];
                userElement.AppendChild(firstNameElement);
                if (splitName.Length > 1)
                {
                    XmlElement lastNameElement = outputDoc.CreateElement(LastName);
                    lastNameElement.InnerText = splitName[1];
                    userElement.AppendChild(lastNameElement);
                }
            }
        }

        /// <summary>
        /// Rebuilds the single name value from the user element, returned as a one-element array.
        /// </summary>
        public Object[] UserNameInsert(ProcessorInsertOptions options)
        {
            XmlElement userElement = options.theValues;
            string returnValue = null;
            // CompleteName wins when present; the parts are used only when it is missing.
            XmlElement fullNameElement = userElement.SelectSingleNode(CompleteName) as XmlElement;
            if (fullNameElement != null)
            {
                returnValue = fullNameElement.InnerText;
            }
            else
            {
                XmlElement firstNameElement = userElement.SelectSingleNode(FirstName) as XmlElement;
                XmlElement lastNameElement = userElement.SelectSingleNode(LastName) as XmlElement;

                // First and last name are joined with one space; if only one part exists it is
                // used alone, and with neither the result is null.
                if (firstNameElement != null)
                {
                    returnValue = firstNameElement.InnerText;
                    if (lastNameElement != null)
                    {
                        returnValue = returnValue + " " + lastNameElement.InnerText;
                    }
                }
                else if (lastNameElement != null)
                {
                    returnValue = lastNameElement.InnerText;
                }
            }
            return new object[] { returnValue };
        }

        #endregion

        #region UserAddress

        /// <summary>
        /// Writes a user element holding the full address text and, when the text matches the
        /// expected layout, separate street, city, state, zip and country elements.
        /// </summary>
        public void UserAddressExtract(ProcessorExtractOptions options)
        {
            XmlDocument outputDoc = options.outputParent.OwnerDocument;
            XmlElement userElement = outputDoc.CreateElement(options.setting.Name);
            options.outputParent.AppendChild(userElement);

            // The complete address is always written first, so UserAddressInsert will read this
            // element rather than the parts.
            XmlElement addressElement = outputDoc.CreateElement(CompleteAddress);
            addressElement.InnerText = SettingsConverter.ConvertToString(options.theValues[0]);
            userElement.AppendChild(addressElement);

            // Multiline mode lets ^ and $ match at line breaks; for "12 Main St\nSpringfield, IL
            // 62704 USA" the groups are street "12 Main St", city "Springfield", state "IL",
            // zipcode "62704" and country "USA".
            Regex regExp = new Regex(@"^(?<street>.*)\n(?<city>[^,\n]*),\s*(?<state>[^\s]*)\s*(?<zipcode>[^\s]*)\s*(?<country>.*)$", RegexOptions.Multiline);
            // The raw value is cast straight to string here, while the element above was filled
            // through SettingsConverter.
            Match m = regExp.Match((string)options.theValues[0]);
            if (m.Success)
            {
                XmlElement streetElement = outputDoc.CreateElement(StreetName);
                streetElement.InnerText = m.Groups["street"].Value;
                userElement.AppendChild(streetElement);

                XmlElement cityElement = outputDoc.CreateElement(City);
                cityElement.InnerText = m.Groups["city"].Value;
                userElement.AppendChild(cityElement);

                XmlElement stateElement = outputDoc.CreateElement(State);
                stateElement.InnerText = m.Groups["state"].Value;
                userElement.AppendChild(stateElement);

                XmlElement zipcodeElement = outputDoc.CreateElement(ZipCode);
                zipcodeElement.InnerText = m.Groups["zipcode"].Value;
                userElement.AppendChild(zipcodeElement);

                XmlElement countryElement = outputDoc.CreateElement(Country);
                countryElement.InnerText = m.Groups["country"].Value;
                userElement.AppendChild(countryElement);
            }
            else
            {
                // When the pattern does not match, another CompleteAddress element with the full
                // text is appended and no part elements are written.
                XmlElement completeAddressElement = outputDoc.CreateElement(CompleteAddress);
                completeAddressElement.InnerText = SettingsConverter.ConvertToString(options.theValues[0]);
                userElement.AppendChild(completeAddressElement);
            }
        }

        /// <summary>
        /// Rebuilds the address string from the XML, returned as a one-element array.
        /// </summary>
        public Object[] UserAddressInsert(ProcessorInsertOptions options)
        {
            XmlElement addressElement = options.theValues;
            string returnValue = null;
            // CompleteAddress wins when present; the parts are only joined when it is missing.
            XmlElement completeAddressElement = addressElement.SelectSingleNode(CompleteAddress) as XmlElement;
            if (completeAddressElement != null)
            {
                returnValue = completeAddressElement.InnerText;
            }
            else
            {
                XmlElement streetElement = addressElement.SelectSingleNode(StreetName) as XmlElement;
                XmlElement cityElement = addressElement.SelectSingleNode(City) as XmlElement;
                XmlElement stateElement = addressElement.SelectSingleNode(State) as XmlElement;
                XmlElement zipcodeElement = addressElement.SelectSingleNode(ZipCode) as XmlElement;
                XmlElement countryElement = addressElement.SelectSingleNode(Country) as XmlElement;

                // Parts are joined with newlines in the order street, city, state, zip, country,
                // skipping missing ones; city "Springfield" and zip "62704" alone give
                // "\nSpringfield\n62704".
                returnValue = string.Empty;
                if (streetElement != null)
                {
                    returnValue = streetElement.InnerText;
                }
                if (cityElement != null)
                {
                    returnValue = returnValue + "\n" + cityElement.InnerText;
                }
                if (stateElement != null)
                {
                    returnValue = returnValue + "\n" + stateElement.InnerText;
                }
                if (zipcodeElement != null)
                {
                    returnValue = returnValue + "\n" + zipcodeElement.InnerText;
                }
                if (countryElement != null)
                {
                    returnValue = returnValue + "\n" + countryElement.InnerText;
                }
            }
            return new object[] { returnValue };
        }

        #endregion

        #region RecentFiles

        /// <summary>
        /// Writes one RecentFile element per value of the recent-files tree; nothing is written
        /// when the first raw value is not a KeyTree.
        /// </summary>
        public void RecentFilesExtract(ProcessorExtractOptions options)
        {
            KeyTree tree = options.theValues[0] as KeyTree;
            if (tree != null)
            {
                XmlDocument doc = options.outputParent.OwnerDocument;

                XmlElement outputRoot = doc.CreateElement(options.setting.Name);
                options.outputParent.AppendChild(outputRoot);
                foreach (KeyTree.Value value in tree.Values)
                {
                    XmlElement recent = doc.CreateElement(RecentFile);
                    // Each value's data is the folder and its name is the file, so data "C:\Docs"
                    // with name "a.doc" becomes "C:\Docs\a.doc".
                    recent.InnerText = PathEx.Combine((string)value.Data, value.Name);
                    outputRoot.AppendChild(recent);
                }
            }
        }

        /// <summary>
        /// Rebuilds a tree of recent files from the RecentFile elements, keeping only files that
        /// exist after path translation.
        /// </summary>
        public object[] RecentFilesInsert(ProcessorInsertOptions options)
        {
            XmlElement element = options.theValues;
            KeyTree newTree = new KeyTree("root");
            foreach (XmlElement elem in element.SelectNodes(RecentFile))
            {
                // Paths are translated to the target machine first, and a file missing there is
                // skipped rather than listed.
                string path = options.pathDictionary.TranslateFile(elem.InnerText);
                if (FileEx.Exists(path))
                {
                    // Files are added as subkeys named by the full path, not as folder/name value
                    // pairs as they were read on extract.
                    newTree.AddSubKey(path);
                }
            }
            return new object[] { newTree };
        }

        #endregion

        #region AutoCorrectEntries

        /// <summary>
        /// Writes one AutoCorrectEntry element per tree value, with the value name as the Name
        /// attribute and the data as text.
        /// </summary>
        public void AutoCorrectEntriesExtract(ProcessorExtractOptions options)
        {
            KeyTree tree = options.theValues[0] as KeyTree;
            if (tree != null)
            {
                XmlDocument doc = options.outputParent.OwnerDocument;

                XmlElement outputRoot = doc.CreateElement(options.setting.Name);
                options.outputParent.AppendChild(outputRoot);
                foreach (KeyTree.Value value in tree.Values)
                {
                    // Values whose data is exactly "*" are left out.
                    if ((string)value.Data != "*")
                    {
                        XmlElement recent = doc.CreateElement(AutoCorrectEntry);
                        recent.SetAttribute("Name", value.Name);
                        recent.InnerText = (string)value.Data;
                        outputRoot.AppendChild(recent);
                    }
                }
            }
        }

        /// <summary>
        /// Turns each AutoCorrectEntry element back into a value with the Name attribute as name
        /// and the text as data.
        /// </summary>
        public object[] AutoCorrectEntriesInsert(ProcessorInsertOptions options)
        {
            XmlElement element = options.theValues;
            KeyTree newTree = new KeyTree("root");
            foreach (XmlElement elem in element.SelectNodes(AutoCorrectEntry))
            {
                newTree.AddValue(elem.GetAttribute("Name"), elem.InnerText);
            }
            return new object[] { newTree };
        }

        #endregion

        #region AutoExceptions

        /// <summary>
        /// Shared by the exception-list features: writes one element, named by the caller, per
        /// subkey name of the tree; returns false and writes nothing when the tree is null.
        /// </summary>
        public bool AutoExceptionsExtract(KeyTree autoExceptionsTree, string autoExceptionElementName, IPackageSetting setting, XmlElement output)
        {
            if (autoExceptionsTree != null)
            {
                XmlElement root = output.OwnerDocument.CreateElement(setting.Name);
                output.AppendChild(root);
                // Only subkey names are carried; values or nested content under the subkeys are
                // not read.
                foreach (KeyTree value in autoExceptionsTree.SubKeys)
                {
                    XmlElement ae = output.OwnerDocument.CreateElement(autoExceptionElementName);
                    ae.InnerText = value.Key;
                    root.AppendChild(ae);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a tree with one subkey per element of the given name, reversing
        /// AutoExceptionsExtract.
        /// </summary>
        public KeyTree AutoExceptionsInsert(XmlElement autoExceptionsText, string autoExceptionElementName)
        {
            KeyTree tree = new KeyTree("root");
            foreach (XmlElement elem in autoExceptionsText.SelectNodes(autoExceptionElementName))
            {
                tree.AddSubKey(elem.InnerText);
            }
            return tree;
        }

        #endregion

        #region FirstLetterExceptions

        /// <summary>
        /// Routes the first raw value through the shared exception-list writer with the element
        /// name FirstLetterException; the result flag is not used.
        /// </summary>
        public void FirstLetterExceptionsExtract(ProcessorExtractOptions options)
        {
            this.AutoExceptionsExtract(options.theValues[0] as KeyTree, "FirstLetterException", options.setting, options.outputParent);
        }

        /// <summary>
        /// The rebuilt tree is returned as the single element of the result array.
        /// </summary>
        public object[] FirstLetterExceptionsInsert(ProcessorInsertOptions options)
        {
            return new object[] { this.AutoExceptionsInsert(options.theValues, "FirstLetterException") };
        }

        #endregion

        #region TwoInitialCapsExceptions

        /// <summary>
        /// Same flow as the first-letter exceptions, using TwoInitialCapsException as element name.
        /// </summary>
        public void TwoInitialCapsExceptionsExtract(ProcessorExtractOptions options)
        {
            this.AutoExceptionsExtract(options.theValues[0] as KeyTree, "TwoInitialCapsException", options.setting, options.outputParent);
        }

        public object[] TwoInitialCapsExceptionsInsert(ProcessorInsertOptions options)
        {
            return new object[] { this.AutoExceptionsInsert(options.theValues, "TwoInitialCapsException") };
        }

        #endregion

        #region OtherCorrectionsExceptions

        /// <summary>
        /// Same flow as the first-letter exceptions, using OtherCorrectionsException as element
        /// name.
        /// </summary>
        public void OtherCorrectionsExceptionsExtract(ProcessorExtractOptions options)
        {
            this.AutoExceptionsExtract(options.theValues[0] as KeyTree, "OtherCorrectionsException", options.setting, options.outputParent);
        }

        public object[] OtherCorrectionsExceptionsInsert(ProcessorInsertOptions options)
        {
            return new object[] { this.AutoExceptionsInsert(options.theValues, "OtherCorrectionsException") };
        }

        #endregion

        #region HangulAndAlphabetExceptions

        /// <summary>
        /// Same flow as the first-letter exceptions, using HangulAndAlphabetException as element
        /// name.
        /// </summary>
        public void HangulAndAlphabetExceptionsExtract(ProcessorExtractOptions options)
        {
            this.AutoExceptionsExtract(options.theValues[0] as KeyTree, "HangulAndAlphabetException", options.setting, options.outputParent);
        }

        public object[] HangulAndAlphabetExceptionsInsert(ProcessorInsertOptions options)
        {
            return new object[] { this.AutoExceptionsInsert(options.theValues, "HangulAndAlphabetException") };
        }

        #endregion

        #region CustomDictionaries

        /// <summary>
        /// Returns the custom dictionary folder under the user's application data: Microsoft\UProof
        /// for major version "12", Microsoft\Proof for any other, creating it when missing.
        /// </summary>
        private string GetDictionaryPath(string majorVersion)
        {
            string dictionaryPath = null;
            if (majorVersion == "12")
            {
                dictionaryPath = PathEx.Combine(PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), "Microsoft"), "UProof");
            }
            else
            {
                dictionaryPath = PathEx.Combine(PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), "Microsoft"), "Proof");
            }

            // Creating the folder here means callers can write dictionary files into it right
            // away.
            if (!Directory.Exists(dictionaryPath))
            {
                Directory.CreateDirectory(dictionaryPath);
            }
            return dictionaryPath;
        }

        /// <summary>
        /// Major version "12" uses the "1.0" Custom Dictionaries key; every other version uses the
        /// key without it.
        /// </summary>
        private string GetDictionaryRegistryPath(string majorVersion)
        {
            if (majorVersion == "12")
            {
                return @"Software\Microsoft\Shared Tools\Proofing Tools\1.0\Custom Dictionaries";
            }
            else
            {
                return @"Software\Microsoft\Shared Tools\Proofing Tools\Custom Dictionaries";
            }
        }

        /// <summary>
        /// Reads the user's registered custom dictionaries from the version-specific registry key
        /// and writes a Dictionary element with its words for each one; nothing is written when the
        /// key does not exist.
        /// </summary>
        public void CustomDictionariesExtract(ProcessorExtractOptions options)
        {
            RegistryKeyEx customDictKeys = RegistryEx.CurrentUser.OpenSubKey(GetDictionaryRegistryPath(options.variables["major"]), false);
            if (customDictKeys != null)
            {
                XmlDocument doc = options.outputParent.OwnerDocument;

                XmlElement outputRoot = doc.CreateElement(options.setting.Name);
                options.outputParent.AppendChild(outputRoot);
                foreach (string dictValue in customDictKeys.GetValueNames())
                {
                    // Skips the "_state" companion values and the UpdateComplete flag that
                    // CustomDictionariesInsert writes for version 12, so only dictionary entries
                    // are read.
                    if (!dictValue.EndsWith("_state") && dictValue != "UpdateComplete")
                    {
                        // Values that are not strings are ignored.
                        string dictionary = customDictKeys.GetValue(dictValue) as string;
                        if (dictionary != null)
                        {
                            string dictionaryName;
                            // A registry entry may be a full path or just a file name; a name that
                            // is not an existing file is resolved inside the dictionary folder, so
                            // "custom.dic" is read from the Proof or UProof folder.
                            if (FileEx.Exists(dictionary))
                            {
                                dictionaryName = PathEx.GetFileName(dictionary);
                            }
                            else
                            {
                                dictionaryName = dictionary;
                                dictionary = PathEx.Combine(GetDictionaryPath(options.variables["major"]), dictionary);
                            }

                            //Create the <Dictionary> element
                            XmlElement dictionaryElement = doc.CreateElement(Dictionary);
                            // Only the file name is stored, so insert can place the dictionary in
                            // the target machine's own dictionary folder.
                            dictionaryElement.SetAttribute("Name", dictionaryName);

                            //Store the words in the custom dictionary
                            this.StoreWordsFromCustomDictionary(dictionaryElement, dictionary);

                            outputRoot.AppendChild(dictionaryElement);
                        }
                    }
                }
                customDictKeys.Close();
            }
        }

        /// <summary>
        /// Adds one Word element per line of the dictionary file, turning a leading "#LID " line
        /// into the Language attribute; a missing file adds nothing.
        /// </summary>
        public void StoreWordsFromCustomDictionary(XmlElement dictionaryElement, string pathToDictionary)
        {
            try
            {
                if (FileEx.Exists(pathToDictionary))
                {
                    using (StreamReader reader = new StreamReaderEx(pathToDictionary))
                    {
                        string wordLine;
                        bool firstLine = true;
                        while ((wordLine = reader.ReadLine()) != null)
                        {
                            // Only the first line is tested for the language prefix; a "#LID "
                            // line further down is stored as an ordinary word.
                            if (firstLine)
                            {
                                firstLine = false;
                                if (wordLine.StartsWith(LanguageIDPrefix))
                                {
                                    dictionaryElement.SetAttribute(Language, wordLine.Substring(LanguageIDPrefix.Length));
                                    // The language line is consumed so it does not also appear as
                                    // a word.
                                    continue;
                                }
                            }

                            XmlElement wordElement = dictionaryElement.OwnerDocument.CreateElement(Word);
                            wordElement.InnerText = wordLine;
                            dictionaryElement.AppendChild(wordElement);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // Only access-denied errors are logged and swallowed, leaving the element with
                // whatever words were read; other exceptions propagate.
                Resources resources = new Resources(@"OfficePlugin.MyResources", GetType().Assembly);
                Log.Instance.LogItem(string.Format(resources.GetString("UnableToOpenDictionary"), pathToDictionary, e.Message.TrimEnd(new char[0])), Log.LogLevel.Error);
            }
        }

        /// <summary>
        /// Writes each dictionary from the XML into the target dictionary folder and registers any
        /// file not already listed under the next free number in the dictionary registry key.
        /// </summary>
        public object[] CustomDictionariesInsert(ProcessorInsertOptions options)
        {
            XmlElement outputElement = options.theValues;

            // Also creates the dictionary folder if it does not exist yet.
            string dictPath = GetDictionaryPath(options.variables["major"]);

            // Registered dictionaries are numbered values "1", "2", ... with no gaps expected; the
            // scan below stops at the first missing number.
            int dictionaryNumber = 1;
            ArrayList alreadyHas = new ArrayList();
            // CreateSubKey opens the key or creates it, so the loop below works on a fresh machine
            // too.
            RegistryKeyEx newKeyEx = RegistryEx.CurrentUser.CreateSubKey(GetDictionaryRegistryPath(options.variables["major"]));
            string value;
            // Example: values "1" and "2" exist, so both are recorded and dictionaryNumber ends at
            // 3, the number the first new dictionary gets.
            while ((value = (string)newKeyEx.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}", dictionaryNumber))) != null)
            {
                // Bare file names are resolved against the dictionary folder so they compare equal
                // to the full paths built below.
                if (!FileEx.Exists(value))
                {
                    value = PathEx.Combine(dictPath, value);
                }
                // Comparison is case-insensitive through invariant lower case, so "Custom.DIC" and
                // "custom.dic" count as the same file.
                alreadyHas.Add(value.ToLower(CultureInfo.InvariantCulture));
                dictionaryNumber++;
            }

            foreach (XmlElement elementToExport in outputElement.SelectNodes(Dictionary))
            {
                // The stored name is joined onto the target folder, which is why IsWithinFolder is
                // checked next.
                string dictionaryName = PathEx.Combine(dictPath, elementToExport.GetAttribute("Name"));
                // A name that resolves outside the dictionary folder, such as "..\x.dic", is
                // skipped and no file is written for it.
                if (!IsWithinFolder(dictPath, dictionaryName))
                {
                    continue;
                }
                // The file is rewritten even when it is already registered; only registration
                // depends on the check below.
                this.ApplyWordsFromCustomDictionary(elementToExport, dictionaryName, options.variables["major"] == "12");
                // Only dictionaries not already listed get a new number, so existing entries keep
                // their numbers.
                if (!alreadyHas.Contains(dictionaryName.ToLower(CultureInfo.InvariantCulture)))
                {
                    newKeyEx.SetValue(string.Format(CultureInfo.InvariantCulture, "{0}", dictionaryNumber), dictionaryName);
                    if (options.variables["major"] == "12")
                    {
                        // Version 12 also gets a "{n}_state" binary value beside each new entry,
                        // written as a fixed four-byte array.
                        newKeyEx.SetValue(string.Format(CultureInfo.InvariantCulture, "{0}_state", dictionaryNumber), new byte[] { 1, 0, 0, 0 });
                    }
                    dictionaryNumber++;
                }
            }

            if (options.variables["major"] == "12")
            {
                // For version 12 the value just past the last number is removed if present, so the
                // numbered list ends where the scan above would stop; false suppresses an error
                // when it is absent.
                newKeyEx.DeleteValue(string.Format(CultureInfo.InvariantCulture, "{0}", dictionaryNumber), false);
                newKeyEx.SetValue(@"UpdateComplete", 1);
            }

            newKeyEx.Close();
            return null;
        }

        /// <summary>
        /// Tests whether path resolves to a location inside folder, comparing full paths
        /// case-insensitively.
        /// </summary>
        private static bool IsWithinFolder(string folder, string path)
        {
            // Appending a separator prevents prefix matches on sibling folders: "C:\A\Proof\" does
            // not match "C:\A\ProofOther\x.dic".
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Overwrites the dictionary file with the optional "#LID " language line followed by one
        /// word per line, mirroring StoreWordsFromCustomDictionary.
        /// </summary>
        public void ApplyWordsFromCustomDictionary(XmlElement dictionaryElement, string pathToDictionary, bool unicodeDictionaries)
        {
            try
            {
                // Version 12 dictionaries are written as UTF-16 and all others in the system
                // ANSI code page.
                using (StreamWriter writer = new StreamWriterEx(pathToDictionary, false, unicodeDictionaries ? Encoding.Unicode : Encoding.Default))
                {
                    // The language line is written only when the attribute exists, so a dictionary
                    // read without one round-trips without it.
                    if (dictionaryElement.HasAttribute(Language))
                    {
                        writer.WriteLine(LanguageIDPrefix + dictionaryElement.GetAttribute(Language));
                    }
                    //Write words
                    foreach (XmlElement wordElement in dictionaryElement.SelectNodes(Word))
                    {
                        writer.WriteLine(wordElement.InnerText);
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Resources resources = new Resources(@"OfficePlugin.MyResources", GetType().Assembly);
                Log.Instance.LogItem(string.Format(resources.GetString("UnableToOpenDictionary"), pathToDictionary, e.Message.TrimEnd(new char[0])), Log.LogLevel.Error);
            }
        }

        #endregion

        #region ShowAnyMetaChar

        /// <summary>
        /// Collapses several boolean raw values into one: true when any of them is true, false
        /// otherwise, written as a bool-typed element.
        /// </summary>
        public void ShowAnyMetaCharExtract(ProcessorExtractOptions options)
        {
            bool anyA = false;
            // The raw values must all be bools; the loop stops at the first true.
            foreach (bool aValue in (object[])options.theValues)
            {
                if (aValue)
                {
                    anyA = true;
                    break;
                }
            }
            XmlDocument doc = options.outputParent.OwnerDocument;
            XmlElement outputElem = doc.CreateElement(options.setting.Name);
            outputElem.SetAttribute("Type", typeof(bool).Name);
            outputElem.InnerText = SettingsConverter.ConvertToString(anyA);
            options.outputParent.AppendChild(outputElem);
        }

        /// <summary>
        /// Returns null, so the combined value is not written back.
        /// </summary>
        public object[] ShowAnyMetaCharInsert(ProcessorInsertOptions options)
        {
            return null;
        }

        #endregion

        #region KeyBindings

        /// <summary>
        /// Writes a key binding element with Name, Category and one or two Key elements decoded
        /// from the raw key codes; nothing is written unless the name and first key code are
        /// present.
        /// </summary>
        public void KeyBindingsExtract(ProcessorExtractOptions options)
        {
            if (options.theValues[1] != null && options.theValues[2] != null)
            {
                XmlDocument keyDoc = options.outputParent.OwnerDocument;
                XmlElement keyElement = keyDoc.CreateElement(options.setting.Name);
                options.outputParent.AppendChild(keyElement);

                // Raw value layout: [0] category, [1] name, [2] first key code, [3] optional
                // second key code.
                int keyCode = (int)options.theValues[2];

                XmlElement nameElement = keyDoc.CreateElement("Name");
                nameElement.InnerText = SettingsConverter.ConvertToString(options.theValues[1]);
                keyElement.AppendChild(nameElement);

                XmlElement categoryElement = keyDoc.CreateElement("Category");
                categoryElement.InnerText = SettingsConverter.ConvertToString(options.theValues[0]);
                keyElement.AppendChild(categoryElement);

                XmlElement kbd1Element = keyDoc.CreateElement("Key");
                // The low byte is the key and bits 0x400, 0x200 and 0x100 are Alt, Ctrl and Shift:
                // 595 gives key 83 ("S") with UseCtrl true and the other two false.
                kbd1Element.InnerText = KeyCodeToString(keyCode & 0xff);
                kbd1Element.SetAttribute("UseAlt", (keyCode & 0x400) > 0 ? "true" : "false");
                kbd1Element.SetAttribute("UseCtrl", (keyCode & 0x200) > 0 ? "true" : "false");
                kbd1Element.SetAttribute("UseShift", (keyCode & 0x100) > 0 ? "true" : "false");
                keyElement.AppendChild(kbd1Element);

                if (options.theValues[3] != null)
                {
                    int keyCode2 = (int)options.theValues[3];
                    // A second code of 0xff means there is no second key, so no element is written
                    // for it.
                    if (keyCode2 != 0xff)
                    {
                        XmlElement keyElement2 = keyDoc.CreateElement("Key");
                        keyElement2.InnerText = KeyCodeToString(keyCode2 & 0xff);
                        keyElement2.SetAttribute("UseAlt", (keyCode2 & 0x400) > 0 ? "true" : "false");
                        keyElement2.SetAttribute("UseCtrl", (keyCode2 & 0x200) > 0 ? "true" : "false");
                        keyElement2.SetAttribute("UseShift", (keyCode2 & 0x100) > 0 ? "true" : "false");
                        keyElement.AppendChild(keyElement2);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the raw key binding values from the XML, returning null when the first key
        /// cannot be turned into a code.
        /// </summary>
        public object[] KeyBindingsInsert(ProcessorInsertOptions options)
        {
            // Result layout matches the extract side: [0] category, [1] name, [2] first key code,
            // [3] second key code, plus [4] set to true.
            object[] theReturn = new object[5];
            theReturn[4] = true;

            XmlElement element = options.theValues;
            XmlElement item = element.SelectSingleNode("Name") as XmlElement;
            theReturn[1] = item.InnerText;
            item = element.SelectSingleNode("Category") as XmlElement;
            theReturn[0] = item.InnerText;

            XmlNodeList keyNodes = element.SelectNodes("Key");
            // 0xff marks "no key"; it stays in place when the first Key element is missing or
            // names an unknown key.
            theReturn[2] = (int)0xff;
            if (keyNodes.Count > 0)
            {
                item = keyNodes[0] as XmlElement;
                // Modifier bits are added to the key code: "S" with UseCtrl true gives 83 + 0x200
                // = 595, the reverse of the extract example.
                int keyCode = StringToKeyCode(item.InnerText);
                if (keyCode != -1)
                {
                    if (item.GetAttribute("UseAlt") == "true")
                    {
                        keyCode += 0x400;
                    }
                    if (item.GetAttribute("UseCtrl") == "true")
                    {
                        keyCode += 0x200;
                    }
                    if (item.GetAttribute("UseShift") == "true")
                    {
                        keyCode += 0x100;
                    }
                    theReturn[2] = keyCode;
                }
            }
            // The second key defaults to 255, the same "no key" marker the extract side skips.
            theReturn[3] = 255;
            if (keyNodes.Count > 1)
            {
                item = keyNodes[1] as XmlElement;
                int keyCode = StringToKeyCode(item.InnerText);
                if (keyCode != -1)
                {
                    if (item.GetAttribute("UseAlt") == "true")
                    {
                        keyCode += 0x400;
                    }
                    if (item.GetAttribute("UseCtrl") == "true")
                    {
                        keyCode += 0x200;
                    }
                    if (item.GetAttribute("UseShift") == "true")
                    {
                        keyCode += 0x100;
                    }
                    theReturn[3] = keyCode;
                }
            }
            // A binding whose first key is unresolved is dropped entirely by returning null.
            if ((int)theReturn[2] != 0xff)
            {
                return theReturn;
            }
            return null;
        }

        /// <summary>
        /// Cache for the key-code-to-name table, built on first use of KeyCodeToKey and reused
        /// afterwards.
        /// </summary>
        private Hashtable m_keyCodeToKey = null;
        /// <summary>
        /// Maps virtual key codes that have no letter, digit, function or numpad form to names;
        /// StringToKeyCode searches the same table in reverse.
        /// </summary>
        private Hashtable KeyCodeToKey
        {
            get
            {
                if (m_keyCodeToKey == null)
                {
                    m_keyCodeToKey = new Hashtable();
                    m_keyCodeToKey[8] = @"Backspace";
                    m_keyCodeToKey[9] = @"Tab";
                    m_keyCodeToKey[12] = @"Numeric5Special";
                    m_keyCodeToKey[13] = @"Return";
                    m_keyCodeToKey[19] = @"Pause";
                    m_keyCodeToKey[27] = @"Esc";
                    m_keyCodeToKey[32] = @"Space";
                    m_keyCodeToKey[33] = @"PageUp";
                    m_keyCodeToKey[34] = @"PageDown";
                    m_keyCodeToKey[35] = @"End";
                    m_keyCodeToKey[36] = @"Home";
                    m_keyCodeToKey[45] = @"Insert";
                    m_keyCodeToKey[46] = @"Delete";
                    m_keyCodeToKey[106] = @"NumericMultiply";
                    m_keyCodeToKey[107] = @"NumericAdd";
                    m_keyCodeToKey[109] = @"NumericSubtract";
                    m_keyCodeToKey[110] = @"NumericDecimal";
                    m_keyCodeToKey[111] = @"NumericDivide";
                    m_keyCodeToKey[145] = @"ScrollLock";
                    m_keyCodeToKey[186] = @";";
                    m_keyCodeToKey[187] = @"=";
                    m_keyCodeToKey[189] = @"-";
                    m_keyCodeToKey[190] = @".";
                    m_keyCodeToKey[191] = @"/";
                    m_keyCodeToKey[192] = @"`";
                    m_keyCodeToKey[220] = @"\";
                    m_keyCodeToKey[219] = @"[";
                    m_keyCodeToKey[221] = @"]";
                    m_keyCodeToKey[222] = @"'";
                }
                return m_keyCodeToKey;
            }
        }

        /// <summary>
        /// Turns a key code into a name: 48 to 90 become their character (65 gives "A"), 112 to 127
        /// become function keys (116 gives "F5"), 96 to 105 become numpad names (98 gives
        /// "Number3"), and other codes use the table.
        /// </summary>
        private string KeyCodeToString(int keyCode)
        {
            if (keyCode >= 48 && keyCode <= 90)
            {
                return SettingsConverter.ConvertToString((char)(keyCode & 0xff));
            }
            else if (keyCode >= 112 && keyCode <= 127)
            {
                return FunctionKeyPrefix + SettingsConverter.ConvertToString(keyCode - 111);
            }
            else if (keyCode >= 96 && keyCode <= 105)
            {
                return NumpadPrefix + SettingsConverter.ConvertToString(keyCode - 95);
            }
            else if (KeyCodeToKey.ContainsKey(keyCode))
            {
                return (string)KeyCodeToKey[keyCode];
            }
            // Codes in none of these ranges or the table, such as 20, return null, which leaves
            // the Key element empty.
            return null;
        }

        /// <summary>
        /// Reverses KeyCodeToString, returning -1 for names it cannot map.
        /// </summary>
        private int StringToKeyCode(string keyName)
        {
            // The table is searched first, so "-" maps to 189 rather than to the character code of
            // '-'.
            foreach (int toCheck in KeyCodeToKey.Keys)
            {
                if (keyName == (string)KeyCodeToKey[toCheck])
                {
                    return toCheck;
                }
            }
            // Any other single character returns its character code, so "A" gives 65.
            if (keyName.Length == 1)
            {
                return keyName[0];
            }
            else
            {
                // "Number3" gives 95 + 3 = 98 and "F5" gives 111 + 5 = 116; a suffix that is not a
                // number, as in "Fx", makes int.Parse throw FormatException.
                if (keyName.StartsWith(NumpadPrefix) && keyName.Length > NumpadPrefix.Length)
                {
                    return 95 + int.Parse(keyName.Substring(NumpadPrefix.Length));
                }
                if (keyName.StartsWith(FunctionKeyPrefix) && keyName.Length > FunctionKeyPrefix.Length)
                {
                    return 111 + int.Parse(keyName.Substring(FunctionKeyPrefix.Length));
                }
                return -1;
            }
        }

        #endregion

        #region ColorIndex

        /// <summary>
        /// Maps an Office color index to a name: -1 is "ByAuthor", 0 is "Automatic", 1 to 16 become
        /// the color string produced through ColorConversion; anything else returns null.
        /// </summary>
        public Object ColorIndexExtract(TransformOptions options)
        {
            int number = 0;
            // A value that is not an integer, or that overflows int, returns null instead of
            // throwing.
            try
            {
                number = int.Parse(SettingsConverter.ConvertToString(options.theValue));
            }
            catch (OverflowException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
            switch (number)
            {
                case -1:
                    return "ByAuthor";
                case 0:
                    return "Automatic";
                default:
                    string name = null;
                    switch (number)
                    {
                        case 0x01:
                            name = "Black";
                            break;
                        case 0x02:
                            name = "Blue";
                            break;
                        case 0x03:
                            name = "Cyan";
                            break;
                        case 0x04:
                            name = "Lime";
                            break;
                        case 0x05:
                            name = "Magenta";
                            break;
                        case 0x06:
                            name = "Red";
                            break;
                        case 0x07:
                            name = "Yellow";
                            break;
                        case 0x08:
                            name = "White";
                            break;
                        case 0x09:
                            name = "Navy";
                            break;
                        case 0x0a:
                            name = "Teal";
                            break;
                        case 0x0b:
                            name = "Green";
                            break;
                        case 0x0c:
                            name = "Purple";
                            break;
                        case 0x0d:
                            name = "Maroon";
                            break;
                        case 0x0e:
                            name = "Olive";
                            break;
                        case 0x0f:
                            name = "Gray";
                            break;
                        case 0x10:
                            name = "Silver";
                            break;
                    }
                    // Indexes above 16 or below -1 leave name null and fall through to the final
                    // null.
                    if (name != null)
                    {
                        return SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor(name));
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Reverses ColorIndexExtract by comparing the input with the same ColorConversion strings,
        /// so the two sides must use identical color names and order.
        /// </summary>
        public Object ColorIndexInsert(TransformOptions options)
        {
            string input = (string)options.theValue;
            // Example: "Automatic" gives 0 and the string for "Red" gives 6; any unmatched input
            // returns null.
            if (input == "ByAuthor")
            {
                return -1;
            }
            else if (input == "Automatic")
            {
                return 0;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Black")))
            {
                return 1;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Blue")))
            {
                return 2;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Cyan")))
            {
                return 3;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Lime")))
            {
                return 4;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Magenta")))
            {
                return 5;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Red")))
            {
                return 6;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Yellow")))
            {
                return 7;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("White")))
            {
                return 8;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Navy")))
            {
                return 9;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Teal")))
            {
                return 10;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Green")))
            {
                return 11;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Purple")))
            {
                return 12;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Maroon")))
            {
                return 13;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Olive")))
            {
                return 14;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Gray")))
            {
                return 15;
            }
            else if (input == SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor("Silver")))
            {
                return 16;
            }
            return null;
        }

        #endregion

        #region EnsureFolderExistance

        /// <summary>
        /// Passes the folder value through unchanged.
        /// </summary>
        public Object EnsureFolderExistanceExtract(TransformOptions options)
        {
            return options.theValue;
        }

        /// <summary>
        /// Creates the folder named by the value if it does not exist, then returns the value
        /// unchanged so it is still written.
        /// </summary>
        public Object EnsureFolderExistanceInsert(TransformOptions options)
        {
            string folder = SettingsConverter.ConvertToString(options.theValue);
            // Null or empty values skip the folder creation but are still returned.
            if (folder != null && folder != string.Empty)
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            return options.theValue;
        }

        #endregion

        #region ClearExcelKey

		/// <summary>
		/// Returns null, so nothing is stored; the work happens as a side effect of the Insert
		/// method.
		/// </summary>
		public Object ClearExcelKeyExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Deletes the whole Excel subtree under the current user's Office key for the ShortVersion
		/// variable, then returns null.
		/// </summary>
		public Object ClearExcelKeyInsert(TransformOptions options)
		{
            string shortVersion = options.variables[@"ShortVersion"];

			RegistryKeyEx masterKey = RegistryEx.CurrentUser.OpenSubKey(
				@"Software\Microsoft\Office\" + shortVersion, true);
			masterKey.DeleteSubKeyTree("Excel");
            masterKey.Close();

            return null;
		}
#endregion

        #region IsCustomToolbar

        /// <summary>
        /// Returns false for the listed built-in toolbar names and true for any other name, as a
        /// boxed bool.
        /// </summary>
        public Object IsCustomToolbarExtract(TransformOptions options)
        {
            switch (SettingsConverter.ConvertToString(options.theValue))
            {
                case @"Standard":
                case @"Formatting":
                case @"Tables and Borders":
                case @"Database":
                case @"Drawing":
                case @"Forms":
                case @"Full Screen":
                case @"Edit Picture":
                case @"Visual Basic":
                case @"Stop Recording":
                case @"Mail Merge":
                case @"Master Document":
                case @"Microsoft":
                case @"Header and Footer":
                case @"Outlining":
                case @"Print Preview":
                case @"Word for Windows 2.0":
                case @"Read Mail":
                case @"Send Mail":
                case @"Extended Formatting":
                case @"AutoText":
                case @"Web":
                case @"WordArt":
                case @"3-D Settings":
                case @"Shadow Settings":
                case @"Picture":
                case @"Drawing Canvas":
                case @"Organization Chart":
                case @"Diagram":
                case @"Reviewing":
                case @"AutoSummarize":
                case @"Exit Design Mode":
                case @"Control Toolbox":
                case @"Text Box":
                case @"Outlook Read Mail":
                case @"Outlook Send Mail":
                case @"Function Key Display":
                case @"Web Tools":
                case @"Word Count":
                case @"Japanese Greetings":
                case @"Menu Bar":
                case @"Refresh":
                case @"Frames":
                case @"Task Pane":
                case @"Online Meeting":
                case @"PivotTable Context Menu":
                case @"PivotTable Field List":
                    return false;
            }
            // Names are matched exactly and case-sensitively, so a variation in spelling or case
            // counts as custom.
            return true;
        }

        /// <summary>
        /// Returns null, so the flag is not written back.
        /// </summary>
        public Object IsCustomToolbarInsert(TransformOptions options)
        {
            return null;
        }

        #endregion

        #region FilterToolbars

        /// <summary>
        /// Copies a toolbar tree while dropping the listed built-in toolbar and menu names; a value
        /// that is not a KeyTree is returned unchanged.
        /// </summary>
        public Object FilterToolbarsExtract(TransformOptions options)
        {
            KeyTree inputTree = options.theValue as KeyTree;
            if (inputTree == null)
            {
                return options.theValue;
            }
            // The new tree keeps the root key name; only the subkey names of the toolbars that
            // remain are added.
            KeyTree returnTree = new KeyTree(inputTree.Key);
            foreach (KeyTree toolbar in inputTree.SubKeys)
            {
                // Matching is exact and case-sensitive, which is why both "Workbook Tabs" and
                // "Workbook tabs" appear in the list.
                switch (SettingsConverter.ConvertToString(toolbar.Key))
                {
                    case @"Drop Caps":
                    case @"Endnotes":
                    case @"Fields":
                    case @"Display Fields":
                    case @"Field Display List Numbers":
                    case @"Form Fields":
                    case @"Footnotes":
                    case @"Headings":
                    case @"Linked Headings":
                    case @"Script Anchor Popup":
                    case @"Lists":
                    case @"Inline Picture":
                    case @"Inline Canvas":
                    case @"Horizontal Line Popup":
                    case @"Tables":
                    case @"Table Cells":
                    case @"Table Headings":
                    case @"Table Lists":
                    case @"Table Pictures":
                    case @"Table Text":
                    case @"Whole Table":
                    case @"Linked Table":
                    case @"Text":
                    case @"Linked Text":
                    case @"Font Popup":
                    case @"Font Paragraph":
                    case @"Format Inspector Popup in Normal Mode":
                    case @"Format Inspector Popup in Compare Mode":
                    case @"Spelling":
                    case @"Grammar":
                    case @"Grammar (2)":
                    case @"Format consistency":
                    case @"Background Proofing Status Bar":
                    case @"Track Changes":
                    case @"Frame Properties":
                    case @"Hyperlink Menu":
                    case @"Hyperlink Context Menu":
                    case @"AutoSignature Popup":
                    case @"Field AutoText":
                    case @"Document Map":
                    case @"Shapes":
                    case @"Curve":
                    case @"Curve Node":
                    case @"Curve Segment":
                    case @"Floating Picture":
                    case @"Canvas Popup":
                    case @"OLE Object":
                    case @"ActiveX Control":
                    case @"WordArt Context Menu":
                    case @"Rotate Mode":
                    case @"Comment":
                    case @"Organization Chart Popup":
                    case @"Connector":
                    case @"Track Changes Indicator":
                    case @"Chinese Translation":
                    case @"Address Block Popup":
                    case @"Greeting Line Popup":
                    case @"Inline ActiveX Control":
                    case @"AutoShapes":
                    case @"Callouts":
                    case @"Flowchart":
                    case @"Block Arrows":
                    case @"Stars & Banners":
                    case @"Lines":
                    case @"Basic Shapes":
                    case @"Connectors":
                    case @"Fill Color":
                    case @"Insert Shape":
                    case @"Line Color":
                    case @"Align or Distribute":
                    case @"Rotate or Flip":
                    case @"Order":
                    case @"Nudge":
                    case @"Borders":
                    case @"Font Color":
                    case @"Shading Color":
                    case @"Cell Alignment":
                    case @"Text Wrapping":
                    case @"Clipboard":
                    case @"Envelope":
                    case @"System":
                    case @"XML Structure Node Popup":
                    case @"XML Error Options":
                    case @"Drawing and Writing Pens":
                    case @"Annotation Pens":
                    case @"Worksheet Menu Bar":
                    case @"Chart Menu Bar":
                    case @"PivotChart Menu":
                    case @"Workbook Tabs":
                    case @"Cell":
                    case @"Column":
                    case @"Row":
                    case @"Ply":
                    case @"XLM Cell":
                    case @"Document":
                    case @"Desktop":
                    case @"Nondefault Drag and Drop":
                    case @"AutoFill":
                    case @"Button":
                    case @"Dialog":
                    case @"Series":
                    case @"Plot Area":
                    case @"Floor and Walls":
                    case @"Trendline":
                    case @"Format Data Series":
                    case @"Format Axis":
                    case @"Format Legend Entry":
                    case @"Formula Bar":
                    case @"PivotTable Context Menu":
                    case @"PivotTable Field List":
                    case @"Query":
                    case @"Query Layout":
                    case @"Query and Pivot":
                    case @"AutoCalculate":
                    case @"Object/Plot":
                    case @"Title Bar (Charting)":
                    case @"Layout":
                    case @"Pivot Chart Popup":
                    case @"Phonetic Information":
                    case @"Auto Sum":
                    case @"Paste Special Dropdown":
                    case @"Find Format":
                    case @"Replace Format":
                    case @"List Range Popup":
                    case @"List Range Layout Popup":
                    case @"XML Range Popup":
                    case @"Inactive Chart":
                    case @"Excel Control":
                    case @"Pictures Context Menu":
                    case @"Select":
                    case @"Add Command":
                    case @"Built-in Menus":
                    case @"Workbook tabs":
                    case @"Document Recovery":
                    case @"Text To Speech":
                        continue;
                }
                returnTree.AddSubKey(toolbar.Key);
            }
            return returnTree;
        }

        /// <summary>
        /// Copies a toolbar tree, renaming "Auditing" to "Formula Auditing" unless the target major
        /// version is "9"; a value that is not a KeyTree is returned unchanged.
        /// </summary>
        public Object FilterToolbarsInsert(TransformOptions options)
        {
            KeyTree inputTree = options.theValue as KeyTree;
            if (inputTree == null)
            {
                return options.theValue;
            }
            KeyTree returnTree = new KeyTree(inputTree.Key);
            foreach (KeyTree toolbar in inputTree.SubKeys)
            {
                if (SettingsConverter.ConvertToString(toolbar.Key) == "Auditing")
                {
                    if (options.variables.GetSymbol("major") == "9")
                    {
                        returnTree.AddSubKey(toolbar.Key);
                    }
                    else
                    {
                        returnTree.AddSubKey("Formula Auditing");
                    }
                    continue;
                }
                returnTree.AddSubKey(toolbar.Key);
            }
            return returnTree;
        }

        #endregion
        
        #region MakeFullAssistantPathIfNecessary

        /// <summary>
        /// Turns an assistant file name into a full path using the AsstPath registry value when the
        /// name alone is not an existing file; returns null when no existing file can be found.
        /// </summary>
        public object MakeFullAssistantPathIfNecessaryExtract(TransformOptions options)
        {
            string val = SettingsConverter.ConvertToString(options.theValue);

            // get office version info
            string version = options.variables.GetSymbol("shortversion");

            // A value that is already an existing file path is returned as is.
            if( !FileEx.Exists(val) )
            {
                RegistryKeyEx key = RegistryEx.CurrentUser;
                string keyname = string.Format( @"SOFTWARE\Microsoft\Office\{0}\Common\Assistant", version );
                RegistryKeyEx subKey = key.OpenSubKey( keyname, false );
                if( subKey != null )
                {
                    object rawVal = subKey.GetValue( "AsstPath" );
                    if( rawVal != null )
                    {
                        string asstPath = SettingsConverter.ConvertToString( rawVal );
                        // Example: "clippit.acs" with an AsstPath of "C:\Assist" becomes
                        // "C:\Assist\clippit.acs".
                        val = PathEx.Combine( asstPath, val );
                    }
                }

                // If the value doesn't still exist, then don't transfer anything and
                // just let PowerPoint (or presumably Office in general) figure it out
                if( !FileEx.Exists(val) )
                    val = null;
            }
            return val;
        }

        /// <summary>
        /// Passes the resolved path through unchanged.
        /// </summary>
        public object MakeFullAssistantPathIfNecessaryInsert(TransformOptions options)
        {
            return options.theValue;
        }
        #endregion

        /// <summary>
        /// Copies only the values whose names start with "UserDictionaryPath" into a tree with the
        /// same root key name, dropping all other values and subkeys.
        /// </summary>
        public object VisioDictionariesExtract(TransformOptions options)
        {
            KeyTree inputTree = (KeyTree)options.theValue;
            KeyTree outputTree = new KeyTree( inputTree.Key );
            foreach( KeyTree.Value value in inputTree.Values )
            {
                if( value.Name.StartsWith( "UserDictionaryPath" ) )
                {
                    outputTree.AddValue( value.Name, value.Data );
                }
            }
            return outputTree;
        }
        /// <summary>
        /// Passes the filtered tree through unchanged.
        /// </summary>
        public object VisioDictionariesInsert(TransformOptions options)
        {
            return options.theValue;
        }

        // calculate the Visio registry location from the major and shortversion symbols
        public string VisioRegistryLocation( ProcessorVariableOptions options )
        {
            // The major variable must parse as an integer; int.Parse throws otherwise.
            int major = int.Parse( options.variables["major"] );
            string loc;
            // Major 9 gives the Visio 2000 key, major 10 the Microsoft\Visio key, and major 11
            // with shortversion "11.0" gives HKCU\Software\Microsoft\Office\11.0\Visio.
            if( major < 10 )
                loc = "HKCU\\Software\\Visio\\Visio 2000";
            else if( major == 10 )
                loc = "HKCU\\Software\\Microsoft\\Visio";
            else
                loc = string.Format("HKCU\\Software\\Microsoft\\Office\\{0}\\Visio",
                    options.variables["shortversion"] );
            return loc;
        }

        #region Access Registry Values

		/// <summary>
		/// Makes a workgroup file name absolute when it is not an existing file, by joining it to
		/// the parent folder of the user's application data folder; the result is not checked for
		/// existence.
		/// </summary>
		public object AccessMDWPathExtract( TransformOptions options )
		{
			string fileName = SettingsConverter.ConvertToString(options.theValue);
			if (!FileEx.Exists(fileName))
			{
				// Example: with application data at "C:\Users\X\AppData\Roaming", "system.mdw"
				// becomes "C:\Users\X\AppData\system.mdw".
				fileName = PathEx.Combine(PathEx.GetDirectoryName(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData)), 
					fileName);
			}
			return fileName;
		}

		/// <summary>
		/// Passes the path through unchanged.
		/// </summary>
		public object AccessMDWPathInsert( TransformOptions options )
		{
			return options.theValue;
		}

		public object AccessCustomDictionaryExtract(TransformOptions options)
		{
			//Old versions of Access just have a filename.  If it's not found, let's
			//guess it's in the user's APPDATA directory\UProof, and if not
			//there, in APPDATA\Proof.
			string fileName = SettingsConverter.ConvertToString(options.theValue);
			if (!FileEx.Exists(fileName))
			{
				// Note the two variables differing only in case: filename is the UProof candidate,
				// fileName the value returned.
				string filename = PathEx.Combine(PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), "UProof"), fileName);
				if (FileEx.Exists(filename))
				{
					fileName = filename;
				}
				else
				{
					// The Proof path is returned without checking that the file exists there.
					fileName = PathEx.Combine(PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), "Proof"), fileName);
				}
			}
			return fileName;
		}

		/// <summary>
		/// Passes the path through unchanged.
		/// </summary>
		public object AccessCustomDictionaryInsert(TransformOptions options)
		{
			return options.theValue;
		}

		#endregion

		#region Pictures

		/// <summary>
		/// Passes the value through; the key check happens only on insert.
		/// </summary>
		public object OnlyIfKeyAlreadyExistsExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Writes the value only if its registry key already exists on the target machine,
		/// returning null otherwise so the setting is skipped.
		/// </summary>
		public object OnlyIfKeyAlreadyExistsInsert(TransformOptions options)
		{
			string locationString = options.setting.Locations[0].Location;

			// The text after the last backslash is the value name, so "HKCU\Software\X\Val" leaves
			// "HKCU\Software\X".
			string keyEx = locationString.Substring(0, locationString.LastIndexOf('\\'));
			RegistryKeyEx registryType = null;
			// Only the first location is used; any hive other than HKCU or HKEY_CURRENT_USER is
			// treated as local machine.
			if (keyEx.StartsWith("HKCU") || keyEx.StartsWith("HKEY_CURRENT_USER"))
			{
				registryType = RegistryEx.CurrentUser;
				if (keyEx.StartsWith("HKCU"))
				{
					keyEx = keyEx.Substring(5);
				}
				else
				{
					// 18 is the length of "HKEY_CURRENT_USER\" and 5 that of "HKCU\", so both
					// forms leave "Software\X".
					keyEx = keyEx.Substring(18);
				}
			}
			else
			{
				registryType = RegistryEx.LocalMachine;
				if (keyEx.StartsWith("HKLM"))
				{
					keyEx = keyEx.Substring(5);
				}
				else
				{
					// 19 is the length of "HKEY_LOCAL_MACHINE\".
					keyEx = keyEx.Substring(19);
				}
			}

			bool exists = false;
			try
			{
				// Only whether the key opens matters; the key object is not used afterwards.
				exists = (null != registryType.OpenSubKey(keyEx));
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Thread aborts are passed on; any other error while opening is treated as the key
				// not existing.
				throw;
			}
			catch { }

			if (!exists)
			{
				return null;
			}
			return options.theValue;
		}

		#endregion

        #region RecopyBuiltinShortcuts

        /// <summary>
        /// Passes the shortcut directory token through unchanged.
        /// </summary>
        public object RecopyBuiltinShortcutsExtract(TransformOptions options)
        {
            return options.theValue;
        }

        /// <summary>
        /// After the shortcut folder is restored, copies each file from the Office install's
        /// Shortcut Bar subfolders over the file of the same name in the matching restored toolbar
        /// folder; returns null.
        /// </summary>
        public object RecopyBuiltinShortcutsInsert(TransformOptions options)
        {
            DirectoryToken toInsert = options.theValue as DirectoryToken;
            // Each missing prerequisite (token, destination folder, version, install root key,
            // Path value, Shortcut Bar folder) ends the method without copying.
            if (toInsert == null || !Directory.Exists(toInsert.Directory))
            {
                return null;
            }
            string shortVersion = options.variables.GetSymbol("shortVersion");
            if (shortVersion == null)
            {
                return null;
            }
            RegistryKeyEx installRootKey = RegistryEx.LocalMachine.OpenSubKey(String.Format("SOFTWARE\\Microsoft\\Office\\{0}\\Common\\InstallRoot", shortVersion), false);
            if (installRootKey == null)
            {
                return null;
            }
            string sourceShortcutDirectory = (string)installRootKey.GetValue("Path");
            if (sourceShortcutDirectory == null)
            {
                return null;
            }
            sourceShortcutDirectory = PathEx.Combine(sourceShortcutDirectory, "Shortcut Bar");
            if (!Directory.Exists(sourceShortcutDirectory))
            {
                return null;
            }
            foreach (string toolbarDirectory in Directory.GetDirectories(sourceShortcutDirectory))
            {
                string toolbarName = PathEx.GetFileName(toolbarDirectory);
                string destinationShortcutBaseDirectory = PathEx.Combine(toInsert.Directory, toolbarName);
                // Only toolbar folders present in both places are handled.
                if (Directory.Exists(destinationShortcutBaseDirectory))
                {
                    foreach (string configFile in Directory.GetFiles(toolbarDirectory))
                    {
                        string fileName = PathEx.GetFileName(configFile);
                        string correctedFileName = PathEx.Combine(destinationShortcutBaseDirectory, fileName);
                        // Existing files are overwritten; files the destination does not already
                        // have are not added.
                        if (FileEx.Exists(correctedFileName))
                        {
                            FileEx.Copy(configFile, correctedFileName, true);
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #region CustomLists

        /// <summary>
        /// Decodes a binary custom-lists blob into one item element per list, each with an Entries
        /// element holding one Entry per string; empty or null data writes nothing.
        /// </summary>
        public void CustomListsExtract(ProcessorExtractOptions options)
        {
            byte[] data = SettingsConverter.ConvertToByteArray(options.theValues[0]);
            if (data == null || data.Length == 0)
            {
                return;
            }
            MemoryStream ms = new MemoryStream(data);
            BinaryReader ascii = new BinaryReader(ms, Encoding.ASCII);
            // Both readers share one MemoryStream, so reading through either advances the same
            // position; which reader is used only decides how characters are decoded.
            BinaryReader unicode = new BinaryReader(ms, Encoding.Unicode);
            XmlDocument doc = options.outputParent.OwnerDocument;
            XmlElement customListsElement = doc.CreateElement(options.setting.Name);
            customListsElement.SetAttribute("Type", typeof(KeyTree).Name);
            // Layout (little-endian): UInt16 list count; per list a UInt16 entry count; per entry
            // a UInt16 character count, a flag byte, then the characters.
            ushort listsCount = ascii.ReadUInt16();
            for (ushort currentListIndex = 0; currentListIndex < listsCount; currentListIndex++)
            {
                XmlElement listElement = doc.CreateElement(options.setting.Name + @"_item");
                customListsElement.AppendChild(listElement);
                XmlElement entriesElement = doc.CreateElement(@"Entries");
                listElement.AppendChild(entriesElement);
                ushort entryCountInList = ascii.ReadUInt16();
                for (ushort entryIndex = 0; entryIndex < entryCountInList; entryIndex++)
                {
                    XmlElement entryItemElement = doc.CreateElement(@"Entries_item");
                    entriesElement.AppendChild(entryItemElement);
                    XmlElement entryElement = doc.CreateElement(@"Entry");
                    entryItemElement.AppendChild(entryElement);
                    ushort charCount = ascii.ReadUInt16();
                    byte multiByte = ascii.ReadByte();
                    string charEntry;
                    if (multiByte == 0)
                    {
                        // Flag 0 means charCount single bytes in the system default code page.
                        charEntry = Encoding.Default.GetString(ascii.ReadBytes(charCount));
                    }
                    else if (multiByte == 1)
                    {
                        // Flag 1 means charCount UTF-16 characters, two bytes each.
                        charEntry = new string(unicode.ReadChars(charCount));
                    }
                    else
                    {
                        // Any other flag ends decoding; the lists element is appended only at the
                        // end, so nothing is written for this setting.
                        return;
                    }
                    entryElement.InnerText = charEntry;
                }
            }
            // Appending only after the whole blob is read means output is all or nothing for the
            // flag check; truncated data throws from BinaryReader before this point.
            options.outputParent.AppendChild(customListsElement);
        }

        /// <summary>
        /// Encodes the lists from the XML back into the binary layout read by CustomListsExtract,
        /// writing every entry as UTF-16.
        /// </summary>
        public object[] CustomListsInsert(ProcessorInsertOptions options)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter unicode = new BinaryWriter(ms, Encoding.Unicode);
            XmlNodeList listsNodes = options.theValues.SelectNodes(options.setting.Name + @"_item");
            // Counts and lengths are written as UInt16: one list holding the entry "Hi" gives 2 +
            // 2 + 2 + 1 + 4 = 11 bytes.
            unicode.Write((ushort)listsNodes.Count);
            foreach (XmlNode list in listsNodes)
            {
                XmlNodeList entriesNodes = list.SelectNodes(@"Entries/Entries_item");
                unicode.Write((ushort)entriesNodes.Count);
                foreach (XmlNode entry in entriesNodes)
                {
                    unicode.Write((ushort)entry.InnerText.Length);
                    // Flag 1 is written for every entry, so entries read as code-page text come
                    // back as UTF-16.
                    unicode.Write((byte)1);
                    unicode.Write(entry.InnerText.ToCharArray());
                }
            }
            long length = ms.Position;
            byte[] toWrite = new byte[length];
            // GetBuffer can be longer than the written data, so only the first Position bytes are
            // copied into the result.
            Array.Copy(ms.GetBuffer(), 0, toWrite, 0, length);
            return new object[] { toWrite };
        }
        #endregion
    }
}
