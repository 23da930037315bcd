/*
 * Base classes marking types the network service hosts as SingleCall objects, server or client
 * side.
 */
using System;

namespace NetworkLib
{
	public class ServerSingleCall : MarshalByRefObject
	{
		public ServerSingleCall()
		{
		}
	}

	public class ClientSingleCall : MarshalByRefObject
	{
		public ClientSingleCall()
		{
		}
	}
}
