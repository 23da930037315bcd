using System;
using System.Collections;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// The machine's drives (mount points on hosts without drive letters) and their kinds.
	/// </summary>
	public sealed class Drive
	{
		public enum EDriveType
		{
			UnknownDiskType,
			RemovableDiskType,
			LocalDiskType, Fixed = LocalDiskType, FIXED = LocalDiskType, DRIVE_FIXED = LocalDiskType,
			NetworkDiskType, NetworkDrive = NetworkDiskType,
			CdDiskType,
			RamDiskType,
			UNCDrive
		}

		private Drive()
		{
		}

		public static string[] GetDrives()
		{
			ArrayList names = new ArrayList();
			foreach(DriveInfo drive in DriveInfo.GetDrives())
				names.Add(drive.Name);
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// The kind of the drive that holds the path (a drive name or any path on it).
		/// </summary>
		public static EDriveType GetDriveType(string path)
		{
			if(path == null || path.Length == 0)
				return EDriveType.UnknownDiskType;
			if(path.StartsWith(@"\\") || path.StartsWith("//"))
				return EDriveType.UNCDrive;
			DriveInfo drive = FindDrive(path);
			if(drive == null)
				return EDriveType.UnknownDiskType;
			switch(drive.DriveType)
			{
				case DriveType.Fixed:
					return EDriveType.LocalDiskType;
				case DriveType.Removable:
					return EDriveType.RemovableDiskType;
				case DriveType.Network:
					return EDriveType.NetworkDiskType;
				case DriveType.CDRom:
					return EDriveType.CdDiskType;
				case DriveType.Ram:
					return EDriveType.RamDiskType;
			}
			return EDriveType.UnknownDiskType;
		}

		/// <summary>
		/// The volume label with the drive name, or the name alone when there is no label.
		/// </summary>
		public static string GetDisplayName(string driveName)
		{
			DriveInfo drive = FindDrive(driveName);
			string label = null;
			try
			{
				label = drive == null ? null : drive.VolumeLabel;
			}
			catch(IOException)
			{
			}
			return label == null || label.Length == 0 || label == drive.Name ? driveName : string.Format("{0} ({1})", label, driveName);
		}

		/// <summary>
		/// Whether files on the drive carry Windows access lists (NTFS).
		/// </summary>
		public static bool DriveSupportsACLs(string path)
		{
			DriveInfo drive = FindDrive(path);
			try
			{
				return drive != null && string.Compare(drive.DriveFormat, "NTFS", StringComparison.OrdinalIgnoreCase) == 0;
			}
			catch(IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// Whether a network share may be mapped to the drive letter: no local drive uses it.
		/// </summary>
		public static bool DriveIsValidMappedDriveTarget(string driveLetter)
		{
			foreach(DriveInfo drive in DriveInfo.GetDrives())
				if(drive.Name.StartsWith(driveLetter + VolumeSeparator, StringComparison.OrdinalIgnoreCase) && drive.DriveType != DriveType.Network)
					return false;
			return true;
		}

		private const string VolumeSeparator = ":";

		/// <summary>
		/// The drive whose name is the longest start of the full path.
		/// </summary>
		private static DriveInfo FindDrive(string path)
		{
			string full;
			try
			{
				full = Path.GetFullPath(path);
			}
			catch(ArgumentException)
			{
				return null;
			}
			DriveInfo best = null;
			foreach(DriveInfo drive in DriveInfo.GetDrives())
			{
				string name = drive.Name;
				bool under = string.Compare(full, name, StringComparison.OrdinalIgnoreCase) == 0 ||
					full.StartsWith(name.EndsWith(Path.DirectorySeparatorChar.ToString()) ? name : name + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
				if(under && (best == null || name.Length > best.Name.Length))
					best = drive;
			}
			return best;
		}
	}
}
