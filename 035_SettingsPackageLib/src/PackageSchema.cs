/*
 * Holds the package format's vocabulary as constants: XPath expressions, element and attribute
 * names, and the lower-case keywords allowed in type, subtype and overwrite attributes. Paths
 * beginning with "/Package" are evaluated against the whole document. The relative ones, such as
 * "@Type" or "Location", are evaluated from the element of one setting, list, variable or process.
 * The readers in the other files pass these to SelectSingleNode and SelectNodes, so changing a
 * value changes which XML they match.
 */
using System;

namespace SettingsPackageLib
{
	public sealed class PackageSchema
	{
		/// <summary>
		/// The private constructor and the sealed class leave only static members, and no instance
		/// can be created.
		/// </summary>
		private PackageSchema()
		{
		}

		/*** PACKAGE ATTRIBUTES BEGIN HERE ***/

		public static string LocationTypeDefault
		{
			// Returns the same string as LocationTypeRegistry, so the two stay in step if that
			// constant changes.
			get
			{
				return PackageSchema.LocationTypeRegistry;
			}
		}

		public static string LocationSubTypeDefault
		{
			get
			{
				// This is the same text as LocationSubTypeValue but written out separately, so the
				// two must be changed together.
				return "value";
			}
		}

		/// <summary>
		/// Each full-document path differs from the bare name below it only by the "/Package/@"
		/// prefix, so both must change together.
		/// </summary>
		public const string PackageNameAttributePath = "/Package/@Name";
		public const string NameAttribute = "Name";

		public const string PackageCategoryAttributePath = "/Package/@Category";
		public const string CategoryAttribute = "Category";

		public const string PackageTypeAttributePath = "/Package/@Type";
		public const string TypeAttribute = "Type";

		public const string PackageVersionAttributePath = "/Package/@Version";

		public const string PackageDisplayCategory = "/Package/@DisplayCategory";

		public const string PackageDescriptionPath = "/Package/Description";

		public const string PackageSupportedVersionsVersionPath = "/Package/SupportedVersions/Version";
		public const string PackageComponentPath = "/Package/Component";

		public const string PackageFindPath = "/Package/Find";

		public const string PackageOrderPath = "/Package/Order";

		public const string PackageDictionaryPath = "/Package/Dictionary";

		/// <summary>
		/// This XPath union matches direct children with any of the three element names, in
		/// document order. The Children and HasChildren getters spell the same expression out
		/// literally, so a change here does not reach them.
		/// </summary>
		public const string ScopedItemPath = "Setting | SettingsList | Variable";

		public const string SettingElement = "Setting";

		public const string SettingsListElement = "SettingsList";
		/// <summary>
		/// PackageSettingsList.Type compares these case-sensitively. Only "value" is tested there,
		/// and any other text counts as a key list.
		/// </summary>
		public const string SettingsListTypeKey = "key";
		public const string SettingsListTypeValue = "value";
		
		public const string VariableElement = "Variable";

		public const string LocationElementPath = "Location";

		public const string VariableSimpleSettingPath = "Setting";

		public const string TransformElementPath = "Transform";

		public const string ProcessorElementPath = "Processor";

		public const string FindVersionPath = "Version";
		public const string VersionInformation = "VersionInformation";
		public const string FindName = "Name";

		public const string OrderBeforePath = "Before";
		public const string OrderAfterPath = "After";

		public const string Version = "Version";
		public const string Name = "Name";

		/// <summary>
		/// These are relative attribute paths; selecting one returns the attribute node, whose
		/// Value is the raw attribute text.
		/// </summary>
		public const string NameAttributePath = "@Name";

		public const string TypeAttributePath = "@Type";

		public const string DefaultAttributePath = "@DefaultValue";
		public const string OSVersionAttributePath = "@OSVersion";
		public const string MigrateIfSetAttributePath = "@MigrateIfSet";

		public const string VersionAttributePath = "@Version";
		public const string MethodAttributePath = "@Method";

		public const string OSElementPath = "OS";
		public const string WindowsValue = "Windows";
		public const string MacValue = "Mac";
		public const string LinuxValue = "Linux";

