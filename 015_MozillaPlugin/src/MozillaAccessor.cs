using System.Collections;

using Tortaza;
using SettingsPackageLib;

namespace MozillaPlugin
{
	/// <summary>
	/// Reads and writes preference files, keeping one loaded file per profile path.
	/// </summary>
	public class MozillaAccessor : IAccessor
	{
		// Standard data types in a package file
		public const string notstring			= "notstring";
		public const string utf8				= "utf8";
		public const string ansi				= "ansi";

		// Our prefs are a map can contain multiple files
		private Hashtable								m_prefs			= null;
		/// <summary>
		/// Set by any Insert call, even when no value was written, so Close saves all loaded files.
		/// </summary>
		private bool									m_hasMadeChanges = false;

		public MozillaAccessor()
		{
			m_prefs = new Hashtable();
		}

		public void InitializeSymbolTable(SymbolTable paths)
		{
		}

		// Saves every loaded preferences file if anything was inserted
		public void Close()
		{
			if (m_prefs != null && m_hasMadeChanges)
			{
				foreach (MozillaPreferences thePrefs in m_prefs.Values)
				{
					thePrefs.SavePreferences();
				}
			}
		}

		/// <summary>
		/// The file is loaded once and cached, including when it is invalid, so later calls reuse
		/// the same object.
		/// </summary>
		private MozillaPreferences GetPreferences(string profilePath)
		{
			if (!m_prefs.ContainsKey(profilePath))
			{
				m_prefs[profilePath] = new MozillaPreferences(profilePath);
			}

			return (MozillaPreferences) m_prefs[profilePath];
		}

		// This function should extract data from applications.
		// "location" is the location in the application where the data exists
		// This function should never redirect or evaluate things itself.
		public object Extract(PackageLocation location)
		{
			// Extract returns null for an invalid file. Unknown subtypes or data types also give
			// null.
			MozillaPreferences prefs = GetPreferences(location.File);

			if (prefs == null || !prefs.IsValid)
			{
				return null;
			}

			string locationSubtype = location.SubType;
			object ret = null;

			if (locationSubtype == "value")
			{
				if (location.DataType == notstring)
				{
					ret = prefs.PreferenceByName(location.Location, (object)null);
				}
				else if (location.DataType == utf8)
				{
					ret = prefs.PreferenceByName(location.Location, System.Text.Encoding.UTF8, (string)null);
				}
				else if (location.DataType == ansi)
				{
					// The "ansi" type uses the OEM code page of the current thread's culture, so
					// the result depends on the culture the tool runs under.
					System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);
					ret = prefs.PreferenceByName(location.Location, encoding, (string)null);
				}
			}
			else if (locationSubtype == "subkey")
			{
				ret = prefs.GetSubKey(location.Location);
			}

			return ret;
		}

		// This function should insert data into an application.
		// "location" is the location in the application where new data should be inserted.
		// This function should never redirect or evaluate things itself.
		public void Insert(PackageLocation location, object theValue)
		{
			// Add a preference name/value pair to the prefs file prior to saving.
			MozillaPreferences prefs = GetPreferences(location.File);

			if (prefs == null)
			{
				return;
			}

			// A null value writes nothing, but the changes flag is still set.
			if (theValue is KeyTree)
			{
				InsertKeyTree(prefs, location.Location, theValue as KeyTree);
			}
			else if (theValue != null)
			{
				if (location.DataType == notstring)
				{
					prefs.SetPreference(location.Location, theValue, theValue.GetType());
				}
				else if (location.DataType == utf8)
				{
					// String data is written as encoded bytes with the declared type string, both
					// here and in InsertKeyTree.
					prefs.SetPreference(location.Location, System.Text.Encoding.UTF8.GetBytes(SettingsConverter.ConvertToString(theValue)), typeof(string));
				}
				else if (location.DataType == ansi)
				{
					System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);
					prefs.SetPreference(location.Location, encoding.GetBytes(SettingsConverter.ConvertToString(theValue)), typeof(string));
				}
			}
				
			m_hasMadeChanges = true;
		}

		protected void InsertKeyTree(MozillaPreferences prefs, string keytreeLocation, KeyTree theKeyTree)
		{
			// A dot is added only when one is missing, so "mail" with the key "server" gives
			// "mail.server.". An empty location throws here.
			if (keytreeLocation[keytreeLocation.Length - 1] != '.')
			{
				keytreeLocation = keytreeLocation + '.';
			}

			keytreeLocation = keytreeLocation + theKeyTree.Key;

			if (keytreeLocation[keytreeLocation.Length - 1] != '.')
			{
				keytreeLocation = keytreeLocation + '.';
			}

			foreach (KeyTree.Value theValue in theKeyTree.Values)
			{
				if (theValue.Data != null)
				{
					if (theValue.Data.GetType() == typeof(string))
					{
						// This replaces the tree's own string data with its UTF-8 bytes, so the
						// tree passed in is changed.
						theValue.Data = System.Text.Encoding.UTF8.GetBytes((string)theValue.Data);
						prefs.SetPreference(keytreeLocation + theValue.Name, theValue.Data, typeof(string));
					}
					else
					{
						prefs.SetPreference(keytreeLocation + theValue.Name, theValue.Data, theValue.Data.GetType());
					}
				}
			}

			foreach (KeyTree aKeyTree in theKeyTree.SubKeys)
			{
				// Subtrees get the parent path with its trailing dot, which builds the dotted
				// names one level at a time.
				InsertKeyTree(prefs, keytreeLocation, aKeyTree);
			}
		}

		// Which file types does this one know about
		public string[] SupportedTypes()
		{
			string[] ret = {"js"};
			return ret;
		}

		// What subtypes can exist in a particular type.
		public string[] SupportedSubTypes(string type)
		{
			switch (type)
			{
				case "js":
				{
					string[] ret = {"value", "subkey"};
					return ret;
				}
				default:
				{
					// Unknown types have no subtypes.
					return new string[] {};
				}
			}
		}
	}
}
