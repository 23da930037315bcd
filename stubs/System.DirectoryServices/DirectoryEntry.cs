// Stands in for System.DirectoryServices' WinNT: provider (ADSI on Windows; Mono's System.DirectoryServices speaks LDAP only):
// "WinNT://<this computer>,Computer" holds the local users, which are read and written through netapi32 (NetUserAdd,
// NetUserGetInfo, NetUserSetInfo). Other containers (domains) are not reachable from here.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Tortaza.PInvoke;
using Tortaza.PInvoke.Structs;

namespace System.DirectoryServices
{
	public class DirectoryEntry
	{
		private const int NERR_UserNotFound = 2221;
		private const int ERROR_BAD_NETPATH = 53;
		private const uint UF_SCRIPT = 0x1, UF_ACCOUNTDISABLE = 0x2, UF_LOCKOUT = 0x10, UF_NORMAL_ACCOUNT = 0x200;

		private readonly string m_path;
		private readonly string m_userName;
		private bool m_isNew;
		private string m_password;
		private readonly PropertyCollection m_properties = new PropertyCollection();

		public DirectoryEntry(string path)
		{
			m_path = path;
		}

		private DirectoryEntry(string containerPath, string userName, bool isNew)
		{
			m_path = containerPath.Substring(0, containerPath.LastIndexOf(',')) + "/" + userName;
			m_userName = userName;
			m_isNew = isNew;
		}

		public string Path
		{
			get { return m_path; }
		}

		public DirectoryEntries Children
		{
			get { return new DirectoryEntries(this); }
		}

		public PropertyCollection Properties
		{
			// The collection stays empty until GetInfo is invoked or the entry comes from
			// Children.Find, where the real DirectoryEntry fills it from the directory on first
			// access.
			get { return m_properties; }
		}

		/// <summary>The object behind the entry. Late-bound calls on it find nothing here: every account property,
		/// AccountDisabled and IsAccountLocked included, is in Properties.</summary>
		public object NativeObject
		{
			get { return this; }
		}

		public object Invoke(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "GetInfo":
					Load();
					return null;
				case "SetPassword":
					m_password = (string)args[0];
					return null;
				case "Put":
					m_properties.Set((string)args[0], args[1]);
					return null;
			}
			throw new TargetInvocationException(new COMException("Unknown name.", unchecked((int)0x80020006)));
		}

		public void CommitChanges()
		{
			uint error;
			int result;
			if (m_isNew)
			{
				USER_INFO_1 info = new USER_INFO_1();
				info.usri1_name = m_userName;
				info.usri1_password = m_password;
				info.usri1_flags = UF_SCRIPT | UF_NORMAL_ACCOUNT;
				result = Netapi32.NetUserAdd(null, 1, ref info, out error);
				m_isNew = result != 0;
			}
			else
			{
				USER_INFO_3 info = new USER_INFO_3();
				info.usri3_name = m_userName;
				info.usri3_comment = (string)m_properties["Description"].Value;
				info.usri3_full_name = (string)m_properties["FullName"].Value;
				info.usri3_home_dir = (string)m_properties["HomeDirectory"].Value;
				info.usri3_script_path = (string)m_properties["LoginScript"].Value;
				info.usri3_profile = (string)m_properties["Profile"].Value;
				uint flags = (uint)(int)m_properties["UserFlags"].Value & ~(UF_ACCOUNTDISABLE | UF_LOCKOUT);
				info.usri3_flags = flags | ((bool)m_properties["AccountDisabled"].Value ? UF_ACCOUNTDISABLE : 0)
				                         | ((bool)m_properties["IsAccountLocked"].Value ? UF_LOCKOUT : 0);
				info.usri3_password_expired = (uint)(int)m_properties["PasswordExpired"].Value;
				result = Netapi32.NetUserSetInfo(null, m_userName, 3, ref info, out error);
			}
			ThrowOnError(result);
		}

		internal static void ThrowOnError(int result)
		{
			if (result != 0)
			{
				throw new COMException(string.Format("The directory operation failed (error {0}).", result), unchecked((int)0x80070000) | result);
			}
		}

		private void Load()
		{
			IntPtr buffer;
			ThrowOnError(Netapi32.NetUserGetInfo(null, m_userName, 3, out buffer));
			USER_INFO_3 info = (USER_INFO_3)Marshal.PtrToStructure(buffer, typeof(USER_INFO_3));
			Netapi32.NetApiBufferFree(buffer);
			m_properties.Set("Description", info.usri3_comment);
			m_properties.Set("FullName", info.usri3_full_name);
			m_properties.Set("HomeDirectory", info.usri3_home_dir);
			m_properties.Set("LoginScript", info.usri3_script_path);
			m_properties.Set("Profile", info.usri3_profile);
			m_properties.Set("UserFlags", (int)info.usri3_flags);
			m_properties.Set("AccountDisabled", (info.usri3_flags & UF_ACCOUNTDISABLE) != 0);
			m_properties.Set("IsAccountLocked", (info.usri3_flags & UF_LOCKOUT) != 0);
			m_properties.Set("PasswordExpired", (int)info.usri3_password_expired);
		}

		/// <summary>A user of the container, read from the account database; COMException when there is none.</summary>
		internal DirectoryEntry FindUser(string name)
		{
			CheckLocal();
			DirectoryEntry user = new DirectoryEntry(m_path, name, false);
			user.Load();
			return user;
		}

		internal DirectoryEntry AddUser(string name)
		{
			CheckLocal();
			return new DirectoryEntry(m_path, name, true);
		}

		private void CheckLocal()
		{
			string host = m_path.StartsWith("WinNT://", StringComparison.OrdinalIgnoreCase) && m_path.EndsWith(",Computer", StringComparison.OrdinalIgnoreCase)
				? m_path.Substring(8, m_path.Length - 8 - 9).Split('.')[0] : null;
			if (!string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
			{
				ThrowOnError(ERROR_BAD_NETPATH);
			}
		}
	}

	public class DirectoryEntries
	{
		private readonly DirectoryEntry m_container;

		internal DirectoryEntries(DirectoryEntry container)
		{
			m_container = container;
		}

		public DirectoryEntry Find(string name, string schemaClassName)
		{
			// schemaClassName is ignored, so any name is looked up, or with Add created, as a
			// local user, where the real provider matches the class.
			return m_container.FindUser(name);
		}

		public DirectoryEntry Add(string name, string schemaClassName)
		{
			return m_container.AddUser(name);
		}
	}

	public class PropertyCollection
	{
		private readonly Hashtable m_values = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public bool Contains(string propertyName)
		{
			return m_values.ContainsKey(propertyName);
		}

		public PropertyValueCollection this[string propertyName]
		{
			get { return new PropertyValueCollection(m_values[propertyName]); }
		}

		internal void Set(string propertyName, object value)
		{
			m_values[propertyName] = value;
		}
	}

	public class PropertyValueCollection
	{
		private readonly object m_value;

		internal PropertyValueCollection(object value)
		{
			m_value = value;
		}

		public object Value
		{
			get { return m_value; }
		}
	}
}
