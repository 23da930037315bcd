/*
 * Switches the process environment variables to a given user's values for a while and puts them
 * back afterwards. Load records each variable's earlier value in a case-insensitive table before
 * overwriting it from the user's name, domain, profile path and registry Environment keys. It then
 * hands the new block to EnvironmentEx. Unload writes the recorded values back, so Load must run
 * before Unload.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	public class EnvironmentContext : ILoadableContext
	{
		public EnvironmentContext(User user)
		{
			m_user = user;
		}

		public bool Load()
		{
			// store context info
			m_oldEnvironment = new Hashtable(StringComparer.OrdinalIgnoreCase);

			string profilePath = UserProfile.GetProfilePath(m_user);
			// An empty profile path ends Load with false before any variable changes; the table
			// already exists, so a later Unload only clears the user environment.
			if (profilePath == string.Empty)
			{
				return false;
			}

			// set up environment variables that are not set by the profile
			m_oldEnvironment[EnvUserName] = Tortaza.EnvironmentEx.GetEnvironmentVariable(EnvUserName);
			// Earlier values are captured before the Kernel32 calls below overwrite them.
			m_oldEnvironment[EnvUserDomain] = Tortaza.EnvironmentEx.GetEnvironmentVariable(EnvUserDomain);
			m_oldEnvironment[EnvUserProfile] = Tortaza.EnvironmentEx.GetEnvironmentVariable(EnvUserProfile);

			Tortaza.PInvoke.Kernel32.SetEnvironmentVariable(EnvUserName, m_user.UserName);
			Tortaza.PInvoke.Kernel32.SetEnvironmentVariable(EnvUserDomain, m_user.Domain);
			Tortaza.PInvoke.Kernel32.SetEnvironmentVariable(EnvUserProfile, profilePath);

			// set up environment variables from the Environment keys.
			string userKeyPath = UserProfile.GetRegistryPath(m_user);
			// The root is stripped because the path is reopened relative to RegistryEx.Users.
			userKeyPath = RegistryPath.RemoveRoot(userKeyPath);
			// Environment is applied before Volatile Environment, so a name present in both ends
			// with the volatile value.
			string[] envKeys = {EnvironmentPath, VolatileEnvironmentPath};
			foreach (string envKeyName in envKeys)
			{
				string envKeyPath = System.IO.Path.Combine(userKeyPath, envKeyName);
				RegistryKeyEx envKey = RegistryEx.Users.OpenSubKey(envKeyPath);
				if (envKey != null)
				{
					string[] settingNames = envKey.GetValueNames();
					foreach (string settingName in settingNames)
					{
						// Values that are not strings are skipped through the as cast.
						string settingValue = envKey.GetValue(settingName) as string;
						if (settingValue != null)
						{
							// save the context
							if (!m_oldEnvironment.ContainsKey(settingName))
							{
								// Only the first value seen is saved, so a name set twice is
								// restored to its value from before Load. This covers USERNAME, or
								// a name in both keys. Names differing only in case share one
								// entry.
								m_oldEnvironment[settingName] = Tortaza.EnvironmentEx.GetEnvironmentVariable(settingName);
							}
					
							// set the environment variable
							Tortaza.EnvironmentEx.SetEnvironmentVariable(settingName, settingValue);
						}
					}
					envKey.Close();
				}
			}

			// finally, switch to the new environment block
			Tortaza.EnvironmentEx.SetUserEnvironment(m_user.FullyQualifiedName, userKeyPath, profilePath);
			return true;
		}

		public bool Unload()
		{
			// reverse order of Load

			// revert to the old environment block
			foreach (string settingName in m_oldEnvironment.Keys)
			{
				// restore the environment
				Tortaza.EnvironmentEx.SetEnvironmentVariable(settingName, (string) m_oldEnvironment[settingName]);
			}

			// This runs after the variables are restored, reversing the last step of Load.
			Tortaza.EnvironmentEx.SetUserEnvironment(null, null, null);
			return true;
		}



		#region Private Impl

		private const string EnvUserName = "USERNAME";
		private const string EnvUserDomain = "UserDomain";
		private const string EnvUserProfile = "UserProfile";
		private const string EnvironmentPath = "Environment";
		private const string VolatileEnvironmentPath = "Volatile Environment";

		private User m_user;
		private System.Collections.Hashtable m_oldEnvironment;

		#endregion
	}
}
