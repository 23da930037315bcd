/*
 * Represents one Setting element and its nested parts: the declared data type, locations,
 * dictionary, default values, transform, processor, create flag, child items and log message
 * resource IDs. Type, Locations, Dictionary and DefaultValues are read from the node on first get
 * and cached. Transform, Processor, Create, Children and the log IDs build fresh results from the
 * XML on every get. Name, path, OS version and migrate condition come from the ScopedItem base,
 * which also holds the parent that decides Path and the Create default.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath; 
using System.Globalization;

namespace SettingsPackageLib 
{
	public class PackageSetting : ScopedItem, IPackageSetting 
	{
		/// <summary>
		/// invalidType is a sentinel meaning the type attribute has not been read yet. The aliases
		/// share values with the main members, so a case for one also matches its alias.
		/// </summary>
		public enum SettingTypeEnum
		{
			autoType,
			stringType,
			filePathType,
			booleanType,
			numberType,
			decimalType,
			binaryType,
			fileType,
			dateType,
			dateTimeType,
			defaultType = autoType,
			invalidType = -1,
			SZ = stringType, EXPAND_SZ = autoType, PATH = filePathType, BOOLEAN = booleanType, DWORD = numberType,
			DECIMAL = decimalType, BINARY = binaryType, DATE = dateType, DATETIME = dateTimeType, Set = filePathType
		}

		public static SettingTypeEnum SettingTypeFromString(string stringValue)
		{
			// Lower-casing with the invariant culture makes matching case-insensitive whatever the
			// machine's culture; "Boolean" becomes "boolean" and maps to booleanType.
			string tempString = stringValue.ToLower(CultureInfo.InvariantCulture);
			switch (tempString)
			{
				case PackageSchema.SettingTypeFilePath:
					return SettingTypeEnum.filePathType;
				case PackageSchema.SettingTypeBoolean:
					return SettingTypeEnum.booleanType;
				case PackageSchema.SettingTypeNumber:
					return SettingTypeEnum.numberType;
				case PackageSchema.SettingTypeDecimal:
					return SettingTypeEnum.decimalType;
				case PackageSchema.SettingTypeBinary:
					return SettingTypeEnum.binaryType;
				case PackageSchema.SettingTypeString:
				case PackageSchema.SettingTypeText:
					return SettingTypeEnum.stringType;
				case PackageSchema.SettingTypeFile:
					return SettingTypeEnum.fileType;
				case PackageSchema.SettingTypeDate:
					return SettingTypeEnum.dateType;
				case PackageSchema.SettingTypeDateTime:
					return SettingTypeEnum.dateTimeType;
				// An unknown or misspelled keyword becomes autoType without any error, as does
				// "auto" itself.
				case PackageSchema.SettingTypeAuto:
				default:
					return SettingTypeEnum.autoType;
			}
		}

		public static string SettingTypeToString(SettingTypeEnum enumValue)
		{
			// Aliases hit the same cases, so DWORD returns "number", and stringType always returns
			// "string" even if the XML said "text".
			switch (enumValue)
			{
				case SettingTypeEnum.filePathType:
					return PackageSchema.SettingTypeFilePath;
				case SettingTypeEnum.booleanType:
					return PackageSchema.SettingTypeBoolean;
				case SettingTypeEnum.numberType:
					return PackageSchema.SettingTypeNumber;
				case SettingTypeEnum.decimalType:
					return PackageSchema.SettingTypeDecimal;
				case SettingTypeEnum.binaryType:
					return PackageSchema.SettingTypeBinary;
				case SettingTypeEnum.stringType:
					return PackageSchema.SettingTypeString;
				case SettingTypeEnum.fileType:
					return PackageSchema.SettingTypeFile;
				case SettingTypeEnum.dateType:
					return PackageSchema.SettingTypeDate;
				case SettingTypeEnum.dateTimeType:
					return PackageSchema.SettingTypeDateTime;
				case SettingTypeEnum.autoType:
				default:
					return PackageSchema.SettingTypeAuto;
			}
		}


		private PackageLocation[] m_locations = null;
		private PackageDictionary m_dict = null;
		private PackageDefaultValue[] m_defaults = null;
		/// <summary>
		/// invalidType marks the value as not yet read, so assigning invalidType through the setter
		/// forces a fresh read on the next get.
		/// </summary>
		private SettingTypeEnum m_type = SettingTypeEnum.invalidType;

		public PackageSetting(XmlNode node, object parent) : base(node, parent) {}
		
		public SettingTypeEnum Type 
		{
			get 
			{
				if (m_type == SettingTypeEnum.invalidType) 
				{
					m_type = SettingTypeEnum.autoType;

					XmlNode settingTypeNode = m_rootNode.SelectSingleNode(PackageSchema.TypeAttributePath);
					// A missing or empty Type attribute gives autoType; for example, Type="Number"
					// gives numberType.
					if ((settingTypeNode == null) || (settingTypeNode.Value.Length == 0)) 
					{
						m_type = SettingTypeEnum.autoType;
					} 
					else 
					{
						m_type = PackageSetting.SettingTypeFromString(settingTypeNode.Value);
					}
				}
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public string TypeAsString
		{
			get 
			{
				return PackageSetting.SettingTypeToString(this.Type);
			}
		}

		public PackageLocation[] Locations
		{
			get
			{
				if(m_locations == null)
				{
					// Creates one PackageLocation per Location child, in document order. When
					// there are no matching children, the result is an empty array.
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

			set
			{
				m_locations = value;
			}
		}

		public PackageDictionary Dictionary
		{
			get
			{
				if(m_dict == null)
				{
					// Only the first Dictionary child is used. Without one, the getter returns
					// null, and because null is also the cache marker, it searches again on every
					// later get.
					XmlNode dictionaryNode = m_rootNode.SelectSingleNode(PackageSchema.SettingDictionaryPath);

					if(dictionaryNode != null)
					{
						m_dict = new PackageDictionary(dictionaryNode);
					}
				}

				return m_dict;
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
				// This value is not cached: each get returns a new wrapper, or null when there is
				// no Transform child.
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

		public bool Create 
		{
			get 
			{
				bool createValue = true;

				// if we are a child of a SettingsList
				// default this to false
				if (m_parent is PackageSettingsList)
					createValue = false;

				// if there is a create specified
				// use that value instead of our defaults
				XmlNode node = m_rootNode.SelectSingleNode(PackageSchema.SettingCreateAttributePath);
				// Any Create attribute overrides the parent-based default. Its text must be true
				// or false in any case, or Convert.ToBoolean throws.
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
				// Only direct children are tested.
				return (null != m_rootNode.SelectSingleNode("Setting | SettingsList | Variable"));
			}
		}

		public IScopedItem[] Children
		{
			get
			{
				ArrayList itemsList = new ArrayList();
				// Children are built with a null parent, so each one's Path is just its own Name,
				// and a nested Setting keeps the Create default of true.
				XmlNodeList nodes = m_rootNode.SelectNodes("Setting | SettingsList | Variable");
				foreach (XmlNode node in nodes)
				{
					if (node.LocalName == PackageSchema.SettingElement)
					{
						itemsList.Add(new PackageSetting(node, null));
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
				// The copy into an IScopedItem array works because all three wrappers derive from
				// ScopedItem.
				return (IScopedItem[])itemsList.ToArray(typeof(IScopedItem));
			}
		}

		public string CreateLogMessageResourceID
		{
			get
			{
				// Returns the raw attribute text, or null when the attribute is absent; an empty
				// attribute returns the empty string.
				XmlNode logString = m_rootNode.SelectSingleNode(PackageSchema.CreateLogMessageResourceID);
				if (logString != null)
				{
					return logString.Value;
				}
				return null;
			}
		}

		public string ModifyLogMessageResourceID
		{
			get
			{
				XmlNode logString = m_rootNode.SelectSingleNode(PackageSchema.ModifyLogMessageResourceID);
				if (logString != null)
				{
					return logString.Value;
				}
				return null;
			}
		}

		public string FailLogMessageResourceID
		{
			get
			{
				XmlNode logString = m_rootNode.SelectSingleNode(PackageSchema.FailLogMessageResourceID);
				if (logString != null)
				{
					return logString.Value;
				}
				return null;
			}
		}
	}
}
