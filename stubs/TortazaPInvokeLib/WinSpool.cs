// Stands in for TortazaPInvokeLib's winspool.drv wrappers (Windows API), as managed code. The
// spooler's state is kept in Mono's registry under HKCU\Software\TortazaPInvokeStandIn:
// Printers\<name> (its Name, the PRINTER_INFO_2 fields, DevMode8/DevMode9 as the DEVMODE's bytes,
// printer data under Data\<key>) with the default printer's name in Printers' value "(Default)";
// the installed Drivers and Ports are value names, PrintProcessors\<name> keys hold the
// processor's Name and Datatypes. Print processor files are looked for in a folder of the
// stand-in's own. Failures set the last error.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using Microsoft.Win32;
using Tortaza.PInvoke.Structs;

namespace Tortaza.PInvoke
{
	public static partial class WinSpool
	{
		private const int ERROR_INSUFFICIENT_BUFFER = 122, ERROR_INVALID_LEVEL = 124, ERROR_FILE_NOT_FOUND = 2, ERROR_UNKNOWN_PRINTER_DRIVER = 1797, ERROR_INVALID_PRINTER_NAME = 1801,
			ERROR_PRINTER_ALREADY_EXISTS = 1802;
		private const int ERROR_INVALID_HANDLE = 6;
		private const uint ERROR_INVALID_PARAMETER = 87, ERROR_MORE_DATA = 234;
		private const string DefaultValue = "(Default)";

		private static Hashtable s_handles = new Hashtable();
		private static long s_nextHandle = 0x2000;

		private static readonly MethodInfo s_setLastError = typeof(Marshal).GetMethod("SetLastWin32Error", BindingFlags.NonPublic | BindingFlags.Static);

		// What Marshal.GetLastWin32Error reads next (Mono keeps it per thread).
		private static bool Fail(int error)
		{
			if(s_setLastError != null)
				s_setLastError.Invoke(null, new object[] { error });
			return false;
		}

		// Printer names become key names; a connection's backslashes are written as commas, as
		// Windows does under HKCU\Printers\Connections.
		private static string PrinterKey(string name)
		{
			return @"Printers\" + name.Replace('\\', ',');
		}

