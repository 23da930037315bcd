using System.Collections;
using System.Xml;

namespace SettingsPackageLib
{
	/// <summary>
	/// The Order element: names of packages to handle before and after this one. A null node
	/// gives empty lists.
	/// </summary>
	public class PackageOrder
	{
		private XmlNode m_rootNode;

		public PackageOrder(XmlNode node)
		{
			m_rootNode = node;
		}

		public string[] Before
		{
			get { return Names(PackageSchema.OrderBeforePath); }
		}

		public string[] After
		{
			get { return Names(PackageSchema.OrderAfterPath); }
		}

		private string[] Names(string path)
		{
			ArrayList names = new ArrayList();
			if (m_rootNode != null)
			{
				foreach (XmlNode node in m_rootNode.SelectNodes(path))
					names.Add(node.InnerText.Trim());
			}
			return (string[])names.ToArray(typeof(string));
		}
	}
}
