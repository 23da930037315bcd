using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Tortaza.PInvoke;

namespace Tortaza
{
	/// <summary>
	/// Finds and ends running programs by name ("winword.exe", "winword" or a path to the program).
	/// </summary>
	public class ProcessManipulation
	{
		public enum KillProcessOptions
		{
			/// <summary>Ends the process at once.</summary>
			None,
			/// <summary>Asks the process to close its main window first; ends it if it is still there after a few seconds.</summary>
			Windows
		}

		private const int c_closeWaitMilliseconds = 5000;

		public void KillProcesses(ICollection processNames, KillProcessOptions options)
		{
			foreach(string name in processNames)
				KillProcess(name, options);
		}

		public void KillProcess(string processName, KillProcessOptions options)
		{
			foreach(Process process in FindProcesses(processName))
			{
				try
				{
					if(options == KillProcessOptions.Windows && process.CloseMainWindow() && process.WaitForExit(c_closeWaitMilliseconds))
						continue;
					if(!process.HasExited)
						process.Kill();
				}
				catch(InvalidOperationException)
				{
				}
				catch(System.ComponentModel.Win32Exception)
				{
				}
			}
		}

		public bool IsProcessRunning(string processName)
		{
			return FindProcesses(processName).Count > 0;
		}

		/// <summary>
		/// The name of the process that started this one, or null when it cannot be told.
		/// </summary>
		public string GetParentProcessName()
		{
			try
			{
				return Process.GetProcessById(ParentProcessId("self")).ProcessName;
			}
			catch(Exception e)
			{
				if(e is ThreadAbortException)
					throw;
				return null;
			}
		}

		/// <summary>
		/// Ends the Windows shell and starts it again, so it rereads the settings.
		/// </summary>
		public static void RestartExplorer()
		{
			new ProcessManipulation().KillProcess("explorer.exe", KillProcessOptions.None);
			Process.Start("explorer.exe");
		}

		// The parent's id, from /proc/<pid>/stat ("self" for this process).
		internal static int ParentProcessId(string pid)
		{
			string stat = File.ReadAllText("/proc/" + pid + "/stat");
			return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
		}

		internal static ArrayList FindProcesses(string processName)
		{
			ArrayList found = new ArrayList();
			if(processName == null || processName.Length == 0)
				return found;
			string name = Path.GetFileName(processName.Replace('\\', '/'));
			if(name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
				name = name.Substring(0, name.Length - 4);
			foreach(Process process in Process.GetProcesses())
			{
				try
				{
					if(string.Compare(process.ProcessName, name, StringComparison.OrdinalIgnoreCase) == 0)
						found.Add(process);
				}
				catch(InvalidOperationException)
				{
				}
			}
			return found;
		}
	}

	public sealed class ProcessEx
	{
		private ProcessEx()
		{
		}

		public static Process GetCurrentProcess()
		{
			return Process.GetCurrentProcess();
		}
	}

	/// <summary>
	/// The program's names for messages; set at start-up.
	/// </summary>
	public sealed class ApplicationName
	{
		private static string s_shortName = string.Empty;
		private static string s_longName = string.Empty;

		private ApplicationName()
		{
		}

		public static string ShortName
		{
			get { return s_shortName; }
			set { s_shortName = value; }
		}

		public static string LongName
		{
			get { return s_longName; }
			set { s_longName = value; }
		}
	}

	/// <summary>
	/// Methods (with their arguments) to call if the work has to be undone; called newest first.
	/// </summary>
	public class RollbackHandler
	{
		private static RollbackHandler s_instance = new RollbackHandler();
		private ArrayList m_calls = new ArrayList();

		private RollbackHandler()
		{
		}

		public static RollbackHandler Instance
		{
			get { return s_instance; }
		}

		public void RegisterRollbackMethod(Delegate method, params object[] args)
		{
			lock(m_calls)
				m_calls.Add(new object[] { method, args });
		}

		/// <summary>
		/// Calls every registered method once, newest first; a failing one is logged and the rest still run.
		/// </summary>
		public void CallRollbackMethods()
		{
			object[] calls;
			lock(m_calls)
			{
				calls = m_calls.ToArray();
				m_calls.Clear();
			}
			for(int i = calls.Length - 1; i >= 0; i--)
			{
				object[] call = (object[])calls[i];
				try
				{
					((Delegate)call[0]).DynamicInvoke((object[])call[1]);
				}
				catch(Exception e)
				{
					if(e is ThreadAbortException)
						throw;
					Log.Instance.LogItem(e.ToString(), Log.LogLevel.Error);
				}
			}
		}
	}

	/// <summary>
	/// Closes message boxes that a watched program (and optionally its children) puts up, so an
	/// unattended run does not hang: from Start to Stop, a thread of its own posts WM_CLOSE to their
	/// top-level dialog windows every half second.
	/// </summary>
	public class DialogKiller
	{
		private string m_processName;
		private bool m_includeChildProcesses = false;
		private bool m_includeSpecifiedProcess = true;
		private Thread m_thread;
		private ManualResetEvent m_stop = new ManualResetEvent(false);
		private const uint c_wmClose = 0x0010;

		public DialogKiller(string processName)
		{
			m_processName = processName;
		}

		public bool IncludeChildProcesses
		{
			get { return m_includeChildProcesses; }
			set { m_includeChildProcesses = value; }
		}

		public bool IncludeSpecifiedProcess
		{
			get { return m_includeSpecifiedProcess; }
			set { m_includeSpecifiedProcess = value; }
		}

		public void Start()
		{
			if(m_thread != null)
				return;
			m_stop.Reset();
			m_thread = new Thread(new ThreadStart(Run));
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public void Stop()
		{
			if(m_thread == null)
				return;
			m_stop.Set();
			m_thread.Join();
			m_thread = null;
		}

		private void Run()
		{
			do
			{
				try
				{
					ArrayList ids = WatchedProcessIds();
					User32.EnumWindows(delegate(IntPtr window, IntPtr lParam)
					{
						uint id;
						StringBuilder className = new StringBuilder(16);
						User32.GetWindowThreadProcessId(window, out id);
						if(ids.Contains((int)id) && User32.GetClassName(window, className, className.Capacity) > 0 && className.ToString() == "#32770")
							User32.PostMessage(window, c_wmClose, IntPtr.Zero, IntPtr.Zero);
						return true;
					}, IntPtr.Zero);
				}
				catch(Exception e)
				{
					// a process that ends while it is read: the next round sees it gone
					if(e is ThreadAbortException)
						throw;
				}
			}
			while(!m_stop.WaitOne(500));
		}

		private ArrayList WatchedProcessIds()
		{
			ArrayList named = new ArrayList(), ids = new ArrayList();
			foreach(Process process in ProcessManipulation.FindProcesses(m_processName))
				named.Add(process.Id);
			if(m_includeSpecifiedProcess)
				ids.AddRange(named);
			if(m_includeChildProcesses)
				foreach(Process process in Process.GetProcesses())
					if(named.Contains(ProcessManipulation.ParentProcessId(process.Id.ToString())))
						ids.Add(process.Id);
			return ids;
		}
	}
}
