using System;
using System.Globalization;
using System.Xml;
using Progression;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Location element: where an accessor reads or writes a setting. Type and SubType are
	/// lower-cased keywords; the location text is the element's inner text.
	/// </summary>
	[Serializable]
	public class PackageLocation
	{
		private string m_location;
		private string m_type;
		private string m_subType;
		private OverwriteOption m_fileOverwrite;
		private string m_dataType;
		private string m_file;

		public PackageLocation(string location, string type, string subType, OverwriteOption fileOverwrite, string dataType, string file)
		{
			m_location = location;
			m_type = type;
			m_subType = subType;
			m_fileOverwrite = fileOverwrite;
			m_dataType = dataType;
			m_file = file;
		}

		/// <summary>
		/// A null node gives a default (registry value) location with empty text.
		/// </summary>
		public PackageLocation(XmlNode node)
		{
			m_location = node == null ? String.Empty : node.InnerText.Trim();
			m_type = Read(node, PackageSchema.TypeAttributePath, PackageSchema.LocationTypeDefault).ToLower(CultureInfo.InvariantCulture);
			m_subType = Read(node, PackageSchema.SubTypeAttributePath, PackageSchema.LocationSubTypeDefault).ToLower(CultureInfo.InvariantCulture);
			m_dataType = Read(node, PackageSchema.DataTypeAttributePath, String.Empty);
			m_file = Read(node, PackageSchema.FileAttributePath, String.Empty);
			switch (Read(node, PackageSchema.LocationFileOverwritePath, String.Empty).ToLower(CultureInfo.InvariantCulture))
			{
				case PackageSchema.LocationFileOverwriteAlways:
					m_fileOverwrite = OverwriteOption.Always;
					break;
				case PackageSchema.LocationFileOverwriteIfNewer:
					m_fileOverwrite = OverwriteOption.IfNewer;
					break;
				case PackageSchema.LocationFileOverwriteNever:
					m_fileOverwrite = OverwriteOption.Never;
					break;
				default:
					m_fileOverwrite = default(OverwriteOption);
					break;
			}
		}

		private static string Read(XmlNode node, string path, string defaultValue)
		{
			XmlNode attribute = node == null ? null : node.SelectSingleNode(path);
			if (attribute == null || attribute.Value.Trim().Length == 0)
				return defaultValue;
			return attribute.Value.Trim();
		}

		public string Location
		{
			get { return m_location; }
			set { m_location = value; }
		}

		public string Type
		{
			get { return m_type; }
		}

		public string SubType
		{
			get { return m_subType; }
		}

		public OverwriteOption FileOverwrite
		{
			get { return m_fileOverwrite; }
		}

		public string DataType
		{
			get { return m_dataType; }
		}

		public string File
		{
			get { return m_file; }
			set { m_file = value; }
		}
	}
}
