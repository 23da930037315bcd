/*
 * Defines a context contract whose Load and Unload calls each report success as a bool.
 */
namespace Users
{
	public interface ILoadableContext
	{
        bool Load();
        bool Unload();
	}
}
