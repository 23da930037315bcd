/*
 * Represents a Variable element with its own Setting children, locations, default values,
 * transform and processor, plus the name and conditions inherited from ScopedItem. Settings,
 * Locations and DefaultValues are built on first get and cached, with no setters. Transform and
 * Processor create a new wrapper, or return null, on every get.
 */
using System.Xml;
using System.Xml.XPath; 

namespace SettingsPackageLib
{
	public class PackageVariable : ScopedItem 
	{
		private PackageDefaultValue[] m_defaults = null;
		private PackageLocation[] m_locations = null;
		private PackageSetting[] m_settings = null;

		public PackageVariable(XmlNode node, object parent) : base(node, parent) {}

		public PackageSetting[] Settings
		{
			get
			{
				if(m_settings == null)
				{
					// Only direct Setting children are taken, in document order. Each one gets a
					// null parent, so its Path is just its Name and its Create default stays true.
					XmlNodeList nodes = m_rootNode.SelectNodes(PackageSchema.VariableSimpleSettingPath);
					if(nodes != null)
					{
						m_settings = new PackageSetting[nodes.Count];
										
						for (int i = 0; i < nodes.Count; i++)
						{
							m_settings[i] = new PackageSetting(nodes[i], null);
						}
					}
				}

				return m_settings;
			}
		}
		
		public PackageLocation[] Locations
		{
			get
			{
				if(m_locations == null)
				{
					// With no Location children the result is an empty array, which is then cached
					// like any other result.
					XmlNodeList nodes = m_rootNode.SelectNodes(PackageSchema.LocationElementPath);
					if(nodes != null)
					{
						m_locations = new PackageLocation[nodes.Count];
										
						for (int i = 0; i < nodes.Count; i++)
						{
							m_locations[i] = new PackageLocation(nodes[i]);
						}
					}
				}

				return m_locations;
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

		public PackageProcessor Processor
		{
			get 
			{
				PackageProcessor processor = null;
				XmlNode node = m_rootNode.SelectSingleNode(PackageSchema.ProcessorElementPath);
				if(node != null)
				{
					processor = new PackageProcessor(node);
				}
				return processor;
			}
		}
	}
}
