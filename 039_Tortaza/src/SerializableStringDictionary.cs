/*
 * Adds ISerializable to StringDictionary. GetObjectData stores every pair as an entry named by its
 * key and then appends a marker entry. The deserialization constructor adds entries back until it
 * meets a name that starts with that marker.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Tortaza
{
	/// <summary>
	/// A StringDictionary that can be serialized.
	/// </summary>
	[Serializable]
	public class SerializableStringDictionary : StringDictionary, ISerializable
	{
		/// <summary>
		/// Marker prefix; the runtime type's full name is appended to it, so a derived type writes
		/// and expects its own marker.
		/// </summary>
		private const string c_endOfValues = "{AC5FFD41-ECB2-4fd2-8F92-9DE48CDAE0B3}";
		private string s_endOfValues = null;

		public SerializableStringDictionary()
		{
		}

		public SerializableStringDictionary(StringDictionary copyMe)
		{
			if(copyMe != null)
			{
				foreach(string key in copyMe.Keys)
				{
					this[key] = copyMe[key];
				}
			}
		}

		public SerializableStringDictionary(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while(enumerator.MoveNext())
			{
				SerializationEntry entry = enumerator.Current;
				// Entries after the marker are ignored, and values come back through ToString.
				if(entry.Name.StartsWith(EndOfValues))
					return;
				Add((object)entry.Name, (object)(entry.Value == null ? null : entry.Value.ToString()));
			}
		}

		private string EndOfValues
		{
			get
			{
				if(s_endOfValues == null)
					s_endOfValues = c_endOfValues + GetType().FullName;
				return s_endOfValues;
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			foreach(DictionaryEntry entry in this)
			{
				info.AddValue((string)entry.Key, (string)entry.Value);
			}
			info.AddValue(EndOfValues, EndOfValues);
		}

		/// <summary>
		/// Null keys are ignored, keys and values are converted with ToString, and a null value is
		/// stored as null; StringDictionary.Add throws if the key already exists.
		/// </summary>
		public void Add(object key)
		{
			if(key == null)
				return;
			base.Add(key.ToString(), null);
		}

		public void Add(object key, object value)
		{
			if(key == null)
				return;
			if(value == null)
			{
				base.Add(key.ToString(), null);
				return;
			}
			base.Add(key.ToString(), value.ToString());
		}
	}
}
