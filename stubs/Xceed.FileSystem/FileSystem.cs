// Stands in for Xceed.FileSystem (Xceed's commercial file-system abstraction under Xceed Zip):
// files and folders on disk or in a stream, copying between them, name filters and its exceptions.
// Only the members Progression (FileBasedPNP) and OpenOfficePlugin call; Xceed.Zip builds on it.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace Xceed.FileSystem
{
	public class FileSystemEvents
	{
	}

	public class FileSystemException : Exception
	{
		public FileSystemException(string message) : base(message) { }
		public FileSystemException(string message, Exception inner) : base(message, inner) { }
	}

	public class ItemDoesNotExistException : FileSystemException
	{
		public ItemDoesNotExistException(string message) : base(message) { }
	}

	public abstract class FileSystemItem
	{
		public abstract string FullName { get; }
		public abstract bool Exists { get; }

		public string Name
		{
			get
			{
				string name = FullName.TrimEnd('/', '\\');
				return name.Substring(name.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
			}
		}

		public virtual DateTime CreationDateTime { get { return DateTime.MinValue; } set { } }
		public virtual DateTime LastWriteDateTime { get { return DateTime.MinValue; } set { } }
		public virtual FileAttributes Attributes { get { return FileAttributes.Normal; } set { } }
		public bool HasLastWriteDateTime { get { return LastWriteDateTime != DateTime.MinValue; } }
	}

	public abstract class AbstractFile : FileSystemItem
	{
		public abstract long Size { get; }
		public abstract Stream OpenRead(FileSystemEvents events, object userData);
		public abstract Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, FileShare share);

		public void CopyTo(AbstractFile destination, bool replaceExistingFiles)
		{
			CopyTo(null, null, destination, replaceExistingFiles);
		}

		/// <summary>Copies the data, then the times, as Xceed does.</summary>
		public void CopyTo(FileSystemEvents events, object userData, AbstractFile destination, bool replaceExistingFiles)
		{
			if (!Exists)
				throw new ItemDoesNotExistException(FullName + " does not exist.");
			if (destination.Exists && !replaceExistingFiles)
				throw new FileSystemException(destination.FullName + " already exists.");
			using (Stream source = OpenRead(events, userData))
			using (Stream target = destination.OpenWrite(events, userData, true, FileShare.None))
				source.CopyTo(target);
			if (HasLastWriteDateTime)
				destination.LastWriteDateTime = LastWriteDateTime;
			if (CreationDateTime != DateTime.MinValue)
				destination.CreationDateTime = CreationDateTime;
		}
	}

	public abstract class AbstractFolder : FileSystemItem
	{
		/// <summary>Files and folders directly inside this folder.</summary>
		protected abstract FileSystemItem[] GetItems();

		public AbstractFile[] GetFiles(FileSystemEvents events, object userData, bool recursive, params object[] filters)
		{
			ArrayList found = new ArrayList();
			Collect(found, recursive, true, filters);
			return (AbstractFile[])found.ToArray(typeof(AbstractFile));
		}

		public AbstractFolder[] GetFolders(FileSystemEvents events, object userData, bool recursive)
		{
			ArrayList found = new ArrayList();
			Collect(found, recursive, false, new object[0]);
			return (AbstractFolder[])found.ToArray(typeof(AbstractFolder));
		}

		void Collect(ArrayList found, bool recursive, bool files, object[] filters)
		{
			if (!Exists)
				throw new ItemDoesNotExistException(FullName + " does not exist.");
			foreach (FileSystemItem item in GetItems())
			{
				if ((item is AbstractFile) == files && Matches(item, filters))
					found.Add(item);
				if (recursive && item is AbstractFolder)
					((AbstractFolder)item).Collect(found, true, files, filters);
			}
		}

		static bool Matches(FileSystemItem item, object[] filters)
		{
			// A string is a name wildcard; every filter must match.
			foreach (object filter in filters)
			{
				Filter f = filter is string ? new NameFilter((string)filter) : (Filter)filter;
				if (!f.IsItemMatching(item))
					return false;
			}
			return true;
		}
	}

	public abstract class Filter
	{
		public abstract bool IsItemMatching(FileSystemItem item);
	}

	public class NameFilter : Filter
	{
		Regex m_regex;

		public NameFilter(string wildcard)
		{
			m_regex = new Regex("^" + Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
		}

		public override bool IsItemMatching(FileSystemItem item)
		{
			return m_regex.IsMatch(item.Name);
		}
	}

	public class AndFilter : Filter
	{
		Filter[] m_filters;

		public AndFilter(params Filter[] filters)
		{
			m_filters = filters;
		}

		public override bool IsItemMatching(FileSystemItem item)
		{
			foreach (Filter f in m_filters)
				if (!f.IsItemMatching(item))
					return false;
			return true;
		}
	}

	public class NotFilter : Filter
	{
		Filter m_filter;

		public NotFilter(Filter filter)
		{
			m_filter = filter;
		}

		public override bool IsItemMatching(FileSystemItem item)
		{
			return !m_filter.IsItemMatching(item);
		}
	}

	public class DiskFile : AbstractFile
	{
		string m_path;

		public DiskFile(string path)
		{
			m_path = path;
		}

		public override string FullName { get { return m_path; } }
		public override bool Exists { get { return File.Exists(m_path); } }
		public override long Size { get { return new FileInfo(m_path).Length; } }

		public override DateTime CreationDateTime
		{
			get { return File.GetCreationTime(m_path); }
			set { File.SetCreationTime(m_path, value); }
		}

		public override DateTime LastWriteDateTime
		{
			get { return File.GetLastWriteTime(m_path); }
			set { File.SetLastWriteTime(m_path, value); }
		}

		public override FileAttributes Attributes
		{
			get { return File.GetAttributes(m_path); }
			set { File.SetAttributes(m_path, value); }
		}

		public override Stream OpenRead(FileSystemEvents events, object userData)
		{
			return new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public override Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, FileShare share)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(m_path));
			Directory.CreateDirectory(folder);
			return new FileStream(m_path, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, share);
		}
	}

	public class DiskFolder : AbstractFolder
	{
		string m_path;

		public DiskFolder(string path)
		{
			m_path = path;
		}

		public override string FullName { get { return m_path; } }
		public override bool Exists { get { return Directory.Exists(m_path); } }

		protected override FileSystemItem[] GetItems()
		{
			ArrayList items = new ArrayList();
			foreach (string folder in Directory.GetDirectories(m_path))
				items.Add(new DiskFolder(folder));
			foreach (string file in Directory.GetFiles(m_path))
				items.Add(new DiskFile(file));
			return (FileSystemItem[])items.ToArray(typeof(FileSystemItem));
		}
	}

	/// <summary>A file whose data is the rest of a stream the caller keeps (and closes).</summary>
	public class StreamFile : AbstractFile
	{
		Stream m_stream;
		DateTime m_creation = DateTime.MinValue;

		public StreamFile(Stream stream)
		{
			m_stream = stream;
		}

		public override string FullName { get { return string.Empty; } }
		public override bool Exists { get { return true; } }
		public override long Size { get { return m_stream.Length - m_stream.Position; } }
		public override DateTime CreationDateTime { get { return m_creation; } set { m_creation = value; } }
		public override DateTime LastWriteDateTime { get { return m_creation; } set { m_creation = value; } }

		public override Stream OpenRead(FileSystemEvents events, object userData)
		{
			MemoryStream copy = new MemoryStream();
			m_stream.CopyTo(copy);
			copy.Position = 0;
			return copy;
		}

		public override Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, FileShare share)
		{
			throw new NotSupportedException("A StreamFile is read only.");
		}
	}
}
