/*
 * Wraps a Transform element, giving its trimmed text and its Method attribute. Both are read on
 * first get, cached, and replaceable through setters, with null meaning not yet read.
 */
using System;
using System.Xml;
using System.Xml.XPath; 

using Tortaza;

namespace SettingsPackageLib 
{
	public class PackageTransform 
	{
		private XmlNode m_rootNode = null;
		private string m_transform = null;
		private string m_method = null;

		public PackageTransform(XmlNode node)
		{
			m_rootNode = node;
		}

		public string Transform
		{
			get 
			{
				if (m_transform == null)
				{
					m_transform = m_rootNode.InnerText.Trim();
				}
				return m_transform;
			}
			set
			{
				m_transform = value;
			}
		}
		
		public string Method
		{
			get 
			{
				if (m_method == null)
				{
					m_method = String.Empty;
					XmlNode method = m_rootNode.SelectSingleNode(PackageSchema.MethodAttributePath);
					// A missing or empty attribute leaves the empty string.
					if (method != null && method.Value.Length > 0)
					{
						m_method = method.Value;
					}
				}
				return m_method;
			}
			set
			{
				m_method = value;
			}
		}

	}
}
