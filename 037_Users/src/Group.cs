using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using Tortaza.PInvoke.Structs;
using Tortaza;
using Tortaza.PInvoke;


using Microsoft.Win32.Security;

namespace Users
{
	/// <summary>
	/// Encapsulates all group functionality.
	/// </summary>
	public class Group
	{
		/// <summary>
		/// Gets all the local groups that exist.
		/// </summary>
		public static ArrayList LocalGroups
		{
			get
			{
				// Looked up once and cached for the life of the process, so groups created
				// afterwards by CreateGroup do not appear in this list.
				if (m_localGroups == null)
				{
					m_localGroups = LookupLocalGroups();
				}
				return m_localGroups;
			}
		}

		public static Group BuiltinEveryoneGroup
		{
			get
			{
				if (m_builtinEveryoneGroup == null)
				{
					m_builtinEveryoneGroup = new Group(new Microsoft.Win32.Security.Sid(BuiltinEveryoneSid, true));
				}

				return m_builtinEveryoneGroup;
			}
		}

		public static Group BuiltinAdministratorsGroup
		{
			get
			{
				if (m_builtinAdministratorsGroup == null)
				{
					m_builtinAdministratorsGroup = new Group(new Microsoft.Win32.Security.Sid(BuiltinAdministratorsSid, true));
				}
				return m_builtinAdministratorsGroup;
			}
		}

		public static Group BuiltinUsersGroup
		{
			get
			{
				if (m_builtinUsersGroup == null)
				{
					m_builtinUsersGroup = new Group(new Microsoft.Win32.Security.Sid(BuiltinUsersSid, true));
				}
				return m_builtinUsersGroup;
			}
		}

		public static Group BuiltinGuestsGroup
		{
			get
			{
				if (m_builtinGuestsGroup == null)
				{
					m_builtinGuestsGroup = new Group(new Microsoft.Win32.Security.Sid(BuiltinGuestsSid, true));
				}
				return m_builtinGuestsGroup;
			}
		}

		public static Group BuiltinPowerUsersGroup
		{
			get
			{
				if (m_builtinPowerUsersGroup == null)
				{
					m_builtinPowerUsersGroup = new Group(new Microsoft.Win32.Security.Sid(BuiltinPowerUsersSid, true));
				}
				return m_builtinPowerUsersGroup;
			}
		}

		public static Group CreatorGroupGroup
		{
			get
			{
				if (m_creatorGroupGroup == null)
				{
					m_creatorGroupGroup = new Group(new Microsoft.Win32.Security.Sid(CreatorGroupSid, true));
				}
				return m_creatorGroupGroup;
			}
		}

		public static Group NtAuthorityGroup
		{
			get
			{
				if (m_ntAuthorityGroup == null)
				{
					m_ntAuthorityGroup = new Group(new Microsoft.Win32.Security.Sid(NtAuthoritySid, true));
				}
				return m_ntAuthorityGroup;
			}
		}

		public static Group SystemGroup
		{
			get
			{
				if (m_systemGroup == null)
				{
					m_systemGroup = new Group(new Microsoft.Win32.Security.Sid(SystemGroupSid, true));
				}
				return m_systemGroup;
			}
		}

		public static Group RestrictedGroup
		{
			get
			{
				if (m_restrictedGroup == null)
				{
					m_restrictedGroup = new Group(new Microsoft.Win32.Security.Sid(RestrictedGroupSid, true));
				}
				return m_restrictedGroup;
			}
		}

		#region SID constants

		private const string BuiltinEveryoneSid = "S-1-1-0";
		private const string BuiltinAdministratorsSid = "S-1-5-32-544";
		private const string BuiltinUsersSid = "S-1-5-32-545";
		private const string BuiltinGuestsSid = "S-1-5-32-546";
		private const string BuiltinPowerUsersSid = "S-1-5-32-547";
		private const string CreatorGroupSid = "S-1-3-1";
		private const string NtAuthoritySid = "S-1-5-2";
		private const string SystemGroupSid = "S-1-5-18";
		private const string RestrictedGroupSid = "S-1-5-12";

		#endregion

		#region Singletons

		private static ArrayList m_localGroups = null;

		private static Group m_builtinEveryoneGroup = null;
		private static Group m_builtinAdministratorsGroup = null;
		private static Group m_builtinUsersGroup = null;
		private static Group m_builtinGuestsGroup = null;
		private static Group m_builtinPowerUsersGroup = null;
		private static Group m_creatorGroupGroup = null;
		private static Group m_ntAuthorityGroup = null;
		private static Group m_systemGroup = null;
		private static Group m_restrictedGroup = null;

