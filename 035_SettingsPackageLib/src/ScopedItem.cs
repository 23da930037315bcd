/*
 * Base for settings, settings lists and variables, keeping the element node and the parent object
 * that the derived classes read from. Name, OSVersion and MigrateIfSet read an attribute once and
 * cache it, giving the empty string when it is missing. Path combines the names along the parent
 * chain.
 */
using System;
using System.Xml;

namespace SettingsPackageLib
{
	public class ScopedItem : IScopedItem
	{
		protected XmlNode m_rootNode;
		protected object m_parent = null;
		private string m_name = null;
		private string m_osVersion = null;
		private string m_migrateIfSet = null;

		public ScopedItem(XmlNode node, object parent)
		{
			m_rootNode = node;
			m_parent = parent;
		}

		public string Name
		{
			get
			{
				if (m_name == null)
				{
					m_name = String.Empty;
					// Name is not trimmed, so surrounding spaces in the attribute carry into Path.
					XmlNode name = m_rootNode.SelectSingleNode(PackageSchema.NameAttributePath);
					if (name != null)
					{
						m_name = name.Value;
					}
				}
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public string Path
		{
			get
			{
				// Path recurses up the parent chain: a list named "Fonts" with a child setting
				// "Size" gives "Fonts\Size".
				if (m_parent == null)
				{
					return Name;
				}
				if (m_parent is PackageSetting)
				{
					PackageSetting parentSetting = m_parent as PackageSetting;
					return String.Format("{0}\\{1}", parentSetting.Path, Name);
				}
				PackageSettingsList parentList = m_parent as PackageSettingsList;
				return String.Format("{0}\\{1}", parentList.Path, Name);
			}
		}

		public string OSVersion
		{
			get
			{
				if (m_osVersion == null)
				{
					m_osVersion = String.Empty;
					XmlNode osVersion = m_rootNode.SelectSingleNode(PackageSchema.OSVersionAttributePath);
					if (osVersion != null)
					{
						m_osVersion = osVersion.Value;
					}
				}
				return m_osVersion;
			}
		}

		public string MigrateIfSet
		{
			get
			{
				if (m_migrateIfSet == null)
				{
					m_migrateIfSet = String.Empty;
					XmlNode migrateIfSet = m_rootNode.SelectSingleNode(PackageSchema.MigrateIfSetAttributePath);
					if (migrateIfSet != null)
					{
						m_migrateIfSet = migrateIfSet.Value;
					}
				}
				return m_migrateIfSet;
			}
		}
	}
}
