// Stands in for netapi32.dll's local user and group functions (NetUser*, NetLocalGroup*, NetApiBufferFree, DsGetDcName),
// over the account database in Accounts.Users.cs. Buffers are laid out as Windows returns them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;
using Tortaza.PInvoke.Structs;

namespace Tortaza.PInvoke
{
	public static partial class Netapi32
	{
		const int NERR_Success = 0;
		const int NERR_GroupNotFound = 2220;
		const int NERR_UserNotFound = 2221;
		const int NERR_GroupExists = 2223;
		const int NERR_UserExists = 2224;
		const int ERROR_INVALID_LEVEL = 124;
		const int ERROR_NO_SUCH_DOMAIN = 1355;
		const int ERROR_MEMBER_IN_ALIAS = 1378;

		/// <summary>Buffers handed out, with what NetApiBufferFree must release inside them.</summary>
		static readonly Dictionary<IntPtr, Action> s_buffers = new Dictionary<IntPtr, Action>();

		/// <summary>Lays the records out one after another; strings are copied to memory of their own that
		/// NetApiBufferFree releases with the buffer.</summary>
		static IntPtr ToBuffer<T>(IList<T> items, List<IntPtr> extras)
		{
			int size = Marshal.SizeOf(typeof(T));
			IntPtr buffer = Marshal.AllocHGlobal(Math.Max(1, items.Count * size));
			List<IntPtr> owned = extras ?? new List<IntPtr>();
			for (int i = 0; i < items.Count; i++)
			{
				IntPtr record = new IntPtr(buffer.ToInt64() + i * size);
				foreach (FieldInfo field in typeof(T).GetFields())
				{
					object value = field.GetValue(items[i]);
					IntPtr at = new IntPtr(record.ToInt64() + Marshal.OffsetOf(typeof(T), field.Name).ToInt64());
					if (field.FieldType == typeof(string))
					{
						IntPtr text = value == null ? IntPtr.Zero : Marshal.StringToHGlobalUni((string)value);
						owned.Add(text);
						Marshal.WriteIntPtr(at, text);
					}
					else if (field.FieldType == typeof(IntPtr))
					{
						Marshal.WriteIntPtr(at, (IntPtr)value);
					}
					else if (field.FieldType == typeof(uint))
					{
						Marshal.WriteInt32(at, (int)(uint)value);
					}
				}
			}
			lock (s_buffers)
			{
				s_buffers[buffer] = delegate
				{
					owned.ForEach(Marshal.FreeHGlobal);
					Marshal.FreeHGlobal(buffer);
				};
			}
			return buffer;
		}

		public static int NetApiBufferFree(IntPtr buffer)
		{
			Action free;
			lock (s_buffers)
			{
				if (!s_buffers.TryGetValue(buffer, out free))
				{
					return NERR_Success;
				}
				s_buffers.Remove(buffer);
			}
			free();
			return NERR_Success;
		}

		static USER_INFO_3 ReadUser(RegistryKey key)
		{
			USER_INFO_3 info = new USER_INFO_3();
			info.usri3_name = (string)key.GetValue("Name");
			info.usri3_comment = (string)key.GetValue("Comment", string.Empty);
			info.usri3_full_name = (string)key.GetValue("FullName", string.Empty);
			info.usri3_home_dir = (string)key.GetValue("HomeDir", string.Empty);
			info.usri3_script_path = (string)key.GetValue("ScriptPath", string.Empty);
			info.usri3_profile = (string)key.GetValue("Profile", string.Empty);
			info.usri3_flags = (uint)(int)key.GetValue("Flags", 0x201);
			info.usri3_password_expired = (uint)(int)key.GetValue("PasswordExpired", 0);
			return info;
		}

		public static int NetUserAdd(string servername, int level, ref USER_INFO_1 buf, out uint parm_err)
		{
			parm_err = 0;
			if (level != 1)
			{
				return ERROR_INVALID_LEVEL;
			}
			using (RegistryKey key = Accounts.Create("Users", buf.usri1_name))
			{
				if (key == null)
				{
					return NERR_UserExists;
				}
				key.SetValue("PasswordHash", Accounts.HashPassword(buf.usri1_password) ?? string.Empty);
				key.SetValue("Comment", buf.usri1_comment ?? string.Empty);
				key.SetValue("HomeDir", buf.usri1_home_dir ?? string.Empty);
				key.SetValue("ScriptPath", buf.usri1_script_path ?? string.Empty);
				key.SetValue("Flags", (int)buf.usri1_flags);
				// new accounts join the local Users group, as on Windows
				AddMember("Users", (string)key.GetValue("Sid"));
			}
			return NERR_Success;
		}

