/*
 * Stores a package as a zip archive through the Xceed zip library. The archive can be split into
 * numbered volumes, and it is encrypted with the package password when one is set. Opening for
 * write deletes any existing archive, prepares a temporary folder and begins an archive update;
 * added files, streams, per-user XML settings documents and one FileSecurity XML document collect
 * in that update. Closing for write adds the XML documents, ends the update and then deletes the
 * temporary folder whether or not anything was saved. Opening for read attaches to the existing
 * archive, finds further volumes through the disk-required handler and loads the FileSecurity
 * document if the archive has one. Settings documents are cached by user name and stream name in a
 * two-level table, and folders with no files are kept in the archive by a placeholder entry that
 * enumeration hides.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Reflection;
using System.Security.Principal;

using Xceed.Zip;
using Xceed.FileSystem;
using Xceed.Compression;

using Tortaza;
using Tortaza.Security;

namespace Progression
{
	public class FileBasedPNP : PlatformNeutralPackage
	{
		/// <summary>
		/// Size handed to ThrowInnerMostExceptionAsPNPException when EndUpdate fails in
		/// CloseWriteInternal.
		/// </summary>
		private const long c_fileReadSize = 1048576; //1048576Bytes = 1MB
		/// <summary>
		/// Split size used when spanning is enabled but SpanSize is zero or negative, so each
		/// volume may then reach 2147483647 bytes.
		/// </summary>
		private const long c_maxSizeOfFile = 2147483647; // max value for signed 32bit number


		/// <summary>
		/// Name of the empty entry written into folders that hold no files so that they survive in
		/// the archive; EnumerateFilesInternal filters it out and PnpFileEnumerator skips it.
		/// </summary>
		const string EmptyFolderPlaceholder = "B1B16B53-70C4-4c1a-A16A-9BC460DC2565";

		/// <summary>
		/// Starts as the constructor argument; OnDiskSpanRequired overwrites it with the reply of
		/// each span prompt.
		/// </summary>
		string m_fileName;
		/// <summary>
		/// Only used when spanning is involved
		/// </summary>
		public string FileName { get { return m_fileName; } }
		/// <summary>
		/// Not changed when spanning is involved
		/// </summary>
		string m_originalFileName;

		/// <summary>
		/// Root FileSecurity element of its own XmlDocument. InitializeFileSecurity creates it
		/// empty on write and ReadFileSecurity loads it on read; it stays null on read when the
		/// archive has no FileSecurity entry.
		/// </summary>
		protected XmlElement m_fileSecurity;

		bool m_enableSpanning = false;
		public bool EnableSpanning
		{
			get { return m_enableSpanning; }
			set{ m_enableSpanning = value; }
		}

		/// <summary>
		/// Zero or negative makes OpenWriteInternal fall back to c_maxSizeOfFile as the volume
		/// size.
		/// </summary>
		long m_spanSize = -1; // -1 is the Default Span size 
		public long SpanSize
		{
			get { return m_spanSize;}
			set { m_spanSize = value;}
		}

		/// <summary>
		/// Sorted list of extensions, filled lazily from Uncompressable.Ext; null until first use.
		/// </summary>
		ArrayList m_uncompressableExtensions = null;

		/// <summary>
		/// Both names start equal; only m_fileName changes later, so writing targets the name given
		/// here.
		/// </summary>
		public FileBasedPNP( string fileName )
		{
			m_fileName = fileName;
			m_originalFileName = fileName;
		}

		string m_tmpFileStorage = string.Empty;
		public override string TempFileStorage
		{
			get
			{
				// Computed once and cached, so later changes to m_fileName through the span prompt
				// don't move it. For a package X.zip on a network or UNC drive the storage is
				// X.zip.partial beside it; otherwise it is a fresh temp folder name.
				if( m_tmpFileStorage == null || m_tmpFileStorage == string.Empty )
				{
					if( m_fileName != string.Empty )
					{
						Drive.EDriveType driveType = Drive.GetDriveType( m_fileName );
						if( driveType == Drive.EDriveType.NetworkDrive || driveType == Drive.EDriveType.UNCDrive )
							m_tmpFileStorage = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0}.partial", m_fileName );
						else
							m_tmpFileStorage = PathEx.GetTempFolderName();
					}
					else
						m_tmpFileStorage = PathEx.GetTempFolderName();
				}
				
				return m_tmpFileStorage;
			}
		}

		ZipArchive m_zipArchive = null;
		ZipEvents  m_zipEvents = null;
		/// <summary>
		/// Maps a volume key (disk number minus one) to the file path that supplied it, so
		/// OnDiskSpanRequired can reuse earlier answers without prompting.
		/// </summary>
		Hashtable  m_zipDiskNumbersToFilePaths = null;
		/// <summary>
		/// Sets m_zipArchive and m_zipEvents, which every other archive method uses.
		/// </summary>
		protected override void OpenReadInternal()
		{
			try
			{
				m_zipEvents = new ZipEvents();
				// Wired up so volume requests raised through these events reach
				// OnDiskSpanRequired.
				m_zipEvents.DiskRequired += new DiskRequiredEventHandler( OnDiskSpanRequired );

				m_zipArchive = new ZipArchive( m_zipEvents, null, new DiskFile( m_fileName ) );
				m_zipArchive.SplitNameFormat = SplitNameFormat.Z01_Z02_etc_ZIP;
				m_zipDiskNumbersToFilePaths = new Hashtable( m_zipArchive.DiskNumber );
				// The opened file is recorded under key DiskNumber - 1, the same scheme
				// OnDiskSpanRequired uses, so a later request for this volume reuses it without a
				// prompt.
				m_zipDiskNumbersToFilePaths[ m_zipArchive.DiskNumber - 1 ] = m_fileName;
				if ( Password != null )
					m_zipArchive.DefaultDecryptionPassword = Password;
				Stream stream = null;
				try
				{
					// Opening one entry stored on the volume named by DiskNumber makes the archive
					// read it; a wrong password surfaces here and is rethrown as
					// InvalidPasswordException.
					AbstractFile[] files = m_zipArchive.GetFiles(m_zipEvents, null, false, "*" );
					foreach( AbstractFile file in files )
					{
						if( ((ZippedFile)file).DiskNumber == m_zipArchive.DiskNumber )
						{
							stream = file.OpenRead( m_zipEvents, null );
							break;
						}
					}
				}
				catch( Xceed.Zip.InvalidDecryptionPasswordException e )
				{
					throw new InvalidPasswordException( e.Message );
				}
				finally
				{//in order to initialize  m_zipArchive.DiskNumber
					if( stream != null )
						stream.Close();
				}

				// Runs after the password is set, because the security document is read from the
				// archive like any other entry.
				ReadFileSecurity();
			}
			catch( FileSystemException ex )
			{
				// Xceed errors are unwrapped to the innermost exception so the caller sees its
				// message, wrapped once as PlatformNeutralPackageException.
				Exception ex2 = ExceptionHelper.GetInnermostException( ex );
				throw new PlatformNeutralPackageException( ex2.Message, ex2 );
			}
		}

		protected void ReadFileSecurity()
		{
			XmlDocument settingDocument = new XmlDocument();
			// A null resolver keeps Load from fetching external DTDs or entities referenced by the
			// stored XML.
			settingDocument.XmlResolver = null;

			string filePath = PathEx.GetTempFileName();

			string virtualPath = GetVirtualSettingsFileName( "FileSecurity" );
			// With no FileSecurity entry, m_fileSecurity keeps its current value, which is null on
			// a newly created package.
			if( HasFileInternal( virtualPath ) )
			{
				GetFileInternal( virtualPath, filePath, OverwriteOption.Always, false );
				settingDocument.Load( filePath );
				FileEx.Delete( filePath );
				m_fileSecurity = (XmlElement)settingDocument.SelectSingleNode( "FileSecurity" );
			}
		}

		protected override void OpenWriteInternal()
		{
			try
			{
				// The existing package is deleted first so the archive is built fresh rather than
				// updated.
				if( FileEx.Exists( m_originalFileName ) )
					FileEx.Delete( m_originalFileName );

				// The temporary storage must exist before it is assigned as the archive's
				// TempFolder below.
				CreateTemporaryStorage();

				m_zipEvents = new ZipEvents();
				m_zipEvents.DiskRequired += new DiskRequiredEventHandler( OnDiskSpanRequired );

				m_zipArchive = new ZipArchive( m_zipEvents, null, new DiskFile( m_originalFileName ) );
				m_zipArchive.TempFolder = new DiskFolder( TempFileStorage );
				// Default for new entries; ExtractFileInternal resets it for each file based on
				// its extension.
				m_zipArchive.DefaultCompressionLevel = CompressionLevel.Lowest;
				m_zipDiskNumbersToFilePaths = new Hashtable();
				// For spanning 
				if( m_enableSpanning )
				{
					m_zipArchive.SplitNameFormat = SplitNameFormat.Z01_Z02_etc_ZIP;
					m_zipArchive.AllowSpanning = true;
					// Example: SpanSize left at -1 gives volumes of up to 2147483647 bytes;
					// SpanSize 1000000 gives 1000000-byte volumes.
					if( m_spanSize <= 0 )
						m_zipArchive.SplitSize = c_maxSizeOfFile;
					else
						m_zipArchive.SplitSize = m_spanSize;
				}
				// For spanning 

				if( Password != null )
					m_zipArchive.DefaultEncryptionPassword = Password;

				// Starts a batch update; additions stay pending until EndUpdate in
				// CloseWriteInternal.
				m_zipArchive.BeginUpdate( m_zipEvents, null );
				m_zipArchive.ExtraHeaders = ExtraHeaders.FileTimes;

				// The security element starts empty and is filled by
				// SaveSecurityInformationInternal as files are added.
				InitializeFileSecurity();
			}
			catch( FileSystemException ex )
			{
				Exception ex2 = ExceptionHelper.GetInnermostException( ex );
				throw new PlatformNeutralPackageException( ex2.Message, ex2 );
			}
		}

		protected override bool GrantFileSecurityPrivileges()
		{
			if( base.GrantFileSecurityPrivileges() )
			{
				// The Xceed backup-semantics flag is switched on only after the base grant
				// succeeds; otherwise it is left unchanged.
				XceedBackupSematics.UseBackupSemantics = true;
				return true;
			}

			return false;
		}

		protected void InitializeFileSecurity()
		{
			XmlDocument settingDocument = new XmlDocument();

			// CloseWriteInternal saves this element's OwnerDocument, so the element is appended as
			// that document's root here.
			m_fileSecurity = settingDocument.CreateElement("FileSecurity");
			settingDocument.AppendChild( m_fileSecurity );
		}
		/// <summary>
		/// Nothing is released; the archive is left as opened.
		/// </summary>
		protected override void CloseReadInternal()
		{
		}

		protected override void CloseWriteInternal(bool saveFiles)
		{
			if( saveFiles )
			{
				// Outer keys are user names and inner keys are stream names, so each document is
				// stored as user\stream, the same path OpenStream reads back with
				// m_userName\category.
				foreach( CaseInsensitiveString category in m_userSettingsStreams.Keys )
				{
					Hashtable fileCategories = (Hashtable)m_userSettingsStreams[ category ];
					foreach( string streamName in fileCategories.Keys )
					{
						XmlDocument settingDocument = (XmlDocument)fileCategories[ streamName ];

						// Each document goes through a temporary file because AddFileInternal
						// takes a disk path; the file is deleted once added.
						string filePath = PathEx.GetTempFileName();
						using( StreamWriter tw = new StreamWriterEx( filePath, false, Encoding.UTF8 ) )
						{
							settingDocument.Save( tw );
						}

						AddFileInternal( GetVirtualSettingsFileName(category+@"\"+streamName), filePath, false );
						FileEx.Delete( filePath );
					}
				}
				// Written after the settings documents and before EndUpdate, so it becomes part of
				// the committed archive.
				XmlDocument secDocument = m_fileSecurity.OwnerDocument;

				string path = PathEx.GetTempFileName();
				using( StreamWriter tw = new StreamWriterEx( path, false, Encoding.UTF8 ) )
				{
					secDocument.Save( tw );
				}
				AddFileInternal( GetVirtualSettingsFileName( "FileSecurity" ), path, false );
				FileEx.Delete( path );

				try
				{
					// Commits every pending addition to the archive.
					m_zipArchive.EndUpdate( m_zipEvents, null );
				}
				catch( FileSystemException ex )
				{
					// An IOException while the temp storage disk has less than 1 MB free is
					// rethrown as a PlatformNeutralPackageOutOfDiskSpaceException, every other
					// failure as a PlatformNeutralPackageException.
					ThrowInnerMostExceptionAsPNPException( ex, m_tmpFileStorage, c_fileReadSize );
				}
			}

			// remove the temporary storage
			try
			{
				// Runs whether or not saveFiles is set; a folder that can't be removed is left
				// behind silently.
				Directory.Delete( TempFileStorage, true );
			}
			catch( IOException )
			{
			}
			catch( UnauthorizedAccessException )
			{
			}
		}

		/// <summary>
		/// Category and subcategory become element names. In read mode the current user's category
		/// is loaded from the archive on first access and cached, and the result is null when the
		/// subcategory is absent. In write mode the document and element are created on demand, and
		/// the returned element is the live node that CloseWriteInternal later saves.
		/// </summary>
		public override XmlElement OpenStream( string category, string subcategory )
		{
			category = ConvertStringToElement( category );
			subcategory = ConvertStringToElement( subcategory );

			if( m_openForRead )
			{
				XmlDocument userDocument = GetSettingsStream( category );
				if( userDocument == null )
				{
					string tempPath = PathEx.GetTempFileName();
					// The virtual name m_userName\category matches what CloseWriteInternal writes
					// for that user.
					GetFileInternal(  GetVirtualSettingsFileName( m_userName+@"\"+category ), tempPath, OverwriteOption.Always, false );
					XmlDocument settingDocument = new XmlDocument();
					settingDocument.XmlResolver = null;
					settingDocument.Load( tempPath );
					FileEx.Delete( tempPath );
					SetSettingsStream( category, settingDocument );
				}
				userDocument = GetSettingsStream( category );
				return (XmlElement)userDocument.DocumentElement.SelectSingleNode( subcategory );
			}
			else
			{
				XmlDocument userDocument = null;

				// The lock covers the check-then-create of both the document and the element, so
				// two concurrent callers can't add duplicates.
				lock(this)
				{
					userDocument = GetSettingsStream( category );
					if( userDocument == null )
					{
						userDocument = new XmlDocument();

						// <User> <settings.../> </User>
						XmlElement userElement = userDocument.CreateElement( ConvertStringToElement( category ) );
						userDocument.AppendChild( userElement );
						SetSettingsStream( category, userDocument );
					}
				
					XmlElement xmlObjectElement = (XmlElement)userDocument.DocumentElement.SelectSingleNode( subcategory );
					if( xmlObjectElement == null )
					{
						xmlObjectElement = userDocument.CreateElement( subcategory );
						userDocument.DocumentElement.AppendChild( xmlObjectElement );
					}

					return xmlObjectElement;
				}
			}

		}

		public override void CloseStream( string category, string subcategory ) 
		{
		}

		public override void AddObjectToXml( PNPSerializable serializableObject, XmlElement objectElement )
		{
			// The object writes itself into objectElement and is given this package as well.
			serializableObject.SerializeToFile( objectElement, this );
		}

		public override PNPSerializable GetObjectFromXml( XmlElement objectElement, Type serializedType, bool keepObjectAliveAfterRetrieval )
		{
			// A type without a constructor taking (XmlElement, PlatformNeutralPackage) yields null
			// rather than an exception.
			ConstructorInfo constructorInfo = serializedType.GetConstructor( new Type[]{ typeof( XmlElement ), typeof( PlatformNeutralPackage ) } );
			if( constructorInfo == null )
				return null;
		
			return (PNPSerializable)constructorInfo.Invoke( new object[]{ objectElement, this } );
		}	


		/// <summary>
		/// Two levels: a user name maps to a Hashtable of stream name to XmlDocument.
		/// </summary>
		Hashtable m_userSettingsStreams = new Hashtable();
		protected void SetSettingsStream( string streamName, XmlDocument settingsStream )
		{
			// Creates the current user's inner table on first use; storing the same stream name
			// again replaces the earlier document.
			if( !m_userSettingsStreams.ContainsKey( m_userName ) ) // to avoid a crash..this will ensure that there is a user logged in
				m_userSettingsStreams[m_userName] = new Hashtable();

			Hashtable userCategories = (Hashtable)m_userSettingsStreams[ m_userName ];
			userCategories[streamName] = settingsStream;
		}

		/// <summary>
		/// Returns null both when the user has no table yet and when the stream isn't cached.
		/// </summary>
		protected XmlDocument GetSettingsStream( string streamName )
		{
			Hashtable userCategories = null;
			userCategories = (Hashtable)m_userSettingsStreams[m_userName];
			if( userCategories == null )
				return null;
			return (XmlDocument)userCategories[streamName];
		}

		protected override bool HasStreamInternal( string streamPath )
		{
			try
			{
				// Any failure other than a thread abort counts as the entry not existing; aborts
				// are rethrown.
				AbstractFile file = m_zipArchive.GetFile( m_zipEvents, null, streamPath );
				return file.Exists;
			}
			catch( System.Threading.ThreadAbortException )
			{
				throw;
			}
			catch( Exception )
			{
				return false;
			}
		}

		protected override void AddStreamInternal( Stream stream, string virtualPath )
		{
			try
			{
				StreamFile streamFile = new StreamFile( stream );
				// The entry's creation time is the moment of addition, not anything taken from the
				// source stream.
				streamFile.CreationDateTime = DateTime.Now;

				// The overwrite flag replaces any entry already at virtualPath.
				streamFile.CopyTo( m_zipEvents, null, m_zipArchive.CreateFile( m_zipEvents, null, virtualPath, true ), true );
			}
			catch( FileSystemException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, null, -1 );
			}
		}

		protected override Stream GetStreamInternal( string virtualPath )
		{
			try
			{
				// Null signals a missing entry.
				AbstractFile xceedFile = m_zipArchive.GetFile( m_zipEvents, null, virtualPath );
				if( !xceedFile.Exists )
					return null;

				return xceedFile.OpenRead( m_zipEvents, null );
			}
			catch( FileSystemException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, null, -1 );
				return null;
			}
		}

		protected override bool HasFileInternal(string virtualPath)
		{
			try
			{
				AbstractFile file = m_zipArchive.GetFile( m_zipEvents, null, virtualPath );
				return file.Exists;
			}
			catch( System.Threading.ThreadAbortException )
			{
				throw;
			}
			catch( Exception )
			{
				return false;
			}
		}

		protected override bool HasDirectoryInternal( string virtualPath )
		{
			try
			{
				AbstractFolder folder = m_zipArchive.GetFolder( m_zipEvents, null, virtualPath );
				// A null or missing folder gives false, as does any exception other than a thread
				// abort.
				return ( folder != null && folder.Exists );
			}
			catch( System.Threading.ThreadAbortException )
			{
				throw;
			}
			catch( Exception )
			{
				return false;
			}
		}

		protected override IEnumerator EnumerateFilesInternal( string virtualPath, string wildcardFilter, string prefix )
		{
			try
			{
				AbstractFolder folder = m_zipArchive.GetFolder( m_zipEvents, null, virtualPath );
				if( folder.Exists )
				{
					// The search is recursive: it returns entries in all nested folders that match
					// the wildcard, minus empty-folder placeholders. With filter "*.txt" over
					// a.txt, b.dat and sub\c.txt it yields a.txt and sub\c.txt.
					AbstractFile[] files = folder.GetFiles( m_zipEvents, null, true, new Filter[]{
						new AndFilter(new NameFilter( wildcardFilter ),
									  new NotFilter(new NameFilter( FileBasedPNP.EmptyFolderPlaceholder ) ) ) } );
					return new PnpFileEnumerator( files.GetEnumerator(), prefix );
				}

				// A missing folder gives an empty enumerator rather than an error, as does
				// ItemDoesNotExistException.
				return new PnpFileEnumerator();
			}
			catch( ItemDoesNotExistException )
			{
				return new PnpFileEnumerator();
			}
			catch( FileSystemException ex )
			{
				Exception ex2 = ExceptionHelper.GetInnermostException( ex );
				throw new PlatformNeutralPackageException( ex2.Message, ex2 );
			}
		}

		protected override IEnumerator EnumerateFoldersInternal( string virtualPath, string prefix )
		{
			try
			{
				AbstractFolder folder = m_zipArchive.GetFolder( m_zipEvents, null, virtualPath );
				// Also recursive, so every nested folder is listed, not just direct children.
				AbstractFolder[] subfolders = folder.GetFolders( m_zipEvents, null, true );
				return new PnpFileEnumerator( subfolders.GetEnumerator(), prefix );
			}
			catch( ItemDoesNotExistException )
			{
				return new PnpFileEnumerator();
			}
			catch( FileSystemException ex )
			{
				Exception ex2 = ExceptionHelper.GetInnermostException( ex );
				throw new PlatformNeutralPackageException( ex2.Message, ex2 );
			}
		}



		/// <summary>
		/// Return an array of files that should be compressed with no compression
		/// </summary>
		protected CaseInsensitiveString[] UncompressableExtensions
		{
			get
			{
				if( m_uncompressableExtensions == null )
					FillUncompressableExtensions();
				// Returns a new array on each call, so callers can't reorder the sorted list.
				return (CaseInsensitiveString[])m_uncompressableExtensions.ToArray(typeof(CaseInsensitiveString));
			}
		}

		// this is an array that lists all the extensions that are already compressed files
		// these extensions eg. .jpg should not be compressed.
		protected bool IsUncompressableExtension( CaseInsensitiveString extension )
		{
			if( m_uncompressableExtensions == null )
				FillUncompressableExtensions();

			// BinarySearch relies on the Sort at the end of FillUncompressableExtensions; both use
			// the elements' own comparison.
			return ( m_uncompressableExtensions.BinarySearch( extension ) >= 0 );
		}

		private void FillUncompressableExtensions()
		{
			m_uncompressableExtensions = new ArrayList();
			// The list file is read from the folder containing this assembly; if it is absent the
			// list stays empty and every extension is compressed.
			string uncomprFilePath = PathEx.Combine( PathEx.GetDirectoryName(typeof(FileBasedPNP).Assembly.Location), "Uncompressable.Ext" );
			if( FileEx.Exists( uncomprFilePath ) )
			{
				using( StreamReader sr = new StreamReaderEx( uncomprFilePath ) )
				{
					string line;
					while( ( line = sr.ReadLine() ) != null )
					{
						if( line.Length > 0 )
						{
							// Lines are taken whole, without trimming; "jpg" and ".jpg" both
							// become ".jpg".
							if( line[0] != '.' )
								line = '.' + line;
							m_uncompressableExtensions.Add( new CaseInsensitiveString( line ) );
						}
					}
				}
			}
			m_uncompressableExtensions.Sort();
		}


		/// <summary>
		/// Copies the disk file at filePath into the archive at virtualPath, replacing any existing
		/// entry. Compression is an archive-wide default, so it is reset before each copy: with
		/// ".jpg" listed, photo.jpg is stored uncompressed and notes.txt at the lowest level.
		/// </summary>
		protected override bool ExtractFileInternal( string virtualPath, string filePath )
		{
			long fileSize = -1;
			try
			{
				DiskFile diskFile = new DiskFile( filePath );
				// The size is read first so that a failure can be reported with it; it stays -1 if
				// reading it fails.
				fileSize = diskFile.Size;

				string ext = PathEx.GetExtension( filePath );

				// if this is an uncompressable file, set the compression level of the file to No Compression
				if( ext != null && IsUncompressableExtension( (CaseInsensitiveString)ext ) )
					m_zipArchive.DefaultCompressionLevel = CompressionLevel.None;
				else
					m_zipArchive.DefaultCompressionLevel = CompressionLevel.Lowest;

				diskFile.CopyTo( m_zipEvents, null, m_zipArchive.CreateFile( m_zipEvents, null, virtualPath, true ), true );
				return true;
			}
			catch(ArgumentException e)
			{
				ThrowInnerMostExceptionAsPNPException( e, m_tmpFileStorage, fileSize );
				return false;
			}
			catch( FileSystemException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, m_tmpFileStorage, fileSize );
				return false;
			}
			catch ( UnauthorizedAccessException e )
			{
				ThrowInnerMostExceptionAsPNPException( e, m_tmpFileStorage, fileSize );
				return false;
			}
		}

		protected override DateTime GetLastWriteTime( string virtualPath )
		{
			AbstractFile file = m_zipArchive.GetFile( m_zipEvents, null, virtualPath);
			// DateTime.MinValue stands for a missing entry or one without a stored write time.
			if( ( file.Exists ) && ( file.HasLastWriteDateTime ) ) 
				return file.LastWriteDateTime;
			return DateTime.MinValue;
		}

		/// <summary>
		/// Copies the archive entry at virtualPath out to filePath, overwriting it; returns false
		/// when no such entry exists. Failures are reported against the destination folder and the
		/// entry's size.
		/// </summary>
		protected override bool InsertFileInternal( string virtualPath, string filePath )
		{
			long fileSize = -1;
			try
			{
				AbstractFile xceedFile = m_zipArchive.GetFile( m_zipEvents, null, virtualPath);
				if( !xceedFile.Exists )
					return false;
				fileSize = xceedFile.Size;
				
				xceedFile.CopyTo( m_zipEvents, null, new DiskFile( filePath ), true );
				return true;
			}
			catch( FileSystemException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, PathEx.GetDirectoryName(filePath), fileSize );
				return false;
			}
			catch( IOException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, PathEx.GetDirectoryName(filePath), fileSize );
				return false;
			}
			catch( UnauthorizedAccessException ex )
			{
				ThrowInnerMostExceptionAsPNPException( ex, PathEx.GetDirectoryName(filePath), fileSize );
				return false;
			}
		}

		protected override Stream OpenReadStreamInternal( string virtualPath )
		{
			try
			{
				AbstractFile xceedFile = m_zipArchive.GetFile( m_zipEvents, null, virtualPath );
				if( !xceedFile.Exists )
					return null;

				// Opened with FileShare.None and the package password; the wrapper keeps the
				// AbstractFile alongside the stream.
				Stream reader = ((ZippedFile)xceedFile).OpenRead( m_zipEvents, null, FileShare.None, Password );

				return new XceedStreamWrapper( xceedFile, reader );
			}
			catch( FileSystemException )
			{
				// Any Xceed file-system error yields null rather than an exception.
				return null;
			}
		}
	    
		protected override Stream OpenWriteStreamInternal( string virtualPath )
		{
			try
			{
				// Creates or replaces the entry; null is returned if it still doesn't exist or
				// creation fails.
				AbstractFile xceedFile = m_zipArchive.CreateFile( m_zipEvents, null, virtualPath, true );
				if( !xceedFile.Exists )
					return null;

				return xceedFile.OpenWrite( m_zipEvents, null, true, FileShare.None );
			}
			catch( FileSystemException )
			{
				return null;
			}
		}

		protected override void SaveSecurityInformationInternal( string virtualPath, FileSecurityInfo fileSecurityInfo )
		{
			// Records are kept under the shared FileSecurity element, which CloseWriteInternal
			// writes into the archive.
			fileSecurityInfo.Save( virtualPath, m_fileSecurity );
		}

		protected override FileSecurityInfo LoadSecurityInformationInternal( string virtualPath )
		{
			// Null when there is no security document or when it has no record for virtualPath.
			if( m_fileSecurity == null )
				return null;

			FileSecurityInfo fileSecurityInfo = new FileSecurityInfo();
			if( fileSecurityInfo.Load( virtualPath, m_fileSecurity ) )
				return fileSecurityInfo;

			return null;
		}

		protected override bool ExtractDirectoryInternal( string virtualPath, string path )
		{
			// Add a virtual empty file into the folder, so that it gets enumerated and created
			// if the package is decompressed.
			string[] files = Directory.GetFiles( path );
			// Only files count, so a folder holding subfolders but no files still gets the
			// placeholder. Its name is appended to virtualPath with no separator added, and true
			// is returned in every case.
			if( files.Length == 0 )
				m_zipArchive.CreateFile( m_zipEvents, null, virtualPath + FileBasedPNP.EmptyFolderPlaceholder, true );

			return true;
		}

		protected override bool InsertDirectoryInternal( string virtualPath, string path )
		{
			// Creates the disk folder when the archive has one at virtualPath; nothing inside it
			// is copied here.
			AbstractFolder folder = m_zipArchive.GetFolder( m_zipEvents, null, virtualPath );
			if( folder.Exists )
			{
				Directory.CreateDirectory( path );
				return true;
			}

			return false;
		}

		protected void CreateTemporaryStorage()
		{
			// Clears whatever sits at TempFileStorage, whether a file or a folder with contents,
			// and leaves an empty folder.
			if( FileEx.Exists( TempFileStorage ) )
				FileEx.Delete( TempFileStorage );
			if( Directory.Exists( TempFileStorage ) )
				Directory.Delete( TempFileStorage, true );

			Directory.CreateDirectory( TempFileStorage );
		}

		private void OnDiskSpanRequired( object sender, DiskRequiredEventArgs e )
		{
			// Only requests whose action is Fail are handled; others keep what the library set. A
			// volume seen before is reused if its file still exists; otherwise the user is
			// prompted. Example: a request for disk number 3 looks up key 2.
			if( e.Action == DiskRequiredAction.Fail )
			{
				string filePath = null;

				//veridy if this disk number is in the hashtable of previously provided files
				if( m_zipDiskNumbersToFilePaths.ContainsKey( e.DiskNumber - 1 ) == true )
					filePath = (string) m_zipDiskNumbersToFilePaths[ e.DiskNumber - 1 ];

				if( filePath != null && FileEx.Exists( filePath ) == true )
				{
					e.Action = DiskRequiredAction.Continue;
					e.ZipFile = new DiskFile( filePath );
				}
				else
				{
					// The reply becomes m_fileName: "Cancel" fails the request, an empty string
					// keeps the file the library proposed, and anything else is taken as the
					// volume's path.
					m_fileName = Progress.Instance.SpanPrompt( e.ZipFile.FullName, e.Reason == DiskRequiredReason.ReadVolume );
					if( m_fileName == "Cancel" )
					{
						e.Action = DiskRequiredAction.Fail;
						return;
					}

					e.Action = DiskRequiredAction.Continue;

					if( m_fileName != "" )
						e.ZipFile = new DiskFile( m_fileName );
					else
						m_fileName = e.ZipFile.FullName;

					// Remembered so the same volume is found again without a prompt.
					m_zipDiskNumbersToFilePaths[ e.DiskNumber - 1 ] = m_fileName;
				}

				return;
			}
		}

		/// <summary>
		/// Turns an Xceed item enumerator into PnpFileInfo values whose paths are made relative to
		/// prefix; the parameterless form enumerates nothing.
		/// </summary>
		public class PnpFileEnumerator : IEnumerator
		{
			IEnumerator m_enumerator = null;
			string m_prefix = String.Empty;
			bool m_nothingToEnumerate;

			public PnpFileEnumerator()
			{
				m_nothingToEnumerate = true;
			}

			public PnpFileEnumerator( IEnumerator enumerator, string prefix )
			{
				m_enumerator = enumerator;
				m_prefix = prefix;
				m_nothingToEnumerate = false;
			}

			#region IEnumerator Members
			public object Current
			{
				get
				{
					if( m_nothingToEnumerate )
						return null;

					PlatformNeutralPackage.PnpFileInfo pnpFileInfo = null;

					// A new PnpFileInfo is built on every read of Current; folders report size -1.
					FileSystemItem current = (FileSystemItem)m_enumerator.Current;
					long fileSize = -1;
					if( current is AbstractFile )
						fileSize = ((AbstractFile)current).Size;

					// The item's full name is unmapped against a separator plus prefix, turning
					// the archive path back into a package virtual path.
					string virtualPath = PlatformNeutralPackage.UnMapVirtualPath( current.FullName,
						PathEx.DirectorySeparatorChar + m_prefix );
					pnpFileInfo = new PlatformNeutralPackage.PnpFileInfo(
						virtualPath,
						current.CreationDateTime,
						current.LastWriteDateTime,
						current.Attributes,
						fileSize );
					return pnpFileInfo;
				}
			}

			public bool MoveNext()
			{
				if( m_nothingToEnumerate )
					return false;

				// Placeholders are skipped by name, so listings built on this enumerator never
				// show them.
				bool hasMore = m_enumerator.MoveNext();

				// Skip over the empty file placeholders
				while( hasMore && ( Current != null ) && 
					   ( ((PlatformNeutralPackage.PnpFileInfo)Current).Name == FileBasedPNP.EmptyFolderPlaceholder ) )
					hasMore = m_enumerator.MoveNext();

				return hasMore;
			}

			public void Reset()
			{
				// Reset on an empty enumerator does nothing.
				if( m_nothingToEnumerate )
					return;

				m_enumerator.Reset();
			}

			#endregion IEnumerator Members
		}
	}
}
