/*
 * Declares reading and writing values at package locations, symbol table setup, closing, and
 * supported type queries.
 */
namespace SettingsPackageLib
{
	public interface IAccessor
	{
		object Extract(PackageLocation location);
		void Insert(PackageLocation location, object theValue);
		void InitializeSymbolTable(Tortaza.SymbolTable paths);
		void Close();
		string[] SupportedTypes();
		string[] SupportedSubTypes(string type);
	}
}