		private static bool PrinterExists(string name)
		{
			if(name == null || name.Length == 0)
				return false;
			using(RegistryKey key = Registry.CurrentUser.OpenSubKey(StandInRegistry.RootPath + @"\" + PrinterKey(name)))
				return key != null;
		}

		// Value names, or the names of subkeys: Mono keeps key names lower-cased, so a key's own
		// spelling is its "Name" value.
		private static string[] Names(string subKey, bool values)
		{
			using(RegistryKey key = StandInRegistry.Open(subKey))
			{
				ArrayList names = new ArrayList(values ? key.GetValueNames() : key.GetSubKeyNames());
				names.Remove(DefaultValue);
				names.Remove(string.Empty);
				for(int i = 0; !values && i < names.Count; i++)
				{
					using(RegistryKey item = key.OpenSubKey((string)names[i]))
						names[i] = item.GetValue("Name", names[i]);
				}
				return (string[])names.ToArray(typeof(string));
			}
		}

		// Lays the structures out one after another in the caller's buffer, or gives the size
		// needed and ERROR_INSUFFICIENT_BUFFER when it is too small.
		private static bool Fill(Array items, Type type, IntPtr buffer, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			int size = Marshal.SizeOf(type);
			pcbNeeded = (uint)(size * items.Length);
			pcReturned = 0;
			// pcbNeeded counts only the structures. StructureToPtr puts the strings in memory of
			// its own, unlike Windows, which packs them into the buffer after the structures.
			if(cbBuf < pcbNeeded || (buffer == IntPtr.Zero && items.Length > 0))
				return Fail(ERROR_INSUFFICIENT_BUFFER);
			for(int i = 0; i < items.Length; i++)
				Marshal.StructureToPtr(items.GetValue(i), new IntPtr(buffer.ToInt64() + i * size), false);
			pcReturned = (uint)items.Length;
			return true;
		}

		private static bool FillNames(string[] names, Type type, IntPtr buffer, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			Array items = Array.CreateInstance(type, names.Length);
			for(int i = 0; i < names.Length; i++)
			{
				object item = Activator.CreateInstance(type);
				type.GetField("pName").SetValue(item, names[i]);
				items.SetValue(item, i);
			}
			return Fill(items, type, buffer, cbBuf, out pcbNeeded, out pcReturned);
		}

		private static PRINTER_INFO_2 ReadPrinter(string name)
		{
			using(RegistryKey key = StandInRegistry.Open(PrinterKey(name)))
			{
				PRINTER_INFO_2 info = new PRINTER_INFO_2();
				info.pPrinterName = name;
				info.pServerName = (string)key.GetValue("ServerName");
				info.pShareName = (string)key.GetValue("ShareName");
				info.pPortName = (string)key.GetValue("PortName");
				info.pDriverName = (string)key.GetValue("DriverName");
				info.pComment = (string)key.GetValue("Comment");
				info.pLocation = (string)key.GetValue("Location");
				info.pSepFile = (string)key.GetValue("SepFile");
				info.pPrintProcessor = (string)key.GetValue("PrintProcessor");
				info.pDatatype = (string)key.GetValue("Datatype");
				info.pParameters = (string)key.GetValue("Parameters");
				info.Attributes = unchecked((uint)(int)key.GetValue("Attributes", 0));
				info.Priority = unchecked((uint)(int)key.GetValue("Priority", 0));
				info.DefaultPriority = unchecked((uint)(int)key.GetValue("DefaultPriority", 0));
				info.StartTime = unchecked((uint)(int)key.GetValue("StartTime", 0));
				info.UntilTime = unchecked((uint)(int)key.GetValue("UntilTime", 0));
				return info;
			}
		}

		private static void WriteString(RegistryKey key, string name, string value)
		{
			if(value == null)
				key.DeleteValue(name, false);
			else
				key.SetValue(name, value);
		}

		private static void WritePrinter(PRINTER_INFO_2 info)
		{
			using(RegistryKey key = StandInRegistry.Open(PrinterKey(info.pPrinterName)))
			{
				key.SetValue("Name", info.pPrinterName);
				WriteString(key, "ServerName", info.pServerName);
				WriteString(key, "ShareName", info.pShareName);
				WriteString(key, "PortName", info.pPortName);
				WriteString(key, "DriverName", info.pDriverName);
				WriteString(key, "Comment", info.pComment);
				WriteString(key, "Location", info.pLocation);
				WriteString(key, "SepFile", info.pSepFile);
				WriteString(key, "PrintProcessor", info.pPrintProcessor);
				WriteString(key, "Datatype", info.pDatatype);
				WriteString(key, "Parameters", info.pParameters);
				key.SetValue("Attributes", unchecked((int)info.Attributes), RegistryValueKind.DWord);
				key.SetValue("Priority", unchecked((int)info.Priority), RegistryValueKind.DWord);
				key.SetValue("DefaultPriority", unchecked((int)info.DefaultPriority), RegistryValueKind.DWord);
				key.SetValue("StartTime", unchecked((int)info.StartTime), RegistryValueKind.DWord);
				key.SetValue("UntilTime", unchecked((int)info.UntilTime), RegistryValueKind.DWord);
				if(info.pDevMode != IntPtr.Zero)
					key.SetValue("DevMode8", ReadDevMode(info.pDevMode), RegistryValueKind.Binary);
				key.Flush();
			}
		}

		// A DEVMODE is its fixed part (dmSize bytes) followed by dmDriverExtra private bytes.
		private static byte[] ReadDevMode(IntPtr pDevMode)
		{
			Type type = typeof(DEV_MODE_PRINTERS_ME_NT);
			int size = Marshal.ReadInt16(pDevMode, (int)Marshal.OffsetOf(type, "dmSize"));
			int extra = Marshal.ReadInt16(pDevMode, (int)Marshal.OffsetOf(type, "dmDriverExtra"));
			byte[] bytes = new byte[size + extra];
			Marshal.Copy(pDevMode, bytes, 0, bytes.Length);
			return bytes;
		}

		public static bool EnumPrinters(uint Flags, string Name, uint Level, IntPtr pPrinterEnum, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			pcbNeeded = pcReturned = 0;
			// Only level 2 works here, and Flags and Name are ignored. Windows also serves levels
			// 1, 4 and 5 and filters by Flags and Name.
			if(Level != 2)
				return Fail(ERROR_INVALID_LEVEL);
			string[] names = Names("Printers", false);
			PRINTER_INFO_2[] printers = new PRINTER_INFO_2[names.Length];
			for(int i = 0; i < names.Length; i++)
				printers[i] = ReadPrinter(names[i]);
			return Fill(printers, typeof(PRINTER_INFO_2), pPrinterEnum, cbBuf, out pcbNeeded, out pcReturned);
		}

		public static bool EnumPorts(string pName, uint Level, IntPtr pPorts, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			// Level is ignored, so PORT_INFO_1 comes back even where Windows would give level 2.
			return FillNames(Names("Ports", true), typeof(PORT_INFO_1), pPorts, cbBuf, out pcbNeeded, out pcReturned);
		}

		public static bool EnumPrinterDrivers(string pName, string pEnvironment, uint Level, IntPtr pDriverInfo, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			// Level is ignored, so DRIVER_INFO_1 comes back even for the higher levels Windows
			// serves.
			return FillNames(Names("Drivers", true), typeof(DRIVER_INFO_1), pDriverInfo, cbBuf, out pcbNeeded, out pcReturned);
		}

		public static bool EnumPrintProcessors(string pName, string pEnvironment, uint Level, IntPtr pPrintProcessorInfo, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			return FillNames(Names("PrintProcessors", false), typeof(PRINTPROCESSOR_INFO_1), pPrintProcessorInfo, cbBuf, out pcbNeeded, out pcReturned);
		}

		public static bool EnumPrintProcessorDatatypes(string pName, string pPrintProcessorName, uint Level, IntPtr pDatatypes, uint cbBuf, out uint pcbNeeded, out uint pcReturned)
		{
			string[] datatypes;
			using(RegistryKey key = StandInRegistry.Open(@"PrintProcessors\" + pPrintProcessorName))
				datatypes = (string[])key.GetValue("Datatypes", new string[0]);
			return FillNames(datatypes, typeof(DATATYPES_INFO_1), pDatatypes, cbBuf, out pcbNeeded, out pcReturned);
		}

		public static bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault)
		{
			// pDefault is not read, unlike Windows, which opens the printer with its access and
			// DEVMODE.
			phPrinter = IntPtr.Zero;
			if(!PrinterExists(pPrinterName))
				return Fail(ERROR_INVALID_PRINTER_NAME);
			phPrinter = NewHandle(pPrinterName);
			return true;
		}

		private static IntPtr NewHandle(string printerName)
		{
			lock(s_handles)
			{
				IntPtr handle = new IntPtr(s_nextHandle++);
				s_handles[handle] = printerName;
				return handle;
			}
		}

		public static bool ClosePrinter(IntPtr hPrinter)
		{
			lock(s_handles)
			{
				if(!s_handles.ContainsKey(hPrinter))
					return Fail(ERROR_INVALID_HANDLE);
				s_handles.Remove(hPrinter);
				return true;
			}
		}

		/// <summary>
		/// Level 2 (with the global DEVMODE), 8 (global DEVMODE) or 9 (the user's DEVMODE); the
		/// DEVMODE's bytes follow the structure in the caller's buffer, pDevMode is 0 if none is kept.
		/// </summary>
		public static bool GetPrinter(IntPtr hPrinter, uint Level, IntPtr pPrinter, uint cbBuf, out uint pcbNeeded)
		{
			pcbNeeded = 0;
			string name = (string)s_handles[hPrinter];
			if(name == null || !PrinterExists(name))
				return Fail(ERROR_INVALID_HANDLE);
			// Windows also serves the other levels. Here pSecurityDescriptor, Status and cJobs
			// stay zero at level 2.
			if(Level != 2 && Level != 8 && Level != 9)
				return Fail(ERROR_INVALID_LEVEL);
			byte[] devMode;
			using(RegistryKey key = StandInRegistry.Open(PrinterKey(name)))
				devMode = (byte[])key.GetValue(Level == 9 ? "DevMode9" : "DevMode8");
			Type type = Level == 2 ? typeof(PRINTER_INFO_2) : Level == 8 ? typeof(PRINTER_INFO_8) : typeof(PRINTER_INFO_9);
			int size = Marshal.SizeOf(type);
			pcbNeeded = (uint)(size + (devMode == null ? 0 : devMode.Length));
			if(cbBuf < pcbNeeded || pPrinter == IntPtr.Zero)
				return Fail(ERROR_INSUFFICIENT_BUFFER);
			IntPtr pDevMode = IntPtr.Zero;
			if(devMode != null)
			{
				pDevMode = new IntPtr(pPrinter.ToInt64() + size);
				Marshal.Copy(devMode, 0, pDevMode, devMode.Length);
			}
			object info;
			if(Level == 2)
			{
				PRINTER_INFO_2 info2 = ReadPrinter(name);
				info2.pDevMode = pDevMode;
				info = info2;
			}
			else if(Level == 8)
				info = new PRINTER_INFO_8 { pDevMode = pDevMode };
			else
				info = new PRINTER_INFO_9 { pDevMode = pDevMode };
			Marshal.StructureToPtr(info, pPrinter, false);
			return true;
		}

		/// <summary>Adds a local printer (level 2); its driver must be installed.</summary>
		public static IntPtr AddPrinter(string pName, uint Level, IntPtr pPrinter)
		{
			if(Level != 2)
			{
				Fail(ERROR_INVALID_LEVEL);
				return IntPtr.Zero;
			}
			PRINTER_INFO_2 info = (PRINTER_INFO_2)Marshal.PtrToStructure(pPrinter, typeof(PRINTER_INFO_2));
			if(PrinterExists(info.pPrinterName))
			{
				Fail(ERROR_PRINTER_ALREADY_EXISTS);
				return IntPtr.Zero;
			}
			if(info.pPrinterName == null || info.pPrinterName.Length == 0)
			{
				Fail(ERROR_INVALID_PRINTER_NAME);
				return IntPtr.Zero;
			}
			// Only the driver is checked. Windows also rejects an unknown port or print processor.
			if(Array.IndexOf(Names("Drivers", true), info.pDriverName) < 0)
			{
				Fail(ERROR_UNKNOWN_PRINTER_DRIVER);
				return IntPtr.Zero;
			}
			WritePrinter(info);
			return NewHandle(info.pPrinterName);
		}

		/// <summary>Level 2 sets the printer's fields, 8 and 9 its global and the user's DEVMODE.</summary>
		public static bool SetPrinter(IntPtr hPrinter, uint Level, IntPtr pPrinter, uint Command)
		{
			string name = (string)s_handles[hPrinter];
			if(name == null || !PrinterExists(name))
				return Fail(ERROR_INVALID_HANDLE);
			if(Level == 2)
			{
				PRINTER_INFO_2 info = (PRINTER_INFO_2)Marshal.PtrToStructure(pPrinter, typeof(PRINTER_INFO_2));
				// Command is ignored. A changed name fails here, where Windows renames the
				// printer.
				if(info.pPrinterName != name)
					return Fail(ERROR_INVALID_PRINTER_NAME);
				WritePrinter(info);
				return true;
			}
			if(Level != 8 && Level != 9)
				return Fail(ERROR_INVALID_LEVEL);
			IntPtr pDevMode = Marshal.ReadIntPtr(pPrinter);
			using(RegistryKey key = StandInRegistry.Open(PrinterKey(name)))
			{
				if(pDevMode == IntPtr.Zero)
					key.DeleteValue(Level == 8 ? "DevMode8" : "DevMode9", false);
				else
					key.SetValue(Level == 8 ? "DevMode8" : "DevMode9", ReadDevMode(pDevMode), RegistryValueKind.Binary);
				key.Flush();
			}
			return true;
		}

		public static bool SetDefaultPrinter(string pszPrinter)
		{
			// A null or empty name fails here. Windows then keeps the current default or picks
			// one.
			if(!PrinterExists(pszPrinter))
				return Fail(ERROR_INVALID_PRINTER_NAME);
			using(RegistryKey key = StandInRegistry.Open("Printers"))
			{
				key.SetValue(DefaultValue, pszPrinter);
				key.Flush();
			}
			return true;
		}

		/// <summary>The default printer's name, or ERROR_FILE_NOT_FOUND when there is none.</summary>
		public static bool GetDefaultPrinter(StringBuilder pszBuffer, ref uint pcchBuffer)
		{
			string name;
			using(RegistryKey key = StandInRegistry.Open("Printers"))
				name = (string)key.GetValue(DefaultValue);
			if(!PrinterExists(name))
				return Fail(ERROR_FILE_NOT_FOUND);
			if(pszBuffer == null || pcchBuffer < name.Length + 1)
			{
				pcchBuffer = (uint)name.Length + 1;
				return Fail(ERROR_INSUFFICIENT_BUFFER);
			}
			pszBuffer.Length = 0;
			pszBuffer.Append(name);
			return true;
		}

		private static string PrintProcessorDirectory()
		{
			string directory = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TortazaPInvokeStandIn"), "prtprocs");
			Directory.CreateDirectory(directory);
			return directory;
		}

		/// <summary>The folder print processor files are added from, as a string PtrToStringAuto reads.</summary>
		public static bool GetPrintProcessorDirectory(string pName, string pEnvironment, uint Level, IntPtr pPrintProcessorInfo, uint cbBuf, out uint pcbNeeded)
		{
			byte[] bytes = Marshal.SystemDefaultCharSize == 2 ? Encoding.Unicode.GetBytes(PrintProcessorDirectory() + "\0")
				: Encoding.UTF8.GetBytes(PrintProcessorDirectory() + "\0");
			pcbNeeded = (uint)bytes.Length;
			if(cbBuf < pcbNeeded || pPrintProcessorInfo == IntPtr.Zero)
				return Fail(ERROR_INSUFFICIENT_BUFFER);
			Marshal.Copy(bytes, 0, pPrintProcessorInfo, bytes.Length);
			return true;
		}

		/// <summary>Installs a print processor from a file in the print processor folder.</summary>
		public static bool AddPrintProcessor(string pName, string pEnvironment, string pPathName, string pPrintProcessorName)
		{
			if(pPathName == null || !File.Exists(Path.Combine(PrintProcessorDirectory(), pPathName)))
				return Fail(ERROR_FILE_NOT_FOUND);
			using(RegistryKey key = StandInRegistry.Open(@"PrintProcessors\" + pPrintProcessorName))
			{
				key.SetValue("Name", pPrintProcessorName);
				key.SetValue("File", pPathName);
				key.Flush();
			}
			return true;
		}

		// Printer data: Printers\<name>\Data\<key>, each value its type (4 bytes) then its data.
		private static RegistryKey DataKey(IntPtr hPrinter, string keyName)
		{
			string name = (string)s_handles[hPrinter];
			if(name == null || !PrinterExists(name))
				return null;
			return StandInRegistry.Open(PrinterKey(name) + @"\Data" + (keyName == null || keyName.Length == 0 ? string.Empty : @"\" + keyName));
		}

		public static uint SetPrinterDataEx(IntPtr hPrinter, string pKeyName, string pValueName, uint Type, byte[] pData, uint cbData)
		{
			if(pKeyName == null || pKeyName.Length == 0)
				return ERROR_INVALID_PARAMETER;
			using(RegistryKey key = DataKey(hPrinter, pKeyName))
			{
				if(key == null)
					return ERROR_INVALID_HANDLE;
				byte[] stored = new byte[4 + cbData];
				BitConverter.GetBytes(Type).CopyTo(stored, 0);
				Array.Copy(pData, 0, stored, 4, cbData);
				key.SetValue(pValueName, stored, RegistryValueKind.Binary);
				key.Flush();
			}
			return 0;
		}

		/// <summary>The values of one key: the PRINTER_ENUM_VALUES, then their data, in the caller's buffer.</summary>
		public static uint EnumPrinterDataEx(IntPtr hPrinter, string pKeyName, IntPtr pEnumValues, uint cbEnumValues, out uint pcbEnumValues, out uint pnEnumValues)
		{
			pcbEnumValues = pnEnumValues = 0;
			using(RegistryKey key = DataKey(hPrinter, pKeyName))
			{
				if(key == null)
					return ERROR_INVALID_HANDLE;
				string[] names = key.GetValueNames();
				int size = Marshal.SizeOf(typeof(PRINTER_ENUM_VALUES)), total = size * names.Length;
				foreach(string name in names)
					total += ((byte[])key.GetValue(name)).Length - 4;
				pcbEnumValues = (uint)total;
				if(cbEnumValues < total || pEnumValues == IntPtr.Zero)
					return ERROR_MORE_DATA;
				long data = pEnumValues.ToInt64() + size * names.Length;
				for(int i = 0; i < names.Length; i++)
				{
					byte[] stored = (byte[])key.GetValue(names[i]);
					PRINTER_ENUM_VALUES value = new PRINTER_ENUM_VALUES();
					value.pValueName = names[i];
					value.cbValueName = (uint)(names[i].Length + 1) * (uint)Marshal.SystemDefaultCharSize;
					value.dwType = BitConverter.ToUInt32(stored, 0);
					value.cbData = (uint)stored.Length - 4;
					value.pData = new IntPtr(data);
					Marshal.Copy(stored, 4, value.pData, stored.Length - 4);
					data += stored.Length - 4;
					Marshal.StructureToPtr(value, new IntPtr(pEnumValues.ToInt64() + i * size), false);
				}
				pnEnumValues = (uint)names.Length;
				return 0;
			}
		}

		/// <summary>The subkeys of a printer data key (the top keys for an empty name).</summary>
		public static string[] EnumPrinterKey(IntPtr hPrinter, string pKeyName)
		{
			using(RegistryKey key = DataKey(hPrinter, pKeyName))
				return key == null ? new string[0] : key.GetSubKeyNames();
		}
	}
}
