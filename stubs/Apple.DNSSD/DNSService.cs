// Stands in for Apple's Bonjour dnssd.NET (Apple.DNSSD): services are registered as files in a folder
// shared by the processes of this machine (DNSSD_FOLDER, else <temp>/dnssd), so a source and a
// destination on one machine find each other. Replies come on a worker thread, as Bonjour's do.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Apple.DNSSD
{
	[Flags]
	public enum ServiceFlags { None = 0, MoreComing = 1, Add = 2 }

	public enum ErrorCode { NoError = 0, NoSuchName = -65538 }

	public class NetServices
	{
		public enum ns_type { ns_t_a = 1 }
		public enum ns_class { ns_c_in = 1 }
	}

	public delegate void RegisterReply(ServiceRef sdRef, ServiceFlags flags, ErrorCode errorCode, string name, string regtype, string domain);
	public delegate void BrowseReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string name, string type, string domain);
	public delegate void ResolveReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, string hostName, int port, byte[] txtRecord);
	public delegate void QueryRecordReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, int rrtype, int rrclass, byte[] rdata, int ttl);

	/// <summary>A running operation; disposing it ends the operation (and withdraws a registration).</summary>
	public class ServiceRef : IDisposable
	{
		internal string RegistrationFile;
		internal volatile bool Disposed;

		public void Dispose()
		{
			Disposed = true;
			if (RegistrationFile != null && File.Exists(RegistrationFile))
				File.Delete(RegistrationFile);
		}
	}

	public class DNSService
	{
		static string Folder(string regtype)
		{
			string root = Environment.GetEnvironmentVariable("DNSSD_FOLDER");
			if (root == null || root.Length == 0)
				root = Path.Combine(Path.GetTempPath(), "dnssd");
			string folder = Path.Combine(root, regtype.Trim('.'));
			Directory.CreateDirectory(folder);
			return folder;
		}

		static ServiceRef Reply(ServiceRef sdRef, ThreadStart reply)
		{
			// the caller keeps the returned ServiceRef before its reply arrives
			new Thread(delegate () { Thread.Sleep(100); if (!sdRef.Disposed) reply(); }) { IsBackground = true }.Start();
			return sdRef;
		}

		public static ServiceRef Register(int flags, int ifIndex, string name, string regtype, string domain, string host, int port, byte[] txtRecord, RegisterReply callback)
		{
			ServiceRef sdRef = new ServiceRef();
			sdRef.RegistrationFile = Path.Combine(Folder(regtype), name);
			// txtRecord is ignored, unlike Bonjour, which publishes it. Resolve always returns an
			// empty TXT record.
			File.WriteAllText(sdRef.RegistrationFile, (host ?? Dns.GetHostName()) + "\n" + port);
			return Reply(sdRef, delegate () { callback(sdRef, 0, ErrorCode.NoError, name, regtype, "local."); });
		}

		public static ServiceRef Browse(int flags, int ifIndex, string regtype, string domain, BrowseReply callback)
		{
			ServiceRef sdRef = new ServiceRef();
			return Reply(sdRef, delegate ()
			{
				string[] names = new string[0];
				while (!sdRef.Disposed)
				{
					string[] now = Directory.GetFiles(Folder(regtype));
					foreach (string file in now)
						if (Array.IndexOf(names, file) < 0)
							callback(sdRef, ServiceFlags.Add, 0, ErrorCode.NoError, Path.GetFileName(file), regtype, "local.");
					foreach (string file in names)
						if (Array.IndexOf(now, file) < 0)
							callback(sdRef, ServiceFlags.None, 0, ErrorCode.NoError, Path.GetFileName(file), regtype, "local.");
					names = now;
					Thread.Sleep(500);
				}
			});
		}

		public static ServiceRef Resolve(int flags, int ifIndex, string name, string regtype, string domain, ResolveReply callback)
		{
			ServiceRef sdRef = new ServiceRef();
			string file = Path.Combine(Folder(regtype), name);
			return Reply(sdRef, delegate ()
			{
				if (!File.Exists(file))
				{
					callback(sdRef, 0, 0, ErrorCode.NoSuchName, null, null, 0, null);
					return;
				}
				string[] lines = File.ReadAllLines(file);
				callback(sdRef, 0, 0, ErrorCode.NoError, name + "." + regtype + "." + domain, lines[0], int.Parse(lines[1]), new byte[0]);
			});
		}

		public static ServiceRef QueryRecord(int flags, int ifIndex, string fullname, int rrtype, int rrclass, QueryRecordReply callback)
		{
			ServiceRef sdRef = new ServiceRef();
			return Reply(sdRef, delegate ()
			{
				// rrtype is ignored: the answer is the first IPv4 address from the system resolver
				// with a fixed TTL of 120, unlike Bonjour, which queries the record type asked
				// for.
				foreach (IPAddress address in Dns.GetHostAddresses(fullname))
				{
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						callback(sdRef, 0, 0, ErrorCode.NoError, fullname, rrtype, rrclass, address.GetAddressBytes(), 120);
						return;
					}
				}
				callback(sdRef, 0, 0, ErrorCode.NoSuchName, fullname, rrtype, rrclass, null, 0);
			});
		}
	}
}
