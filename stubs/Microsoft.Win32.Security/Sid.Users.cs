// Stands in for Microsoft.Win32.Security's Sid (a Win32 security wrapper library): a security identifier over
// System.Security.Principal.SecurityIdentifier, with names looked up through advapi32's LookupAccountName/LookupAccountSid.
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Tortaza.PInvoke;

namespace Microsoft.Win32.Security
{
	public class Sid
	{
		const int ERROR_NONE_MAPPED = 1332;

		private readonly SecurityIdentifier m_sid;
		private string m_accountName;
		private string m_domainName;
		private bool m_lookedUp;

		/// <summary>From a SID string such as "S-1-5-32-544".</summary>
		public Sid(string sidString, bool isSidString)
		{
			m_sid = new SecurityIdentifier(sidString);
		}

		/// <summary>Looks up an account name; throws COMException when no account has it.</summary>
		public Sid(string accountName) : this(accountName, null)
		{
		}

		public Sid(string accountName, string domainName)
		{
			string fullName = string.IsNullOrEmpty(domainName) ? accountName : domainName + "\\" + accountName;
			byte[] sid = new byte[SecurityIdentifier.MaxBinaryLength];
			uint sidLength = (uint)sid.Length, domainLength = 256;
			StringBuilder domain = new StringBuilder((int)domainLength);
			int use;
			if (!Advapi32.LookupAccountName(null, fullName, sid, ref sidLength, domain, ref domainLength, out use))
			{
				throw new COMException(string.Format("No mapping between account names and security IDs was done: {0}", fullName),
				                       unchecked((int)0x80070000) | ERROR_NONE_MAPPED);
			}
			m_sid = new SecurityIdentifier(sid, 0);
		}

		/// <summary>From a SID in native memory.</summary>
		public Sid(IntPtr nativeSid)
		{
			m_sid = new SecurityIdentifier(nativeSid);
		}

		public bool IsValid
		{
			get { return m_sid != null; }
		}

		/// <summary>True when the SID names an account this machine knows.</summary>
		public bool IsValidAccount
		{
			get { return LookUp(); }
		}

		public string AccountName
		{
			get { LookUp(); return m_accountName; }
		}

		public string DomainName
		{
			get { LookUp(); return m_domainName; }
		}

		/// <summary>DOMAIN\name, or just the name for accounts without a domain (Everyone).</summary>
		public string CanonicalName
		{
			get { return LookUp() && m_domainName != string.Empty ? m_domainName + "\\" + m_accountName : m_accountName; }
		}

		public string SidString
		{
			get { return m_sid.Value; }
		}

		public byte[] GetNativeSID()
		{
			byte[] native = new byte[m_sid.BinaryLength];
			m_sid.GetBinaryForm(native, 0);
			return native;
		}

		private bool LookUp()
		{
			if (!m_lookedUp)
			{
				StringBuilder name = new StringBuilder(256), domain = new StringBuilder(256);
				uint nameLength = 256, domainLength = 256;
				int use;
				if (Advapi32.LookupAccountSid(null, GetNativeSID(), name, ref nameLength, domain, ref domainLength, out use))
				{
					m_accountName = name.ToString();
					m_domainName = domain.ToString();
					m_lookedUp = true;
				}
			}
			return m_lookedUp;
		}

		public override bool Equals(object obj)
		{
			Sid other = obj as Sid;
			return other != null && other.m_sid == m_sid;
		}

		public override int GetHashCode()
		{
			return m_sid.GetHashCode();
		}

		public static bool operator ==(Sid sid1, Sid sid2)
		{
			return (object)sid1 == null ? (object)sid2 == null : sid1.Equals(sid2);
		}

		public static bool operator !=(Sid sid1, Sid sid2)
		{
			return !(sid1 == sid2);
		}
	}
}
