// Stands in for Xceed.Zip (Xceed's commercial Zip for .NET): a zip file seen as a folder of zipped
// files, with batched updates, passwords, spanning into .z01/.z02/.../.zip volumes and compression
// levels. The work is handed on to DotNetZip (Ionic.Zip). Only the members FileBasedPNP and
// OpenOfficePlugin call. The DiskRequired event is kept for its subscribers but never raised:
// every volume is looked for beside the .zip file.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Ionic.Zip;
using Xceed.Compression;
using Xceed.FileSystem;

namespace Xceed.Zip
{
	public enum DiskRequiredAction { Fail, Continue }

	public enum DiskRequiredReason { ReadVolume, WriteVolume }

	public enum SplitNameFormat { Z01_Z02_etc_ZIP }

	[Flags]
	public enum ExtraHeaders { None = 0, FileTimes = 1 }

	public delegate void DiskRequiredEventHandler(object sender, DiskRequiredEventArgs e);

	public class DiskRequiredEventArgs : EventArgs
	{
		public DiskRequiredAction Action;
		public int DiskNumber;
		public AbstractFile ZipFile;
		public DiskRequiredReason Reason;
	}

	public class ZipEvents : FileSystemEvents
	{
		public event DiskRequiredEventHandler DiskRequired;
	}

	public class InvalidDecryptionPasswordException : FileSystemException
	{
		public InvalidDecryptionPasswordException(string message, Exception inner) : base(message, inner) { }
	}

	public class ZippedFolder : AbstractFolder
	{
		internal ZipArchive m_archive;
		internal string m_name;

		internal ZippedFolder(ZipArchive archive, string name)
		{
			m_archive = archive;
			m_name = name;
		}

		public override string FullName { get { return "/" + m_name; } }
		public override bool Exists { get { return m_archive.FolderExists(m_name); } }

		protected override FileSystemItem[] GetItems()
		{
			return m_archive.ItemsIn(m_name);
		}

		public AbstractFile GetFile(string path)
		{
			return GetFile(null, null, path);
		}

		public AbstractFile GetFile(FileSystemEvents events, object userData, string path)
		{
			return new ZippedFile(m_archive, ZipArchive.Normalize(m_name + "/" + path));
		}

		public AbstractFolder GetFolder(FileSystemEvents events, object userData, string path)
		{
			return new ZippedFolder(m_archive, ZipArchive.Normalize(m_name + "/" + path).TrimEnd('/'));
		}

		public AbstractFile CreateFile(FileSystemEvents events, object userData, string path, bool overwrite)
		{
			ZippedFile file = (ZippedFile)GetFile(events, userData, path);
			if (file.Exists && !overwrite)
				throw new FileSystemException(file.FullName + " already exists.");
			m_archive.Store(file.m_name, null);
			return file;
		}
	}

	public class ZippedFile : AbstractFile
	{
		static readonly FieldInfo s_diskNumber = typeof(ZipEntry).GetField("_diskNumber", BindingFlags.NonPublic | BindingFlags.Instance);
		ZipArchive m_archive;
		internal string m_name;

		internal ZippedFile(ZipArchive archive, string name)
		{
			m_archive = archive;
			m_name = name;
		}

		public override string FullName { get { return "/" + m_name; } }
		public override bool Exists { get { return m_archive.Pending(m_name) != null || m_archive.Entry(m_name) != null; } }

		public override long Size
		{
			get
			{
				ZipArchive.PendingFile pending = m_archive.Pending(m_name);
				if (pending != null)
					return pending.TempPath == null ? 0 : new FileInfo(pending.TempPath).Length;
				return Entry.UncompressedSize;
			}
		}

		/// <summary>One-based number of the volume the file starts on.</summary>
		public int DiskNumber
		{
			get
			{
				ZipEntry entry = m_archive.Entry(m_name);
				return entry == null ? 0 : (int)(uint)s_diskNumber.GetValue(entry) + 1;
			}
		}

		public override DateTime LastWriteDateTime
		{
			get
			{
				ZipArchive.PendingFile pending = m_archive.Pending(m_name);
				if (pending != null)
					return pending.Modified;
				ZipEntry entry = m_archive.Entry(m_name);
				return entry == null ? DateTime.MinValue : entry.LastModified;
			}
			set
			{
				ZipArchive.PendingFile pending = m_archive.Pending(m_name);
				if (pending != null)
					pending.Modified = value;
			}
		}

		public override DateTime CreationDateTime
		{
			get
			{
				ZipEntry entry = m_archive.Entry(m_name);
				return entry == null ? LastWriteDateTime : entry.CreationTime.ToLocalTime();
			}
		}

		public override FileAttributes Attributes
		{
			get
			{
				ZipEntry entry = m_archive.Entry(m_name);
				return entry == null || entry.Attributes == 0 ? FileAttributes.Normal : entry.Attributes;
			}
		}

