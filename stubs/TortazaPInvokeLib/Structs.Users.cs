// Stands in for the netapi32.dll structures (lmaccess.h, dsgetdc.h) that Users reads and writes, with the Windows field layout.
using System;
using System.Runtime.InteropServices;

namespace Tortaza.PInvoke.Structs
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct USER_INFO_1
	{
		public string usri1_name;
		public string usri1_password;
		public uint usri1_password_age;
		public uint usri1_priv;
		public string usri1_home_dir;
		public string usri1_comment;
		public uint usri1_flags;
		public string usri1_script_path;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct USER_INFO_3
	{
		public string usri3_name;
		public string usri3_password;
		public uint usri3_password_age;
		public uint usri3_priv;
		public string usri3_home_dir;
		public string usri3_comment;
		public uint usri3_flags;
		public string usri3_script_path;
		public uint usri3_auth_flags;
		public string usri3_full_name;
		public string usri3_usr_comment;
		public string usri3_parms;
		public string usri3_workstations;
		public uint usri3_last_logon;
		public uint usri3_last_logoff;
		public uint usri3_acct_expires;
		public uint usri3_max_storage;
		public uint usri3_units_per_week;
		public IntPtr usri3_logon_hours;
		public uint usri3_bad_pw_count;
		public uint usri3_num_logons;
		public string usri3_logon_server;
		public uint usri3_country_code;
		public uint usri3_code_page;
		public uint usri3_user_id;
		public uint usri3_primary_group_id;
		public string usri3_profile;
		public string usri3_home_dir_drive;
		public uint usri3_password_expired;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LOCALGROUP_USERS_INFO_0
	{
		public string lgrui0_name;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LOCALGROUP_INFO_0
	{
		public string lgrpi0_name;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LOCALGROUP_INFO_1
	{
		public string lgrpi1_name;
		public string lgrpi1_comment;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LOCALGROUP_MEMBERS_INFO_0
	{
		public IntPtr lgrmi0_sid;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DOMAIN_CONTROLLER_INFO
	{
		public string DomainControllerName;
		public string DomainControllerAddress;
		public uint DomainControllerAddressType;
		public Guid DomainGuid;
		public string DomainName;
		public string DnsForestName;
		public uint Flags;
		public string DcSiteName;
		public string ClientSiteName;
	}
}
