/*
 * Drives one Windows service through the service control manager via PInvoke.Advapi32. The
 * constructor opens the manager, Install creates the service or Lookup opens it, and Start, Stop,
 * IsRunning, WaitForFinish and Uninstall act on that service handle. Close releases both handles.
 * Start, Stop and Uninstall return false while no service handle is held.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tortaza
{
	/// <summary>
	/// Installs, starts, stops and removes a Windows service.
	/// </summary>
	public class ServiceWrapper
	{
		/// <summary>
		/// Win32 access rights, service types, start and error modes, states and error codes that
		/// are passed to the service control manager or compared with its results.
		/// </summary>
		private const uint SC_MANAGER_CONNECT = 0x0001;
		private const uint SC_MANAGER_CREATE_SERVICE = 0x0002;

		private const uint SERVICE_CHANGE_CONFIG = 0x0002;
		private const uint SERVICE_QUERY_STATUS = 0x0004;
		private const uint SERVICE_START = 0x0010;
		private const uint SERVICE_STOP = 0x0020;
		private const uint SERVICE_INTERROGATE = 0x0080;
		private const uint DELETE = 0x10000;

		private const uint SERVICE_WIN32_OWN_PROCESS = 0x0010;
		private const uint SERVICE_INTERACTIVE_PROCESS = 0x0100;
		private const uint SERVICE_AUTO_START = 2;
		private const uint SERVICE_ERROR_IGNORE = 0;

		private const uint SC_STATUS_PROCESS_INFO = 0;
		private const uint SERVICE_STOPPED = 1;
		private const uint SERVICE_STOP_PENDING = 3;
		private const uint SERVICE_RUNNING = 4;
		private const uint SERVICE_CONTROL_STOP = 1;
		private const int ERROR_SERVICE_NOT_ACTIVE = 1062;

		private IntPtr m_serviceControllerHandle;
		private IntPtr m_serviceHandle;
		private string m_serviceName;
		private bool m_needToCreateService;

		public ServiceWrapper(string serviceName, bool needToCreateService)
		{
			m_serviceName = serviceName;
			m_needToCreateService = needToCreateService;

			// Create rights are requested only when the wrapper is meant to install the service.
			uint access = SC_MANAGER_CONNECT;
			if(m_needToCreateService)
				access |= SC_MANAGER_CREATE_SERVICE;

			m_serviceControllerHandle = PInvoke.Advapi32.OpenSCManager(null, null, access);
			m_serviceHandle = IntPtr.Zero;
		}

		public bool Install(string servicePath)
		{
			// The display name equals the service name. The service starts automatically, runs in
			// its own process, may interact with the desktop, and has its startup errors ignored;
			// the requested rights cover every later call in this class.
			m_serviceHandle = PInvoke.Advapi32.CreateService(m_serviceControllerHandle, m_serviceName, m_serviceName,
				DELETE | SERVICE_INTERROGATE | SERVICE_STOP | SERVICE_START | SERVICE_QUERY_STATUS | SERVICE_CHANGE_CONFIG,
				SERVICE_WIN32_OWN_PROCESS | SERVICE_INTERACTIVE_PROCESS, SERVICE_AUTO_START, SERVICE_ERROR_IGNORE,
				servicePath, null, IntPtr.Zero, null, null, null);
			return m_serviceHandle != IntPtr.Zero;
		}

		public bool Lookup(bool needToStartService)
		{
			// Query rights are always requested. Start, stop and config rights are added only if
			// the caller will start the service, and delete rights only if the wrapper was built
			// for creation, so Uninstall after Lookup needs that flag.
			uint access = SERVICE_INTERROGATE | SERVICE_QUERY_STATUS;
			if(needToStartService)
				access |= SERVICE_STOP | SERVICE_START | SERVICE_CHANGE_CONFIG;
			if(m_needToCreateService)
				access |= DELETE;

			m_serviceHandle = PInvoke.Advapi32.OpenService(m_serviceControllerHandle, m_serviceName, access);
			return m_serviceHandle != IntPtr.Zero;
		}

		public bool IsRunning()
		{
			PInvoke.Structs.SERVICE_STATUS_PROCESS status = new PInvoke.Structs.SERVICE_STATUS_PROCESS();
			uint size = (uint)Marshal.SizeOf(typeof(PInvoke.Structs.SERVICE_STATUS_PROCESS));
			uint bytesNeeded = 0;
			bool queried = PInvoke.Advapi32.QueryServiceStatusEx(m_serviceHandle, SC_STATUS_PROCESS_INFO, ref status, size, ref bytesNeeded);
			// Any failed query reads as not running.
			return queried && status.dwCurrentState == SERVICE_RUNNING;
		}

		public bool Start()
		{
			if(m_serviceHandle == IntPtr.Zero)
				return false;

			return PInvoke.Advapi32.StartService(m_serviceHandle, 0, IntPtr.Zero);
		}

		public bool WaitForFinish()
		{
			PInvoke.Structs.SERVICE_STATUS_PROCESS status = new PInvoke.Structs.SERVICE_STATUS_PROCESS();
			// The preset RUNNING state keeps the loop going if the first query fails and leaves
			// the status untouched.
			status.dwCurrentState = SERVICE_RUNNING;
			uint bytesNeeded = 0;
			bool queried = true;
			int lastError = 0;
			int failures = 0;
			int waited = 0;
			int interval = 50;
			uint size = (uint)Marshal.SizeOf(typeof(PInvoke.Structs.SERVICE_STATUS_PROCESS));

			queried = PInvoke.Advapi32.QueryServiceStatusEx(m_serviceHandle, SC_STATUS_PROCESS_INFO, ref status, size, ref bytesNeeded);
			// Ends after five failed queries, 60 s of summed sleep, a not-active error, or the
			// STOPPED state. The sleep starts at 50 ms and grows by 50 ms per poll up to 1000 ms,
			// so the first 20 sleeps total 10.5 s and the cap is reached after about 70 polls.
			while(failures < 5 && waited < 60000 && lastError != ERROR_SERVICE_NOT_ACTIVE && status.dwCurrentState != SERVICE_STOPPED)
			{
				Thread.Sleep(interval);
				queried = PInvoke.Advapi32.QueryServiceStatusEx(m_serviceHandle, SC_STATUS_PROCESS_INFO, ref status, size, ref bytesNeeded);
				if(!queried)
				{
					failures++;
					lastError = Marshal.GetLastWin32Error();
				}
				waited += interval;
				if(interval < 1000)
					interval += 50;
			}

			// A service that has become not active counts as finished. Otherwise the result says
			// only whether the last query worked, not which state was reached.
			if(!queried && lastError == ERROR_SERVICE_NOT_ACTIVE)
				queried = true;

			return queried;
		}

		public bool Stop()
		{
			if(m_serviceHandle == IntPtr.Zero)
				return false;

			uint bytesNeeded = 0;
			PInvoke.Structs.SERVICE_STATUS_PROCESS status = new PInvoke.Structs.SERVICE_STATUS_PROCESS();
			uint size = (uint)Marshal.SizeOf(typeof(PInvoke.Structs.SERVICE_STATUS_PROCESS));
			bool result = PInvoke.Advapi32.QueryServiceStatusEx(m_serviceHandle, SC_STATUS_PROCESS_INFO, ref status, size, ref bytesNeeded);

			// A service that is already stopped, stopping or not active counts as success, and no
			// control is sent.
			if((!result && Marshal.GetLastWin32Error() == ERROR_SERVICE_NOT_ACTIVE)
				|| (result && (status.dwCurrentState == SERVICE_STOPPED || status.dwCurrentState == SERVICE_STOP_PENDING)))
			{
				return true;
			}

			PInvoke.Structs.SERVICE_STATUS serviceStatus = new PInvoke.Structs.SERVICE_STATUS();
			// Returns as soon as the stop control is accepted; WaitForFinish is what waits for the
			// STOPPED state.
			result = PInvoke.Advapi32.ControlService(m_serviceHandle, SERVICE_CONTROL_STOP, ref serviceStatus);
			if(!result)
				return false;

			return true;
		}

		public bool Uninstall()
		{
			if(m_serviceHandle == IntPtr.Zero)
				return false;

			// The results of stopping and waiting are not checked, and deletion is attempted in
			// every case.
			Stop();
			WaitForFinish();
			return PInvoke.Advapi32.DeleteService(m_serviceHandle);
		}

		public void Close()
		{
			if(m_serviceHandle != IntPtr.Zero)
			{
				PInvoke.Advapi32.CloseServiceHandle(m_serviceHandle);
				// Each handle is zeroed after closing, so a second Close makes no further native
				// calls.
				m_serviceHandle = IntPtr.Zero;
			}
			if(m_serviceControllerHandle != IntPtr.Zero)
			{
				PInvoke.Advapi32.CloseServiceHandle(m_serviceControllerHandle);
				m_serviceControllerHandle = IntPtr.Zero;
			}
		}
	}
}
