// Stands in for TortazaPInvokeLib's user32.dll wrappers (Windows API), as managed code.
using System;
using System.Text;

namespace Tortaza.PInvoke
{
	public static partial class User32
	{
		/// <summary>
		/// Reads a string from a module's Windows string table. Modules on this host carry no such
		/// tables, so no string is found: 0 characters, as for a missing id.
		/// </summary>
		public static int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax)
		{
			return 0;
		}
	}
}
