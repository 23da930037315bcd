using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using SettingsPackageLib;
using Tortaza;
using Tortaza.PInvoke;
using Tortaza.PInvoke.Structs;

namespace DesktopPlugin {
    /// <summary>
    /// The printer half of DesktopProcessor: the entry points the settings package names
    /// (LocalPrintersExtract/Insert), the element names of a stored printer and the spooler
    /// queries the restore helpers use.
    /// </summary>
    public partial class DesktopProcessor {
        // Element (and attribute) names of a stored printer.
        private const string LocalPrinter = "LocalPrinter", SourceVersion = "SourceVersion", Name = "Name", Server = "Server",
                             Share = "Share", Port = "Port", Driver = "Driver", Comment = "Comment", Location = "Location",
                             SeperatorFile = "SeperatorFile", PrintProcessor = "PrintProcessor", Datatype = "Datatype",
                             Parameters = "Parameters", Attributes = "Attributes", Priority = "Priority",
                             DefaultPriority = "DefaultPriority", StartTime = "StartTime", UntilTime = "UntilTime",
                             DefaultPrinter = "DefaultPrinter", GlobalDeviceMode = "GlobalDeviceMode",
                             LocalDeviceMode = "LocalDeviceMode", PrinterData = "PrinterData", Key = "Key", Value = "Value",
                             Type = "Type";
        // Element names of a stored DEVMODE.
        private const string DriverVersion = "DriverVersion", DeviceSpecificBytes = "DeviceSpecificBytes",
                             Orientation = "Orientation", PaperSize = "PaperSize", PaperLength = "PaperLength",
                             PaperWidth = "PaperWidth", Scale = "Scale", Copies = "Copies", DefaultSource = "DefaultSource",
                             PrintQuality = "PrintQuality", Color = "Color", Duplex = "Duplex", YResolution = "YResolution",
                             TTOption = "TTOption", Collate = "Collate", FormName = "FormName", LogPixels = "LogPixels",
                             BitsPerPel = "BitsPerPel", PelsWidth = "PelsWidth", PelsHeight = "PelsHeight", Nup = "Nup",
                             ICMMethod = "ICMMethod", ICMIntent = "ICMIntent", MediaType = "MediaType", DitherType = "DitherType";

        private const uint PRINTER_ENUM_LOCAL = 0x2, PRINTER_ATTRIBUTE_NETWORK = 0x10;
        private const uint PRINTER_ACCESS_USE = 0x8, PRINTER_ALL_ACCESS = 0xF000C;

        // Built once per run (see MapDriver, InstallDriverIfNecessary, InstallPrintProcessorIfNecessary).
        private static Hashtable s_driverMap;
        private static ArrayList s_printerDrivers;
        private static ArrayList s_printProcessors;
        private static Hashtable s_driverToInfMap;

        protected class InfData {
            public string infPath;
        }

        /// <summary>
        /// Printer models the INF files of %windir%\inf (Class=Printer) can install, by model name.
        /// </summary>
        protected static Hashtable DriverToInfMap {
            get {
                if (s_driverToInfMap == null) {
                    s_driverToInfMap = new Hashtable();
                    string system = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System);
                    string infFolder = string.IsNullOrEmpty(system) ? null : PathEx.Combine(PathEx.GetDirectoryName(system), "inf");
                    string[] files = infFolder != null && Directory.Exists(infFolder) ? Directory.GetFiles(infFolder, "*.inf") : new string[0];
                    foreach (string file in files) {
                        IniDocument doc;
                        try {
                            doc = new IniDocument(file, IniFileType.NonCaseSensitive);
                        } catch (IniException) {
                            continue;
                        }
                        if (!doc.Sections.ContainsSection("Version") || doc.Sections["Version"].GetValue("Class") != "Printer") {
                            continue;
                        }
                        foreach (DictionaryEntry kvp in doc.Sections) {
                            var section = (IniSection)kvp.Value;
                            for (int i = 0; i < section.ItemCount; i++) {
                                string model = section.GetItem(i).Name;
                                // Model lines name the model in quotes: "Model" = section, id
                                if (model.StartsWith("\"") && !s_driverToInfMap.ContainsKey(model.Trim('\"'))) {
                                    s_driverToInfMap[model.Trim('\"')] = new InfData { infPath = file };
                                }
                            }
                        }
                    }
                }
                return s_driverToInfMap;
            }
        }

