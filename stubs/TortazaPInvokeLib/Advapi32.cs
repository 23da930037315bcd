// Stands in for TortazaPInvokeLib's advapi32.dll wrappers (Windows API), as managed code.
// Services are records under HKCU\Software\TortazaPInvokeStandIn\Services\<name> (BinaryPath,
// Type, StartType, State); starting one marks it running, the program itself is not run.
using System;
using System.Collections;
using Microsoft.Win32;
using Tortaza.PInvoke.Structs;

namespace Tortaza.PInvoke
{
	public static partial class Advapi32
	{
		private const uint SERVICE_STOPPED = 1, SERVICE_RUNNING = 4;

		private static Hashtable s_serviceHandles = new Hashtable();
		private static long s_nextServiceHandle = 0x1000;

		private static IntPtr NewHandle(string serviceName)
		{
			lock(s_serviceHandles)
			{
				IntPtr handle = new IntPtr(s_nextServiceHandle++);
				s_serviceHandles[handle] = serviceName;
				return handle;
			}
		}

		private static RegistryKey ServiceKey(IntPtr hService)
		{
			string name = (string)s_serviceHandles[hService];
			if(name == null || name.Length == 0)
				return null;
			return Registry.CurrentUser.OpenSubKey(StandInRegistry.RootPath + @"\Services\" + name, true);
		}

		public static IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, uint dwDesiredAccess)
		{
			return NewHandle(string.Empty);
		}

		public static IntPtr CreateService(IntPtr hSCManager, string lpServiceName, string lpDisplayName, uint dwDesiredAccess,
			uint dwServiceType, uint dwStartType, uint dwErrorControl, string lpBinaryPathName, string lpLoadOrderGroup,
			IntPtr lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword)
		{
			if(!s_serviceHandles.ContainsKey(hSCManager) || Registry.CurrentUser.OpenSubKey(StandInRegistry.RootPath + @"\Services\" + lpServiceName) != null)
				return IntPtr.Zero;
			using(RegistryKey key = StandInRegistry.Open(@"Services\" + lpServiceName))
			{
				key.SetValue("DisplayName", lpDisplayName == null ? lpServiceName : lpDisplayName);
				key.SetValue("BinaryPath", lpBinaryPathName == null ? string.Empty : lpBinaryPathName);
				key.SetValue("Type", (int)dwServiceType);
				key.SetValue("StartType", (int)dwStartType);
				key.SetValue("State", (int)SERVICE_STOPPED);
			}
			return NewHandle(lpServiceName);
		}

		public static IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess)
		{
			if(!s_serviceHandles.ContainsKey(hSCManager) || Registry.CurrentUser.OpenSubKey(StandInRegistry.RootPath + @"\Services\" + lpServiceName) == null)
				return IntPtr.Zero;
			return NewHandle(lpServiceName);
		}

		public static bool QueryServiceStatusEx(IntPtr hService, uint InfoLevel, ref SERVICE_STATUS_PROCESS lpBuffer, uint cbBufSize, ref uint pcbBytesNeeded)
		{
			using(RegistryKey key = ServiceKey(hService))
			{
				if(key == null)
					return false;
				lpBuffer.dwCurrentState = (uint)(int)key.GetValue("State", (int)SERVICE_STOPPED);
				return true;
			}
		}

		public static bool StartService(IntPtr hService, uint dwNumServiceArgs, IntPtr lpServiceArgVectors)
		{
			return SetState(hService, SERVICE_RUNNING);
		}

		public static bool ControlService(IntPtr hService, uint dwControl, ref SERVICE_STATUS lpServiceStatus)
		{
			// dwControl is ignored, so every control code stops the service, where Windows acts on
			// the code given (pause, interrogate and so on).
			if(!SetState(hService, SERVICE_STOPPED))
				return false;
			lpServiceStatus.dwCurrentState = SERVICE_STOPPED;
			return true;
		}

		private static bool SetState(IntPtr hService, uint state)
		{
			using(RegistryKey key = ServiceKey(hService))
			{
				if(key == null)
					return false;
				key.SetValue("State", (int)state);
				return true;
			}
		}

		public static bool DeleteService(IntPtr hService)
		{
			string name = (string)s_serviceHandles[hService];
			if(name == null || name.Length == 0)
				return false;
			Registry.CurrentUser.DeleteSubKeyTree(StandInRegistry.RootPath + @"\Services\" + name, false);
			return true;
		}

		public static bool CloseServiceHandle(IntPtr hSCObject)
		{
			lock(s_serviceHandles)
			{
				if(!s_serviceHandles.ContainsKey(hSCObject))
					return false;
				s_serviceHandles.Remove(hSCObject);
				return true;
			}
		}
	}
}
