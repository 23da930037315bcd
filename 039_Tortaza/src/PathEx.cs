using System;
using System.Collections;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// Path helpers over System.IO.Path, plus the program's own temp files and folders.
	/// </summary>
	public sealed class PathEx
	{
		public static readonly char DirectorySeparatorChar = Path.DirectorySeparatorChar;
		public static readonly char VolumeSeparatorChar = Path.VolumeSeparatorChar;

		private static string s_tempPath = null;
		private static ArrayList s_tempItems = new ArrayList();

		private PathEx()
		{
		}

		public static string Combine(string path1, string path2)
		{
			return Path.Combine(path1, path2);
		}

		public static string GetFileName(string path)
		{
			return Path.GetFileName(path);
		}

		public static string GetDirectoryName(string path)
		{
			return Path.GetDirectoryName(path);
		}

		/// <summary>
		/// Parent of a path written the Windows way (backslashes) on any host; null when there is none.
		/// </summary>
		public static string GetDirectoryNameWindows(string path)
		{
			if(path == null)
				return null;
			int index = path.TrimEnd('\\', '/').LastIndexOfAny(new char[] { '\\', '/' });
			return index < 0 ? null : path.Substring(0, index);
		}

		public static string GetFileNameWithoutExtension(string path)
		{
			return Path.GetFileNameWithoutExtension(path);
		}

		public static string GetExtension(string path)
		{
			return Path.GetExtension(path);
		}

		public static string GetFullPath(string path)
		{
			return Path.GetFullPath(path);
		}

		public static string GetPathRoot(string path)
		{
			return Path.GetPathRoot(path);
		}

		/// <summary>
		/// The 8.3 short form of the file name. Hosts without short names give the name itself.
		/// </summary>
		public static string Get8dot3FileName(string path)
		{
			return GetFileName(path);
		}

		/// <summary>
		/// The path with each existing part spelt as on disk; parts that do not exist stay as given.
		/// </summary>
		public static string GetCorrectCaseForPath(string path)
		{
			if(path == null || path.Length == 0)
				return path;
			string full = Path.GetFullPath(path);
			string root = Path.GetPathRoot(full);
			string result = root;
			string[] parts = full.Substring(root.Length).Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				if(Directory.Exists(result))
				{
					foreach(string entry in Directory.GetFileSystemEntries(result))
					{
						string name = Path.GetFileName(entry);
						if(string.Compare(name, part, StringComparison.OrdinalIgnoreCase) == 0)
						{
							part = name;
							if(name == parts[i])
								break;
						}
					}
				}
				result = Path.Combine(result, part);
			}
			if(path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !result.EndsWith(Path.DirectorySeparatorChar.ToString()))
				result += Path.DirectorySeparatorChar;
			return result;
		}

		public static string GetTempPath()
		{
			return s_tempPath != null ? s_tempPath : Path.GetTempPath();
		}

		/// <summary>
		/// Later temp files and folders go under the given folder, which is created if missing.
		/// </summary>
		public static void SetTempPath(string path)
		{
			Directory.CreateDirectory(path);
			s_tempPath = path;
		}

		public static string GetTempFileName()
		{
			return GetTempFileName(true);
		}

		/// <summary>
		/// Creates an empty file of a new name in the temp folder; when cleanUp is set it is
		/// deleted by CleanupTempFilesAndFolders.
		/// </summary>
		public static string GetTempFileName(bool cleanUp)
		{
			string path = Path.Combine(GetTempPath(), "tmp" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".tmp");
			File.Create(path).Close();
			if(cleanUp)
				lock(s_tempItems)
					s_tempItems.Add(path);
			return path;
		}

		/// <summary>
		/// Creates a new empty folder in the temp folder, deleted by CleanupTempFilesAndFolders.
		/// </summary>
		public static string GetTempFolderName()
		{
			string path = Path.Combine(GetTempPath(), "tmp" + Guid.NewGuid().ToString("N").Substring(0, 12));
			Directory.CreateDirectory(path);
			lock(s_tempItems)
				s_tempItems.Add(path);
			return path;
		}

		/// <summary>
		/// A new unique file name (no folder), e.g. for a stream in a package.
		/// </summary>
		public static string NextFileName()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Deletes the temp files and folders handed out so far; ones in use are left.
		/// </summary>
		public static void CleanupTempFilesAndFolders()
		{
			lock(s_tempItems)
			{
				foreach(string path in s_tempItems)
				{
					try
					{
						if(Directory.Exists(path))
							Directory.Delete(path, true);
						else if(File.Exists(path))
							File.Delete(path);
					}
					catch(IOException)
					{
					}
					catch(UnauthorizedAccessException)
					{
					}
				}
				s_tempItems.Clear();
			}
		}
	}
}