        /// <summary>
        /// Stores every local printer under an element named as the setting, with the default
        /// printer marked and the Windows version it came from.
        /// </summary>
        public void LocalPrintersExtract(ProcessorExtractOptions options) {
            XmlDocument doc = options.outputParent.OwnerDocument;
            XmlElement printersElement = doc.CreateElement(options.setting.Name);
            printersElement.SetAttribute(SourceVersion, WindowsVersion.GetVersion().ToString());
            options.outputParent.AppendChild(printersElement);
            string defaultPrinter = GetDefaultPrinter();
            foreach (PRINTER_INFO_2 printer in GetLocalPrinters()) {
                XmlElement printerElement = doc.CreateElement(LocalPrinter);
                printerElement.SetAttribute(Name, printer.pPrinterName);
                AddElement(printerElement, Server, printer.pServerName);
                AddElement(printerElement, Share, printer.pShareName);
                AddElement(printerElement, Port, printer.pPortName);
                AddElement(printerElement, Driver, printer.pDriverName);
                AddElement(printerElement, Comment, printer.pComment);
                AddElement(printerElement, Location, printer.pLocation);
                if (!string.IsNullOrEmpty(printer.pSepFile) && FileEx.Exists(printer.pSepFile)) {
                    options.pnp.AddSettingFile(printer.pSepFile);
                    AddElement(printerElement, SeperatorFile, printer.pSepFile);
                }
                AddElement(printerElement, PrintProcessor, printer.pPrintProcessor);
                AddElement(printerElement, Datatype, printer.pDatatype);
                AddElement(printerElement, Parameters, printer.pParameters);
                AddElement(printerElement, Attributes, printer.Attributes.ToString());
                AddElement(printerElement, Priority, printer.Priority.ToString());
                AddElement(printerElement, DefaultPriority, printer.DefaultPriority.ToString());
                AddElement(printerElement, StartTime, printer.StartTime.ToString());
                AddElement(printerElement, UntilTime, printer.UntilTime.ToString());
                AddElement(printerElement, DefaultPrinter, (printer.pPrinterName == defaultPrinter).ToString());
                IntPtr printerHandle = OpenPrinter(printer.pPrinterName, false);
                if (printerHandle != IntPtr.Zero) {
                    ExtractPrinterDevMode(printerElement, printerHandle, true);
                    ExtractPrinterDevMode(printerElement, printerHandle, false);
                    XmlElement dataElement = doc.CreateElement(PrinterData);
                    ExtractPrinterSettings(dataElement, printerHandle, string.Empty);
                    if (dataElement.HasChildNodes) {
                        printerElement.AppendChild(dataElement);
                    }
                    WinSpool.ClosePrinter(printerHandle);
                }
                printersElement.AppendChild(printerElement);
            }
        }

