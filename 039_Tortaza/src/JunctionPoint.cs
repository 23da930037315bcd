using System.IO;

namespace Tortaza
{
	/// <summary>
	/// Junction points (reparse points: symbolic links here) in the file system.
	/// </summary>
	public sealed class JunctionPoint
	{
		private JunctionPoint()
		{
		}

		/// <summary>True when the file or folder at path is itself a reparse point.</summary>
		public static bool Exists(string path)
		{
			return (File.Exists(path) || Directory.Exists(path)) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
		}
	}
}
