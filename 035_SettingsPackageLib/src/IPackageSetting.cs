/*
 * Extends a scoped item with child items, creation flag, locations, default values, transform,
 * dictionary and processor.
 */
namespace SettingsPackageLib
{
	public interface IPackageSetting : IScopedItem
	{
		bool Create { get; }
		bool HasChildren { get; }
		IScopedItem[] Children { get; }

		PackageTransform Transform { get; }
		PackageLocation[] Locations { get; set; }
		PackageDefaultValue[] DefaultValues { get;}
		PackageDictionary Dictionary { get; }
		PackageProcessor Processor { get; }
	}
}
