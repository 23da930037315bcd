using System;
using System.IO;
using Tortaza;
using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;

namespace NetworkLib
{
	/// <summary>
	/// Similar to <c>System.IO.File</c>, but allows access of file paths on different machines.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	public class NetworkFile
	{
		private NetworkFile()
		{
			// Cannot create instances of this class
		}

		/// <summary>
		/// Tells a network file which network service to use when creating its worker object
		/// </summary>
		/// <param name="netService">Service to use</param>
		public static void UseNetworkService(NetworkService netService)
		{
			// This is a process-wide static shared by every NetworkFile call. Passing null
			// switches back to local workers.
			s_netService = netService;
		}

		/// <summary>
		/// Gets a copy of the worker object to apply the operations to
		/// </summary>
		/// <returns>The worker object</returns>
		private static NetworkFileWorker GetWorker()
		{
			// Activator.GetObject only builds a proxy and makes no network call, so an unreachable
			// server is reported by the first method called on the worker, not here. A new proxy
			// is requested for every operation.
			if (s_netService == null)
				return new NetworkFileWorker(); // No service given; go local
			else
				return (NetworkFileWorker)Activator.GetObject(typeof(NetworkFileWorker), s_netService.GetUriForType(typeof(NetworkFileWorker), true));
		}

		/// <summary>
		/// Similar to <c>System.IO.File.Exists(String)</c>. Determines whether the specified file exists on the source machine.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to check, written relative to the machine to check.
		/// </param>
		/// <returns>
		/// <code>True</code> if the caller has the required permissions, <code>pathOnSourceMachine</code> contains the name of
		/// an existing file, and the file is on the source machine,
		/// otherwise <code>false</code>.
		/// </returns>
		public static bool Exists(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			return worker.Exists(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetAttributes(String)</c>. Gets the <c>System.IO.FileAttributes</c> of the specified file
		/// from the source machine.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to the file whose attributes are being queried, written relative to the machine to check.
		/// </param>
		/// <returns>
		/// A <code>System.IO.FileAttributes</code> enumeration containing the <code>FileAttributes</code> of the specified file.
		/// </returns>
		public static FileAttributes GetAttributes(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			return worker.GetAttributes(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetCreationTime(String)</c>. Gets the time this file was created.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The file for which to obtain creation date and time information, written relative to the machine to check.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> structure set to the creation date and time for the specified file.  This value is
		/// expressed in local time.
		/// </returns>
		public static DateTime GetCreationTime(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			return worker.GetCreationTime(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetLastWriteTime(String)</c>. Gets the time this file was last written to.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The file for which to obtain write date and time information, written relative to the machine to check.
		/// </param>
		/// <returns>
		/// A <c>System.DateTime</c> structure set to the date and time that the specified file was last written to.
		/// This value is expressed in local time.
		/// </returns>
		public static DateTime GetLastWriteTime(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			return worker.GetLastWriteTime(pathOnSourceMachine);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.OpenRead(String)</c>. Opens an existing file on the source machine for reading.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to the file to open for reading, written relative to the machine to check.
		/// </param>
		/// <returns>
		/// A read-only <code>System.IO.Stream</code> on the specified path.
		/// </returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public static Stream OpenRead(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			// The caller owns the returned stream and must dispose it; it wraps the stream the
			// worker opened.
			return new NetworkStreamWrapper(worker.OpenRead(pathOnSourceMachine));
		}

		/// <summary>
		/// Similar to <c>System.IO.File.Delete(String)</c>. Deletes the specified file on the source machine.
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to the file to delete, written relative to the machine to check.
		/// </param>
		public static void Delete(string pathOnSourceMachine)
		{
			NetworkFileWorker worker = GetWorker();
			worker.Delete(pathOnSourceMachine);
		}

		/// <summary>
		/// Copies the file to the specified location on the local machine
		/// </summary>
		/// <param name="pathOnSourceMachine">
		/// The path to the file to copy, written relative to the machine to check.
		/// </param>
		/// <param name="pathToDestinationMachine">
		/// The path on the local machine to copy the file to.
		/// </param>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Dispose multiple times perfectly okay...")]
		public static void Copy(string pathOnSourceMachine, string pathToDestinationMachine)
		{
			Stream remoteStream = null;
			Stream localStream = null;
			bool exceptionThrown = false;
			try
			{
				NetworkFileWorker worker = GetWorker();

				// The source is opened before the destination is created, so a missing or
				// unreadable source leaves no destination file behind.
				remoteStream = worker.OpenRead(pathOnSourceMachine);
				System.IO.Directory.CreateDirectory(PathEx.GetDirectoryName(pathToDestinationMachine));
				// FileMode.Create truncates an existing destination, and FileShare.None keeps
				// others from opening it until the copy finishes.
				localStream = FileEx.Open(pathToDestinationMachine, FileMode.Create, FileAccess.Write, FileShare.None);

				long fileLength = remoteStream.Length;
				// Capped at 524288 bytes, which also keeps the int cast in range for files larger
				// than int.MaxValue. A zero-length file gives a zero-size buffer; the first Read
				// then returns 0, leaving only an empty destination.
				int bufferSize = (int)Math.Min(524288, fileLength);
				byte[] buffer = new byte[bufferSize];

				long leftToRead = fileLength;
				// The destination is sized up front. If the copy fails part-way, the file keeps
				// that full length with an unwritten tail.
				localStream.SetLength(fileLength);

				int bytesRead;
				while ((bytesRead = remoteStream.Read(buffer, 0, bufferSize)) > 0)
				{
					localStream.Write(buffer, 0, bytesRead);

					leftToRead -= bytesRead;
					// Shrinks the buffer so the last read asks only for what remains. Example: a
					// 1,200,000-byte file reads 524288, 524288, then 151424. leftToRead then
					// reaches 0, the buffer becomes empty, and the next Read returns 0, ending the
					// loop.
					if (leftToRead < bufferSize)
					{
						bufferSize = (int)leftToRead;
						buffer = new byte[bufferSize];
					}
				}
			}
			catch (SocketException)
			{
				// After a SocketException the remote stream is left unclosed; every other
				// exception still closes it in the finally block.
				exceptionThrown = true;
				// A bare throw keeps the original stack trace.
				throw;
			}
			finally
			{
				// if we got this stream, close it
				if (! exceptionThrown && remoteStream != null)
					remoteStream.Close();
				// The local stream is closed on every path, so the destination handle is released
				// even after a failure.
				if (localStream != null)
					localStream.Close();
			}
		}

		private static NetworkService s_netService = null;
	}

	/// <summary>
	/// Methods pass straight to FileEx on the machine hosting the instance. Stream derives from
	/// MarshalByRefObject, so a remote OpenRead stream stays there and each Read crosses the
	/// connection. The buffer size in NetworkFile.Copy therefore sets the number of round trips.
	/// </summary>
	public class NetworkFileWorker : ServerSingleton
	{
		/// <summary>
		/// Similar to <c>System.IO.File.OpenRead(String)</c>. Opens an existing file for reading.
		/// </summary>
		/// <param name="pathToRead">
		/// The path to the file to open for reading.
		/// </param>
		/// <returns>
		/// A read-only <code>System.IO.Stream</code> on the specified path.
		/// </returns>
		public Stream OpenRead(string pathToRead)
		{
			return FileEx.OpenRead(pathToRead);
		}


		/// <summary>
		/// Similar to <c>System.IO.File.Exists(String)</c>. Determines whether the specified file exists.
		/// </summary>
		/// <param name="path">
		/// The path to check
		/// </param>
		/// <returns>
		/// <code>True</code> if the caller has the required permissions and <code>path</code> contains the name of
		/// an existing file, otherwise <code>false</code>.
		/// </returns>
		public bool Exists(string path)
		{
			return FileEx.Exists(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetAttributes(String)</c>. Gets the <c>System.IO.FileAttributes</c> of the specified file.
		/// </summary>
		/// <param name="path">
		/// The path to the file whose attributes are being queried.
		/// </param>
		/// <returns>
		/// A <code>System.IO.FileAttributes</code> enumeration containing the <code>FileAttributes</code> of the specified file.
		/// </returns>
		public FileAttributes GetAttributes(string path)
		{
			return FileEx.GetAttributes(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetLastWriteTime(String)</c>. Gets the time this file was last written to.
		/// </summary>
		/// <param name="path">
		/// The file for which to obtain write date and time information.
		/// </param>
		/// <returns>
		/// A <c>System.DateTime</c> structure set to the date and time that the specified file was last written to.
		/// This value is expressed in local time.
		/// </returns>
		public DateTime GetLastWriteTime(string path)
		{
			return FileEx.GetLastWriteTime(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.GetCreationTime(String)</c>. Gets the time this file was created.
		/// </summary>
		/// <param name="path">
		/// The file for which to obtain creation date and time information.
		/// </param>
		/// <returns>
		/// A <code>DateTime</code> structure set to the creation date and time for the specified file.  This value is
		/// expressed in local time.
		/// </returns>
		public DateTime GetCreationTime(string path)
		{
			return FileEx.GetCreationTime(path);
		}

		/// <summary>
		/// Similar to <c>System.IO.File.Delete(String)</c>. Deletes the specified file.
		/// </summary>
		/// <param name="path">
		/// The path to the file to delete.
		/// </param>
		public void Delete(string path)
		{
			FileEx.Delete(path);
		}
	}
}
