// Stands in for TortazaPInvokeLib's shell32.dll wrappers (Windows API), as managed code.
using System;
using System.IO;
using System.Text;

namespace Tortaza.PInvoke
{
	public static partial class Shell32
	{
		private const int CSIDL_PROFILE = 0x28, CSIDL_COMMON_DOCUMENTS = 0x2E, CSIDL_PROFILES = 0x3E;

		/// <summary>
		/// The folder for a CSIDL number: those System.Environment knows, the user's profile (home),
		/// the shared documents, and the folder that holds the profiles. Others give E_FAIL.
		/// </summary>
		public static int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath)
		{
			string path = null;
			string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			if(nFolder == CSIDL_PROFILE)
				path = profile;
			else if(nFolder == CSIDL_PROFILES)
				path = Path.GetDirectoryName(profile.TrimEnd(Path.DirectorySeparatorChar));
			else if(nFolder == CSIDL_COMMON_DOCUMENTS)
				path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			else if(Enum.IsDefined(typeof(Environment.SpecialFolder), nFolder))
				path = Environment.GetFolderPath((Environment.SpecialFolder)nFolder);
			if(path == null || path.Length == 0)
				return Hresult.E_FAIL;
			pszPath.Length = 0;
			pszPath.Append(path);
			return Hresult.S_OK;
		}
	}

	public static class Hresult
	{
		public const int S_OK = 0;
		public const int E_FAIL = unchecked((int)0x80004005);
	}
}
