/*
 * Wraps one XML package file and exposes its root attributes and child elements as properties that
 * parse on first use. OpenRead loads the document into m_doc, and nearly every getter reads from
 * it, so OpenRead must come before any property that has not yet cached a value. Most getters keep
 * their result in a field and return it on later calls, so values cached before Close still come
 * back after Close clears the document. Setters overwrite these cached fields only and never
 * change the XML. StoreNeutral and ApplyNeutral keep no cache and read the document on every call.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using static Tortaza.WindowsVersion;

namespace SettingsPackageLib
{
	public class SettingsPackage
	{
		#region Fields
		private string m_path;
		private XmlDocument m_doc;
		/// <summary>
		/// A null string field means "not read yet"; a missing attribute becomes an empty string,
		/// so the lookup runs at most once.
		/// </summary>
		private string m_name = null;
		private string m_category = null;
		private string m_type = null;
		private Version m_version = null;
		private string m_displayCategory = null;
		private string m_description = null;
		private Version[] m_supportedVersions = null;
		private PackageFind[] m_finders = null;
		private PackageOrder m_order = null;
		private PackageComponent[] m_components = null;
		private PackageProcess[] m_processes = null;
		private Platform[] m_supportedPlatforms = null;
		private PackageFeature[] m_features = null;
		private bool m_open;
		private bool m_openForRead;
		#endregion

		#region Constructors
		/// <summary>
		/// Only stores the path; the file is not touched until OpenRead.
		/// </summary>
		public SettingsPackage(string path)
		{
			m_path = path;
			m_open = false;
			m_openForRead = false;
		}
		#endregion

		#region Properties
		public string Name
		{
			get
			{
				// If the Name attribute is absent, this returns an empty string, and later calls
				// skip the XPath query because the field is no longer null.
				if (m_name == null)
				{
					m_name = string.Empty;
					XmlNode name = m_doc.SelectSingleNode("/Package/@Name");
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

		public string Category
		{
			get
			{
				if (m_category == null)
				{
					m_category = string.Empty;
					XmlNode category = m_doc.SelectSingleNode("/Package/@Category");
					if (category != null)
					{
						m_category = category.Value;
					}
				}
				return m_category;
			}
			set
			{
				m_category = value;
			}
		}

		public string Type
		{
			get
			{
				if (m_type == null)
				{
					m_type = string.Empty;
					XmlNode type = m_doc.SelectSingleNode("/Package/@Type");
					if (type != null)
					{
						m_type = type.Value;
					}
				}
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public Version Version
		{
			get
			{
				if (m_version == null)
				{
					try
					{
						XmlNode name = m_doc.SelectSingleNode("/Package/@Version");
						// Counts the dot-separated parts because System.Version needs at least
						// two; for example "3" becomes "3.0", while "2.5" is parsed as it is.
						string[] nodes = name.Value.Split(".".ToCharArray());
						if (nodes.Length > 1)
						{
							m_version = new Version(name.Value);
						}
						else
						{
							m_version = new Version(name.Value + ".0");
						}
					}
					catch(ArgumentException e)
					{
						Tortaza.Resources res = new Tortaza.Resources("SettingsPackageLib.SettingsPackageResources", GetType().Assembly);
						string message = string.Format(res.GetString("BadVersionPackageError"), e.ParamName);
						throw new PackageException(message);
					}
					catch(FormatException e)
					{
						Tortaza.Resources res = new Tortaza.Resources("SettingsPackageLib.SettingsPackageResources", GetType().Assembly);
						string message = string.Format(res.GetString("BadVersionPackageError"), e.Message);
						throw new PackageException(message);
					}
				}
				return m_version;
			}
			set
			{
				m_version = value;
			}
		}

		public string DisplayCategory
		{
			get
			{
				if (m_displayCategory == null)
				{
					m_displayCategory = string.Empty;
					XmlNode displayCategory = m_doc.SelectSingleNode("/Package/@DisplayCategory");
					if (displayCategory != null)
					{
						// Unlike Name, Category and Type, this value is trimmed.
						m_displayCategory = displayCategory.Value.Trim();
					}
				}
				return m_displayCategory;
			}
			set
			{
				m_displayCategory = value;
			}
		}

		public string Description
		{
			get
			{
				if (m_description == null)
				{
					m_description = string.Empty;
					// Description is a child element rather than an attribute, so its inner text
					// is used.
					XmlNode description = m_doc.SelectSingleNode("/Package/Description");
					if (description != null)
					{
						m_description = description.InnerText.Trim();
					}
				}
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}

		public Version[] SupportedVersions
		{
			get
			{
				if (m_supportedVersions == null)
				{
					ArrayList supportedVersions = new ArrayList();
					XmlNodeList nodes = m_doc.SelectNodes("/Package/SupportedVersions/Version");
					foreach(XmlNode node in nodes)
					{
						try
						{
							// Unlike Version, each entry is parsed without a ".0" padding, so a
							// single number such as "3" ends in a PackageException.
							supportedVersions.Add(new Version(node.InnerText));
						}
						catch(ArgumentException e)
						{
							Tortaza.Resources res = new Tortaza.Resources("SettingsPackageLib.SettingsPackageResources", GetType().Assembly);
							string message = string.Format(res.GetString("BadVersionPackageError"), e.ParamName);
							throw new PackageException(message);
						}
						catch(FormatException e)
						{
							Tortaza.Resources res = new Tortaza.Resources("SettingsPackageLib.SettingsPackageResources", GetType().Assembly);
							string message = string.Format(res.GetString("BadVersionPackageError"), e.Message);
							throw new PackageException(message);
						}
					}
					// With no Version elements, this caches an empty array, which stops the query
					// from running again.
					m_supportedVersions = (Version[])supportedVersions.ToArray(typeof(Version));
				}
				return m_supportedVersions;
			}
		}

		public PackageFind[] Finders
		{
			get
			{
				if (m_finders == null)
				{
					ArrayList finders = new ArrayList();
					XmlNodeList nodes = m_doc.SelectNodes("/Package/Find");
					foreach (XmlNode node in nodes)
					{
						// Builds one PackageFind per Find element, in document order.
						finders.Add(new PackageFind(node));
					}
					m_finders = (PackageFind[])finders.ToArray(typeof(PackageFind));
				}
				return m_finders; ;
			}
		}

		public PackageOrder Order
		{
			get
			{
				if (m_order == null)
				{
					// SelectSingleNode returns null when there is no Order element, and that null
					// is passed to PackageOrder as it is.
					XmlNode node = m_doc.SelectSingleNode("/Package/Order");
					m_order = new PackageOrder(node);
				}
				return m_order;
			}
		}

		public PackageComponent[] Components
		{
			get
			{
				if (m_components == null)
				{
					ArrayList components = new ArrayList();
					XmlNodeList nodes = m_doc.SelectNodes("/Package/Component");
					foreach (XmlNode node in nodes)
					{
						components.Add(new PackageComponent(node));
					}
					m_components = (PackageComponent[])components.ToArray(typeof(PackageComponent));
				}
				return m_components;
			}
		}

		public PackageProcess[] Processes
		{
			get
			{
				if (m_processes == null)
				{
					ArrayList processes = new ArrayList();
					XmlNodeList nodes = m_doc.SelectNodes("/Package/Process");
					foreach (XmlNode node in nodes)
					{
						processes.Add(new PackageProcess(node));
					}
					m_processes = (PackageProcess[])processes.ToArray(typeof(PackageProcess));
				}
				return m_processes;
			}
		}

		public bool StoreNeutral
		{
			get
			{
				// Both neutrality flags default to true when their element is missing.
				bool neutral = true;
				XmlNode storeNeutral = m_doc.SelectSingleNode("/Package/Neutrality/StoreNeutral");
				//default value is true
				if (storeNeutral != null)
				{
					neutral = Tortaza.SettingsConverter.ConvertToBool(storeNeutral.InnerText);
				}
				return neutral;
			}
		}

		public bool ApplyNeutral
		{
			get
			{
				bool neutral = true;
				XmlNode applyNeutral = m_doc.SelectSingleNode("/Package/Neutrality/ApplyNeutral");
				//default value is true
				if (applyNeutral != null)
				{
					neutral = Tortaza.SettingsConverter.ConvertToBool(applyNeutral.InnerText);
				}
				return neutral;
			}
		}

		public Platform[] SupportedPlatforms
		{
			get
			{
				if (m_supportedPlatforms == null)
				{
					// When the Platforms attribute is missing, the field stays null, so null is
					// returned and the query runs again on the next call.
					XmlNode platforms = m_doc.SelectSingleNode("/Package/@Platforms");
					if (platforms != null)
					{
						ArrayList supportedPlatforms = new ArrayList();
						foreach (string platform in platforms.InnerText.Split('|'))
						{
							string platformToCompare = platform.Trim();
							// Entries are separated by '|' and trimmed. IsDefined is
							// case-sensitive, so only names with exact case pass; unknown names
							// are skipped without error. For example, "A | B" where only A is
							// defined gives [A].
							if (Enum.IsDefined(typeof(Platform), platformToCompare))
							{
								supportedPlatforms.Add((Platform)Enum.Parse(typeof(Platform), platformToCompare, true));
							}
						}
						m_supportedPlatforms = (Platform[])supportedPlatforms.ToArray(typeof(Platform));
					}
				}
				return m_supportedPlatforms;
			}
		}

		public PackageFeature[] Features
		{
			get
			{
				if (m_features == null)
				{
					ArrayList features = new ArrayList();
					// Features are read from Feature elements nested under a Features element, not
					// directly under Package.
					XmlNodeList nodes = m_doc.SelectNodes("/Package/Features/Feature");
					foreach (XmlNode node in nodes)
					{
						features.Add(new PackageFeature(node));
					}
					m_features = (PackageFeature[])features.ToArray(typeof(PackageFeature));
				}
				return m_features;
			}
		}
		#endregion

		#region Public Methods

		public void OpenRead()
		{
			try
			{
				m_doc = new XmlDocument();
				// Clearing the resolver stops the load from fetching external DTDs or entities.
				m_doc.XmlResolver = null;
				m_doc.Load(m_path); 
			}
			catch(XmlException ex)
			{
				// Only XML and missing-directory errors are wrapped; other load errors, such as
				// FileNotFoundException, propagate unchanged.
				throw new PackageException("Unable to load xml document", ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new PackageException("Unable to load xml document", ex);
			}
			// The flags are set only after the load succeeds.
			m_open = true;
			m_openForRead = true;
		}

		public void OpenWrite()
		{
		}

		public void Close()
		{
			m_open = false;
			m_openForRead = false;

			// Cached property fields are kept, but any property not yet cached needs OpenRead
			// again.
			m_doc = null;
		}
		#endregion
	}
}
