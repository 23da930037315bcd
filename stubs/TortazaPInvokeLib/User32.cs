// Stands in for TortazaPInvokeLib's user32.dll wrappers (Windows API), as managed code.
using System;
using System.Text;

namespace Tortaza.PInvoke
{
	/// <summary>Called by User32.EnumWindows for each window; false ends the enumeration.</summary>
	public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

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

		/// <summary>
		/// Calls lpEnumFunc for each top-level window. This host has no windows, so it is called for none.
		/// </summary>
		public static bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam)
		{
			return true;
		}

		/// <summary>
		/// The thread and process that made a window. This host has no windows: 0 for both.
		/// </summary>
		public static uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId)
		{
			lpdwProcessId = 0;
			return 0;
		}

		/// <summary>
		/// A window's class name. This host has no windows, so there is none: 0 characters.
		/// </summary>
		public static int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount)
		{
			return 0;
		}

		/// <summary>
		/// Puts a message in a window's queue. This host has no windows to post to: false.
		/// </summary>
		public static bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
		{
			return false;
		}
	}
}
