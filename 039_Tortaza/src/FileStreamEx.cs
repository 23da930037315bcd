using System;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// A FileStream that may open with backup semantics (privileged access) where the host has them.
	/// </summary>
	public class FileStreamEx : FileStream
	{
		private static bool s_useBackupSemantics = false;

		public FileStreamEx(string path, FileMode mode)
			: base(path, mode)
		{
		}

		public FileStreamEx(string path, FileMode mode, FileAccess access)
			: base(path, mode, access)
		{
		}

		public FileStreamEx(string path, FileMode mode, FileAccess access, FileShare share)
			: base(path, mode, access, share)
		{
		}

		public FileStreamEx(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
			: base(path, mode, access, share, bufferSize)
		{
		}

		/// <summary>
		/// Set once the process holds the backup and restore privileges. This host has no such
		/// open mode, so files open as usual either way.
		/// </summary>
		public static bool UseBackupSemantics
		{
			get { return s_useBackupSemantics; }
			set { s_useBackupSemantics = value; }
		}

		/// <summary>
		/// Opens the file and hands its raw OS handle to the caller, who closes it
		/// (Kernel32.CloseHandle).
		/// </summary>
		public static IntPtr OpenHandle(string path, FileAccess access)
		{
			FileStream stream = new FileStream(path, FileMode.Open, access, FileShare.ReadWrite);
			IntPtr handle = stream.SafeFileHandle.DangerousGetHandle();
			stream.SafeFileHandle.SetHandleAsInvalid();
			GC.SuppressFinalize(stream);
			return handle;
		}
	}
}
