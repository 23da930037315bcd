using System;
using System.Diagnostics;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.IO;
using System.Globalization;
using Tortaza;
using System.Reflection;

namespace ProgressionDesktopLib
{

	/// <summary>
	/// Starts a second process that hosts one type over .NET Remoting on 127.0.0.1. The constructor
	/// blocks until the host prints "started" or exits.
	/// </summary>
	public class ObjectHostClient
	{
		private const string HostChannel = @"ObjectHostChannel";
		private ManualResetEvent m_waitForGoSignal = null;
		private Hashtable m_typeToURI = null;
		private bool m_stopped = false;
		private string m_hostCommandFile;

		public ObjectHostClient(Type typeToHost)
		{
			int serverPort = FindFreePort();

			// We start off creating the channel for remote communications
			IChannel itsChannel = (IChannel)ChannelServices.GetChannel(HostChannel);
			// The channel is registered once per AppDomain under its name, and later instances
			// reuse it.
			if (itsChannel == null)
			{
				BinaryServerFormatterSinkProvider itsServerProvider = new BinaryServerFormatterSinkProvider();
				itsServerProvider.TypeFilterLevel = TypeFilterLevel.Low;
				Hashtable itsProps = new Hashtable();
				itsProps[@"name"] = HostChannel;
				itsProps[@"port"] = serverPort;
				// Restricts the listener to connections from the local machine.
				itsProps[@"rejectRemoteRequests"] = true;
				// Create a new TCP channel on the server - which is waiting for communications on our specified port
				itsChannel = new TcpChannel(itsProps, new BinaryClientFormatterSinkProvider(), itsServerProvider);

				// Register the channel for communications
				ChannelServices.RegisterChannel(itsChannel);
				// On Mono a listener left blocked in accept can hold the process's exit
				AppDomain.CurrentDomain.ProcessExit += delegate { ChannelServices.UnregisterChannel(itsChannel); };
			}

			// Tell the host where to put the object
			int hostPort = FindFreePort();
			// Options travel in a temp file named by --with-options; Stop deletes it.
			m_hostCommandFile = PathEx.GetTempFileName();
			using (StreamWriter commandFile = new StreamWriterEx(m_hostCommandFile))
			{
				commandFile.WriteLine(@"--host-object");
				commandFile.WriteLine(String.Format(@"--object-dll=""{0}""", typeToHost.Assembly.Location));
				commandFile.WriteLine(String.Format(@"--object-name=""{0}""", typeToHost.Name));
				commandFile.WriteLine(String.Format(CultureInfo.InvariantCulture, @"--server-port=""{0}""", hostPort));
				commandFile.WriteLine(String.Format(CultureInfo.InvariantCulture, @"--client-port=""{0}""", serverPort));
				commandFile.Close();
			}

			ProcessModule mainModule = Process.GetCurrentProcess().MainModule;
			// On Mono the main module is the runtime, so the program beside this library is started.
			string hostFile = Type.GetType("Mono.Runtime") == null ? mainModule.FileName
				: PathEx.Combine(PathEx.GetDirectoryName(new Uri(typeof(ObjectHostClient).Assembly.CodeBase).LocalPath), "ProgressionDesktopCore.exe");
			m_waitForGoSignal = new ManualResetEvent(false);
			ExternalProcessLauncher extProc = new ExternalProcessLauncher();
			extProc.Executable = hostFile;
			extProc.WorkingDirectory = PathEx.GetDirectoryName(hostFile);
			extProc.ShouldWaitForFinish = false;
			extProc.Arguments = String.Format(@"--with-options=""{0}""", m_hostCommandFile);
			extProc.StdOutParser = new ExternalProcessLauncher.OutputParser(StdOutParser);
			extProc.LaunchProcess();

			// Waits for procedure to start before returning
			bool processStarted = false;
			// Waits in one-second steps until the signal arrives or the host process has exited.
			do
			{
				processStarted = m_waitForGoSignal.WaitOne(1000, false);
			}
			while (!processStarted && extProc.IsAlive);

			m_typeToURI = new Hashtable();
			if (processStarted)
			{
				m_stopped = false;
				m_typeToURI[typeToHost] = GetUriForType(typeToHost, hostPort);
				m_typeToURI[typeof(ObjectHostServerControl)] = GetUriForType(typeof(ObjectHostServerControl), hostPort);
			}
			else
			{
				// With no URIs registered, ActivateObject creates every type locally.
				m_stopped = true;
			}
		}

		~ObjectHostClient()
		{
			if (!m_stopped)
			{
				try
				{
					Stop();
				}
				catch (Exception)
				{
					// The host may already be gone; nothing more can be done here
				}
			}
		}

		public object ActivateObject(Type typeToActivate)
		{
			// If I'm an object in the other process
			if (m_typeToURI.ContainsKey(typeToActivate))
			{
				string uri = (string)m_typeToURI[typeToActivate];
				return Activator.GetObject(typeToActivate, uri, true);
			}

			// If not, just activate as normal
			return Activator.CreateInstance(typeToActivate);
		}

		protected void StdOutParser(Stream stdOutStream)
		{
			string line;
			StreamReader outputReader = new StreamReaderEx(stdOutStream);
			bool goSignal = false;
			while ((line = outputReader.ReadLine()) != null)
			{
				// Case-insensitive match anywhere in the line. Only the first match signals, but
				// reading continues to the end of output.
				if (!goSignal && new CaseInsensitiveString(line).IndexOf("started") >= 0)
				{
					m_waitForGoSignal.Set();
					goSignal = true;
				}
			}
		}

		public void Stop()
		{
			m_stopped = true;
			if (FileEx.Exists(m_hostCommandFile))
			{
				FileEx.Delete(m_hostCommandFile);
			}

			// If the host never started, this creates a local ObjectHostServerControl instead of
			// reaching the host.
			ObjectHostServerControl ctrl = (ObjectHostServerControl)ActivateObject(typeof(ObjectHostServerControl));
			ctrl.Stop();
		}

		private int FindFreePort()
		{
			// Find a free port to use
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				socket.Bind(new IPEndPoint(IPAddress.Any, 0));
				return ((IPEndPoint)socket.LocalEndPoint).Port;
			}
			finally
			{
				socket.Close();
			}
		}

		private string GetUriForType(Type type, int port)
		{
			return String.Format(@"tcp://127.0.0.1:{0}/{1}", port, type.Name);
		}
	}
}
