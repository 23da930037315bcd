// Stands in for the ShellShortcut wrapper of the Windows shell's IShellLink (namespace Shortcut):
// reads a .lnk file's target path (its LinkInfo local base path) directly from the file.
using System;
using System.IO;
using System.Text;

namespace Shortcut
{
	public class ShellShortcut
	{
		private string m_path = string.Empty;

		public ShellShortcut(string linkPath)
		{
			byte[] data = File.ReadAllBytes(linkPath);
			if (data.Length < 0x4C || BitConverter.ToInt32(data, 0) != 0x4C)
				throw new IOException("Not a shortcut file: " + linkPath);
			int flags = BitConverter.ToInt32(data, 0x14);
			int offset = 0x4C;
			if ((flags & 1) != 0)		// HasLinkTargetIDList
				offset += 2 + BitConverter.ToUInt16(data, offset);
			if ((flags & 2) != 0)		// HasLinkInfo
			{
				int localBasePathOffset = BitConverter.ToInt32(data, offset + 16);
				if ((BitConverter.ToInt32(data, offset + 8) & 1) != 0)	// VolumeIDAndLocalBasePath
				{
					int start = offset + localBasePathOffset, end = start;
					while (end < data.Length && data[end] != 0)
						end++;
					m_path = Encoding.Default.GetString(data, start, end - start);
				}
			}
		}

		public string Path
		{
			get { return m_path; }
		}
	}
}
