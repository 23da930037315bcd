using System;
using System.IO;
using Mono.Unix;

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
		/// Copies the folder tree. Junction points (reparse points: symbolic links here) are entered
		/// only when followJunctionPoints is set; otherwise each is copied as a link to the same target
		/// (an item already at its place is kept).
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
				string target = Path.Combine(targetDirectory, Path.GetFileName(directory));
				if(!followJunctionPoints && (File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0)
				{
					UnixSymbolicLinkInfo link = new UnixSymbolicLinkInfo(target);
					if(!link.Exists)
						link.CreateSymbolicLinkTo(new UnixSymbolicLinkInfo(directory).ContentsPath);
					continue;
				}
				Copy(directory, target, options, followJunctionPoints);
			}
		}

		/// <summary>
		/// Re-points junction points (symbolic links) under directory that lead into oldRoot so they
		/// lead into newRoot; links are not entered.
		/// </summary>
		public static void MapJunctionPoints(string directory, string oldRoot, string newRoot)
		{
			oldRoot = oldRoot.TrimEnd('/');
			foreach(string entry in Directory.GetFileSystemEntries(directory))
			{
				UnixSymbolicLinkInfo link = new UnixSymbolicLinkInfo(entry);
				if(!link.IsSymbolicLink)
				{
					if(Directory.Exists(entry))
						MapJunctionPoints(entry, oldRoot, newRoot);
					continue;
				}
				string target = link.ContentsPath;
				if(target != oldRoot && !target.StartsWith(oldRoot + "/", StringComparison.Ordinal))
					continue;
				link.Delete();
				link.CreateSymbolicLinkTo(newRoot.TrimEnd('/') + target.Substring(oldRoot.Length));
			}
		}
	}
}
