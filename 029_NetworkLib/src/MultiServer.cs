/*
 * Base classes for objects used through .NET Remoting. ServerSingleton and ClientSingleton derive
 * from MarshalByRefObject and disable lease expiry. ServerCallback and ClientCallback add the same
 * two methods, and both pass straight to CallbackHandler.Instance, so callbacks registered through
 * either class go to that one handler in the hosting process.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Diagnostics.CodeAnalysis;

using Tortaza;

namespace NetworkLib
{
	public class ServerSingleton : MarshalByRefObject
	{
		public ServerSingleton() { }

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the remoted object alive until its AppDomain ends instead of
			// disconnecting it when the default lease runs out.
			return null;
		}
	}

	public class ServerCallback : ServerSingleton
	{
		public ServerCallback() : base() { }

		public void RegisterCallback(string callbackName, NetworkCallback callback)
		{
			CallbackHandler.Instance.RegisterCallback(callbackName, callback);
		}

		public void CallCallback(string callbackName, params object[] objs)
		{
			CallbackHandler.Instance.CallCallback(callbackName, objs);
		}
	}

	public class ClientSingleton : MarshalByRefObject
	{
		public ClientSingleton() { }

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	public class ClientCallback : ClientSingleton
	{
		public ClientCallback() : base() { }

		public void RegisterCallback(string callbackName, NetworkCallback callback)
		{
			CallbackHandler.Instance.RegisterCallback(callbackName, callback);
		}

		public void CallCallback(string callbackName, params object[] objs)
		{
			CallbackHandler.Instance.CallCallback(callbackName, objs);
		}
	}
}
