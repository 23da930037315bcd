using System;
using System.Collections;
using System.IO;

namespace Tortaza
{
	/// <summary>
	/// The icon images of a program file, read from the icon resources of a Windows (PE) program.
	/// </summary>
	public class MultiIcon
	{
		private const int RT_ICON = 3, RT_GROUP_ICON = 14, ResourceTableIndex = 2;

		// Each image: its 16-byte directory entry (from the group) and its bitmap data.
		private ArrayList m_entries = new ArrayList();
		private ArrayList m_images = new ArrayList();

		private MultiIcon()
		{
		}

		public static MultiIcon FromExe(string path)
		{
			return FromExe(path, 0);
		}

		/// <summary>
		/// The program's icon with the given number (0 for the first), or null when the file is
		/// missing, is not a Windows program, or has no such icon.
		/// </summary>
		public static MultiIcon FromExe(string path, int iconIndex)
		{
			if(!FileEx.Exists(path))
				return null;
			try
			{
				byte[] file = File.ReadAllBytes(path);
				return Read(file, iconIndex);
			}
			catch(IOException)
			{
				return null;
			}
			catch(IndexOutOfRangeException)
			{
				return null;
			}
			catch(ArgumentException)
			{
				return null;
			}
		}

		private static MultiIcon Read(byte[] file, int iconIndex)
		{
			if(file.Length < 64 || file[0] != 'M' || file[1] != 'Z')
				return null;
			int pe = BitConverter.ToInt32(file, 0x3C);
			if(BitConverter.ToUInt32(file, pe) != 0x4550)
				return null;
			int sections = BitConverter.ToUInt16(file, pe + 6);
			int optional = pe + 24;
			int optionalSize = BitConverter.ToUInt16(file, pe + 20);
			int directories = optional + (BitConverter.ToUInt16(file, optional) == 0x20B ? 112 : 96);
			uint resourceRva = BitConverter.ToUInt32(file, directories + ResourceTableIndex * 8);
			if(resourceRva == 0)
				return null;
			int sectionTable = optional + optionalSize;
			int delta = 0;
			bool found = false;
			for(int i = 0; i < sections; i++)
			{
				int section = sectionTable + i * 40;
				uint rva = BitConverter.ToUInt32(file, section + 12);
				uint size = Math.Max(BitConverter.ToUInt32(file, section + 8), BitConverter.ToUInt32(file, section + 16));
				if(resourceRva >= rva && resourceRva < rva + size)
				{
					delta = (int)BitConverter.ToUInt32(file, section + 20) - (int)rva;
					found = true;
				}
			}
			if(!found)
				return null;
			int root = (int)resourceRva + delta;

			ArrayList groups = Entries(file, root, root, RT_GROUP_ICON);
			if(groups == null || iconIndex < 0 || iconIndex >= groups.Count)
				return null;
			byte[] group = Data(file, root, delta, (int)groups[iconIndex]);
			ArrayList icons = Entries(file, root, root, RT_ICON);
			if(icons == null)
				return null;
			Hashtable iconsById = new Hashtable();
			foreach(int entry in icons)
				iconsById[BitConverter.ToUInt32(file, entry) & 0xFFFF] = entry;

			MultiIcon result = new MultiIcon();
			int count = BitConverter.ToUInt16(group, 4);
			for(int i = 0; i < count; i++)
			{
				int at = 6 + i * 14;
				object entry = iconsById[(uint)BitConverter.ToUInt16(group, at + 12)];
				if(entry == null)
					continue;
				byte[] directoryEntry = new byte[16];
				Array.Copy(group, at, directoryEntry, 0, 12);
				result.m_entries.Add(directoryEntry);
				result.m_images.Add(Data(file, root, delta, (int)entry));
			}
			return result.m_images.Count == 0 ? null : result;
		}

		/// <summary>
		/// The directory entries (their offsets) of one resource type, in resource order.
		/// </summary>
		private static ArrayList Entries(byte[] file, int root, int directory, int type)
		{
			int named = BitConverter.ToUInt16(file, directory + 12);
			int total = named + BitConverter.ToUInt16(file, directory + 14);
			for(int i = 0; i < total; i++)
			{
				int entry = directory + 16 + i * 8;
				if(BitConverter.ToUInt32(file, entry) != type)
					continue;
				ArrayList found = new ArrayList();
				int names = root + (int)(BitConverter.ToUInt32(file, entry + 4) & 0x7FFFFFFF);
				int nameCount = BitConverter.ToUInt16(file, names + 12) + BitConverter.ToUInt16(file, names + 14);
				for(int j = 0; j < nameCount; j++)
					found.Add(names + 16 + j * 8);
				return found;
			}
			return null;
		}

		/// <summary>
		/// The data of a named resource entry (its first language).
		/// </summary>
		private static byte[] Data(byte[] file, int root, int delta, int nameEntry)
		{
			int languages = root + (int)(BitConverter.ToUInt32(file, nameEntry + 4) & 0x7FFFFFFF);
			int leaf = root + (int)BitConverter.ToUInt32(file, languages + 16 + 4);
			int offset = (int)BitConverter.ToUInt32(file, leaf) + delta;
			byte[] data = new byte[BitConverter.ToUInt32(file, leaf + 4)];
			Array.Copy(file, offset, data, 0, data.Length);
			return data;
		}

		/// <summary>
		/// The index of the image whose width is nearest the size in pixels (the larger on a tie).
		/// </summary>
		public int SearchIcons(int size)
		{
			int best = 0;
			int bestDistance = int.MaxValue;
			for(int i = 0; i < m_entries.Count; i++)
			{
				int width = ((byte[])m_entries[i])[0];
				if(width == 0)
					width = 256;
				int distance = Math.Abs(width - size);
				if(distance < bestDistance || (distance == bestDistance && width > ((byte[])m_entries[best])[0]))
				{
					best = i;
					bestDistance = distance;
				}
			}
			return best;
		}

		/// <summary>
		/// The image as the bytes of an .ico file holding it alone.
		/// </summary>
		public byte[] SaveIconToByteArray(int index)
		{
			byte[] entry = (byte[])((byte[])m_entries[index]).Clone();
			byte[] image = (byte[])m_images[index];
			Array.Copy(BitConverter.GetBytes(22), 0, entry, 12, 4);
			using(MemoryStream stream = new MemoryStream())
			{
				stream.Write(new byte[] { 0, 0, 1, 0, 1, 0 }, 0, 6);
				stream.Write(entry, 0, 16);
				stream.Write(image, 0, image.Length);
				return stream.ToArray();
			}
		}
	}
}
