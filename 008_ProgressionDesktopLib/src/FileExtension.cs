/*
 * Represents one file extension with a description, normalized so the stored extension starts with
 * a dot. Equality and hashing use only the extension, so two entries that differ only in
 * description compare equal.
 */
using System;
using System.Xml.Serialization;
using Tortaza;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// An encapsulation of .xxx type file extension.
	/// </summary>
	[Serializable]
	public class FileExtension
	{
		const string extensionPrefix = ".";
		const string starPrefix = "*";

		public FileExtension()
		{
			m_extension = (CaseInsensitiveString) string.Empty;
			m_description = string.Empty;
		}

		public FileExtension(string extension)
		{
			m_extension = (CaseInsensitiveString) extension;
			EnsurePrefix();
			m_description = string.Empty;
		}

		public FileExtension(string extension, string description)
		{
			m_extension = (CaseInsensitiveString) extension;
			EnsurePrefix();
			m_description = description;
		}

		/// <summary>
		/// For example, "*.doc" loses the star to give ".doc", "doc" gains a dot to give ".doc",
		/// and ".doc" is kept as is. The default constructor and the Extension setter skip this
		/// step.
		/// </summary>
		private void EnsurePrefix()
		{
			if (m_extension.StartsWith(starPrefix))
				m_extension = m_extension.Remove(0, 1);
			else if (m_extension.StartsWith(extensionPrefix) == false)
				m_extension = extensionPrefix + m_extension;
		}

		public CaseInsensitiveString Extension
		{
			get
			{
				return m_extension;
			}

			set
			{
				m_extension = value;
			}
		}

		public string Description
		{
			get
			{
				return m_description;
			}

			set
			{
				m_description = value;
			}
		}

		/// <summary>
		/// Check equality of the contents of this object.
		/// </summary>
		public override bool Equals(object other)
		{
			FileExtension fileExtension = (FileExtension )other;
			if (m_extension == fileExtension.m_extension)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Hashes the same field that Equals compares, so equal extensions land in the same hash
		/// bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return m_extension.GetHashCode();
		}


		[XmlElement(ElementName="Extension")]
		CaseInsensitiveString m_extension;
		[XmlElement(ElementName="Description")]
		string                m_description;
	}
}