		public const string SubTypeAttributePath = "@SubType";

		public const string FileAttributePath = "@File";

		public const string DataTypeAttributePath = "@DataType";

		/// <summary>
		/// PackageSetting.SettingTypeFromString matches these after lower-casing its input. Both
		/// "text" and "string" map to the string type, and only "string" is written back.
		/// </summary>
		public const string SettingTypeAuto = "auto";
		public const string SettingTypeFilePath = "filepath";
		public const string SettingTypeBoolean = "boolean";
		public const string SettingTypeNumber = "number";
		public const string SettingTypeDecimal = "decimal";
		public const string SettingTypeBinary = "binary";
		public const string SettingTypeText = "text";
		public const string SettingTypeString = "string";
		public const string SettingTypeFile = "file";
		public const string SettingTypeDate = "date";
		public const string SettingTypeDateTime = "datetime";
		

		/// <summary>
		/// This attribute is parsed with Convert.ToBoolean, which accepts only true or false in any
		/// letter case and throws on other text.
		/// </summary>
		public const string SettingCreateAttributePath = "@Create";

		public const string LocationSubTypeKey = "key";
		public const string LocationSubTypeSubKey = "subkey";
		public const string LocationSubTypeValue = "value";
		public const string LocationSubTypeValueName = "valuename";
		public const string LocationSubTypeValueExistence = "valueexistence";
		public const string LocationSubTypePattern = "pattern";

		public const string LocationFileOverwritePath = "@FileOverwrite";
		public const string LocationFileOverwriteAlways = "always";
		public const string LocationFileOverwriteIfNewer = "ifnewer";
		public const string LocationFileOverwriteNever = "never";

		public const string LocationTypeFile = "file";
		public const string LocationTypeRegistry = "registry";
		public const string LocationTypeIni = "ini";
		public const string LocationTypeKdeIni = "kdeini";
		public const string LocationTypeBinary = "binary";
		public const string LocationTypeXml = "xml";
		public const string LocationTypeOOR = "oor";
        public const string LocationTypeJS = "js";
		public const string LocationTypeGConf = "gconf";
		public const string LocationTypeColonSeparated = "colonseparated";

        public const string LocationTypePList = "plist";

		public const string SettingDictionaryPath = "Dictionary";
		public const string SettingDefaultPath = "Default";

		public const string DictionaryEntryPath = "Entry";

		public const string DictionaryEntryKey = "Key";
		public const string DictionaryEntryValue = "Value";
		public const string DictionaryEntryValueLocationPath = "Value/Location";

		public const string PackageProcessPath = "/Package/Process";

		public const string PackageFeaturePath = "/Package/Features/Feature";
		public const string PackageFeatureBooleanType = "boolean";


		/// <summary>
		/// PackageProcess evaluates each of these from a Process element.
		/// </summary>
		public const string ProcessStopAttributePath = "@Stop";
		public const string ProcessStartAttributePath = "@Start";
		public const string ProcessIfAnyAreSetAttributePath = "@IfAnyAreSet";
		public const string ProcessStartHiddenAttributePath = "@StartHidden";
		public const string ProcessArgumentsAttributePath = "@Arguments";

		public const string PackageStoreNeutralPath = "/Package/Neutrality/StoreNeutral";
		public const string PackageApplyNeutralPath = "/Package/Neutrality/ApplyNeutral";

        public const string PackagePlatformsPath = "/Package/@Platforms";

        public const string UserNameSymbol = "UserName";
		public const string CurrentUserSymbol = "CurrentUser";

		/*** SETTING LOGGING PATHS ***/
		public const string CreateLogMessageResourceID = "@CreateLogMessageResourceID";
		/// <summary>
		/// Like the create entry above, these are attribute paths read by the matching
		/// PackageSetting getters, which return null when the attribute is missing.
		/// </summary>
		public const string ModifyLogMessageResourceID = "@ModifyLogMessageResourceID";
		public const string FailLogMessageResourceID = "@FailLogMessageResourceID";
	}
}
