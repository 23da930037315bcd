/*
 * Holds a name and value pair, either given directly to the first constructor or read lazily from
 * an element. The name comes from the element's Name attribute, trimmed, and the value from its
 * inner text, untrimmed.
 */
using System;
using System.Xml;
using System.Xml.XPath; 

namespace SettingsPackageLib
{
	public class PackageVersionInformation
	{
		private XmlNode m_rootNode;
		private string m_name = null;
		private string m_value = null;

		/// <summary>
		/// With no node, a name or value passed as null later reads as the empty string.
		/// </summary>
		public PackageVersionInformation(string name, string value)
		{
			m_name = name;
			m_value = value;
			m_rootNode = null;
		}

		public PackageVersionInformation(XmlNode node)
		{
			m_rootNode = node;
		}

		public string Name
		{
			get 
			{
				if (m_name == null)
				{
					m_name = String.Empty;
					if (m_rootNode != null)
					{
						XmlNode name = m_rootNode.SelectSingleNode(PackageSchema.NameAttributePath);
						if (name != null)
						{
							m_name = name.Value.Trim();
						}
					}
				}
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public string Value
		{
			get
			{
				if (m_value == null)
				{
					m_value = String.Empty;
					if (m_rootNode != null)
					{
						// InnerText joins the text of all descendant nodes.
						m_value = m_rootNode.InnerText;
					}
				}
				return m_value;
			}
			set
			{
				m_value = value;
			}
		}
	}
}