		#endregion

		#region Private Data

		private Microsoft.Win32.Security.Sid m_sid;
		private CaseInsensitiveString m_groupName = null;
		private CaseInsensitiveString m_domain = null;
		private CaseInsensitiveString m_fullyQualifiedName = null;
		private CaseInsensitiveString m_canonicalName = null;
		private ArrayList m_memberNames = null;

		#endregion

		#region Accessors

		/// <summary>
		/// Construct a new <c>Group</c> object from the specified fully qualified
		/// group name.
		/// </summary>
		/// <param name="fullyQualifiedGroupName">
		/// Fully-qualified name of the group as [domain\]name.
		/// </param>
		public Group(CaseInsensitiveString fullyQualifiedGroupName)
		{
			CaseInsensitiveString groupName;
			CaseInsensitiveString domain;
			GetGroupAndDomainName(fullyQualifiedGroupName, out groupName, out domain);
			GetSidForGroup(groupName, domain);
		}

		/// <summary>
		/// Construct a new <c>Group</c> object from the specified group and 
		/// domain names.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="domain">Domain that owns the group.</param>
		public Group(CaseInsensitiveString groupName, CaseInsensitiveString domain)
		{
			GetSidForGroup(groupName, domain);
		}

		/// <summary>
		/// Indicates whether the <c>sid</c> for the <c>Group</c> object refers
		/// to a valid group.
		/// </summary>
		public bool IsValidSid
		{
			get
			{
				return m_sid != null && m_sid.IsValidAccount;
			}
		}

		// determines the SID for the specified group and domain and sets it 
		// as the Sid for this object
		private void GetSidForGroup(CaseInsensitiveString groupName, CaseInsensitiveString domain)
		{
			// check if it is a built-in group
			if (domain == string.Empty || 
				domain == Tortaza.Computer.ShortName || 
				domain == Tortaza.Computer.FullName)
			{
				// Well-known groups are matched by their resolved account names, not by fixed
				// strings, so this works on any system language.
				if (BuiltinAdministratorsGroup != null && groupName == BuiltinAdministratorsGroup.GroupName)
				{
					m_sid = BuiltinAdministratorsGroup.Sid;
					return;
				}
				if (BuiltinUsersGroup != null && groupName == BuiltinUsersGroup.GroupName)
				{
					m_sid = BuiltinUsersGroup.Sid;
					return;
				}
				if (BuiltinGuestsGroup != null && groupName == BuiltinGuestsGroup.GroupName)
				{
					m_sid = BuiltinGuestsGroup.Sid;
					return;
				}
				if (BuiltinPowerUsersGroup != null && groupName == BuiltinPowerUsersGroup.GroupName)
				{
					m_sid = BuiltinPowerUsersGroup.Sid;
					return;
				}
				if (BuiltinEveryoneGroup != null && groupName == BuiltinEveryoneGroup.GroupName)
				{
					m_sid = BuiltinEveryoneGroup.Sid;
					return;
				}
				if (CreatorGroupGroup != null && groupName == CreatorGroupGroup.GroupName)
				{
					m_sid = CreatorGroupGroup.Sid;
					return;
				}
			}

			// must be a local group; check for it by name
			try
			{
				// check local group memberships first (it's faster).
				bool found = false;
				// Compares by short name only, so a local group wins over any domain group with
				// the same name.
				foreach (Group group in Group.LocalGroups)
				{
					if (group.GroupName == groupName)
					{
						m_sid = group.Sid;
						found = true;
						break;
					}
				}
				if (!found)
				{
					m_sid = new Microsoft.Win32.Security.Sid((string) groupName, (string) domain);

				}
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// A failed lookup leaves the SID null, which makes IsValidSid false and most
				// members return null or false.
				m_sid = null;
			}
		}

		/// <summary>
		/// Construct a new <c>Group</c> object from the specified sid.
		/// </summary>
		/// <param name="sid">The sid object that refers to the group to
		/// construct.</param>
		public Group(Microsoft.Win32.Security.Sid sid)
		{
			m_sid = sid;
		}

		/// <summary>
		/// The name of the group without the domain name.
		/// </summary>
		public CaseInsensitiveString GroupName
		{
			get
			{
				if (m_groupName == null && IsValidSid)
				{
					m_groupName = m_sid.AccountName;
				}
				return m_groupName;
			}
		}

