using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

namespace Tortaza
{
	/// <summary>
	/// A Hashtable whose string (and CaseInsensitiveString) keys match without regard to case.
	/// </summary>
	[Serializable]
	public class CaseInsensitiveHashtable : Hashtable
	{
		public CaseInsensitiveHashtable() : base(new KeyComparer())
		{
		}

		public CaseInsensitiveHashtable(int capacity) : base(capacity, new KeyComparer())
		{
		}

		protected CaseInsensitiveHashtable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		[Serializable]
		private class KeyComparer : IEqualityComparer
		{
			public new bool Equals(object x, object y)
			{
				if((x is string || x is CaseInsensitiveString) && (y is string || y is CaseInsensitiveString))
					return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
				return object.Equals(x, y);
			}

			public int GetHashCode(object obj)
			{
				if(obj is string || obj is CaseInsensitiveString)
					return obj.ToString().ToLower(CultureInfo.InvariantCulture).GetHashCode();
				return obj.GetHashCode();
			}
		}
	}

	/// <summary>
	/// A Hashtable that keeps every value added under a key, in the order added.
	/// </summary>
	[Serializable]
	public class NonUniqueHashtable : Hashtable
	{
		public NonUniqueHashtable()
		{
		}

		protected NonUniqueHashtable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override void Add(object key, object value)
		{
			ArrayList values = base[key] as ArrayList;
			if(values == null)
			{
				values = new ArrayList();
				base[key] = values;
			}
			values.Add(value);
		}

		/// <summary>
		/// The values kept under the key; empty when there are none.
		/// </summary>
		public ArrayList GetArrayAt(object key)
		{
			ArrayList values = base[key] as ArrayList;
			return values == null ? new ArrayList() : values;
		}

		/// <summary>
		/// Removes one value from the key; the key goes when its last value does.
		/// </summary>
		public void Remove(object key, object value)
		{
			ArrayList values = base[key] as ArrayList;
			if(values == null)
				return;
			values.Remove(value);
			if(values.Count == 0)
				base.Remove(key);
		}
	}
}
