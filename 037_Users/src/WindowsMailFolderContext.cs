using System;
using System.IO;
using System.Text;
using Tortaza.PInvoke;
using Tortaza;

namespace Users
{
    /// <summary>
    /// Swaps the Contacts folder of the logged in user with the one of the migrating user
    /// while the context is loaded.
    /// </summary>
    public class WindowsMailFolderContext : DiskSavingContext
    {
        /// <summary>
        /// Returns the path to the Contacts folder of the currently logged in user, found within
        /// the profile folder given by the ShGetFolderPath API.  If the API fails, an empty string
        /// is returned.
        /// </summary>
        protected string LoggedInUsersContactsPath
        {
            get
            {
                if (m_loggedInUserContactsPath == null)
                {
                    // The buffer needs room for a MAX_PATH result, so its capacity is set to 300
                    // characters.
                    StringBuilder buffer = new StringBuilder();
                    buffer.EnsureCapacity(300);
                    int result = Shell32.SHGetFolderPath(IntPtr.Zero, 
                        (int) EnvironmentEx.SpecialFolder.UserProfile,
                        IntPtr.Zero,
                        Shell32.SHGFP_TYPE_CURRENT, 
                        buffer);
                    // The result is cached even when it is an empty string, so a failed call is
                    // never retried for this instance.
                    m_loggedInUserContactsPath = ((result == 0) ? PathEx.Combine(buffer.ToString(),"Contacts") : string.Empty);

                    // if the directory doesn't exist (e.g. the Exchange Outlook discovery loop has not run)
                    // then create it
                    if (m_loggedInUserContactsPath != string.Empty && !Directory.Exists(m_loggedInUserContactsPath))
                    {
                        Directory.CreateDirectory(m_loggedInUserContactsPath);
                    }
                }
                return m_loggedInUserContactsPath;
            }
        }

        /// <summary>
        /// Returns the path to the Contacts folder of the migrating user, found within the
        /// profile folder given by EnvironmentEx.  If that folder is unknown, an empty string
        /// is returned.
        /// </summary>
        protected string MigratingUsersContactsPath
        {
            get
            {
                if (m_migratingUsersContactsPath == null)
                {
                    // This goes through EnvironmentEx rather than the shell API, so it resolves
                    // the migrating user's profile instead of the logged-in user's.
                    string packagePersonalFolder = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.UserProfile);
                    if (packagePersonalFolder == string.Empty)
                    {
                        m_migratingUsersContactsPath = string.Empty;
                    }
                    else
                    {
                        m_migratingUsersContactsPath = PathEx.Combine(packagePersonalFolder, "Contacts");
                    }

                    // if the directory doesn't exist (e.g. the Exchange Outlook discovery loop has not run)
                    // then create it
                    if (m_migratingUsersContactsPath != string.Empty && !Directory.Exists(m_migratingUsersContactsPath))
                    {
                        Directory.CreateDirectory(m_migratingUsersContactsPath);
                    }
                }
                return m_migratingUsersContactsPath;
            }
        }

        public override bool Load()
        {
            // An empty logged-in or migrating path aborts before any files move, and leaves
            // m_tempPathToContacts null so that Unload also does nothing.
            if (LoggedInUsersContactsPath == string.Empty || MigratingUsersContactsPath == string.Empty)
            {
                return false;
            }
            //
            // first we will copy the local user's files to a temp location
            //
            m_tempPathToContacts = PathEx.Combine(GetBaseSavedPath(), "WindowsMailFolderContext");
            // The stash folder sits under the saved data base path. If it still holds items from
            // an earlier run, the moves below throw on name clashes.
            Directory.CreateDirectory(m_tempPathToContacts);

            // move files from source to destination
            string[] tempLoggedInUserFiles = Directory.GetFiles(LoggedInUsersContactsPath);
            foreach (string loggedInFile in tempLoggedInUserFiles)
            {
                string absDestinationPath = PathEx.Combine(m_tempPathToContacts, PathEx.GetFileName(loggedInFile));
                // This empties the logged-in user's Contacts folder, so that during migration it
                // holds only the migrated data.
                FileEx.Move(loggedInFile, absDestinationPath);
            }

            // move subfolders
            string[] tempLoggedInUserFolders = Directory.GetDirectories(LoggedInUsersContactsPath);
            //
            // need to check for possible race condition here.  If the sub folder is created by the app it
            // could be there while this loop is running and throw an exception.
            //
            foreach (string loggedInFolder in tempLoggedInUserFolders)
            {
                string absDestinationPath = PathEx.Combine(m_tempPathToContacts, PathEx.GetFileName(loggedInFolder));

                // this act will move all folders from loggedInFolder to absDestinationPath
                Directory.Move(loggedInFolder, absDestinationPath);
            }
            return true;
        }

