using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

using Microsoft.Win32;

using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	/// <summary>
	/// Copies chosen subkeys from the migrating user's hive into the logged-in user's hive, saving
	/// the originals to files so they can be put back. Both static paths must be set before Load.
	/// </summary>
	public abstract class SwappableRegistryContext : DiskSavingContext
	{
		#region Static Data

		private static string s_loggedInUserRegistryPath;
		private static string s_migratingUserRegistryPath;

		public static string LoggedInUserRegistryPath
		{
			set
			{
				s_loggedInUserRegistryPath = value;
			}
			get
			{
				return s_loggedInUserRegistryPath;
			}
		}

		public static string MigratingUserRegistryPath
		{
			set
			{
				s_migratingUserRegistryPath = value;
			}
			get
			{
				return s_migratingUserRegistryPath;
			}
		}

		#endregion

		#region Private Data

		private StringDictionary m_savedKeysPaths;
		private Hashtable m_loggedInUserKeyExists;

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Returns a list of registry subkeys that should be enabled/disabled when
		/// Load/Unload are called.
		/// </summary>
		protected abstract string[] KeysToSwap
		{
			get;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Disables the temporary override made by Load.
		/// </summary>
		public static void DisableOverride()
		{
			// restore the logged in user's registry keys
			if (s_migratingUserRegistryPath != null)
			{
				RegistryKeyEx migratingUserKey = RegistryEx.Users.OpenSubKey(RegistryPath.RemoveRoot(s_migratingUserRegistryPath));
				if (migratingUserKey != null)
				{
					migratingUserKey.Flush();
					migratingUserKey.Close();
				}
				// Points HKEY_CURRENT_USER back to the migrating user's hive after flushing it, so
				// pending writes are on disk first.
				RegistryHive hive = new RegistryHive(s_migratingUserRegistryPath);
				hive.Restore(RegistryEx.CurrentUser);
			}
		}

		/// <summary>
		/// Overrides the registry temporarily but does not cause it to be restored
		/// when Unload is called.
		/// </summary>
		public static void ResetOverride()
		{
			if (s_migratingUserRegistryPath != null)
			{
				RegistryHive hive = new RegistryHive(s_migratingUserRegistryPath);
				hive.Assign(RegistryEx.CurrentUser);
			}
		}

		/// <summary>
		/// Creates a new <c>SwappableRegistryContext</c> object.
		/// </summary>
		public SwappableRegistryContext()
		{
		}

		/// <summary>
		/// Stores the appropriate subkeys from the logged in user's registry and 
		/// then attempts to load them from the registry of the migrating user.
		/// </summary>
		public override bool Load()
		{
			bool success = true;

			m_loggedInUserKeyExists = new Hashtable();
			m_savedKeysPaths = new StringDictionary();

			RegistryKeyEx loggedInUserKey = RegistryEx.Users.OpenSubKey(
				RegistryPath.RemoveRoot(LoggedInUserRegistryPath), true);

			foreach (string subKeyPath in KeysToSwap)
			{
				// Whether each key existed is recorded so Unload restores only keys that were
				// really saved.
				RegistryKeyEx subKeyExists = loggedInUserKey.OpenSubKey(subKeyPath);
				if (subKeyExists != null)
				{	
					m_loggedInUserKeyExists[subKeyPath] = true;
					subKeyExists.Close();
					// store previous registry keys
					m_savedKeysPaths[subKeyPath] = GetSavedPath(subKeyPath);
					if (!SaveSubKey(loggedInUserKey, subKeyPath, m_savedKeysPaths[subKeyPath]))
					{
						success = false;
						m_savedKeysPaths[subKeyPath] = null;
						continue;
					}
					try
					{
						// delete previous registry keys
						loggedInUserKey.DeleteSubKeyTree(subKeyPath);
					}
					catch (System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch (Exception)
					{
						success = false;
						m_savedKeysPaths[subKeyPath] = null;
						// If the delete fails, the copy is skipped so the original key is not
						// overwritten while it is still in place.
						continue;
					}
				}
				else
				{
					m_loggedInUserKeyExists[subKeyPath] = false;
				}

				try
				{
					// restore remote registry keys
					string systemMigratingUserPath = Path.Combine(RegistryPath.RemoveRoot(MigratingUserRegistryPath), subKeyPath);
					RegistryKeyEx remoteUserKeyExists = RegistryEx.Users.OpenSubKey(systemMigratingUserPath);
					if (remoteUserKeyExists != null)
					{
						remoteUserKeyExists.Close();
						string sourcePath = Path.Combine(MigratingUserRegistryPath, subKeyPath);
						string destinationPath = Path.Combine(LoggedInUserRegistryPath, subKeyPath);
						success = CopyKey(sourcePath, destinationPath) && success;
					}
				}
				catch (System.Security.SecurityException)
				{
					success = false;
				}
			}

			loggedInUserKey.Close();
			return success;
		}
		
		/// <summary>
		/// Resets the portions of the registry to their old state.
		/// </summary>
		public override bool Unload()
		{
			RegistryKeyEx loggedInUserKey = RegistryEx.Users.OpenSubKey(
				RegistryPath.RemoveRoot(LoggedInUserRegistryPath), true);
			bool success = true;

			// write migrating user's current settings back to registry
			foreach (string subKeyPath in KeysToSwap)
			{
				if ((bool)m_loggedInUserKeyExists[subKeyPath] && m_savedKeysPaths[subKeyPath] == null)
				{
					continue;
				}
				// The current contents, including any changes, are first written back into the
				// migrating user's hive, then the logged-in user's saved copy replaces them.
				string tempFilePath = PathEx.GetTempFileName();
				bool saved = SaveSubKey(loggedInUserKey, subKeyPath, tempFilePath);
				if (saved)
				{
					string systemMigratingUserPath = Path.Combine(RegistryPath.RemoveRoot(MigratingUserRegistryPath), subKeyPath);
					success = RestoreSubKey(RegistryEx.Users, systemMigratingUserPath, tempFilePath) && success;
					if (!(bool)m_loggedInUserKeyExists[subKeyPath])
					{
						try
						{
							loggedInUserKey.DeleteSubKeyTree(subKeyPath);
						}
						catch (System.Threading.ThreadAbortException)
						{
							throw;
						}
						catch (Exception)
						{
							success = false;
						}
					}
				}
				// restore logged in user's settings back into registry

				if ((bool)m_loggedInUserKeyExists[subKeyPath] && m_savedKeysPaths[subKeyPath] != null)
				{
					success = RestoreSubKey(loggedInUserKey, subKeyPath, m_savedKeysPaths[subKeyPath]) && success;
				}
			}

			loggedInUserKey.Close();
			return success;
		}

		#endregion

		#region Protected Methods

		protected string GetSavedPath(string registryPath)
		{
			// Backslashes become underscores to give a flat file name. For example, "Control
			// Panel\PowerCfg" becomes "Control Panel_PowerCfg".
			return PathEx.Combine(GetBaseSavedPath(), registryPath.Replace('\\', '_'));
		}
		/// <summary>
		/// Saves the specified registry subkey to a file on disk.
		/// </summary>
		/// <param name="rootKey">The rootkey that the subkey is a part of.</param>
		/// <param name="subKey">The subkey to save.</param>
		/// <param name="filePath">The file to save the subkey to.</param>
		/// <returns>True if the save succeeds, false if it fails.</returns>
		protected bool SaveSubKey(RegistryKeyEx rootKey, string subKey, string filePath)
		{
			RegistryHive savedHive = new RegistryHive(rootKey, subKey);
			// Any old file is removed first, since saving a hive to an existing file fails.
			FileEx.Delete(filePath);
			return savedHive.Save(filePath);
		}

		/// <summary>
		/// Restores a registry subkey from a file on disk.
		/// </summary>
		/// <param name="rootKey">The rootkey that the subkey is a part of.</param>
		/// <param name="subKey">The subkey to restore.</param>
		/// <param name="filePath">The file to restore the subkey from.</param>
		/// <returns>True if the restore succeeds, false if it fails.</returns>
		protected bool RestoreSubKey(RegistryKeyEx rootKey, string subKey, string filePath)
		{
			RegistryHive restoredHive = new RegistryHive(rootKey, subKey);
			bool result = restoredHive.Replace(filePath);
			// The file is always deleted, even when the replace fails, so it cannot be used for a
			// retry.
			FileEx.Delete(filePath);
			return result;
		}

		/// <summary>
		/// Copies a registry key from the specified source path to the specified
		/// destination path. Note that this is different from the other methods
		/// on this class in that this assumes a full path is being used. This will
		/// not work on abbreviated registry values (e.g.
		/// HKCU\Software\Microsoft\Office and not
		/// SOFTWARE\Microsoft\Office as the source or destination path).
		/// </summary>
		protected bool CopyKey(string sourcePath, string destinationPath)
		{
			bool success = true;

			// get destination and source registry keys (the root of the 
			// source path)
			RegistryKeyEx sourceRoot = RegistryPath.GetRoot(sourcePath);

			string sourceSubKeyPath = RegistryPath.RemoveRoot(sourcePath);

			RegistryKeyEx destinationRoot = RegistryPath.GetRoot(destinationPath);
			string destinationSubKeyPath = RegistryPath.RemoveRoot(destinationPath);

			try
			{
				RegistryKeyEx sourceKey = sourceRoot.OpenSubKey(sourceSubKeyPath);
				RegistryKeyEx destinationKey = destinationRoot.CreateSubKey(destinationSubKeyPath);

				success = RecursiveCopyKey(sourceKey, destinationKey);

				sourceKey.Close();
				destinationKey.Close();
			}
			catch (System.Security.SecurityException)
			{
				success = false;
			}
			catch (System.UnauthorizedAccessException)
			{
				success = false;
			}
			return success;
		}

		private bool RecursiveCopyKey(RegistryKeyEx sourceKey, RegistryKeyEx destinationKey)
		{
			bool success = true;

			// write all the values in the source key to the destination key
			try
			{
				string[] valueNames = sourceKey.GetValueNames();
				foreach (string subValueName in valueNames)
				{
					object subValue = sourceKey.GetValue(subValueName);
					destinationKey.SetValue(subValueName, subValue);
				}

				// create all the child keys and recurse
				string[] subKeyNames = sourceKey.GetSubKeyNames();
				foreach (string subKeyName in subKeyNames)
				{
					RegistryKeyEx sourceSubKey = sourceKey.OpenSubKey(subKeyName);
					RegistryKeyEx destinationSubKey = destinationKey.CreateSubKey(subKeyName);
					// Only the last subkey's result is kept, so an earlier failure can be masked
					// by a later success.
					success = RecursiveCopyKey(sourceSubKey, destinationSubKey);
					sourceSubKey.Close();
					destinationSubKey.Close();
				}
			}
			catch (System.Security.SecurityException)
			{
				success = false;
			}
			catch (System.UnauthorizedAccessException)
			{
				success = false;
			}
			return success;
		}

		#endregion
	}
}
