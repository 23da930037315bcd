using System;
using System.Collections;
using System.Xml;
using Tortaza;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Component element: the executable names and versions it applies to (none means any)
	/// and the settings, settings lists and variables it holds.
	/// </summary>
	public class PackageComponent
	{
		private XmlNode m_rootNode;

		public PackageComponent(XmlNode node)
		{
			m_rootNode = node;
		}

		public CaseInsensitiveString[] Names
		{
			get
			{
				ArrayList names = new ArrayList();
				foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.Name))
					names.Add(new CaseInsensitiveString(node.InnerText.Trim()));
				return (CaseInsensitiveString[])names.ToArray(typeof(CaseInsensitiveString));
			}
		}

		/// <summary>
		/// Parts left out are wildcards: "5" matches any 5.x (minor 0x7ffffffe), "5.1" any 5.1.x.x.
		/// </summary>
		public Version[] Versions
		{
			get
			{
				ArrayList versions = new ArrayList();
				foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.Version))
				{
					string text = node.InnerText.Trim();
					try
					{
						if (text.IndexOf('.') == -1)
							versions.Add(new Version(int.Parse(text), 0x7ffffffe));
						else
							versions.Add(new Version(text));
					}
					catch (Exception e)
					{
						Resources res = new Resources("SettingsPackageLib.SettingsPackageResources", GetType().Assembly);
						throw new PackageException(string.Format(res.GetString("BadVersionPackageError"), e.Message));
					}
				}
				return (Version[])versions.ToArray(typeof(Version));
			}
		}

		public IScopedItem[] ScopedItems
		{
			get
			{
				ArrayList items = new ArrayList();
				foreach (XmlNode node in m_rootNode.SelectNodes(PackageSchema.ScopedItemPath))
				{
					if (node.LocalName == PackageSchema.SettingElement)
						items.Add(new PackageSetting(node, null));
					else if (node.LocalName == PackageSchema.SettingsListElement)
						items.Add(new PackageSettingsList(node, null));
					else
						items.Add(new PackageVariable(node, null));
				}
				return (IScopedItem[])items.ToArray(typeof(IScopedItem));
			}
		}
	}
}
