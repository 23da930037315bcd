using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Xml;
using Progression;
using Tortaza;

namespace NetworkLib
{
	/// <summary>
	/// The package a network source and destination share across .NET Remoting. The source keeps
	/// streams, setting documents and security records in the options it serves (NetworkOptions),
	/// copies setting files into a folder of its own and leaves user files where they are; the
	/// destination pulls them through those options, NetworkFile, NetworkDirectory and
	/// NetworkFileEnumerator.
	/// </summary>
	public class NetworkBasedPNP : PlatformNeutralPackage
	{
		private const string c_folderKey = "PackageFolder";
		private const string c_securityKey = "FileSecurity";

		private bool m_isSource;
		private NetworkOptions m_store = new NetworkOptions();
		private string m_folder = null;
		private Hashtable m_openStreams = new Hashtable();

		public NetworkBasedPNP(bool isSource)
		{
			m_isSource = isSource;
			AppDomain.CurrentDomain.ProcessExit -= StopListening;
			AppDomain.CurrentDomain.ProcessExit += StopListening;
		}

		/// <summary>
		/// The channels stop listening before the runtime ends: on this host a listener left blocked
		/// in accept can hold Mono's exit.
		/// </summary>
		private static void StopListening(object sender, EventArgs e)
		{
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
				ChannelServices.UnregisterChannel(channel);
		}

		/// <summary>
		/// Runs a call that reaches the source. Mono reports a source that is gone as a
		/// RemotingException; the processes take a SocketException for a disconnection.
		/// </summary>
		private static T Remote<T>(Func<T> call)
		{
			try
			{
				return call();
			}
			catch (RemotingException)
			{
				throw new SocketException((int)SocketError.NotConnected);
			}
		}

		/// <summary>
		/// Where a package path lies on the source: user files at their own paths, the rest in the
		/// source's package folder.
		/// </summary>
		private string SourcePath(string virtualPath)
		{
			if (virtualPath.StartsWith("/" + FilePrefix + "/"))
				return UnMapVirtualPath(virtualPath, "/" + FilePrefix);
			if (m_folder == null)
				m_folder = m_isSource ? TempFileStorage : Remote(() => (string)m_store[c_folderKey]);
			return m_folder + virtualPath;
		}

		protected override void OpenReadInternal()
		{
		}

		protected override void OpenWriteInternal()
		{
			m_store[c_folderKey] = TempFileStorage;
		}

		// the source goes on serving until the destination has taken everything
		protected override void CloseReadInternal()
		{
		}

		protected override void CloseWriteInternal(bool saveFiles)
		{
		}

		string m_tmpFileStorage = null;
		public override string TempFileStorage
		{
			get
			{
				if (m_tmpFileStorage == null && m_isSource)
					m_tmpFileStorage = PathEx.GetTempFolderName();
				return m_tmpFileStorage;
			}
		}

		protected override bool HasStreamInternal(string streamPath)
		{
			return Remote(() => m_store.Contains(streamPath));
		}

