// Stands in for nothing in TortazaPInvokeLib: the stand-in's own store. State that the Windows
// API would keep (services, and what other parts add) is kept in Mono's registry under
// HKCU\Software\TortazaPInvokeStandIn, so another process of the program sees it.
using Microsoft.Win32;

namespace Tortaza.PInvoke
{
	internal static class StandInRegistry
	{
		internal const string RootPath = @"Software\TortazaPInvokeStandIn";

		/// <summary>
		/// The named key under the stand-in's root, created if missing, opened for writing.
		/// </summary>
		internal static RegistryKey Open(string subKey)
		{
			return Registry.CurrentUser.CreateSubKey(RootPath + @"\" + subKey);
		}
	}
}
