// Stands in for Microsoft.Win32.Security's security descriptor, DACL and ACE classes as Users calls them.
// Files and Mono registry keys here carry no Windows ACLs, so a descriptor is read empty and writing it back changes nothing.
using System;

namespace Microsoft.Win32.Security
{
	[Flags]
	public enum SECURITY_INFORMATION : uint
	{
		OWNER_SECURITY_INFORMATION = 0x1,
		DACL_SECURITY_INFORMATION = 0x4,
	}

	[Flags]
	public enum SecurityDescriptorControlFlags : ushort
	{
		SE_DACL_AUTO_INHERIT_REQ = 0x0100,
		SE_DACL_AUTO_INHERITED = 0x0400,
		SE_DACL_PROTECTED = 0x1000,
	}

	[Flags]
	public enum AceFlags : byte
	{
		OBJECT_INHERIT_ACE = 0x1,
		CONTAINER_INHERIT_ACE = 0x2,
	}

	[Flags]
	public enum AccessType : uint
	{
	}

	public class AceAccessAllowed
	{
		public AceAccessAllowed(Sid sid, AccessType accessMask, AceFlags flags)
		{
		}
	}

	public class Dacl
	{
		public void AddAce(AceAccessAllowed ace)
		{
		}
	}

	public class SecurityDescriptor : IDisposable
	{
		public static SecurityDescriptor GetKernelObjectSecurity(IntPtr handle, SECURITY_INFORMATION securityInformation)
		{
			return new SecurityDescriptor();
		}

		public static SecurityDescriptor GetRegistryKeySecurity(IntPtr handle, SECURITY_INFORMATION securityInformation)
		{
			return new SecurityDescriptor();
		}

		public void SetOwner(Sid owner)
		{
		}

		public void SetDacl(Dacl dacl)
		{
		}

		public void SetControlFlags(SecurityDescriptorControlFlags controlMask, SecurityDescriptorControlFlags controlBits)
		{
		}

		public void SetKernelObjectSecurity(IntPtr handle, SECURITY_INFORMATION securityInformation)
		{
		}

		public void SetRegistryKeySecurity(IntPtr handle, SECURITY_INFORMATION securityInformation)
		{
		}

		public void Dispose()
		{
		}
	}
}
