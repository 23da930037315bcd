/*
 * Represents a SettingsList element: a group of settings under a single location, with a
 * key-or-value list type, optional defaults and transform, and a create flag. Locations,
 * DefaultValues and Type are read on first get and cached, while Children and Transform are
 * rebuilt on every call. Dictionary and Processor always return null. Setting children receive
 * this list as their parent, which makes their Create default false and makes their Path start
 * with this list's Path.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath; 

namespace SettingsPackageLib 
{
	public class PackageSettingsList : ScopedItem, IPackageSetting 
	{
		/// <summary>
		/// Data is an alias of Value, and Folder and Flat are aliases of Key. Unknown is the
		/// not-yet-read marker for Type.
		/// </summary>
		public enum SettingsListType
		{
			Unknown,
			Key,
			Value,
			Data = Value, Folder = Key, Flat = Key
		};

		private PackageLocation[] m_locations = null;
		private PackageDefaultValue[] m_defaults = null;
		private SettingsListType m_type = SettingsListType.Unknown;

		public PackageSettingsList(XmlNode node, object parent) : base(node, parent) {}

		public PackageLocation[] Locations
		{
			get
			{
				if(m_locations == null)
				{
					// Only the first Location child is used, so the array always has exactly one
					// entry.
					XmlNode location = m_rootNode.SelectSingleNode(PackageSchema.LocationElementPath);

					m_locations = new PackageLocation[] {new PackageLocation(location)};
				}

				return m_locations;
			}

			set
			{
				m_locations = value;
			}
		}

		public bool Create 
		{
			get 
			{
				// Unlike PackageSetting.Create, no parent check applies here, so a list defaults
				// to true.
				bool createValue = true;
				// if there is a create specified
				// use that value instead of our defaults
				XmlNode node = m_rootNode.SelectSingleNode(PackageSchema.SettingCreateAttributePath);
				if(node != null)
				{
					createValue = Convert.ToBoolean(node.Value);
				}
				return createValue;
			}
		}
		
		public bool HasChildren
		{
			get 
			{
				return (null != m_rootNode.SelectSingleNode("Setting | SettingsList | Variable"));
			}
		}

		public IScopedItem[] Children
		{
			get
			{
				ArrayList itemsList = new ArrayList();
				XmlNodeList nodes = m_rootNode.SelectNodes("Setting | SettingsList | Variable");
				foreach (XmlNode node in nodes)
				{
					if (node.LocalName == PackageSchema.SettingElement)
					{
						// Only Setting children get this list as their parent. Nested lists and
						// variables get null, so their Path is their bare Name.
						itemsList.Add(new PackageSetting(node, this));
					}
					else if (node.LocalName == PackageSchema.SettingsListElement)
					{
						itemsList.Add(new PackageSettingsList(node, null));
					}
					else // it is a variable
					{
						itemsList.Add(new PackageVariable(node, null)); 
					}
				}
				return (IScopedItem[])itemsList.ToArray(typeof(IScopedItem));
			}
		}

		public SettingsListType Type
		{
			get 
			{
				if (m_type == SettingsListType.Unknown)
				{
					m_type = SettingsListType.Key;
					XmlNode settingsListType = m_rootNode.SelectSingleNode(PackageSchema.TypeAttributePath);
					if (settingsListType != null)
					{
						// This is an exact, case-sensitive match: Type="value" gives Value, while
						// "Value", "key" or any other text gives Key, as does a missing attribute.
						switch (settingsListType.Value)
						{
							case PackageSchema.SettingsListTypeValue:
								m_type = SettingsListType.Value;
								break;
							
							default:
								m_type = SettingsListType.Key;
								break;
						}
					}
				}
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public PackageTransform Transform
		{
			get 
			{
				PackageTransform transform = null;
				XmlNode node = m_rootNode.SelectSingleNode(PackageSchema.TransformElementPath);
				if(node != null)
				{
					transform = new PackageTransform(node);
				}
				return transform;
			}
		}

		public PackageDefaultValue[] DefaultValues
		{
			get
			{
				if(m_defaults == null)
				{
					XmlNodeList nodes = m_rootNode.SelectNodes(PackageSchema.SettingDefaultPath);

					if(nodes != null)
					{
						m_defaults = new PackageDefaultValue[nodes.Count];
										
						for (int i = 0; i < nodes.Count; i++)
						{
							m_defaults[i] = new PackageDefaultValue(nodes[i]);
						}
					}
				}
				return m_defaults;
			}
		}

		public PackageDictionary Dictionary
		{
			get
			{
				return null;
			}
		}

		public PackageProcessor Processor
		{
			get 
			{
				return null;
			}
		}
	}
}
