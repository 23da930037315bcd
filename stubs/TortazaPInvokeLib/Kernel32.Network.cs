// Stands in for TortazaPInvokeLib's kernel32.dll SetComputerNameEx, as managed code. As on Windows the
// new name takes effect at the next start; it is kept under the stand-in's registry key (Computer), in a
// value named after the COMPUTER_NAME_FORMAT given.
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		static readonly string[] ComputerNameFormats = { "NetBIOS", "DnsHostname", "DnsDomain", "DnsFullyQualified",
			"PhysicalNetBIOS", "PhysicalDnsHostname", "PhysicalDnsDomain", "PhysicalDnsFullyQualified" };

		/// <summary>
		/// False for a format that cannot be set or a name that is not a DNS label (letters, digits, '-', 1-63).
		/// </summary>
		public static bool SetComputerNameEx(int nameType, string lpBuffer)
		{
			if(nameType < 4 || nameType >= ComputerNameFormats.Length || nameType == 7
			   || lpBuffer == null || !Regex.IsMatch(lpBuffer, "^[A-Za-z0-9-]{1,63}$"))
				return false;
			using(RegistryKey key = StandInRegistry.Open("Computer"))
				key.SetValue(ComputerNameFormats[nameType], lpBuffer);
			return true;
		}
	}
}
