using System;

namespace Progression
{
	/// <summary>
	/// Reference to a file path, optionally tied to the
	/// PlatformNeutralPackage that owns it.
	/// </summary>
	[Serializable]
	public class FileToken
	{
		private string m_path;

		[NonSerialized] PlatformNeutralPackage m_ownerPNP;

		public FileToken(string filePath)
		{
			m_path = filePath;
			m_ownerPNP = null;
		}

		public string FilePath
		{
			get { return m_path; }
			set { m_path = value; }
		}

		public PlatformNeutralPackage OwnerPNP
		{
			get { return m_ownerPNP; }
			set { m_ownerPNP = value; }
		}

		public override string ToString()
		{
			return m_path;
		}
	}
}