		/// <summary>
		/// The name of the domain where the group resides.
		/// </summary>
		public CaseInsensitiveString Domain
		{
			get
			{
				if (m_domain == null && IsValidSid)
				{
					m_domain = m_sid.DomainName;
				}
				return m_domain;
			}
		}

		/// <summary>
		/// Indicates whether this group is part of a Windows domain.
		/// </summary>
		public bool IsDomainGroup
		{
			get
			{
				// A group counts as a domain group only when its domain is neither empty, this
				// computer, nor the built-in domain that owns the Users group.
				return Domain != string.Empty &&
					Domain != Tortaza.Computer.ShortName && 
					Domain != Tortaza.Computer.FullName &&
					Domain != BuiltinUsersGroup.Domain;
			}
		}

		/// <summary>
		/// The fully qualified name for the group (domain\name). If the group
		/// is local, the name will be the group name.
		/// </summary>
		public CaseInsensitiveString FullyQualifiedName
		{
			get
			{
				if (m_fullyQualifiedName == null && IsValidSid)
				{
					if (IsDomainGroup)
					{
						m_fullyQualifiedName = m_sid.CanonicalName;
					}
					else
					{
						m_fullyQualifiedName = GroupName;
					}
				}
				return m_fullyQualifiedName;
			}
		}

		/// <summary>
		/// The canonical name of the group.
		/// </summary>
		public CaseInsensitiveString CanonicalName
		{
			get
			{
				if (m_canonicalName == null)
				{
					// Unlike the other names this does not check IsValidSid, so it throws when the
					// SID is null.
					m_canonicalName = (CaseInsensitiveString) Sid.CanonicalName;
				}
				return m_canonicalName;
			}
		}

		/// <summary>
		/// The sid of the group object.
		/// </summary>
		public Microsoft.Win32.Security.Sid Sid
		{
			get
			{
				return m_sid;
			}
			// Clears every cached name so they are worked out again from the new SID.
			set
			{
				m_sid = value;
				m_canonicalName = null;
				m_fullyQualifiedName = null;
				m_domain = null;
				m_groupName = null;
			}
		}

		#endregion

		#region Membership

		/// <summary>
		/// Indicates whether the specified user is a member of the group.
		///
		/// This method does not enumerate domain group members as it is
		/// too slow to do so for large domains.
		/// </summary>
		public bool IsLocalMember(User user)
		{
			if (!IsValidSid)
			{
				return false;
			}

			IntPtr buffer = new IntPtr();
			uint entriesread = 0, totalentries = 0;

			// Members are read once and cached. A failed read caches an empty list, so later calls
			// also return false without querying again.
			if (m_memberNames == null)
			{
				// get group members
				int retval = Netapi32.NetLocalGroupGetMembers(null, GroupName, 0, ref buffer,
												(uint) int.MaxValue,
												ref entriesread, ref totalentries, UIntPtr.Zero);

				if (retval != 0)
				{
					Netapi32.NetApiBufferFree(buffer);
					m_memberNames = new ArrayList();
					return false;
				}
				else
				{
					m_memberNames = new ArrayList();
					int structSize = Marshal.SizeOf(typeof(LOCALGROUP_MEMBERS_INFO_0));
					for (int i=0; i<entriesread; i++)
					{
						// Walks the array returned by the API one struct at a time.
						IntPtr queryBuffer = new IntPtr((long)buffer + (i * structSize));
						LOCALGROUP_MEMBERS_INFO_0 member = (LOCALGROUP_MEMBERS_INFO_0)
							Marshal.PtrToStructure(queryBuffer, typeof(LOCALGROUP_MEMBERS_INFO_0));

						Microsoft.Win32.Security.Sid sid =
							new Microsoft.Win32.Security.Sid(member.lgrmi0_sid);

						// only add valid users
						if (sid.IsValidAccount)
						{
							m_memberNames.Add(new User(sid));
						}
					}

					// free memory
					Netapi32.NetApiBufferFree(buffer);

					// sort names for faster search
					m_memberNames.Sort();
				}
			}

			// search for name in memberNames
			return m_memberNames.BinarySearch(user) >= 0;
		}

