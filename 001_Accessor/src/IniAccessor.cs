/*
 * Reads and writes INI-style settings files, parsing them either as standard case-insensitive or
 * as KDE case-sensitive INI depending on the location type. Extract and Insert first turn the
 * location type into an IniFileType and then dispatch on the subtype. Every read parses the file
 * again from disk through IniDocument, and a missing file, section or value gives null rather than
 * an error. Only the "value" subtype is written back, and that write creates the file and the
 * section when they are absent.
 */
using System;
using System.IO;
using System.Collections;

using Tortaza;
using SettingsPackageLib;

#pragma warning disable 1591

namespace Accessor
{
	/// <summary>
	/// This IniAccessor operates with the domain 'INI::' or 'KDEINI::'.
	/// </summary>
	public class IniAccessor : IAccessor
	{
		public IniAccessor()
		{
		}

		public void InitializeSymbolTable(SymbolTable paths)
		{
		}

		public void Close()
		{
		}

		public object Extract(PackageLocation location)
		{
            // Standard parsing is the fallback, so any type other than "kdeini" keeps
            // case-insensitive handling because the switch has no default branch.
            IniFileType iniType = IniFileType.StandardCaseInsensitive;

            // Converting the location type
            switch (location.Type)
            {
                case("kdeini"):
                    iniType = IniFileType.KDECaseSensitive;
                    break;

                case("ini"):
                    iniType = IniFileType.StandardCaseInsensitive;
                    break;
            }

            // A subtype outside the four supported ones falls through to the final return of null.
            string subType = location.SubType;
            if (subType == "key")
                return GetSection(location.File, location.Location, iniType);
            else if (subType == "value")
            {
                // IniPath splits the location into the section name as its root and the value name
                // as its leaf.
                string section = IniPath.GetRoot(location.Location);
                string value = IniPath.GetLeaf(location.Location);
                return GetValue(location.File, section, value, iniType);
            }
            else if (subType == "valuename")
            {
                // The whole location is passed here because GetValueName does its own root and
                // leaf split.
                return GetValueName(location.File, location.Location, iniType);
            }
            if (subType == "subkey")
                return GetSubKeys(location.File, location.Location, iniType);

            return null;
		}

        public void Insert(PackageLocation location, object theValue)
        {
            // Converting the location type
            IniFileType iniType = IniFileType.StandardCaseInsensitive;
            switch (location.Type)
            {
                case ("kdeini"):
                    iniType = IniFileType.KDECaseSensitive;
                    break;

                case ("ini"):
                    iniType = IniFileType.StandardCaseInsensitive;
                    break;
            }

            string subType = location.SubType;
            // Inserts for "key", "valuename" and "subkey" change nothing; a section only comes
            // into being as a side effect of a "value" write.
            if (subType == "key")
                return;
            else if (subType == "value")
            {
                string section = IniPath.GetRoot(location.Location);
                string value = IniPath.GetLeaf(location.Location);
                // SetValue takes text only, so every incoming value is converted to a string
                // before it is stored.
                SetValue(location.File, section, value, SettingsConverter.ConvertToString(theValue), iniType);
            }
            else if (subType == "valuename")
            {}
            else if (subType == "subkey")
            {}
        }

        public string[] SupportedTypes()
        {
            return new string[2]{"ini", "kdeini"};
        }

        public string[] SupportedSubTypes(string type)
        {
            if (type == "ini" ||
                type == "kdeini")
                return new string[4] { "key", "value", "subkey", "valuename" };

            return new string[0];
        }

        #region Helper Functions

        protected string GetValue(string filePath, string sectionName, string valueName, IniFileType iniType)
		{
			string value = null;

			// A missing file, a missing section or a missing value name all give null, so callers
			// cannot tell these cases apart.
			if (FileEx.Exists(filePath))
			{
				IniDocument ini = new IniDocument(filePath, iniType);
                if(ini.Sections.ContainsSection(sectionName) && ini.Sections[sectionName].Contains(valueName))
                    value = ini.Sections[sectionName].GetValue(valueName);
			}

			return value;
		}

