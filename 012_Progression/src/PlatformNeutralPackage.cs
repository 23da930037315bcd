using System;
using System.IO;

using Tortaza;
using Microsoft.Win32.Security;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using System.Xml.XPath;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace Progression
{
    /// <summary>
    /// This class contains all of the logic needed to store and retrieve
    /// (a set of arbitrary objects) from a package. An inheriting class
    /// should override the abstract stream methods in order to implement
    /// their own pathway for you to store and retrieve objects.
    /// </summary>
    public abstract class PlatformNeutralPackage : MarshalByRefObject
    {
        protected const int c_deleteFilePause = 100;
        private const string c_settingsFileExtension = ".xml";
        private const string c_spaceReplacement = "_20_";
		protected const string SettingFilePrefix = "settingfiles";
        protected const string FilePrefix = "files";

        #region abstract methods that need to be overriden

        protected abstract void OpenReadInternal();
        protected abstract void OpenWriteInternal();
        protected abstract void CloseReadInternal();
        protected abstract void CloseWriteInternal(bool saveFiles);
        public abstract string TempFileStorage { get; }
        protected abstract bool HasStreamInternal(string streamPath);
        public abstract XmlElement OpenStream(string category, string subcategory);
        public abstract void CloseStream(string category, string subcategory);
        public abstract void AddObjectToXml(PNPSerializable serializableObject, XmlElement objectElement);
        public abstract PNPSerializable GetObjectFromXml(XmlElement objectElement, Type serializedType, bool keepObjectAliveAfterRetrieval);
        protected abstract void AddStreamInternal(Stream stream, string virtualPath);
        protected abstract Stream GetStreamInternal(string virtualPath);
        protected abstract bool HasFileInternal(string virtualPath);
        protected abstract bool HasDirectoryInternal(string virtualPath);
        protected abstract bool ExtractFileInternal(string virtualPath, string filePath);
        protected abstract bool ExtractDirectoryInternal(string virtualPath, string path);
        protected abstract bool InsertDirectoryInternal(string virtualPath, string path);
        protected abstract IEnumerator EnumerateFilesInternal(string path, string wildcardFilter, string prefix);
        protected abstract IEnumerator EnumerateFoldersInternal(string virtualPath, string prefix);
        protected abstract DateTime GetLastWriteTime(string virtualPath);
        protected abstract bool InsertFileInternal(string virtualPath, string filePath);
        protected abstract Stream OpenReadStreamInternal(string virtualPath);
        protected abstract Stream OpenWriteStreamInternal(string virtualPath);
        protected abstract void SaveSecurityInformationInternal(string virtualPath, FileSecurityInfo fileSecurityInfo);
        protected abstract FileSecurityInfo LoadSecurityInformationInternal(string virtualPath);

        #endregion

        #region structures

        /// <summary>
        /// This nested class holds the name, times, attributes and size
        /// of a file stored in a package
        /// </summary>
        public class PnpFileInfo
        {
			DateTime m_creationTime;
			DateTime m_modifiedTime;
			FileAttributes m_attributes;
            string m_fullName = string.Empty;
			long m_size = 0;
			
			public PnpFileInfo(string fullName, DateTime create, DateTime modify, FileAttributes attributes, long size)
			{
                m_fullName = fullName;
				m_creationTime = create;
				m_modifiedTime = modify;
				m_attributes = attributes;
				m_size = size;
			}
            public string Name
            {
                get { return m_fullName; }
                set { m_fullName = value; }
            }

			public DateTime CreationTime
			{
				get { return m_creationTime; }
				set { m_creationTime = value; }
			}

			public DateTime ModifiedTime
			{
				get { return m_modifiedTime; }
				set { m_modifiedTime = value; }
			}

			public long Size
			{
				get { return m_size; }
				set {m_size = value;}
			}

            public FileAttributes Attributes
            {
                get { return m_attributes; }
                set { m_attributes = value;  }
            }
        }

        #endregion

        # region constructors

        ~PlatformNeutralPackage()
        {
            // A package still open for writing at finalization is closed without saving, so
            // partial data is discarded.
            if (m_open && !m_openForRead)
            {
                CloseWrite(false);
            }
        }
        #endregion

        public bool IsOpen
        {
            get { return m_open; }
        }

        ///<summary>
        /// This function opens the package for reading. OpenRead() will invoke
        /// the OpenReadInternal function that is overriden
        /// for subclasses of the PlatformNeutralPackage.
        ///</summary>
        public void OpenRead()
        {
            OpenReadInternal();
            // Privileges are requested on every open, and the result decides whether stored
            // security is applied on restore.
            m_canSetSecurity = GrantFileSecurityPrivileges();
            m_open = true;
            m_openForRead = true;
        }

        ///<summary>
        /// This function opens the package for writing. OpenWrite() will invoke
        /// the OpenWriteInternal function that is overriden
        /// for subclasses of the PlatformNeutralPackage.
        ///</summary>
        public void OpenWrite()
        {
            OpenWriteInternal();
            m_canSetSecurity = GrantFileSecurityPrivileges();
            m_open = true;
            m_openForRead = false;
        }

        /// <summary>
        /// In order to back up or restore security information, we need to be able
        /// to set access control lists, change file owners, and ignore good file security.
        /// This function enables the privileges needed for that.
        /// </summary>
        /// <returns>true if security can be set</returns>
        protected virtual bool GrantFileSecurityPrivileges()
        {
            // if we are on an older Windows version, we are not interested
            if ((int)Tortaza.WindowsVersion.GetVersion() <= 16)
            {
                return false;
            }
            
            try
            {
                // gain the rights to set security information
                AccessTokenProcess cc = new AccessTokenProcess((int)Tortaza.PInvoke.Kernel32.GetCurrentProcessId(), (TokenAccessType)TokenAccessType.TOKEN_ADJUST_PRIVILEGES | TokenAccessType.TOKEN_QUERY);
                cc.EnablePrivilege(new TokenPrivilege("SeTakeOwnershipPrivilege", true));
                cc.EnablePrivilege(new TokenPrivilege("SeRestorePrivilege", true));
                cc.EnablePrivilege(new TokenPrivilege("SeBackupPrivilege", true));
                cc.EnablePrivilege(new TokenPrivilege("SeSecurityPrivilege", true));
				cc.EnablePrivilege(new TokenPrivilege("SeChangeNotifyPrivilege", true));
                // Backup semantics are switched on only after every privilege was enabled; any
                // failure leaves security support off.
                FileStreamEx.UseBackupSemantics = true;
                return true;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
			catch (Exception)
			{
			}
            return false;
        }

        ///<summary>
        /// This function closes the package, closing it for either writing or
        /// reading, and closing any other packages that may be stored inside.
        ///</summary>
        public void Close()
        {
            if (m_openForRead)
            {
                CloseRead();
            }
            else
            {
                CloseWrite(true);
            }
        }

        protected void CloseRead()
        {
            // A failing converter must not stop the close, so errors other than a thread abort are
            // ignored and the next converter runs.
            foreach (IFileConverter fc in this.m_fileConverters)
            {
                try
                {
                    fc.CloseApply();
                }
                catch (ThreadAbortException)
                {
                    // throw out the ThreadAbortException
                    // since it is propagated automatically
                    throw;
                }
                catch (Exception)
                {
                    // whatever happens, we need to finish close...
                    // and it might be if the directory is not present
                    continue;
                }
            }
            CloseReadInternal();
            m_open = false;
        }
        
        protected void CloseWrite(bool saveFiles)
        {
            if (saveFiles)
            {
                // Converters flush their stored data only when the package is being saved; an
                // aborted write skips them.
                foreach (IFileConverter fc in this.m_fileConverters)
                {
                    try
                    {
                        fc.CloseStore();
                    }
                    catch (ThreadAbortException)
                    {
                        // throw out the ThreadAbortException
                        // since it is propagated automatically
                        throw;
                    }
                    catch (Exception)
                    {
                        // whatever happens, we need to finish close...
                        // and it might be if the directory is not present
                        continue;
                    }
                }
            }
            CloseWriteInternal(saveFiles);
            m_open = false;
        }

        ///<summary>
        /// Specify an optional password to be applied only to data stored in public streams.
        /// Useful for anti-tamper purposes: setting the password to a different value than
        /// the package actually has can prevent editing of public stream info.
        ///</summary>
        public string Password
        {
            get { return this.m_password; }
            set { this.m_password = value; }
        }

        ///<summary>
        /// This function is set-up to sort user-specific streams within a package
        /// if necessary. i.e. if the creator of the stream/object is set-up to have
        /// user-specific preferences, this is an easy way to sort those preferences.
        ///</summary>
        public void SetUser(CaseInsensitiveString userName)
        {
            // A null user name falls back to the same default that the field starts with.
            if (userName == null)
            {
                this.m_userName = "Current User";
            }
            else
            {
                this.m_userName = userName;
            }
        }

        ///<summary>
        /// returns true if this stream is found in the package
        ///</summary>
        public bool HasStream(string userName, string streamKey)
        {
            // The userName parameter is not used; the path is built from the user set by SetUser.
            string virtualPath = GetVirtualSettingsFileName(m_userName + @"\" + streamKey);
            return this.HasStreamInternal(virtualPath);
        }

        ///<summary>
        /// Retrieves an object from an XmlElement. PNPSerializable objects
        /// are handled differently than normal objects. This function should
        /// be used when serializing and unserializing objects to&from a
        /// PlatformNeutralPackage's object stream.
        ///</summary>
        public PNPSerializable GetObjectFromXml(XmlElement objectElement, Type serializedType)
        {
            return GetObjectFromXml(objectElement, serializedType, false);
        }

        /// <summary>
        /// Examines the drive associated with the path (see Path.GetPathRoot)
        /// for available disk space, compares it to the parameter, and returns true
        /// if the amount available is smaller than the amount needed.
        /// </summary>
        /// <returns></returns>
        protected bool DiskIsFull(string pathThatMayBeFull, long sizeNeeded)
        {
            if (WindowsVersion.IsWindows())
            {
                long freeBytesAvailable = 0, totalNumberOfBytes = 0, totalNumberOfFreeBytes = 0;

                // A null or empty path is never reported as full.
                if (pathThatMayBeFull == null || pathThatMayBeFull.Length == 0)
                {
                    return false;
                }

                string correctedPath = pathThatMayBeFull;
                // The free-space query is passed a path ending with a separator, so a bare root
                // such as "C:" is sent as "C:\".
                if (correctedPath[correctedPath.Length - 1] != PathEx.DirectorySeparatorChar)
                {
                    correctedPath += PathEx.DirectorySeparatorChar;
                }

                Tortaza.PInvoke.Kernel32.GetDiskFreeSpaceEx(correctedPath, ref freeBytesAvailable, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
                return freeBytesAvailable < sizeNeeded;
            }

            return false;
        }

        /// <summary>
        /// Many exceptions on inserts or extracts get wrapped in exception containers
        /// for various reasons. This function unwraps them so they can be treated individually.
        /// </summary>
        /// <param name="wrapperException"></param>
        protected void ThrowInnerMostExceptionAsPNPException(Exception wrapperException, string pathThatMayBeFull, long sizeNeeded)
        {
            // without a known size, check for at least one megabyte of free space
            if (sizeNeeded <= 0)
            {
                sizeNeeded = 1024 * 1024;
            }
            Exception ex = ExceptionHelper.GetInnermostException(wrapperException);
            // if we have an IO exception, and the disk is full, throw the appropriate exception
            if (ex is IOException && DiskIsFull(pathThatMayBeFull, sizeNeeded))
            {
                throw new PlatformNeutralPackageOutOfDiskSpaceException(ex.Message);
            }
            throw new PlatformNeutralPackageException(ex.Message, ex);
        }

        ///<summary>
        /// This function is used to add an object to the package as a stream. The
        /// object is stored in xml format in a seperate stream.
        ///</summary>
        ///<param name="theObject">The object to be added as a stream</param>
        /// <param name="name">This is the name you will use to retrieve the stream lator. </param>
        /// <param name="userSpecific">This is used if you wish to have user specific streams
        /// within the package. The stream's path within the package is stored in 
        /// m_userName + "\" + name + ".xml". Retrieving this specific stream can be guaranteed
        /// by always calling SetUser before and stream management commands.</param>
        public void AddObjectAsStream(object theObject, string name, bool userSpecific)
        {
            string virtualPath;
            if (userSpecific)
            {
                virtualPath = GetVirtualSettingsFileName(this.m_userName + @"\" + name);
            }
            else
            {
                virtualPath = GetVirtualSettingsFileName(name);
            }
            Stream settingStream = new MemoryStream();
			
            StreamWriter sw = new StreamWriterEx(settingStream, System.Text.Encoding.UTF8);
            // StringDictionary and its subclasses are written by hand as a root element named
            // after the stream, with one "Key" element per entry holding a Name attribute and the
            // value as text. The stream name must therefore be a valid XML element name.
            if (theObject.GetType() == typeof(StringDictionary) || theObject.GetType().IsSubclassOf(typeof(StringDictionary)))
            {
                // hard-core handle StringDictionaries manually since they don't serialize properly
                StringDictionary elements = (StringDictionary) theObject;
                XmlDocument xml = new XmlDocument();
                XmlElement rootElement = xml.CreateElement(name);
                xml.AppendChild(rootElement);
                // now loop through the child nodes and add the elements
                foreach (string key in elements.Keys)
                {
                    XmlElement pair = xml.CreateElement("Key");
                    pair.SetAttribute("Name", key);
                    pair.InnerText = elements[key];
                    rootElement.AppendChild(pair);
                }
                
                xml.Save(sw);
			}
            else
            {
                XmlDocument xml = new XmlDocument();
                AutoXmlSerializer.Serialize(theObject, xml, true);
                xml.Save(sw);
            }
            // rewind the stream before handing it on
            settingStream.Seek(0, SeekOrigin.Begin);
            // turn around and add this as a normal added stream
            // there will be no user-specific streams (the function calling this has already sorted out name)
            AddStreamInternal(settingStream, virtualPath);
            sw.Close();
        }

        ///<summary>
        /// Inverse operation to above function
        ///</summary>
        public object GetObjectFromStream(Type type, string name, bool userSpecific)
        {
            string virtualPath;
            if (userSpecific)
            {
                virtualPath = GetVirtualSettingsFileName(this.m_userName + @"\" + name);
            }
            else
            {
                virtualPath = GetVirtualSettingsFileName(name);
            }
            Stream stream = GetStreamInternal(virtualPath);
            // A missing stream yields null rather than an exception.
            if (stream == null)
            {
                return null;
            }
			
            StreamReader sr = new StreamReaderEx(stream, System.Text.Encoding.UTF8);
            if (type == typeof(StringDictionary) || type.IsSubclassOf(typeof(StringDictionary)))
            {
                // hard-core handle StringDictionaries manually since they don't serialize properly
                StringDictionary dictionary = (StringDictionary) Activator.CreateInstance(type);
                XmlDocument xml = new XmlDocument();
                xml.Load(sr);
                sr.Close();
                // The root is found by the stream name, so the name used on read must equal the
                // one used on write. If it is not found, an empty dictionary is returned.
                XmlElement rootElement = xml.SelectSingleNode(name) as XmlElement;

                // sometimes something may have occured in the object that
                // was serialized to or stored in such a way that the
                // key won't be in the dictionary. We want a failsafe
                // where it just creates an empty dictionary and discards
                // past knowledge
                if (rootElement != null)
                {
                    foreach (XmlNode objectNode in rootElement.ChildNodes)
                    {
                        if (objectNode is XmlElement)
                        {
                            dictionary[((XmlElement) objectNode).GetAttribute("Name")] = objectNode.InnerText;
                        }
                    }
                }
                return dictionary;
            }
            else
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(sr);
                sr.Close();
                return AutoXmlSerializer.Deserialize(type, xml, true);
            }
        }

        #region field converters

        ///<summary>
        /// You can register any number of file converters before calling
        ///</summary>
        public void RegisterConverter(IFileConverter fileConverter)
        {
            m_fileConverters.Add(fileConverter);
        }

        #endregion

        # region file management

        public void AddFile(string path)
        {
            AddFile(path, path);
        }

        public void AddFile(string path, string storedPath)
        {
            string virtualPath = MapVirtualPath(storedPath, FilePrefix);

            AddFileInternal(virtualPath, path, true);
        }

        public void GetFile(string path, OverwriteOption overwrite)
        {
            GetFile(path, path, overwrite);
        }

        public void GetFile(string path, string newPath, OverwriteOption overwrite)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);

            GetFileInternal(virtualPath, newPath, overwrite);
        }

        /// <summary>
        /// Returns true if the path exists in the package's file directory
        /// </summary>
        public bool HasFile(string path)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);

            return HasFileInternal(virtualPath);
        }

        public void AddDirectory(string path)
        {
            AddDirectory(path, path);
        }

        public void AddDirectory(string path, string storedPath)
        {
            string virtualPath = MapVirtualPath(storedPath, FilePrefix);

            AddDirectoryInternal(virtualPath, path, true);
        }

        public void GetDirectory(string path, OverwriteOption overwrite)
        {
            GetDirectory(path, path, overwrite);
        }

        public void GetDirectory(string path, string newPath, OverwriteOption overwrite)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);

            GetDirectoryInternal(virtualPath, path, newPath, FilePrefix, overwrite);
        }

        public bool HasDirectory(string path)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);

            return HasDirectoryInternal(virtualPath);
        }

        public Stream GetFileAsStream(string streamName)
        {
            return GetStreamInternal(GetVirtualSettingsFileName(streamName));
        }

		public void AddFileAsStream(string path, string streamName)
        {
            AddFileInternal(GetVirtualSettingsFileName(streamName), path, false);
        }

        #endregion

		#region settings file management
		
		public void AddSettingFile(string path)
        {
            AddSettingFile(path, path);
        }

        public void AddSettingFile(string path, string storedPath)
        {
            string virtualPath = MapVirtualPath(storedPath, SettingFilePrefix);

            AddFileInternal(virtualPath, path, true);
        }

        public void GetSettingFile(string path, OverwriteOption overwrite)
        {
            GetSettingFile(path, path, overwrite);
        }

        public void GetSettingFile(string path, string newPath, OverwriteOption overwrite)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);

            GetFileInternal(virtualPath, newPath, overwrite);
        }

        /// <summary>
        /// Returns true if the path exists in the package's file directory
        /// </summary>
        public bool HasSettingFile(string path)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);

            return HasFileInternal(virtualPath);
        }

        public void AddSettingDirectory(string path)
        {
            AddSettingDirectory(path, path);
        }

        public void AddSettingDirectory(string path, string storedPath)
        {
            string virtualPath = MapVirtualPath(storedPath, SettingFilePrefix);

            AddDirectoryInternal(virtualPath, path, true);
        }

        public void GetSettingDirectory(string path, OverwriteOption overwrite)
        {
            GetSettingDirectory(path, path, overwrite);
        }

        public void GetSettingDirectory(string path, string newPath, OverwriteOption overwrite)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);

            GetDirectoryInternal(virtualPath, path, newPath, SettingFilePrefix, overwrite);
        }
        
        public bool HasSettingDirectory(string path)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);

            return HasDirectoryInternal(virtualPath);
        }

		#endregion

        protected void AddFileInternal(string virtualPath, string filePath, bool includeSecurityInfo)
        {
            // don't ever add anything in the temp file path
            if (null != TempFileStorage && filePath.StartsWith(TempFileStorage))
            {
                return;
            }
            // Each virtual path is stored at most once per package; repeated adds of the same path
            // are ignored.
            if (!m_storedFiles.ContainsKey(virtualPath))
            {
                string insertingFile = filePath;
                string fileToDelete = null;
                bool successful = false;
                try
                {
					bool storeFile = true;
                    foreach (IFileConverter fc in m_fileConverters)
                    {
                        // Only the first converter that matches is used. If it throws, the file is
                        // stored unconverted.
                        if (fc.Matches(insertingFile))
                        {
                            try
                            {
                                storeFile = fc.StoreFile(insertingFile, out fileToDelete, out successful);
                                // When the converter produces a replacement file, that file is the
                                // one stored and its security is read. It is deleted afterwards
                                // only if the converter reported success.
                                if (storeFile && fileToDelete != null)
                                {
                                    insertingFile = fileToDelete;
                                }
                                break;
                            }
                            catch (ThreadAbortException)
                            {
                                throw;
                            }
                            catch (Exception)
                            {
                                // we don't care
                                break;
                            }
                        }
                    }
                    if (!storeFile)
                    {
                        return;
                    }
                    // The "Extract" call copies from disk into the package; the file is recorded
                    // as stored only if this call succeeds.
                    if (ExtractFileInternal(virtualPath, insertingFile))
                    {
                        m_storedFiles.Add(virtualPath, string.Empty);
                        if (includeSecurityInfo)
                        {
                            // add the security info
                            AddSecurityInformationInternal(virtualPath, insertingFile, true);
                        }
                    }
                }
                finally
                {
                    if (fileToDelete != null)
                    {
                        if (successful)
                        {
                            if (FileEx.Exists(fileToDelete))
                            {
                                try
                                {
                                    FileEx.Delete(fileToDelete);
                                }
                                catch (ThreadAbortException x)
                                {
                                    throw x;
                                }
                                catch (Exception)
                                {
                                    // I know where that is...hopefully temp directory
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void GetFileInternal(string virtualPath, string filePath, OverwriteOption overwrite)
        {
            GetFileInternal(virtualPath, filePath, overwrite, true);
        }

        protected void GetFileInternal(string virtualPath, string filePath, OverwriteOption overwrite, bool includeSecurityInfo)
        {
            string insertingFile = null;
            try
            {
                // A DateTime.MinValue date means unknown and disables the IfNewer check, so the
                // file is then copied.
                DateTime packageDate = GetLastWriteTime(virtualPath);

                // fix file path separations
                filePath = filePath.Replace('/', PathEx.DirectorySeparatorChar);
                filePath = filePath.Replace('\\', Path.DirectorySeparatorChar);
                filePath = PathEx.GetCorrectCaseForPath(filePath);
                bool doCopy = true;
                // check the OverwriteOption flag to check for other copies of this file
                if (overwrite == OverwriteOption.Never && FileEx.Exists(filePath))
                {
                    Resources resources = new Resources("Progression.MyResources", GetType().Assembly);
                    Log.Instance.LogItem(String.Format(resources.GetString("ExistingFile"), ApplicationName.ShortName, filePath), Log.LogLevel.Debug);
                    doCopy = false;
                }
                else if (overwrite == OverwriteOption.IfNewer && packageDate != DateTime.MinValue && FileEx.Exists(filePath)
                    // check to see if it is a temp directory which should always be overwritten...
                    && !filePath.StartsWith(PathEx.GetTempPath()))
                {
                    DateTime localDate = FileEx.GetLastWriteTimeUtc(filePath);
                    // A package copy with the same or an older date than the local file is not
                    // restored. The comparison uses UTC local time, so the package date is
                    // expected to be in UTC as well.
                    if (packageDate <= localDate)
                    {
                        Resources resources = new Resources("Progression.MyResources", GetType().Assembly);
                        Log.Instance.LogItem(String.Format(resources.GetString("ExistingFileNewer"), ApplicationName.ShortName, filePath), Log.LogLevel.Debug);
                        doCopy = false;
                    }
                }

                // now go ahead and extract the file if we still want to copy
                if (doCopy == true)
                {
                    string parentPath = PathEx.GetDirectoryName(filePath);
                    if (!Directory.Exists(parentPath))
                    {
                        Directory.CreateDirectory(parentPath);
                    }
                    // we now insert into a temporary file then rename for non-atomic operations
                    // like insert, zip inplace, then rename
                    insertingFile = filePath + ".inserting";

                    if (InsertFileInternal(virtualPath, insertingFile))
                    {
                        // now try to apply any file converters
                        string correctedFilePath = filePath;

                        foreach (IFileConverter fc in m_fileConverters)
                        {
                            if (fc.Matches(correctedFilePath))
                            {
                                try
                                {
                                    fc.ApplyFile(ref correctedFilePath, insertingFile);
                                    break;
                                }
                                catch (ThreadAbortException)
                                {
                                    throw;
                                }
                                catch (Exception)
                                {
                                    // we don't really care
                                    break;
                                }
                            }
                        }

                        // not big deal if no output from file converter, now eg: to jump process
                        if (correctedFilePath == null)
                        {
                            return;
                        }

                        // check if directory exists, create if it doesn't
                        parentPath = PathEx.GetDirectoryName(filePath);
                        // When the parent folder is missing it is created; otherwise any existing
                        // file at the target must be removed first, because the move will not
                        // overwrite it.
                        if (!Directory.Exists(parentPath))
                        {
                            Directory.CreateDirectory(parentPath);
                        }

                        else if (FileEx.Exists(correctedFilePath))
                        {
                            // File.Move will not copy the file over, so just delete it.
                            FileAttributes attrib = FileEx.GetAttributes(correctedFilePath);
                            // A read-only attribute is cleared first, since otherwise the delete
                            // fails.
                            if ((attrib & FileAttributes.ReadOnly) > 0)
                            {
                                FileEx.SetAttributes(correctedFilePath, attrib & (~FileAttributes.ReadOnly));
                            }

                            FileEx.Delete(correctedFilePath);
                        }
                        else if (Directory.Exists(correctedFilePath))
                        {
                            Resources resources = new Resources("Progression.MyResources", GetType().Assembly);
                            Log.Instance.LogItem(String.Format(resources.GetString("DirectoryExistsWhereFileShouldBeApplied"), 
                                correctedFilePath), Log.LogLevel.Warning);
                            FileEx.Delete(insertingFile);
                            return;
                        }

                        FileEx.Move(insertingFile, correctedFilePath);

                        if (includeSecurityInfo)
                        {
                            GetSecurityInformationInternal(virtualPath, correctedFilePath, false);
                        }
                    }
                }
            }
            finally
            {
                if (insertingFile != null && FileEx.Exists(insertingFile))
                {
                    try
                    {
                        FileEx.Delete(insertingFile);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // we don't need to worry about it any more
                    }
                    catch (IOException)
                    {
                        // there's not much we can do
                        // we'll let the OS delete it
                        // when it has finished with it
                    }
                }
            }
        }
        
        protected void AddDirectoryInternal(string virtualPath, string path, bool includeSecurityInfo)
        {
            // don't ever add anything in the temp file path
            if (null != TempFileStorage && path.StartsWith(TempFileStorage))
            {
                return;
            }
            // Directory virtual paths always end with "/" so that child names can be appended
            // directly and the security key matches the one used on restore.
            if (false == virtualPath.EndsWith("/"))
            {
                virtualPath += "/";
            }
            if (ExtractDirectoryInternal(virtualPath, path))
            {
                // Loop through the rest of the directories
                foreach (string directory in Directory.GetDirectories(path))
                {
                    // Strip out the directory itself
                    string chompedPath = PathEx.GetFileName(directory);
                    AddDirectoryInternal(virtualPath + chompedPath, directory, includeSecurityInfo);
                }
                // Loop through the files in the directory
                foreach(string file in Directory.GetFiles(path))
                {
                    string chompedPath = PathEx.GetFileName(file);
                    AddFileInternal(virtualPath + chompedPath, file, includeSecurityInfo);
                }
            }
            // Directory security is saved even when the directory contents could not be extracted.
            if (includeSecurityInfo)
            {
                AddSecurityInformationInternal(virtualPath, path, true);
            }
        }

        protected void GetDirectoryInternal(string virtualPath, string oldPath, string path, string prefix, OverwriteOption overwrite)
        {
            ArrayList exceptions = new ArrayList();
            // A trailing separator on oldPath is required so the Substring on enumerated names
            // removes the separator as well.
            if (oldPath.Length > 0 && oldPath[oldPath.Length - 1] != PathEx.DirectorySeparatorChar)
            {
                oldPath += PathEx.DirectorySeparatorChar;
            }
            if (path.Length > 0 && path[path.Length - 1] != PathEx.DirectorySeparatorChar)
            {
                path += PathEx.DirectorySeparatorChar;
            }
            if (virtualPath[virtualPath.Length - 1] != '/')
            {
                virtualPath += '/';
            }
            // make sure the parent directory exists
            if (InsertDirectoryInternal(virtualPath, path))
            {
                // get the parent directory security information now
                // before you start copying files within it, which may dirty the
                // date and make it unmatchable for the generated archive file
                GetSecurityInformationInternal(virtualPath, path, false);

                IEnumerator enumerator = EnumerateFilesInternal(virtualPath, "*", prefix);
                while (enumerator.MoveNext())
                {
                    PnpFileInfo file = (PnpFileInfo) enumerator.Current;
                    // File names enumerated from the package are full real paths under oldPath;
                    // removing that prefix leaves the part to rebuild under the destination. Both
                    // paths were given a trailing separator above, so no leading separator is
                    // left.
                    string fileName = file.Name.Substring(oldPath.Length);
                    string virtualFilePath = virtualPath + fileName.Replace(PathEx.DirectorySeparatorChar, '/');
                    string newFilePath = path + fileName;
                    // Entries whose rebuilt path resolves outside the destination folder, for
                    // example through "..", are skipped rather than written.
                    if (!IsWithinDirectory(path, newFilePath))
                    {
                        continue;
                    }
					// make sure the full parent directory structure and security settings
					// exist for the file we are going to add...
					if (m_canSetSecurity)
					{
						string realPath = PathEx.GetDirectoryName(newFilePath);
                        // The virtual path keeps the same relative tail as the real path, so
                        // dropping the file name's length from both yields the parent's virtual
                        // path. Example: virtual "/files/C/d/a.txt" (16) and real "C:\d\a.txt"
                        // (10) with parent "C:\d" (4) give 16 - 6 = 10, i.e. "/files/C/d".
                        int chunkSize = virtualFilePath.Length - (newFilePath.Length - realPath.Length);
                        string vp = virtualFilePath.Substring(0, chunkSize);
						CreateParentDirectoryStructureWithSecurity(vp, realPath);
					}
                    try
                    {
                        GetFileInternal(virtualFilePath, newFilePath, overwrite);
                    }
					catch (PlatformNeutralPackageOutOfDiskSpaceException)
					{
						// if this is an out of disk space error, just throw the exception immediately
						throw;
					}
                    catch (PlatformNeutralPackageException e)
                    {
                        // The file path is appended only when the message does not already name
                        // it, compared case-insensitively.
                        exceptions.Add(e.Message + (ExceptionMessageContainsFileName(e.Message, newFilePath) ? String.Empty : ": " + newFilePath));
                    }
                    catch (IOException e)
                    {
                        exceptions.Add(e.Message + (ExceptionMessageContainsFileName(e.Message, newFilePath) ? String.Empty : ": " + newFilePath));
                    }
                }
            }
            // All collected per-file failures are reported together as one exception, one line per
            // file.
            if (exceptions.Count != 0)
            {
                StringBuilder msg = new StringBuilder();
                foreach (string s in exceptions)
                {
                    msg.AppendFormat("{0}\n", s);
                }
                throw new PlatformNeutralPackageException(msg.ToString());
            }
        }
	
        private static bool IsWithinDirectory(string baseDirectory, string candidate)
        {
            // An empty base is treated as the current directory, and the trailing separator keeps
            // "C:\dir" from matching "C:\dir2\x".
            string basePath = Path.GetFullPath(baseDirectory.Length == 0 ? "." : baseDirectory);
            if (basePath[basePath.Length - 1] != Path.DirectorySeparatorChar)
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(candidate);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This function fixes a mission-impossible situation that the security object
        /// cannot account for: copying a source directory structure to a destination
        /// directory, copying the security of the source at the same time. The problem
        /// arises when your source directory does not exist on the disk. We cannot read
        /// security information, but we can create a temporary directory by anticipating
        /// what it will look like, and setting the security accordingly... This necessitates
        /// the parameters because no fs state is actually stored by PNP
        /// </summary>
        /// <param name="destinationTarget">
        /// the target you are going to eventually create, we need to create the parent 
        /// containers first
        /// </param>
        protected void CreateParentDirectoryStructureWithSecurity(string sourcePath, string destinationTarget)
        {
            if (sourcePath == null || destinationTarget == null)
            {
                return;
            }
            
            // keep moving up the chain until the destination 
            // target does not exist - important note: the check must be exists
            // as a directory ONLY because file structures are always put inside
            // temporary directories, and if you think the file system has the structure
            // for the file, you will put them in the file's directory structure, and the
            // file will be stomped and deleted...
            if (Directory.Exists(destinationTarget))
            {
                return;
            }
            

            // recursively call self before we do anything to make sure all
            // higher containers are created first
            string parentPath = PathEx.GetDirectoryName(destinationTarget);
            // The source path is trimmed by the same number of characters that separate the
            // destination from its parent, keeping both paths aligned one level up. This only
            // holds while the virtual and real tails have equal length.
            CreateParentDirectoryStructureWithSecurity(sourcePath.Substring(0, sourcePath.Length - (destinationTarget.Length - parentPath.Length)), parentPath);

            // now, create the container
            Directory.CreateDirectory(destinationTarget);

            // copy the security..
            GetSecurityInformationInternal(sourcePath.EndsWith("/") ? sourcePath : sourcePath + '/', destinationTarget, false);
        }

        #region NEW STUFF

        public IEnumerator EnumerateFiles()
        {
            return EnumerateFiles(String.Empty, "*");
        }
        public IEnumerator EnumerateFiles(string path)
        {
            return EnumerateFiles(path, "*");
        }
        public IEnumerator EnumerateFiles(string path, string wildcardFilter)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);
            
            return EnumerateFilesInternal(virtualPath, wildcardFilter, FilePrefix);
        }
        public IEnumerator EnumerateFolders()
        {
            // This overload enumerates folders at the package root.
            return EnumerateFolders(String.Empty);
        }
        public IEnumerator EnumerateFolders(string path)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);

            return EnumerateFoldersInternal(virtualPath, FilePrefix);
        }
        public IEnumerator EnumerateSettingFiles()
        {
            return EnumerateSettingFiles(String.Empty);
        }
        public IEnumerator EnumerateSettingFiles(string path)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);

            return EnumerateFilesInternal(virtualPath, "*", SettingFilePrefix);
        }

        public Stream OpenReadStream(string path)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);
            return OpenReadStreamInternal(virtualPath);
        }

        public Stream OpenReadSettingStream(string path)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);
            return OpenReadStreamInternal(virtualPath);
        }

        public Stream OpenWriteStream(string path)
        {
            string virtualPath = MapVirtualPath(path, FilePrefix);
            return OpenWriteStreamInternal(virtualPath);
        }

        public Stream OpenWriteSettingStream(string path)
        {
            string virtualPath = MapVirtualPath(path, SettingFilePrefix);
            return OpenWriteStreamInternal(virtualPath);
        }

        #endregion

        #region security stuff

        /// <summary>
        /// This function checks whether the drive of the file supports
        /// security information. The result is cached per drive root.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        protected bool DriveHasSecurity(string filePath)
        {
            // On older Windows versions no drive is treated as having security.
            if ((int) WindowsVersion.GetVersion() <= 16)
            {
                return false;
            }
            // theory: cache the drive, NTFS question, don't measure disk performance when reading just
            // drive C for different files like old libraryPNP did
            if (m_drivesWithSecurity == null)
            {
                m_drivesWithSecurity = new Hashtable();
            }
            string key = PathEx.GetPathRoot(filePath);
            if (!m_drivesWithSecurity.ContainsKey(key))
            {
                m_drivesWithSecurity[key] = Drive.DriveSupportsACLs(key);
            }
            return (bool) m_drivesWithSecurity[key];
        }

        /// <summary>
        /// This function will gather all the security information currently available
        /// from the disk, and add it to the package. The name stored is virtualPath, and the
        /// security info is read from the file filePath points to.
        /// </summary>
        /// <param name="filePath"></param>
        public void AddSecurityInformation(string filePath)
        {
            string virtualPath = MapVirtualPath(filePath, FilePrefix);
            AddSecurityInformationInternal(virtualPath, filePath, true);
        }
        
		public void AddSecurityInformationIgnoreInheritance(string filePath)
        {
            string virtualPath = MapVirtualPath(filePath, FilePrefix);
            AddSecurityInformationInternal(virtualPath, filePath, false);
        }

        protected void AddSecurityInformationInternal(string virtualPath, string filePath, bool useInheritace)
        {
            // Determine whether the target can contain security information or whether the security
            // information will be lost.
            bool driveHasSecurity = DriveHasSecurity(filePath);
            try
			{
                FileSecurityInfo fileSecurityInfo = new FileSecurityInfo();
                // The inheritance flag is inverted here because FileSecurityInfo takes the
                // opposite sense.
                fileSecurityInfo.IgnoreInheritance = !useInheritace;
                fileSecurityInfo.Load(filePath, driveHasSecurity);
                SaveSecurityInformationInternal(virtualPath, fileSecurityInfo);
            }
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (Exception e)
			{
				Resources resources = new Resources("Progression.MyResources", GetType().Assembly);
				Log.Instance.LogItem(String.Format(resources.GetString("FailedStoringSecurity"), filePath, e.Message), Log.LogLevel.Warning);
			}
        }

        /// <summary>
        /// This function will save the map of NT user names to OS X user id numbers
        /// for use later
        /// </summary>
        /// <param name="userNameMap"></param>
        public void SetUserNameMap(CaseInsensitiveHashtable userNameMap)
        {
            m_userNameMap = userNameMap;
        }

        /// <summary>
        /// This function will check for a stored version of the security for the file
        /// and apply that security information to the file specified
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public void GetSecurityInformation(string filePath)
        {
            string virtualPath = MapVirtualPath(filePath, FilePrefix);
            GetSecurityInformationInternal(virtualPath, filePath, false);
        }
        
        public void GetSecurityInformation(string filePath, string destinationPath)
        {
            string virtualPath = MapVirtualPath(filePath, FilePrefix);
            GetSecurityInformationInternal(virtualPath, destinationPath, false);
        }

        public void GetSecurityInformationUsingNamedSecurity(string filePath, string destinationPath)
        {
            string virtualPath = MapVirtualPath(filePath, FilePrefix);
            GetSecurityInformationInternal(virtualPath, destinationPath, true);
        }

        protected void GetSecurityInformationInternal(string virtualPath, string filePath, bool useSetNamedSecurityInfo)
        {
            // Determine whether the target can contain security information or whether the security
            // information will be lost. Additionally, if the file is not on a security-enabling drive,
            // GrantFileSecurityPrivileges will not be successful
            bool driveHasSecurity = m_canSetSecurity && DriveHasSecurity(filePath);
            FileSecurityInfo fileSecurityInfo = LoadSecurityInformationInternal(virtualPath);

            // Files with no stored security are left as they are.
            if (fileSecurityInfo != null)
            {
                fileSecurityInfo.UserNameMap = m_userNameMap;
                fileSecurityInfo.Save(filePath, driveHasSecurity, useSetNamedSecurityInfo);
            }
        }
        
        #endregion

        #region object stream managers

        protected string GetVirtualSettingsFileName(string name)
        {
            return name + c_settingsFileExtension;
        }

        protected string ConvertStringToElement(string tag)
        {
            // remove spaces and commas... in that case, there could be
            // duplicate naming issues, but that is acceptable for now
            Regex r = new Regex(@"[\s,]+");
            tag = r.Replace(tag, String.Empty);
            // replace all backslashes and slashes with underscores, violates
            // xml naming standards
            tag = tag.Replace('\\', '_');
            tag = tag.Replace('/', '_');
            return tag;
        }

        protected string GetKey(string user, string name)
        {
            return user + name;
        }

        // maps a real path to a virtual path under the given prefix. This is used
        // by functions that work with the directory file objects
        protected static string MapVirtualPath(string path, string prefix)
        {
            StringBuilder newPath = new StringBuilder();
            // append the first slash if necessare
            if (false == prefix.StartsWith("/"))
            {
                newPath.Append("/");
            }
            newPath.Append(prefix);
            // an append a final one if necessary
            if (false == prefix.EndsWith("/"))
            {
                newPath.Append("/");
            }
            newPath.Append(MapRealPath(path));
            return newPath.ToString();
        }

        protected static string UnMapVirtualPath(string path, string prefix)
        {
            // This assumes the path starts with the prefix and one slash. A leading "/" in front
            // of the prefix is not skipped.
            return UnMapRealPath(path.Substring(prefix.Length + 1));
        }

        protected static string MapRealPath(string path)
        {
            // remove the first colon
            // replace the backslashes with forward slashes... this is to accurately
            // sort and find directories in windows and cross platform
            int pos = path.IndexOf(':');
            string temp = path;
            if (-1 != pos)
            {
                temp = temp.Remove(pos, 1);
            }
            return temp.Replace('\\', '/');
        }

        // uh oh... we have to have an extra conversion for absolute paths
        protected static string UnMapRealPath(string path)
        {
            // a rooted Unix path had no drive letter to take out: it comes back as it went in
            if (path.StartsWith("/"))
            {
                return path;
            }
            // not the best algorithm, but it works...
            StringBuilder newPath = new StringBuilder(path.Substring(0, 1), path.Length + 1);
            newPath.Append(":");
            newPath.Append(path.Substring(1));
            string temp = newPath.ToString();
            // then replace the slashes
            return temp.Replace('/', '\\');
        }

        // this function searches the message for an occurence of fileTarget, and
        // returns it true/false
        protected static bool ExceptionMessageContainsFileName(string message, string fileTarget)
        {
            return new CaseInsensitiveString(message).IndexOf(fileTarget) > -1;
        }

        #endregion

        #region member variables

        string m_password = null;
        protected CaseInsensitiveString m_userName = "Current User";
        protected ArrayList m_fileConverters = new ArrayList();
        protected bool m_open = false;
		protected bool m_openForRead = true;
        protected CaseInsensitiveHashtable m_userNameMap = null;
        /// <summary>
        /// Security is not applied until an open succeeds in enabling the privileges.
        /// </summary>
        protected bool m_canSetSecurity = false;
        protected StringDictionary m_storedFiles = new StringDictionary();
        private Hashtable m_drivesWithSecurity;

        #endregion
    }
}
