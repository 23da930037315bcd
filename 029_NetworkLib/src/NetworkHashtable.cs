/*
 * A dictionary that can be shared over Remoting: it inherits the non-expiring ServerSingleton
 * lease and passes every IDictionary member straight to a private Hashtable created in the
 * constructor.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace NetworkLib
{
	public class NetworkHashtable : ServerSingleton, IDictionary
	{
		private Hashtable m_hashtable;

		public NetworkHashtable()
		{
			m_hashtable = new Hashtable();
		}

		public object this[object index]
		{
			get
			{
				// A missing key gives null rather than an exception.
				return m_hashtable[index];
			}
			set
			{
				// Adds the key or overwrites its value, unlike Add below.
				m_hashtable[index] = value;
			}
		}

		public bool Contains(object index)
		{
			return m_hashtable.Contains(index);
		}

		public bool ContainsKey(object index)
		{
			return m_hashtable.ContainsKey(index);
		}

		public bool ContainsValue(object index)
		{
			return m_hashtable.ContainsValue(index);
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return m_hashtable.GetEnumerator();
		}

		public void Remove(object key)
		{
			m_hashtable.Remove(key);
		}

		public void Clear()
		{
			m_hashtable.Clear();
		}

		public ICollection Values
		{
			get { return m_hashtable.Values; }
		}

		public void Add(object key, object value)
		{
			// Throws ArgumentException if the key is already present.
			m_hashtable.Add(key, value);
		}

		public ICollection Keys
		{
			get { return m_hashtable.Keys; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			// Reports the inner table's flag, which is false for the plain Hashtable built in the
			// constructor.
			get { return m_hashtable.IsSynchronized; }
		}

		public int Count
		{
			get { return m_hashtable.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			m_hashtable.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return m_hashtable.SyncRoot; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)m_hashtable).GetEnumerator();
		}
	}
}
