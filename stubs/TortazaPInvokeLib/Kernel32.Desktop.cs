// Stands in for TortazaPInvokeLib's kernel32.dll FormatMessage wrapper (Windows API), as managed
// code: the system's text for an error number.
using System.ComponentModel;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		public static string FormatMessage(uint errorCode)
		{
			return new Win32Exception((int)errorCode).Message;
		}
	}
}
