/*
 * Moves a RAS phonebook folder between two Application Data locations, one from
 * Environment.GetFolderPath and one from EnvironmentEx.GetFolderPath. Load parks the first
 * location's folder in the saved directory and moves the second's into its place. Unload moves it
 * back and restores the parked folder. Any failure other than a thread abort returns false,
 * possibly after some moves have happened.
 */
using System;
using Tortaza;

namespace Users
{
	public class RASPhonebookContext : DiskSavingContext
	{
		private const string PhonebooksPath = @"Microsoft\Network\Connections\Pbk";
		private User m_user;
		private string m_savedPath = null;

		public RASPhonebookContext(User user)
		{
			m_user = user;
		}

		public override bool Load()
		{
			// store old RAS phonebook in temporary directory
			string userPhonebookDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string userPhonebookPath = Tortaza.EnvironmentEx.GetFolderPath(Tortaza.EnvironmentEx.SpecialFolder.ApplicationData);
			string systemPhonebookDir = PathEx.Combine(userPhonebookDir, PhonebooksPath);
			string systemPhonebookPath = PathEx.Combine(userPhonebookPath, PhonebooksPath);

			try
			{
				if (System.IO.Directory.Exists(systemPhonebookDir))
				{
					// Directory.Move throws if the target exists, so a Phonebooks folder left from
					// an earlier run makes Load return false.
					m_savedPath = PathEx.Combine(GetBaseSavedPath(), "Phonebooks");
					System.IO.Directory.Move(systemPhonebookDir, m_savedPath);
				}

				// load RAS phonebook for specified user
				if (System.IO.Directory.Exists(systemPhonebookPath))
				{
					// Directory.Move needs the destination's parent to exist, which may be missing
					// when the first location had no phonebook.
					System.IO.Directory.CreateDirectory(PathEx.GetDirectoryName(systemPhonebookDir));
					System.IO.Directory.Move(systemPhonebookPath, systemPhonebookDir);
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
		
		public override bool Unload()
		{
			// store user's recently used RAS phonebook
			try
			{
				string userPhonebookDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				string userPhonebookPath = Tortaza.EnvironmentEx.GetFolderPath(Tortaza.EnvironmentEx.SpecialFolder.ApplicationData);
				string systemPhonebookDir = PathEx.Combine(userPhonebookDir, PhonebooksPath);
				string systemPhonebookPath = PathEx.Combine(userPhonebookPath, PhonebooksPath);

				if (System.IO.Directory.Exists(systemPhonebookPath))
				{
					// The stale copy is deleted first because Move throws when the destination
					// exists.
					System.IO.Directory.Delete(systemPhonebookPath, true);
				}
				if (System.IO.Directory.Exists(systemPhonebookDir))
				{
					System.IO.Directory.CreateDirectory(PathEx.GetDirectoryName(systemPhonebookPath));
					System.IO.Directory.Move(systemPhonebookDir, systemPhonebookPath);
				}
				// restore old RAS phonebook
				if (m_savedPath != null && System.IO.Directory.Exists(m_savedPath))
				{
					// m_savedPath stays null unless Load parked a folder, so nothing is restored
					// otherwise.
					System.IO.Directory.CreateDirectory(PathEx.GetDirectoryName(systemPhonebookDir));
					System.IO.Directory.Move(m_savedPath, systemPhonebookDir);
				}
				return true;
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
