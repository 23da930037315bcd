using System;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// File helpers over System.IO.File; streams are opened through FileStreamEx.
	/// </summary>
	public sealed class FileEx
	{
		/// <summary>
		/// Holds only static members; the private constructor keeps it from being created.
		/// </summary>
		private FileEx()
		{
		}

		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static void Delete(string path)
		{
			File.Delete(path);
		}

		public static void Move(string sourceFileName, string destFileName)
		{
			File.Move(sourceFileName, destFileName);
		}

		public static void Copy(string sourceFileName, string destFileName)
		{
			// Throws if the destination already exists; the overload with overwrite replaces it
			// instead.
			File.Copy(sourceFileName, destFileName);
		}

		public static void Copy(string sourceFileName, string destFileName, bool overwrite)
		{
			File.Copy(sourceFileName, destFileName, overwrite);
		}

		public static FileStream Create(string path)
		{
			// FileMode.Create truncates an existing file, and FileShare.None keeps every other
			// open out until this stream is disposed.
			return new FileStreamEx(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
		}

		public static FileStream Open(string path, FileMode mode)
		{
			return new FileStreamEx(path, mode);
		}

		public static FileStream Open(string path, FileMode mode, FileAccess access)
		{
			return new FileStreamEx(path, mode, access);
		}

		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStreamEx(path, mode, access, share);
		}

		public static FileStream OpenRead(string path)
		{
			// FileShare.Read lets other readers in but refuses writers while the stream is open.
			return new FileStreamEx(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public static FileAttributes GetAttributes(string path)
		{
			return File.GetAttributes(path);
		}

		public static void SetAttributes(string path, FileAttributes attributes)
		{
			File.SetAttributes(path, attributes);
		}

		public static DateTime GetCreationTime(string path)
		{
			return File.GetCreationTime(path);
		}

		public static DateTime GetLastWriteTime(string path)
		{
			return File.GetLastWriteTime(path);
		}

		public static DateTime GetLastWriteTimeUtc(string path)
		{
			return File.GetLastWriteTimeUtc(path);
		}
	}
}
