namespace Users
{
    using System;

    using Microsoft.Win32;
    using Microsoft.Win32.Security;
    using Tortaza;
    using Tortaza.Logging;

    /// <summary>
    /// This class represents a single user with roaming data.
    /// The UserContext is the main entry point to the migration code.
    /// 
    /// Typical usage: 
    ///     1.  Create a UserContext with the User you would like to migrate
    ///     2.  Call Load() to load the users registry keys.
    ///     3.  Call Save() and Restore() on the Contexts that you would like to migrate.
    ///     4.  Unload() to cleanup the registry.
    /// </summary>
    public class UserContext
    {
        /// <summary>
        /// Creates an instance of a UserContext which represents the registry
        /// and user data for a particular user.
        /// </summary>
        /// <param name="user">the user to create the context for</param>
        public UserContext(User user)
        {
            m_user = user;
        }

        /// <summary>
        /// An identifier for the user
        /// </summary>
        public CaseInsensitiveString Name
        {
            get
            {
                return m_user.FullyQualifiedName;
            }
        }

        /// <summary>
        /// This goes through and loads the user's registry and other
        /// contexts on the machine.
        /// </summary>
        /// <returns>whether the loading succeeded or not</returns>
        public bool Load()
        {
            // Each stage runs only if the one before it succeeded, so a failure leaves later
            // contexts null; Unload checks each of them for null.
            bool success = false;
            m_registryContext = new RegistryContext(m_user);
            // Only the hive is loaded here; the full registry context load is deferred until the
            // HKCU paths below have been pointed at the migrating user.
            success = m_registryContext.LoadUserHiveOnly();
            if (success)
            {
                m_rasPhonebookContext = new RASPhonebookContext(m_user);
                success = m_rasPhonebookContext.Load();

                if (success)
                {
                    m_environmentContext = new EnvironmentContext(m_user);
                    success = m_environmentContext.Load();

                    if (success)
                    {
                        // We do not set HKCU from this point on.
                        // This is so HKCU settings will track the context of the logged in
                        // the user.  This is useful for cases where we load the registry
                        // for a user that is logged in (currenlty have a non-clean hive).
                        // In this case, the two context are different, and our components
                        // need to decide if it should access the data for that user, or
                        // data for the machine.
                        //
                        // make the registry context available to any code requesting migrated HKCU settings

                        SwappableRegistryContext.MigratingUserRegistryPath = UserProfile.GetRegistryPath(m_user);
                        // The logged-in user's path is resolved from the current user name at load
                        // time, so it reflects whoever runs the migration, not m_user.
                        SwappableRegistryContext.LoggedInUserRegistryPath = UserProfile.GetRegistryPath(new User(User.GetCurrentUserName()));

                        // Always true at this point because the enclosing block already requires
                        // success; the check only guards the last step.
                        if (success)
                        {
                            // This must come after the swappable paths are set so that registry
                            // components read the migrating user's HKCU.
                            success = m_registryContext.Load();
                        }
                    }
                }
            }


            return success;
        }

        /// <summary>
        /// Unloads any information that was loaded on the load call.
        /// For example, a Context will use this to flush, cleanup, and unload the user's hives.
        /// </summary>
        /// <returns>if the unload was successful</returns>
        public bool Unload()
        {
            // Starts true and is combined with &&, so a single failed unload makes the result
            // false while the remaining contexts still get unloaded.
            bool success = true;

            if (m_environmentContext != null)
            {
                // The call comes first in the && so that it still runs when an earlier unload has
                // already failed.
                success = m_environmentContext.Unload() && success;
            }

            if (m_registryContext != null)
            {
                // Unload context data in user hive. (policies, etc)
                success = m_registryContext.Unload() && success;
            }

            if (m_rasPhonebookContext != null)
            {
                success = m_rasPhonebookContext.Unload() && success;
            }

            // Unload user's hive (unload always succeeds)
            // Call this last allowing any other contexts using HKCU to get at the settings (Paths/Environment/Etc)
            bool hiveUnloaded = (m_registryContext != null) ? m_registryContext.UnloadUserHiveOnly() : true;

            // restore the HKCU path to tracking whatever user is logged in
            SwappableRegistryContext.MigratingUserRegistryPath = UserProfile.GetRegistryPath(new User(User.GetCurrentUserName()));

            // The result of unloading the hive is not included here, so a failure there is not
            // reported to the caller.
            return success;
        }

        //
        // Private Member
        //

        /// <summary>
        /// The user this context represents
        /// </summary>
        private User m_user;

        /// <summary>
        /// The environment context encompassing the user
        /// </summary>
        private EnvironmentContext m_environmentContext;

        /// <summary>
        /// The registry context encompassing the user
        /// </summary>
        private RegistryContext m_registryContext;

        /// <summary>
        /// The RAS phonebook context encompassing the user
        /// </summary>
        private RASPhonebookContext m_rasPhonebookContext;
    }
}
