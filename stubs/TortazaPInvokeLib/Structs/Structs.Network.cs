// Stands in for TortazaPInvokeLib's winnetwk.h NETRESOURCE structure, passed to Mpr.WNetAddConnection2A.
using System.Runtime.InteropServices;

namespace Tortaza.PInvoke.Structs
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct NETRESOURCE
	{
		public int dwScope;
		public int dwType;
		public int dwDisplayType;
		public int dwUsage;
		public string lpLocalName;
		public string lpRemoteName;
		public string lpComment;
		public string lpProvider;
	}
}