		ZipEntry Entry
		{
			get
			{
				ZipEntry entry = m_archive.Entry(m_name);
				if (entry == null)
					throw new ItemDoesNotExistException(FullName + " does not exist.");
				return entry;
			}
		}

		public override Stream OpenRead(FileSystemEvents events, object userData)
		{
			return OpenRead(events, userData, FileShare.Read, null);
		}

		public Stream OpenRead(FileSystemEvents events, object userData, FileShare share, string password)
		{
			ZipArchive.PendingFile pending = m_archive.Pending(m_name);
			if (pending != null)
				return pending.TempPath == null ? (Stream)new MemoryStream() : File.OpenRead(pending.TempPath);
			return m_archive.Extract(Entry, password != null ? password : m_archive.DefaultDecryptionPassword);
		}

		public override Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, FileShare share)
		{
			if (Exists && !overwrite)
				throw new FileSystemException(FullName + " already exists.");
			return new PendingStream(m_archive, m_name);
		}

		/// <summary>Data written goes to a temp file, which becomes the file's data when closed.</summary>
		class PendingStream : FileStream
		{
			ZipArchive m_archive;
			string m_name;

			public PendingStream(ZipArchive archive, string name)
				: base(archive.NewTempPath(), FileMode.CreateNew, FileAccess.Write)
			{
				m_archive = archive;
				m_name = name;
			}

