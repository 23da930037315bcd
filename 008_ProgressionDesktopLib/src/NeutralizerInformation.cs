/*
 * Records how to recreate one detected extractor or inserter later: assembly path, class names,
 * optional settings-package path, paths found during detection, two neutral flags and supported
 * platforms. Extractor and Inserter build their object lazily from these fields and hand it the
 * stored paths. The built objects are not serialized. Load and Save map the record to and from a
 * NeutralizerInformation XML element, omitting values equal to their defaults.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using Progression;
using Paths;
using SettingsPackageLib;
using Tortaza;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// Special, non-standard package information detected and used by the migration
	/// </summary>
	[Serializable]
	public class NeutralizerInformation
	{
		private string			m_assemblyPath;
		private string			m_extractorClassName;
		private string			m_inserterClassName;
		private string			m_packagePath;
		private SerializableStringDictionary
								m_neutralizerPaths;
		private bool			m_storeNeutral;
		private bool			m_applyNeutral;
		private WindowsVersion.Platform
								[]m_supportedPlatforms;
		/// <summary>
		/// Neither serialized nor copied by the copy constructor, so they are rebuilt on first
		/// access.
		/// </summary>
		[NonSerialized()]
		private IExtractor		m_extractor = null;
		[NonSerialized()]
		private IInserter		m_inserter = null;

		public NeutralizerInformation()
		{
			m_assemblyPath = String.Empty;
			m_extractorClassName = String.Empty;
			m_inserterClassName = String.Empty;
			m_packagePath = String.Empty;
			m_neutralizerPaths = new SerializableStringDictionary();
			m_storeNeutral = true;
			m_applyNeutral = true;
			m_supportedPlatforms = new WindowsVersion.Platform[0];
		}

		/// <summary>
		/// Paths are copied key by key into a new dictionary only when the source has one;
		/// otherwise the field stays null. The platform array is shared, not copied, and skips the
		/// setter's null handling.
		/// </summary>
		public NeutralizerInformation(NeutralizerInformation copyMe)
		{
			m_assemblyPath = copyMe.AssemblyPath;
			m_extractorClassName = copyMe.ExtractorClassName;
			m_inserterClassName = copyMe.InserterClassName;
			m_packagePath = copyMe.PackagePath;
			if (copyMe.NeutralizerPaths != null)
			{
				m_neutralizerPaths = new SerializableStringDictionary();
				foreach (string key in copyMe.NeutralizerPaths.Keys)
				{
					m_neutralizerPaths[key] = copyMe.NeutralizerPaths[key];
				}
			}
			m_storeNeutral = copyMe.StoreNeutral;
			m_applyNeutral = copyMe.ApplyNeutral;
			m_supportedPlatforms = copyMe.m_supportedPlatforms;
		}

		/// <summary>
		/// True when an assembly path is set and at least one class name is, which is what
		/// LoadNeutralizer needs to create anything.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return ((m_assemblyPath != String.Empty) && ((m_extractorClassName != String.Empty) || (m_inserterClassName != String.Empty)));
			}
		}

		public IExtractor Extractor
		{
			get
			{
				// A failed load leaves the field null, so each later access tries again; the
				// stored paths are handed over as the same dictionary instance.
				if (m_extractor == null)
				{
					m_extractor = (IExtractor)LoadNeutralizer(ExtractorClassName);
					if (m_extractor is IFind)
					{
						 (m_extractor as IFind).FoundPaths = m_neutralizerPaths;
					}
				}
				return m_extractor;
			}
		}

		public IInserter Inserter
		{
			get
			{
				if (m_inserter == null)
				{
					m_inserter = (IInserter)LoadNeutralizer(InserterClassName);
					if (m_inserter is IFind)
					{
						(m_inserter as IFind).FoundPaths = m_neutralizerPaths;
					}
				}
				return m_inserter;
			}
		}

		/// <summary>
		/// Loads AssemblyPath with Assembly.LoadFile, which needs an absolute path, and creates
		/// className through its parameterless constructor. A non-empty PackagePath goes to types
		/// implementing INeutralizerWithPackage. An empty name, a missing type or any exception
		/// yields null.
		/// </summary>
		protected INeutralizer LoadNeutralizer(string className)
		{
			INeutralizer ret = null;
			if (className != String.Empty)
			{
				try
				{
					Assembly extractorAssembly = Assembly.LoadFile(AssemblyPath);
					if (extractorAssembly != null)
					{
						Type extractorType = extractorAssembly.GetType(className);
						if (extractorType != null)
						{
							ret = (INeutralizer)Activator.CreateInstance(extractorType);
							if (PackagePath != String.Empty && ret is INeutralizerWithPackage)
							{
								(ret as INeutralizerWithPackage).PackagePath = PackagePath;
							}
						}
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					throw;
				}
				catch (Exception)
				{
				}
			}
			return ret;
		}

		public string AssemblyPath
		{
			get
			{
				return m_assemblyPath;
			}
			set
			{
				m_assemblyPath = value;
			}
		}

		public string ExtractorClassName
		{
			get
			{
				return m_extractorClassName;
			}
			set
			{
				m_extractorClassName = value;
			}
		}

		public string InserterClassName
		{
			get
			{
				return m_inserterClassName;
			}
			set
			{
				m_inserterClassName = value;
			}
		}

		public string PackagePath
		{
			get
			{
				return m_packagePath;
			}
			set
			{
				m_packagePath = value;
			}
		}

		public SerializableStringDictionary NeutralizerPaths
		{
			get
			{
				return m_neutralizerPaths;
			}
			set
			{
				m_neutralizerPaths = value;
			}
		}

		public bool StoreNeutral
		{
			get
			{
				return m_storeNeutral;
			}
			set
			{
				m_storeNeutral = value;
			}
		}

		public bool ApplyNeutral
		{
			get
			{
				return m_applyNeutral;
			}
			set
			{
				m_applyNeutral = value;
			}
		}

		public WindowsVersion.Platform []SupportedPlatforms
		{
			get
			{
				return m_supportedPlatforms;
			}
			// A null value is stored as an empty array, so SupportsPlatform never indexes into
			// null through this setter.
			set
			{
				if (value == null)
				{
					m_supportedPlatforms = new WindowsVersion.Platform[0];
				}
				else
				{
					m_supportedPlatforms = value;
				}
			}
		}

		public bool SupportsPlatform(WindowsVersion.Platform platform)
		{
			return (Array.IndexOf(m_supportedPlatforms, platform) > -1);
		}

		/// <summary>
		/// elementName is an XPath relative to the element, so a plain name finds the first child
		/// of that name; no match gives the default.
		/// </summary>
		protected static string RetrieveValue(XmlElement packageBlockRoot, string elementName, string defaultValue)
		{
			System.Xml.XmlNode specialInfoNode = packageBlockRoot.SelectSingleNode(elementName);

			if (specialInfoNode == null)
			{
				return defaultValue;
			}

			return specialInfoNode.InnerText;
		}

		/// <summary>
		/// A value equal to the default removes any existing element, null leaves it untouched, and
		/// any other value creates or overwrites it.
		/// </summary>
		protected static void SetValue(XmlElement packageBlockRoot, string elementName, string newValue, string defaultValue)
		{
			System.Xml.XmlNode specialInfoNode = packageBlockRoot.SelectSingleNode(elementName);

			if (newValue == defaultValue)
			{
				if (specialInfoNode != null)
				{
					packageBlockRoot.RemoveChild(specialInfoNode);
				}
			}
			else if (newValue != null)
			{
				if (specialInfoNode == null)
				{
					specialInfoNode = packageBlockRoot.OwnerDocument.CreateElement(elementName);
					packageBlockRoot.AppendChild(specialInfoNode);
				}

				specialInfoNode.InnerText = newValue;
			}
		}

        /// <summary>
        /// Returns null without a NeutralizerInformation child. Missing fields default to empty
        /// strings, true for both flags, and the current platform name.
        /// </summary>
        public static NeutralizerInformation Load(XmlElement packageBlockRoot)
		{
			XmlElement specialInfoBlock = packageBlockRoot.SelectSingleNode(@"NeutralizerInformation") as XmlElement;
			if (specialInfoBlock == null)
			{
				return null;
			}

			NeutralizerInformation neuInfo = new NeutralizerInformation();
			neuInfo.AssemblyPath = RetrieveValue(specialInfoBlock, @"AssemblyPath", String.Empty);
			neuInfo.ExtractorClassName = RetrieveValue(specialInfoBlock, @"ExtractorClassName", String.Empty);
			neuInfo.InserterClassName = RetrieveValue(specialInfoBlock, @"InserterClassName", String.Empty);
			neuInfo.PackagePath = RetrieveValue(specialInfoBlock, @"PackagePath", String.Empty);
			neuInfo.StoreNeutral = SettingsConverter.ConvertToBool(RetrieveValue(specialInfoBlock, @"StoreNeutral", @"true"));
			neuInfo.ApplyNeutral = SettingsConverter.ConvertToBool(RetrieveValue(specialInfoBlock, @"ApplyNeutral", @"true"));
			neuInfo.NeutralizerPaths = new SerializableStringDictionary();

			XmlElement pathsBlock = specialInfoBlock.SelectSingleNode(@"Paths") as XmlElement;
			if (pathsBlock != null)
			{
				foreach (XmlElement pathNode in pathsBlock.SelectNodes(@"Path"))
				{
					// Path elements without a Key are ignored; a repeated key keeps the last
					// value.
					if (pathNode.HasAttribute(@"Key"))
					{
						neuInfo.NeutralizerPaths[pathNode.GetAttribute(@"Key")] = pathNode.InnerText;
					}
				}
			}

			System.Collections.ArrayList theList = new System.Collections.ArrayList();
			string opSystem = RetrieveValue(specialInfoBlock, @"SupportedPlatforms", WindowsVersion.IsWindows() ? @"Windows" : WindowsVersion.IsMac() ? @"Mac" : @"Linux");
			
			// Split on '|'; Enum.IsDefined compares case-sensitively, so "Windows|Mac" gives both
			// values while "windows" gives none.
			foreach (string operatingSystem in opSystem.Split('|'))
			{
				if (Enum.IsDefined(typeof(WindowsVersion.Platform), operatingSystem))
				{
					theList.Add((WindowsVersion.Platform)Enum.Parse(typeof(WindowsVersion.Platform), operatingSystem, true));
				}
			}

			neuInfo.SupportedPlatforms = (WindowsVersion.Platform[])theList.ToArray(typeof(WindowsVersion.Platform));

			return neuInfo;
		}

        /// <summary>
        /// Appends a new block each call without removing an older one. Load reads the first match,
        /// so saving twice into one element loads back the earlier block.
        /// </summary>
        public void Save(XmlElement packageBlockRoot)
		{
			XmlElement specialInfoBlock = packageBlockRoot.OwnerDocument.CreateElement(@"NeutralizerInformation");
			packageBlockRoot.AppendChild(specialInfoBlock);

			SetValue(specialInfoBlock, @"AssemblyPath", AssemblyPath, String.Empty);
			SetValue(specialInfoBlock, @"ExtractorClassName", ExtractorClassName, String.Empty);
			SetValue(specialInfoBlock, @"InserterClassName", InserterClassName, String.Empty);
			SetValue(specialInfoBlock, @"PackagePath", PackagePath, String.Empty);
			SetValue(specialInfoBlock, @"StoreNeutral", SettingsConverter.ConvertToString(StoreNeutral), @"true");
			SetValue(specialInfoBlock, @"ApplyNeutral", SettingsConverter.ConvertToString(ApplyNeutral), @"true");
			// Written even when empty; Load treats an empty or missing Paths element alike.
			XmlElement pathsNode = packageBlockRoot.OwnerDocument.CreateElement(@"Paths");
			specialInfoBlock.AppendChild(pathsNode);

			foreach (string theKey in this.NeutralizerPaths.Keys)
			{
				XmlElement pathNode = packageBlockRoot.OwnerDocument.CreateElement(@"Path");
				pathNode.SetAttribute(@"Key", theKey);
				pathNode.InnerText = this.NeutralizerPaths[theKey];
				pathsNode.AppendChild(pathNode);
			}

			string operatingSystems = String.Empty;
			// An empty list is saved as the current platform name and loads back as one entry.
			// Otherwise names are joined with '|', so Windows and Linux give Windows|Linux.
			if (SupportedPlatforms.Length == 0)
			{
				operatingSystems = WindowsVersion.IsWindows() ? @"Windows" : WindowsVersion.IsMac() ? @"Mac" : @"Linux";
			}
			else
			{
				foreach (WindowsVersion.Platform supportedOS in SupportedPlatforms)
				{
					if (operatingSystems.Length > 0)
					{
						operatingSystems += @"|";
					}
					operatingSystems += supportedOS.ToString();
				}
			}
			SetValue(specialInfoBlock, @"SupportedPlatforms", operatingSystems, String.Empty);
		}
	}
}