		/// <summary>
		/// Adds the specified user as a local member of this group if it is not already
		/// a member.
		/// </summary>
		/// <returns>True if member already existed or member was succesfully added.</returns>
		public bool AddLocalMember(User user)
		{
			if (!IsValidSid)
			{
				return false;
			}

			if (IsLocalMember(user))
			{
				return true;
			}

			// create sid
			byte[] sidBuffer = user.Sid.GetNativeSID();
			// The SID bytes are copied to unmanaged memory because the struct holds only a pointer
			// to them. Both blocks are freed after the call.
			IntPtr nativeSid = Marshal.AllocHGlobal(sidBuffer.Length);
			Marshal.Copy(sidBuffer, 0, nativeSid, sidBuffer.Length);

			// wrap sid in struct
			LOCALGROUP_MEMBERS_INFO_0 member = new LOCALGROUP_MEMBERS_INFO_0();
			member.lgrmi0_sid = nativeSid;

			// marshal struct
			int structSize = Marshal.SizeOf(typeof(LOCALGROUP_MEMBERS_INFO_0));
			IntPtr structPtr = Marshal.AllocHGlobal(structSize);
			Marshal.StructureToPtr(member, structPtr, false);

			// finally, add to group
			int retval = Netapi32.NetLocalGroupAddMembers(null, GroupName, 0,
				structPtr, 1);
			if (retval == 0 && m_memberNames != null)
			{
				// Keeps the cached list sorted so IsLocalMember still finds users by binary
				// search.
				m_memberNames.Add(user);
				m_memberNames.Sort();
			}

			// free memory
			Marshal.FreeHGlobal(structPtr);
			Marshal.FreeHGlobal(nativeSid);

			return retval == 0;
		}

		#endregion

		#region Setting and Querying Information

		/// <summary>
		/// Encapsulates information about a group.
		/// </summary>
		public class GroupInfo
		{
			public string	Name;
			public string	Comment;
		}

		/// <summary>
		/// Gets the info for the the specified group on the specified computer.
		/// </summary>
		public GroupInfo GetInfo()
		{
			// Level 1 info is only queried for local groups; domain groups return null.
			if (IsDomainGroup)
			{
				return null;
			}

			// get level 1 info for the specified group
			IntPtr buffer = new IntPtr();
			int retval = Netapi32.NetLocalGroupGetInfo(null, GroupName,
				1, ref buffer);

			if (retval != 0)
			{
				Netapi32.NetApiBufferFree(buffer);
				return null;
			}

			// set group info
			GroupInfo info = new GroupInfo();

			LOCALGROUP_INFO_1 groupInfo = (LOCALGROUP_INFO_1)
				Marshal.PtrToStructure(buffer, typeof(LOCALGROUP_INFO_1));

			info.Name = groupInfo.lgrpi1_name;
			info.Comment = groupInfo.lgrpi1_comment;

			// free buffer
			Netapi32.NetApiBufferFree(buffer);

			// return
			return info;
		}

		/// <summary>
		/// Sets the specified info for the specified group on the specified 
		/// computer.
		/// </summary>
		public void SetInfo(GroupInfo info)
		{
			// build struct
			LOCALGROUP_INFO_1 groupInfo = new LOCALGROUP_INFO_1();

			groupInfo.lgrpi1_name = info.Name;
			groupInfo.lgrpi1_comment = info.Comment;

			// marshal struct
			int structSize = Marshal.SizeOf(typeof(LOCALGROUP_INFO_1));
			IntPtr structPtr = Marshal.AllocHGlobal(structSize);
			Marshal.StructureToPtr(groupInfo, structPtr, false);

			// finally, set info
			uint badParmIndex = 0;
			int retval = Netapi32.NetLocalGroupSetInfo(null, GroupName, 1,
				structPtr, ref badParmIndex);

			// free memory
			Marshal.FreeHGlobal(structPtr);
			if (retval != 0)
			{
				throw new System.ComponentModel.Win32Exception(retval);
			}
		}

		#endregion

		#region Utility

		/// <summary>
		/// Breaks a fully qualified group name into the group name and domain name.
		/// </summary>
		/// <param name="fullyQualifiedGroupName">The fully qualified group name.</param>
		/// <param name="groupName">The short group name.</param>
		/// <param name="domain">The domain name.</param>
		public static void GetGroupAndDomainName(CaseInsensitiveString fullyQualifiedGroupName, out CaseInsensitiveString groupName, out CaseInsensitiveString domain)
		{
			// extract group name and domain
			int slash = fullyQualifiedGroupName.IndexOf('\\');
			// Splits at the first backslash. For example, "HOST\Staff" gives domain "HOST" and
			// group "Staff", and a name with no backslash gives an empty domain.
			if (slash != -1)
			{
				domain = fullyQualifiedGroupName.Substring(0, slash);
				Log.Instance.LogItem(string.Format("domain: {0}", domain), Log.LogLevel.Detailed);
				groupName = fullyQualifiedGroupName.Substring(slash + 1);
				Log.Instance.LogItem(string.Format("TgroupName: {0}", groupName), Log.LogLevel.Detailed);
			}
			else
			{
				domain = string.Empty;
				groupName = fullyQualifiedGroupName;
				Log.Instance.LogItem(string.Format("EgroupName: {0}", groupName), Log.LogLevel.Detailed);
			}
		}

