using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tortaza
{
	/// <summary>
	/// Thrown when an external process cannot be started.
	/// </summary>
	[Serializable]
	public class ExternalProcessException : Exception
	{
		public ExternalProcessException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Runs another program, optionally waiting for it and handing its standard output to a parser.
	/// </summary>
	public class ExternalProcessLauncher
	{
		public delegate void OutputParser(Stream stdOut);

		private string m_executable = string.Empty;
		private string m_arguments = string.Empty;
		private string m_workingDirectory = null;
		private bool m_shouldWaitForFinish = true;
		private bool m_launchHidden = false;
		private OutputParser m_stdOutParser = null;
		private Hashtable m_environmentVariables = null;
		private Process m_process = null;

		public string Executable
		{
			get { return m_executable; }
			set { m_executable = value; }
		}

		public string Arguments
		{
			get { return m_arguments; }
			set { m_arguments = value; }
		}

		public string WorkingDirectory
		{
			get { return m_workingDirectory; }
			set { m_workingDirectory = value; }
		}

		public bool ShouldWaitForFinish
		{
			get { return m_shouldWaitForFinish; }
			set { m_shouldWaitForFinish = value; }
		}

		public bool LaunchHidden
		{
			get { return m_launchHidden; }
			set { m_launchHidden = value; }
		}

		/// <summary>
		/// Gets the process's standard output, on a thread of its own.
		/// </summary>
		public OutputParser StdOutParser
		{
			get { return m_stdOutParser; }
			set { m_stdOutParser = value; }
		}

		/// <summary>
		/// Name to value; set for the process on top of this one's environment.
		/// </summary>
		public Hashtable EnvironmentVariables
		{
			get { return m_environmentVariables; }
			set { m_environmentVariables = value; }
		}

		public int ExitCode
		{
			get { return m_process.ExitCode; }
		}

		public bool IsAlive
		{
			get { return m_process != null && !m_process.HasExited; }
		}

		public void LaunchProcess()
		{
			ProcessStartInfo info = new ProcessStartInfo(m_executable, m_arguments == null ? string.Empty : m_arguments);
			info.UseShellExecute = false;
			if(m_workingDirectory != null && m_workingDirectory.Length > 0)
				info.WorkingDirectory = m_workingDirectory;
			info.CreateNoWindow = m_launchHidden;
			info.RedirectStandardOutput = m_stdOutParser != null;
			if(m_environmentVariables != null)
				foreach(DictionaryEntry entry in m_environmentVariables)
					info.EnvironmentVariables[(string)entry.Key] = (string)entry.Value;
			try
			{
				m_process = Process.Start(info);
			}
			catch(Exception e)
			{
				if(e is ThreadAbortException)
					throw;
				throw new ExternalProcessException(string.Format("Unable to launch {0}", m_executable), e);
			}
			if(m_process == null)
				throw new ExternalProcessException(string.Format("Unable to launch {0}", m_executable), null);
			Thread parser = null;
			if(m_stdOutParser != null)
			{
				Process process = m_process;
				OutputParser stdOutParser = m_stdOutParser;
				parser = new Thread(delegate() { stdOutParser(process.StandardOutput.BaseStream); });
				parser.IsBackground = true;
				parser.Start();
			}
			if(m_shouldWaitForFinish)
			{
				m_process.WaitForExit();
				if(parser != null)
					parser.Join();
			}
		}

		/// <summary>
		/// Kills the process if it is still running.
		/// </summary>
		public void Cancel()
		{
			try
			{
				if(IsAlive)
					m_process.Kill();
			}
			catch(InvalidOperationException)
			{
			}
		}
	}
}
