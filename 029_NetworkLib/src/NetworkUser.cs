/*
 * Looks up a Users.User by qualified name or SID through a NetworkUserWorker made per call. The
 * worker derives from ServerSingleton, so once ConnectActivatableObjects maps it to a server, new
 * yields a proxy and the lookup runs there.
 */
using Microsoft.Win32.Security;
using Tortaza;

namespace NetworkLib
{
	public class NetworkUser
	{
		NetworkUser()
		{
		}
		public static Users.User GetUser(string fullyQualifiedName)
		{
			NetworkUserWorker worker = new NetworkUserWorker();
			return worker.GetUser(fullyQualifiedName);
		}
		public static Users.User GetUser(Sid sid)
		{
			NetworkUserWorker worker = new NetworkUserWorker();
			return worker.GetUser(sid);
		}
	}

	public class NetworkUserWorker : ServerSingleton
	{
		public Users.User GetUser(string fullyQualifiedName)
		{
			return new Users.User((CaseInsensitiveString)fullyQualifiedName);
		}
		public Users.User GetUser(Sid sid)
		{
			return new Users.User(sid);
		}
	}
}
