// Stands in for TortazaPInvokeLib's Windows API structures (winsvc.h) used with the service calls.
using System.Runtime.InteropServices;

namespace Tortaza.PInvoke.Structs
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SERVICE_STATUS
	{
		public uint dwCurrentState;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SERVICE_STATUS_PROCESS
	{
		public uint dwCurrentState;
	}
}
