// Stands in for TortazaPInvokeLib's mpr.dll wrapper (WNetAddConnection2A), as managed code. This host
// connects no network drive; the connection is kept under the stand-in's registry key: in Network\<drive>
// when CONNECT_UPDATE_PROFILE asks for it in the user's profile (persistent), else in Connections\<drive>.
using Microsoft.Win32;
using Tortaza.PInvoke.Structs;

namespace Tortaza.PInvoke
{
	public static partial class Mpr
	{
		public const int RESOURCETYPE_DISK = 0x1;
		public const int RESOURCE_GLOBALNET = 0x2;
		public const int RESOURCEDISPLAYTYPE_SHARE = 0x3;
		public const int RESOURCEUSAGE_CONNECTABLE = 0x1;
		public const int CONNECT_UPDATE_PROFILE = 0x1;

		const int NO_ERROR = 0, ERROR_BAD_NET_NAME = 67, ERROR_ALREADY_ASSIGNED = 85, ERROR_BAD_DEVICE = 1200;

		public static int WNetAddConnection2A(ref NETRESOURCE lpNetResource, string lpPassword, string lpUserName, int dwFlags)
		{
			string local = lpNetResource.lpLocalName;
			if(string.IsNullOrEmpty(lpNetResource.lpRemoteName))
				return ERROR_BAD_NET_NAME;
			if(string.IsNullOrEmpty(local))
				return NO_ERROR;
			if(local.Length != 2 || local[1] != ':' || !char.IsLetter(local[0]))
				return ERROR_BAD_DEVICE;
			string drive = local.Substring(0, 1).ToUpperInvariant();
			foreach(string kind in new[] { "Network", "Connections" })
			{
				using(RegistryKey existing = Registry.CurrentUser.OpenSubKey(StandInRegistry.RootPath + @"\" + kind + @"\" + drive))
				{
					if(existing != null && (string)existing.GetValue("RemotePath") != lpNetResource.lpRemoteName)
						return ERROR_ALREADY_ASSIGNED;
				}
			}
			using(RegistryKey key = StandInRegistry.Open(((dwFlags & CONNECT_UPDATE_PROFILE) != 0 ? "Network" : "Connections") + @"\" + drive))
			{
				key.SetValue("RemotePath", lpNetResource.lpRemoteName);
				key.SetValue("UserName", lpUserName == null ? string.Empty : lpUserName);
				key.SetValue("ProviderName", lpNetResource.lpProvider == null ? string.Empty : lpNetResource.lpProvider);
				key.SetValue("ConnectionType", lpNetResource.dwType);
			}
			return NO_ERROR;
		}
	}
}
