using System;
using System.Collections;

namespace SettingsPackageLib
{
	/// <summary>
	/// A named key holding values and sub-keys, as a registry key or a folder listing.
	/// </summary>
	[Serializable]
	public class KeyTree
	{
		[Serializable]
		public class Value
		{
			private string m_name;
			private object m_data;

			public Value(string name, object data)
			{
				m_name = name;
				m_data = data;
			}

			public string Name
			{
				get { return m_name; }
			}

			public object Data
			{
				get { return m_data; }
				set { m_data = value; }
			}
		}

		private string m_key;
		private ArrayList m_values = new ArrayList();
		private ArrayList m_subKeys = new ArrayList();

		public KeyTree(string key)
		{
			m_key = key;
		}

		public string Key
		{
			get { return m_key; }
		}

		public Value[] Values
		{
			get { return (Value[])m_values.ToArray(typeof(Value)); }
		}

		public KeyTree[] SubKeys
		{
			get { return (KeyTree[])m_subKeys.ToArray(typeof(KeyTree)); }
		}

		public void AddValue(string name, object data)
		{
			m_values.Add(new Value(name, data));
		}

		/// <summary>
		/// The value of that name (case ignored, as in the registry), or null.
		/// </summary>
		public Value GetValue(string name)
		{
			foreach (Value value in m_values)
			{
				if (string.Compare(value.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
					return value;
			}
			return null;
		}

		public KeyTree AddSubKey(string key)
		{
			return AddSubKey(new KeyTree(key));
		}

		public KeyTree AddSubKey(KeyTree subKey)
		{
			m_subKeys.Add(subKey);
			return subKey;
		}
	}
}
