using System;
using Microsoft.Win32.Security;
using Microsoft.Win32;
using System.IO;
using Tortaza;
using Users;
using Tortaza.Logging;
using System.Collections;
using System.Security;

namespace Users
{
    /// <summary>
    /// A static class for interacting with the profile locations on the machine.
    /// </summary>
    public class UserProfile
    {
        #region Registry values, paths, etc.

        /// <summary>
        /// The root key of the profiles on a machine.
        /// </summary>
        private const string ProfileRegistryPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";

        /// <summary>
        /// The full path to a user's profile
        /// </summary>
        private const string ProfileValue = "ProfileImagePath";

        /// <summary>
        /// The path to the string where all of the profile directories are
        /// </summary>
        private const string ProfilesDirectoryValue = "ProfilesDirectory";

        /// <summary>
        /// The name of the registry hive file within the user's profile folder
        /// </summary>
        private const string ProfileFileName = "ntuser.dat";

        /// <summary>
        /// The name of the default user (not migratable)
        /// </summary>
        private const string DefaultUserName = @"Default User";

        /// <summary>
        /// This is the name on Win2k and XP of the default user profile directory.
        /// </summary>
        private const string DefaultUserProfileName = "Default User";

        /// <summary>
        /// The username for the system account.
        /// </summary>
        private const string SystemUserName = @"system";

        /// <summary>
        /// The username for the local service account.
        /// </summary>
        private const string LocalServiceUserName = @"localservice";

        /// <summary>
        /// The username for the network service account.
        /// </summary>
        private const string NetworkServiceUserName = @"networkservice";

        /// <summary>
        /// The number/name of the key for the root of all user's registry information
        /// </summary>
        private const string UsersKey = @"HKU";

        #endregion


        /// <summary>
        /// Neither static nor instance constructor to force class to be used as a singleton.
        /// </summary>
        private UserProfile() 
        { 
        }


        /// <summary>
        /// Builds a path under HKU, for example HKU\S-1-5-21-...; the builtin system user maps to
        /// HKU\.DEFAULT instead of a SID key.
        /// </summary>
        public static string GetRegistryPath(User user)
        {
            if (user == User.BuiltinSystemUser)
            {
                return UsersKey + @"\.DEFAULT";
            }
            else
            {
                return UsersKey + @"\" + user.Sid.SidString;
            }
        }


        /// <summary>
        /// The user specific profile path for a user.
        /// </summary>
        /// <param name="user">the user to find the specific path for</param>
        /// <returns>the full path to the user's profile (the .\Path\Here\.\username)</returns>
        public static string GetProfilePath(User user)
        {
            // The key name is the user's SID string under ProfileList in HKLM.
            string profileValuePath = Path.Combine(ProfileRegistryPath, user.Sid.SidString);
            string profilePath = string.Empty;
            try
            {
                RegistryKeyEx profileKey = RegistryEx.LocalMachine.OpenSubKey(profileValuePath);
                if (profileKey != null)
                {
                    // Returns an empty string when the key is missing, the value is missing, or
                    // access is denied, so callers must treat empty as unknown.
                    profilePath = (string) profileKey.GetValue(ProfileValue);
                    if (profilePath == null)
                    {
                        profilePath = string.Empty;
                    }
                    profileKey.Close();
                }
            }
            catch (SecurityException)
            {
                // We do not have permission.
            }

            return profilePath;
        }

        /// <summary>
        /// The user's registry file in their profile.
        /// </summary>
        /// <param name="user">the user to find the file for</param>
        /// <returns>the path to the user's file (\Path\Here\.\username\NTUSER.DAT)</returns>
        public static string GetProfileFilePath(User user)
        {
            return PathEx.Combine(GetProfilePath(user), UserProfile.ProfileFileName);
        }

        /// <summary>
        /// The user with the given profile path
        /// </summary>
        /// <param name="profilePath">the profile path to search for</param>
        /// <returns>the user that owns the profile path</returns>
        public static User GetUserFromProfile(string profilePath)
        {
            User user = null;

            try
            {
                // If the ProfileList key cannot be opened, GetSubKeyNames throws a
                // NullReferenceException, which the SecurityException handler below does not
                // catch.
                RegistryKeyEx profileKey = RegistryEx.LocalMachine.OpenSubKey(ProfileRegistryPath);
                string[] subKeys = profileKey.GetSubKeyNames();

                foreach (string subKey in subKeys)
                {
                    RegistryKeyEx key = profileKey.OpenSubKey(subKey);
                    if (key != null)
                    {
                        string roamPath = (string)key.GetValue(ProfileValue);
                        // This is an exact, case-sensitive string comparison, so a path that
                        // differs only in case or trailing separator will not match.
                        if (roamPath == profilePath)
                        {
                            try
                            {
                                // Any SID that cannot be resolved to a valid account is skipped
                                // and the search continues with the next subkey.
                                Sid sid = new Sid(subKey, true);
                                if (sid.IsValidAccount)
                                {
                                    user = new User(sid);
                                    // On a match, break leaves the loop before key.Close runs, so
                                    // the matched key is not closed.
                                    break;
                                }
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                // ThreadAbortException is rethrown so the catch-all below does not
                                // swallow a thread abort.
                                throw;
                            }
                            catch (Exception)
                            {
                                // The desktop user / profile are not migratable.  
                            }
                        }
                        key.Close();
                    }
                }
                profileKey.Close();
            }
            catch (SecurityException)
            {
                // We do not have permission.
            }

            // Null when no profile matches or the ProfileList key cannot be read.
            return user;
        }

