// Stands in for TortazaPInvokeLib's user32.dll wrappers (Windows API), as managed code.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Tortaza.PInvoke
{
	public static partial class User32
	{
		/// <summary>
		/// Reads a string from the string table (RT_STRING) of the module loaded at hInstance; 0
		/// characters when the module, its table or the id is missing.
		/// </summary>
		public static int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax)
		{
			byte[] image = null;
			foreach(ProcessModule module in Process.GetCurrentProcess().Modules)
			{
				if(module.BaseAddress != hInstance || hInstance == IntPtr.Zero)
					continue;
				// a module read into memory (Mono's "[In Memory]" assemblies) is its file's bytes there
				image = File.Exists(module.FileName) ? File.ReadAllBytes(module.FileName) : new byte[module.ModuleMemorySize];
				if(!File.Exists(module.FileName))
					Marshal.Copy(hInstance, image, 0, image.Length);
			}
			string text = image == null || nBufferMax <= 0 ? null : StringResource(image, uID);
			if(string.IsNullOrEmpty(text))
				return 0;
			lpBuffer.Length = 0;
			lpBuffer.Append(text, 0, Math.Min(text.Length, nBufferMax - 1));
			return lpBuffer.Length;
		}

		// The resource tree of a PE file: type 6, name id / 16 + 1, the first language; the block it
		// leads to holds 16 strings, each a UTF-16 length and its characters.
		private static string StringResource(byte[] pe, uint id)
		{
			try
			{
				int nt = BitConverter.ToInt32(pe, 0x3C), optional = nt + 24;
				if(BitConverter.ToUInt16(pe, 0) != 0x5A4D || BitConverter.ToUInt32(pe, nt) != 0x4550)
					return null;
				uint rva = BitConverter.ToUInt32(pe, optional + (BitConverter.ToUInt16(pe, optional) == 0x20B ? 112 : 96) + 16);
				int root = -1, sections = optional + BitConverter.ToUInt16(pe, nt + 20);
				for(int i = 0; i < BitConverter.ToUInt16(pe, nt + 6); i++)
				{
					uint start = BitConverter.ToUInt32(pe, sections + i * 40 + 12);
					if(rva != 0 && rva >= start && rva < start + BitConverter.ToUInt32(pe, sections + i * 40 + 16))
						root = (int)(rva - start + BitConverter.ToUInt32(pe, sections + i * 40 + 20));
				}
				int at = root;
				foreach(uint key in new uint[] { 6, id / 16 + 1, uint.MaxValue })
				{
					if(at < 0)
						return null;
					int named = BitConverter.ToUInt16(pe, at + 12), entry = -1;
					for(int i = key == uint.MaxValue ? 0 : named; entry < 0 && i < named + BitConverter.ToUInt16(pe, at + 14); i++)
					{
						if(key == uint.MaxValue || BitConverter.ToUInt32(pe, at + 16 + i * 8) == key)
							entry = at + 16 + i * 8;
					}
					at = entry < 0 ? -1 : root + (int)(BitConverter.ToUInt32(pe, entry + 4) & 0x7FFFFFFF);
				}
				int text = root + (int)(BitConverter.ToUInt32(pe, at) - rva);
				for(uint i = 0; i < id % 16; i++)
					text += 2 + 2 * BitConverter.ToUInt16(pe, text);
				return Encoding.Unicode.GetString(pe, text + 2, 2 * BitConverter.ToUInt16(pe, text));
			}
			catch(ArgumentException)
			{
				return null;
			}
		}
	}
}
