/*
 * Maps package locations onto the Windows registry, reading and writing single keys, single
 * values, whole subtrees and whether a value exists. Extract and Insert check the platform and
 * then dispatch on the subtype. Each helper opens keys by a full path whose root part selects the
 * hive. Subtree reads walk a key recursively into a KeyTree, and subtree writes delete the target
 * key, create it again and replay the tree. The unnamed default value travels under a reserved
 * name in both directions. Empty string values are written through a direct advapi32 call rather
 * than through RegistryKeyEx.SetValue. A SecurityException on a single key or value becomes a
 * PackageException, while inside the recursive walks it only drops the item concerned.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Security;

using SettingsPackageLib;
using Tortaza;

#pragma warning disable 1591

namespace Accessor
{
	/// <summary>
	/// This RegistryAccessor operates with the domain 'REG::'.
	/// It can extract registry keys, values, sub-keys, and also distinguish if a registry value exists.
	/// </summary>
	public class RegistryAccessor : IAccessor
	{
		/// <summary>
		/// The registry's default value has an empty name. KeyTree entries carry this name instead,
		/// and writes map it back to the empty name.
		/// </summary>
		const string DefaultValueName = "__default__";

		const string StringDataType = "string";
		const string DWordDataType = "dword";
		const string BinaryDataType = "binary";
		const string MultiStringDataType = "multistring";
		const string ExpandableStringDataType = "expandstring";

		/// <summary>
		/// These are the Win32 predefined handles for HKEY_CLASSES_ROOT, HKEY_CURRENT_USER,
		/// HKEY_LOCAL_MACHINE and HKEY_USERS, plus the KEY_SET_VALUE access right and the REG_SZ
		/// type, all for use with the native calls in SetValueHelper.
		/// </summary>
		const uint HKeyClassesRoot = 0x80000000;
		const uint HKeyCurrentUser = 0x80000001;
		const uint HKeyLocalMachine = 0x80000002;
		const uint HKeyUsers = 0x80000003;
		const uint KeySetValue = 0x0002;
		const uint RegSz = 1;

		public RegistryAccessor()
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
			// Off Windows the registry is used only under Mono, which keeps it in files; elsewhere
			// every registry read returns null and every write is skipped.
			if (WindowsVersion.IsWindows() || Type.GetType("Mono.Runtime") != null)
			{
				object theValue = null;

				string subType = location.SubType;
				if (subType == "key")
					theValue = GetRegistryKey(location.Location);
				else if (subType == "value")
					theValue = GetRegistryValue(location.Location);
				else if (subType == "valuename")
					theValue = GetRegistryValueName(location.Location);
				else if (subType == "subkey")
					theValue = GetSubKeys(location.Location);
				else if (subType == "valueexistence")
					theValue = GetRegistryValue(location.Location) != null;

				return theValue;
			}
			else
				return null;
		}

		public void Insert(PackageLocation location, object theValue)
		{
			if (WindowsVersion.IsWindows() || Type.GetType("Mono.Runtime") != null)
			{
				string subType = location.SubType;
				if (subType == "key")
					SetRegistryKey(location.Location, theValue);
				else if (subType == "value")
					SetRegistryValue(location, theValue);
				else if (subType == "valuename")
					CreateRegistryValue(location);
				else if (subType == "subkey")
					SetSubKeys(location.Location, theValue);
				else if (subType == "valueexistence")
				{
					// True creates the value with an empty default of its data type only if it is
					// missing, so existing data is kept. False deletes the value.
					if (SettingsConverter.ConvertToBool(theValue))
						CreateRegistryValue(location);
					else
						DeleteValue(location.Location);
				}
			}
		}

		public string[] SupportedTypes()
		{
			return new string[1] { "registry" };
		}

		public string[] SupportedSubTypes(string type)
		{
			if (type == "registry")
				return new string[5] { "key", "value", "subkey", "valuename", "valueexistence" };

			return new string[0];
		}

		#region Get Methods
		protected string GetRegistryKey(string location)
		{
			string theValue = null;

			// A path that can be opened returns the last segment of the key's own name, so for a
			// path ending in \Foo the result is "Foo". A key that cannot be opened gives null,
			// which makes this an existence test as well.
			RegistryKeyEx key = GetKey(location, false);

			if (key != null)
			{
				theValue = RegistryPath.GetLeaf(key.Name);
				key.Close();
			}

			return theValue;
		}

		protected void SetRegistryKey(string location, object theValue)
		{
			// A null or false value deletes the key together with everything below it. Any true
			// value makes sure the key exists.
			if (theValue == null || !SettingsConverter.ConvertToBool(theValue))
				DeleteKey(location);
			else
			{
				RegistryKeyEx key = CreateKey(location);
				if (key != null)
					key.Close();
			}
		}

		protected object GetRegistryValue(string location)
		{
			object value = null;

			// The last segment of the location is the value name, and everything before it is the
			// key path.
			string keyName	 = RegistryPath.RemoveLeaf(location);
			string valueName = RegistryPath.GetLeaf(location);

			RegistryKeyEx key = GetKey(keyName, false);
			if (key != null)
			{
				try
				{
					value = key.GetValue(valueName);
				}
				catch (SecurityException e)
				{
					// The access error is rethrown as a PackageException that includes the full
					// location, and the finally block still closes the key.
					Resources resources = new Resources("Accessor.MyResources", GetType().Assembly);
					string message = String.Format(resources.GetString("CouldNotAccessRegistryValue"), location, e.Message);
					throw new PackageException(message);
				}
				finally
				{
					key.Close();
				}
			}

			return value;
		}

		protected void SetRegistryValue(PackageLocation location, object theValue)
		{
			string dataType = location.DataType;
			// The incoming value is converted to the .NET type that matches the data type. For
			// example, "multistring" splits "a\nb" into {"a","b"}, and "dword" narrows the number
			// to an int. An empty or unrecognised data type is stored as a string.
			switch (dataType)
			{
				// The fall through values are all strings.
				case (""):
				case (StringDataType):
				case (ExpandableStringDataType):
					theValue = SettingsConverter.ConvertToString(theValue);
					break;
				case (MultiStringDataType):
					theValue = SettingsConverter.ConvertToString(theValue).Split('\n');
					break;
				case (DWordDataType):
					theValue = (int)SettingsConverter.ConvertToNumber(theValue);
					break;
				case (BinaryDataType):
					theValue = SettingsConverter.ConvertToByteArray(theValue);
					break;
				default:
					// We don't recognize the type, assume it is a string.
					theValue = SettingsConverter.ConvertToString(theValue);
					break;
			}

			SetValue(location.Location, theValue);
		}

		/// <summary>
		/// This will create the registry value, with a default value, if it doesn't
		/// already exist.
		/// </summary>
		/// <param name="location">The location to create.</param>
		protected void CreateRegistryValue(PackageLocation location)
		{
			// Any existing value, even an empty one, is left untouched.
			object obj = GetRegistryValue(location.Location);

			if (obj == null)
			{
				string dataType = location.DataType;
				switch (dataType)
				{
					// The fall through values are all strings.
					case (""):
					case (StringDataType):
					case (ExpandableStringDataType):
						obj = String.Empty;
						break;
					case (MultiStringDataType):
						obj = new string[0];
						break;
					case (DWordDataType):
						obj = (int)0;
						break;
					case (BinaryDataType):
						obj = new byte[0];
						break;
					default:
						// We don't recognize the type, assume it is a string.
						obj = String.Empty;
						break;
				}

				SetValue(location.Location, obj);
			}
		}

		#endregion

		protected void SetValue(string location, object theValue)
		{
			// A null value is ignored. Otherwise the key is opened for writing, and it is created
			// when it is missing.
			if (theValue == null)
				return;
			else
			{
				string keyName = RegistryPath.RemoveLeaf(location);
				string valueName = RegistryPath.GetLeaf(location);

				RegistryKeyEx key = GetKey(keyName, true);
				if (key == null)
					key = CreateKey(keyName);

				try
				{
					SetValueHelper(keyName, key, valueName, theValue);
				}
				catch (SecurityException e)
				{
					Resources resources = new Resources("Accessor.MyResources", GetType().Assembly);
					string message = String.Format(resources.GetString("CouldNotAccessRegistryValue"), location, e.Message);
					throw new PackageException(message);
				}
				finally
				{
					key.Close();
				}
			}
		}

		private void SetValueHelper(string fullKeyPath, RegistryKeyEx key, string valueName, object theValue)
		{
			// Empty strings bypass key.SetValue. The hive handle is picked from the root of the
			// path, with HKEY_LOCAL_MACHINE as the fallback for any other root. The key is then
			// created or opened natively with set-value access, and a REG_SZ is written with
			// String.Empty as its data.
			if (theValue as string == String.Empty)
			{
				uint parentKey;

				RegistryKeyEx root = RegistryPath.GetRoot(fullKeyPath);
				if (root == RegistryEx.ClassesRoot)
					parentKey = HKeyClassesRoot;
				else if (root == RegistryEx.Users)
					parentKey = HKeyUsers;
				else if (root == RegistryEx.CurrentUser)
					parentKey = HKeyCurrentUser;
				else
					parentKey = HKeyLocalMachine;
				string subKeyPath = RegistryPath.RemoveRoot(fullKeyPath);

				uint createdKey, disposition;
				Tortaza.PInvoke.Advapi32.RegCreateKeyEx(parentKey, subKeyPath, 0, IntPtr.Zero, (uint)0, KeySetValue, IntPtr.Zero, out createdKey, out disposition);

				// A zero handle is taken as failure to open or create the key, and the error
				// message names the full value path.
				if (createdKey == 0)
				{
					Resources resources = new Resources("Accessor.MyResources", GetType().Assembly);
					string message = String.Format(resources.GetString("CouldNotAccessRegistryValue"), fullKeyPath + "\\" + valueName, String.Empty);
					throw new PackageException(message);
				}

				Tortaza.PInvoke.Advapi32.RegSetValueEx(createdKey, valueName, 0, RegSz, String.Empty, 2);

				Tortaza.PInvoke.Advapi32.RegCloseKey(createdKey);

				return;
			}

			key.SetValue(valueName, theValue);
		}

		/// <summary>
		/// The tree is named after the key's last path segment and filled recursively. The result
		/// is null when the key cannot be opened.
		/// </summary>
		protected KeyTree GetSubKeys(string location)
		{
			RegistryKeyEx key = GetKey(location, false);

			KeyTree keyTree = null;

			if (key != null)
			{
				string keyName = RegistryPath.GetLeaf(key.Name);
				keyTree = new KeyTree(keyName);

				RecursivelyExtractRegistryKey(key, keyTree);

				key.Close();
			}

			return keyTree;
		}

		protected void RecursivelyExtractRegistryKey(RegistryKeyEx parentKey, KeyTree keyTree)
		{
			// Values are copied before subkeys. A SecurityException on any one item drops only
			// that item, and the walk goes as deep as the registry does.
			foreach (string valueName in parentKey.GetValueNames())
			{
				try
				{
					object valueData = parentKey.GetValue(valueName);
					if (valueName.Length == 0)
						keyTree.AddValue(DefaultValueName, valueData);
					else
						keyTree.AddValue(valueName, valueData);
				}
				catch (SecurityException)
				{
					// We can't, we can't recover!!!
				}
			}

			foreach (string subKeyName in parentKey.GetSubKeyNames())
			{
				try
				{
					RegistryKeyEx childKey = parentKey.OpenSubKey(subKeyName);
					KeyTree childKeyTree = keyTree.AddSubKey(subKeyName);

					RecursivelyExtractRegistryKey(childKey, childKeyTree);

					childKey.Close();
				}
				catch (SecurityException)
				{
					// We can't, we can't recover!!!
				}
			}
		}

		/// <summary>
		/// Anything other than a KeyTree is rejected. Otherwise the target is removed with all its
		/// contents and rebuilt, so values or subkeys missing from the tree are lost.
		/// </summary>
		protected void SetSubKeys(string location, object theValue)
		{
			KeyTree keyTree = theValue as KeyTree;

			if (keyTree == null)
			{
				string message = String.Format("Trying to apply sub keys ({0}) with invalid KeyTree", location);
				throw new PackageException(message);
			}
			else
			{
				// Destory the entire key and all the subkeys.
				DeleteKey(location);

				// Create a new, empty, key.
				RegistryKeyEx key = CreateKey(location);

				// Recursively dump all the values
				RecursivelyInsertRegistryKey(location, key, keyTree);
				key.Close();
			}
		}

		/// <summary>
		/// The full path is carried along because SetValueHelper needs it for the native
		/// empty-string route. Each level appends a backslash and the subkey name, so a parent path
		/// ending in \A with subkey B becomes a path ending in \A\B.
		/// </summary>
		protected void RecursivelyInsertRegistryKey(string parentFullKeyPath, RegistryKeyEx parentKey, KeyTree keyTree)
		{
			// Insert the values in the key.
			foreach (KeyTree.Value val in keyTree.Values)
			{
				try
				{
					// The reserved default name is mapped back to the empty name of the registry's
					// default value.
					SetValueHelper(parentFullKeyPath, parentKey, (val.Name == DefaultValueName) ? String.Empty : val.Name, val.Data);
				}
				catch (SecurityException)
				{
					// We can't, we can't recover!!!
				}
			}

			// Create and insert the sub-keys.
			foreach (KeyTree subKeyTree in keyTree.SubKeys)
			{
				RegistryKeyEx subKey = null;
				try
				{
					subKey = parentKey.CreateSubKey(subKeyTree.Key);
					RecursivelyInsertRegistryKey(parentFullKeyPath + '\\' + subKeyTree.Key, subKey, subKeyTree);
					subKey.Close();
				}
				catch (SecurityException)
				{
					// We can't, we can't recover!!!
				}
			}
		}

		#region Helper Functions
		/// <summary>
		/// A path that contains only a root returns the root key itself. An unrecognised root gives
		/// null, and so does a subkey that does not open, which callers treat as a missing key.
		/// </summary>
		protected RegistryKeyEx GetKey(string location, bool writable)
		{
			RegistryKeyEx key = null;

			RegistryKeyEx rootKey = RegistryPath.GetRoot(location);
			if (rootKey != null)
			{
				string subKeyPath = RegistryPath.RemoveRoot(location);
				if (subKeyPath.Length != 0)
				{
					try
					{
						key = rootKey.OpenSubKey(subKeyPath, writable);
					}
					catch (SecurityException e)
					{
						Resources resources = new Resources("Accessor.MyResources", GetType().Assembly);
						string message = String.Format(resources.GetString("CouldNotAccessRegistryKey"), location, e.Message);
						throw new PackageException(message);
					}
				}
				else
					key = rootKey;
			}

			return key;
		}

		protected RegistryKeyEx CreateKey(string location)
		{
			RegistryKeyEx rootKey = RegistryPath.GetRoot(location);
			RegistryKeyEx subKey = null;

			try
			{
				// The key is created or opened beneath the hive. A SecurityException is reported
				// with an inline message rather than a resource string.
				subKey = rootKey.CreateSubKey(RegistryPath.RemoveRoot(location));
			}
			catch (SecurityException e)
			{
				string message = String.Format("Could not access registry key {0} - {1}", location, e.Message);
				throw new PackageException(message);
			}

			return subKey;
		}

		protected void DeleteKey(string location)
		{
			RegistryKeyEx rootKey = RegistryPath.GetRoot(location);

			try
			{
				string subKeyPath = RegistryPath.RemoveRoot(location);
				// The key is opened first so that deleting a key that does not exist does nothing.
				// The handle is closed before the whole tree is deleted.
				RegistryKeyEx subKey = rootKey.OpenSubKey(subKeyPath);
				if (subKey != null)
				{
					subKey.Close();
					rootKey.DeleteSubKeyTree(subKeyPath);
				}
			}
			catch (SecurityException e)
			{
				string message = String.Format("Could not access registry key {0} - {1}", location, e.Message);
				throw new PackageException(message);
			}
		}

		protected void DeleteValue(string location)
		{
			string keyName = RegistryPath.RemoveLeaf(location);
			string valueName = RegistryPath.GetLeaf(location);

			RegistryKeyEx key = GetKey(keyName, true);
			if (key != null)
			{
				try
				{
					key.DeleteValue(valueName, false);
				}
				catch (SecurityException e)
				{
					Resources resources = new Resources("Accessor.MyResources", GetType().Assembly);
					string message = String.Format(resources.GetString("CouldNotAccessRegistryValue"), location, e.Message);
					throw new PackageException(message);
				}
				finally
				{
					key.Close();
				}
			}
		}

		/// <summary>
		/// Returns the value's own name, its last path segment, only when the value can be read,
		/// and null otherwise.
		/// </summary>
		protected object GetRegistryValueName(string location)
		{
			string theValue = null;

			object value = GetRegistryValue(location);
			if (value != null)
				theValue = RegistryPath.GetLeaf(location);

			return theValue;
		}
		#endregion
	}
}

#pragma warning restore 1591
