/*
 * Recreates local Windows printers from XML printer descriptions by calling the print spooler
 * through P/Invoke. AddLocalPrinter drives the work: it maps the recorded driver name through
 * MapDriver, makes sure the driver and print processor are present via the IfNecessary methods,
 * and builds a PRINTER_INFO_2 from child elements. It then opens or adds the printer, sets level 2
 * info, and applies ApplyPrinterSettings followed by two ApplyPrinterDevMode passes. The static
 * caches s_driverMap, s_printerDrivers and s_printProcessors are filled lazily on first use and
 * shared across calls. The install methods append to the two lists, so later printers in the same
 * run see what was just installed.
 */
using System;

using System.Xml;

using System.Runtime.InteropServices;

using System.IO;

using System.Collections;

using SettingsPackageLib;

using Progression;

using Paths;

using Tortaza;

using Tortaza.PInvoke;

using Tortaza.PInvoke.Structs;



namespace DesktopPlugin {
    public partial class DesktopProcessor : ITransform, IProcessor {
        /// <summary>
        /// Restores one printer element. It returns without logging when the Driver or
        /// PrintProcessor child is absent, and logs an error and returns when the driver or print
        /// processor can't be installed. A name found in existingLocalPrinters is opened and
        /// updated; any other name is added as a new printer.
        /// </summary>
        protected void AddLocalPrinter(XmlElement localPrinter, PRINTER_INFO_2[] existingLocalPrinters, bool cameFrom9x,
                                       bool cameFromNT4, ProcessorInsertOptions options) {
            PathDictionary pathDictionary = options.pathDictionary;
            PlatformNeutralPackage pnp = options.pnp;
            string printerName = localPrinter.GetAttribute(Name);
            if (printerName == null) {
                return;
            }
            XmlNode driverNode = localPrinter.SelectSingleNode(Driver);
            if (driverNode == null) {
                return;
            }
            string driver = driverNode.InnerText;
            // The mapping runs before the install check, so InstallDriverIfNecessary and the
            // PRINTER_INFO_2 both use the mapped name rather than the recorded one.
            driver = MapDriver(driver, cameFrom9x, cameFromNT4);
            if (!InstallDriverIfNecessary(driver)) {
                var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                Log.Instance.LogItem(string.Format(resources.GetString("FailedToInstallDriver"), printerName),
                                     Log.LogLevel.Error);
                return;
            }
            XmlNode printProcessorNode = localPrinter.SelectSingleNode(PrintProcessor);
            if (printProcessorNode == null) {
                return;
            }
            string printProcessor = printProcessorNode.InnerText;
            // The cast makes the later match against installed print processors case-insensitive.
            if (!InstallPrintProcessorIfNecessary((CaseInsensitiveString)printProcessor, driver)) {
                var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                Log.Instance.LogItem(string.Format(resources.GetString("FailedToInstallPrintProcessor"), printProcessor,
                                                   printerName), Log.LogLevel.Error);
                return;
            }
            var newPrinter = new PRINTER_INFO_2 {
                                                   pPrinterName = printerName,
                                                   pDriverName = driver,
                                                   pPrintProcessor = printProcessor
                                               };
            XmlNode serverNode = localPrinter.SelectSingleNode(Server);
            newPrinter.pServerName = serverNode == null ? null : serverNode.InnerText;
            XmlNode shareNode = localPrinter.SelectSingleNode(Share);
            newPrinter.pShareName = shareNode == null ? null : shareNode.InnerText;
            XmlNode portNode = localPrinter.SelectSingleNode(Port);
            newPrinter.pPortName = portNode == null ? null : portNode.InnerText;
            // if printer is using a port that doesn't exist, replace port with
            // a port that exists
            if (newPrinter.pPortName != null) {
                bool found = false;
                // Ports are queried fresh for every printer, not cached like drivers and print
                // processors.
                PORT_INFO_1[] ports = GetPorts();
                var compareable = (CaseInsensitiveString)newPrinter.pPortName;
                foreach (PORT_INFO_1 port in ports) {
                    if ((CaseInsensitiveString)port.pName == compareable) {
                        found = true;
                        break;
                    }
                }
                // A port missing from the machine falls back to the first reported port: a
                // recorded "LPT3:" with ports ["LPT1:", "FILE:"] becomes "LPT1:". If no ports are
                // reported, the recorded name is kept as is.
                if (!found && ports.Length > 0) {
                    newPrinter.pPortName = ports[0].pName;
                }
            }
            XmlNode commentNode = localPrinter.SelectSingleNode(Comment);
            newPrinter.pComment = commentNode == null ? null : commentNode.InnerText;
            XmlNode locationNode = localPrinter.SelectSingleNode(Location);
            newPrinter.pLocation = locationNode == null ? null : locationNode.InnerText;
            // No device mode is passed at level 2; device modes are applied afterwards through
            // levels 8 and 9 in ApplyPrinterDevMode.
            newPrinter.pDevMode = IntPtr.Zero;
            XmlNode separatorFileNode = localPrinter.SelectSingleNode(SeperatorFile);
            if (separatorFileNode != null) {
                string resolvableSeparatorFile = separatorFileNode.InnerText;
                // The separator file is only used if the package contains it. It is extracted to
                // the translated local path and assigned only if the file exists there afterwards;
                // otherwise pSepFile stays null.
                if (pnp.HasSettingFile(resolvableSeparatorFile)) {
                    string translatedSeparatorFile = pathDictionary.TranslateFile(resolvableSeparatorFile);
                    pnp.GetSettingFile(resolvableSeparatorFile, translatedSeparatorFile, OverwriteOption.Overwrite);
                    if (FileEx.Exists(translatedSeparatorFile)) {
                        newPrinter.pSepFile = translatedSeparatorFile;
                    }
                }
            }
            XmlNode datatypeNode = localPrinter.SelectSingleNode(Datatype);
            if (datatypeNode == null) {
                newPrinter.pDatatype = null;
            } else if (datatypeNode.InnerText == "EMF") {
                newPrinter.pDatatype = "NT EMF 1.008";
            } else {
                newPrinter.pDatatype = datatypeNode.InnerText;
            }
            if (newPrinter.pDatatype != null) {
                bool found = false;
                // Datatypes are looked up for the print processor named in the XML, which the
                // earlier step has just ensured is installed.
                Tortaza.PInvoke.Structs.DATATYPES_INFO_1[] datatypes = GetDatatypes(printProcessor);
                var compareable = (CaseInsensitiveString)newPrinter.pDatatype;
                foreach (DATATYPES_INFO_1 datatype in datatypes) {
                    if ((CaseInsensitiveString)datatype.pName == compareable) {
                        found = true;
                        break;
                    }
                }
                // An unsupported datatype falls back to the processor's first datatype: "NT EMF
                // 1.008" against ["RAW", "TEXT"] becomes "RAW". An empty list leaves the value
                // unchanged.
                if (!found && datatypes.Length > 0) {
                    newPrinter.pDatatype = datatypes[0].pName;
                }
            }
            XmlNode parametersNode = localPrinter.SelectSingleNode(Parameters);
            newPrinter.pParameters = parametersNode == null ? null : parametersNode.InnerText;
            XmlNode attributesNode = localPrinter.SelectSingleNode(Attributes);
            newPrinter.Attributes = attributesNode == null ? 0 : (uint)SettingsConverter.ConvertToNumber(attributesNode.InnerText);
            // This test runs after the datatype fallback and is case-sensitive, so only an exact
            // "TEXT" matches. It clears the bit of value 2 and keeps all others: 0x246 becomes
            // 0x244.
            if (newPrinter.pDatatype == "TEXT") {
                newPrinter.Attributes &= 0xfffffffd;
            }

            XmlNode priorityNode = localPrinter.SelectSingleNode(Priority);
            newPrinter.Priority = priorityNode == null ? 0 : (uint)SettingsConverter.ConvertToNumber(priorityNode.InnerText);
            XmlNode defaultPriorityNode = localPrinter.SelectSingleNode(DefaultPriority);
            newPrinter.DefaultPriority = defaultPriorityNode == null
                                             ? 0
                                             : (uint)SettingsConverter.ConvertToNumber(defaultPriorityNode.InnerText);
            XmlNode startTimeNode = localPrinter.SelectSingleNode(StartTime);
            newPrinter.StartTime = startTimeNode == null ? 0 : (uint)SettingsConverter.ConvertToNumber(startTimeNode.InnerText);
            XmlNode untilTimeNode = localPrinter.SelectSingleNode(UntilTime);
            newPrinter.UntilTime = untilTimeNode == null ? 0 : (uint)SettingsConverter.ConvertToNumber(untilTimeNode.InnerText);
            // StructureToPtr copies the struct into unmanaged memory at this point, so every field
            // of newPrinter must be final before this line. The same buffer serves both AddPrinter
            // and SetPrinter.
            IntPtr pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PRINTER_INFO_2)));
            Marshal.StructureToPtr(newPrinter, pInfo, false);
            IntPtr printerHandle = IntPtr.Zero;
            // search for existing printer
            foreach (PRINTER_INFO_2 printer in existingLocalPrinters) {
                // Names are matched case-sensitively, and the first match stops the search. If
                // opening fails, the method logs and returns before adding, setting or choosing a
                // default.
                if (printerName == printer.pPrinterName) {
                    // open existing printer
                    printerHandle = OpenPrinter(printerName, true);
                    if (printerHandle == IntPtr.Zero) {
                        int errorCode = Marshal.GetLastWin32Error();
                        var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                        // 0x5 == access denied
                        if (errorCode == 5) {
                            Log.Instance.LogItem(string.Format(resources.GetString("FailedOpenPrinterAccessDenied"),
                                                               printerName), Log.LogLevel.Error);
                        } else {
                            Log.Instance.LogItem(string.Format(resources.GetString("FailedOpenPrinter"), printerName,
                                                               Kernel32.FormatMessage((uint)Marshal.GetLastWin32Error())),
                                                 Log.LogLevel.Error);
                        }
                        return;
                    }
                    break;
                }
            }
            // add printer if not found
            if (printerHandle == IntPtr.Zero) {
                // add new printer
                printerHandle = WinSpool.AddPrinter(null, 2, pInfo);
                // When AddPrinter fails, the error is logged and no SetPrinter or settings follow.
                // The default-printer step below still runs for this name.
                if (printerHandle == IntPtr.Zero) {
                    var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                    Log.Instance.LogItem(string.Format(resources.GetString("FailedAddPrinter"), printerName,
                                                       Kernel32.FormatMessage((uint)Marshal.GetLastWin32Error())),
                                         Log.LogLevel.Error);
                } else {
                    // The symbol table starts from the run's variables, and NewValue supplies the
                    // printer name for the localized message.
                    var table = new SymbolTable(options.variables);
                    table["NewValue"] = printerName;
                    Log.Instance.LogLocalized("DesktopPlugin.MyResources.AddedLocalPrinter", table);
                }
            }

            // only set if we had success either opening or adding the printer
            if (printerHandle != IntPtr.Zero) {
                // set the printer
                bool returnValue = WinSpool.SetPrinter(printerHandle, 2, pInfo, 0);
                // Extra settings are applied only after level 2 succeeds, in a fixed order:
                // ApplyPrinterSettings, then the global device mode, then the per-user device
                // mode. The handle is closed afterwards whatever the result.
                if (!returnValue) {
                    var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                    Log.Instance.LogItem(string.Format(resources.GetString("FailedSetPrinter"), printerName,
                                                       Kernel32.FormatMessage((uint)Marshal.GetLastWin32Error())),
                                         Log.LogLevel.Error);
                } else {
                    ApplyPrinterSettings(localPrinter, printerHandle, printerName, string.Empty);
                    ApplyPrinterDevMode(localPrinter, printerHandle, printerName, true);
                    ApplyPrinterDevMode(localPrinter, printerHandle, printerName, false);
                }
                WinSpool.ClosePrinter(printerHandle);
            }
            // The default printer is set by name whenever the flag converts to true, regardless of
            // whether opening, adding or setting the printer succeeded.
            XmlNode defaultPrinterNode = localPrinter.SelectSingleNode(DefaultPrinter);
            if (defaultPrinterNode != null && SettingsConverter.ConvertToBool(defaultPrinterNode.InnerText)) {
                WinSpool.SetDefaultPrinter(printerName);
            }
            if (newPrinter.pDevMode != IntPtr.Zero) {
                Marshal.FreeHGlobal(newPrinter.pDevMode);
            }
            if (pInfo != IntPtr.Zero) {
                Marshal.FreeHGlobal(pInfo);
            }
        }

        /// <summary>
        /// Builds a DEVMODE from the GlobalDeviceMode or LocalDeviceMode child and applies it with
        /// SetPrinter at level 8 (global defaults) or level 9 (per-user defaults). It returns
        /// silently when that child is absent. On failure it logs the same FailedSetPrinter message
        /// as level 2.
        /// </summary>
        protected void ApplyPrinterDevMode(XmlElement printer, IntPtr printerHandle, string printerName,
                                           bool globalDefaults) {
            XmlNode devModeRootNode = printer.SelectSingleNode(globalDefaults ? GlobalDeviceMode : LocalDeviceMode);
            if (devModeRootNode == null) {
                return;
            }
            var additionalBytes = new byte[0];
            // dmSize is the managed struct's marshaled size. Driver-specific bytes are not counted
            // in it; they are counted separately in dmDriverExtra.
            var devMode = new DEV_MODE_PRINTERS_ME_NT {
                                                          dmSize = (ushort)Marshal.SizeOf(typeof(DEV_MODE_PRINTERS_ME_NT)),
                                                          dmSpecVersion = 0x401
                                                      };
            XmlNode deviceNameNode = devModeRootNode.SelectSingleNode(Name);
            devMode.dmDeviceName = deviceNameNode == null ? null : deviceNameNode.InnerText;
            XmlNode driverVersionNode = devModeRootNode.SelectSingleNode(DriverVersion);
            devMode.dmDriverVersion = driverVersionNode == null
                                          ? (ushort)0
                                          : (ushort)SettingsConverter.ConvertToNumber(driverVersionNode.InnerText);
            XmlNode deviceSpecificBytesNode = devModeRootNode.SelectSingleNode(DeviceSpecificBytes);
            if (deviceSpecificBytesNode == null) {
                devMode.dmDriverExtra = 0;
            } else {
                // The decoded device-specific bytes are appended directly after the struct when
                // the buffer is built, and dmDriverExtra records how many there are.
                additionalBytes = SettingsConverter.ConvertToByteArray(deviceSpecificBytesNode.InnerText);
                devMode.dmDriverExtra = (ushort)additionalBytes.Length;
            }
            XmlNode orientationNode = devModeRootNode.SelectSingleNode(Orientation);
            if (orientationNode != null) {
                // orientation DEVMODE field
                devMode.dmFields |= 0x1;
                // Each element that is present sets its own bit in dmFields, so only supplied
                // fields are marked as valid. For example, Orientation plus Copies gives 0x1 |
                // 0x100 = 0x101. Numbers are cast to short, so out-of-range values keep only their
                // low 16 bits.
                devMode.dmOrientation = (short)SettingsConverter.ConvertToNumber(orientationNode.InnerText);
            }
            XmlNode paperSizeNode = devModeRootNode.SelectSingleNode(PaperSize);
            if (paperSizeNode != null) {
                // paper size DEVMODE field
                devMode.dmFields |= 0x2;
                devMode.dmPaperSize = (short)SettingsConverter.ConvertToNumber(paperSizeNode.InnerText);
            }
            XmlNode paperLengthNode = devModeRootNode.SelectSingleNode(PaperLength);
            if (paperLengthNode != null) {
                // paper length DEVMODE field
                devMode.dmFields |= 0x4;
                devMode.dmPaperLength = (short)SettingsConverter.ConvertToNumber(paperLengthNode.InnerText);
            }
            XmlNode paperWidthNode = devModeRootNode.SelectSingleNode(PaperWidth);
            if (paperWidthNode != null) {
                // paper width DEVMODE field
                devMode.dmFields |= 0x8;
                devMode.dmPaperWidth = (short)SettingsConverter.ConvertToNumber(paperWidthNode.InnerText);
            }
            XmlNode scaleNode = devModeRootNode.SelectSingleNode(Scale);
            if (scaleNode != null) {
                // scale DEVMODE field
                devMode.dmFields |= 0x10;
                devMode.dmScale = (short)SettingsConverter.ConvertToNumber(scaleNode.InnerText);
            }
            XmlNode copiesNode = devModeRootNode.SelectSingleNode(Copies);
            if (copiesNode != null) {
                // copies DEVMODE field
                devMode.dmFields |= 0x100;
                devMode.dmCopies = (short)SettingsConverter.ConvertToNumber(copiesNode.InnerText);
            }
            XmlNode defaultSourceNode = devModeRootNode.SelectSingleNode(DefaultSource);
            if (defaultSourceNode != null) {
                // default source DEVMODE field
                devMode.dmFields |= 0x200;
                devMode.dmDefaultSource = (short)SettingsConverter.ConvertToNumber(defaultSourceNode.InnerText);
            }
            XmlNode printQualityNode = devModeRootNode.SelectSingleNode(PrintQuality);
            if (printQualityNode != null) {
                // print quality DEVMODE field
                devMode.dmFields |= 0x400;
                devMode.dmPrintQuality = (short)SettingsConverter.ConvertToNumber(printQualityNode.InnerText);
            }
            XmlNode colorNode = devModeRootNode.SelectSingleNode(Color);
            if (colorNode != null) {
                // color DEVMODE field
                devMode.dmFields |= 0x800;
                devMode.dmColor = (short)SettingsConverter.ConvertToNumber(colorNode.InnerText);
            }
            XmlNode duplexNode = devModeRootNode.SelectSingleNode(Duplex);
            if (duplexNode != null) {
                // duplex DEVMODE field
                devMode.dmFields |= 0x1000;
                devMode.dmDuplex = (short)SettingsConverter.ConvertToNumber(duplexNode.InnerText);
            }
            XmlNode yResolutionNode = devModeRootNode.SelectSingleNode(YResolution);
            if (yResolutionNode != null) {
                // y resolution DEVMODE field
                devMode.dmFields |= 0x2000;
                devMode.dmYResolution = (short)SettingsConverter.ConvertToNumber(yResolutionNode.InnerText);
            }
            XmlNode tTOptionNode = devModeRootNode.SelectSingleNode(TTOption);
            if (tTOptionNode != null) {
                // true type option DEVMODE field
                devMode.dmFields |= 0x4000;
                devMode.dmTTOption = (short)SettingsConverter.ConvertToNumber(tTOptionNode.InnerText);
            }
            XmlNode collateNode = devModeRootNode.SelectSingleNode(Collate);
            if (collateNode != null) {
                // collate DEVMODE field
                devMode.dmFields |= 0x8000;
                devMode.dmCollate = (short)SettingsConverter.ConvertToNumber(collateNode.InnerText);
            }
            XmlNode formNameNode = devModeRootNode.SelectSingleNode(FormName);
            if (formNameNode != null) {
                // form name DEVMODE field
                devMode.dmFields |= 0x10000;
                // The form name is assigned as a string; any length limit is applied by the
                // struct's marshaling when StructureToPtr runs.
                devMode.dmFormName = formNameNode.InnerText;
            }
            XmlNode logPixelsNode = devModeRootNode.SelectSingleNode(LogPixels);
            if (logPixelsNode != null) {
                // log pixels DEVMODE field
                devMode.dmFields |= 0x20000;
                devMode.dmLogPixels = (short)SettingsConverter.ConvertToNumber(logPixelsNode.InnerText);
            }
            XmlNode bitsPerPelNode = devModeRootNode.SelectSingleNode(BitsPerPel);
            if (bitsPerPelNode != null) {
                // bits per pel DEVMODE field
                devMode.dmFields |= 0x40000;
                // From here on the fields are unsigned 32-bit, so values are cast to uint instead
                // of short.
                devMode.dmBitsPerPel = (uint)SettingsConverter.ConvertToNumber(bitsPerPelNode.InnerText);
            }
            XmlNode pelsWidthNode = devModeRootNode.SelectSingleNode(PelsWidth);
            if (pelsWidthNode != null) {
                // pels width DEVMODE field
                devMode.dmFields |= 0x80000;
                devMode.dmPelsWidth = (uint)SettingsConverter.ConvertToNumber(pelsWidthNode.InnerText);
            }
            XmlNode pelsHeightNode = devModeRootNode.SelectSingleNode(PelsHeight);
            if (pelsHeightNode != null) {
                // pels height DEVMODE field
                devMode.dmFields |= 0x100000;
                devMode.dmPelsHeight = (uint)SettingsConverter.ConvertToNumber(pelsHeightNode.InnerText);
            }
            XmlNode nupNode = devModeRootNode.SelectSingleNode(Nup);
            if (nupNode != null) {
                // nup DEVMODE field
                devMode.dmFields |= 0x40;
                devMode.dmNup = (uint)SettingsConverter.ConvertToNumber(nupNode.InnerText);
            }
            XmlNode iCMMethodNode = devModeRootNode.SelectSingleNode(ICMMethod);
            if (iCMMethodNode != null) {
                // icm method DEVMODE field
                devMode.dmFields |= 0x800000;
                devMode.dmICMMethod = (uint)SettingsConverter.ConvertToNumber(iCMMethodNode.InnerText);
            }
            XmlNode iCMIntentNode = devModeRootNode.SelectSingleNode(ICMIntent);
            if (iCMIntentNode != null) {
                // icm intent DEVMODE field
                devMode.dmFields |= 0x1000000;
                devMode.dmICMIntent = (uint)SettingsConverter.ConvertToNumber(iCMIntentNode.InnerText);
            }
            XmlNode mediaTypeNode = devModeRootNode.SelectSingleNode(MediaType);
            if (mediaTypeNode != null) {
                // media type DEVMODE field
                devMode.dmFields |= 0x2000000;
                devMode.dmMediaType = (uint)SettingsConverter.ConvertToNumber(mediaTypeNode.InnerText);
            }
            XmlNode ditherTypeNode = devModeRootNode.SelectSingleNode(DitherType);
            if (ditherTypeNode != null) {
                // dither type DEVMODE field
                devMode.dmFields |= 0x4000000;
                devMode.dmDitherType = (uint)SettingsConverter.ConvertToNumber(ditherTypeNode.InnerText);
            }

            // The buffer holds the struct followed by the driver-specific bytes. With dmSize S and
            // 4 extra bytes, S + 4 bytes are allocated, the struct fills offsets 0 to S - 1, and
            // the extra bytes are copied starting at offset S. With no extra bytes, the copy
            // writes nothing.
            IntPtr pDevModePlus = Marshal.AllocHGlobal(devMode.dmSize + additionalBytes.Length);
            Marshal.StructureToPtr(devMode, pDevModePlus, false);
            Marshal.Copy(additionalBytes, 0, new IntPtr(pDevModePlus.ToInt64() + devMode.dmSize), additionalBytes.Length);
            IntPtr pInfo = IntPtr.Zero;
            // PRINTER_INFO_8 and PRINTER_INFO_9 each hold just the device mode pointer. The level
            // passed to SetPrinter below must match the struct chosen here.
            if (globalDefaults) {
                var devModeInfo = new PRINTER_INFO_8 { pDevMode = pDevModePlus };
                pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PRINTER_INFO_8)));
                Marshal.StructureToPtr(devModeInfo, pInfo, false);
            } else {
                var devModeInfo = new PRINTER_INFO_9 { pDevMode = pDevModePlus };
                pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PRINTER_INFO_9)));
                Marshal.StructureToPtr(devModeInfo, pInfo, false);
            }
            bool returnValue = WinSpool.SetPrinter(printerHandle, (uint)(globalDefaults ? 8 : 9), pInfo, 0);
            if (!returnValue) {
                var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
                Log.Instance.LogItem(string.Format(resources.GetString("FailedSetPrinter"), printerName,
                                                   Kernel32.FormatMessage((uint)Marshal.GetLastWin32Error())),
                                     Log.LogLevel.Error);
            }
            // Both buffers are released after the call whether or not SetPrinter succeeded.
            Marshal.FreeHGlobal(pDevModePlus);
            Marshal.FreeHGlobal(pInfo);
        }

        /// <summary>
        /// Translates a recorded driver name to the name used by the current system, using the
        /// printer upgrade INF files in the Windows inf folder. It returns the input unchanged when
        /// there is no mapping.
        /// </summary>
        protected string MapDriver(string driver, bool cameFrom9x, bool cameFromNT4) {
            // The map is built once and kept in a static field. cameFrom9x and cameFromNT4
            // therefore affect only the first call; later calls only look up names.
            if (s_driverMap == null) {
                s_driverMap = new Hashtable();
                if (cameFrom9x || cameFromNT4) {
                    string printUpgradeFile =
                        PathEx.Combine(
                            PathEx.Combine(PathEx.GetDirectoryName(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System)),
                                           "inf"), "prtupg9x.inf");
                    // On this early return the empty map is already stored in the static field, so
                    // every later call skips building and returns its input unchanged.
                    if (!FileEx.Exists(printUpgradeFile)) {
                        return driver; // fail
                    }
                    IniDocument spclMapDoc = null;
                    try {
                        // The INF file is parsed as a non-case-sensitive INI document, so the
                        // section-name checks below match regardless of case.
                        spclMapDoc = new IniDocument(printUpgradeFile, IniFileType.NonCaseSensitive);
                    } catch (IniException) {
                        return driver;
                    }
                    IniSection section = null;
                    // The source platform picks a single section: "Printer Driver Mapping" for 9x,
                    // or "Printer Driver Mapping WINNT" otherwise.
                    if (cameFrom9x) {
                        if (spclMapDoc.Sections.ContainsSection((CaseInsensitiveString)"Printer Driver Mapping")) {
                            section = spclMapDoc.Sections[(CaseInsensitiveString)"Printer Driver Mapping"];
                        }
                    } else if (spclMapDoc.Sections.ContainsSection((CaseInsensitiveString)"Printer Driver Mapping WINNT")) {
                        section = spclMapDoc.Sections[(CaseInsensitiveString)"Printer Driver Mapping WINNT"];
                    }
                    if (section != null) {
                        for (int i = 0; i < section.ItemCount; i++) {
                            IniItem item = section.GetItem(i);
                            if (item.Value != null) {
                                // Surrounding quotes are trimmed from both the name and the value.
                                // Entries without a value are skipped, and a repeated name
                                // overwrites the earlier entry.
                                s_driverMap[item.Name.Trim('\"')] = item.Value.Trim('\"');
                            }
                        }
                    }
                }
                // The inf folder sits beside the system folder: for a system folder of
                // C:\Windows\System32, this resolves to C:\Windows\inf\printupg.inf.
                string infFile =
                    PathEx.Combine(
                        PathEx.Combine(PathEx.GetDirectoryName(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System)), "inf"),
                        "printupg.inf");
                if (!FileEx.Exists(infFile)) {
                    return driver; // fail;
                }
                IniDocument doc = null;
                try {
                    doc = new IniDocument(infFile, IniFileType.NonCaseSensitive);
                } catch (IniException) {
                    return driver;
                }
                // Every section except Version, Excluded Driver Files and Strings is read. Entries
                // added here replace same-named entries taken from prtupg9x.inf.
                foreach (DictionaryEntry kvp in doc.Sections) {
                    var section = (IniSection)kvp.Value;
                    if (section.Name == "Version" || section.Name == "Excluded Driver Files" || section.Name == "Strings") {
                        continue;
                    }
                    for (int i = 0; i < section.ItemCount; i++) {
                        IniItem item = section.GetItem(i);
                        if (item.Value != null) {
                            // Only the text before the first comma is kept: a value of "\"New
                            // Driver\",x,y" maps to New Driver.
                            string[] splitValue = item.Value.Split(new[] { ',' }, 2);
                            if (splitValue.Length > 0) {
                                s_driverMap[item.Name.Trim('\"')] = splitValue[0].Trim('\"');
                            }
                        }
                    }
                }
            }
            // The Hashtable uses the default string comparer, so the lookup is case-sensitive even
            // though the INF files were parsed without case sensitivity.
            if (s_driverMap.Contains(driver)) {
                return (string)s_driverMap[driver];
            }
            return driver;
        }

        /// <summary>
        /// Returns true if the driver is already installed or an install was started. The
        /// installed-driver list is fetched once and cached in s_printerDrivers.
        /// </summary>
        protected bool InstallDriverIfNecessary(string driver) {
            bool found = false;
            if (s_printerDrivers == null) {
                s_printerDrivers = new ArrayList();
                s_printerDrivers.AddRange(GetPrinterDrivers());
            }
            foreach (DRIVER_INFO_1 localDriver in s_printerDrivers) {
                // Driver names are compared with an exact, case-sensitive string match.
                if (localDriver.pName == driver) {
                    found = true;
                    break;
                }
            }
            return found || InstallDriver(driver);
        }

        /// <summary>
        /// Installs a driver only if DriverToInfMap has an INF for it; otherwise it returns false,
        /// and AddLocalPrinter logs the failure.
        /// </summary>
        protected bool InstallDriver(string driver) {
            if (!DriverToInfMap.ContainsKey(driver)) {
                return false;
            }
            var resources = new Resources("DesktopPlugin.MyResources", GetType().Assembly);
            Progress.Instance.Step(string.Format(resources.GetString("InstallingPrinterDriver"), driver));
            var launcher = new ExternalProcessLauncher { Executable = "rundll32" };
            // For driver X with INF path C:\d\x.inf, the arguments become:
            // printui.dll,PrintUIEntry /ia /f "C:\d\x.inf" /m "X".
            launcher.Arguments = string.Format("printui.dll,PrintUIEntry /ia /f \"{0}\" /m \"{1}\"", ((InfData)DriverToInfMap[driver]).infPath, driver);
            launcher.LaunchProcess();
            // The driver is recorded in the cache so later printers with the same driver don't
            // start another install. The method then returns true without looking at the process
            // result.
            if (s_printerDrivers != null) {
                var newDriver = new DRIVER_INFO_1 { pName = driver };
                s_printerDrivers.Add(newDriver);
            }
            return true;
        }

        /// <summary>
        /// Returns true if a print processor with this name is installed or could be added. The
        /// list is fetched once into s_printProcessors and matched case-insensitively.
        /// </summary>
        protected bool InstallPrintProcessorIfNecessary(CaseInsensitiveString printProcessor, string driver) {
            bool found = false;
            if (s_printProcessors == null) {
                s_printProcessors = new ArrayList();
                s_printProcessors.AddRange(GetPrintProcessors());
            }
            foreach (PRINTPROCESSOR_INFO_1 localPrintProcessor in s_printProcessors) {
                if ((CaseInsensitiveString)localPrintProcessor.pName == printProcessor) {
                    found = true;
                    break;
                }
            }
            return found || InstallPrintProcessor((string)printProcessor, driver);
        }

        /// <summary>
        /// Registers a print processor under the given name by trying, one at a time, the files
        /// already in the spooler's print processor directory. It returns true only when
        /// AddPrintProcessor accepts one of them.
        /// </summary>
        protected bool InstallPrintProcessor(string printProcessor, string driver) {
            bool complete = false;
            uint bytesNeeded;
            // The first call passes no buffer, only to learn the required size; the real call
            // follows only when it fails with that specific error and reports a positive size.
            bool returnValue = WinSpool.GetPrintProcessorDirectory(null, null, 1, IntPtr.Zero, 0, out bytesNeeded);
            int error = Marshal.GetLastWin32Error();
            // 0x7A - The data area passed to a system call is too small error
            if (!returnValue && error == 122 && bytesNeeded > 0) {
                IntPtr pDirectory = Marshal.AllocHGlobal((int)bytesNeeded);
                returnValue = WinSpool.GetPrintProcessorDirectory(null, null, 1, pDirectory, bytesNeeded, out bytesNeeded);
                if (returnValue) {
                    // The directory is read back as a null-terminated string using the platform's
                    // default character set.
                    string directory = Marshal.PtrToStringAuto(pDirectory);
                    if (Directory.Exists(directory)) {
                        // Each file name in the directory is offered in turn as the processor's
                        // DLL, and the first one the spooler accepts ends the loop. An empty or
                        // missing directory leaves complete false.
                        foreach (var file in Directory.GetFiles(directory)) {
                            returnValue = WinSpool.AddPrintProcessor(null, null, PathEx.GetFileName(file), printProcessor);
                            if (returnValue) {
                                complete = true;
                                break;
                            }
                        }
                    }
                }
                Marshal.FreeHGlobal(pDirectory);
            }
            // The cache is updated only after a successful registration, so a failed attempt is
            // retried for the next printer that names the same processor.
            if (complete && s_printProcessors != null) {
                var newPrintProcessor = new PRINTPROCESSOR_INFO_1 { pName = printProcessor };
                s_printProcessors.Add(newPrintProcessor);
            }
            return complete;
        }
    }
}
