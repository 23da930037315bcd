using System;
using System.Drawing;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// The icon of a program file.
	/// </summary>
	public class MultiIcon
	{
		private Icon m_icon;

		private MultiIcon(Icon icon)
		{
			m_icon = icon;
		}

		public static MultiIcon FromExe(string path)
		{
			return FromExe(path, 0);
		}

		/// <summary>
		/// The program's icon, or null when the file is missing or has none. Only the program's
		/// main icon can be read here, whatever the index.
		/// </summary>
		public static MultiIcon FromExe(string path, int iconIndex)
		{
			if(!FileEx.Exists(path))
				return null;
			try
			{
				Icon icon = Icon.ExtractAssociatedIcon(path);
				return icon == null ? null : new MultiIcon(icon);
			}
			catch(ArgumentException)
			{
				return null;
			}
			catch(IOException)
			{
				return null;
			}
		}

		/// <summary>
		/// The index of the image nearest the size in pixels; there is one image here.
		/// </summary>
		public int SearchIcons(int size)
		{
			return 0;
		}

		/// <summary>
		/// The image as the bytes of an .ico file.
		/// </summary>
		public byte[] SaveIconToByteArray(int index)
		{
			using(MemoryStream stream = new MemoryStream())
			{
				m_icon.Save(stream);
				return stream.ToArray();
			}
		}
	}
}
