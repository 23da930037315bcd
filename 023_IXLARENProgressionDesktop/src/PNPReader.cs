using System;
using System.IO;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

namespace IXLAREN.ProgressionDesktop
{
	public class PNPReader
	{
		ZipFile m_pnp;
		public PNPReader(string pathToPNP)
		{
			m_pnp = new ZipFile(pathToPNP);
		}

		public void Close()
		{
			m_pnp.Close();
		}

		/// <returns> A Stream or null if the file doesn't exist </returns>
		public Stream GetFileAsStream(string filePath)
		{
			// Entry names use forward slashes and always get ".xml" appended, so callers pass
			// "user\category" without the extension.
			ZipEntry entry = m_pnp.GetEntry((filePath.Replace('\\', '/') + ".xml"));
			if (entry == null){
				return null;
			}
			return m_pnp.GetInputStream(entry);
		}

		public XmlElement OpenStream(string userName, string categoryName, string settingPackageName)
		{
			// A missing entry yields a null stream, which makes the Load call below throw.
			Stream userStream = GetFileAsStream(userName + "/" + categoryName);
			
			//load user's settings as an index for where elements are in the user/power profile namespace
			XmlDocument userSettings = new XmlDocument();
			userSettings.XmlResolver = null;
			userSettings.Load(userStream);
			// Returns null when the document root has no child matching settingPackageName.
			XmlElement featureGroup = (XmlElement)userSettings.DocumentElement.SelectSingleNode(settingPackageName);

			userStream.Close();
			
			return featureGroup;
		}
	}
}
