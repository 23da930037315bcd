using System;
using System.Collections;
using System.Xml;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Find element: the finder plug-in (Method), the executable names, the locations to look
	/// in, version information to match, version finders and the OS it applies to.
	/// </summary>
	public class PackageFind
	{
		private XmlNode m_rootNode;
		private string m_method = null;
		private string[] m_names = null;
		private PackageLocation[] m_locations = null;
		private PackageVersionInformation[] m_versionInformation = null;
		private PackageVersionFind[] m_versionFinders = null;

		public PackageFind(XmlNode node)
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
					if (method != null)
						m_method = method.Value.Trim();
				}
				return m_method;
			}
		}

		public string[] Names
		{
			get
			{
				if (m_names == null)
				{
					ArrayList names = new ArrayList();
					foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.FindName))
						names.Add(node.InnerText.Trim());
					m_names = (string[])names.ToArray(typeof(string));
				}
				return m_names;
			}
		}

		public PackageLocation[] Locations
		{
			get
			{
				if (m_locations == null)
				{
					ArrayList locations = new ArrayList();
					foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.LocationElementPath))
						locations.Add(new PackageLocation(node));
					m_locations = (PackageLocation[])locations.ToArray(typeof(PackageLocation));
				}
				return m_locations;
			}
		}

		public PackageVersionInformation[] VersionInformation
		{
			get
			{
				if (m_versionInformation == null)
				{
					ArrayList information = new ArrayList();
					foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.VersionInformation))
						information.Add(new PackageVersionInformation(node));
					m_versionInformation = (PackageVersionInformation[])information.ToArray(typeof(PackageVersionInformation));
				}
				return m_versionInformation;
			}
		}

		public PackageVersionFind[] VersionFinders
		{
			get
			{
				if (m_versionFinders == null)
				{
					ArrayList finders = new ArrayList();
					foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.FindVersionPath))
						finders.Add(new PackageVersionFind(node));
					m_versionFinders = (PackageVersionFind[])finders.ToArray(typeof(PackageVersionFind));
				}
				return m_versionFinders;
			}
		}

		/// <summary>
		/// "Windows", "Mac", "Linux", or empty for any.
		/// </summary>
		public string OperatingSystem
		{
			get
			{
				XmlNode os = m_rootNode.SelectSingleNode(PackageSchema.OSElementPath);
				return os == null ? String.Empty : os.InnerText.Trim();
			}
		}
	}
}
