/*
 * Wraps an element that holds a Method attribute and a set of Location children. The method is
 * cached after its first read and can be set. The locations are rebuilt as new PackageLocation
 * objects on every get.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath; 

namespace SettingsPackageLib
{
	public class PackageVersionFind
	{
		private XmlNode m_rootNode;
		private string m_method = null;
		
		public PackageVersionFind(XmlNode node)
		{
			m_rootNode = node;
		}

		public string Method
		{
			get 
			{
				if (m_method == null)
				{
					m_method = String.Empty;
					XmlNode method = m_rootNode.SelectSingleNode(PackageSchema.MethodAttributePath);
					// An empty attribute gives the empty string, the same as a missing one.
					if (method != null)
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

		public PackageLocation[] Locations
		{
			get 
			{
					ArrayList locationList = new ArrayList();
				
					XmlNodeList nodes = m_rootNode.SelectNodes(PackageSchema.LocationElementPath);

					foreach(XmlNode node in nodes)
					{
						locationList.Add(new PackageLocation(node));
					}

					return (PackageLocation[])locationList.ToArray(typeof(PackageLocation));
			}
		}
	}
}
