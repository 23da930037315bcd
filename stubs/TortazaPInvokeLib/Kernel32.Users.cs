// Stands in for kernel32.dll's process and handle calls that Users makes.
using System;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		public static uint GetCurrentProcessId()
		{
			return (uint)Process.GetCurrentProcess().Id;
		}

		/// <summary>Closes a file handle this process opened (Tortaza's FileStreamEx.OpenHandle hands them out).</summary>
		public static bool CloseHandle(IntPtr hObject)
		{
			if(hObject == IntPtr.Zero || hObject == new IntPtr(-1))
				return false;
			new SafeFileHandle(hObject, true).Dispose();
			return true;
		}
	}
}