		public static int NetUserGetInfo(string servername, string username, int level, out IntPtr bufptr)
		{
			bufptr = IntPtr.Zero;
			if (level != 3)
			{
				return ERROR_INVALID_LEVEL;
			}
			using (RegistryKey key = Accounts.Find("Users", username))
			{
				if (key == null)
				{
					return NERR_UserNotFound;
				}
				bufptr = ToBuffer(new[] { ReadUser(key) }, null);
			}
			return NERR_Success;
		}

		/// <summary>Level 3 writes the account's details; a null password keeps the old one.</summary>
		public static int NetUserSetInfo(string servername, string username, int level, ref USER_INFO_3 buf, out uint parm_err)
		{
			parm_err = 0;
			if (level != 3)
			{
				return ERROR_INVALID_LEVEL;
			}
			using (RegistryKey key = Accounts.Find("Users", username))
			{
				if (key == null)
				{
					return NERR_UserNotFound;
				}
				if (buf.usri3_password != null)
				{
					key.SetValue("PasswordHash", Accounts.HashPassword(buf.usri3_password));
				}
				key.SetValue("Comment", buf.usri3_comment ?? string.Empty);
				key.SetValue("FullName", buf.usri3_full_name ?? string.Empty);
				key.SetValue("HomeDir", buf.usri3_home_dir ?? string.Empty);
				key.SetValue("ScriptPath", buf.usri3_script_path ?? string.Empty);
				key.SetValue("Profile", buf.usri3_profile ?? string.Empty);
				key.SetValue("Flags", (int)buf.usri3_flags);
				key.SetValue("PasswordExpired", (int)buf.usri3_password_expired);
			}
			return NERR_Success;
		}

		public static int NetUserEnum(string servername, int level, int filter, ref IntPtr bufptr, int prefmaxlen,
		                              ref uint entriesread, ref uint totalentries, UIntPtr resume_handle)
		{
			if (level != 3)
			{
				return ERROR_INVALID_LEVEL;
			}
			List<USER_INFO_3> users = new List<USER_INFO_3>();
			foreach (string name in Accounts.Names("Users"))
			{
				using (RegistryKey key = Accounts.Find("Users", name))
				{
					users.Add(ReadUser(key));
				}
			}
			// filter, prefmaxlen and resume_handle are ignored, so every user comes back in one
			// buffer and never with the ERROR_MORE_DATA that Windows can give.
			bufptr = ToBuffer(users, null);
			entriesread = totalentries = (uint)users.Count;
			return NERR_Success;
		}

		public static int NetUserGetLocalGroups(string servername, string username, int level, int flags, ref IntPtr bufptr,
		                                        int prefmaxlen, ref uint entriesread, ref uint totalentries)
		{
			string sid, domain;
			int use;
			if (!Accounts.LookupName(username, out sid, out domain, out use) || use != 1)
			{
				return NERR_UserNotFound;
			}
			List<LOCALGROUP_USERS_INFO_0> groups = new List<LOCALGROUP_USERS_INFO_0>();
			foreach (string name in Accounts.Names("Groups"))
			{
				using (RegistryKey group = Accounts.Find("Groups", name))
				{
					if (Accounts.Members(group).Contains(sid))
					{
						LOCALGROUP_USERS_INFO_0 info = new LOCALGROUP_USERS_INFO_0();
						info.lgrui0_name = name;
						groups.Add(info);
					}
				}
			}
			bufptr = ToBuffer(groups, null);
			entriesread = totalentries = (uint)groups.Count;
			return NERR_Success;
		}

		public static int NetLocalGroupEnum(string servername, int level, ref IntPtr bufptr, int prefmaxlen,
		                                    ref int entriesread, ref int totalentries, ref int resumehandle)
		{
			List<LOCALGROUP_INFO_0> groups = new List<LOCALGROUP_INFO_0>();
			foreach (string name in Accounts.Names("Groups"))
			{
				LOCALGROUP_INFO_0 info = new LOCALGROUP_INFO_0();
				info.lgrpi0_name = name;
				groups.Add(info);
			}
			bufptr = ToBuffer(groups, null);
			entriesread = totalentries = groups.Count;
			return NERR_Success;
		}

