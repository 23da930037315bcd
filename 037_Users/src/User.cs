using System;
using System.Collections;
using System.Diagnostics;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Threading;

using Microsoft.Win32.Security;

using Paths;

using Tortaza;
using Tortaza.PInvoke;
using Tortaza.PInvoke.Structs;

using Pointer = System.IntPtr;


namespace Users
{
	/// <summary>
	/// A user.
	/// </summary>
	public class User : IComparable
    {
        #region static builtin user management

        /// <summary>
        /// These are well-known SID strings, the same on every Windows machine, so these users are
        /// built from the SID rather than looked up by name.
        /// </summary>
        private const string CreatorOwnerSid = @"S-1-3-0";
        private const string BuiltinSystemSid = @"S-1-5-18";
        private const string BuiltInNTAuthoritySystemSid = @"S-1-5-19";
        private const string BuiltInNTAuthorityNetworkSystemSid = @"S-1-5-20";
        
        /// <summary>
        /// Each is created on first access by its property and reused afterwards.
        /// </summary>
        private static User m_creatorOwnerUser = null;
        private static User m_builtinSystemUser = null;
        private static User m_builtInNTAuthoritySystemUser = null;
        private static User m_builtInNTAuthorityNetworkSystemUser = null;

        public static User CreatorOwnerUser
        {
            get 
            {
                if (m_creatorOwnerUser == null)
                {
                    m_creatorOwnerUser = new User(new Sid(CreatorOwnerSid, true));
                }
                return m_creatorOwnerUser; 
            }
        }

        public static User BuiltinSystemUser
        {
            get 
            {
                if (m_builtinSystemUser == null)
                {
                    m_builtinSystemUser = new User(new Sid(BuiltinSystemSid, true));
                }
                return m_builtinSystemUser; 
            }
        }

        public static User BuiltInNTAuthoritySystemUser
        {
            get 
            {
                if (m_builtInNTAuthoritySystemUser == null)
                {
                    m_builtInNTAuthoritySystemUser = new User(new Sid(BuiltInNTAuthoritySystemSid, true));
                }
                return m_builtInNTAuthoritySystemUser; 
            }
        }

        public static User BuiltInNTAuthorityNetworkSystemUser
        {
            get 
            {
                if (m_builtInNTAuthorityNetworkSystemUser == null)
                {
                    m_builtInNTAuthorityNetworkSystemUser = new User(new Sid(BuiltInNTAuthorityNetworkSystemSid, true));
                }
                return m_builtInNTAuthorityNetworkSystemUser; 
            }
        }

        public bool IsBuiltinUser
        {
            get
            {
                // Comparison goes through Equals, i.e. by SID string, so an instance resolved from
                // a name matches the cached one. Creator owner is not part of this test.
                return (this == BuiltinSystemUser        ||
                        this == BuiltInNTAuthoritySystemUser ||
                        this == BuiltInNTAuthorityNetworkSystemUser);
            }
        }

        #endregion

        /// <summary>
        /// Full control: all standard rights and all specific rights.
        /// </summary>
        private const AccessType FullAccess = (AccessType)0x001F01FF;

        private Sid m_sid = null;

        private CaseInsensitiveString m_userName = null;
        private CaseInsensitiveString m_domain = null;

        private CaseInsensitiveString m_fullyQualifiedName = null;
        private CaseInsensitiveString m_canonicalName = null;

        private string m_password = null;


        #region construction

        /// <summary>
        /// Initializes the user object by creating the sid of the user.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The user name.</param>
        public User(CaseInsensitiveString fullyQualifiedUserName )
        {
            // is the uesr a part of a domain, or a local user?
            CaseInsensitiveString userName, domain;
            GetUserAndDomainName(fullyQualifiedUserName, out userName, out domain);
            
            // for local users, check for creator owner as a special user before attempting
            // to derive the sid from the name,

            if ( (domain == string.Empty || domain == Computer.ShortName || domain == Computer.FullName) 
                 && userName == CreatorOwnerUser.UserName)
            {
                m_sid = CreatorOwnerUser.Sid;
            }

            // otherwise attempt to derive the Sid
            else
            {
                // An unresolvable name leaves m_sid null instead of throwing, and IsValidSid then
                // reports false. Only COMException is caught; other lookup failures reach the
                // caller.
                try
                {
                    m_sid = new Sid(userName, domain);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    m_sid = null;
                }
            }
        }


        /// <summary>
        /// Initializes the user by using a sid.
        /// </summary>
        /// <param name="sid">The user's Sid</param>
        public User(Sid sid)
        {
            // No check is made; a null sid is accepted and makes IsValidSid false.
            m_sid = sid;
        }

        #endregion
        #region properties

        /// <summary>
        /// This identifies weather or not the underlying sid is valid.
        /// </summary>
        public bool IsValidSid
        {
            get
            {
                // Every lazily resolved name depends on this. While it is false, UserName, Domain
                // and CanonicalName stay null and are retried on each access.
                return (m_sid != null && m_sid.IsValidAccount);
            }
        }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public CaseInsensitiveString UserName
        {
            get
            {
                if (m_userName == null && IsValidSid)
                {
                    m_userName = (CaseInsensitiveString)m_sid.AccountName;
                }

                return m_userName;
            }
        }

        /// <summary>
        /// Gets the domain.
        /// </summary>
        public CaseInsensitiveString Domain
        {
            get
            {
                if (m_domain == null && IsValidSid)
                {
                    m_domain = (CaseInsensitiveString)m_sid.DomainName;
                }

                return m_domain;
            }
        }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        public CaseInsensitiveString FullyQualifiedName
        {
            get
            {
                if (m_fullyQualifiedName == null)
                {
                    if (IsDomainUser)
                    {
                        // domain users are identified by the canonical name of the sid,
                        // local users are just the user name with no '\', or domain.
                        m_fullyQualifiedName = (CaseInsensitiveString)Sid.CanonicalName;
                    }
                    else
                    {
                        m_fullyQualifiedName = UserName;
                    }
                }

                return m_fullyQualifiedName;
            }
        }

