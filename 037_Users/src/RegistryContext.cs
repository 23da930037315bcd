using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	/// <summary>
	/// Mounts another user's stored registry file and stands it in for the current user key; Load
	/// and Unload must be called in pairs.
	/// </summary>
	public class RegistryContext
	{
		private User m_user;
		private RegistryHive m_loadedHive = null;
		private int m_loadCount = 0;

		public RegistryContext(User user)
		{
			m_user = user;
		}

		/// <summary>
		/// Attach primary key to loaded hive
		/// </summary>
		/// <returns></returns>
		public bool Load()
		{
			bool loaded = false;
			RegistryHive userRootHive = new RegistryHive(RegistryPath.CurrentUserKeyShort + RegistryPath.PathSeparator);

			// Flush the user root hive
			userRootHive.Flush();

			// Load the other users registry hive
			loaded = LoadUserHiveOnly();
			if (loaded)
			{
				// Override the current users root registry hive
				// with the loaded user's registry hive
				loaded = m_loadedHive.Assign(RegistryEx.CurrentUser);
			}

			return loaded;
		}

		/// <summary>
		/// Attach backup to primary key
		/// </summary>
		/// <returns></returns>
		public bool Unload()
		{
			bool unloaded = false;
			RegistryHive userRootHive = new RegistryHive(RegistryPath.CurrentUserKeyShort + RegistryPath.PathSeparator);

			// Flush the user root hive
			userRootHive.Flush();

			// Restore original user hive
			unloaded = m_loadedHive.Restore(RegistryEx.CurrentUser);
			if (unloaded)
			{
				// Unload other user's registry hive
				unloaded = UnloadUserHiveOnly();
			}

			return unloaded;
		}

		public bool LoadUserHiveOnly()
		{
			bool userHiveIsLoaded = true;

			string userRegPath = UserProfile.GetRegistryPath(m_user);
			m_loadedHive = new RegistryHive(userRegPath);
			// A hive already mounted under the users root is reused rather than loaded a second
			// time.
			if (UserHiveIsLoaded() == false)
			{
				string userProfileFile = UserProfile.GetProfileFilePath(m_user);
				userHiveIsLoaded = m_loadedHive.Load(userProfileFile);
			}

			// Increment load count
			if (userHiveIsLoaded)
				m_loadCount++;

			return userHiveIsLoaded;
		}

		public bool UnloadUserHiveOnly()
		{
			bool userHiveIsUnLoaded = true;

			// Decrement load count
			m_loadCount--;

			// The hive is unloaded only when the last matching LoadUserHiveOnly call is undone, so
			// nested loads share one mounted hive.
			if (m_loadCount <= 0)
			{
				userHiveIsUnLoaded = m_loadedHive.Unload();
			}

			return userHiveIsUnLoaded;
		}

		public bool UserHiveIsLoaded()
		{
			string userRegPath = UserProfile.GetRegistryPath(m_user);
			try
			{
				userRegPath = RegistryPath.RemoveRoot(userRegPath);
				// A missing key or a security refusal are both reported as not loaded.
				using (RegistryKeyEx key = RegistryEx.Users.OpenSubKey(userRegPath))
				{
					if (key == null)
						return false;
				}
			}
			catch (System.Security.SecurityException)
			{
				return false;
			}
			return true;
		}

	}
}
