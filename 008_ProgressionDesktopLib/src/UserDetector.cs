/*
 * Builds the list of users to migrate by adding one block per user to the given template and
 * returning that same template. On Windows Vista or later, users with valid profiles are added
 * first, then local users not already among them. On non-Windows systems only the current user is
 * added. AddUserBlock adds a user only when that user is the current user or the current user is
 * an admin, and it logs and skips any user whose details fail to load.
 */
using System;
using System.Collections;
using System.Text;
using Users;

namespace ProgressionDesktopLib
{
    /// <summary>
    /// UserDetector
    /// </summary>
    public class UserDetector
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UserDetector()
        {

        }

        /// <summary>
        /// Detect
        /// </summary>
        public Template Detect(Template detectedTemplate)
        {
            // Windows before Vista matches neither branch, so the template comes back with no
            // users added.
            if ((Tortaza.WindowsVersion.IsWindows()) && (Tortaza.WindowsVersion.GetVersion() >= Tortaza.WindowsVersion.Vista))
            {
                ArrayList usersWithProfile = new ArrayList(UserProfile.GetUsersWithValidProfiles());
                // BinarySearch below only gives correct answers on a sorted list.
                usersWithProfile.Sort();

                foreach (User user in usersWithProfile)
                {
                    AddUserBlock(detectedTemplate, user, true);
                }

                foreach (User user in User.GetLocalUsers())
                {
                    // A negative result means not found, so local users already added with a
                    // profile are not added a second time with HasProfile false.
                    if (usersWithProfile.BinarySearch(user, new CaseInsensitiveComparer()) < 0)
                    {
                        AddUserBlock(detectedTemplate, user, false);
                    }
                }

            }
            else if (!Tortaza.WindowsVersion.IsWindows())
            {
                AddUserBlock(detectedTemplate, new User(User.GetCurrentUserName()), true);
            }

            return detectedTemplate;
        }

        /// <summary>
        /// AddUserBlock
        /// </summary>
        private void AddUserBlock(Template detectedTemplate, User user, bool hasValidProfile)
        {
            try
            {
                // Non-admin callers get only their own block; every other user is skipped without
                // logging.
                if (User.IsCurrentUser(user) || User.CurrentUserIsAdmin())
                {
                    TemplateUserBlock userBlock = detectedTemplate.Users.GetOrAddUser(user.FullyQualifiedName);

                    userBlock.Migrate = true;
                    userBlock.HasProfile = hasValidProfile;

                    foreach (Group group in user.GetGroupMembership())
                    {
                        userBlock.AddGroupMembership(group.FullyQualifiedName);
                    }

                    if (User.IsCurrentUser(user))
                    {
                        userBlock.CurrentUser = true;

                        //use this one for current user
                        userBlock.SystemPathDictionary = new Paths.SystemPathDictionary();
                    }
                    else if ((hasValidProfile) && (User.CurrentUserIsAdmin()))
                    {
                        // Other users get profile paths only when they have a profile, so
                        // profileless users keep whatever paths the block already had.
                        userBlock.SystemPathDictionary = user.GetProfilePaths(true);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Thread aborts are passed on rather than logged like a load error.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and the user is skipped, but the block may already
                // be partly filled because GetOrAddUser ran first.
                Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", this.GetType().Assembly);
                Tortaza.Log.Instance.LogItem(String.Format(res.GetString("ErrorLoadingUser"), user.UserName), Tortaza.Log.LogLevel.Debug);
                Tortaza.Log.Instance.LogItem(e.ToString(), Tortaza.Log.LogLevel.Dump);
            }

        }
    }
}
