using System;
using System.IO;
using System.Security.AccessControl;
using System.Xml;
using Tortaza;

namespace Progression
{
	/// <summary>
	/// The attributes and, where the drive keeps security, the access rules of a file or folder:
	/// read from disk and kept in the package's FileSecurity document, then put back on disk.
	/// </summary>
	public class FileSecurityInfo
	{
		const AccessControlSections c_sections = AccessControlSections.Access;
		FileAttributes m_attributes = FileAttributes.Normal;
		string m_sddl = null;
		bool m_ignoreInheritance = false;
		CaseInsensitiveHashtable m_userNameMap = null;

		/// <summary>
		/// When set, inherited rules are kept as the item's own, and it stops inheriting where it is put back.
		/// </summary>
		public bool IgnoreInheritance
		{
			get { return m_ignoreInheritance; }
			set { m_ignoreInheritance = value; }
		}

		public CaseInsensitiveHashtable UserNameMap
		{
			get { return m_userNameMap; }
			set { m_userNameMap = value; }
		}

		public void Load(string filePath, bool driveHasSecurity)
		{
			m_attributes = File.GetAttributes(filePath);
			if (driveHasSecurity)
			{
				FileSystemSecurity security = Directory.Exists(filePath)
					? (FileSystemSecurity)Directory.GetAccessControl(filePath, c_sections)
					: File.GetAccessControl(filePath, c_sections);
				if (m_ignoreInheritance)
					security.SetAccessRuleProtection(true, true);
				m_sddl = security.GetSecurityDescriptorSddlForm(c_sections);
			}
		}

		public void Save(string virtualPath, XmlElement fileSecurity)
		{
			XmlElement item = fileSecurity.OwnerDocument.CreateElement("Item");
			item.SetAttribute("Path", virtualPath);
			item.SetAttribute("Attributes", ((int)m_attributes).ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (m_sddl != null)
				item.SetAttribute("Sddl", m_sddl);
			fileSecurity.AppendChild(item);
		}

		public bool Load(string virtualPath, XmlElement fileSecurity)
		{
			foreach (XmlNode node in fileSecurity.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (item != null && item.GetAttribute("Path") == virtualPath)
				{
					m_attributes = (FileAttributes)int.Parse(item.GetAttribute("Attributes"), System.Globalization.CultureInfo.InvariantCulture);
					m_sddl = item.HasAttribute("Sddl") ? item.GetAttribute("Sddl") : null;
					return true;
				}
			}
			return false;
		}

		public void Save(string filePath, bool driveHasSecurity, bool useSetNamedSecurityInfo)
		{
			bool isDirectory = Directory.Exists(filePath);
			if (!isDirectory)
				File.SetAttributes(filePath, m_attributes & ~FileAttributes.Directory);
			if (driveHasSecurity && m_sddl != null)
			{
				if (isDirectory)
				{
					DirectorySecurity security = new DirectorySecurity();
					security.SetSecurityDescriptorSddlForm(m_sddl, c_sections);
					Directory.SetAccessControl(filePath, security);
				}
				else
				{
					FileSecurity security = new FileSecurity();
					security.SetSecurityDescriptorSddlForm(m_sddl, c_sections);
					File.SetAccessControl(filePath, security);
				}
			}
		}
	}
}
