// Stands in for TortazaManagedWrapper's RASENTRY classes (one per Windows release, each adding the fields
// rasapi32.dll gained) and RASIPADDR, as the network plug-in fills them by ref: public fields, 0/null when unset.
using System.Collections.Generic;

namespace TortazaManagedWrapper
{
	public class RasIpAddr
	{
		public byte a, b, c, d;

		public RasIpAddr(byte a, byte b, byte c, byte d)
		{
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
		}

		/// <summary>
		/// "a.b.c.d", as the plug-in reads it back.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}.{1}.{2}.{3}", a, b, c, d);
		}
	}

	public abstract class RasEntry
	{
	}

	public class RasEntry9x : RasEntry
	{
		public uint dwfOptions, dwCountryID, dwCountryCode;
		public string szAreaCode, szLocalPhoneNumber;
		public List<string> alternatePhoneNumbers = new List<string>();
		public RasIpAddr ipaddr, ipaddrDns, ipaddrDnsAlt, ipaddrWins, ipaddrWinsAlt;
		public uint dwFrameSize, dwfNetProtocols, dwFramingProtocol;
		public string szScript, szAutodialDll, szAutodialFunc, szDeviceType, szDeviceName;
		public string szX25PadType, szX25Address, szX25Facilities, szX25UserData;
		public uint dwChannels;
	}

	public class RasEntryNT : RasEntry9x
	{
		public uint dwSubEntries, dwDialMode, dwDialExtraPercent, dwDialExtraSampleSeconds;
		public uint dwHangUpExtraPercent, dwHangUpExtraSampleSeconds, dwIdleDisconnectSeconds;
	}

	public class RasEntry2K : RasEntryNT
	{
		public uint dwType, dwEncryptionType, dwCustomAuthKey;
		public string guidId, szCustomDialDll;
		public uint dwVpnStrategy;
	}

	public class RasEntryXP : RasEntry2K
	{
		public uint dwfOptions2, dwfOptions3;
		public string szDnsSuffix;
		public uint dwTcpWindowSize;
		public string szPrerequisitePbk, szPrerequisiteEntry;
		public uint dwRedialCount, dwRedialPause;
	}
}