		public static int NetLocalGroupAdd(string servername, int level, IntPtr buf, UIntPtr parm_err)
		{
			// level is ignored and buf is always read as LOCALGROUP_INFO_0, so a comment passed at
			// level 1 is dropped, which Windows would store.
			LOCALGROUP_INFO_0 info = (LOCALGROUP_INFO_0)Marshal.PtrToStructure(buf, typeof(LOCALGROUP_INFO_0));
			using (RegistryKey key = Accounts.Create("Groups", info.lgrpi0_name))
			{
				return key == null ? NERR_GroupExists : NERR_Success;
			}
		}

		public static int NetLocalGroupGetInfo(string servername, string groupname, int level, ref IntPtr bufptr)
		{
			using (RegistryKey key = Accounts.Find("Groups", groupname))
			{
				if (key == null)
				{
					return NERR_GroupNotFound;
				}
				LOCALGROUP_INFO_1 info = new LOCALGROUP_INFO_1();
				info.lgrpi1_name = (string)key.GetValue("Name");
				info.lgrpi1_comment = (string)key.GetValue("Comment", string.Empty);
				bufptr = ToBuffer(new[] { info }, null);
			}
			return NERR_Success;
		}

		public static int NetLocalGroupSetInfo(string servername, string groupname, int level, IntPtr buf, ref uint parm_err)
		{
			LOCALGROUP_INFO_1 info = (LOCALGROUP_INFO_1)Marshal.PtrToStructure(buf, typeof(LOCALGROUP_INFO_1));
			using (RegistryKey key = Accounts.Find("Groups", groupname))
			{
				if (key == null)
				{
					return NERR_GroupNotFound;
				}
				key.SetValue("Comment", info.lgrpi1_comment ?? string.Empty);
			}
			return NERR_Success;
		}

		public static int NetLocalGroupGetMembers(string servername, string localgroupname, int level, ref IntPtr bufptr,
		                                          uint prefmaxlen, ref uint entriesread, ref uint totalentries, UIntPtr resumehandle)
		{
			using (RegistryKey key = Accounts.Find("Groups", localgroupname))
			{
				if (key == null)
				{
					return NERR_GroupNotFound;
				}
				List<IntPtr> sids = new List<IntPtr>();
				List<LOCALGROUP_MEMBERS_INFO_0> members = new List<LOCALGROUP_MEMBERS_INFO_0>();
				foreach (string sid in Accounts.Members(key))
				{
					SecurityIdentifier identifier = new SecurityIdentifier(sid);
					byte[] bytes = new byte[identifier.BinaryLength];
					identifier.GetBinaryForm(bytes, 0);
					LOCALGROUP_MEMBERS_INFO_0 member = new LOCALGROUP_MEMBERS_INFO_0();
					member.lgrmi0_sid = Marshal.AllocHGlobal(bytes.Length);
					Marshal.Copy(bytes, 0, member.lgrmi0_sid, bytes.Length);
					sids.Add(member.lgrmi0_sid);
					members.Add(member);
				}
				bufptr = ToBuffer(members, sids);
				entriesread = totalentries = (uint)members.Count;
			}
			return NERR_Success;
		}

		public static int NetLocalGroupAddMembers(string servername, string groupname, int level, IntPtr buf, int totalentries)
		{
			int size = Marshal.SizeOf(typeof(LOCALGROUP_MEMBERS_INFO_0));
			for (int i = 0; i < totalentries; i++)
			{
				// level is ignored, so entries are always read as LOCALGROUP_MEMBERS_INFO_0 SIDs,
				// while Windows also takes level 3 entries given as domain and name.
				LOCALGROUP_MEMBERS_INFO_0 member = (LOCALGROUP_MEMBERS_INFO_0)Marshal.PtrToStructure(
					new IntPtr(buf.ToInt64() + i * size), typeof(LOCALGROUP_MEMBERS_INFO_0));
				int result = AddMember(groupname, new SecurityIdentifier(member.lgrmi0_sid).Value);
				if (result != NERR_Success)
				{
					return result;
				}
			}
			return NERR_Success;
		}

		static int AddMember(string groupname, string sid)
		{
			using (RegistryKey key = Accounts.Find("Groups", groupname))
			{
				if (key == null)
				{
					return NERR_GroupNotFound;
				}
				List<string> members = Accounts.Members(key);
				if (members.Contains(sid))
				{
					return ERROR_MEMBER_IN_ALIAS;
				}
				members.Add(sid);
				key.SetValue("Members", members.ToArray());
			}
			return NERR_Success;
		}

		/// <summary>This machine belongs to no domain, so no domain controller is ever found.</summary>
		public static int DsGetDcName(string computerName, string domainName, IntPtr domainGuid, string siteName, uint flags, ref IntPtr domainControllerInfo)
		{
			return ERROR_NO_SUCH_DOMAIN;
		}
	}
}
