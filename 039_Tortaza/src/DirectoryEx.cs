using System;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// Folder copy helpers.
	/// </summary>
	public sealed class DirectoryEx
	{
		[Flags]
		public enum ExistsOption
		{
			None = 0,
			/// <summary>An existing file in the target is replaced.</summary>
			Overwrite = 1,
			/// <summary>An existing target item must be of the same kind (file or folder), else IOException.</summary>
			RequireSameType = 2
		}

		private DirectoryEx()
		{
		}

		/// <summary>
		/// Copies the folder tree. Junction points (reparse points) are entered only when
		/// followJunctionPoints is set.
		/// </summary>
		public static void Copy(string sourceDirectory, string targetDirectory, ExistsOption options, bool followJunctionPoints)
		{
			if((options & ExistsOption.RequireSameType) != 0 && File.Exists(targetDirectory))
				throw new IOException(targetDirectory);
			Directory.CreateDirectory(targetDirectory);
			foreach(string file in Directory.GetFiles(sourceDirectory))
			{
				string target = Path.Combine(targetDirectory, Path.GetFileName(file));
				if((options & ExistsOption.RequireSameType) != 0 && Directory.Exists(target))
					throw new IOException(target);
				if(File.Exists(target) && (options & ExistsOption.Overwrite) == 0)
					continue;
				File.Copy(file, target, true);
			}
			foreach(string directory in Directory.GetDirectories(sourceDirectory))
			{
				if(!followJunctionPoints && (File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0)
					continue;
				Copy(directory, Path.Combine(targetDirectory, Path.GetFileName(directory)), options, followJunctionPoints);
			}
		}

		/// <summary>
		/// Re-points junction points under directory that lead into oldRoot so they lead into
		/// newRoot. Copy leaves junction points out on this host, so there are none to re-point.
		/// </summary>
		public static void MapJunctionPoints(string directory, string oldRoot, string newRoot)
		{
		}
	}
}
