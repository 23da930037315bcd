/*
 * Publishes this assembly's remoting types over a shared TCP channel named ProgressionChannel and
 * advertises it with DNS-SD, or describes a remote instance of such a service. The one-argument
 * constructor is the serving side: it gets or creates the channel on a system-chosen port, reads
 * the real address back and registers it. The four-argument constructor stands for a peer found on
 * the network. Constructors add to a static count that Dispose lowers, and the channel is
 * unregistered when it reaches zero. BroadcastActivatableObjects on the server and
 * ConnectActivatableObjects on the client register types by base class and pass the client's
 * callback URI through the ClientUri entry of NetworkOptions.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Reflection;
using Apple.DNSSD;
using Tortaza;
using System.Runtime.Serialization.Formatters;

namespace NetworkLib
{
	public delegate void NetworkCallback(params object[] objs);


	public class NetworkService : IDisposable
	{
		// instance data
		string m_serviceName;
		string m_machineName;
		IPAddress m_ip;
		int m_port;
		ServiceRef m_registrar=null;

		// extra instance data
		IChannel m_clientChannel = null;
		IChannel m_serverChannel = null;
		/// <summary>
		/// Shared by all instances, because they all use the one named channel; Dispose unregisters
		/// the channel when this returns to zero.
		/// </summary>
		static int s_channelRefCount = 0;

		public NetworkService(string serviceName)
		{
			BonjourInstaller.InstallBonjourIfNecessary();

			m_serviceName = FixupServiceName(serviceName);
			try
			{
				// create the channel that allows dynamic registration of well-known service types
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				// Full lets the binary formatter accept object references and delegates passed as
				// call arguments, which the default Low level refuses.
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

				if (m_serverChannel == null)
				{
					// Reuses a channel of this name already registered in the AppDomain, since a
					// second channel with the same name cannot be registered.
					m_serverChannel = ChannelServices.GetChannel("ProgressionChannel");
					if (m_serverChannel == null)
					{
						Hashtable properties = new Hashtable();
						properties["name"] = "ProgressionChannel";
						// Port 0 lets the system pick a free port; the port actually used is read
						// back from the channel URI below.
						properties["port"] = 0;
						m_serverChannel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
						ChannelServices.RegisterChannel(m_serverChannel);
					}
					Interlocked.Increment(ref s_channelRefCount);
				}

				ChannelDataStore data = (ChannelDataStore)((TcpChannel)m_serverChannel).ChannelData;
				Uri uri = new Uri(data.ChannelUris[0]);

				m_ip = IPAddress.Parse(uri.Host);
				m_port = uri.Port;
				m_machineName = Computer.FullName;

				// Advertises the service type with the machine name as instance name and the
				// channel's port; OnRegisterReply later replaces m_machineName with the name the
				// daemon reports.
				m_registrar = DNSService.Register(0, Tcp ? 0 : 0, m_machineName, m_serviceName, null, null, uri.Port, null, OnRegisterReply);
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
		/// Describes a remote peer without contacting it; NetworkServiceFinder passes a null
		/// address and port 0 and fills them in through the IP and Port setters as resolution
		/// answers.
		/// </summary>
		public NetworkService(string serviceName, string machineName, IPAddress address, int port)
		{
			// create the channel that allows dynamic registration of well-known service types
			if (m_clientChannel == null)
			{
				m_clientChannel = ChannelServices.GetChannel("ProgressionChannel");
				if (m_clientChannel == null)
				{
					BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
					serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

					Hashtable properties = new Hashtable();
					properties["name"] = "ProgressionChannel";
					properties["port"] = 0;
					m_clientChannel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
					ChannelServices.RegisterChannel(m_clientChannel);
				}
				Interlocked.Increment(ref s_channelRefCount);
			}


			m_serviceName = FixupServiceName(serviceName);
			m_machineName = machineName;
			m_ip = address;
			m_port = port;
		}

		/// <summary>
		/// Adds a leading underscore and a protocol suffix when missing, so myapp becomes
		/// _myapp._tcp while _myapp._udp is kept; null stays null.
		/// </summary>
		public static string FixupServiceName(string serviceName)
		{
			if (serviceName == null)
				return null;

			if (!serviceName.StartsWith("_"))
				serviceName = "_" + serviceName;
			if (!serviceName.EndsWith("._tcp") && !serviceName.EndsWith("._udp"))
				serviceName += Tcp ? "._tcp" : "._udp";
			return serviceName;
		}


		/// <summary>
		/// Disposing the registration withdraws the advertisement; clearing the field lets this be
		/// called more than once.
		/// </summary>
		public void StopBroadcast()
		{
			if (m_registrar != null)
			{
				m_registrar.Dispose();
				m_registrar = null;
			}
		}

		/// <summary>
		/// Withdraws the advertisement, clears NetworkOptions, then gives up this instance's hold
		/// on the shared channel, unregistering it only when no holder is left.
		/// </summary>
		public void Dispose()
		{
			StopBroadcast();

			// clean out any remotingoptions we've used
			NetworkOptions options = new NetworkOptions();
			options.Clear();


			if (m_serverChannel != null)
			{
				if (Interlocked.Decrement(ref s_channelRefCount) == 0)
					ChannelServices.UnregisterChannel(m_serverChannel);
				m_serverChannel = null;
			}
			if (m_clientChannel != null)
			{
				if (Interlocked.Decrement(ref s_channelRefCount) == 0)
					ChannelServices.UnregisterChannel(m_clientChannel);
				m_clientChannel = null;
			}
		}

		public string ServiceName
		{
			get { return m_serviceName; }
		}

		public string MachineName {
			get { return m_machineName;}
			set { m_machineName = value;}
		}

		public IPAddress IP
		{
			get { return m_ip;}
			set { m_ip = value;}
		}
		public static bool Tcp
		{
			get { return true;}
		}

		public int Port {
			get { return m_port;} 
			set { m_port = value; } 
		}
		
		/// <summary>
		/// Called by DNS-SD with the result of Register; on an error the name from
		/// Computer.FullName is kept.
		/// </summary>
		void OnRegisterReply(ServiceRef sdRef, ServiceFlags flags, ErrorCode errorCode, string name, string regtype, string domain)
		{
			if (errorCode == ErrorCode.NoError)
			{
				m_machineName = name;
			}
		}

		/// <summary>
		/// Scans the registered well-known service types so the broadcast and connect methods can
		/// run again without registering a type twice.
		/// </summary>
		bool IsRegisteredServiceType(Type type)
		{
			WellKnownServiceTypeEntry[] serviceTypes = RemotingConfiguration.GetRegisteredWellKnownServiceTypes();
			foreach (WellKnownServiceTypeEntry entry in serviceTypes)
			{
				if (entry.ObjectType == type)
					return true;
			}
			return false;
		}
		public void BroadcastActivatableObjects()
		{
			BroadcastActivatableObjects(true);
		}
		public void BroadcastActivatableObjects(bool registerClientTypes)
		{
			Assembly assembly = GetType().Assembly;

			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(MarshalByRefObject)))
				{
					WellKnownObjectMode mode;
					if (type.IsSubclassOf(typeof(ServerSingleton)))
						mode = WellKnownObjectMode.Singleton;
					else if (type.IsSubclassOf(typeof(ServerSingleCall)))
						mode = WellKnownObjectMode.SingleCall;
					else
						continue;

					if (!IsRegisteredServiceType(type))
						RemotingConfiguration.RegisterWellKnownServiceType(type, type.Name, mode);
				}
			}

			// for any clients already out in the system, tell them our callback uri
			if (registerClientTypes)
			{
				NetworkOptions options = new NetworkOptions();
				// Polls every 500 ms until a ClientUri entry exists, which a client's
				// ConnectActivatableObjects writes; until then this call does not return.
				while (!options.Contains("ClientUri"))
					Thread.Sleep(500);
				string clientUriPrefix = (string)options["ClientUri"];

				// Maps client callback types to the client's endpoint, so creating one here yields
				// a proxy to the object hosted at ClientUri/TypeName.
				foreach (Type type in assembly.GetTypes())
				{
					if (type.IsSubclassOf(typeof(ClientSingleton)) || type.IsSubclassOf(typeof(ClientSingleCall)))
						RemotingConfiguration.RegisterWellKnownClientType(type, string.Format("{0}/{1}", clientUriPrefix, type.Name));
				}
			}
		}

		public void ConnectActivatableObjects()
		{
			ConnectActivatableObjects(true);
		}

		/// <summary>
		/// Client side, needing an instance from the four-argument constructor because it reads
		/// m_clientChannel: server types become proxies to the peer's address, client callback
		/// types are hosted locally, and this channel's URI is written to the server.
		/// </summary>
		public void ConnectActivatableObjects(bool registerClientTypes)
		{
			Assembly assembly = GetType().Assembly;

			// register the types to be connected
			foreach (Type type in assembly.GetTypes())
			{
				// if the type wants to be proxied into us, do it now
				if (type.IsSubclassOf(typeof(ServerSingleton)) || type.IsSubclassOf(typeof(ServerSingleCall)))
				{
					// With false the server types stay unmapped, so new creates them locally.
					if (registerClientTypes)
						RemotingConfiguration.RegisterWellKnownClientType(type, GetUriForType(type, true));
				}
				else
				{
					WellKnownObjectMode mode;
					if (type.IsSubclassOf(typeof(ClientSingleton)))
						mode = WellKnownObjectMode.Singleton;
					else if (type.IsSubclassOf(typeof(ClientSingleCall)))
						mode = WellKnownObjectMode.SingleCall;
					else
						continue;

					if (!IsRegisteredServiceType(type))
						RemotingConfiguration.RegisterWellKnownServiceType(type, type.Name, mode);
				}
			}


			// for any servers already out in the system, register ourselves
			ChannelDataStore data = (ChannelDataStore)((TcpChannel)m_clientChannel).ChannelData;
			Uri uri = new Uri(data.ChannelUris[0]);

			NetworkOptions options = (NetworkOptions)Activator.GetObject(typeof(NetworkOptions), GetUriForType(typeof(NetworkOptions), true));
			options["ClientUri"] = data.ChannelUris[0];

		}

		public string GetUriForType(Type type, bool serverSide)
		{
			if (serverSide)
				return string.Format("{0}://{1}:{2}/{3}", Tcp ? "tcp" : "udp", IP, Port, type.Name);

			else
			{
				NetworkOptions options = new NetworkOptions();
				return string.Format("{0}/{1}", (string)options["ClientUri"], type.Name);
			}
		}
	}
}
