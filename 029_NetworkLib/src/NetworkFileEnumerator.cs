using System;
using System.Collections;
using System.IO;
using Tortaza;
using System.Diagnostics.CodeAnalysis;

namespace NetworkLib
{
	/// <summary>
	/// WARNING: EXPERIMENTAL ONLY!
	/// This class enumerates the files at a given path on a remote machine.
	/// </summary>
	public class NetworkFileEnumerator : IEnumerator
	{
		/// <summary>
		/// Creates a new object that will enumerate files from the specified path on a different machine.
		/// </summary>
		/// <param name="pathToEnumerate">
		/// The directory path on the source machine to check.
		/// </param>
		/// <param name="fileFilterToMatch">
		/// The filter to match files against.
		/// </param>
		/// <param name="matchFiles">
		/// Whether or not to match files.
		/// </param>
		/// <param name="matchFolders">
		/// Whether or not to match folders.
		/// </param>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This object keeps both local and remote objects around barring lifetime mismanagement")]
		public NetworkFileEnumerator(string pathToEnumerate, string fileFilterToMatch, bool matchFiles, bool matchFolders)
		{
			// The worker is created with new, so whether it runs remotely depends on how
			// NetworkFileEnumeratorWorker is registered with remoting.
			m_worker = new NetworkFileEnumeratorWorker();
			m_worker.Initialize(pathToEnumerate, fileFilterToMatch, matchFiles, matchFolders);
		}

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the collection has been modified after this enumerator was created.
		/// </exception>
		public void Reset()
		{
			m_worker.Reset();
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		/// <returns>
		/// The current element in the collection.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the collection has been modified after this enumerator was created.
		/// </exception>
		public object Current
		{
			get { return m_worker.Current; }
		}

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element; false if the enumerator has
		/// passed the end of the collection.
		/// </returns>
		/// <exception cref="InvalidOperationException" >
		/// Thrown if the collection has been modified after this enumerator was created.
		/// </exception>
		public bool MoveNext()
		{
			return m_worker.MoveNext();
		}

		/// <summary>
		/// This is the only link to the enumeration; dropping the enumerator does not clear the
		/// state held by NetworkFileEnumeratorLocalWorker.Instance.
		/// </summary>
		private NetworkFileEnumeratorWorker m_worker;
	}

	/// <summary>
	/// WARNING: EXPERIMENTAL ONLY!
	/// The packaged contents of each file sent from the remote part of the enumeration to the client side.
	/// </summary>
	[Serializable]
	public struct NetworkFileEnumeratedInfo
	{
		/// <summary>
		/// The file's attributes.
		/// </summary>
		public FileAttributes FileAttributes;
		/// <summary>
		/// The file's creation time.
		/// </summary>
		public DateTime CreationTime;
		/// <summary>
		/// The file's last access time.
		/// </summary>
		public DateTime LastAccessTime;
		/// <summary>
		/// The file's last write time.
		/// </summary>
		public DateTime LastWriteTime;
		/// <summary>
		/// The file size.
		/// </summary>
		public long FileSize;
		/// <summary>
		/// The file name.
		/// </summary>
		public string FileName;
		/// <summary>
		/// Whether or not this package is a folder or a file.
		/// </summary>
		public bool Folder;

		/// <summary>
		/// As a Serializable struct, each value crosses remoting as a copy, and edits on the
		/// receiving side never reach the source machine.
		/// </summary>
		public NetworkFileEnumeratedInfo(FileAttributes fileAttributes, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, long fileSize, string fileName, bool folder)
		{
			this.FileAttributes = fileAttributes;
			this.CreationTime = creationTime;
			this.LastAccessTime = lastAccessTime;
			this.LastWriteTime = lastWriteTime;
			this.FileSize = fileSize;
			this.FileName = fileName;
			this.Folder = folder;
		}
	}

	/// <summary>
	/// WARNING: EXPERIMENTAL ONLY!
	/// The worker object used by the NetworkFileEnumerator that passes the enumeration operations on to the local worker.
	/// </summary>
	internal class NetworkFileEnumeratorWorker : ServerSingleton, IEnumerator
	{
		public NetworkFileEnumeratorWorker()
			: base()
		{
		}

		/// <summary>
		/// The worker holds no state of its own; every call goes to
		/// NetworkFileEnumeratorLocalWorker.Instance. Enumerators whose workers reach the same
		/// Instance share one position, and the latest Initialize replaces the earlier path and
		/// filters.
		/// </summary>
		public void Initialize(string pathToEnumerate, string fileFilterToMatch, bool matchFiles, bool matchFolders)
		{
			NetworkFileEnumeratorLocalWorker.Instance.Initialize(pathToEnumerate, fileFilterToMatch, matchFiles, matchFolders);
		}

		public void Reset()
		{
			NetworkFileEnumeratorLocalWorker.Instance.Reset();
		}

		public object Current
		{
			get { return NetworkFileEnumeratorLocalWorker.Instance.Current; }
		}

		public bool MoveNext()
		{
			return NetworkFileEnumeratorLocalWorker.Instance.MoveNext();
		}
	}
}
