// Stands in for kernel32.dll's process and handle calls that Users makes.
using System;
using System.Diagnostics;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		public static uint GetCurrentProcessId()
		{
			return (uint)Process.GetCurrentProcess().Id;
		}

		/// <summary>No kernel object table is kept here, so there is nothing to release.</summary>
		public static bool CloseHandle(IntPtr hObject)
		{
			return true;
		}
	}
}
