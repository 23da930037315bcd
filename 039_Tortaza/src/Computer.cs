using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Tortaza
{
	/// <summary>
	/// This machine's names.
	/// </summary>
	public sealed class Computer
	{
		private Computer()
		{
		}

		/// <summary>
		/// The machine (NetBIOS-style) name.
		/// </summary>
		public static string ShortName
		{
			get { return Environment.MachineName; }
		}

		/// <summary>
		/// The fully qualified DNS name; the short name when no domain is known.
		/// </summary>
		public static string FullName
		{
			get
			{
				string domain = DomainName;
				return domain.Length == 0 ? ShortName : ShortName + "." + domain;
			}
		}

		/// <summary>
		/// The domain or workgroup the machine belongs to (null if none is known), and whether it
		/// is a domain. This host joins no Windows domain; its DNS domain is given as a workgroup.
		/// </summary>
		public static void GetDomainInfo(out CaseInsensitiveString workgroupDomainName, out bool isDomain)
		{
			string domain = DomainName;
			workgroupDomainName = domain.Length == 0 ? null : (CaseInsensitiveString)domain;
			isDomain = false;
		}

		private static string DomainName
		{
			get
			{
				string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
				return domain == null || domain == "(none)" ? string.Empty : domain.Trim('.');
			}
		}
	}

	public sealed class FileUriConverter
	{
		private FileUriConverter()
		{
		}

		/// <summary>
		/// "/home/a b/x" gives "file:///home/a%20b/x".
		/// </summary>
		public static string ConvertLocalPathToFileUri(string localPath)
		{
			return new Uri(localPath).AbsoluteUri;
		}

		public static string ConvertFileUriToLocalPath(string fileUri)
		{
			return new Uri(fileUri).LocalPath;
		}
	}
}