        protected void SetValue(string filePath, string sectionName, string valueName, string theValue, IniFileType iniType)
        {
            // Making sure the file exist
            if (!FileEx.Exists(filePath))
            {
                // An empty file is created first, together with its directory, so that IniDocument
                // has something to parse for a brand-new settings file.
                Directory.CreateDirectory(PathEx.GetDirectoryName(filePath));
                StreamWriter sw = new StreamWriterEx(filePath);
                sw.Close();
            }

            // The document is parsed from disk again immediately before the write. Sections and
            // values that this call does not touch are written back from the parsed copy.
            IniDocument ini = new IniDocument(filePath, iniType);

            // Grabbing the section. If the section doesn't exist, add it
            if (!ini.Sections.ContainsSection(sectionName))
                ini.Sections.Add(new IniSection(sectionName));

            // Setting the value.
            ini.Sections[sectionName].SetValue(valueName, theValue);

            // Saving the file
            StreamWriter swr = new StreamWriterEx(filePath);
            // The whole file is written out again from the in-memory document, not just the
            // changed line.
            ini.Save(swr);
            swr.Close();
        }

		protected IniSection GetSection(string filePath, string sectionName, IniFileType iniType)
		{
			IniSection section = null;

			if (FileEx.Exists(filePath))
			{
				IniDocument ini = new IniDocument(filePath, iniType);
				if (ini.Sections.ContainsSection(sectionName))
					section = ini.Sections[sectionName];
			}

			return section;
		}

		/// <summary>
		/// An empty section name means the whole file: the result has an empty root key and one
		/// subkey per section, each holding that section's values. Any other name gives a tree that
		/// holds just that section's values. The result is null when the file or the named section
		/// is missing.
		/// </summary>
		protected KeyTree GetSubKeys(string filePath, string sectionName, IniFileType iniType)
		{
			KeyTree keyTree = null;

			if (FileEx.Exists(filePath))
			{
				if (sectionName == String.Empty)
				{
					keyTree = new KeyTree(String.Empty);

					IniDocument ini = new IniDocument(filePath, iniType);

					// ini.Sections enumerates DictionaryEntry pairs whose key is the section name
					// and whose value is the IniSection.
					foreach (DictionaryEntry sectionKeyAndSection in ini.Sections)
					{
						KeyTree subTree = keyTree.AddSubKey((string)sectionKeyAndSection.Key);
						GetSectionValues(filePath, subTree, sectionKeyAndSection.Value as IniSection);
					}
				}
				else
				{
					IniSection section = GetSection(filePath, sectionName, iniType);
					if (section != null)
					{
						keyTree = new KeyTree(section.Name);
						GetSectionValues(filePath, keyTree, section);
					}
				}
			}

			return keyTree;
		}

		protected void GetSectionValues(string filePath, KeyTree keyTree, IniSection section)
		{
			// Each key of the section becomes a value in the tree under the same name, carrying
			// its text as the data.
			foreach (string valueName in section.GetKeys())
			{
				string valueValue = section.GetValue(valueName);
				keyTree.AddValue(valueName, valueValue);
			}
		}

		/// <summary>
		/// Returns the value's own name, not its data, when the value exists and null otherwise, so
		/// it works as an existence check. For example, a location whose leaf is "Width" returns
		/// "Width" only if that section has a Width entry.
		/// </summary>
		protected string GetValueName(string filePath, string location, IniFileType iniType)
		{
			string value = null;

			if (FileEx.Exists(filePath))
			{
				string section = IniPath.GetRoot(location);
				string name = IniPath.GetLeaf(location);
				value = GetValue(filePath, section, name, iniType);

				if (value != null)
					value = name;
			}

			return value;
		}
		#endregion
	}
}

#pragma warning restore 1591
