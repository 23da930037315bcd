using System;
using System.Globalization;

namespace Tortaza
{
	/// <summary>
	/// A string that compares, sorts and hashes without regard to case.
	/// </summary>
	[Serializable]
	public sealed class CaseInsensitiveString : IComparable
	{
		public static readonly CaseInsensitiveString Empty = new CaseInsensitiveString(string.Empty);

		private readonly string m_value;

		public CaseInsensitiveString(string value)
		{
			m_value = value == null ? string.Empty : value;
		}

		public static implicit operator string(CaseInsensitiveString value)
		{
			return (object)value == null ? null : value.m_value;
		}

		public static implicit operator CaseInsensitiveString(string value)
		{
			return value == null ? null : new CaseInsensitiveString(value);
		}

		public static bool operator ==(CaseInsensitiveString a, CaseInsensitiveString b)
		{
			return string.Compare((string)a, (string)b, StringComparison.OrdinalIgnoreCase) == 0;
		}

		public static bool operator !=(CaseInsensitiveString a, CaseInsensitiveString b)
		{
			return !(a == b);
		}

		public int Length
		{
			get { return m_value.Length; }
		}

		public char this[int index]
		{
			get { return m_value[index]; }
		}

		public bool StartsWith(CaseInsensitiveString value)
		{
			return m_value.StartsWith(value.m_value, StringComparison.OrdinalIgnoreCase);
		}

		public bool EndsWith(CaseInsensitiveString value)
		{
			return m_value.EndsWith(value.m_value, StringComparison.OrdinalIgnoreCase);
		}

		public bool EndsWith(char value)
		{
			return m_value.Length > 0 && char.ToLowerInvariant(m_value[m_value.Length - 1]) == char.ToLowerInvariant(value);
		}

		public int IndexOf(CaseInsensitiveString value)
		{
			return m_value.IndexOf(value.m_value, StringComparison.OrdinalIgnoreCase);
		}

		public int IndexOf(char value)
		{
			return IndexOf(value, 0);
		}

		public int IndexOf(char value, int startIndex)
		{
			for(int i = startIndex; i < m_value.Length; i++)
				if(char.ToLowerInvariant(m_value[i]) == char.ToLowerInvariant(value))
					return i;
			return -1;
		}

		public CaseInsensitiveString Substring(int startIndex)
		{
			return new CaseInsensitiveString(m_value.Substring(startIndex));
		}

		public CaseInsensitiveString Substring(int startIndex, int length)
		{
			return new CaseInsensitiveString(m_value.Substring(startIndex, length));
		}

		public CaseInsensitiveString Remove(int startIndex, int count)
		{
			return new CaseInsensitiveString(m_value.Remove(startIndex, count));
		}

		public int CompareTo(object obj)
		{
			if(obj == null)
				return 1;
			return string.Compare(m_value, obj.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			if(obj is CaseInsensitiveString || obj is string)
				return string.Compare(m_value, obj.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
			return false;
		}

		public override int GetHashCode()
		{
			return m_value.ToLower(CultureInfo.InvariantCulture).GetHashCode();
		}

		public override string ToString()
		{
			return m_value;
		}
	}
}
