/*
 * Converts a machine's network configuration to XML and back for a settings-migration package.
 * Each public Extract method records the current state of one setting, and the matching Insert
 * method reads that record and applies it on the target machine. The void Extract / object[]
 * Insert pairs build and parse their own XML under options.outputParent and options.theValues. The
 * TransformOptions pairs pass a single value through or work by side effect. The settings covered
 * are network shares, RAS phonebooks, per-adapter TCP/IP settings, DNS, WINS, IP filtering and
 * computer name or domain membership, reached through WMI's Win32_NetworkAdapterConfiguration, the
 * registry, RAS and Netapi32. Lists use a nested container / Name_item / Name shape that
 * AddWMIElement writes and GetWMIList reads, so both sides must keep identical element names.
 */
namespace NetworkPlugin
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Management;
	using System.Runtime.InteropServices;
	using System.ServiceProcess;
	using System.Threading;
	using System.Xml;
	using Users;
	using Tortaza;
	using Tortaza.PInvoke;
	using Tortaza.PInvoke.Structs;
	using SettingsPackageLib;
	using TortazaManagedWrapper;

	/// <summary>
	/// This class holds any 'processor' names, which are converted from your Package's Settings,
	/// to be applied it a nice and easy way.
	/// Note: The processor names are the 'Types' of the Setting as given in your Package's editor.
	/// Processors can also be used to find non-registry settings as well.
	/// Also, the processor method implementations are found based upon reflection on the Method
	/// names (which should be descriptive).
	/// Insert normally returns the output HKLM and HKCUs of the Package, which can modify
	/// and return values or return null.
	/// </summary>
	public class NetworkProcessor : SettingsPackageLib.ITransform, SettingsPackageLib.IProcessor
	{
		/// <summary>
		/// Key names inside the share definition string, also used as XML element names on extract
		/// and looked up again on insert. Type also serves as the attribute that records each
		/// element's value type.
		/// </summary>
		private const string CSCFlags = "CSCFlags";
		private const string MaxUses = "MaxUses";
		private const string Path = "Path";
		private const string Permissions = "Permissions";
		private const string Remark = "Remark";
		private const string Type = "Type";
		private const string Printer = "Printer";
		/// <summary>
		/// Share-string codes for the Type key. Extract maps "1" to Printer and any other code to
		/// Folder, and SharePointInsert maps the names back to these codes.
		/// </summary>
		private const string PrinterValue = "1";
		private const string Folder = "Folder";
		private const string FolderValue = "0";
		private const string Security = "Security";

		/// <summary>
		/// Element names written by NameAndMembershipExtract and read by NameAndMembershipInsert.
		/// DomainType holds either Domain or Workgroup.
		/// </summary>
		private const string ComputerName = "ComputerName";
		private const string DomainName = "DomainName";
		private const string DomainType = "DomainType";
		private const string Domain = "Domain";
		private const string Workgroup = "Workgroup";

		/// <summary>
		/// Well-known NetJoinDomain option bits, combined in NameAndMembershipInsert. For example,
		/// join, create and if-joined give 0x23; adding ignore-unsupported gives 0x10000023.
		/// ComputerNamePhysicalDnsHostname is the name-format value passed to SetComputerNameEx.
		/// </summary>
		private const int NETSETUP_JOIN_DOMAIN = 0x00000001;
		private const int NETSETUP_ACCT_CREATE = 0x00000002;
		private const int NETSETUP_DOMAIN_JOIN_IF_JOINED = 0x00000020;
		private const int NETSETUP_IGNORE_UNSUPPORTED_FLAGS = 0x10000000;
		private const int ComputerNamePhysicalDnsHostname = 5;

		public NetworkProcessor()
		{}
		
		//*********************************************************************

		public void SharePointExtract(ProcessorExtractOptions options)
		{
			// Exactly two values are required and the first (the share definition) must be
			// present. Otherwise nothing is written and the setting is left out of the output.
			if ((options.theValues.Length != 2) || (options.theValues[0] == null))
				return;
			
			// All new elements must come from the output parent's own document so they can be
			// appended under it.
			XmlDocument owner = options.outputParent.OwnerDocument;
			
			// A single element named after the setting holds every parsed key, so SharePointInsert
			// can find each one with SelectSingleNode by key name.
			XmlElement element1 = owner.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(element1);

			// There should just be two values: a string of CSCFlags, MaxUses, Path, Permissions, Remark, and Type,
			// and the security (which may be null)
			string[] keyValues = Tortaza.SettingsConverter.ConvertToString(options.theValues[0]).Split('\n');
			// Defaults to not-a-folder, so a definition with no Type line never triggers the ACL
			// capture below.
			bool isFolder = false;
			string path = string.Empty;
			foreach (string line in keyValues)
			{
				// Lines take the form "Key=Value". A line without '=', or whose value itself
				// contains '=', splits into a count other than two and is skipped. Unknown keys
				// are skipped as well.
				string[] keyValue = line.Split('=');
				if (keyValue.Length == 2)
				{
					if (keyValue[0] == CSCFlags)
					{
						XmlElement element2 = owner.CreateElement(CSCFlags);
						element2.InnerText = keyValue[1];
						element2.SetAttribute(Type, typeof(int).Name);
						element1.AppendChild(element2);
					}
					else if (keyValue[0] == MaxUses)
					{
						XmlElement element3 = owner.CreateElement(MaxUses);
						element3.InnerText = keyValue[1];
						element3.SetAttribute(Type, typeof(int).Name);
						element1.AppendChild(element3);
					}
					else if ( keyValue[0] == Path )
					{
						XmlElement element4 = owner.CreateElement(Path);
						element4.InnerText = keyValue[1];
						element4.SetAttribute(Type, typeof(string).Name);
						element1.AppendChild(element4);
						// The path is kept for the folder-security step after the loop, so Path
						// may appear before or after Type in the string.
						path = keyValue[1];
					}
					else if ( keyValue[0] == Permissions )
					{
						XmlElement element5 = owner.CreateElement(Permissions);
						element5.InnerText = keyValue[1];
						element5.SetAttribute(Type, typeof(int).Name);
						element1.AppendChild(element5);
					}
					else if ( keyValue[0] == Remark )
					{
						XmlElement element6 = owner.CreateElement(Remark);
						element6.InnerText = keyValue[1];
						element6.SetAttribute(Type, typeof(string).Name);
						element1.AppendChild(element6);
					}
					else if ( keyValue[0] == Type )
					{
						XmlElement element7 = owner.CreateElement(Type);
						// "Type=1" writes Printer. "Type=0" or any other code writes Folder and
						// marks the share as a folder.
						if (keyValue[1] == PrinterValue)
						{
							element7.InnerText = Printer;
							isFolder = false;
						}	
						else
						{
							element7.InnerText = Folder;
							isFolder = true;
						}
						element7.SetAttribute(Type, typeof(string).Name);
						element1.AppendChild(element7);
					}
				}
			}
			// Needs both a folder type and a non-empty Path. A printer share, or a share without
			// Path, stores no directory ACLs.
			if (isFolder && path.Length != 0)
			{
				// If this is a folder, store the ACLs on the directory, as this is how they're visually represented.
				options.pnp.AddSecurityInformationIgnoreInheritance(path);
			}

			// The second value is optional. When it is null, no Security element is written and
			// SharePointInsert falls back to the default share security.
			if (options.theValues[1] != null)
			{
				XmlElement element8 = owner.CreateElement(Security);
				element8.InnerText = Tortaza.SettingsConverter.ConvertToString(options.theValues[1]);
				// The attribute records the runtime type name of the security value, unlike the
				// fixed int/string attributes used for the other children.
				element8.SetAttribute(Type, options.theValues[1].GetType().Name);
				element1.AppendChild(element8);
			}
		}

		//*********************************************************************

		public object[] SharePointInsert(ProcessorInsertOptions options)
		{
			// Rebuilds the newline-separated share string in a fixed order (CSCFlags, MaxUses,
			// Path, Permissions, Remark, Type) and substitutes defaults for missing elements. If
			// only Path is present, the result is
			// "CSCFlags=0\nMaxUses=4294967295\nPath=...\nPermissions=0\nRemark=\nType=0\n".
			XmlElement values = options.theValues;
			string keyValues = string.Empty;
			XmlNode element1 = values.SelectSingleNode(CSCFlags);
			if (element1 == null)
				keyValues += "CSCFlags=0\n";
			else
				keyValues += string.Format("CSCFlags={0}\n", element1.InnerText);
			
			XmlNode element2 = values.SelectSingleNode(MaxUses);
			if (element2 == null)
				keyValues += "MaxUses=4294967295\n";
			else
				keyValues += string.Format("MaxUses={0}\n", element2.InnerText);
			
			XmlNode element3 = values.SelectSingleNode(Path);
			// Path is the only mandatory element. Without it the whole share is dropped by
			// returning null.
			if (element3 == null)
				return null;

			// First translate the folder, then update the InnerText so it knows where to go.
			string originalPath = element3.InnerText;
			// Two copies are kept. The original path is the key under which extract captured the
			// ACLs, and the translated path is where they are applied on this machine.
			string translatedPath = element3.InnerText;
			// TranslateFolder rewrites translatedPath in place through the ref parameter, so
			// originalPath keeps the source value.
			options.pathDictionary.TranslateFolder(ref translatedPath);
			keyValues += string.Format("Path={0}\n", translatedPath);

			try
			{
				// Note: This may or may not be a path; possibly a GUID style network printer name
				System.IO.Directory.CreateDirectory(translatedPath);
				// Applies the ACLs captured for the source path to the translated path. This runs
				// only after the directory exists.
				options.pnp.GetSecurityInformationUsingNamedSecurity(originalPath, translatedPath);
			}
			catch
			{
				// Any failure creating the directory or applying its security drops the share,
				// rather than creating it without its ACLs.
				return null;
			}

			XmlNode element4 = values.SelectSingleNode(Permissions);
			if (element4 == null)
				keyValues += "Permissions=0\n";
			else
				keyValues += string.Format("Permissions={0}\n", element4.InnerText);
			
			XmlNode element5 = values.SelectSingleNode(Remark);
			if (element5 == null)
				keyValues += "Remark=\n";
			else
				keyValues += string.Format("Remark={0}\n", element5.InnerText);
			
			XmlNode element6 = values.SelectSingleNode(Type);
			if (element6 == null)
				keyValues += "Type=0\n";
			else
				keyValues += string.Format("Type={0}\n", element6.InnerText == Printer ? PrinterValue : FolderValue);

			XmlNode element7 = values.SelectSingleNode(Security);
			object newSecurity;
			// With no stored security, the second element of the result comes from the server
			// service's default-security registry value instead.
			if (element7 == null)
			{
				// This means it isn't necessary to specify a named security model as its the normal OS default
				RegistryKeyEx key = RegistryEx.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\lanmanserver\DefaultSecurity", false);
				newSecurity = key.GetValue("SrvsvcShareFileInfo");
				// The key is closed right after the single read because it is not used again.
				key.Close();
			}
			else
				newSecurity = element7.InnerText;

			// The pair mirrors the two values SharePointExtract receives: the share string first,
			// then the security.
			return new object[] { keyValues, newSecurity };
		}

		//*********************************************************************

		public object LogIfSimpleFileSharingExtract(TransformOptions options)
		{
			// Passes the stored value through unchanged. The check happens only on insert, against
			// the target machine.
			return options.theValue;
		}

		//*********************************************************************

		public object LogIfSimpleFileSharingInsert(TransformOptions options)
		{
			// Warns only on XP or later, and only when the value converts to true. The value is
			// returned unchanged either way, so the warning never blocks the setting.
			if (WindowsVersion.OSisThisVersion(WindowsVersion.EWindowsVersion.eWindowsXPOrLater))
			{
				bool enabled = SettingsConverter.ConvertToBool(options.theValue);
				if (enabled)
				{
					Log.Instance.LogLocalized("SettingsPackageNeutralizer.MyResources.EnablingSimpleFileSharingWarning",
						options.variables, Log.LogLevel.eWarning);
				}
			}

			return options.theValue;
		}

		//*********************************************************************

		public object ResetFileServerExtract(TransformOptions options)
		{
			// Nothing is stored. The Insert side runs purely for its side effect on the target
			// machine.
			return null;
		}

		//*********************************************************************

		public object ResetFileServerInsert(TransformOptions options)
		{
			// Only execute this on NT platforms as this is a service
			if (EnvironmentEx.OSVersion.Platform == PlatformID.Win32NT)
			{
				// Don't try to do this unless the user has permissions to actually do it.
				if (User.CurrentUserIsAdmin() || User.CurrentUserIsPowerUser())
				{
					// Reference: http://support.microsoft.com/default.aspx?scid=kb;EN-US;823596
					// This is required because Windows worked around some bugs, such as reading a file where the
					// user had just written a file, IP address changes and Server Message Block (SMB) signing
					// requirements changing (lmserver without a service restart caches the file containers
					// used by user sessions and disk objects, and these changes to SMB don't allow lmserver
					// to update these caches easily)
					// What we're going to do is: 
					// 1) Store a list of all the dependant services that are running.
					// 2) Stop the controller.
					// 3) Once stopped, start it back up again.
					// 4) If any of the previously identified services aren't running, start 'em back up.
					
					// Find out if its necessary to do this
					ServiceController controller = new ServiceController("lanmanserver");
					// The restart happens only if the server service is running or starting. A
					// stopped or stopping service is left alone and nothing else runs.
					if ((controller.Status != ServiceControllerStatus.Stopped) &&
						(controller.Status != ServiceControllerStatus.StopPending))
					{
						// Holds only the dependents that were running beforehand, so the final
						// loop restarts just those and leaves previously stopped ones stopped.
						ArrayList controllers = new ArrayList();
						foreach (ServiceController dépendant in controller.DependentServices)
						{
							if ((dépendant.Status != ServiceControllerStatus.Stopped) &&
								(dépendant.Status != ServiceControllerStatus.StopPending))
							{
								controllers.Add(dépendant);
								// Stop is called only on running dependents. The wait below still
								// covers every dependent, including ones that were already
								// stopped.
								dépendant.Stop();
							}
							try
							{
								// Each dependent is given up to two minutes. A timeout returns at
								// once, leaving already stopped dependents stopped and the server
								// itself untouched.
								dépendant.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 2, 0));
							}
							catch (System.ServiceProcess.TimeoutException)
							{
								return null;
							}
						}
						// The server is stopped only after every dependent has reached Stopped,
						// because the loop above must finish first.
						controller.Stop();
						try
						{
							controller.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 2, 0));
						}
						catch (System.ServiceProcess.TimeoutException)
						{
							return null;
						}
						// From here on, any timeout returns without restarting the recorded
						// dependents.
						controller.Start();
						try
						{
							controller.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 2, 0));
						}
						catch (System.ServiceProcess.TimeoutException)
						{
							return null;
						}

						foreach (ServiceController dépendant in controllers)
						{
							// Refresh is needed because ServiceController caches Status. Without
							// it, the value read before the server restart would be tested.
							dépendant.Refresh();
							if ((dépendant.Status != ServiceControllerStatus.Running) &&
								(dépendant.Status != ServiceControllerStatus.StartPending))
							{
								// Dependents already running or starting are skipped, for example
								// one that came back on its own when the server started.
								dépendant.Start();
								try
								{
									dépendant.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 2, 0));
								}
								catch (System.ServiceProcess.TimeoutException)
								{
									return null;
								}
							}
						}
					}
				}
			}	
			// Always returns null, so the caller cannot tell a completed restart from a timeout.
			return null;
		}

		//*********************************************************************

		public object NetworkOrNetworkPersistentExtract(TransformOptions options)
		{
			// This depends on the OS version
			if (EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows)
			{
				// Win32Windows (the 9x family) uses the Persistent subkey, and every other
				// platform uses the Network key itself. Extract and insert make the same choice,
				// so they agree on one machine.
				return @"HKCU\Network\Persistent";
			}
			else
			{
				return @"HKCU\Network";
			}
		}

		//*********************************************************************

		public object NetworkOrNetworkPersistentInsert(TransformOptions options)
		{
			// This depends on the OS version
			if (EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows)
			{
				// Same choice as NetworkOrNetworkPersistentExtract, made on the target machine.
				return @"HKCU\Network\Persistent";
			}
			else
			{
				return @"HKCU\Network";
			}
		}

		//*********************************************************************

		public object CheckIfValidDriveMappingExtract(TransformOptions options)
		{
			// Nothing to do
			return true;
		}

		//*********************************************************************

		public object CheckIfValidDriveMappingInsert(TransformOptions options)
		{
			// The drive letter comes from the "drives" symbol. A missing symbol, or anything other
			// than one character, returns false without logging.
			string drive = options.variables.GetSymbol("drives");
			bool valid = false;

			if ((drive != null) && (drive.Length == 1))
			{
				// Only a bare letter such as "Z" reaches this check; "Z:" fails the length test
				// above.
				valid = Drive.DriveIsValidMappedDriveTarget(drive);
				if (!valid)
				{
					// Use the stack to store the bad drive...
					options.variables.AddSymbol("badDrive", drive);
					Log.Instance.LogLocalized("SettingsPackageNeutralizer.MyResources.BadDriveMapping",
						options.variables, Log.LogLevel.eError);
				}
			}

			// Returned as a boolean so the caller can decide whether the mapping proceeds.
			return valid;
		}

		//*********************************************************************

		public object ConnectThisMappedDriveExtract(TransformOptions options)
		{
			// Nothing to do, but just in case...
			return null;
		}

		//*********************************************************************

		public object ConnectThisMappedDriveInsert(TransformOptions options)
		{
			// This *must* apply to the current user, so ignore other users...
			if (!string.Equals(options.variables["UserName"], options.variables["CurrentUser"], StringComparison.OrdinalIgnoreCase))
				return null;

			// Get inserted and mapping / path information
			KeyTree value = options.theValue as KeyTree;
			// The value is a KeyTree whose key is the drive letter and whose values include
			// RemotePath and optionally UserName. A mapping without RemotePath is skipped.
			KeyTree.Value remotePath = value.GetValue("RemotePath");
			if (remotePath != null)
			{
				// Set up the structure to perform the operation.
				var netResource = new NETRESOURCE();
				// Describes a connectable disk share. Only the local and remote names vary per
				// mapping, and a null lpProvider leaves the choice of network provider to the
				// system.
				netResource.dwType = Mpr.RESOURCETYPE_DISK;
				netResource.dwScope = Mpr.RESOURCE_GLOBALNET;
				netResource.dwDisplayType = Mpr.RESOURCEDISPLAYTYPE_SHARE;
				netResource.dwUsage = Mpr.RESOURCEUSAGE_CONNECTABLE;
				// Key "Z" becomes "Z:" and then goes through folder translation. Any trailing
				// separator is trimmed below so the local name stays in bare "Z:" form.
				string drive = value.Key + ":";
				options.pathDictionary.TranslateFolder(ref drive);
				netResource.lpLocalName = drive.TrimEnd(PathEx.DirectorySeparatorChar);
				netResource.lpRemoteName = (string) remotePath.Data;
				netResource.lpProvider = null;
	
				// This can potentially be null... (is null when the current user is going to migrate this,
				// so we're doing it for convenience.)
				string userName = string.Empty;
				KeyTree.Value val = value.GetValue("UserName");
				// Only a present UserName value is read. Without one, userName stays empty and
				// becomes null below.
				if (val != null)
					userName = (string) val.Data;
				// An empty name and "0" both mean no explicit account, so null makes the
				// connection use the current user's credentials.
				if (userName == string.Empty || userName == "0")
					userName = null;
				// CONNECT_UPDATE_PROFILE asks the system to remember the mapping in the user
				// profile. The password argument is null.
				Mpr.WNetAddConnection2A(ref netResource, null, userName, Mpr.CONNECT_UPDATE_PROFILE);
				// N.B. No need to check error for mapped drives since they are ephemeral in their current design
				// and we use a snapshot of the information to determine if its correct / there.
			}

			// Always null; the mapping itself is the result.
			return null;
		}

		//*********************************************************************

		public object AlternatePhoneNumbersExtract(TransformOptions options)
		{
			// For each value named "PhoneNumberN", the part after the 11-character prefix becomes
			// a subkey; for example, "PhoneNumber2" adds "2". Other values are ignored.
			KeyTree value = options.theValue as KeyTree;
			// The returned tree keeps the source key but holds no values, only the suffix subkeys.
			KeyTree migratingValue = new KeyTree(value.Key);

			foreach (KeyTree.Value val in value.Values)
			{
				if (val.Name.StartsWith("PhoneNumber"))
				{
					// Not a real KeyTree - just used as a convenient way to store a list of values
					migratingValue.AddSubKey(val.Name.Substring(11));
				}
			}

			return migratingValue;
		}

		//*********************************************************************

		public object AlternatePhoneNumbersInsert(TransformOptions options)
		{
			// Not user-modifyable
			return options.theValue;
		}

		//*********************************************************************

		public void PhonebooksExtract(ProcessorExtractOptions options)
		{
			// Writes one KeyTree element for the setting, with one "_item" child per phonebook.
			// The Name attribute is "Global" for the default phonebook or the full file path for a
			// per-user one.
			XmlDocument doc = options.outputParent.OwnerDocument;
			
			XmlElement type = doc.CreateElement(options.setting.Name);
			type.SetAttribute(Type, typeof(KeyTree).Name);
			options.outputParent.AppendChild(type);

			XmlElement phonebook = doc.CreateElement(options.setting.Name + "_item");
			phonebook.SetAttribute("Name","Global");
			type.AppendChild(phonebook);
			// A null path asks RasWrapper for the default phonebook, which is exported every time.
			StorePhonebooks(null, phonebook);

			// On 2000 or later, the per-user rasphone.pbk under Application Data is exported too,
			// but only if the file exists.
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
			{
				// There's no global phone book: Private applications can only store phonebooks in this path
				string path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData),
					@"Microsoft\Network\Connections\Pbk\rasphone.pbk");
				if (FileEx.Exists(path))
				{
					XmlElement element = doc.CreateElement(options.setting.Name + "_item");
					// The source path is stored as-is. PhonebooksInsert translates it for the
					// target profile.
					element.SetAttribute("Name", path);
					type.AppendChild(element);
					StorePhonebooks(path, element);
				}
			}
		}

		/// <summary>
		/// Wraps the RAS calls in Initialize/Uninitialize. The finally block keeps the two paired
		/// even when reading an entry throws.
		/// </summary>
		private void StorePhonebooks(string phonebookPath, XmlElement root)
		{
			try
			{
				Initializer.Initialize();
				var ras = new RasWrapper();
				// The Entry container is written even when the phonebook holds no entries, so
				// insert finds an empty list rather than nothing.
				XmlElement entries = root.OwnerDocument.CreateElement("Entry");
				entries.SetAttribute(Type, typeof(KeyTree).Name);
				root.AppendChild(entries);
				// A null result means no names were returned, and only the empty container is
				// left.
				string[] names = ras.GetRasEntryNames(phonebookPath);
				if (names != null)
				{
					foreach (string name in names)
					{
						XmlElement phonebook = root.OwnerDocument.CreateElement("Entry_item");
						phonebook.SetAttribute("Name", name);
						entries.AppendChild(phonebook);
						// The concrete class of the returned entry decides which field groups
						// follow.
						RasEntry entry = ras.GetRasEntryProperties(phonebookPath, name);

						// Check if its 9x, NT, 2K or XP+
						var entry9x = entry as RasEntry9x;
						// Each as-cast is tested independently, so an entry receives every group
						// whose type it can be cast to, not just one.
						if (entry9x != null)
						{
							AddElement(phonebook, "dwfOptions", entry9x.dwfOptions);
							AddElement(phonebook, "dwCountryID", entry9x.dwCountryID);
							AddElement(phonebook, "dwCountryCode", entry9x.dwCountryCode);
							AddElement(phonebook, "szAreaCode", entry9x.szAreaCode);
							AddElement(phonebook, "szLocalPhoneNumber", entry9x.szLocalPhoneNumber);
							// Each alternate number becomes a repeated element with the same name.
							// ApplyPhonebooks reads them back in document order.
							foreach (string altPhoneNumber in entry9x.alternatePhoneNumbers)
							{
								AddElement(phonebook, "alternatePhoneNumber", altPhoneNumber);
							}
							AddElement(phonebook, "ipaddr", entry9x.ipaddr);
							AddElement(phonebook, "ipaddrDns", entry9x.ipaddrDns);
							AddElement(phonebook, "ipaddrDnsAlt", entry9x.ipaddrDnsAlt);
							AddElement(phonebook, "ipaddrWins", entry9x.ipaddrWins);
							AddElement(phonebook, "ipaddrWinsAlt", entry9x.ipaddrWinsAlt);
							AddElement(phonebook, "dwFrameSize", entry9x.dwFrameSize);
							AddElement(phonebook, "dwfNetProtocols", entry9x.dwfNetProtocols);
							AddElement(phonebook, "dwFramingProtocol", entry9x.dwFramingProtocol);
							AddElement(phonebook, "szScript", entry9x.szScript);
							AddElement(phonebook, "szAutodialDll", entry9x.szAutodialDll);
							AddElement(phonebook, "szAutodialFunc", entry9x.szAutodialFunc);
							AddElement(phonebook, "szDeviceType", entry9x.szDeviceType);
							AddElement(phonebook, "szDeviceName", entry9x.szDeviceName);
							AddElement(phonebook, "szX25PadType", entry9x.szX25PadType);
							AddElement(phonebook, "szX25Address", entry9x.szX25Address);
							AddElement(phonebook, "szX25Facilities", entry9x.szX25Facilities);
							AddElement(phonebook, "szX25UserData", entry9x.szX25UserData);
							AddElement(phonebook, "dwChannels", entry9x.dwChannels);
						}

						var entryNT = entry as RasEntryNT;
						if (entryNT != null)
						{
							AddElement(phonebook, "dwSubEntries", entryNT.dwSubEntries);
							AddElement(phonebook, "dwDialMode", entryNT.dwDialMode);
							AddElement(phonebook, "dwDialExtraPercent", entryNT.dwDialExtraPercent);
							AddElement(phonebook, "dwDialExtraSampleSeconds", entryNT.dwDialExtraSampleSeconds);
							AddElement(phonebook, "dwHangUpExtraPercent", entryNT.dwHangUpExtraPercent);
							AddElement(phonebook, "dwHangUpExtraSampleSeconds", entryNT.dwHangUpExtraSampleSeconds);
							AddElement(phonebook, "dwIdleDisconnectSeconds", entryNT.dwIdleDisconnectSeconds);
						}

						var entry2K = entry as RasEntry2K;
						if (entry2K != null)
						{
							AddElement(phonebook, "dwType", entry2K.dwType);
							AddElement(phonebook, "dwEncryptionType", entry2K.dwEncryptionType);
							AddElement(phonebook, "dwCustomAuthKey", entry2K.dwCustomAuthKey);
							AddElement(phonebook, "guidId", entry2K.guidId);
							AddElement(phonebook, "szCustomDialDll", entry2K.szCustomDialDll);
							AddElement(phonebook, "dwVpnStrategy", entry2K.dwVpnStrategy);
						}

						var entryXP = entry as RasEntryXP;
						if (entryXP != null)
						{
							AddElement(phonebook, "dwfOptions2", entryXP.dwfOptions2);
							AddElement(phonebook, "dwfOptions3", entryXP.dwfOptions3);
							AddElement(phonebook, "szDnsSuffix", entryXP.szDnsSuffix);
							AddElement(phonebook, "dwTcpWindowSize", entryXP.dwTcpWindowSize);
							AddElement(phonebook, "szPrerequisitePbk", entryXP.szPrerequisitePbk);
							AddElement(phonebook, "szPrerequisiteEntry", entryXP.szPrerequisiteEntry);
							AddElement(phonebook, "dwRedialCount", entryXP.dwRedialCount);
							AddElement(phonebook, "dwRedialPause", entryXP.dwRedialPause);
						}
					}
				}
			}
			finally
			{
				Initializer.Uninitialize();
			}
		}

		private void AddElement(XmlElement parent, string name, object innerText)
		{
			// Null values produce no element, so on insert the new entry keeps its default for
			// that field.
			if (innerText != null)
			{
				XmlElement element = parent.OwnerDocument.CreateElement(name);
				element.InnerText = SettingsConverter.ConvertToString(innerText);
				parent.AppendChild(element);
			}
		}
		//*********************************************************************

		public object[] PhonebooksInsert(ProcessorInsertOptions options)
		{
			XmlElement phonebooks = options.theValues;

			// Older versions don't support anything other than the global phone book, so don't search for subsequent paths
			if (WindowsVersion.GetVersion() <= WindowsVersion.EWindowsVersion.eWindowsNTOrLater)
			{
				// On NT or older, every item, including a per-user one from a newer source, is
				// written to the default phonebook because no other path is used.
				foreach (XmlElement phonebookList in phonebooks.SelectNodes(options.setting.Name + "_item"))
				{
					ApplyPhonebooks(null, phonebookList);
				}
			}
			else
			{
				foreach (XmlElement phonebookList in phonebooks.SelectNodes(options.setting.Name + "_item"))
				{
					// On 2000 or later, "Global" goes to the default phonebook. Any other Name is
					// treated as a file path and translated for this machine before use.
					if (phonebookList.GetAttribute("Name") == "Global")
						ApplyPhonebooks(null, phonebookList);
					else
					{
						string phonebookPath = phonebookList.GetAttribute("Name");
						options.pathDictionary.TranslateFile(ref phonebookPath);
						ApplyPhonebooks(phonebookPath, phonebookList);
					}
				}
			}
			
			// Returns null; entries are written directly through RAS.
			return null;
		}

		/// <summary>
		/// Mirror of StorePhonebooks: reads each Entry_item, fills a fresh entry object and writes
		/// it under the item's Name. A missing Entry container returns early, and the finally block
		/// still uninitializes.
		/// </summary>
		private void ApplyPhonebooks(string phonebookPath, XmlElement root)
		{
			try
			{
				Initializer.Initialize();
				var ras = new RasWrapper();
				var entries = root.SelectSingleNode("Entry") as XmlElement;
				if (entries == null)
					return;
				foreach (XmlElement phonebook in entries.SelectNodes("Entry_item"))
				{
					// The Name attribute is the RAS entry name that SetRasEntryProperties creates
					// or overwrites.
					string name = phonebook.GetAttribute("Name");

					RasEntry entry;
					// The entry class is picked from the target machine's version, not the
					// source's. The field groups that get filled therefore depend on which of the
					// types below that object can be cast to.
					WindowsVersion.EWindowsVersion version = WindowsVersion.GetVersion();
					// Relies on the EWindowsVersion ordering: up to Millennium is the 9x family,
					// then NT, then 2000, and anything newer uses the XP entry type.
					if (version <= WindowsVersion.EWindowsVersion.eWindowsMillenniumEditionOrLater)
						entry = new RasEntry9x();
					else if (version == WindowsVersion.EWindowsVersion.eWindowsNTOrLater)
						entry = new RasEntryNT();
					else if (version == WindowsVersion.EWindowsVersion.eWindows2000OrLater)
						entry = new RasEntry2K();
					else
						entry = new RasEntryXP();

					// Check if its 9x, NT, 2K or XP+
					var entry9x = entry as RasEntry9x;
					if (entry9x != null)
					{
						GetElement(phonebook, "dwfOptions", ref entry9x.dwfOptions);
						GetElement(phonebook, "dwCountryID", ref entry9x.dwCountryID);
						GetElement(phonebook, "dwCountryCode", ref entry9x.dwCountryCode);
						GetElement(phonebook, "szAreaCode", ref entry9x.szAreaCode);
						GetElement(phonebook, "szLocalPhoneNumber", ref entry9x.szLocalPhoneNumber);
						// Alternate numbers are appended in document order to whatever the new
						// entry's list already holds.
						foreach (XmlElement altPhoneNumber in phonebook.SelectNodes("alternatePhoneNumber"))
						{
							entry9x.alternatePhoneNumbers.Add(altPhoneNumber.InnerText);
						}
						GetElement(phonebook, "ipaddr", ref entry9x.ipaddr);
						GetElement(phonebook, "ipaddrDns", ref entry9x.ipaddrDns);
						GetElement(phonebook, "ipaddrDnsAlt", ref entry9x.ipaddrDnsAlt);
						GetElement(phonebook, "ipaddrWins", ref entry9x.ipaddrWins);
						GetElement(phonebook, "ipaddrWinsAlt", ref entry9x.ipaddrWinsAlt);
						GetElement(phonebook, "dwFrameSize", ref entry9x.dwFrameSize);
						GetElement(phonebook, "dwfNetProtocols", ref entry9x.dwfNetProtocols);
						GetElement(phonebook, "dwFramingProtocol", ref entry9x.dwFramingProtocol);
						GetElement(phonebook, "szScript", ref entry9x.szScript);
						GetElement(phonebook, "szAutodialDll", ref entry9x.szAutodialDll);
						GetElement(phonebook, "szAutodialFunc", ref entry9x.szAutodialFunc);
						GetElement(phonebook, "szDeviceType", ref entry9x.szDeviceType);
						GetElement(phonebook, "szDeviceName", ref entry9x.szDeviceName);
						GetElement(phonebook, "szX25PadType", ref entry9x.szX25PadType);
						GetElement(phonebook, "szX25Address", ref entry9x.szX25Address);
						GetElement(phonebook, "szX25Facilities", ref entry9x.szX25Facilities);
						GetElement(phonebook, "szX25UserData", ref entry9x.szX25UserData);
						GetElement(phonebook, "dwChannels", ref entry9x.dwChannels);
					}

					var entryNT = entry as RasEntryNT;
					if (entryNT != null)
					{
						GetElement(phonebook, "dwSubEntries", ref entryNT.dwSubEntries);
						GetElement(phonebook, "dwDialMode", ref entryNT.dwDialMode);
						GetElement(phonebook, "dwDialExtraPercent", ref entryNT.dwDialExtraPercent);
						GetElement(phonebook, "dwDialExtraSampleSeconds", ref entryNT.dwDialExtraSampleSeconds);
						GetElement(phonebook, "dwHangUpExtraPercent", ref entryNT.dwHangUpExtraPercent);
						GetElement(phonebook, "dwHangUpExtraSampleSeconds", ref entryNT.dwHangUpExtraSampleSeconds);
						GetElement(phonebook, "dwIdleDisconnectSeconds", ref entryNT.dwIdleDisconnectSeconds);
					}

					var entry2K = entry as RasEntry2K;
					if (entry2K != null)
					{
						GetElement(phonebook, "dwType", ref entry2K.dwType);
						GetElement(phonebook, "dwEncryptionType", ref entry2K.dwEncryptionType);
						GetElement(phonebook, "dwCustomAuthKey", ref entry2K.dwCustomAuthKey);
						GetElement(phonebook, "guidId", ref entry2K.guidId);
						GetElement(phonebook, "szCustomDialDll", ref entry2K.szCustomDialDll);
						GetElement(phonebook, "dwVpnStrategy", ref entry2K.dwVpnStrategy);
					}

					var entryXP = entry as RasEntryXP;
					if (entryXP != null)
					{
						GetElement(phonebook, "dwfOptions2", ref entryXP.dwfOptions2);
						GetElement(phonebook, "dwfOptions3", ref entryXP.dwfOptions3);
						GetElement(phonebook, "szDnsSuffix", ref entryXP.szDnsSuffix);
						GetElement(phonebook, "dwTcpWindowSize", ref entryXP.dwTcpWindowSize);
						GetElement(phonebook, "szPrerequisitePbk", ref entryXP.szPrerequisitePbk);
						GetElement(phonebook, "szPrerequisiteEntry", ref entryXP.szPrerequisiteEntry);
						GetElement(phonebook, "dwRedialCount", ref entryXP.dwRedialCount);
						GetElement(phonebook, "dwRedialPause", ref entryXP.dwRedialPause);
					}

					// Fields with no stored element keep the values the entry's constructor gave
					// them.
					ras.SetRasEntryProperties(phonebookPath, name, entry);
				}
			}
			finally
			{
				Initializer.Uninitialize();
			}
		}

		/// <summary>
		/// Each GetElement overload leaves the target untouched when the named child is missing, so
		/// absent fields fall back to defaults.
		/// </summary>
		private void GetElement(XmlElement parent, string name, ref uint setMe)
		{
			var element = parent.SelectSingleNode(name) as XmlElement;
			if (element != null)
				setMe = (uint) SettingsConverter.ConvertToNumber(element.InnerText);
		}

		private void GetElement(XmlElement parent, string name, ref string setMe)
		{
			// Text is copied verbatim, with no trimming or conversion.
			var element = parent.SelectSingleNode(name) as XmlElement;
			if (element != null)
				setMe = element.InnerText;
		}

		private void GetElement(XmlElement parent, string name, ref RasIpAddr setMe)
		{
			var element = parent.SelectSingleNode(name) as XmlElement;
			if (element != null)
			{
				string[] ipaddr = element.InnerText.Split('.');
				if (ipaddr.Length == 4)
				{
					setMe = new RasIpAddr(
						(byte) SettingsConverter.ConvertToNumber(ipaddr[0]),
						(byte) SettingsConverter.ConvertToNumber(ipaddr[1]),
						(byte) SettingsConverter.ConvertToNumber(ipaddr[2]),
						(byte) SettingsConverter.ConvertToNumber(ipaddr[3]));
				}
			}
		}
		//*********************************************************************

		public void NetworkCardsExtract(ProcessorExtractOptions options)
		{
			// Chances are this will take place on a background thread, so set it up so there's little
			// locking now.
			WMIBackgroundExtractThread threadCaller = new WMIBackgroundExtractThread(NetworkCardsExtractThread);
			// BeginInvoke runs the extract on a thread-pool thread while the caller blocks on the
			// wait handle. The method therefore returns only after the other thread finishes.
			IAsyncResult result = threadCaller.BeginInvoke(options, null, null);
			result.AsyncWaitHandle.WaitOne();
		}

		/// <summary>
		/// Its signature matches NetworkCardsExtractThread so that method can be invoked
		/// asynchronously through it.
		/// </summary>
		private delegate void WMIBackgroundExtractThread(ProcessorExtractOptions options);

		/// <summary>
		/// Get (extract) the settings
		/// </summary>
		public void NetworkCardsExtractThread(ProcessorExtractOptions options)
		{
			// This is a background thread as it uses the WMI software
			// On NT4, this thread will get terminated if it doesn't take less than 3 seconds. So, we need to
			// ensure this doesn't take that long...
			Thread.CurrentThread.ApartmentState = ApartmentState.MTA;

			XmlDocument doc = options.outputParent.OwnerDocument;
			
			// The container is tagged KeyTree, and each adapter below becomes one "_item" child of
			// it.
			XmlElement type = doc.CreateElement(options.setting.Name);
			type.SetAttribute(Type, typeof(KeyTree).Name);
			options.outputParent.AppendChild(type);

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection objects = networkClass.GetInstances();

			// Opened once and shared by every name lookup in the loop. It may be null, which
			// GetNameForNIC tolerates, and it is closed after the loop.
			RegistryKeyEx netCardNamesKey = RegistryEx.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}", false); 
			foreach (ManagementObject candidateNetworkCard in objects)
			{
				// Only store the values for network cards capable of using TCP/IP
				if ((bool) candidateNetworkCard["ipEnabled"] == true)
				{
					// Check well-known names: These devices do not show up in the Network Control Panel applet. Don't store.
					string serviceName = (string) candidateNetworkCard["ServiceName"];
					if (serviceName == "VMnetAdapter" || serviceName == "NdisIP" || serviceName == "BthPan")
						continue;

					// First, get the name of the card for display purposes.
					string name = GetNameForNIC(netCardNamesKey, (string) candidateNetworkCard["SettingID"]);

					// Gather anything used for lookup
					XmlElement element9 = doc.CreateElement(options.setting.Name + "_item");
					// MACAddress and Name are the two attributes NetworkCardsInsertThread uses to
					// match a saved card to a card on the target.
					element9.SetAttribute("MACAddress", (string) candidateNetworkCard["MACAddress"]);
					element9.SetAttribute("Name", name);
					type.AppendChild(element9);

					// Now gather anything else needed...
					AddWMIElement(element9, "ArpAlwaysSourceRoute", candidateNetworkCard);
					AddWMIElement(element9, "ArpUseEtherSNAP", candidateNetworkCard);
					AddWMIElement(element9, "DeadGWDetectEnabled", candidateNetworkCard);
					AddWMIElement(element9, "DefaultIPGateway", candidateNetworkCard);
					AddWMIElement(element9, "DefaultTOS", candidateNetworkCard);
					AddWMIElement(element9, "DefaultTTL", candidateNetworkCard);
					// On the 9x family, the DHCP flag is derived from the registry by Add9xDHCP
					// instead of being read from WMI.
					if (WindowsVersion.GetVersion() <= WindowsVersion.EWindowsVersion.eWindowsMillenniumEditionOrLater)
					{
						Add9xDHCP(element9, candidateNetworkCard);
					}
					else
					{
						AddWMIElement(element9, "DHCPEnabled", candidateNetworkCard);
					}
					// On NT, the DNS list comes from the machine-wide NameServer value, so every
					// card gets the same list.
					if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.eWindowsNTOrLater)
					{
						AddNTDNSServerSearchOrder(element9);
					}
					else
					{
						AddWMIElement(element9, "DNSServerSearchOrder", candidateNetworkCard);
					}
					AddWMIElement(element9, "DomainDNSRegistrationEnabled", candidateNetworkCard);
					AddWMIElement(element9, "ForwardBufferMemory", candidateNetworkCard);
					AddWMIElement(element9, "FullDNSRegistrationEnabled", candidateNetworkCard);
					AddWMIElement(element9, "GatewayCostMetric", candidateNetworkCard);
					AddWMIElement(element9, "IGMPLevel", candidateNetworkCard);
					AddWMIElement(element9, "IPAddress", candidateNetworkCard);
					AddWMIElement(element9, "IPConnectionMetric", candidateNetworkCard);
					AddWMIElement(element9, "IPPortSecurityEnabled", candidateNetworkCard);
					AddWMIElement(element9, "IPSecPermitIPProtocols", candidateNetworkCard);
					AddWMIElement(element9, "IPSecPermitTCPPorts", candidateNetworkCard);
					AddWMIElement(element9, "IPSecPermitUDPPorts", candidateNetworkCard);
					AddWMIElement(element9, "IPSubnet", candidateNetworkCard);
					AddWMIElement(element9, "IPUseZeroBroadcast", candidateNetworkCard);
					AddWMIElement(element9, "IPXAddress", candidateNetworkCard);
					AddWMIElement(element9, "IPXEnabled", candidateNetworkCard);
					AddWMIElement(element9, "IPXFrameType", candidateNetworkCard);
					AddWMIElement(element9, "IPXMediaType", candidateNetworkCard);
					AddWMIElement(element9, "IPXNetworkNumber", candidateNetworkCard);
					AddWMIElement(element9, "IPXVirtualNetNumber", candidateNetworkCard);
					AddWMIElement(element9, "KeepAliveInterval", candidateNetworkCard);
					AddWMIElement(element9, "KeepAliveTime", candidateNetworkCard);
					AddWMIElement(element9, "NumForwardPackets", candidateNetworkCard);
					AddWMIElement(element9, "PMTUBHDetectEnabled", candidateNetworkCard);
					AddWMIElement(element9, "PMTUDiscoveryEnabled", candidateNetworkCard);
					AddWMIElement(element9, "TcpipNetbiosOptions", candidateNetworkCard);
					AddWMIElement(element9, "TcpMaxConnectRetransmissions", candidateNetworkCard);
					AddWMIElement(element9, "TcpMaxDataRetransmissions", candidateNetworkCard);
					AddWMIElement(element9, "TcpNumConnections", candidateNetworkCard);
					AddWMIElement(element9, "TcpUseRFC1122UrgentPointer", candidateNetworkCard);
					AddWMIElement(element9, "TcpWindowSize", candidateNetworkCard);

					// SettingID is the per-card registry token that each helper below uses to find
					// that card's keys.
					string guid = (string)candidateNetworkCard["SettingID"];
					AddWINS(element9, guid, candidateNetworkCard);
					AddAlternateIP(element9, guid);
					AddDNS(element9, guid);
					AddInterfaceMetric(element9, guid);
					AddIconAndConnectivityTracking(element9, guid);
				}
			}

			// Cleanup: NT4 gives us a grief if we don't clean up this unmanagable object in time...
			if (netCardNamesKey != null)
			{
				netCardNamesKey.Close();
			}
		}

		/// <summary>
		/// Get the (localized) name for the network connection (since in NT, its in the COM resource stream).
		/// If it doesn't exist in the registry (shouldn't happen), return empty string.
		/// </summary>
		/// <param name="netCardNamesKey"></param>
		/// <param name="guid"></param>
		/// <returns></returns>
		private string GetNameForNIC(RegistryKeyEx netCardNamesKey, string guid)
		{
			// SettingID "{X}" opens "{X}\Connection" under the shared key and returns its Name
			// value. A null SettingID, a missing key or a missing value all give "".
			string name = null;
			if (guid != null && netCardNamesKey != null)
			{
				RegistryKeyEx key = netCardNamesKey.OpenSubKey(guid + @"\Connection", false);
				if (key != null)
				{
					name = (string) key.GetValue("Name");
					key.Close();
				}
			}
			if (name == null)
				name = string.Empty;
			return name;
		}

		private void AddWMIElement(XmlElement parent, string name, ManagementObject container)
		{
			try
			{
				// A ManagementException while reading the property skips only that property, so
				// one unreadable name does not end the card's export.
				object val = container[name];
				if (val == null)
					return;

				if (val is Array)
				{
					XmlElement element1 = parent.OwnerDocument.CreateElement(name);
					element1.SetAttribute(Type, typeof(KeyTree).Name);
					parent.AppendChild(element1);
					foreach (object subval in (Array) val)
					{
						XmlElement element2 = parent.OwnerDocument.CreateElement(name + "_item");
						element1.AppendChild(element2);

						XmlElement element3 = parent.OwnerDocument.CreateElement(name);
						element3.InnerText = SettingsConverter.ConvertToString(subval);
						element2.AppendChild(element3);
					}
				}
				else
				{
					XmlElement element = parent.OwnerDocument.CreateElement(name);
					element.InnerText = SettingsConverter.ConvertToString(val);
					parent.AppendChild(element);
				}
			}
			catch (ManagementException)
			{
				// Okay, skip... we just won't migrate this bit
			}
		}

		//*********************************************************************

		private void Add9xDHCP(XmlElement parent, ManagementObject container)
		{
			string[] values = (string[]) container["IPAddress"];
			// A card with no address list writes no DHCPEnabled element at all.
			if (values == null)
				return;

			bool isDHCP = true;
			RegistryKeyEx root = RegistryEx.LocalMachine.OpenSubKey(
				@"SYSTEM\CurrentControlSet\Services\Class\NetTrans", false); 
			foreach (string value in values)
			{
				string[] subkeyNames = root.GetSubKeyNames();
				foreach (string subkeyName in subkeyNames)
				{
					RegistryKeyEx network = root.OpenSubKey(subkeyName, false);
					string val = (string) network.GetValue("IPAddress");
					if (val == value)
					{
						isDHCP = false;
						break;
					}
				}
				if (!isDHCP)
					break;
			}
			XmlElement element = parent.OwnerDocument.CreateElement("DHCPEnabled");
			element.InnerText = SettingsConverter.ConvertToString(isDHCP);
			parent.AppendChild(element);
		}

		//*********************************************************************

		private void AddNTDNSServerSearchOrder(XmlElement parent)
		{
			RegistryKeyEx tcpip = RegistryEx.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters", false);
			string ips = (string) tcpip.GetValue("NameServer");
			if (ips != null)
			{
				string[] ipaddrs = ips.Split(' ');
				XmlElement element1 = parent.OwnerDocument.CreateElement("DNSServerSearchOrder");
				element1.SetAttribute(Type, typeof(KeyTree).Name);
				parent.AppendChild(element1);
				foreach (string ip in ipaddrs)
				{
					XmlElement element2 = parent.OwnerDocument.CreateElement("DNSServerSearchOrder_item");
					element1.AppendChild(element2);

					XmlElement element3 = parent.OwnerDocument.CreateElement("DNSServerSearchOrder");
					element3.InnerText = ip;
					element2.AppendChild(element3);
				}
			}
		}

		//*********************************************************************

		private void AddWINS(XmlElement parent, string guid, ManagementObject container)
		{
			// The WinsServer container is written even when no servers are found, so SetWINS on
			// insert applies an empty list in that case.
			XmlElement element1 = parent.OwnerDocument.CreateElement("WinsServer");
			element1.SetAttribute(Type, typeof(KeyTree).Name);
			parent.AppendChild(element1);

			string[] wins = null;
			// On 2000 or later, the per-interface NameServerList registry value is read using the
			// card's SettingID. Older systems use the WMI primary and secondary fields.
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
			{
				RegistryKeyEx key = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\NetBT\Parameters\Interfaces\Tcpip_" + guid, false); 
				if (key != null)
				{
					wins = (string[]) key.GetValue("NameServerList");
				}
			}
			else
			{
				string primary = (string) container["WINSPrimaryServer"];
				string secondary = (string) container["WINSSecondaryServer"];
				if (primary != null && primary != "127.0.0.0")
				{
					if (secondary != null && secondary != "127.0.0.0")
					{
						wins = new string[2];
						wins[1] = secondary;
					}
					else
						wins = new string[1];

					wins[0] = primary;
				}
			}

			if (wins != null)
			{
				foreach (string val in wins)
				{
					XmlElement element2 = parent.OwnerDocument.CreateElement("WinsServer_item");
					element1.AppendChild(element2);

					XmlElement element3 = parent.OwnerDocument.CreateElement("WinsServer");
					element3.InnerText = val;
					element2.AppendChild(element3);
				}
			}
		}

		//*********************************************************************
		
		private void AddAlternateIP(XmlElement parent, string guid)
		{
			// XP or later only. Each DHCP configuration listed in ActiveConfigurations contributes
			// its Options blob as one AlternateConfiguration element, in list order, and
			// SetAlternateIP renumbers them on insert.
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindowsXPOrLater)
			{
				RegistryKeyEx interfaces = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + guid, false); 
				if (interfaces != null)
				{
					string[] activeConfigurations = (string[]) interfaces.GetValue("ActiveConfigurations");
					if (activeConfigurations != null)
					{
						foreach (string activeConfiguration in activeConfigurations)
						{
							RegistryKeyEx activeConfigurationKey = RegistryEx.LocalMachine.OpenSubKey(
								@"SYSTEM\CurrentControlSet\Services\Dhcp\Configurations\" + activeConfiguration, false); 
							if (activeConfigurationKey != null)
							{
								// A configuration key without an Options value contributes
								// nothing.
								byte[] options = (byte[]) activeConfigurationKey.GetValue("Options");
								if (options != null)
								{
									XmlElement element1 = parent.OwnerDocument.CreateElement("AlternateConfiguration");
									element1.InnerText = SettingsConverter.ConvertToString(options);
									parent.AppendChild(element1);
								}
							}
						}
					}
				}
			}
		}

		//*********************************************************************

		private void AddDNS(XmlElement parent, string guid)
		{
			// Picks the key that holds NameServer by OS: per-interface on 2000 or later, the
			// machine-wide Tcpip parameters on NT, and the MSTCP key on the 9x family.
			RegistryKeyEx key = null;
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
			{
				key = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + guid, false); 
			}
			else if (WindowsVersion.GetVersion() == WindowsVersion.EWindowsVersion.eWindowsNTOrLater)
			{
				key = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters", false); 
			}
			else
			{
				key = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\VxD\MSTCP", false); 
			}

			if (key != null)
			{
				string dns = (string) key.GetValue("NameServer");
				XmlElement element1 = parent.OwnerDocument.CreateElement("AutomaticDNSServers");
				// AutomaticDNSServers is true when NameServer is missing or empty, meaning no
				// manually entered servers. If the key itself is missing, no element is written.
				element1.InnerText = SettingsConverter.ConvertToString(dns == null || dns.Length == 0);
				parent.AppendChild(element1);
			}
		}
		
		//*********************************************************************

		private void AddInterfaceMetric(XmlElement parent, string guid)
		{
			// Before XP the result is always automatic, because val stays null. On XP or later, a
			// present InterfaceMetric value means the metric was set by hand.
			object val = null;
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindowsXPOrLater)
			{
				RegistryKeyEx interfaceKey = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + guid, false); 
				if (interfaceKey != null)
				{
					val = interfaceKey.GetValue("InterfaceMetric");
				}
			}

			XmlElement element1 = parent.OwnerDocument.CreateElement("AutomaticInterfaceMetric");
			element1.InnerText = SettingsConverter.ConvertToString(val == null);
			parent.AppendChild(element1);
		}
		
		//*********************************************************************

		private void AddIconAndConnectivityTracking(XmlElement parent, string guid)
		{
			// These defaults apply when the OS is older than 2000 or the key or value is missing:
			// icon hidden, IP checking on. Both elements are always written.
			bool showIcon = false;
			bool ipChecking = true;
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
			{
				RegistryKeyEx connectionKey = RegistryEx.LocalMachine.OpenSubKey(
					@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + guid + @"\Connection", false); 
				if (connectionKey != null)
				{
					object val1 = connectionKey.GetValue("ShowIcon");
					if (val1 != null)
					{
						showIcon = SettingsConverter.ConvertToBool(val1);
					}
					object val2 = connectionKey.GetValue("IpCheckingEnabled");
					if (val2 != null)
					{
						ipChecking = SettingsConverter.ConvertToBool(val2);
					}
				}
			}

			XmlElement element1 = parent.OwnerDocument.CreateElement("ShowIcon");
			element1.InnerText = SettingsConverter.ConvertToString(showIcon);
			parent.AppendChild(element1);
			XmlElement element2 = parent.OwnerDocument.CreateElement("IpCheckingEnabled");
			element2.InnerText = SettingsConverter.ConvertToString(ipChecking);
			parent.AppendChild(element2);
		}

		//*********************************************************************

		public object[] NetworkCardsInsert(ProcessorInsertOptions options)
		{
			// Chances are this will take place on a background thread, so set it up so there's little
			// locking now.
			WMIBackgroundInsertThread threadCaller = new WMIBackgroundInsertThread(NetworkCardsInsertThread);
			// Same pattern as NetworkCardsExtract: the work runs on another thread while this call
			// blocks until it ends.
			IAsyncResult result = threadCaller.BeginInvoke(options, null, null);
			result.AsyncWaitHandle.WaitOne();
			// Always null; the settings are applied through WMI and the registry.
			return null;
		}

		private delegate void WMIBackgroundInsertThread(ProcessorInsertOptions options);

		/// <summary>
		/// Insert the settings
		/// </summary>
		public void NetworkCardsInsertThread(ProcessorInsertOptions options)
		{
			// This is a background thread as it uses the WMI software
			// On NT4, this thread will get terminated if it doesn't take less than 3 seconds. So, we need to
			// ensure this doesn't take that long...
			Thread.CurrentThread.ApartmentState = ApartmentState.MTA;

			XmlElement values = options.theValues;
			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection objects = networkClass.GetInstances();

			ArrayList candidateNetworkCards = new ArrayList();
			Hashtable identifiedNetworkCardsByMAC = new Hashtable();
			Hashtable identifiedNetworkCardsByName = new Hashtable();
			// First pass: TCP/IP cards whose MAC matches a saved item's MACAddress attribute are
			// paired. The rest become candidates for name matching or fallback assignment.
			foreach (ManagementObject candidateNetworkCard in objects)
			{
				if ((bool) candidateNetworkCard["ipEnabled"] == true)
				{
					// The local MAC is embedded in an XPath attribute test on the setting's
					// "_item" children.
					XmlNode node = values.SelectSingleNode(string.Format("{0}_item[@MACAddress=\"{1}\"]", 
						options.setting.Name, (string) candidateNetworkCard["MACAddress"])); 
					if (node != null)
					{
						// Keyed by MAC, so if two local cards share a MAC, only the later one
						// stays in the table.
						identifiedNetworkCardsByMAC[(string) candidateNetworkCard["MACAddress"]] = candidateNetworkCard;
					}
					else
					{
						// Not used yet, but may be assigned in the future...
						candidateNetworkCards.Add(candidateNetworkCard);
					}
				}
			}
			// Opened only for the name pass below and closed right after it.
			RegistryKeyEx netCardNamesKey = RegistryEx.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}", false); 
			// Now, try to assign the network cards via their display name (we may not be able to match on MAC / Service ident.)
			foreach (ManagementObject candidate in new ArrayList(candidateNetworkCards))
			{
				string name = GetNameForNIC(netCardNamesKey, (string) candidate["SettingID"]);
				XmlNode node = values.SelectSingleNode(string.Format("{0}_item[@Name=\"{1}\"]", 
					options.setting.Name, name)); 
				if (node != null)
				{
					// Keyed by display name. A card matched here is removed from the candidates so
					// it cannot also be handed out as a fallback.
					identifiedNetworkCardsByName[name] = candidate;
					candidateNetworkCards.Remove(candidate);
				}
			}
			if (netCardNamesKey != null)
				netCardNamesKey.Close();

			foreach (XmlElement networkCardElement in
				values.SelectNodes(options.setting.Name + "_item"))
			{
				// First, we try to select a network card matching the MAC address. This is the unique identifier.
				// Intel Pro cards cause a peculiar (buggy?) behavior in this case: Though the cards *may* have
				// the same MAC address, their "SettingID" (registry lookup token) may differ, so I am not sure
				// how that'll work out long term. I.e., you might have a card key of 0, 3, 4, and 5 which are
				// all Intel cards with identical MACs (I've verified this is possible). Yet, 0 is not necessarily
				// bound to PCI device 0.
				// Even worse: The "Description" field, user-level name and ServiceName can *all* be the same,
				// whereas only the SettingID registry token can distinguish between the two without touching the
				// driver issues.
				string macAddress = networkCardElement.GetAttribute("MACAddress");
				string name = networkCardElement.GetAttribute("Name");
				ManagementObject container = null;
				// Lookup order for each saved card: MAC match first, then name match, then the
				// first unused candidate.
				if (identifiedNetworkCardsByMAC.ContainsKey(macAddress))
				{
					container = (ManagementObject) identifiedNetworkCardsByMAC[macAddress];
				}
				else if (identifiedNetworkCardsByName.ContainsKey(name))
				{
					container = (ManagementObject) identifiedNetworkCardsByName[name];
				}
				else
				{
					// Okay, couldn't find it. Try to find a new assignment for this value.
					if (candidateNetworkCards.Count == 0)
					{
						// No luck. Couldn't do anything at all, so in this case let's just quit.
						// We don't want too much confusion....
						Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
						// When nothing is left to map to, the saved card is logged with its MAC
						// and skipped, and the loop moves on to the next saved item.
						Log.Instance.LogItem(string.Format(
							resources.GetString("NoMoreNetworkCards"), macAddress), 
							Log.LogLevel.eError); 
						continue;
					}
					else
					{
						// Use the first one in the list...
						container = (ManagementObject) candidateNetworkCards[0];
						// Removing the candidate means each leftover card is assigned to at most
						// one saved item, in enumeration order.
						candidateNetworkCards.RemoveAt(0);
					}
				}

				try
				{
					// Apply the settings...
					SetWMIElement(networkCardElement, "ArpAlwaysSourceRoute", container, typeof(bool));
					SetWMIElement(networkCardElement, "ArpUseEtherSNAP", container, typeof(bool));
					SetWMIElement(networkCardElement, "DeadGWDetectEnabled", container, typeof(bool));
					SetWMIElement(networkCardElement, "DefaultTOS", container, typeof(int));
					SetWMIElement(networkCardElement, "DefaultTTL", container, typeof(int));
					// Besides DHCP or static addressing, this also sets gateways, but only in the
					// static branch.
					SetDHCPOrStatic(networkCardElement, container);
					SetDNS(networkCardElement, container);
					SetWMIElement(networkCardElement, "ForwardBufferMemory", container, typeof(int));
					SetWMIElement(networkCardElement, "IGMPLevel", container, typeof(int));
					SetInterfaceMetric(networkCardElement, container);
					SetIPSec(networkCardElement, container);
					SetWMIElement(networkCardElement, "IPUseZeroBroadcast", container, typeof(bool));
					SetIPX(networkCardElement, container);
					SetWMIElement(networkCardElement, "IPXVirtualNetNumber", container, typeof(string));
					SetWMIElement(networkCardElement, "KeepAliveInterval", container, typeof(int));
					SetWMIElement(networkCardElement, "KeepAliveTime", container, typeof(int));
					SetWMIElement(networkCardElement, "NumForwardPackets", container, typeof(int));
					// These three overrides name the WMI method explicitly, because the method
					// name is not "Set" plus the property name.
					SetWMIElement(networkCardElement, "PMTUBHDetectEnabled", container, typeof(int), "SetPMTUBHDetect");
					SetWMIElement(networkCardElement, "PMTUDiscoveryEnabled", container, typeof(int), "SetPMTUDiscovery");
					SetWMIElement(networkCardElement, "TcpipNetbiosOptions", container, typeof(int), "SetTcpipNetbios");
					SetWMIElement(networkCardElement, "TcpMaxConnectRetransmissions", container, typeof(int));
					SetWMIElement(networkCardElement, "TcpMaxDataRetransmissions", container, typeof(int));
					SetWMIElement(networkCardElement, "TcpNumConnections", container, typeof(int));
					SetWMIElement(networkCardElement, "TcpUseRFC1122UrgentPointer", container, typeof(bool));
					SetWMIElement(networkCardElement, "TcpWindowSize", container, typeof(int));
					SetWINS(networkCardElement, container);
					SetAlternateIP(networkCardElement, container);
					SetIconAndConnectivityTracking(networkCardElement, container);
				}
				catch (ThreadAbortException)
				{
					// A thread abort is rethrown rather than logged. Any other exception is logged
					// with the card's name, and processing continues with the next saved card.
					throw;
				}
				catch (Exception e)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("ErrorApplyingNetworkCard"), name, e.Message),
						Log.LogLevel.eError); 
				}
			}
		}

		/// <summary>
		/// Reads the nested list shape that AddWMIElement writes and returns a typed array. Two
		/// IPAddress_item children read as string give a string[] of length 2. A missing container
		/// gives an empty array, and types other than string, int and uint add no items.
		/// </summary>
		private Array GetWMIList(XmlElement parent, string name, Type typeOfList)
		{
			ArrayList vals = new ArrayList();
			XmlNode type = parent.SelectSingleNode(name);
			if (type != null)
			{
				foreach (XmlElement item in type.SelectNodes(name + "_item"))
				{
					XmlNode innerItem = item.SelectSingleNode(name);
					if (typeOfList == typeof(string))
					{
						vals.Add(innerItem.InnerText);
					}
					else if (typeOfList == typeof(int))
					{
						vals.Add((int) SettingsConverter.ConvertToNumber(innerItem.InnerText));
					}
					else if (typeOfList == typeof(uint))
					{
						vals.Add((uint) SettingsConverter.ConvertToNumber(innerItem.InnerText));
					}
				}
			}
			return vals.ToArray(typeOfList);
		}

		private void SetWMIElement(XmlElement parent, string name, ManagementObject container, Type typeOfArg)
		{
			// The WMI method name defaults to "Set" plus the property name, so DefaultTTL invokes
			// SetDefaultTTL. The argument is passed under the property name.
			SetWMIElement(parent, name, container, typeOfArg, "Set" + name);
		}

		private void SetWMIElement(XmlElement parent, string name, ManagementObject container, Type typeOfArg,
			string functionName)
		{
			// A missing element leaves that setting unchanged on this card.
			XmlNode node = parent.SelectSingleNode(name);
			if (node != null)
			{
				ManagementBaseObject args = container.GetMethodParameters(functionName);
				if (typeOfArg == typeof(bool))
				{
					args[name] = SettingsConverter.ConvertToBool(node.InnerText);
				}
				else if (typeOfArg == typeof(int))
				{
					args[name] = (int) SettingsConverter.ConvertToNumber(node.InnerText);
				}
				try
				{
					// A ManagementException is logged at information level and swallowed. Other
					// exceptions propagate to NetworkCardsInsertThread's per-card handler.
					container.InvokeMethod(functionName, args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), name), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
		}

		/// <summary>
		/// Called only from the static branch of SetDHCPOrStatic.
		/// </summary>
		private void SetGateway(XmlElement parent, ManagementObject container)
		{
			string[] gateways = (string[]) GetWMIList(parent, "DefaultIPGateway", typeof(string));
			uint[] costs = (uint[]) GetWMIList(parent, "GatewayCostMetric", typeof(uint));
			// Zero costs are raised to 1, so [0, 5] becomes [1, 5].
			for (int i = 0; i < costs.Length; i++)
			{
				if (costs[i] == 0)
					costs[i] = 1;
			}
			// Both lists must be non-empty; otherwise the gateways are left unchanged.
			if (gateways.Length > 0 && costs.Length > 0)
			{
				ManagementBaseObject args = container.GetMethodParameters("SetGateways");
				args["DefaultIPGateway"] = gateways;
				args["GatewayCostMetric"] = costs;
				try
				{
					container.InvokeMethod("SetGateways", args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "SetGateways"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
		}

		private void SetDHCPOrStatic(XmlElement parent, ManagementObject container)
		{
			XmlNode node = parent.SelectSingleNode("DHCPEnabled");
			// DHCP is enabled only when DHCPEnabled exists and is true. A missing element goes to
			// the static branch, which sets addresses only when both the IP and subnet lists are
			// present.
			if (node != null && SettingsConverter.ConvertToBool(node.InnerText))
			{
				try
				{
					container.InvokeMethod("EnableDHCP", null, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "EnableDHCP"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
			else
			{
				string[] ipaddrs = (string[]) GetWMIList(parent, "IPAddress", typeof(string));
				string[] subnetmasks = (string[]) GetWMIList(parent, "IPSubnet", typeof(string));
				// Addresses and masks are passed as parallel arrays in stored order.
				if (ipaddrs.Length > 0 && subnetmasks.Length > 0)
				{
					ManagementBaseObject args = container.GetMethodParameters("EnableStatic");
					args["IPAddress"] = ipaddrs;
					args["SubnetMask"] = subnetmasks;
					try
					{
						container.InvokeMethod("EnableStatic", args, null);
					}
					catch (ManagementException)
					{
						Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
						Log.Instance.LogItem(string.Format(
							resources.GetString("FailedApplying"), "EnableStatic"), Log.LogLevel.eInformation); 
						// OK: This may happen because its out of range for the particular NIC...
						// and in that case we'll just skip it.
					}
				}

				// Gateways are applied even when no address list was stored, as long as the
				// gateway and cost lists are present.
				SetGateway(parent, container);
			}
		}

		private void SetIPSec(XmlElement parent, ManagementObject container)
		{
			XmlNode node = parent.SelectSingleNode("IPPortSecurityEnabled");
			// IPSec is disabled only on an explicit false. True or a missing element goes on to
			// EnableIPSec.
			if (node != null && !SettingsConverter.ConvertToBool(node.InnerText))
			{
				try
				{
					container.InvokeMethod("DisableIPSec", null, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "DisableIPSec"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
			else
			{
				string[] ipprotocols = (string[]) GetWMIList(parent, "IPSecPermitIPProtocols", typeof(string));
				string[] tcpports = (string[]) GetWMIList(parent, "IPSecPermitTCPPorts", typeof(string));
				string[] udpports = (string[]) GetWMIList(parent, "IPSecPermitUDPPorts", typeof(string));

				// At least *some* of them need to have a value...
				if (ipprotocols.Length > 0 || tcpports.Length > 0 || udpports.Length > 0)
				{
					ManagementBaseObject args = container.GetMethodParameters("EnableIPSec");
					args["IPSecPermitIPProtocols"] = ipprotocols;
					args["IPSecPermitTCPPorts"] = tcpports;
					args["IPSecPermitUDPPorts"] = udpports;
					try
					{
						container.InvokeMethod("EnableIPSec", args, null);
					}
					catch (ManagementException)
					{
						Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
						Log.Instance.LogItem(string.Format(
							resources.GetString("FailedApplying"), "EnableIPSec"), Log.LogLevel.eInformation); 
						// OK: This may happen because its out of range for the particular NIC...
						// and in that case we'll just skip it.
					}
				}
			}
		}

		private void SetIPX(XmlElement parent, ManagementObject container)
		{
			XmlNode node1 = parent.SelectSingleNode("IPXNetworkNumber");
			XmlNode node2 = parent.SelectSingleNode("IPXFrameType");
			// The two values are applied together, and either one missing skips IPX entirely.
			if (node1 != null && node2 != null)
			{
				ManagementBaseObject args = container.GetMethodParameters("SetIPXFrameTypeNetworkPairs");
				args["IPXNetworkNumber"] = node1.InnerText;
				args["IPXFrameType"] = (int) SettingsConverter.ConvertToNumber(node2.InnerText);
				try
				{
					container.InvokeMethod("SetIPXFrameTypeNetworkPairs", args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "SetIPXFrameTypeNetworkPairs"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
		}

		private void SetWINS(XmlElement parent, ManagementObject container)
		{
			XmlNode node = parent.SelectSingleNode("WinsServer");
			if (node != null)
			{
				XmlNodeList winsServers = node.SelectNodes("WinsServer_item");
				if (winsServers != null)
				{
					// Items are copied in document order, so the first becomes the primary and the
					// second the secondary server below.
					string[] wins = new string[winsServers.Count];
					int idx = 0;
					foreach (XmlElement winsItem in winsServers)
					{
						XmlNode innerItem = winsItem.SelectSingleNode("WinsServer");
						wins[idx++] = innerItem.InnerText;
					}

					// On 2000 or later, the full list, which may hold more than two servers, is
					// also written to the interface's NameServerList. Only a SecurityException is
					// tolerated there.
					if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
					{
						// NT5+ only seems to have this. WINS information is stored here; NULL entry is possible
						string guid = (string)container["SettingID"];
						try
						{
							RegistryKeyEx key = RegistryEx.LocalMachine.OpenSubKey(
								@"SYSTEM\CurrentControlSet\Services\NetBT\Parameters\Interfaces\Tcpip_" + guid, true); 
							if (key != null)
							{
								key.SetValue("NameServerList", wins);
							}
						}
						catch (System.Security.SecurityException)
						{
							Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
							Log.Instance.LogItem(string.Format(
								resources.GetString("FailedApplying"), "NameServerList"), Log.LogLevel.eInformation); 
							// OK: This may happen because its out of range for the particular NIC...
							// and in that case we'll just skip it.
						}
					}

					ManagementBaseObject args = container.GetMethodParameters("SetWINSServer");
					args["WINSPrimaryServer"] = wins.Length > 0 ? wins[0] : null;
					args["WINSSecondaryServer"] = wins.Length > 1 ? wins[1] : null;
					try
					{
						container.InvokeMethod("SetWINSServer", args, null);
					}
					catch (ManagementException)
					{
						Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
						Log.Instance.LogItem(string.Format(
							resources.GetString("FailedApplying"), "SetWINSServer"), Log.LogLevel.eInformation); 
						// OK: This may happen because its out of range for the particular NIC...
						// and in that case we'll just skip it.
					}
				}
			}
		}

		private void SetAlternateIP(XmlElement parent, ManagementObject container)
		{
			// XP or later only. Each stored AlternateConfiguration is written to a new DHCP
			// configuration key named from the card's SettingID, and then the interface's
			// ActiveConfigurations is replaced with the created names.
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindowsXPOrLater)
			{
				string guid = (string)container["SettingID"];
				try
				{
					RegistryKeyEx interfaceKey = RegistryEx.LocalMachine.OpenSubKey(
						@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + guid, true); 
					if (interfaceKey != null)
					{
						ArrayList activeConfigurations = new ArrayList();
						int idx = 0;
						foreach (XmlNode node in parent.SelectNodes("AlternateConfiguration"))
						{
							idx++;
							string name;
							// For SettingID G, the first configuration is named "Alternate_G", the
							// second "Alternate2_G" and the third "Alternate3_G".
							if (idx == 1)
								name = @"Alternate_" + guid;
							else
								name = string.Format(@"Alternate{0}_{1}", idx, guid);
							RegistryKeyEx activeConfigurationKey = RegistryEx.LocalMachine.CreateSubKey(
								@"SYSTEM\CurrentControlSet\Services\Dhcp\Configurations\" + name);
							byte[] options = SettingsConverter.ConvertToByteArray(node.InnerText);
							activeConfigurationKey.SetValue("Options", options);
							activeConfigurations.Add(name);
						}
						string[] names = (string[]) activeConfigurations.ToArray(typeof(string));
						// Written even when no configurations were stored, which leaves
						// ActiveConfigurations as an empty list.
						interfaceKey.SetValue("ActiveConfigurations", names);
					}
				}
				catch (System.Security.SecurityException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "ActiveConfigurations"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
		}

		private void SetDNS(XmlElement parent, ManagementObject container)
		{
			XmlNode node1 = parent.SelectSingleNode("FullDNSRegistrationEnabled");
			XmlNode node2 = parent.SelectSingleNode("DomainDNSRegistrationEnabled");
			// Dynamic registration is changed only when both flags are stored.
			if (node1 != null && node2 != null)
			{
				ManagementBaseObject args = container.GetMethodParameters("SetDynamicDNSRegistration");
				args["FullDNSRegistrationEnabled"] = SettingsConverter.ConvertToBool(node1.InnerText);
				args["DomainDNSRegistrationEnabled"] = SettingsConverter.ConvertToBool(node2.InnerText);
				try
				{
					container.InvokeMethod("SetDynamicDNSRegistration", args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "SetDynamicDNSRegistration"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}

			XmlNode node3 = parent.SelectSingleNode("AutomaticDNSServers");
			// The DNS list is always applied. It stays empty unless AutomaticDNSServers is present
			// and false, in which case the stored DNSServerSearchOrder list is used.
			string[] dnss = new string[0];
			if (node3 != null && !SettingsConverter.ConvertToBool(node3.InnerText))
			{
				dnss = (string[]) GetWMIList(parent, "DNSServerSearchOrder", typeof(string));
			}
			ManagementBaseObject args1 = container.GetMethodParameters("SetDNSServerSearchOrder");
			args1["DNSServerSearchOrder"] = dnss;
			try
			{
				container.InvokeMethod("SetDNSServerSearchOrder", args1, null);
			}
			catch (ManagementException)
			{
				Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
				Log.Instance.LogItem(string.Format(
					resources.GetString("FailedApplying"), "SetDNSServerSearchOrder"), Log.LogLevel.eInformation); 
				// OK: This may happen because its out of range for the particular NIC...
				// and in that case we'll just skip it.
			}
		}
		private void SetInterfaceMetric(XmlElement parent, ManagementObject container)
		{
			XmlNode node = parent.SelectSingleNode("AutomaticInterfaceMetric");
			// Metric 0 is sent unless AutomaticInterfaceMetric is present and false, in which case
			// the stored IPConnectionMetric is used. The call is therefore made for every card.
			int metric = 0;
			if (node != null && !SettingsConverter.ConvertToBool(node.InnerText))
			{
				XmlNode node2 = parent.SelectSingleNode("IPConnectionMetric");
				metric = (int) SettingsConverter.ConvertToNumber(node2.InnerText);
			}
			ManagementBaseObject args = container.GetMethodParameters("SetIPConnectionMetric");
			args["IPConnectionMetric"] = metric;
			try
			{
				container.InvokeMethod("SetIPConnectionMetric", args, null);
			}
			catch (ManagementException)
			{
				Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
				Log.Instance.LogItem(string.Format(
					resources.GetString("FailedApplying"), "SetIPConnectionMetric"), Log.LogLevel.eInformation); 
				// OK: This may happen because its out of range for the particular NIC...
				// and in that case we'll just skip it.
			}
		}

		private void SetIconAndConnectivityTracking(XmlElement parent, ManagementObject container)
		{
			string guid = (string)container["SettingID"];
			// 2000 or later only. Values are written as numbers parsed from the stored text, and a
			// missing element leaves that registry value alone.
			if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
			{
				try
				{
					RegistryKeyEx connectionKey = RegistryEx.LocalMachine.OpenSubKey(
						@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + guid + @"\Connection", true); 
					if (connectionKey != null)
					{
						XmlNode node = parent.SelectSingleNode("ShowIcon");
						int showIcon;
						if (node != null)
						{
							showIcon = (int) SettingsConverter.ConvertToNumber(node.InnerText);
							connectionKey.SetValue("ShowIcon", showIcon);
						}
						XmlNode node2 = parent.SelectSingleNode("IpCheckingEnabled");
						if (node2 != null)
						{
							int ipCheckingEnabled = (int) SettingsConverter.ConvertToNumber(node2.InnerText);
							connectionKey.SetValue("IpCheckingEnabled", ipCheckingEnabled);
						}
					}
				}
				catch (System.Security.SecurityException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "ShowIcon"), Log.LogLevel.eInformation);
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
		}

		//*********************************************************************

		public void DNSExtract(ProcessorExtractOptions options)
		{
			// Stores DNS settings from the first TCP/IP-enabled card only; the loop breaks after
			// it.
			XmlDocument doc = options.outputParent.OwnerDocument;
			
			XmlElement type = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(type);

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection objects = networkClass.GetInstances();

			foreach (ManagementObject candidateNetworkCard in objects)
			{
				if ((bool) candidateNetworkCard["ipEnabled"] == true)
				{
					// The host name is exported only when the package's "Computer Name" feature is
					// migrated.
					if (PackageFeature.ShouldMigrate(options.variables, "Computer Name"))
					{
						AddWMIElement(type, "DNSHostName", candidateNetworkCard);
					}
					AddWMIElement(type, "DNSDomain", candidateNetworkCard);
					AddWMIElement(type, "DNSDomainSuffixSearchOrder", candidateNetworkCard);
					break;
				}
			}
		}

		//*********************************************************************

		public object[] DNSInsert(ProcessorInsertOptions options)
		{
			XmlElement values = options.theValues;

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			XmlNode element1 = values.SelectSingleNode("DNSHostName");
			XmlNode element2 = values.SelectSingleNode("DNSDomain");
			string[] dnsDomainSuffixSearchOrder = (string[]) GetWMIList(values, "DNSDomainSuffixSearchOrder", typeof(string));
			// EnableDNS is invoked on the class, not on a card, and only when at least one of the
			// three values is present.
			if (element1 != null || element2 != null || dnsDomainSuffixSearchOrder.Length > 0)
			{
				ManagementBaseObject args = (networkClass).GetMethodParameters("EnableDNS");
				// Without the "Computer Name" feature, the host name argument is left as
				// GetMethodParameters created it.
				if (PackageFeature.ShouldMigrate(options.variables, "Computer Name"))
				{
					args["DNSHostName"] = element1 == null ? null : element1.InnerText;
				}
				args["DNSDomain"] = element2 == null ? null : element2.InnerText;
				args["DNSDomainSuffixSearchOrder"] = dnsDomainSuffixSearchOrder;
				try
				{
					networkClass.InvokeMethod("EnableDNS", args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "EnableDNS"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
			return null;
		}

		//*********************************************************************

		public void WINSExtract(ProcessorExtractOptions options)
		{
			// Same first-card pattern as DNSExtract, applied to the WINS-related properties.
			XmlDocument doc = options.outputParent.OwnerDocument;
			
			XmlElement type = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(type);

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection objects = networkClass.GetInstances();

			foreach (ManagementObject candidateNetworkCard in objects)
			{
				if ((bool) candidateNetworkCard["ipEnabled"] == true)
				{
					AddWMIElement(type, "DNSEnabledForWINSResolution", candidateNetworkCard);
					AddWMIElement(type, "WINSEnableLMHostsLookup", candidateNetworkCard);
					AddWMIElement(type, "WINSHostLookupFile", candidateNetworkCard);
					AddWMIElement(type, "WINSScopeID", candidateNetworkCard);
					break;
				}
			}
		}

		//*********************************************************************

		public object[] WINSInsert(ProcessorInsertOptions options)
		{
			XmlElement values = options.theValues;

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			XmlNode element1 = values.SelectSingleNode("DNSEnabledForWINSResolution");
			XmlNode element2 = values.SelectSingleNode("WINSEnableLMHostsLookup");
			XmlNode element3 = values.SelectSingleNode("WINSHostLookupFile");
			XmlNode element4 = values.SelectSingleNode("WINSScopeID");
			// All four values must be stored; a partial set changes nothing.
			if (element1 != null && element2 != null && element3 != null && element4 != null)
			{
				ManagementBaseObject args = (networkClass).GetMethodParameters("EnableWINS");
				args["DNSEnabledForWINSResolution"] = SettingsConverter.ConvertToBool(element1.InnerText);
				args["WINSEnableLMHostsLookup"] = SettingsConverter.ConvertToBool(element2.InnerText);
				args["WINSHostLookupFile"] = element3.InnerText;
				args["WINSScopeID"] = element4.InnerText;
				try
				{
					networkClass.InvokeMethod("EnableWINS", args, null);
				}
				catch (ManagementException)
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedApplying"), "EnableWINS"), Log.LogLevel.eInformation); 
					// OK: This may happen because its out of range for the particular NIC...
					// and in that case we'll just skip it.
				}
			}
			return null;
		}

		//*********************************************************************

		public void IPFilterSecurityExtract(ProcessorExtractOptions options)
		{
			// Exports only the first TCP/IP-enabled card's flag.
			XmlDocument doc = options.outputParent.OwnerDocument;
			
			XmlElement type = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(type);

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection objects = networkClass.GetInstances();

			foreach (ManagementObject candidateNetworkCard in objects)
			{
				if ((bool) candidateNetworkCard["ipEnabled"] == true)
				{
					AddWMIElement(type, "IPFilterSecurityEnabled", candidateNetworkCard);
					break;
				}
			}
		}

		//*********************************************************************

		public object[] IPFilterSecurityInsert(ProcessorInsertOptions options)
		{
			XmlElement values = options.theValues;

			ManagementClass networkClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			// Passes the class itself, so EnableIPFilterSec is invoked at class level with
			// IPFilterSecurityEnabled as its argument. Nothing happens if the element is missing.
			SetWMIElement(values, "IPFilterSecurityEnabled", networkClass, typeof(bool),
				"EnableIPFilterSec");
			
			return null;
		}

		//*********************************************************************

		public void NameAndMembershipExtract(ProcessorExtractOptions options)
		{
			XmlDocument doc = options.outputParent.OwnerDocument;

			// Normal extraction - nothing special about this.
			XmlElement type = doc.CreateElement(options.setting.Name);
			options.outputParent.AppendChild(type);

			CaseInsensitiveString computerName = Computer.FullName;
			CaseInsensitiveString workgroupDomainName = null;
			bool domain = false;
			// The name and the domain flag come from the same call, which keeps the two
			// consistent.
			Computer.GetDomainInfo(out workgroupDomainName, out domain);

			if (computerName != null)
			{
				XmlElement element1 = doc.CreateElement(NetworkProcessor.ComputerName);
				element1.InnerText = (string) computerName;

				type.AppendChild(element1);
			}
			if (workgroupDomainName != null)
			{
				XmlElement element2 = doc.CreateElement(NetworkProcessor.DomainName);
				element2.InnerText = (string) workgroupDomainName;
				type.AppendChild(element2);
			}
			// DomainType is always written, as Workgroup when the domain flag is false.
			XmlElement element3 = doc.CreateElement(NetworkProcessor.DomainType);
			element3.InnerText = domain ? NetworkProcessor.Domain : NetworkProcessor.Workgroup;
			type.AppendChild(element3);
		}

		//*********************************************************************

		public object[] NameAndMembershipInsert(ProcessorInsertOptions options)
		{
			XmlElement values = options.theValues;

			CaseInsensitiveString computerName = Computer.FullName;
			CaseInsensitiveString workgroupDomainName = null;
			bool domain = false;
			Computer.GetDomainInfo(out workgroupDomainName, out domain);

			// Get current settings
			XmlNode node1 = values.SelectSingleNode(ComputerName);
			// Each missing element falls back to the current machine value, so an absent element
			// never causes a change.
			CaseInsensitiveString newComputerName = node1 == null ? computerName : (CaseInsensitiveString) node1.InnerText;
			XmlNode node2 = values.SelectSingleNode(DomainName);
			CaseInsensitiveString newWorkgroupDomainName = node2 == null ? workgroupDomainName : (CaseInsensitiveString) node2.InnerText;
			XmlNode node3 = values.SelectSingleNode(DomainType);
			bool joinNewDomain = (node3 == null ? domain : node3.InnerText == Domain);

			// The join runs only when the workgroup/domain name or the membership type differs
			// from the current one.
			if (newWorkgroupDomainName != workgroupDomainName ||
				domain != joinNewDomain)
			{
				// Only attempt to do this on Windows 2000 or later.
				// Also, NetJoinDomain is a blocking (and not cancellable) call, so do it *before* any other work is done here.
				if (WindowsVersion.GetVersion() >= WindowsVersion.EWindowsVersion.eWindows2000OrLater)
				{
					// The options stay 0 when the target is a workgroup, so NetJoinDomain is
					// called without the domain bit.
					int options2 = 0;
					if (joinNewDomain)
					{
						// Create a machine account if necessary and join this domain.
						options2 = NETSETUP_JOIN_DOMAIN | NETSETUP_ACCT_CREATE | NETSETUP_DOMAIN_JOIN_IF_JOINED;

						// When the machine is also being renamed, the ignore-unsupported bit is
						// added, giving 0x10000023 instead of 0x23.
						if (computerName != newComputerName)
						{
							options2 |= NETSETUP_IGNORE_UNSUPPORTED_FLAGS;
						} 
					}

					// Called for the local machine with no account OU and no credentials, so it
					// runs as the current user.
					int err = Netapi32.NetJoinDomain(null, (string) newWorkgroupDomainName, null, null, null, options2);
					if (err != 0)
					{
						// Codes from 2100 to 2999 are logged as the raw number, and other codes as
						// Win32Exception's system text. In both cases execution continues to the
						// rename step.
						Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);

						// Anything in the range of 2100 - 2900 has a documented Win32 error.html description
						if (err >= 2100 && err <= 2999)
						{
							Log.Instance.LogItem(string.Format(
								resources.GetString("FailedToJoin"), newWorkgroupDomainName, err),
								Log.LogLevel.eError); 
						}
						else
						{
							Exception exception = new Win32Exception(err);
							Log.Instance.LogItem(string.Format(
								resources.GetString("FailedToJoin"), newWorkgroupDomainName, exception.Message), 
								Log.LogLevel.eError); 
						}
					}
				}
			}

			// The rename runs whether or not the join succeeded, and it is not limited by the
			// join's version check.
			if (computerName != newComputerName)
			{
				bool retVal = Kernel32.SetComputerNameEx(ComputerNamePhysicalDnsHostname,
					(string) newComputerName);
				if (retVal)
				{
					// Attempted only when the target membership is a domain. Every argument is
					// null except the account-create flag.
					if (joinNewDomain)
					{
						// Note: Must be a domain controller to do any work at all
						int retVal2 = Netapi32.NetRenameMachineInDomain(null, null, null, null,
							NETSETUP_ACCT_CREATE);
						if (retVal2 != 0)
						{
							Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);

							// Anything in the range of 2100 - 2900 has a documented Win32 error.html description
							if (retVal2 >= 2100 && retVal2 <= 2999)
							{
								Log.Instance.LogItem(string.Format(
									resources.GetString("FailedToRename"), newComputerName, retVal2),
									Log.LogLevel.eError); 
							}
							else
							{
								Exception exception = new Win32Exception(retVal2);
								Log.Instance.LogItem(string.Format(
									resources.GetString("FailedToRename"), newComputerName, exception.Message), 
									Log.LogLevel.eError); 
							}
						}
					}
				}
				else
				{
					Resources resources = new Resources("NetworkPlugin.MyResources", GetType().Assembly);
					// The last Win32 error supplies the failure text for SetComputerNameEx.
					Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
					Log.Instance.LogItem(string.Format(
						resources.GetString("FailedToRename"), newComputerName, exception.Message), 
						Log.LogLevel.eError); 
				}

			}
			// Always returns null; failures are only logged.
			return null;
		}
	}
}