        /// <summary>
        /// Restores each stored printer (see AddLocalPrinter). Nothing is written to locations.
        /// </summary>
        public object[] LocalPrintersInsert(ProcessorInsertOptions options) {
            if (options.theValues == null) {
                return null;
            }
            string sourceVersion = options.theValues.GetAttribute(SourceVersion);
            bool cameFrom9x = sourceVersion == "Windows95" || sourceVersion == "Windows98" || sourceVersion == "WindowsME";
            bool cameFromNT4 = sourceVersion == "WindowsNT";
            // A host without a Windows system folder has no printer upgrade files, so MapDriver
            // keeps every driver name, as it does when the files are missing.
            if (s_driverMap == null && string.IsNullOrEmpty(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System))) {
                s_driverMap = new Hashtable();
            }
            PRINTER_INFO_2[] existingLocalPrinters = GetLocalPrinters();
            foreach (XmlElement localPrinter in options.theValues.SelectNodes(LocalPrinter)) {
                AddLocalPrinter(localPrinter, existingLocalPrinters, cameFrom9x, cameFromNT4, options);
            }
            return null;
        }

        private static void AddElement(XmlElement parent, string name, string text) {
            if (text != null) {
                XmlElement element = parent.OwnerDocument.CreateElement(name);
                element.InnerText = text;
                parent.AppendChild(element);
            }
        }

        // Runs one Enum* call twice: for the size, then into a buffer of that size.
        private delegate bool EnumCall(IntPtr buffer, uint size, out uint needed, out uint returned);

        private static T[] Enumerate<T>(EnumCall call) {
            uint needed, returned;
            call(IntPtr.Zero, 0, out needed, out returned);
            if (needed == 0) {
                return new T[0];
            }
            IntPtr buffer = Marshal.AllocHGlobal((int)needed);
            try {
                if (!call(buffer, needed, out needed, out returned)) {
                    return new T[0];
                }
                var items = new T[returned];
                int size = Marshal.SizeOf(typeof(T));
                for (int i = 0; i < returned; i++) {
                    items[i] = (T)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(T));
                }
                return items;
            } finally {
                Marshal.FreeHGlobal(buffer);
            }
        }

        protected PRINTER_INFO_2[] GetLocalPrinters() {
            var printers = new ArrayList();
            foreach (PRINTER_INFO_2 printer in Enumerate<PRINTER_INFO_2>(
                (IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPrinters(PRINTER_ENUM_LOCAL, null, 2, b, s, out n, out r))) {
                // Connections to shared printers belong to the network settings.
                if ((printer.Attributes & PRINTER_ATTRIBUTE_NETWORK) == 0) {
                    printers.Add(printer);
                }
            }
            return (PRINTER_INFO_2[])printers.ToArray(typeof(PRINTER_INFO_2));
        }

        protected PORT_INFO_1[] GetPorts() {
            return Enumerate<PORT_INFO_1>((IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPorts(null, 1, b, s, out n, out r));
        }

        protected DATATYPES_INFO_1[] GetDatatypes(string printProcessor) {
            return Enumerate<DATATYPES_INFO_1>(
                (IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPrintProcessorDatatypes(null, printProcessor, 1, b, s, out n, out r));
        }

        protected DRIVER_INFO_1[] GetPrinterDrivers() {
            return Enumerate<DRIVER_INFO_1>(
                (IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPrinterDrivers(null, null, 1, b, s, out n, out r));
        }

        protected PRINTPROCESSOR_INFO_1[] GetPrintProcessors() {
            return Enumerate<PRINTPROCESSOR_INFO_1>(
                (IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPrintProcessors(null, null, 1, b, s, out n, out r));
        }

        /// <summary>
        /// Opens a printer for use, or with full access to change it; IntPtr.Zero on failure (the
        /// reason is in the last Win32 error).
        /// </summary>
        protected IntPtr OpenPrinter(string printerName, bool administer) {
            var defaults = new PRINTER_DEFAULTS { DesiredAccess = administer ? PRINTER_ALL_ACCESS : PRINTER_ACCESS_USE };
            IntPtr printerHandle;
            return WinSpool.OpenPrinter(printerName, out printerHandle, ref defaults) ? printerHandle : IntPtr.Zero;
        }

        private static string GetDefaultPrinter() {
            uint length = 0;
            WinSpool.GetDefaultPrinter(null, ref length);
            var name = new System.Text.StringBuilder((int)length);
            return length > 0 && WinSpool.GetDefaultPrinter(name, ref length) ? name.ToString() : null;
        }

        /// <summary>
        /// Writes the global (level 8) or per-user (level 9) DEVMODE as the elements
        /// ApplyPrinterDevMode reads: one per field marked in dmFields.
        /// </summary>
        private void ExtractPrinterDevMode(XmlElement printerElement, IntPtr printerHandle, bool globalDefaults) {
            uint level = globalDefaults ? 8u : 9u, needed;
            WinSpool.GetPrinter(printerHandle, level, IntPtr.Zero, 0, out needed);
            if (needed == 0) {
                return;
            }
            IntPtr buffer = Marshal.AllocHGlobal((int)needed);
            try {
                IntPtr pDevMode = WinSpool.GetPrinter(printerHandle, level, buffer, needed, out needed) ? Marshal.ReadIntPtr(buffer) : IntPtr.Zero;
                if (pDevMode == IntPtr.Zero) {
                    return;
                }
                var devMode = (DEV_MODE_PRINTERS_ME_NT)Marshal.PtrToStructure(pDevMode, typeof(DEV_MODE_PRINTERS_ME_NT));
                XmlElement element = printerElement.OwnerDocument.CreateElement(globalDefaults ? GlobalDeviceMode : LocalDeviceMode);
                AddElement(element, Name, devMode.dmDeviceName);
                AddElement(element, DriverVersion, devMode.dmDriverVersion.ToString());
                if (devMode.dmDriverExtra > 0) {
                    var extra = new byte[devMode.dmDriverExtra];
                    Marshal.Copy(new IntPtr(pDevMode.ToInt64() + devMode.dmSize), extra, 0, extra.Length);
                    AddElement(element, DeviceSpecificBytes, SettingsConverter.ConvertToBinaryString(extra));
                }
                object[] fields = {
                    0x1, Orientation, devMode.dmOrientation, 0x2, PaperSize, devMode.dmPaperSize, 0x4, PaperLength, devMode.dmPaperLength,
                    0x8, PaperWidth, devMode.dmPaperWidth, 0x10, Scale, devMode.dmScale, 0x100, Copies, devMode.dmCopies,
                    0x200, DefaultSource, devMode.dmDefaultSource, 0x400, PrintQuality, devMode.dmPrintQuality, 0x800, Color, devMode.dmColor,
                    0x1000, Duplex, devMode.dmDuplex, 0x2000, YResolution, devMode.dmYResolution, 0x4000, TTOption, devMode.dmTTOption,
                    0x8000, Collate, devMode.dmCollate, 0x10000, FormName, devMode.dmFormName, 0x20000, LogPixels, devMode.dmLogPixels,
                    0x40000, BitsPerPel, devMode.dmBitsPerPel, 0x80000, PelsWidth, devMode.dmPelsWidth, 0x100000, PelsHeight, devMode.dmPelsHeight,
                    0x40, Nup, devMode.dmNup, 0x800000, ICMMethod, devMode.dmICMMethod, 0x1000000, ICMIntent, devMode.dmICMIntent,
                    0x2000000, MediaType, devMode.dmMediaType, 0x4000000, DitherType, devMode.dmDitherType
                };
                for (int i = 0; i < fields.Length; i += 3) {
                    if ((devMode.dmFields & (uint)(int)fields[i]) != 0) {
                        AddElement(element, (string)fields[i + 1], Convert.ToString(fields[i + 2]));
                    }
                }
                printerElement.AppendChild(element);
            } finally {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Writes the printer's data under keyName (all keys when empty) as Key elements holding
        /// Value elements (Name, Type and the data in hex).
        /// </summary>
        private void ExtractPrinterSettings(XmlElement parent, IntPtr printerHandle, string keyName) {
            if (keyName.Length > 0) {
                foreach (PRINTER_ENUM_VALUES value in Enumerate<PRINTER_ENUM_VALUES>(
                    (IntPtr b, uint s, out uint n, out uint r) => WinSpool.EnumPrinterDataEx(printerHandle, keyName, b, s, out n, out r) == 0)) {
                    var data = new byte[value.cbData];
                    if (value.cbData > 0) {
                        Marshal.Copy(value.pData, data, 0, data.Length);
                    }
                    XmlElement valueElement = parent.OwnerDocument.CreateElement(Value);
                    valueElement.SetAttribute(Name, value.pValueName);
                    valueElement.SetAttribute(Type, value.dwType.ToString());
                    valueElement.InnerText = SettingsConverter.ConvertToBinaryString(data);
                    parent.AppendChild(valueElement);
                }
            }
            foreach (string subKey in WinSpool.EnumPrinterKey(printerHandle, keyName)) {
                XmlElement keyElement = parent.OwnerDocument.CreateElement(Key);
                keyElement.SetAttribute(Name, subKey);
                parent.AppendChild(keyElement);
                ExtractPrinterSettings(keyElement, printerHandle, keyName.Length == 0 ? subKey : keyName + "\\" + subKey);
            }
        }

        /// <summary>
        /// Writes the stored printer data back with SetPrinterDataEx, key by key; keyName is empty
        /// for the printer element itself. A value that fails is logged and the rest go on.
        /// </summary>
        protected void ApplyPrinterSettings(XmlElement parent, IntPtr printerHandle, string printerName, string keyName) {
            XmlNode dataNode = keyName.Length == 0 ? parent.SelectSingleNode(PrinterData) : parent;
            if (dataNode == null) {
                return;
            }
            if (keyName.Length > 0) {
                foreach (XmlElement value in dataNode.SelectNodes(Value)) {
                    byte[] data = SettingsConverter.ConvertToByteArray(value.InnerText);
                    uint result = WinSpool.SetPrinterDataEx(printerHandle, keyName, value.GetAttribute(Name),
                                                            (uint)SettingsConverter.ConvertToNumber(value.GetAttribute(Type)), data, (uint)data.Length);
                    if (result != 0) {
                        var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                        Log.Instance.LogItem(string.Format(resources.GetString("FailedSetPrinter"), printerName, Kernel32.FormatMessage(result)),
                                             Log.LogLevel.Error);
                    }
                }
            }
            foreach (XmlElement key in dataNode.SelectNodes(Key)) {
                string name = key.GetAttribute(Name);
                ApplyPrinterSettings(key, printerHandle, printerName, keyName.Length == 0 ? name : keyName + "\\" + name);
            }
        }
    }
}
