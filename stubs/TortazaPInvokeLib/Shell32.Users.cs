// Stands in for the shell32.dll constant (shlobj.h) that Users passes to SHGetFolderPath.
namespace Tortaza.PInvoke
{
	public static partial class Shell32
	{
		public const int SHGFP_TYPE_CURRENT = 0;
	}
}
