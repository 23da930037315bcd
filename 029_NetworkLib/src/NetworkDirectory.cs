using System;
using System.IO;

using Tortaza;

namespace NetworkLib
{
	
	/// <summary>
	/// Similar to <c>System.IO.Directory</c>, but allows access of file paths on different machines.
	/// </summary>
	public class NetworkDirectory
	{
		private NetworkDirectory()
		{
			// Cannot create instances of this class
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.Exists(String)</c>.  Determines whether the given
		/// path refers to an existing directory on the file system.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to check, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// <code>True</code> if path refers to an existing directory; otherwise, <code>false</code>.
		/// </returns>
		public static bool Exists(string pathOnSourceMachine)
		{
			// Each call builds a fresh worker with new rather than Activator.GetObject, and
			// NetworkFile.UseNetworkService is not consulted. The worker runs wherever remoting
			// configuration places NetworkDirectoryWorker.
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.Exists(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.CreateDirectory(String)</c>.  Creates all the directories
		/// at the <code>pathOnSourceMachine</code>.  No exception is thrown if a directory already exists.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to create, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// An object that represents the directory and all subdirectories specified by <c>pathOnSourceMachine</c>.
		/// </returns>
		public static DirectoryInfo CreateDirectory(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.CreateDirectory(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetFiles(String)</c>.  Retrieves the names of files in the specified directory.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to retrieve the list of files from, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// An array of the full path names of the files in the specified path, or an empty array if no files are
		/// found.
		/// </returns>
		public static string[] GetFiles(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetFiles(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetFiles(String, String)</c>.  Retrieves the names of files in the specified directory that match the
		/// specified <code>searchPattern</code>.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to retrieve the list of files from, written relative to the machine being accessed.
		/// </param>
		/// <param name="searchPattern">
		/// The search pattern to match against the names of files in <code>pathOnSourceMachine</code>.
		/// </param>
		/// <returns>
		/// An array of the full path names of the files in the specified path that match the specified search pattern,
		/// or an empty array if no matching files are found.
		/// </returns>
		public static string[] GetFiles(string pathOnSourceMachine, string searchPattern)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetFiles(pathOnSourceMachine, searchPattern);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetDirectories(String)</c>.  Retrieves the names of the subdirectories
		/// in the specified directory.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to retrieve the list of directories from, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// An array of full path names of the subdirectories in the specified path, or an empty array if no
		/// subdirectories are found.
		/// </returns>
		public static string[] GetDirectories(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetDirectories(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetDirectories(String, String)</c>.  Retrieves the names of the subdirectories
		/// in the specified directory that match the specified search pattern.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to retrieve the list of directories from, written relative to the machine being accessed.
		/// </param>
		/// <param name="searchPattern">
		/// The search pattern to match against the names of subdirectories in <code>path</code>. This parameter can contain
		/// a combination of valid literal path and wildcard (* and ?) characters, but doesn't support regular expressions.
		/// </param>
		/// <returns>
		/// An array of full path names of the subdirectories in the specified path that match the search pattern, or
		/// an empty array if no subdirectories are found.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if <code>path</code> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown if <code>path</code> is an empty string (""), contains only white spaces, or contains invalid characters.
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">
		/// Thrown if <code>path</code> is invalid, such as being on an unmapped drive.
		/// </exception>
		public static string[] GetDirectories(string pathOnSourceMachine, string searchPattern)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetDirectories(pathOnSourceMachine, searchPattern);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetCreationTime(String)</c>. Returns the creation date and time of the given
		/// directory and its associated contents.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory for which to obtain creation date and time information, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> structure set to the creation date and time for the specified directory.  This value is
		/// expressed in local time.
		/// </returns>
		public static DateTime GetCreationTime(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetCreationTime(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetLastWriteTime(String)</c>. Returns the date and time the specified file or
		/// directory was last written to.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The file or directory for which to obtain write date and time information, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> containing the date and time that the specified file or directory was last written to.
		/// This value is expressed in local time.
		/// </returns>
		public static DateTime GetLastWriteTime(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetLastWriteTime(pathOnSourceMachine);
		}

		/// <summary>
		/// Returns the <code>DirectoryInfo</code> for the given path on the source machine.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path for which to obtain <code>DirectoryInfo</code>, written relative to the machine being accessed.
		/// </param>
		/// <returns>
		/// A <code>DirectoryInfo</code> for the specified directory on the source machine.
		/// </returns>
		public static DirectoryInfo GetDirectoryInfo(string pathOnSourceMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();
			return worker.GetDirectoryInfo(pathOnSourceMachine);
		}

		/// <summary>
		/// Copies this directory to another machine over the network
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The directory to copy from, written relative to the machine being accessed.
		/// </param>
		/// <param name="pathToDestinationMachine">
		/// The directory to copy to, written relative to the local machine.
		/// </param>
		public static void Copy(string pathOnSourceMachine, string pathToDestinationMachine)
		{
			NetworkDirectoryWorker worker = new NetworkDirectoryWorker();

			// make the destination directory
			System.IO.Directory.CreateDirectory(pathToDestinationMachine);

			// copy over each file
			string[] files = worker.GetFiles(pathOnSourceMachine);
			// Files go through NetworkFile.Copy, which takes its worker from
			// NetworkFile.UseNetworkService, while these listings come from this method's own
			// worker. Both must reach the same machine for the listed paths to open.
			foreach (string file in files)
			{
				// Each file keeps its own name under the destination. NetworkFile.Copy opens with
				// FileMode.Create, so a file already there is overwritten.
				NetworkFile.Copy(file, PathEx.Combine(pathToDestinationMachine, PathEx.GetFileName(file)));
			}

			// copy over each directory
			string[] directories = worker.GetDirectories(pathOnSourceMachine);
			// Subdirectories are copied after the files, recursing once per level of the source
			// tree. Nothing is caught, so a failure part-way leaves what was already copied in
			// place.
			foreach (string directory in directories)
			{
				Copy(directory, PathEx.Combine(pathToDestinationMachine, PathEx.GetFileName(directory)));
			}
		}
	}

	/// <summary>
	/// Every method calls System.IO.Directory in whichever process hosts the instance, so paths are
	/// resolved against that machine's file system. Inheriting ServerSingleton gives it an
	/// unlimited remoting lease.
	/// </summary>
	public class NetworkDirectoryWorker : ServerSingleton
	{
		/// <summary>
		/// Similar to <c>System.IO.Directory.Exists(String)</c>.  Determines whether the given
		/// path refers to an existing directory on the file system.
		/// </summary>
		/// <param name="path">
		/// The path to check.
		/// </param>
		/// <returns>
		/// <code>True</code> if path refers to an existing directory; otherwise, <code>false</code>.
		/// </returns>
		public bool Exists(string path)
		{
			// Directory.Exists returns false rather than throwing for null, empty, malformed or
			// inaccessible paths. A false result therefore does not prove the directory is absent.
			return System.IO.Directory.Exists(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.CreateDirectory(String)</c>.  Creates all the directories
		/// at the <code>path</code>.  No exception is thrown if a directory already exists.
		/// </summary>
		/// <param name="path">
		/// The directory to create.
		/// </param>
		/// <returns>
		/// An object that represents the directory and all subdirectories specified by <c>path</c>.
		/// </returns>
		public DirectoryInfo CreateDirectory(string path)
		{
			DirectoryInfo newDir = System.IO.Directory.CreateDirectory(path);
			return newDir;
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetFiles(String)</c>.  Retrieves the names of files in the specified directory.
		/// </summary>
		/// <param name="path">
		/// The directory to retrieve the list of files from.
		/// </param>
		/// <returns>
		/// An array of the full path names of the files in the specified path, or an empty array if no files are
		/// found.
		/// </returns>
		public string[] GetFiles(string path)
		{
			// A missing directory throws DirectoryNotFoundException. Only an existing empty
			// directory yields the empty array.
			string[] fileList = System.IO.Directory.GetFiles(path);
			return fileList;
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetFiles(String, String)</c>.  Retrieves the names of files in the specified directory that match the
		/// specified <code>searchPattern</code>.
		/// </summary>
		/// <param name="path">
		/// The directory to retrieve the list of files from.
		/// </param>
		/// <param name="searchPattern">
		/// The search pattern to match against the names of files in <code>path</code>.
		/// </param>
		/// <returns>
		/// An array of the full path names of the files in the specified path that match the specified search pattern,
		/// or an empty array if no matching files are found.
		/// </returns>
		public string[] GetFiles(string path, string searchPattern)
		{
			string[] fileList = System.IO.Directory.GetFiles(path, searchPattern);
			return fileList;
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetDirectories(String)</c>.  Retrieves the names of the subdirectories
		/// in the specified directory.
		/// </summary>
		/// <param name="path">
		/// The directory to retrieve the list of directories from.
		/// </param>
		/// <returns>
		/// An array of full path names of the subdirectories in the specified path, or an empty array if no
		/// subdirectories are found.
		/// </returns>
		public string[] GetDirectories(string path)
		{
			// Only direct children are listed; Copy recurses to reach deeper levels.
			string[] directoryList = System.IO.Directory.GetDirectories(path);
			return directoryList;
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetDirectories(String, String)</c>.  Retrieves the names of the subdirectories
		/// in the specified directory that match the specified search pattern.
		/// </summary>
		/// <param name="path">
		/// The directory to retrieve the list of directories from.
		/// </param>
		/// <param name="searchPattern">
		/// The search pattern to match against the names of subdirectories in <code>path</code>. This parameter can contain
		/// a combination of valid literal path and wildcard (* and ?) characters, but doesn't support regular expressions.
		/// </param>
		/// <returns>
		/// An array of full path names of the subdirectories in the specified path that match the search pattern, or
		/// an empty array if no subdirectories are found.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if <code>path</code> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown if <code>path</code> is an empty string (""), contains only white spaces, or contains invalid characters.
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">
		/// Thrown if <code>path</code> is invalid, such as being on an unmapped drive.
		/// </exception>
		public string[] GetDirectories(string path, string searchPattern)
		{
			string[] directoryList = System.IO.Directory.GetDirectories(path, searchPattern);
			return directoryList;
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetLastWriteTime(String)</c>. Returns the date and time the specified file or
		/// directory was last written to.
		/// </summary>
		/// <param name="path">
		/// The file or directory for which to obtain write date and time information.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> containing the date and time that the specified file or directory was last written to.
		/// This value is expressed in local time.
		/// </returns>
		public DateTime GetLastWriteTime(string path)
		{
			// For a path that does not exist, this returns a placeholder time near the start of
			// the file-time range instead of throwing. The value alone cannot tell a missing
			// directory from an old one.
			return System.IO.Directory.GetLastWriteTime(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.Directory.GetCreationTime(String)</c>. Returns the creation date and time of the given
		/// directory and its associated contents.
		/// </summary>
		/// <param name="path">
		/// The directory for which to obtain creation date and time information.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> structure set to the creation date and time for the specified directory.  This value is
		/// expressed in local time.
		/// </returns>
		public DateTime GetCreationTime(string path)
		{
			// A missing path gives the same placeholder time rather than an exception.
			return System.IO.Directory.GetCreationTime(path);
		}

		/// <summary>
		/// Returns the <code>DirectoryInfo</code> for the given path.
		/// </summary>
		/// <param name="path">
		/// The path for which to obtain <code>DirectoryInfo</code>.
		/// </param>
		/// <returns>
		/// A <code>DirectoryInfo</code> for the specified directory.
		/// </returns>
		public DirectoryInfo GetDirectoryInfo(string path)
		{
			// Constructing a DirectoryInfo does not touch the disk or require the directory to
			// exist; its Exists property reports that.
			return new DirectoryInfo(path);
		}
	}
}
