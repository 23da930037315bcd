/*
 * Finds advertised instances of a DNS-SD service type and resolves one to an address that accepts
 * connections. FindServices starts a browse whose replies call the supplied add or remove callback
 * with each instance name. RetrieveService makes a NetworkService with no address, starts a
 * resolve and polls for up to a minute, while OnResolveReply sets the port and starts an A-record
 * query and OnQueryRecordReply sets the IP. m_resolver holds whichever of these two operations is
 * current, and each reply disposes it before the next starts.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Apple.DNSSD;
using Tortaza;


namespace NetworkLib
{
	/// <summary>
	/// A class for finding other NetworkServices
	/// </summary>
	public class NetworkServiceFinder : IDisposable
	{
		const string c_domain = "local.";

		ServiceRef m_browser;
		ServiceRef m_resolver;
		string m_serviceName;

		public delegate void AddServiceCallback(string hostName);
		public delegate void RemoveServiceCallback(string hostName);

		AddServiceCallback m_addService;
		RemoveServiceCallback m_removeService;

		// extra instance data
		const long NetworkTimeout = 60000;	// equal to 1 minute
		/// <summary>
		/// The descriptor RetrieveService is filling in; the resolve callbacks write its Port and
		/// IP.
		/// </summary>
		NetworkService m_retrievingService;

		public NetworkServiceFinder(string serviceName)
		{
			m_serviceName = NetworkService.FixupServiceName(serviceName);
		}


		public void Dispose()
		{
			if (m_browser != null)
				m_browser.Dispose();
			if (m_resolver != null)
				m_resolver.Dispose();
		}

		public void FindServices(AddServiceCallback addService, RemoveServiceCallback removeService)
		{
			BonjourInstaller.InstallBonjourIfNecessary();

			m_addService = addService;
			m_removeService = removeService;
			try
			{
				m_browser = DNSService.Browse(0, NetworkService.Tcp ? 0 : 0, m_serviceName, null, OnBrowseReply);
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{

			}
		}



		/// <summary>
		/// This functions gets called back for every service we find on the local network
		/// </summary>
			void OnBrowseReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string name, string type, string domain)
		{
			if (errorCode == ErrorCode.NoError)
			{
				// A reply with Add reports a new instance; otherwise flags of zero or including
				// MoreComing report a removal.
				if ((flags & ServiceFlags.Add) != 0)
					m_addService(name);

				else if (flags == 0 || (flags & ServiceFlags.MoreComing) != 0)
					m_removeService(name);

			}
		}

		public NetworkService RetrieveService(string hostName)
		{
			m_retrievingService = new NetworkService(m_serviceName, hostName, null, 0);
			m_resolver = DNSService.Resolve(0, NetworkService.Tcp ? 0 : 0, hostName, m_serviceName, c_domain, OnResolveReply);


			// wait until we actually have the ip address filled in
			long millisElapsed = 0;
			int millisDelay = 500;
			// At most 60000 ms in 500 ms steps, about 120 sleeps; the loop ends early once
			// OnQueryRecordReply has set IP.
			while (m_retrievingService.IP == null && millisElapsed < NetworkTimeout)
			{
				Thread.Sleep(millisDelay);
				millisElapsed += millisDelay;
			}
			// if we couldn't find the machine, just return
			if (m_retrievingService.IP == null)
				return null;

			// try to connect to the address we found
			IPEndPoint endPoint = new IPEndPoint(m_retrievingService.IP, m_retrievingService.Port);
			// A test connection confirms the port accepts TCP; the socket is closed on leaving the
			// block, and the caller gets only the address and port.
			using (Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
			{
				socket.Connect(endPoint);
				if (socket.Connected)
					return m_retrievingService;
				else
					return null;
			}
		}

		void OnResolveReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, string hostName, int port, byte[] txtRecord)
		{
			// The resolve has answered, so its ServiceRef is released before the field is reused
			// for the address query.
			m_resolver.Dispose();

			if (errorCode == ErrorCode.NoError)
			{
				m_retrievingService.Port = port;

				// now do a query to find the ip address
				try
				{
					// Asks for the IPv4 address record (type A, class IN) of the host name the
					// resolve returned.
					m_resolver = DNSService.QueryRecord(0, 0, hostName, (int)NetServices.ns_type.ns_t_a, (int)NetServices.ns_class.ns_c_in, OnQueryRecordReply);
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (Exception e)
				{
					
				}
			}
		}

		void OnQueryRecordReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, int rrtype, int rrclass, byte[] rdata, int ttl)
		{
			m_resolver.Dispose();

			if (errorCode == ErrorCode.NoError)
			{
				// The A record data holds four address bytes; on a little-endian machine bytes
				// 192,168,1,5 read as 0x0501A8C0, which IPAddress turns back into 192.168.1.5.
				uint address = BitConverter.ToUInt32(rdata, 0);
				m_retrievingService.IP = new IPAddress(address);

			}
		}
	}
}
