using System.IO;
using System.Collections;
using System.Collections.Specialized;
using Tortaza;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// A class to handle serialization/deserializations of SymbolTables to
	/// DTD Entity strings.
	/// </summary>
	public sealed class EntitySerializer
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySerializer"/> class.
        /// </summary>
		public EntitySerializer()
		{
		}

		/// <summary>
		/// The name is not escaped; the value has its double quotes, ampersands and percent
		/// signs escaped before it is written.
		/// </summary>
		private const string EntityString = "<!ENTITY {0} \"{1}\">";

        /// <summary>
        /// Serializes the specified object to serialize.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="objectToSerialize">The object to serialize.</param>
		public void Serialize(TextWriter writer, IDictionary objectToSerialize)
		{
			foreach (DictionaryEntry entry in objectToSerialize)
			{
				WriteEntity(writer, 
						SettingsConverter.ConvertToString(entry.Key), 
						SettingsConverter.ConvertToString(entry.Value));
			}
		}

        /// <summary>
        /// Serializes the specified object to serialize.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="objectToSerialize">The object to serialize.</param>
		public void Serialize(TextWriter writer, StringDictionary objectToSerialize)
		{
			// StringDictionary keys are lowercased, so entity names come out in lower case.
			foreach (string key in objectToSerialize.Keys)
			{
				WriteEntity(writer, key, objectToSerialize[key]);
			}
		}

		private void WriteEntity(TextWriter writer, string name, string value)
		{
			writer.WriteLine(
					string.Format(
							EntityString,
							name,
							value == null ? value : value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("%", "&#37;")));
		}
	}
}