		/// <summary>
		/// Creates a new local group.
		/// </summary>
		/// <param name="fullyQualifiedGroupName">
		/// The fully qualified name of the group to add.
		/// </param>
		/// <returns>The newly created group, null if one could not be created.</returns>
		public static Group CreateGroup(CaseInsensitiveString fullyQualifiedGroupName)
		{
			// extract group name and domain
			CaseInsensitiveString groupName;
			CaseInsensitiveString domain;
			GetGroupAndDomainName(fullyQualifiedGroupName, out groupName, out domain);

			// create local group
			if (domain == string.Empty ||
				domain == Tortaza.Computer.ShortName ||
				domain == Tortaza.Computer.FullName)
			{
				LOCALGROUP_INFO_0 group = new LOCALGROUP_INFO_0();
				group.lgrpi0_name = groupName;
				IntPtr structPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LOCALGROUP_INFO_0)));
				Marshal.StructureToPtr(group, structPtr, false);
				int retval =
					Netapi32.NetLocalGroupAdd(null, 0, structPtr, UIntPtr.Zero);
				Marshal.FreeHGlobal(structPtr);
				if (retval != 0)
				{
					return null;
				}
			}
			else
			{
				return null;
			}
			return new Group(fullyQualifiedGroupName);
		}

		#endregion

		/// <summary>
		/// Enumerates local groups.
		/// </summary>
		private static ArrayList LookupLocalGroups()
		{
			ArrayList local = new ArrayList();

			// enumerating local groups requires admin privileges, so make sure we're
			// admin before calling NetLocalGroupEnum.
			if (User.CurrentUserIsAdmin())
			{
				// On a "more data" or "buffer too small" result, the preferred size is doubled and
				// the call repeated until it stops returning those codes.
				int prefMax = 1024;
				IntPtr buffer = new IntPtr(prefMax);

				int level = 0;
				int entriesToRead = 0;
				int totalEntries = 0;
				int totalRead = 0;
				int retval = 0;
				do
				{
					retval =
						Netapi32.NetLocalGroupEnum(null, level, ref buffer, prefMax - 1,
						                           ref entriesToRead, ref totalEntries, ref totalRead);
					switch (retval)
					{
						case 0: // success
							break;
						case 234: // ERROR_MORE_DATA
						case 2123: // NERR_BufTooSmall
							prefMax *= 2;
							buffer = new IntPtr(prefMax);
							totalRead = 0;
							break;
						default:
							break;
					}
				} while (retval == 2123 /*NERR_BufTooSmall*/ || retval == 234 /*ERROR_MORE_DATA*/);

				LOCALGROUP_INFO_0 localGroupEntry = new LOCALGROUP_INFO_0();
				IntPtr	currentPtr = buffer;
				// Entries are read by pointer arithmetic over the last buffer returned. A bad
				// entry is logged and skipped so the rest still load.
				for (int i = 0; i < totalEntries; i++)
				{
					try
					{
						localGroupEntry = (LOCALGROUP_INFO_0)
							Marshal.PtrToStructure(currentPtr, typeof(LOCALGROUP_INFO_0));

						Microsoft.Win32.Security.Sid sid = new Microsoft.Win32.Security.Sid(
							localGroupEntry.lgrpi0_name);

						if (sid.IsValid)
						{
							local.Add(new Group(sid));
						}
					}
					catch (System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch(Exception e)
					{
						Tortaza.Resources resources = new Resources("Users.MyResources", typeof(Group).Assembly);
                        Log.Instance.LogItem(resources.GetString("ErrorLoadingLocalGroups"), Log.LogLevel.Normal);
						Log.Instance.LogItem(e.ToString(), Log.LogLevel.Detailed);
					}
					currentPtr = (IntPtr) (((long) currentPtr) + Marshal.SizeOf(typeof(LOCALGROUP_INFO_0)));
				}
			}
			return local;
		}
	}
}
