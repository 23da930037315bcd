/*
 * Declares the name, path, OS version and migrate-if-set strings shared by scoped package items.
 */
namespace SettingsPackageLib
{
	public interface IScopedItem
	{
		string Name { get;}
		string Path { get;}
		string OSVersion { get;}
		string MigrateIfSet { get; }
	}
}
