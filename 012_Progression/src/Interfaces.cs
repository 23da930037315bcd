using System;
using System.Collections;
using System.Xml;
using Tortaza;

namespace Progression
{
	/// <summary>
	/// How GetFile/GetSettingFile treat a file already at the destination. The package attributes
	/// "always" and "ifnewer" are what the inserter calls Overwrite and Detect.
	/// </summary>
	public enum OverwriteOption
	{
		NORMAL,
		Always,
		Overwrite = Always,
		IfNewer,
		Detect = IfNewer,
		Never,
		OverwriteIfDifferentDate
	}

	/// <summary>
	/// A plug-in that changes matching files on their way into the package and back out.
	/// </summary>
	public interface IFileConverter
	{
		bool Matches(string filePath);
		bool StoreFile(string fileToConvert, out string filePathToStore, out bool deleteFileWhenStored);
		void ApplyFile(ref string filePath, string tempPathToWorkIn);
		void CloseStore();
		void CloseApply();
	}

	public interface INeutralizer
	{
		string Name { get; }
		string Category { get; }
		string Type { get; }
		string DisplayCategory { get; }
		string Description { get; }
		string Icon { get; }
		string[] OrderBefore { get; }
		string[] OrderAfter { get; }
		bool StoreNeutral { get; }
		bool ApplyNeutral { get; }
		WindowsVersion.Platform[] SupportedPlatforms { get; }
		FeatureList Features { get; }
		string[] ProcessNamesToKill(bool includeSelfInListToKill, FeatureList features);
		void Close();
	}

	public interface INeutralizerWithPackage : INeutralizer
	{
		string PackagePath { get; set; }
	}

	public interface IExtractor : INeutralizer
	{
		void Extract(Hashtable settings, PlatformNeutralPackage pnp);
	}

	public interface IInserter : INeutralizer
	{
		void Insert(Hashtable settings, PlatformNeutralPackage pnp);
	}

	/// <summary>
	/// An object that writes itself into a package element; it is read back through a
	/// (XmlElement, PlatformNeutralPackage) constructor.
	/// </summary>
	public interface PNPSerializable
	{
		void SerializeToFile(XmlElement objectElement, PlatformNeutralPackage pnp);
	}

	[Serializable]
	public class PlatformNeutralPackageException : Exception
	{
		public PlatformNeutralPackageException(string message) : base(message) { }
		public PlatformNeutralPackageException(string message, Exception inner) : base(message, inner) { }
	}

	[Serializable]
	public class PlatformNeutralPackageOutOfDiskSpaceException : PlatformNeutralPackageException
	{
		public PlatformNeutralPackageOutOfDiskSpaceException(string message) : base(message) { }
	}

	[Serializable]
	public class InvalidPasswordException : PlatformNeutralPackageException
	{
		public InvalidPasswordException(string message) : base(message) { }
	}
}
