// Stands in for TortazaPInvokeLib's kernel32.dll wrappers (Windows API), as managed code.
using System;
using System.Diagnostics;
using System.IO;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		public static bool SetEnvironmentVariable(string name, string value)
		{
			Environment.SetEnvironmentVariable(name, value);
			return true;
		}

		/// <summary>
		/// The base address of a module already loaded in this process (matched by file name),
		/// or zero; nothing is loaded.
		/// </summary>
		public static IntPtr GetModuleHandle(string moduleName)
		{
			string name = Path.GetFileName(moduleName.Replace('\\', '/'));
			foreach(ProcessModule module in Process.GetCurrentProcess().Modules)
			{
				if(string.Compare(module.ModuleName, name, StringComparison.OrdinalIgnoreCase) == 0)
					return module.BaseAddress;
			}
			return IntPtr.Zero;
		}
	}
}
