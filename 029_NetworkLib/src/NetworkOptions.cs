/*
 * Remotable wrapper over NetworkOptionsHolder.Instance, whose indexer, Contains and Clear all act
 * on that one shared store.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace NetworkLib
{
	public class NetworkOptions : ServerSingleton
	{
		public NetworkOptions() { }

		public object this[object index]
		{
			get { return NetworkOptionsHolder.Instance[index]; }
			set { NetworkOptionsHolder.Instance[index] = value; }
		}

		public bool Contains(object index)
		{
			return NetworkOptionsHolder.Instance.Contains(index);
		}

		public void Clear()
		{
			NetworkOptionsHolder.Instance.Clear();
		}
	}
}
