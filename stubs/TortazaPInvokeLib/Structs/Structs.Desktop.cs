// Stands in for TortazaPInvokeLib's Windows API structures (winuser.h, winspool.h, wingdi.h) that the
// Desktop plug-in passes: ANIMATIONINFO, the spooler's PRINTER_INFO_2/8/9, PRINTER_DEFAULTS and
// *_INFO_1 lists, and the printer DEVMODE.
using System;
using System.Runtime.InteropServices;

namespace Tortaza.PInvoke.Structs
{
	[StructLayout(LayoutKind.Sequential)]
	public struct ANIMATIONINFO
	{
		public uint cbSize;
		public int iMinAnimate;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct PRINTER_INFO_2
	{
		public string pServerName;
		public string pPrinterName;
		public string pShareName;
		public string pPortName;
		public string pDriverName;
		public string pComment;
		public string pLocation;
		public IntPtr pDevMode;
		public string pSepFile;
		public string pPrintProcessor;
		public string pDatatype;
		public string pParameters;
		public IntPtr pSecurityDescriptor;
		public uint Attributes;
		public uint Priority;
		public uint DefaultPriority;
		public uint StartTime;
		public uint UntilTime;
		public uint Status;
		public uint cJobs;
		public uint AveragePPM;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PRINTER_INFO_8
	{
		public IntPtr pDevMode;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PRINTER_INFO_9
	{
		public IntPtr pDevMode;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct PRINTER_DEFAULTS
	{
		public string pDatatype;
		public IntPtr pDevMode;
		public uint DesiredAccess;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct PORT_INFO_1
	{
		public string pName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct DATATYPES_INFO_1
	{
		public string pName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct DRIVER_INFO_1
	{
		public string pName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct PRINTPROCESSOR_INFO_1
	{
		public string pName;
	}

	/// <summary>DEVMODE as printers fill it (the ME/NT layout, with the ICM and panning fields).</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct DEV_MODE_PRINTERS_ME_NT
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmDeviceName;
		public ushort dmSpecVersion;
		public ushort dmDriverVersion;
		public ushort dmSize;
		public ushort dmDriverExtra;
		public uint dmFields;
		public short dmOrientation;
		public short dmPaperSize;
		public short dmPaperLength;
		public short dmPaperWidth;
		public short dmScale;
		public short dmCopies;
		public short dmDefaultSource;
		public short dmPrintQuality;
		public short dmColor;
		public short dmDuplex;
		public short dmYResolution;
		public short dmTTOption;
		public short dmCollate;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string dmFormName;
		public short dmLogPixels;
		public uint dmBitsPerPel;
		public uint dmPelsWidth;
		public uint dmPelsHeight;
		public uint dmNup;
		public uint dmDisplayFrequency;
		public uint dmICMMethod;
		public uint dmICMIntent;
		public uint dmMediaType;
		public uint dmDitherType;
		public uint dmReserved1;
		public uint dmReserved2;
		public uint dmPanningWidth;
		public uint dmPanningHeight;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct PRINTER_ENUM_VALUES
	{
		public string pValueName;
		public uint cbValueName;
		public uint dwType;
		public IntPtr pData;
		public uint cbData;
	}
}