        public override bool Unload()
        {
            // A null temp path means Load never stashed anything, so there is nothing to restore.
            if (m_tempPathToContacts == null || LoggedInUsersContactsPath == string.Empty || MigratingUsersContactsPath == string.Empty)
            {
                return false;
            }
            //
            // First move the migrated files from the logged in user's Contacts folder to the migrating user's
            //
            // move files from source to destination
            string[] tempLoggedInUserFiles = Directory.GetFiles(LoggedInUsersContactsPath);
            // The order matters: migrated items leave the logged-in folder first, and only then
            // are the stashed originals moved back into it without name clashes.
            foreach (string loggedInFile in tempLoggedInUserFiles)
            {
                // A file that already exists in the migrating user's Contacts folder with the same
                // name is replaced by the migrated one.
                string absDestinationPath = PathEx.Combine(MigratingUsersContactsPath, PathEx.GetFileName(loggedInFile));
                if (FileEx.Exists(absDestinationPath))
                {
                    FileEx.Delete(absDestinationPath);
                }
                FileEx.Move(loggedInFile, absDestinationPath);
            }

            // move subfolders
            string[] tempLoggedInUserFolders = Directory.GetDirectories(LoggedInUsersContactsPath);
            //
            // need to check for possible race condition here.  If the sub folder is created by the app it
            // could be there while this loop is running and throw an exception.
            //
            foreach (string loggedInFolder in tempLoggedInUserFolders)
            {
                string absDestinationPath = PathEx.Combine(MigratingUsersContactsPath, PathEx.GetFileName(loggedInFolder));

                // this act will move all folders from loggedInFolder to absDestinationPath
                Directory.Move(loggedInFolder, absDestinationPath);
            }

            //
            // Second move the temp users files to the logged in user's contacts folder
            //
            // move files from source to destination
            string[] tempMigratingUserFiles = Directory.GetFiles(m_tempPathToContacts);
            foreach (string migratingFile in tempMigratingUserFiles)
            {
                string absDestinationPath = PathEx.Combine(LoggedInUsersContactsPath, PathEx.GetFileName(migratingFile));
                FileEx.Move(migratingFile, absDestinationPath);
            }

            // move subfolders
            string[] tempLogMigratingUserFolders = Directory.GetDirectories(m_tempPathToContacts);
            //
            // need to check for possible race condition here.  If the sub folder is created by the app it
            // could be there while this loop is running and throw an exception.
            //
            foreach (string migratingFolder in tempLogMigratingUserFolders)
            {
                string absDestinationPath = PathEx.Combine(LoggedInUsersContactsPath, PathEx.GetFileName(migratingFolder));

                // this act will move all folders from migratingFolder to absDestinationPath
                Directory.Move(migratingFolder, absDestinationPath);
            }

            // lastly cleanup
            // now delete the temporary storage directory
            Directory.Delete(m_tempPathToContacts, true);
            m_tempPathToContacts = null;
            return true;
        }

        private string m_tempPathToContacts = null;
        private string m_loggedInUserContactsPath = null;
        private string m_migratingUsersContactsPath = null;
    }
}
