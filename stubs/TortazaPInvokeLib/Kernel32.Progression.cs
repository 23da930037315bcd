// Stands in for TortazaPInvokeLib's kernel32.dll wrappers (Windows API), as managed code:
// the free-space query Progression makes.
using System.IO;

namespace Tortaza.PInvoke
{
	public static partial class Kernel32
	{
		/// <summary>Free and total bytes of the drive holding the given path.</summary>
		public static bool GetDiskFreeSpaceEx(string directoryName, ref long freeBytesAvailable, ref long totalNumberOfBytes, ref long totalNumberOfFreeBytes)
		{
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(directoryName)));
			freeBytesAvailable = drive.AvailableFreeSpace;
			totalNumberOfBytes = drive.TotalSize;
			totalNumberOfFreeBytes = drive.TotalFreeSpace;
			return true;
		}
	}
}
