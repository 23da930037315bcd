// Stands in for the netapi32.dll structures (lmaccess.h, dsgetdc.h) that Users reads and writes: the fields Users and the stand-in use,
// in Windows' order.
using System;
using System.Runtime.InteropServices;

namespace Tortaza.PInvoke.Structs
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct USER_INFO_1
	{
		public string usri1_name;
		public string usri1_password;
		/// <summary>
		/// Windows puts usri1_password_age and usri1_priv before this field; this stub leaves them
		/// out.
		/// </summary>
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
		public string usri3_home_dir;
		public string usri3_comment;
		public uint usri3_flags;
		public string usri3_script_path;
		public string usri3_full_name;
		public string usri3_profile;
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
	}
}