        /// <summary>
        /// The canonical name of the respective user that this instance is related to. Note:  The
		/// Canonical name for a user is the fully qualified domain name followed by the user name.
        /// </summary>
        public CaseInsensitiveString CanonicalName
        {
            get
            {
                if (m_canonicalName == null && IsValidSid)
                {
                    m_canonicalName = (CaseInsensitiveString)Sid.CanonicalName;
                }

                return m_canonicalName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user is on a domain.
        /// </summary>
        public bool IsDomainUser
        {
            get
            {
                // An empty domain, the short computer name or the full computer name all mean
                // local. Any other domain value counts as a domain.
                return (Domain != string.Empty) && (Domain != Computer.ShortName) && (Domain != Computer.FullName);
            }
        }

        /// <summary>
        /// Gets the sid for this instance.  This information can be set
        /// on the instance, if instantiated with no data.
        /// </summary>
        public Sid Sid
        {
            get
            {
                return m_sid;
            }
            set
            {
                // A new sid invalidates every name cached from the old one, so all four are
                // re-resolved on next access. The password is kept.
                m_sid = value;
                m_canonicalName = null;
                m_fullyQualifiedName = null;
                m_domain = null;
                m_userName = null;
            }
        }

        /// <summary>
        /// The password to use for this user.
        /// </summary>
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        #endregion
        #region methods

        /// <summary>
        /// Gets the local groups in which the user is a member.
        /// </summary>
        public Group[] GetGroupMembership()
        {
            Pointer bufferPointer = Pointer.Zero;

            uint lcv,
                 entriesRead = 0,
                 totalEntries = 0;

            // Level 0 returns LOCALGROUP_USERS_INFO_0 records, and flags 0 leave out membership
            // gained indirectly through global groups. A preferred length of int.MaxValue lets one
            // call return every entry, which is why no resume loop follows.
            int result;

            // get the group in which the user is a member
            result = Netapi32.NetUserGetLocalGroups(null,
                                                    FullyQualifiedName,
                                                    0,
                                                    0,
                                                    ref bufferPointer,
                                                    int.MaxValue,
                                                    ref entriesRead,
                                                    ref totalEntries);

            // if there was an error, return no records
            if (result != 0)
            {
                // On error the buffer is still freed, and an empty array is returned instead of
                // throwing.
                Netapi32.NetApiBufferFree(bufferPointer);
                return new Group[0];
            }

            // marshal the records
            ArrayList groups = new ArrayList();
            int structSize = Marshal.SizeOf(typeof(LOCALGROUP_USERS_INFO_0));
            // Records are contiguous. Entry n starts n * structSize bytes into the buffer, so with
            // structSize 8, entry 2 begins 16 bytes in.
            for (lcv = 0; lcv < entriesRead; lcv++)
            {
                Pointer currentItemPtr = new Pointer((long)bufferPointer + lcv * structSize);
                LOCALGROUP_USERS_INFO_0 groupInfo =
                                        (LOCALGROUP_USERS_INFO_0)Marshal.PtrToStructure(
                                                                                currentItemPtr,
                                                                                typeof(LOCALGROUP_USERS_INFO_0));

                // Groups are resolved against this computer's short name. Any that fail to resolve
                // are logged and skipped, so the result can be shorter than entriesRead.
                Group group = new Group((CaseInsensitiveString)groupInfo.lgrui0_name, Computer.ShortName);
                if (!group.IsValidSid)
                {
                    Resources errorResources = new Resources("Users.MyResources", typeof(User).Assembly);
                    Log.Instance.LogItem(string.Format(errorResources.GetString("CreateGroupObjectProblem"), groupInfo.lgrui0_name),
                                         Log.LogLevel.Error);
                }
                else
                {
                    groups.Add(group);
                }
            }

            // free the buffer
            Netapi32.NetApiBufferFree(bufferPointer);

            // return the group objects
            return (Group[])groups.ToArray(typeof(Group));
        }

        /// <summary>
        /// Adds the user as a local member of the passed in groups.
        /// </summary>
        /// <param name="groupNamesToJoin"> The group names the user should belong to.</param>
        /// <param name="addGroupsIfNecessary">Wheather or not missing groups should be added.</param>
        public void AddToGroups(CaseInsensitiveString[] groupNamesToJoin, bool addGroupsIfNecessary)
        {
            Group group;
            foreach (CaseInsensitiveString groupName in groupNamesToJoin)
            {
                group = null;
                // Any failure to build the Group except a thread abort is swallowed and then
                // handled like a missing group.
                try
                {
                    Log.Instance.LogItem(string.Format("ATGgroupName = {0}", groupName), Log.LogLevel.Debug);
                    group = new Group(groupName);
                }
                catch (ThreadAbortException)
                {
                    throw ;
                }
                catch (Exception)
                {
                }

                // if the group was not created, and told to add the group, then do it now
                if (group == null || !group.IsValidSid)
                {
                    if (addGroupsIfNecessary)
                    {
                        // If CreateGroup returns null, this group is skipped and the loop
                        // continues with the next name.
                        group = Group.CreateGroup(groupName);
                    }
                }

                if (group != null)
                {
                    group.AddLocalMember(this) ;
                }
            }
        }

        /// <summary>
        /// Gets the path dictionary that should be used for this user's profile.  If loadContext is 
        /// true, then this method will load the context for the user before retrieving the system
        /// paths and bring the profile information in sync with the user's environment.. note that
        /// the only value changed is the user directory of the user's paths, specifically the user 
        /// data base scripts path will get the WINNT\Profiles\User\* directory instead of */System32.
        /// </summary>
        /// <returns>A SystemPathDictionary that represents the user's paths.</returns>
        public SystemPathDictionary GetProfilePaths(bool loadContext)
        {
            // no valid sid, no paths
            if (!IsValidSid)
            {
                // Null is also returned when loadContext is set but either the hive or the
                // environment failed to load.
                return null;
            }

            // start by setting it to null
            SystemPathDictionary paths = null;

            // the context that will allow the user context to be loaded
            RegistryContext registryContext = null;

            EnvironmentContext environmentContext = null;

            try
            {
                // if it is necessary to load the context, then do it now
                if (loadContext)
                {
                    registryContext = new RegistryContext(this);
                    if (registryContext.LoadUserHiveOnly())
                    {
                        environmentContext = new EnvironmentContext(this);
                        environmentContext.Load();
                    }
                }

                // if everything went according to plan, then this should be sucessful
                if (!loadContext || (registryContext != null && environmentContext != null))
                {
                    // The dictionary is built while the user's context is still loaded. It stays
                    // inside the try so the finally unloads only after it exists.
                    paths = new SystemPathDictionary();
                }
            }
            finally
            {
                // Unloading runs in the reverse order of loading: the environment first, then the
                // hive.
                if (environmentContext != null)
                {
                    environmentContext.Unload();
                }
                if (registryContext != null)
                {
                    registryContext.UnloadUserHiveOnly();
                }
            }

            return paths;
        }

        /// <summary>
        /// Creates a profile for the user.
        /// </summary>
        public void CreateProfile()
        {
            if (!IsValidSid)
            {
                return;
            }

            // get the default user directory
            string defaultUserSubDirectory = null;

            // For a domain user the domain's own template is tried first. DomainControllerName
            // comes back with leading backslashes, so a controller named DC1 gives
            // "\\DC1\NetLogon\Default User". Without that folder, the local default profile is
            // used.
            if (IsDomainUser)
            {
                // create a pointer to receive the struct with details about the domain 
                // controller in to
                Pointer dcRecord = Pointer.Zero;

                // let windows retrieve the domain controller information
                Netapi32.DsGetDcName(null,
                                    Domain,
                                    IntPtr.Zero,
                                    null,
                                    0,
                                    ref dcRecord);

                if (dcRecord != Pointer.Zero)
                {
                    // marshal the data into the the DOMAIN_CONTROLLER_INFO structure
                    DOMAIN_CONTROLLER_INFO dcInfo =
					(DOMAIN_CONTROLLER_INFO)Marshal.PtrToStructure(dcRecord, typeof(DOMAIN_CONTROLLER_INFO));

                    // create the underlying default profile directory on the domain controller
                    string profilePath = string.Format(@"{0}\NetLogon\Default User", dcInfo.DomainControllerName);

                    // see if the default profile directory exists
                    if (Directory.Exists(profilePath))
                    {
                        // set the profile path to the user that was found.
                        defaultUserSubDirectory = profilePath;
                    }
                }

                // release the buffer
                Netapi32.NetApiBufferFree(dcRecord);
            }

            // try to find a default user profile if one has not been set by the domain property
            if (defaultUserSubDirectory == null)
            {
                defaultUserSubDirectory = UserProfile.GetDefaultUserProfileDirectory();
            }

            // what if there was still no default user profile found?
            if (defaultUserSubDirectory == null || defaultUserSubDirectory == string.Empty)
            {
                // If no template directory is found, nothing is created: no folder, no ProfileList
                // entry, no hive changes.
                return;
            }

            // get the path where all profiles are stored
            string profilesDirectory = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ProfilesDirectory);

            // get the path for the profile
            string userProfileDirectory = PathEx.Combine( profilesDirectory, UserName);

            // if something already exists, then append the directory name of the domain
            // and if we are still in trouble, keep appending an increasing counter
            // until a decent directory has been located.
            if (Directory.Exists(userProfileDirectory))
            {
                // Name collisions go from "alice" to "alice.CORP", then "alice.CORP.000",
                // "alice.CORP.001" and so on. The counter is padded to three digits with invariant
                // digits, and it simply widens to four digits after 999.
                userProfileDirectory = PathEx.Combine(profilesDirectory, string.Format("{0}.{1}", UserName, Domain));
                if (Directory.Exists(userProfileDirectory))
                {
                    int suffix = 0;
                    do
                    {
                        userProfileDirectory = PathEx.Combine(profilesDirectory,
                                                              string.Format(CultureInfo.InvariantCulture,
                                                                            "{0}.{1}.{2:d3}",
                                                                            UserName, Domain, suffix++));
                    } while (Directory.Exists(userProfileDirectory));
                }
            }

            // attempt to elevate privileges temporarily if necessary
            AccessTokenProcess processToken;
            // Take-ownership and restore rights let the owner be set to another account. Backup,
            // restore and backup semantics let handles be opened regardless of the existing ACL.
            // Any failure is ignored and the work continues with whatever privileges were enabled.
            // The shown code never disables them again.
            try
            {
                processToken = new AccessTokenProcess(
                                                (int)Kernel32.GetCurrentProcessId(),
                                                TokenAccessType.TOKEN_ADJUST_PRIVILEGES |
                                                TokenAccessType.TOKEN_QUERY);

                // enable all the privilges we currently have
                processToken.EnablePrivilege(new TokenPrivilege("SeTakeOwnershipPrivilege", true));
                processToken.EnablePrivilege(new TokenPrivilege("SeSecurityPrivilege", true));
                processToken.EnablePrivilege(new TokenPrivilege("SeChangeNotifyPrivilege", true));
                processToken.EnablePrivilege(new TokenPrivilege("SeBackupPrivilege", true));
                processToken.EnablePrivilege(new TokenPrivilege("SeRestorePrivilege", true));

                // This line is reached only when every EnablePrivilege call succeeded. Once set,
                // the static flag stays set for the rest of the process because this method never
                // resets it.
                FileStreamEx.UseBackupSemantics = true;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                // i guess we were denied some some access, but we will hope things work out with what
                // we have.
            }

            // create the directory
            Directory.CreateDirectory(userProfileDirectory);

            // get the directories security descriptor
            Pointer handle = Pointer.Zero;
            // The DACL is replaced while the new directory is still empty, before the template is
            // copied in. Files created below it can then inherit these entries. A failure here is
            // swallowed, and the copy still runs with whatever ACL the directory got when it was
            // created.
            try
            {
                handle = FileStreamEx.OpenHandle(userProfileDirectory, FileAccess.ReadWrite);
                
                using (SecurityDescriptor security =
                       SecurityDescriptor.GetKernelObjectSecurity(handle, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION |
                                                                          SECURITY_INFORMATION.DACL_SECURITY_INFORMATION))
                {
                    //  add the user and create auto inherited acls 
                    Dacl finalAccessRules = new Dacl();

                    // add the user
                    finalAccessRules.AddAce(new AceAccessAllowed(Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    // add the administrators
                    finalAccessRules.AddAce(new AceAccessAllowed(Group.BuiltinAdministratorsGroup.Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    // add the system account

                    finalAccessRules.AddAce(new AceAccessAllowed(Group.SystemGroup.Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    security.SetDacl(finalAccessRules);
                    // The first argument lists the control bits being set and the second gives
                    // their new values. SE_DACL_PROTECTED is in the first but not the second, so
                    // it ends up cleared. The directory therefore stays open to inheritable
                    // entries from its parent, and AUTO_INHERITED and AUTO_INHERIT_REQ are set.
                    security.SetControlFlags(SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERITED |
                                             SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERIT_REQ | 
                                             SecurityDescriptorControlFlags.SE_DACL_PROTECTED,
                                             SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERITED |
                                             SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERIT_REQ);
                                
                    // Only the DACL is written back. Ownership is set later by
                    // RecursivelySetOwner, after the copy.
                    security.SetKernelObjectSecurity(handle, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION); 
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                // robably a new implementation of the w2k file systme
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    Kernel32.CloseHandle(handle);
                }
            }

            // copy the default user directory into the new profile directory and map all junction points
			DirectoryEx.Copy(defaultUserSubDirectory,
                                userProfileDirectory,
								DirectoryEx.ExistsOption.Overwrite | DirectoryEx.ExistsOption.RequireSameType,
								false);
            DirectoryEx.MapJunctionPoints(userProfileDirectory, defaultUserSubDirectory, userProfileDirectory); 

			// take owner ship of each object in the directory, file, and folder
            RecursivelySetOwner(userProfileDirectory);

			// create the profile subkey
            RegistryKeyEx profileSubKey = RegistryEx.LocalMachine.CreateSubKey(string.Format(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList\{0}", Sid.SidString));
		
			// When the key cannot be created, the copied and owned directory remains on disk, but
			// it is not registered and the hive is not adjusted.
			if (profileSubKey == null)
			{
				return;
			}

            // The ProfileList entry is keyed by the SID string. ProfileImagePath records the
            // directory chosen above, including any ".domain" or counter suffix.
            profileSubKey.SetValue("CentralProfile", string.Empty);
			profileSubKey.SetValue("Flags", 1);
			profileSubKey.SetValue("ProfileImagePath", userProfileDirectory);
			profileSubKey.SetValue("Sid", Sid.GetNativeSID());
			profileSubKey.SetValue("State", 4);
			profileSubKey.SetValue("ProfileLoadTimeHigh", 29831240);
			profileSubKey.SetValue("ProfileLoadTimeLow", 564456710);
			profileSubKey.SetValue("RefCount", 0);
			profileSubKey.Close();

            RegistryContext registryContext = new RegistryContext(this) ;
            // If the hive fails to load, shell folder mapping and hive security are skipped
            // silently. The directory and the ProfileList entry stay in place.
            if (registryContext.LoadUserHiveOnly())
            {
			    // now let's map the locations of all the shell folders
                RegistryKeyEx shellFoldersKey 
                        = RegistryEx.Users.OpenSubKey(string.Format(@"{0}\{1}", Sid.SidString,
															        @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"),
                                                                true);
                if (shellFoldersKey != null)
                {
                    foreach (string name in shellFoldersKey.GetValueNames())
                    {
                        CaseInsensitiveString value = (CaseInsensitiveString)(string)shellFoldersKey.GetValue(name);
                        // The prefix test is case-insensitive, and only the prefix is replaced.
                        // With template "C:\P\Default User" and new profile "C:\P\alice", the
                        // value "C:\P\Default User\Desktop" becomes "C:\P\alice\Desktop". Values
                        // that point elsewhere are left untouched.
                        if (value.StartsWith((CaseInsensitiveString)defaultUserSubDirectory))
                        {
                            shellFoldersKey.SetValue(name, userProfileDirectory + value.Substring(defaultUserSubDirectory.Length));
                        }
                    }
                    shellFoldersKey.Close() ;
                }

                // this is an ugly hack to fix longhorn folders for now
                uint hKey = 0;

                // The root of the loaded hive (HKEY_USERS\<sid>) is opened directly with full
                // access so its DACL can be replaced. If the open fails, the hive's security is
                // left as it was.
                int lastResult = Advapi32.RegOpenKeyEx(RegistryEx.Users.GetRegistryHandle(),
											           Sid.SidString,
											           0,
                                                       (uint)RegistryKeyEx.AccessType.AllAccess,
											           ref hKey);

                if (lastResult == 0 && hKey != 0)
                {
                    // This key gets the same three entries as the profile directory plus a fourth
                    // for the restricted group, with the same control-flag handling.
                    SecurityDescriptor security = SecurityDescriptor.GetRegistryKeySecurity(new IntPtr(hKey),
                                                        SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);

                    //  add the user and create auto inherited acls 
                    Dacl finalAccessRules = new Dacl();

                    // add the user
                    finalAccessRules.AddAce(new AceAccessAllowed(Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    // add the administrators
                    finalAccessRules.AddAce(new AceAccessAllowed(Group.BuiltinAdministratorsGroup.Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    // add the system account

                    finalAccessRules.AddAce(new AceAccessAllowed(Group.SystemGroup.Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));

                    // add the restricted group
                    finalAccessRules.AddAce(new AceAccessAllowed(Group.RestrictedGroup.Sid,
                                                                        FullAccess,
                                                                        AceFlags.CONTAINER_INHERIT_ACE |
                                                                        AceFlags.OBJECT_INHERIT_ACE));
                    
                    security.SetDacl(finalAccessRules);
                    security.SetControlFlags(SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERITED |
                                                SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERIT_REQ |
                                                SecurityDescriptorControlFlags.SE_DACL_PROTECTED,
                                             SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERITED |
                                                SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERIT_REQ); 
                    security.SetRegistryKeySecurity(new IntPtr(hKey), SECURITY_INFORMATION.DACL_SECURITY_INFORMATION); 
                    Advapi32.RegCloseKey(hKey);            
                
                    // Only SecurityException from propagating to child keys is swallowed. Other
                    // exceptions leave this method.
                    try
                    {
                        // apply the user security to all the children
                        RegistryKeyEx userHiveTopLevelKey = RegistryEx.Users.OpenSubKey(Sid.SidString, true);

                        if (userHiveTopLevelKey != null) 
                        {
                            RegistryHive.ApplyRegistrySecurityToChildren(userHiveTopLevelKey, false);
                            userHiveTopLevelKey.Close();
                        }
                    }
                    catch (System.Security.SecurityException)
                    {
                        // access to the children may be denied on newer versions of windows
                    }
                }

                // The hive is unloaded only on the path where it was loaded.
                registryContext.UnloadUserHiveOnly();
            }
        }

        /// <summary>
        /// A recursive function which sets the ownership of each item on and beneath the specified path
        /// to the user.
        /// </summary>
        /// <param name="pathToReset">The path to be iterated.</param>
        private void RecursivelySetOwner(string pathToReset)
        {
            // get each sub directory of the passed in path, and iterate on each one
            foreach (string directoryPath in Directory.GetDirectories(pathToReset))
            {
                // don't call the function on junction points
                if (!JunctionPoint.Exists(directoryPath))
                {
                    // Junction points are never descended, so ownership changes stay inside the
                    // profile and don't follow links into the template or elsewhere. Children are
                    // handled before their parent directory.
                    RecursivelySetOwner(directoryPath);
                }
            }

            // get all the files in the current directory
            string[] files = Directory.GetFiles(pathToReset);

            // set the owner of each file found

            Pointer handle = Pointer.Zero;
            foreach (string filePath in files)
            {
                // don't mess with junction points
                if (!JunctionPoint.Exists(filePath))
                {
                    try
                    {
                        handle = FileStreamEx.OpenHandle(filePath, FileAccess.ReadWrite);

                        using (SecurityDescriptor security =
                               SecurityDescriptor.GetKernelObjectSecurity(handle, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION)) 
                        {
                            security.SetOwner(Sid);
                            security.SetKernelObjectSecurity(handle, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        // something bad happened, but the security information will work out fine
                        // if it is checked later
                    }
                    finally
                    {
                        if (handle != IntPtr.Zero)
                        {
                            Kernel32.CloseHandle(handle);
                            // Resetting the shared handle after closing it keeps a closed handle
                            // from being reused or closed again by the next file or by the
                            // directory step below.
                            handle = IntPtr.Zero;
                        }
                    }
                }
            }

            try
            {
                // The directory's own owner is set last, after everything inside it. As with
                // files, a failure here is swallowed.
                handle = FileStreamEx.OpenHandle(pathToReset, FileAccess.ReadWrite);

                using (SecurityDescriptor security =
                       SecurityDescriptor.GetKernelObjectSecurity(handle, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION)) 
                {
                    security.SetOwner(Sid);
                    security.SetKernelObjectSecurity(handle, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION);
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                // something bad happened, but the security information will work out fine
                // if it is checked later
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    Kernel32.CloseHandle(handle);
                }
            }
        }

        /// <summary>
        /// Gets some info about the user that is not included in the underlying User 
        /// class.
        /// </summary>
        /// <returns>A UserInfo populated with user information.  A empty UserInfo is
        /// be returned if the underlying user is not valid or info could not be
        /// retrieved.</returns>
        public UserInfo GetInfo()
        {
            // create an info and return it if there isn't a valid sid
            UserInfo info = new UserInfo();

            // get the acl path to use
            string adspath = GetADsContainerPath(FullyQualifiedName);

            // get the results
            try
            {
                DirectoryEntry root = new DirectoryEntry(adspath);
                DirectoryEntry entry = root.Children.Find(UserName, "User");

                if (entry != null)
                {
                    // GetInfo loads the property cache from the directory before any field is
                    // read, so the values are current.
                    entry.Invoke("GetInfo", new object[0]);

                    // A field that cannot be read, or whose value has another type, keeps its
                    // UserInfo default. PasswordExpired and UserFlags use the int overload.
                    GetField(entry, "AccountDisabled",  ref info.AccountDisabled);
                    GetField(entry, "Description",      ref info.Description) ;
                    GetField(entry, "FullName",         ref info.FullName) ;
                    GetField(entry, "HomeDirectory",    ref info.HomeDirectory);                    
                    GetField(entry, "IsAccountLocked",  ref info.IsAccountLocked);
                    GetField(entry, "LoginScript",      ref info.LoginScript);
                    GetField(entry, "PasswordExpired",  ref info.PasswordExpired);
                    GetField(entry, "Profile",          ref info.Profile);
                    GetField(entry, "UserFlags",        ref info.UserFlags);

					return info;
                }
            }
	        catch (COMException ex)
	        {
                Resources errorResources = new Resources("Users.MyResources", typeof(User).Assembly);
                Log.Instance.LogItem(string.Format(errorResources.GetString("ErrorRetrievingInfo"),
                                                                        FullyQualifiedName,
                                                                        ex.Message.TrimEnd()),
								                     Log.LogLevel.Warning);
                return new UserInfo();
	        }
            catch (TargetInvocationException ex)
            {
                // Errors from Invoke arrive wrapped, so the innermost message is the one logged.
                Exception innerEx = ExceptionHelper.GetInnermostException(ex);

                Resources errorResources = new Resources("Users.MyResources", typeof(User).Assembly);
                Log.Instance.LogItem(string.Format(errorResources.GetString("ErrorRetrievingInfo"),
                                                                        FullyQualifiedName,
                                                                        innerEx.Message.TrimEnd()),
								                     Log.LogLevel.Warning);
                return new UserInfo();
            }

            // Reached only if Find returns null without throwing. In that case the caller gets
            // null, not an empty UserInfo.
            return null;
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected void GetField(DirectoryEntry entry, string propertyName, ref bool valueToSet)
        {
            object o = GetFieldObject(entry, propertyName);
            // Only an exact boxed match is copied. Any other type, such as a boxed long offered to
            // the int overload, or an object[] from a multi-valued property, leaves the caller's
            // field unchanged.
            if (o != null && o is bool)
            {
                valueToSet = (bool)o;
                return;
            }
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected void GetField(DirectoryEntry entry, string propertyName, ref string valueToSet)
        {
            object o = GetFieldObject(entry, propertyName);
            if (o != null && o is string)
            {
                valueToSet = (string)o;
                return;
            }
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected void GetField(DirectoryEntry entry, string propertyName, ref byte[] valueToSet)
        {
            object o = GetFieldObject(entry, propertyName);
            if (o != null && o is byte[])
            {
                valueToSet = (byte[])o;
                return;
            }
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected void GetField(DirectoryEntry entry, string propertyName, ref DateTime valueToSet)
        {
            object o = GetFieldObject(entry, propertyName);
            if (o != null && o is DateTime)
            {
                valueToSet = (DateTime)o;
                return;
            }
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected void GetField(DirectoryEntry entry, string propertyName, ref int valueToSet)
        {
            object o = GetFieldObject(entry, propertyName);
            if (o != null && o is int)
            {
                valueToSet = (int)o;
                return;
            }
        }

        /// <summary>
        /// A helper function for GetInfo
        /// </summary>
        protected object GetFieldObject(DirectoryEntry entry, string propertyName)
        {
            // attempt to get the native Value, if a property is supported by the 
            // property value collection.
            try
            {
                // The property cache is tried first. Any property it does not list falls through
                // to a late-bound get on the native object.
                if (entry.Properties.Contains(propertyName))
                {
                    PropertyValueCollection values = entry.Properties[propertyName];
                    if (values != null)
                    {
                        // Value is null for no values, the single object for one value, and an
                        // object[] for several.
                        return values.Value;
                    }
                }
            }
	        catch (COMException)
	        {
	        }
            catch (TargetInvocationException)
            {
            }

            // just query the underlying object in finding the value
            try
            {
                // Exceptions other than COMException and TargetInvocationException propagate. A
                // null return can't be told apart from a property whose value is null.
                Type nativeType = entry.NativeObject.GetType();
                return nativeType.InvokeMember(propertyName,
                                                                BindingFlags.GetProperty | BindingFlags.Public,
                                                                null,
                                                                entry.NativeObject,
                                                                null);
            }
	        catch (COMException)
	        {
	        }
            catch (TargetInvocationException)
            {
            }

            // no property could be retrieved
            return null;
        }

        /// <summary>
        /// Sets some info about the user that is not included in the underlying User 
        /// class.
        /// </summary>
        /// <param name="info">The UserInfo with information to set on the user.</param>
        public void SetInfo(UserInfo info)
        {
            // get the acl path to use
            string adspath = GetADsContainerPath(FullyQualifiedName);

            // get the info and return it
            try
            {
                // Every field is written, so a UserInfo left at its defaults overwrites the
                // account with empty strings, false and 0. Only COMException is caught; errors
                // from SetField's fallback reach the caller.
                DirectoryEntry root = new DirectoryEntry(adspath);
                DirectoryEntry entry = root.Children.Find(UserName, "User");

                if (entry != null)
                {
                    // get the path to use
                    string path = entry.Path;

                    SetField(entry, "AccountDisabled", info.AccountDisabled);
                    SetField(entry, "Description", info.Description);
                    SetField(entry, "FullName", info.FullName);
                    SetField(entry, "HomeDirectory", info.HomeDirectory);
                    SetField(entry, "IsAccountLocked", info.IsAccountLocked);                    
                    SetField(entry, "LoginScript", info.LoginScript);
                    SetField(entry, "PasswordExpired", info.PasswordExpired);
                    SetField(entry, "Profile", info.Profile);
                    SetField(entry, "UserFlags", info.UserFlags);


                    // The queued property changes are sent to the directory here, in one commit.
                    entry.CommitChanges();
                }
            }
	        catch (COMException ex)
	        {
                Resources errorResources = new Resources("Users.MyResources", typeof(User).Assembly);
                Log.Instance.LogItem(string.Format(errorResources.GetString("ErrorApplyingInfo"),
                                                                        FullyQualifiedName,
                                                                        ex.Message.TrimEnd()),
								                     Log.LogLevel.Warning);
            }
        }

        /// <summary>
        /// A helper function for SetInfo
        /// </summary>
        protected void SetField(DirectoryEntry entry, string propertyName, object valueToSet)
        {
            // Put is used only for properties the cache lists, and its errors are swallowed.
            // Anything else is set late-bound on the native object without a catch.
            if (entry.Properties.Contains(propertyName))
            {
                try
                {
                    entry.Invoke("Put", new object[] { propertyName, valueToSet });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Type nativeType = entry.NativeObject.GetType();
                nativeType.InvokeMember(propertyName, BindingFlags.SetProperty | BindingFlags.Public, null, entry.NativeObject, new object[] {valueToSet});
            }
        }

        #endregion
        #region static methods

        /// <summary>
        /// A sort utility function to sort by user name, while pushing builtin groups to the end of
        /// the list.
        /// </summary>
        /// <param name="unsortedNames">An unsorted CaseInsesitiveString[] of names.</param>
        /// <returns>A sorted string array with local users first, then domain users, and
        /// special users at the end of the list.</returns>
        public static CaseInsensitiveString[] SortNames(CaseInsensitiveString[] unsortedNames)
        {
            // split the unsorted names into local, domain and special users
            ArrayList sortedNames = new ArrayList();

            ArrayList localUsers = new ArrayList();
            ArrayList domainUsers = new ArrayList();
            ArrayList specialUsers = new ArrayList();

            // Names fall into three groups: local names other than the special ones, domain names,
            // and domainless special names. Each group is sorted on its own, so ["CORP\bob",
            // "System", "alice"] becomes ["alice", "CORP\bob", "System"]. A null array throws.
            foreach (CaseInsensitiveString user in unsortedNames)
            {
                CaseInsensitiveString domain = User.GetDomain(user);

                // see if a domain user
                if (domain == string.Empty)
                {
                    // see if a special user
                    if (User.IsSpecialUser(user))
                    {
                        // add these to the end of the list
                        specialUsers.Add(user);
                    }
                    else
                    {
                        // this is a local user
                        localUsers.Add(user);
                    }
                }
                else
                {
                    // this is a domain user
                    domainUsers.Add(user);
                }
            }

            // sort the local users, and add them at the top
            localUsers.Sort();
            domainUsers.Sort();
            specialUsers.Sort();

            sortedNames.AddRange(localUsers);
            sortedNames.AddRange(domainUsers);
            sortedNames.AddRange(specialUsers);

            // send back the strings as a CaseInsensitiveString
            return (CaseInsensitiveString[])sortedNames.ToArray(typeof(CaseInsensitiveString));
        }

        /// <summary>
        /// Returns the user and domain names of a fully qualified user name, while
        /// stripping of the user-io prefix info.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The fully qualified name of a user.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="domain">The domain in which the user resides.</param>
        public static void GetUserAndDomainName(CaseInsensitiveString fullyQualifiedUserName,
                                                out CaseInsensitiveString userName, 
                                                out CaseInsensitiveString domain)
        {
            // if this has a \ in the name, then this user is not local, so grab the domain name
            int slashIndex = fullyQualifiedUserName.IndexOf('\\');
            // The name is split at the first backslash. "CORP\alice" gives "CORP" and "alice";
            // "a\b\c" gives "a" and "b\c"; "\alice" gives an empty domain and is then treated as
            // local.
            if (slashIndex != -1)
            {
                domain = (CaseInsensitiveString)fullyQualifiedUserName.Substring(0, slashIndex);
                userName = (CaseInsensitiveString)fullyQualifiedUserName.Substring(slashIndex + 1);
            }

            // otherwise, assume a local user
            else
            {
                // With no backslash the domain is empty, which every caller treats as local.
                domain = (CaseInsensitiveString)string.Empty;
                userName = fullyQualifiedUserName;
            }
        }

        /// <summary>
        /// Returns the user name of a fully qualified user name.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The fully qualified name of a user.</param>
        /// <returns>The user name.</returns>
        public static CaseInsensitiveString GetUserName(CaseInsensitiveString fullyQualifiedUserName)
        {
            CaseInsensitiveString userName;
            CaseInsensitiveString ignored;

            GetUserAndDomainName(fullyQualifiedUserName, out userName, out ignored);
            return userName;
        }

        /// <summary>
        /// Returns the domain of a fully qualified user name.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The fully qualified name of a user.</param>
        /// <returns>The domain.</returns>
        public static CaseInsensitiveString GetDomain(CaseInsensitiveString fullyQualifiedUserName)
        {
            CaseInsensitiveString domain;
            CaseInsensitiveString ignored;

            GetUserAndDomainName(fullyQualifiedUserName, out ignored, out domain);

            return domain;
        }

        /// <summary>
        /// Gets the user name from that is formatted for GUI presentation. A * is used
        /// to identify all users by the underlying operating system, so the retrieved name
        /// is either All Users, or All Domain Users, using parameters supplied in MyResource.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The fully qualified name of a user.</param>
        /// <returns>The display user name.</returns>
        public static CaseInsensitiveString GetDisplayUserName(CaseInsensitiveString fullyQualifiedUserName)
        {
            CaseInsensitiveString userName, domain;
            GetUserAndDomainName(fullyQualifiedUserName, out userName, out domain);

            // see if the filter is for all users
            if (userName == "*")
            {
                Resources myResources = new Resources("Users.MyResources", typeof(User).Assembly);
                if (domain == string.Empty)
                {
                    userName = (CaseInsensitiveString)myResources.GetString("AllLocalUsers");
                }
                else
                {
                    userName = (CaseInsensitiveString)myResources.GetString("AllDomainUsers");
                }
            }

            return userName;
        }

        /// <summary>
        /// Determines if the user is one of the special users. This include 
        /// SYSTEM, and Default User.
        /// </summary>
        /// <param name="fullyQualifiedUserName">The fully qualified name of a user.</param>
        /// <returns>A value indicating wheather or not the user is special.</returns>
        public static bool IsSpecialUser(CaseInsensitiveString fullyQualifiedUserName)
        {
            // default to not a special user
            bool specialUser = false;

            // get the name of the user, stripping of the domain
            CaseInsensitiveString userName = GetUserName(fullyQualifiedUserName);

            // get the domain name
            CaseInsensitiveString domainName = GetDomain(fullyQualifiedUserName);

            // if this is not a domain user, then see if it one of the special users.
            if (domainName == string.Empty)
            {
                // Only domainless "System" and "Default User" count, case-insensitively. "NT
                // AUTHORITY\System" does not.
                if (userName == (CaseInsensitiveString)"System" || userName == (CaseInsensitiveString)"Default User")
                {
                    specialUser = true;
                }
            }
            
            // return the value;
            return specialUser;
        }

        /// <summary>
        /// Creates the specified user
        /// </summary>
        /// <param name="fullyQualifiedName">The fully qualified name of a user.</param>
        /// <param name="password">The password for the user.</param>
        /// <returns>The User instance, or null.</returns>
        public static User CreateUser(CaseInsensitiveString fullyQualifiedName, string password)
        {
            // get the user name and domain
            CaseInsensitiveString userName = GetUserName(fullyQualifiedName);

            // declaration space needs to be before our branches are out of scope
            DirectoryEntry parentEntry;
            DirectoryEntry userEntry;

            // get the adspath
            string adsPath = GetADsContainerPath(fullyQualifiedName);

            // create and return the user in that path
            User user = null;
            try
            {
                parentEntry = new DirectoryEntry(adsPath);
                // The domain part only selects the container; the account itself is created under
                // the bare name.
                userEntry = parentEntry.Children.Add(userName, "User");

                // A null password skips SetPassword and commits the account without one.
                if (password != null)
                {
                    userEntry.Invoke("SetPassword", new object[] { password });
                }

                userEntry.CommitChanges();

                // The returned User is resolved again by name. If that lookup fails, the account
                // still exists but the User's IsValidSid is false.
                user = new User(fullyQualifiedName);
                user.Password = password;
            }

            catch (COMException ex)
            {
                Resources errorResources = new Resources("Users.MyResources", typeof(User).Assembly);

                string message = ex.Message.TrimEnd();

                CaseInsensitiveString domain = GetDomain(fullyQualifiedName);

                if (domain != string.Empty)
                {
                    // For a local current user GetCurrentUserName has stripped the computer
                    // prefix, so its domain is empty and any named domain here counts as
                    // different.
                    CaseInsensitiveString currentDomain = GetCurrentUserName();

                    if (domain != GetDomain(currentDomain))
                    {
                        message = errorResources.GetString("AttemptingToCreateUserOnDifferentDomain");
                    }
                }

                Log.Instance.LogItem(string.Format(errorResources.GetString("ErrorCreatingUser"),
                                                                        fullyQualifiedName,
                                                                        message),
								                     Log.LogLevel.InformAlways);
                // COMException yields null after logging; any other exception reaches the caller.
                return null;
            }


            return user;
        }

        /// <summary>
        /// A helper method to retrieve the AD path to the user given this user fully
        /// qualified name.
        /// </summary>
        protected static string GetADsContainerPath(CaseInsensitiveString fullyQualifiedName)
        {
            // get the domain name of the user
            CaseInsensitiveString domain = GetDomain(fullyQualifiedName);

            // if this is empty, then the user is a local user, so create a path
            // to the local computer
            string adspath;
            if (domain == string.Empty)
            {
                adspath = string.Format("WinNT://{0},Computer", Computer.FullName);
            }

            // otherwise, use the domain
            else
            {
                adspath = string.Format("WinNT://{0}", domain);
            }

            // return the path
            return adspath;
        }

        /// <summary>
        /// Gets all the local users on the system.
        /// </summary>
        /// <returns>All of the users on the local system.</returns>
        public static User[] GetLocalUsers()
        {
            // setup the local variables
            Pointer buffer  = Pointer.Zero;
            Pointer record = Pointer.Zero;

            // Level 3 returns USER_INFO_3 records. A large preferred length and no resume handle
            // make this a single call, so only entries from this buffer are listed.
            uint             entriesRead = 0,
                            totalEntries = 0;

            // call the netapi32 function
            int result = Netapi32.NetUserEnum(null,
                                            3,
                                            0,
                                            ref buffer,
											int.MaxValue,
                                            ref entriesRead,
											ref totalEntries,
											UIntPtr.Zero);
	
            // make sure a valid result was returned before marshaling the data
            if (result != 0)
            {
				Netapi32.NetApiBufferFree(buffer);
                return new User[0];
            }

            // marshal the array data into the USER_INFO_3 structure
            ArrayList users = new ArrayList();
            int structSize = Marshal.SizeOf(typeof(USER_INFO_3));

            for (int n = 0; n < (int)entriesRead; n++)
            {
                // The stride is the same as in GetGroupMembership: entry n sits n * structSize
                // bytes into the buffer.
                Pointer currentItemPtr = new Pointer((long)buffer + (n * structSize));
                USER_INFO_3 netUserInfo =
                                (USER_INFO_3)Marshal.PtrToStructure(currentItemPtr, typeof(USER_INFO_3));

                User user = new User((CaseInsensitiveString)netUserInfo.usri3_name);
                // A user is dropped when its name can't be resolved, when it is hidden under
                // SpecialAccounts, or when it belongs to none of the four builtin groups checked.
                if (!UserIsExcludedFromWelcomeScreen(user))
                {
                    users.Add(user) ;
                }
            }

            // free the buffer
            Netapi32.NetApiBufferFree(buffer);

            // return the users
            return (User[])users.ToArray(typeof(User)) ;
        }


        private const string SpecialAccountsPath
                = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\SpecialAccounts\UserList";
        public static bool UserIsExcludedFromWelcomeScreen(User user)
        {
            // A user whose name did not resolve is always treated as excluded.
            if (user.Sid == null)
            {
                return true;
            }

            bool excluded = false;

            // see if this user is excluded for special reasons
            RegistryKeyEx userAccount = RegistryEx.LocalMachine.OpenSubKey(SpecialAccountsPath, false);
            if (userAccount != null)
            {
                foreach (string accountName in userAccount.GetValueNames())
                {
                    object o = userAccount.GetValue(accountName);
                    // Only integer values count. 0 hides the exact name; 0x10000 hides every name
                    // starting with the value's name, so "svc" hides both "svc" and "svc_backup".
                    // Any other value is ignored.
                    if (o is int)
                    {
                        int flags = (int)o;
                        if (flags == 0)
                        {
                            if (user.UserName == (CaseInsensitiveString)accountName)
                            {
                                excluded = true;
                                break;
                            }
                        }
                        else if (flags == 0x10000)
                        {
                            if (user.UserName.StartsWith((CaseInsensitiveString)accountName))
                            {
                                excluded = true;
                                break;
                            }
                        }
                    }
                }

                userAccount.Close();
            }

            if (!excluded)
            {
                // Even when it isn't listed, a user is excluded unless it is a local member of
                // Users, Administrators, Guests or Power Users.
                excluded = !(Group.BuiltinUsersGroup.IsLocalMember(user) 
                                || Group.BuiltinAdministratorsGroup.IsLocalMember(user)
                                || Group.BuiltinGuestsGroup.IsLocalMember(user)
                                || Group.BuiltinPowerUsersGroup.IsLocalMember(user));
            }

            return excluded;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Used by GetCurrentUserName to cache the user name of the current
        /// user
        /// </summary>
        private static CaseInsensitiveString s_currentUserName = null;

        public int CompareTo(object obj)
        {
            if (!(obj is User))
            {
                // Any non-User, or a User without a valid sid, makes this instance sort first.
                // This instance's own sid is not checked.
                return -1;
            }

            User otherUser = (User)obj;

            if (!otherUser.IsValidSid)
            {
                return -1;
            }

            // deal with default users first
            if (Domain == string.Empty)
            {
                // if other user has no domain, then both are local users
                if (otherUser.Domain == string.Empty)
                {
                    // Among domainless users, ordinary names come first by name and special names
                    // follow, also by name.
                    if (IsSpecialUser(UserName))
                    {
                        if (IsSpecialUser(otherUser.UserName))
                        {
                            return UserName.CompareTo(otherUser.UserName);
                        }
                        else
                        {
                            // make special users come after everything else
                            return 1;
                        }
                    }
                    else if (IsSpecialUser(otherUser.UserName))
                    {
                        // make this come after special users
                        return -1;
                    }
                    else
                    {
                        return UserName.CompareTo(otherUser.UserName);
                    }
                }
                else
                {
                    // this user has no domain, but the other one does for others
                    return -1;
                }
            }
            else
            {
                // otherwise, sort on domain first
                if (Domain == otherUser.Domain)
                {
                    return UserName.CompareTo(otherUser.UserName);
                }
                else
                {
                    // Users from different domains are ordered by domain; within one domain, by
                    // user name.
                    return Domain.CompareTo(otherUser.Domain);
                }
            }
        }

        #endregion

        #region operators
        public static bool operator ==(User user1, User user2)
        {
            // The casts to object keep these null tests from calling this operator again. Two null
            // references are equal; a null and a non-null are not.
            if ((object)user1 == null)
            {
                return ((object)user2 == null);
            }
            else
            {
                return user1.Equals(user2);
            }
        }

        public static bool operator !=(User user1, User user2)
        {
            return !(user1 == user2);
        }
        #endregion

        #region comparison

        /// <summary>
        /// Users are equal only when both have a valid sid and the SID strings match. An instance
        /// without a valid sid is unequal to everything, itself included, so u == u is false for an
        /// unresolved user.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is User))
            {
                return false;
            }

            User otherUser = (User)obj;

            if (IsValidSid && otherUser.IsValidSid)
            {
                return (Sid.SidString == otherUser.Sid.SidString);                
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same SID string as Equals, so users that compare equal share a hash code.
            return Sid.SidString.GetHashCode();
        }

        #endregion
        #region static GetCurrentUserName

        public static CaseInsensitiveString GetCurrentUserName()
        {
            // since the name is never going to change during the course of a
            // program, cache it when possible to increase performance.
            if (s_currentUserName == null) 
            {
                WindowsIdentity currentWi = WindowsIdentity.GetCurrent();
                if (currentWi.Name == string.Empty)
                {
                    // An empty identity name is handled only on Win98 or earlier. Otherwise the
                    // cache stays null, null is returned, and the lookup is repeated on the next
                    // call.
                    if (WindowsVersion.GetVersion() <= WindowsVersion.OperatingSystem.Win98)
                    {
                        RegistryKeyEx userCurrentKey = RegistryEx.LocalMachine.OpenSubKey(@"Network\Logon", false);
                        if (userCurrentKey != null)
                        {
                            s_currentUserName = (CaseInsensitiveString)(string)userCurrentKey.GetValue("username");
                            userCurrentKey.Close();
                        }
                    }
                }
                else
                {
                    // otherwise, the name always comes with the domain or machine name
					// as a prefix.
                    s_currentUserName = (CaseInsensitiveString)currentWi.Name;
                    if (s_currentUserName.StartsWith((CaseInsensitiveString)(Computer.ShortName + @"\")))
                    {
                        // The computer name and the backslash are skipped. With short name "PC1",
                        // "PC1\alice" becomes Substring(4), i.e. "alice".
                        s_currentUserName = s_currentUserName.Substring(Computer.ShortName.Length+1);
                    }
                    else if (s_currentUserName.StartsWith((CaseInsensitiveString)(Computer.FullName + @"\")))
                    {
                        s_currentUserName = s_currentUserName.Substring(Computer.FullName.Length+1);
                    }
                }
            }

            // return the cached name
            return s_currentUserName;
        }

        /// <summary>
        /// Used by the static methods to cach the previous result of CurrentUserIsAdmin.
        /// </summary>
        private static bool s_currentUserIsAdminHasBeenSet = false;
        private static bool s_currentUserIsAdmin = false;

        /// <summary>
        /// Used by the static methods to cach the previous result of CurrentUserIsPowerUser.
        /// </summary>
        private static bool s_currentUserIsPowerUserHasBeenSet = false;
        private static bool s_currentUserIsPowerUser = false;

		/// <summary>
		/// Identifies the fullyQualifiedUserName as the current account.  If the version
		/// of the operating system is less than or equal to Win 98, true will always be
		/// returned to retain backwards compatibility.  If null is passed in, true is also
		/// returned.
		/// </summary>
		/// <param name="fullyQualifiedUserName">The fully qualified user name.</param>
		/// <returns>A value indicating wheather or not the account is the current account.</returns>
        public static bool IsCurrentUser(CaseInsensitiveString fullyQualifiedUserName)
        {
            // On Win98 or earlier, and for a null name, the answer is always true.
            if (WindowsVersion.GetVersion() <= WindowsVersion.OperatingSystem.Win98)
            {
                return true;
            }

            if (fullyQualifiedUserName == null)
            {
                return true;
            }

            CaseInsensitiveString currentUserName = GetCurrentUserName();

			// The comparison is whole-string and case-insensitive. A local user must be given as a
			// bare name, so "PC1\alice" does not match the cached "alice".
			return (fullyQualifiedUserName == currentUserName);
        }

        /// <summary>
        /// Returns true if passed in user is the current user. See IsCurrentUser(CaseInsensitiveString).
        /// </summary>
        /// <param name="user">A User object.</param>
        /// <returns>A value indicating wheather or not the account is the current account.</returns>
        public static bool IsCurrentUser(User user)
        {
            return IsCurrentUser(user.FullyQualifiedName);
        }

        /// <summary>
        /// Identifies the current user as having the administrators group.
        /// </summary>
        /// <returns>Returns true if the user - either specified or current - is in fact
        /// a member of the administrators group.</returns>
        public static bool CurrentUserIsAdmin()
        {
            if (!s_currentUserIsAdminHasBeenSet)
            {
                // The flag is set before the check runs, so an exception from it leaves false
                // cached for later calls. The result is fixed for the rest of the process.
                s_currentUserIsAdminHasBeenSet = true;
                if (WindowsVersion.GetVersion() <= WindowsVersion.OperatingSystem.Win98)
                {
                    s_currentUserIsAdmin = true;
                }
                else
                {
                    WindowsPrincipal currentUser = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    s_currentUserIsAdmin = currentUser.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }

            return s_currentUserIsAdmin;
        }

        /// <summary>
        /// Identifies the current user as having the power users group.
        /// </summary>
        /// <returns>Returns true if the current user is in fact
        /// a member of the power users group.</returns>
        public static bool CurrentUserIsPowerUser()
        {
            if (!s_currentUserIsPowerUserHasBeenSet)
            {
                // This is the same one-time caching as CurrentUserIsAdmin, here for the Power
                // Users role.
                s_currentUserIsPowerUserHasBeenSet = true;
                if (WindowsVersion.GetVersion() <= WindowsVersion.OperatingSystem.Win98)
                {
                    s_currentUserIsPowerUser = true;
                }
                else
                {
                    WindowsPrincipal currentUser = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    s_currentUserIsPowerUser = currentUser.IsInRole(WindowsBuiltInRole.PowerUser);
                }
            }

            return s_currentUserIsPowerUser;
        }
        #endregion

        #region nested types

        /// <summary>
        /// Account details that are read from and written to the directory.
        /// </summary>
        public class UserInfo
        {
            /// <summary>
            /// These defaults are what GetInfo leaves for any field it cannot read, and what
            /// SetInfo writes for any field left unset.
            /// </summary>
            public bool AccountDisabled = false;
            public string Description = string.Empty;
            public string FullName = string.Empty;
            public string HomeDirectory = string.Empty;
            public bool IsAccountLocked = false;
            public string LoginScript = string.Empty;
            public int PasswordExpired = 0;
            public string Profile = string.Empty;
            public int UserFlags = 0;
        }

        #endregion
	}
}