        /// <summary>
        /// For Windows 2000 and newer machines (but not NT and 9x), this will try to find
        /// all of the users with valid profiles and return their names.
        /// </summary>
        /// <returns>the users with valid profile paths</returns>
        public static User[] GetUsersWithValidProfiles()
        {
            // first get all the directories that should hold profiles
            ArrayList availableUsers = new ArrayList();

            // If the Profiles folder cannot be listed, the array stays empty and the method
            // returns an empty array rather than throwing.
            string profilesDirectory = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Profiles);
            string[] allPotentialProfiles = new string[] { };
            try
            {
                allPotentialProfiles = Directory.GetDirectories(profilesDirectory);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            foreach (string curPotentialProfile in allPotentialProfiles)
            {
                // On Win2k and later, a folder without ntuser.dat is skipped; on older systems
                // every folder goes to the registry lookup.
                if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.Windows2000)
                {
                    // might be a profile, only pick it up if it holds a registry hive file.
                    string registryHivePath = PathEx.Combine(curPotentialProfile, UserProfile.ProfileFileName);
                    bool potentialProfile = FileEx.Exists(registryHivePath);
                    if (!potentialProfile)
                    {
                        continue;
                    }
                }
                User curUser = UserProfile.GetUserFromProfile(curPotentialProfile);
                // Accounts in the NT AUTHORITY domain, such as SYSTEM and the service accounts,
                // are excluded.
                if (curUser != null
                    && curUser.IsValidSid
                    && curUser.Domain != Group.NtAuthorityGroup.Domain)
                {
                    availableUsers.Add(curUser);
                }
            }
            return  (User[]) availableUsers.ToArray(typeof(User));
        }

        /// <summary>
        /// Tests whether the given username is the desktop profile name.
        /// </summary>
        /// <param name="userName">the name to test</param>
        /// <returns>whether the name is a desktop profile name</returns>
        public static bool IsDefaultUserName(CaseInsensitiveString userName)
        {
            // The comparison is case-insensitive, so "default user" also matches.
            if (userName == UserProfile.DefaultUserName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Tests whether the given profile user is a builtin (LocalService, SYSTEM, NetworkService) account.
        /// </summary>
        /// <param name="profileUser">the user to test</param>
        /// <returns>whether the user is builtin</returns>
        public static bool IsWellKnown(User profileUser)
        {
            bool isWellKnown = false;
            // The SIDs are built from account names each time this method is called, so every call
            // performs three account lookups.
            Sid systemUser = new Sid(SystemUserName, null);
            Sid localServiceUser = new Sid(LocalServiceUserName, null);
            Sid networkServiceUser = new Sid(NetworkServiceUserName, null);
            
            if (profileUser.Sid == systemUser 
                || profileUser.Sid == localServiceUser
                || profileUser.Sid == networkServiceUser)
            {
                isWellKnown = true;
            }

            return isWellKnown;
        }

        /// <summary>
        /// Tests whether the given profile directory is the desktop user's profile.
        /// </summary>
        /// <param name="profileDirectory">the profile directory to test</param>
        /// <returns>whether the name is a desktop profile directory</returns>
        public static bool IsDefaultUserProfile(string profileDirectory)
        {
            bool isDefaultUserProfile = false;

            CaseInsensitiveString defaultUser = GetDefaultUserProfileDirectory();
            // A case-insensitive comparison of whole paths, so the caller must pass the same form
            // the method builds, such as Profiles\Default User.
            if (profileDirectory == defaultUser)
            {
                isDefaultUserProfile = true;
            }

            return isDefaultUserProfile;
        }

        /// <summary>
        /// The path to the default user's profile directory
        /// </summary>
        /// <returns>the path to the default user's profile directory</returns>
        public static string GetDefaultUserProfileDirectory()
        {
            // First check the registry to see if it has a default user's profile
            // directory.  This will be set on XP (but not 9x and NT).
            string profilePath = string.Empty;
            try
            {
                RegistryKeyEx key = RegistryEx.LocalMachine.OpenSubKey(ProfileRegistryPath);
                // Get the profiles directory (users)
                string profilesDirectory = (string) key.GetValue(ProfilesDirectoryValue);

                // This is either DefaultUserProfile (earlier versions) or Default (later versions)
                string defaultProfileName = (string) key.GetValue(DefaultUserProfileValue);
                // If either value is missing, the code falls back to the Profiles folder combined
                // with "Default User".
                if (profilesDirectory != null && defaultProfileName != null)
                {
                    profilePath = PathEx.Combine(profilesDirectory, defaultProfileName);
                }
                else
                {
                    // Get the profiles directory (users)
                    profilesDirectory = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Profiles);
                    profilePath = PathEx.Combine(profilesDirectory, DefaultUserProfileName);
                }
                // If the ProfileList key cannot be opened, key is null and GetValue throws a
                // NullReferenceException, which is not caught here.
                key.Close();
            }
            catch (SecurityException)
            {
                // We do not have permission.
            }

            // Empty only when access was denied before any path was built.
            return profilePath;
        }

        /// <summary>
        /// Registry value name of the default user's profile directory.
        /// </summary>
        private static string DefaultUserProfileValue
        {
            get
            {
                // Before Vista the value is named DefaultUserProfile; from Vista on it is named
                // Default.
                if (WindowsVersion.GetVersion() < WindowsVersion.WinVista)
                {
                    return "DefaultUserProfile";
                }
                else
                {
                    return "Default";
                }
            }
        }
    }
}
