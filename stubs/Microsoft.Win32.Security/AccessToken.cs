// Stands in for Microsoft.Win32.Security's access-token classes (an old third-party Win32 security
// wrapper): a process token whose privileges can be enabled. This host has no Windows privileges
// to raise, so enabling one does nothing.
using System;

namespace Microsoft.Win32.Security
{
	[Flags]
	public enum TokenAccessType : uint
	{
		TOKEN_QUERY = 0x0008,
		TOKEN_ADJUST_PRIVILEGES = 0x0020
	}

	public class TokenPrivilege
	{
		public TokenPrivilege(string name, bool enable)
		{
		}
	}

	public class AccessTokenProcess
	{
		public AccessTokenProcess(int processId, TokenAccessType access)
		{
		}

		public void EnablePrivilege(TokenPrivilege privilege)
		{
		}
	}
}
