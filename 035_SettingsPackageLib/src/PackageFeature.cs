using System;
using System.Xml;
using Tortaza;

namespace SettingsPackageLib
{
	/// <summary>
	/// A Features/Feature element: an option the user can switch. Its value is kept in the symbol
	/// table under FeaturePrefix + Name.
	/// </summary>
	public class PackageFeature
	{
		public const string FeaturePrefix = "feature:";

		private XmlNode m_rootNode;

		public PackageFeature(XmlNode node)
		{
			m_rootNode = node;
		}

		/// <summary>
		/// True when the feature's symbol is set to a true value; a missing symbol is false.
		/// </summary>
		public static bool ShouldMigrate(SymbolTable variables, string featureName)
		{
			string value = variables[FeaturePrefix + featureName];
			return value != null && SettingsConverter.ConvertToBool(value);
		}

		public string Name
		{
			get { return Read(PackageSchema.NameAttributePath); }
		}

		public string Type
		{
			get { return Read(PackageSchema.TypeAttributePath); }
		}

		public string DefaultValue
		{
			get { return Read(PackageSchema.DefaultAttributePath); }
		}

		private string Read(string path)
		{
			XmlNode node = m_rootNode.SelectSingleNode(path);
			return node == null ? String.Empty : node.Value.Trim();
		}
	}
}