			protected override void Dispose(bool disposing)
			{
				bool wasOpen = m_archive != null;
				string tempPath = Name;
				base.Dispose(disposing);
				if (wasOpen && disposing)
				{
					ZipArchive archive = m_archive;
					m_archive = null;
					archive.Store(m_name, tempPath);
				}
			}
		}
	}

	public class ZipArchive : ZippedFolder
	{
		static readonly FieldInfo s_diskWithCd = typeof(ZipFile).GetField("_diskNumberWithCd", BindingFlags.NonPublic | BindingFlags.Instance);

		internal class PendingFile
		{
			public string TempPath;
			public CompressionLevel Level;
			public string Password;
			public DateTime Modified;
		}

		string m_path;
		ZipFile m_zip;
		bool m_loaded;
		bool m_updating;
		ArrayList m_pendingNames = new ArrayList();
		Hashtable m_pending = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public ZipArchive(AbstractFile zipFile) : this(null, null, zipFile)
		{
		}

		/// <summary>
		/// The events and userData arguments are ignored in this stub, unlike Xceed.Zip, which
		/// reports progress and item events through them.
		/// </summary>
		public ZipArchive(ZipEvents events, object userData, AbstractFile zipFile) : base(null, string.Empty)
		{
			m_archive = this;
			m_path = zipFile.FullName;
		}

		public SplitNameFormat SplitNameFormat = SplitNameFormat.Z01_Z02_etc_ZIP;
		public string DefaultDecryptionPassword;
		public string DefaultEncryptionPassword;
		public AbstractFolder TempFolder;
		public CompressionLevel DefaultCompressionLevel = CompressionLevel.Lowest;
		public bool AllowSpanning;
		public long SplitSize = int.MaxValue;
		public ExtraHeaders ExtraHeaders = ExtraHeaders.FileTimes;

		/// <summary>One-based number of the last volume, the one holding the directory.</summary>
		public int DiskNumber
		{
			get
			{
				lock (this)
				{
					Load();
					return m_zip == null ? 1 : Math.Max(1, (int)(uint)s_diskWithCd.GetValue(m_zip));
				}
			}
		}

		public void BeginUpdate(ZipEvents events, object userData)
		{
			m_updating = true;
		}

		public void EndUpdate(ZipEvents events, object userData)
		{
			m_updating = false;
			Commit();
		}

		internal static string Normalize(string path)
		{
			return path.Replace('\\', '/').TrimStart('/');
		}

		internal string NewTempPath()
		{
			string folder = TempFolder != null ? TempFolder.FullName : Path.GetTempPath();
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".zipdata");
		}

		void Load()
		{
			if (m_loaded)
				return;
			m_loaded = true;
			if (File.Exists(m_path))
			{
				try
				{
					m_zip = ZipFile.Read(m_path);
				}
				catch (Exception ex)
				{
					throw new FileSystemException(ex.Message, ex);
				}
			}
		}

		internal PendingFile Pending(string name)
		{
			lock (this)
				return (PendingFile)m_pending[name];
		}

		internal ZipEntry Entry(string name)
		{
			lock (this)
			{
				Load();
				if (m_zip == null || name.Length == 0)
					return null;
				ZipEntry entry = m_zip[name];
				return entry == null || entry.IsDirectory ? null : entry;
			}
		}

		/// <summary>Every file name in the archive, saved or still pending.</summary>
		ArrayList AllNames()
		{
			ArrayList names = new ArrayList(m_pendingNames);
			Load();
			if (m_zip != null)
				foreach (ZipEntry entry in m_zip)
					if (!m_pending.ContainsKey(entry.FileName))
						names.Add(entry.IsDirectory ? entry.FileName.TrimEnd('/') + "/" : entry.FileName);
			return names;
		}

		internal bool FolderExists(string name)
		{
			lock (this)
			{
				if (name.Length == 0)
					return File.Exists(m_path) || m_pendingNames.Count > 0;
				foreach (string entry in AllNames())
					if (entry.StartsWith(name + "/", StringComparison.OrdinalIgnoreCase))
						return true;
				return false;
			}
		}

		internal FileSystemItem[] ItemsIn(string folder)
		{
			lock (this)
			{
				string prefix = folder.Length == 0 ? string.Empty : folder + "/";
				ArrayList items = new ArrayList();
				Hashtable seen = new Hashtable(StringComparer.OrdinalIgnoreCase);
				foreach (string entry in AllNames())
				{
					if (!entry.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
						continue;
					string rest = entry.Substring(prefix.Length);
					int slash = rest.IndexOf('/');
					string child = prefix + (slash < 0 ? rest : rest.Substring(0, slash));
					if (rest.Length == 0 || seen.ContainsKey(child))
						continue;
					seen[child] = child;
					items.Add(slash < 0 ? (FileSystemItem)new ZippedFile(this, child) : new ZippedFolder(this, child));
				}
				return (FileSystemItem[])items.ToArray(typeof(FileSystemItem));
			}
		}

		/// <summary>Takes a file's new data (null: empty); outside BeginUpdate/EndUpdate it is saved at once.</summary>
		internal void Store(string name, string tempPath)
		{
			lock (this)
			{
				PendingFile old = (PendingFile)m_pending[name];
				if (old != null && old.TempPath != null && old.TempPath != tempPath)
					File.Delete(old.TempPath);
				PendingFile pending = new PendingFile();
				pending.TempPath = tempPath;
				pending.Level = DefaultCompressionLevel;
				pending.Password = DefaultEncryptionPassword;
				pending.Modified = DateTime.Now;
				if (old == null)
					m_pendingNames.Add(name);
				m_pending[name] = pending;
				if (!m_updating && tempPath != null)
					Commit();
			}
		}

		internal Stream Extract(ZipEntry entry, string password)
		{
			lock (this)
			{
				FileStream data = new FileStream(NewTempPath(), FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
				try
				{
					entry.ExtractWithPassword(data, password);
					data.Position = 0;
					return data;
				}
				catch (Exception ex)
				{
					data.Close();
					// A wrong password fails the header check, or else the data check after inflating.
					if (ex is BadPasswordException || (entry.UsesEncryption && (ex is BadCrcException || ex is Ionic.Zlib.ZlibException)))
						throw new InvalidDecryptionPasswordException(ex.Message, ex);
					throw new FileSystemException(ex.Message, ex);
				}
			}
		}

		void Commit()
		{
			lock (this)
			{
				try
				{
					Load();
					ZipFile zip = m_zip != null ? m_zip : new ZipFile();
					foreach (string name in m_pendingNames)
					{
						PendingFile pending = (PendingFile)m_pending[name];
						if (zip[name] != null)
							zip.RemoveEntry(name);
						string tempPath = pending.TempPath;
						ZipEntry entry = tempPath == null ? zip.AddEntry(name, new byte[0])
							: zip.AddEntry(name, delegate(string n) { return File.OpenRead(tempPath); }, delegate(string n, Stream s) { s.Dispose(); });
						// Any level other than None is saved at BestSpeed in this stub, unlike
						// Xceed.Zip, which compresses at the level asked for.
						entry.CompressionLevel = pending.Level == CompressionLevel.None ? Ionic.Zlib.CompressionLevel.None : Ionic.Zlib.CompressionLevel.BestSpeed;
						if (pending.Password != null)
						{
							entry.Password = pending.Password;
							entry.Encryption = EncryptionAlgorithm.PkzipWeak;
						}
						entry.ModifiedTime = pending.Modified;
					}
					zip.EmitTimesInWindowsFormatWhenSaving = (ExtraHeaders & ExtraHeaders.FileTimes) != 0;
					if (AllowSpanning)
						zip.MaxOutputSegmentSize64 = SplitSize;
					if (m_zip != null)
						zip.Save();
					else
						zip.Save(m_path);
					zip.Dispose();
				}
				catch (Exception ex)
				{
					throw new FileSystemException(ex.Message, ex);
				}
				finally
				{
					if (m_zip != null)
						m_zip.Dispose();
					m_zip = null;
					m_loaded = false;
					foreach (PendingFile pending in m_pending.Values)
						if (pending.TempPath != null)
							File.Delete(pending.TempPath);
					m_pending.Clear();
					m_pendingNames.Clear();
				}
			}
		}
	}
}