		public override XmlElement OpenStream(string category, string subcategory)
		{
			category = ConvertStringToElement(category);
			subcategory = ConvertStringToElement(subcategory);
			string key = GetVirtualSettingsFileName(m_userName + @"\" + category + @"\" + subcategory);

			if (!m_isSource)
			{
				string xml = Remote(() => (string)m_store[key]);
				if (xml == null)
					return null;
				XmlDocument settingDocument = new XmlDocument();
				settingDocument.XmlResolver = null;
				settingDocument.LoadXml(xml);
				return (XmlElement)settingDocument.DocumentElement.SelectSingleNode(subcategory);
			}

			lock (this)
			{
				XmlElement element = (XmlElement)m_openStreams[key];
				if (element == null)
				{
					XmlDocument settingDocument = new XmlDocument();
					settingDocument.AppendChild(settingDocument.CreateElement(category));
					element = (XmlElement)settingDocument.DocumentElement.AppendChild(settingDocument.CreateElement(subcategory));
					m_openStreams[key] = element;
				}
				return element;
			}
		}

		/// <summary>
		/// On the source a closed stream is handed to the destination as it stands.
		/// </summary>
		public override void CloseStream(string category, string subcategory)
		{
			string key = GetVirtualSettingsFileName(m_userName + @"\" + ConvertStringToElement(category) + @"\" + ConvertStringToElement(subcategory));
			XmlElement element = (XmlElement)m_openStreams[key];
			if (m_isSource && element != null)
				m_store[key] = element.OwnerDocument.OuterXml;
		}

		public override void AddObjectToXml(PNPSerializable serializableObject, XmlElement objectElement)
		{
			serializableObject.SerializeToFile(objectElement, this);
		}

		public override PNPSerializable GetObjectFromXml(XmlElement objectElement, Type serializedType, bool keepObjectAliveAfterRetrieval)
		{
			System.Reflection.ConstructorInfo constructorInfo = serializedType.GetConstructor(new Type[] { typeof(XmlElement), typeof(PlatformNeutralPackage) });
			if (constructorInfo == null)
				return null;
			return (PNPSerializable)constructorInfo.Invoke(new object[] { objectElement, this });
		}

		protected override void AddStreamInternal(Stream stream, string virtualPath)
		{
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			m_store[virtualPath] = copy.ToArray();
		}

		protected override Stream GetStreamInternal(string virtualPath)
		{
			byte[] bytes = Remote(() => (byte[])m_store[virtualPath]);
			return bytes == null ? null : new MemoryStream(bytes);
		}

		protected override bool HasFileInternal(string virtualPath)
		{
			if (!virtualPath.StartsWith("/"))
				return Remote(() => m_store.Contains(virtualPath));
			return Remote(() => NetworkFile.Exists(SourcePath(virtualPath)));
		}

		protected override bool HasDirectoryInternal(string virtualPath)
		{
			return Remote(() => NetworkDirectory.Exists(SourcePath(virtualPath)));
		}

		/// <summary>
		/// Source side: a file given as a stream is kept as one, a setting file is copied into the
		/// package folder (it may be a temporary file of its extractor) and a user file stays put.
		/// </summary>
		protected override bool ExtractFileInternal(string virtualPath, string filePath)
		{
			try
			{
				if (!virtualPath.StartsWith("/"))
					m_store[virtualPath] = File.ReadAllBytes(filePath);
				else if (!virtualPath.StartsWith("/" + FilePrefix + "/"))
				{
					string copy = SourcePath(virtualPath);
					Directory.CreateDirectory(PathEx.GetDirectoryName(copy));
					File.Copy(filePath, copy, true);
				}
				return FileEx.Exists(filePath);
			}
			catch (IOException e)
			{
				ThrowInnerMostExceptionAsPNPException(e, TempFileStorage, -1);
				return false;
			}
			catch (UnauthorizedAccessException e)
			{
				ThrowInnerMostExceptionAsPNPException(e, TempFileStorage, -1);
				return false;
			}
		}

		protected override bool ExtractDirectoryInternal(string virtualPath, string path)
		{
			if (!virtualPath.StartsWith("/" + FilePrefix + "/"))
				Directory.CreateDirectory(SourcePath(virtualPath));
			return true;
		}

		protected override bool InsertDirectoryInternal(string virtualPath, string path)
		{
			if (!Remote(() => NetworkDirectory.Exists(SourcePath(virtualPath))))
				return false;
			Directory.CreateDirectory(path);
			return true;
		}

		protected override IEnumerator EnumerateFilesInternal(string path, string wildcardFilter, string prefix)
		{
			return Remote(() => Enumerate(path, wildcardFilter, prefix, false, new ArrayList())).GetEnumerator();
		}

		protected override IEnumerator EnumerateFoldersInternal(string virtualPath, string prefix)
		{
			return Remote(() => Enumerate(virtualPath, "*", prefix, true, new ArrayList())).GetEnumerator();
		}

		/// <summary>
		/// Lists the files (or folders) under a package folder on the source, subfolders included.
		/// The source serves one enumeration at a time, so each is read to its end before the next.
		/// </summary>
		private ArrayList Enumerate(string virtualPath, string wildcardFilter, string prefix, bool folders, ArrayList found)
		{
			if (!virtualPath.EndsWith("/"))
				virtualPath += "/";
			string path = SourcePath(virtualPath);
			if (!NetworkDirectory.Exists(path))
				return found;

			ArrayList subfolders = new ArrayList();
			IEnumerator entries = new NetworkFileEnumerator(path, "*", false, true);
			while (entries.MoveNext())
				subfolders.Add(entries.Current);
			// a filter may list several patterns, e.g. "*.doc|*.txt"
			foreach (string pattern in folders ? new string[0] : wildcardFilter.Split('|'))
			{
				entries = new NetworkFileEnumerator(path, pattern, true, false);
				while (entries.MoveNext())
					found.Add(FileInfo(virtualPath, (NetworkFileEnumeratedInfo)entries.Current, prefix));
			}
			foreach (NetworkFileEnumeratedInfo subfolder in subfolders)
			{
				if (folders)
					found.Add(FileInfo(virtualPath, subfolder, prefix));
				Enumerate(virtualPath + subfolder.FileName, wildcardFilter, prefix, folders, found);
			}
			return found;
		}

		private static PnpFileInfo FileInfo(string virtualFolder, NetworkFileEnumeratedInfo info, string prefix)
		{
			return new PnpFileInfo(UnMapVirtualPath(virtualFolder + info.FileName, "/" + prefix), info.CreationTime,
				info.LastWriteTime, info.FileAttributes, info.Folder ? -1 : info.FileSize);
		}

		protected override DateTime GetLastWriteTime(string virtualPath)
		{
			string path = SourcePath(virtualPath);
			return Remote(() => NetworkFile.Exists(path) ? NetworkFile.GetLastWriteTime(path).ToUniversalTime() : DateTime.MinValue);
		}

		protected override bool InsertFileInternal(string virtualPath, string filePath)
		{
			string path = SourcePath(virtualPath);
			return Remote(() =>
			{
				if (!NetworkFile.Exists(path))
					return false;
				NetworkFile.Copy(path, filePath);
				return true;
			});
		}

		protected override Stream OpenReadStreamInternal(string virtualPath)
		{
			string path = SourcePath(virtualPath);
			return Remote(() => NetworkFile.Exists(path) ? NetworkFile.OpenRead(path) : null);
		}

		protected override Stream OpenWriteStreamInternal(string virtualPath)
		{
			string path = SourcePath(virtualPath);
			Directory.CreateDirectory(PathEx.GetDirectoryName(path));
			return File.Create(path);
		}

		protected override void SaveSecurityInformationInternal(string virtualPath, FileSecurityInfo fileSecurityInfo)
		{
			XmlDocument securityDocument = new XmlDocument();
			XmlElement fileSecurity = (XmlElement)securityDocument.AppendChild(securityDocument.CreateElement(c_securityKey));
			fileSecurityInfo.Save(virtualPath, fileSecurity);
			m_store[c_securityKey + virtualPath] = securityDocument.OuterXml;
		}

		protected override FileSecurityInfo LoadSecurityInformationInternal(string virtualPath)
		{
			string xml = Remote(() => (string)m_store[c_securityKey + virtualPath]);
			if (xml == null)
				return null;
			XmlDocument securityDocument = new XmlDocument();
			securityDocument.LoadXml(xml);
			FileSecurityInfo fileSecurityInfo = new FileSecurityInfo();
			return fileSecurityInfo.Load(virtualPath, securityDocument.DocumentElement) ? fileSecurityInfo : null;
		}
	}
}
