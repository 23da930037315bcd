using System;
using System.IO;
using System.Xml;
using System.Text;
using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	/// <summary>
	/// a Registry hive may refer to a Registry key and all sub keys and values within.
	/// However, only sub keys are allowed in practice in this implimentation.
	/// </summary>
	public class RegistryHive
	{
		private const int ErrorSuccess = 0;
		private const uint KeyAllAccess = 0xF003F;

		private string m_subKeyPath;
		private RegistryKeyEx m_rootKey = null;

		/// <summary>
		/// Creates a RegistryHive instance for a full Registry path.
		/// </summary>
		/// <param name="registryPath">a valid registry path as defined in RegistryPath.RootKeyMap</param>
		public RegistryHive(string registryPath)
		{
			m_rootKey = RegistryPath.GetRoot(registryPath);
			m_subKeyPath = RegistryPath.RemoveRoot(registryPath);
		}

		/// <summary>
		/// Creates a RegistryHive instance from a the RegistryKeyEx for the root of
		/// hive and a sub path to the hive.
		/// </summary>
		/// <param name="rootKey">a valid RegistryKeyEx representing a root key</param>
		/// <param name="registrySubPath">a registry path relative to the root key.</param>
		public RegistryHive(RegistryKeyEx rootKey, string registrySubPath)
		{
			m_rootKey = rootKey;
			m_subKeyPath = registrySubPath;
		}

		public bool Flush()
		{
			bool success = false;

			RegistryKeyEx key = m_rootKey;
			// An empty sub path means the root itself is flushed, and the root is then closed as
			// well.
			if (m_subKeyPath != string.Empty)
			{
				try
				{
					key = m_rootKey.OpenSubKey(m_subKeyPath);
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			if (key != null)
			{
				int retVal = Advapi32.RegFlushKey(key.GetRegistryHandle());
				if (retVal == ErrorSuccess)
					success = true;

				key.Close();
			}

			return success;
		}

		public bool Load(string filePath)
		{
			if (FileEx.Exists(filePath) == false)
				return false;

			bool success = false;

			if (GetRequiredPriviledges())
			{
				int retVal = Advapi32.RegLoadKey(m_rootKey.GetRegistryHandle(), m_subKeyPath, filePath);
				if (retVal == ErrorSuccess)
					success = true;
			}

			return success;
		}

		public bool Unload()
		{
			bool success = false;

			if (GetRequiredPriviledges())
			{
				int retVal = Advapi32.RegUnLoadKey(m_rootKey.GetRegistryHandle(), m_subKeyPath);
				if (retVal == ErrorSuccess)
					success = true;
			}

			return success;
		}

		public bool Save(string filePath)
		{
			bool success = false;

			RegistryKeyEx key = m_rootKey;
			if (m_subKeyPath != string.Empty)
			{
				try
				{
					key = m_rootKey.OpenSubKey(m_subKeyPath);
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			if (key != null)
			{
				if (GetRequiredPriviledges())
				{
					success = SaveRegKey(key, filePath);
				}

				key.Close();
			}

			return success;
		}

		protected bool SaveRegKey(RegistryKeyEx key, string filePath)
		{
			bool success = true;
			XmlDocument xmldoc = new XmlDocument();
			XmlElement rootElement = xmldoc.CreateElement("Key");
			xmldoc.AppendChild(rootElement);

			try
			{
				SaveRegKeyRecursively(key, rootElement);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Thread aborts are rethrown so that the catch-all below cannot swallow them.
				throw;
			}
			catch (System.Exception)
			{
				success = false;
			}

			if (success)
			{
				StreamWriter writer = new StreamWriterEx(filePath, false, Encoding.UTF8);
				xmldoc.Save(writer);
				writer.Close();
			}

			return success;
		}

		/// <summary>
		/// Sub keys are written before values, each as a nested Key element; values keep their raw
		/// bytes as Base64 along with the type, so any registry type is preserved exactly.
		/// </summary>
		protected void SaveRegKeyRecursively(RegistryKeyEx key, XmlElement keyElement)
		{
			// Enumerate and store Sub keys
			string[] subKeys = key.GetSubKeyNames();
			foreach (string subKeyName in subKeys)
			{
				RegistryKeyEx subKey = key.OpenSubKey(subKeyName, false);
				if (subKey != null)
				{
					// Save sub key
					XmlElement subKeyElement = keyElement.OwnerDocument.CreateElement("Key");
					subKeyElement.SetAttribute("Name", subKeyName);
					keyElement.AppendChild(subKeyElement);

					SaveRegKeyRecursively(subKey, subKeyElement);

					// Release sub key
					subKey.Close();
				}
			}

			// Enumerate and store Registry Values
			uint handle = key.GetRegistryHandle();
			uint valueType = 0;
			uint bufLength;
			string[] values = key.GetValueNames();
			foreach (string valueName in values)
			{
				// We have to query twice to obtain the correct byte length
				bufLength = 0;
				// The first call passes no buffer so that bufLength receives the size the value
				// needs; the second call reads into a buffer of exactly that size.
				int retVal = Advapi32.RegQueryValueEx(handle, valueName, System.IntPtr.Zero, ref valueType, System.IntPtr.Zero, ref bufLength);
				if (retVal == ErrorSuccess)
				{
					// The buffer is freed on both branches below, so every path that allocates
					// also releases it.
					System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)bufLength);
					retVal = Advapi32.RegQueryValueEx(handle, valueName, System.IntPtr.Zero, ref valueType, buffer, ref bufLength);
					if (retVal != ErrorSuccess)
					{
						// Could not query value
						System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
					}
					else
					{
						byte[] data = new byte[(int)bufLength];
						System.Runtime.InteropServices.Marshal.Copy(buffer, data, 0, (int)bufLength);
						System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);

						// Save value record
						XmlElement valueElement = keyElement.OwnerDocument.CreateElement("Value");
						valueElement.SetAttribute("Name", valueName);
						valueElement.SetAttribute("Type", SettingsConverter.ConvertToString(valueType));
						valueElement.InnerText = System.Convert.ToBase64String(data);
						keyElement.AppendChild(valueElement);
					}
				}
			}
		}

		protected void ClearRegKey(RegistryKeyEx key)
		{
			// Clear Sub keys
			string[] subKeys = key.GetSubKeyNames();
			// Keys and values that cannot be deleted are left in place, so the restored data may
			// be merged with leftovers.
			foreach (string subKeyName in subKeys)
			{
				try
				{
					key.DeleteSubKeyTree(subKeyName);
				}
				catch (System.ArgumentException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			// Clear Registry Values
			string[] values = key.GetValueNames();
			foreach (string valueName in values)
			{
				try
				{
					key.DeleteValue(valueName, false);
				}
				catch (System.UnauthorizedAccessException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
			}
		}

		/// <summary>
		/// Existing data is deleted only after the file is read, so a missing or malformed file
		/// leaves the key untouched; an exception from Load propagates instead of returning false.
		/// </summary>
		protected bool RestoreRegKey(RegistryKeyEx key, string filePath)
		{
			// Write new registry data
			XmlDocument xmldoc = new XmlDocument();
			// With no resolver, external entities and DTDs named by the file are not fetched while
			// it loads.
			xmldoc.XmlResolver = null;
			StreamReader reader = new StreamReaderEx(filePath, Encoding.UTF8);
			xmldoc.Load(reader);
			reader.Close();

			// Clear existing registry data
			ClearRegKey(key);

			// Assume existence of Root Element before recursive save.
			XmlElement rootElement = xmldoc.DocumentElement;
			RestoreRegKeyRecursively(key, rootElement);
			return true;
		}

		protected void RestoreRegKeyRecursively(RegistryKeyEx key, XmlElement keyElement)
		{
			foreach (XmlElement subKeyElement in keyElement.SelectNodes("Key"))
			{
				string subKeyName = subKeyElement.GetAttribute("Name");
				// GetAttribute returns an empty string, not null, for a missing attribute, so
				// these checks never skip an element.
				if (subKeyName != null)
				{
					RegistryKeyEx subKey = key.CreateSubKey(subKeyName);
					RestoreRegKeyRecursively(subKey, subKeyElement);
					subKey.Close();
				}
			}

			uint handle = key.GetRegistryHandle();
			foreach (XmlElement value in keyElement.SelectNodes("Value"))
			{
				string valueName = value.GetAttribute("Name");
				if (valueName != null)
				{
					string typeString = value.GetAttribute("Type");
					if (typeString != null)
					{
						// Convert value type
						uint valueType = (uint)SettingsConverter.ConvertToNumber(typeString);
						// Convert value data
						byte[] data = System.Convert.FromBase64String(value.InnerText);
						// Allocate buffer for data
						System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(data.Length);
						// Copy data to buffer
						System.Runtime.InteropServices.Marshal.Copy(data, 0, buffer, data.Length);
						Advapi32.RegSetValueEx(handle, valueName, 0, valueType, buffer, (uint)data.Length);
						// Release buffer
						System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
					}
				}
			}
		}

		/// <summary>
		/// For the sake of simplicity, you can only change HKCU, HKLM, HKCR, HKU.
		/// </summary>
		/// <param name="hiveKey">valid predefined registry key.</param>
		/// <returns></returns>
		public bool Assign(RegistryKeyEx hiveKey)
		{
			bool success = false;

			RegistryKeyEx key = m_rootKey;
			if (m_subKeyPath != string.Empty)
			{
				try
				{
					key = m_rootKey.OpenSubKey(m_subKeyPath);
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			if (key != null)
			{
				// From here on the predefined key refers to this key for the calling process until
				// Restore is called.
				int retVal = Advapi32.RegOverridePredefKey(hiveKey.GetRegistryHandle(), key.GetRegistryHandle());
				if (retVal == ErrorSuccess)
					success = true;

				key.Close();
			}

			return success;
		}

		/// <summary>
		/// For the sake of simplicity, you can only change HKCU, HKLM, HKCR, HKU.
		/// </summary>
		/// <param name="hiveKey">valid predefined registry key.</param>
		/// <returns></returns>
		public bool Restore(RegistryKeyEx hiveKey)
		{
			bool success = false;

			// A null handle removes the override, so the predefined key again refers to its
			// default branch.
			int retVal = Advapi32.RegOverridePredefKey(hiveKey.GetRegistryHandle(), 0);
			if (retVal == ErrorSuccess)
				success = true;

			return success;
		}

		public bool Replace(string file)
		{
			bool success = false;
			RegistryKeyEx key = m_rootKey;
			uint handle = 0;

			if (m_subKeyPath != string.Empty)
			{
				try
				{
					// The key is created first so the restore target exists; a separate handle
					// with full access is then opened because permissions are later written
					// through it.
					key = m_rootKey.CreateSubKey(m_subKeyPath);
					key.Close();
					key = m_rootKey.OpenSubKey(m_subKeyPath, true);

					// Obtain writable handle
					int retVal = Advapi32.RegOpenKeyEx(m_rootKey.GetRegistryHandle(), m_subKeyPath, 0, KeyAllAccess, ref handle);
					if (retVal != ErrorSuccess)
						throw new System.Security.SecurityException(string.Format("RegOpenKeyEx returned {0}", retVal));
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			// A zero handle means the key could not be opened for full access, and nothing is
			// restored.
			if (handle != 0)
			{
				if (GetRequiredPriviledges())
				{
					bool restored = RestoreRegKey(key, file);
					if (restored == true)
					{
						success = true;

						// Apply missing security conditions in entire hive
						if (m_subKeyPath != string.Empty)
						{
							// Permissions come from the parent of the restored key; when the key
							// sits directly under the root, the root itself is the parent.
							string parentPath = RegistryPath.RemoveLeaf(m_subKeyPath);
							RegistryKeyEx parentKey;
							if (parentPath == string.Empty)
							{
								parentKey = m_rootKey;
							}
							else
							{
								parentKey = m_rootKey.OpenSubKey(parentPath, false);
							}

							if (parentKey != null)
							{
								Microsoft.Win32.Security.SecurityDescriptor parentSecurity = null;
								Microsoft.Win32.Security.SecurityDescriptor parentOwner = null;

								// Apply same permissions to each sub key of parent
								// Note that DACL (security) permission and OWNER permissions
								// are different than values that we may have restored.
								try
								{
									parentSecurity = Microsoft.Win32.Security.SecurityDescriptor.GetRegistryKeySecurity(new System.IntPtr((int)parentKey.GetRegistryHandle()), Microsoft.Win32.Security.SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
									parentOwner = Microsoft.Win32.Security.SecurityDescriptor.GetRegistryKeySecurity(new System.IntPtr((int)parentKey.GetRegistryHandle()), Microsoft.Win32.Security.SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION);
								}
								catch (System.Threading.ThreadAbortException)
								{
									throw;
								}
								catch (System.Exception)
								{
								}
								// Both the access list and the owner must be readable before
								// anything is applied, so a key never gets one without the other.
								if (parentOwner != null && parentSecurity != null)
								{
									// Recursively apply parent's permissions to sub keys
									ApplySecurityToKeyRecursively(key, handle, parentSecurity, parentOwner);
								}

								// Release parent key
								parentKey.Close();
							}
						}
					}
				}

				// Release handle
				Advapi32.RegCloseKey(handle);
				key.Close(); // Release Writable key
			}

			return success;
		}

		public static void ApplyRegistrySecurityToChildren(RegistryKeyEx parentKey, bool changeOwner)
		{
			uint parentHandle = parentKey.GetRegistryHandle();
			// This handle is widened to long, unlike Replace, which narrows it to int before
			// building the IntPtr.
			Microsoft.Win32.Security.SecurityDescriptor parentSecurity = Microsoft.Win32.Security.SecurityDescriptor.GetRegistryKeySecurity(new System.IntPtr((long)parentHandle), Microsoft.Win32.Security.SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			Microsoft.Win32.Security.SecurityDescriptor parentOwner = null;
			if (changeOwner == true)
			{
				parentOwner = Microsoft.Win32.Security.SecurityDescriptor.GetRegistryKeySecurity(new System.IntPtr((long)parentHandle), Microsoft.Win32.Security.SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION);
			}

			string[] subKeys = parentKey.GetSubKeyNames();
			foreach (string subKeyName in subKeys)
			{
				RegistryKeyEx subKey = null;
				try
				{
					subKey = parentKey.OpenSubKey(subKeyName);
				}
				catch (System.Security.SecurityException)
				{
					// Allow this to continue for restricted keys
					continue;
				}

				uint subKeyHandle = 0;
				// A second handle with full access is opened beside the managed key, since writing
				// security needs rights the managed open does not request.
				int retVal = Advapi32.RegOpenKeyEx(parentHandle, subKeyName, 0, KeyAllAccess, ref subKeyHandle);
				if (subKey != null && retVal == ErrorSuccess && subKeyHandle != 0)
				{
					ApplySecurityToKeyRecursively(subKey, subKeyHandle, parentSecurity, parentOwner);
				}
				if (subKey != null)
					subKey.Close();
				if (subKeyHandle != 0)
					Advapi32.RegCloseKey(subKeyHandle);
			}
		}

		/// <summary>
		/// Children are handled before the key itself, so a changed access list on a key cannot
		/// block opening its own sub keys.
		/// </summary>
		private static void ApplySecurityToKeyRecursively(RegistryKeyEx key, uint keyHandle, Microsoft.Win32.Security.SecurityDescriptor parentSecurity, Microsoft.Win32.Security.SecurityDescriptor parentOwner)
		{
			string[] subKeys = key.GetSubKeyNames();
			foreach (string subKeyName in subKeys)
			{
				RegistryKeyEx subKey = null;
				try
				{
					subKey = key.OpenSubKey(subKeyName);
				}
				catch (System.Security.SecurityException)
				{
					// Allow this to continue for restricted keys
					continue;
				}

				uint subKeyHandle = 0;
				int retVal = Advapi32.RegOpenKeyEx(keyHandle, subKeyName, 0, KeyAllAccess, ref subKeyHandle);
				if (subKey != null && retVal == ErrorSuccess && subKeyHandle != 0)
				{
					ApplySecurityToKeyRecursively(subKey, subKeyHandle, parentSecurity, parentOwner);
				}
				if (subKey != null)
					subKey.Close();
				if (subKeyHandle != 0)
					Advapi32.RegCloseKey(subKeyHandle);
			}

			// Apply same permissions to each sub key of parent
			// Note that DACL (security) permission and OWNER permissions
			// are different than values that we may have restored.
			try
			{
				if (parentSecurity != null)
					parentSecurity.SetRegistryKeySecurity(new System.IntPtr((int)keyHandle), Microsoft.Win32.Security.SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
				if (parentOwner != null)
					parentOwner.SetRegistryKeySecurity(new System.IntPtr((int)keyHandle), Microsoft.Win32.Security.SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Backup and restore privileges are required to load, unload, save and replace hives; any
		/// system failure while enabling them yields false.
		/// </summary>
		private bool GetRequiredPriviledges()
		{
			bool success = true;

			try
			{
				System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
				Microsoft.Win32.Security.AccessTokenProcess authHandle = new Microsoft.Win32.Security.AccessTokenProcess(current.Id, Microsoft.Win32.Security.TokenAccessType.TOKEN_ADJUST_PRIVILEGES);
				authHandle.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeRestorePrivilege", true));
				authHandle.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeBackupPrivilege", true));

				// http://blogs.msdn.com/oldnewthing/archive/2005/07/22/441422.aspx
				FileStreamEx.UseBackupSemantics = true;
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (System.SystemException)
			{
				success = false; // Non Win32 / failed security conditions
			}
			return success;
		}

	}
}
