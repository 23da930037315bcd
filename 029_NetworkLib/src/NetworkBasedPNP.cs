using System;
using System.Collections;
using System.IO;
using System.Xml;
using Progression;

namespace NetworkLib
{
	/// <summary>
	/// The package that a network source and destination share across .NET Remoting. Only its
	/// constructor is here so far: the package's storage is not yet written (network migration,
	/// issue 6), so every operation reports that.
	/// </summary>
	public class NetworkBasedPNP : PlatformNeutralPackage
	{
		private bool m_isSource;

		public NetworkBasedPNP(bool isSource)
		{
			m_isSource = isSource;
		}

		private static Exception NotYet()
		{
			return new NotSupportedException("The network package is not written yet.");
		}

		protected override void OpenReadInternal() { throw NotYet(); }
		protected override void OpenWriteInternal() { throw NotYet(); }
		protected override void CloseReadInternal() { throw NotYet(); }
		protected override void CloseWriteInternal(bool saveFiles) { throw NotYet(); }
		public override string TempFileStorage { get { throw NotYet(); } }
		protected override bool HasStreamInternal(string streamPath) { throw NotYet(); }
		public override XmlElement OpenStream(string category, string subcategory) { throw NotYet(); }
		public override void CloseStream(string category, string subcategory) { throw NotYet(); }
		public override void AddObjectToXml(PNPSerializable serializableObject, XmlElement objectElement) { throw NotYet(); }
		public override PNPSerializable GetObjectFromXml(XmlElement objectElement, Type serializedType, bool keepObjectAliveAfterRetrieval) { throw NotYet(); }
		protected override void AddStreamInternal(Stream stream, string virtualPath) { throw NotYet(); }
		protected override Stream GetStreamInternal(string virtualPath) { throw NotYet(); }
		protected override bool HasFileInternal(string virtualPath) { throw NotYet(); }
		protected override bool HasDirectoryInternal(string virtualPath) { throw NotYet(); }
		protected override bool ExtractFileInternal(string virtualPath, string filePath) { throw NotYet(); }
		protected override bool ExtractDirectoryInternal(string virtualPath, string path) { throw NotYet(); }
		protected override bool InsertDirectoryInternal(string virtualPath, string path) { throw NotYet(); }
		protected override IEnumerator EnumerateFilesInternal(string path, string wildcardFilter, string prefix) { throw NotYet(); }
		protected override IEnumerator EnumerateFoldersInternal(string virtualPath, string prefix) { throw NotYet(); }
		protected override DateTime GetLastWriteTime(string virtualPath) { throw NotYet(); }
		protected override bool InsertFileInternal(string virtualPath, string filePath) { throw NotYet(); }
		protected override Stream OpenReadStreamInternal(string virtualPath) { throw NotYet(); }
		protected override Stream OpenWriteStreamInternal(string virtualPath) { throw NotYet(); }
		protected override void SaveSecurityInformationInternal(string virtualPath, FileSecurityInfo fileSecurityInfo) { throw NotYet(); }
		protected override FileSecurityInfo LoadSecurityInformationInternal(string virtualPath) { throw NotYet(); }
	}
}
