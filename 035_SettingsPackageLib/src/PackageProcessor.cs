/*
 * Wraps a Processor element, giving its trimmed text and its Method attribute. Both are read on
 * first get, cached, and replaceable through setters, with null as the not-yet-read marker.
 */
using System;
using System.Xml;
using System.Xml.XPath; 

using Tortaza;

namespace SettingsPackageLib 
{
	public class PackageProcessor 
	{
		private XmlNode m_rootNode = null;
		private string m_processor = null;
		private string m_method = null;

		public PackageProcessor(XmlNode node)
		{
			m_rootNode = node;
		}

		public string Processor
		{
			get 
			{
				if (m_processor == null)
				{
					m_processor = m_rootNode.InnerText.Trim();
				}
				return m_processor;
			}
			set
			{
				m_processor = value;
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
					// A missing or empty Method attribute leaves the empty string.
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
