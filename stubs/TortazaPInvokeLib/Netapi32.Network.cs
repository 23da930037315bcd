// Stands in for TortazaPInvokeLib's netapi32.dll domain membership calls (NetJoinDomain,
// NetRenameMachineInDomain), as managed code. This host joins no Windows domain; the workgroup or domain
// joined, and the name the machine takes in it, are kept under the stand-in's registry key (Computer).
using Microsoft.Win32;

namespace Tortaza.PInvoke
{
	public static partial class Netapi32
	{
		const int NETSETUP_JOIN_DOMAIN = 0x1;
		const int ERROR_INVALID_PARAMETER = 87;
		const int NERR_SetupNotJoined = 2692;

		public static int NetJoinDomain(string lpServer, string lpDomain, string lpAccountOU, string lpAccount, string lpPassword, int fJoinOptions)
		{
			if(string.IsNullOrEmpty(lpDomain))
				return ERROR_INVALID_PARAMETER;
			using(RegistryKey key = StandInRegistry.Open("Computer"))
			{
				key.SetValue("DomainName", lpDomain);
				key.SetValue("IsDomain", (fJoinOptions & NETSETUP_JOIN_DOMAIN) != 0 ? 1 : 0);
			}
			return NERR_Success;
		}

		/// <summary>
		/// Records the new name in the domain: the one given, else the name set by SetComputerNameEx.
		/// </summary>
		public static int NetRenameMachineInDomain(string lpServer, string lpNewMachineName, string lpAccount, string lpPassword, int fRenameOptions)
		{
			using(RegistryKey key = StandInRegistry.Open("Computer"))
			{
				if((int)key.GetValue("IsDomain", 0) == 0)
					return NERR_SetupNotJoined;
				string name = lpNewMachineName != null ? lpNewMachineName : (string)key.GetValue("PhysicalDnsHostname", Accounts.ComputerName);
				key.SetValue("NameInDomain", name);
			}
			return NERR_Success;
		}
	}
}
