/*
 * Splits backslash-separated registry paths into root, remainder and leaf, and maps the root
 * segment, given as either a long or a short hive name, to the matching RegistryEx key. For
 * "HKLM\Software\App", the root is "HKLM", RemoveRoot gives "Software\App", the leaf is "App" and
 * RemoveLeaf gives "HKLM\Software".
 */
namespace Tortaza
{
	/// <summary>
	/// Helpers for splitting registry paths into root and leaf.
	/// </summary>
	public sealed class RegistryPath
	{
		/// <summary>
		/// The field is not readonly, and every helper reads it at call time.
		/// </summary>
		public static char PathSeparator = '\\';
		/// <summary>
		/// Each long name and its short form are compared with the root segment as
		/// CaseInsensitiveString values in GetRoot.
		/// </summary>
		public static readonly CaseInsensitiveString LocalMachineKey = (CaseInsensitiveString)"HKEY_LOCAL_MACHINE";
		public static readonly CaseInsensitiveString LocalMachineKeyShort = (CaseInsensitiveString)"HKLM";
		public static readonly CaseInsensitiveString CurrentUserKey = (CaseInsensitiveString)"HKEY_CURRENT_USER";
		public static readonly CaseInsensitiveString CurrentUserKeyShort = (CaseInsensitiveString)"HKCU";
		public static readonly CaseInsensitiveString ClassesRootKey = (CaseInsensitiveString)"HKEY_CLASSES_ROOT";
		public static readonly CaseInsensitiveString ClassesRootKeyShort = (CaseInsensitiveString)"HKCR";
		public static readonly CaseInsensitiveString UsersKey = (CaseInsensitiveString)"HKEY_USERS";
		public static readonly CaseInsensitiveString UsersKeyShort = (CaseInsensitiveString)"HKU";
		public static readonly CaseInsensitiveString CurrentConfigKey = (CaseInsensitiveString)"HKEY_CURRENT_CONFIG";
		public static readonly CaseInsensitiveString CurrentConfigKeyShort = (CaseInsensitiveString)"HKCC";
		public static readonly CaseInsensitiveString DynamicDataKey = (CaseInsensitiveString)"HKEY_DYN_DATA";
		public static readonly CaseInsensitiveString DynamicDataKeyShort = (CaseInsensitiveString)"HKDD";
		public static readonly CaseInsensitiveString PerformanceDataKey = (CaseInsensitiveString)"HKEY_PERFORMANCE_DATA";
		public static readonly CaseInsensitiveString PerformanceDataKeyShort = (CaseInsensitiveString)"HKPD";

		private RegistryPath()
		{
		}

		/// <summary>
		/// Returns false for a path with no separator or one that ends in a separator: "HKLM" and
		/// "HKLM\Software\" both have an empty leaf.
		/// </summary>
		public static bool HasLeaf(string path)
		{
			if(GetLeaf(path).Length == 0)
				return false;
			return true;
		}

		public static string GetLeaf(string path)
		{
			// Uses the last separator, so only the final segment is returned.
			int index = path.LastIndexOf(PathSeparator);
			if(index != -1)
				return path.Substring(index + 1);
			return string.Empty;
		}

		public static string GetRootPath(string path)
		{
			// Uses the first separator: the root is everything before it, or the whole path when
			// there is none.
			int index = path.IndexOf(PathSeparator);
			string root;
			if(index == -1)
				root = path;
			else
				root = path.Substring(0, index);
			return root;
		}

		/// <summary>
		/// Returns null when the root segment names no known hive.
		/// </summary>
		public static RegistryKeyEx GetRoot(string path)
		{
			string rootPath = GetRootPath(path);
			RegistryKeyEx root = null;

			if((CaseInsensitiveString)rootPath == LocalMachineKeyShort || (CaseInsensitiveString)rootPath == LocalMachineKey)
				root = RegistryEx.LocalMachine;
			else if((CaseInsensitiveString)rootPath == CurrentUserKeyShort || (CaseInsensitiveString)rootPath == CurrentUserKey)
				root = RegistryEx.CurrentUser;
			else if((CaseInsensitiveString)rootPath == ClassesRootKeyShort || (CaseInsensitiveString)rootPath == ClassesRootKey)
				root = RegistryEx.ClassesRoot;
			else if((CaseInsensitiveString)rootPath == UsersKeyShort || (CaseInsensitiveString)rootPath == UsersKey)
				root = RegistryEx.Users;
			else if((CaseInsensitiveString)rootPath == CurrentConfigKeyShort || (CaseInsensitiveString)rootPath == CurrentConfigKey)
				root = RegistryEx.CurrentConfig;
			else if((CaseInsensitiveString)rootPath == DynamicDataKeyShort || (CaseInsensitiveString)rootPath == DynamicDataKey)
				root = RegistryEx.DynData;
			else if((CaseInsensitiveString)rootPath == PerformanceDataKeyShort || (CaseInsensitiveString)rootPath == PerformanceDataKey)
				root = RegistryEx.PerformanceData;

			return root;
		}

		public static string RemoveLeaf(string path)
		{
			int index = path.LastIndexOf(PathSeparator);
			// Cuts from the last separator to the end; a path with no separator comes back
			// unchanged.
			if(index != -1)
				return path.Remove(index, path.Length - index);
			return path;
		}

		public static string RemoveRoot(string path)
		{
			int rootLength = GetRootPath(path).Length;
			// "HKLM" alone gives an empty string. Otherwise the root and the separator after it
			// are dropped, so "HKLM\" also gives an empty string.
			if(rootLength >= path.Length)
				return string.Empty;
			return path.Remove(0, rootLength + 1);
		}
	}
}
