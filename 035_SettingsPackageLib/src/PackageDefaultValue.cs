using System.Xml;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Default element: the value used when no location gives one.
	/// </summary>
	public class PackageDefaultValue
	{
		private string m_value;

		public PackageDefaultValue(XmlNode node)
		{
			m_value = node.InnerText;
		}

		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
