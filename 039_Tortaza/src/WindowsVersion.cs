using System;

namespace Tortaza
{
	/// <summary>
	/// Enumerates the various versions of windows
	/// </summary>
	public sealed class WindowsVersion
	{
		/// <summary>
		/// Each value is a distinct bit, so several targets can be combined with | and passed to
		/// OSisThisVersion; Unknown is 0x0001, not zero.
		/// </summary>
		[Flags]
		public enum EWindowsVersion
		{
			Unknown		= 0x0001,
			Windows95	= 0x0002,
			Windows98	= 0x0004,
			WindowsME	= 0x0008,
			WindowsNT	= 0x0010,
            Windows2000 = 0x0020,
            WindowsXP   = 0x0040,
            WindowsVista= 0x0080,
			AnyWindows	= 0x0100,
			AnyWin9x	= 0x0200,
			AnyWinNT	= 0x0400,
			AnyLinux    = 0x0800,
			AnyMac	    = 0x1000,
            AnyNonWindows = 0x2000,
			W95 = Windows95,
			WME = WindowsME,
			W2000 = Windows2000,
			WXP = WindowsXP,
			eWindowsMillenniumEditionOrLater = WindowsME,
			eWindowsNTOrLater = WindowsNT,
			eWindows2000OrLater = Windows2000,
			eWindowsXPOrLater = WindowsXP
		}

		// Names callers use for versions; every 6.x release (Win8 too) is reported as WindowsVista.
		public const EWindowsVersion Vista = EWindowsVersion.WindowsVista;
		public const EWindowsVersion WinVista = Vista;
		public const EWindowsVersion WinME = EWindowsVersion.WindowsME;
		public const EWindowsVersion Windows2000 = EWindowsVersion.Windows2000;

		public sealed class Names
		{
			public readonly EWindowsVersion Vista = EWindowsVersion.WindowsVista;
			public readonly EWindowsVersion Win8 = EWindowsVersion.WindowsVista;
			public readonly EWindowsVersion Win98 = EWindowsVersion.Windows98;
			public readonly EWindowsVersion WinNT = EWindowsVersion.WindowsNT;
		}

		public static readonly Names Version = new Names();
		public static readonly Names OperatingSystem = Version;
		public static readonly Names WinVersion = Version;

		// Platform of operating system
		public enum Platform
		{
			Unknown,
			Windows,
			Linux,
			Mac,
			Win2000 = Windows
		}

        /// <summary>
        /// Caches the file probe so IsMac checks the disk only once per process; the flag pair is
        /// not locked.
        /// </summary>
        static bool s_cachedIsMac = false;
        static bool s_cachedIsMacSet = false;

        private WindowsVersion()
        {
        }

		/// <summary>
		/// Get the windows version
		/// </summary>
		/// <returns></returns>
		public static EWindowsVersion GetVersion()
		{
			EWindowsVersion eVersion = EWindowsVersion.Unknown;

            // Win32Windows covers the 9x line and Win32NT the NT line; any other platform is
            // treated as Mac or Linux.
            PlatformID platform = EnvironmentEx.OSVersion.Platform;
			Version version = EnvironmentEx.OSVersion.Version;

            switch (platform)
            {
                case PlatformID.Win32Windows:
                    // On 9x the minor number tells the releases apart: 0, 10 and 90. Any other
                    // minor stays Unknown.
                    switch(version.Minor)
                    {
                        case 0:
                            eVersion = EWindowsVersion.Windows95;
                            break;

                        case 10:
                            eVersion = EWindowsVersion.Windows98;
                            break;

                        case 90:
                            eVersion = EWindowsVersion.WindowsME;
                            break;
                    }

                    break;

                case PlatformID.Win32NT:
                    switch (version.Major)
                    {
                        case 3:
                        case 4:
                            eVersion = EWindowsVersion.WindowsNT;
                            break;

                        // Major 5 with minor 0 is Windows2000; any other minor, such as 1 or 2,
                        // counts as XP.
                        case 5:

                            if (version.Minor == 0)
                            {
                                eVersion = EWindowsVersion.Windows2000;
                            }
                            else
                            {
                                eVersion = EWindowsVersion.WindowsXP;
                            }
                            break;

                        // Every 6.x release maps to Vista, and a major of 7 or more stays Unknown.
                        case 6:
                            eVersion = EWindowsVersion.WindowsVista;
                            break;
                    }
                    break;
                default:

                    if(IsMac())
                    {
                        eVersion = EWindowsVersion.AnyMac;
                    }
                    else
                    {
                        eVersion = EWindowsVersion.AnyLinux;
                    }

                    break;
            }

			return eVersion;
		}

        public static bool IsWindows()
        {
            return (EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows || EnvironmentEx.OSVersion.Platform == PlatformID.Win32NT);
        }

        public static bool IsMac()
        {
            if (!s_cachedIsMacSet)
            {
                // Only the presence of this file decides Mac; its contents are not read.
                s_cachedIsMac = FileEx.Exists("/usr/bin/sw_vers");
                s_cachedIsMacSet = true;
            }

            return s_cachedIsMac;
        }

        public static bool IsLinux()
        {
            // Linux here means anything that is neither Windows nor Mac.
            return (!WindowsVersion.IsWindows() && !WindowsVersion.IsMac());
        }

		//p: Gets whether or not active desktop is installed
		public static bool IsActiveDesktopInstalled()
		{
			bool bState = false;
			
			try
			{
				// Two component keys are tried in turn; the second is read only when the first is
				// missing.
				RegistryKeyEx objRegKey = RegistryEx.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Active Setup\\Installed Components\\{89820200-ECBD-11cf-8B85-00AA005B4340}", false);
			
				if (objRegKey == null)
				{
					objRegKey = RegistryEx.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Active Setup\\Installed Components\\{89820200-ECBD-11cf-8B85-00AA005B4395}", false);
				}
				//end if

				// See if we have a registry value
				if (objRegKey != null)
				{
					// Get the value
					object objRegREG_BINARY = objRegKey.GetValue("IsInstalled");

					// The value type differs by system: an int (REG_DWORD) on NT-family systems, a
					// byte array (REG_BINARY) on 9x. Any other type leaves the result false.
					if (objRegREG_BINARY != null)
					{
						// Active Desktop depends on type of return value

						//?. Check if object is of type int, this is for NT4 and 2000
						if (objRegREG_BINARY.GetType() == typeof(int))
						{
							// type is Int32 = REG_DWORD = NT4 or Win2000 type
							int intRegREG_BINARY = (int)objRegREG_BINARY;

							// Check if its bigger than 0
							if (intRegREG_BINARY > 0)
							{
								bState = true;
							}
						}
						//end if

						//?. Check if object is of type byte [], this means we're under a win98 or Win95 OS and we're looking in a REG_BINARY registry type
						else if (objRegREG_BINARY.GetType() == typeof(byte[]))
						{
							// type is BLOB = REG_BINARY, this is for win95 and win98
							byte[] byRegREG_BINARY = (byte[])objRegREG_BINARY;
							
							// Only the first byte is tested; an empty array throws and the catch
							// turns it into false.
							if (byRegREG_BINARY[0] > 0)
							{
								bState = true;
							}
						}
						//end if
					}
					//end if

					objRegKey.Close();
				}
				//end if
			}
			catch
			{
				// Ignore errors
			}
			// Return state
			return bState;
		}
        
		/// <summary>
		/// Checks if the desktop is the correct version.
		/// </summary>
		/// <param name="targetVersions"></param>
		/// <returns></returns>
		public static bool OSisThisVersion(EWindowsVersion targetVersions)
		{
			// Look for multiple versions first, need to make multi-versions into strings so the array splits
			string versions = targetVersions.ToString().Replace(",","|");

			// start with false
			bool bState = false;
			// if multiple versions there are, spawn out and call original function to parse it out
			if (versions.Split("|".ToCharArray()).Length > 1)
			{
				// call the string version of this function
				return OSisThisVersion(versions);
			}
			else
			{
				// Combined flags never reach this switch, because ToString joins them with commas
				// and they are sent to the string overload. A single exact version is compared
				// with GetVersion, so Unknown matches when detection fails.
				switch(targetVersions)
				{
					case EWindowsVersion.AnyWindows:

						bState = IsWindows();
						break;

					case EWindowsVersion.AnyWin9x:
						 
						bState = (EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows);
						break;

					case EWindowsVersion.AnyWinNT:
						 
						bState = (EnvironmentEx.OSVersion.Platform == PlatformID.Win32NT);
						break;

					case EWindowsVersion.AnyLinux:

                        bState = IsLinux();
						break;

					case EWindowsVersion.AnyMac:

						bState = IsMac();
						break;

					case EWindowsVersion.AnyNonWindows:

						bState = !IsWindows();
						break;

					default:
						bState = (targetVersions == GetVersion());
						break;
				}
				//end switch
			}
			//end if

			// Return state
			return bState;
		}
		//end OSisThisVersion(WindowsVersion)

		/// <summary>
		/// Just converts a Target version from a string and calls the original function
		/// </summary>
		/// <param name="targetVersions"></param>
		/// <returns></returns>
		public static bool OSisThisVersion(string targetVersions)
		{
			// start with false
			bool bState = false;

			// Split up the target versions
			string[] versions = targetVersions.Split("|".ToCharArray());

			// Stops at the first matching target, so later names are not checked. An unknown name
			// throws only if it is reached before a match.
			for (int i = 0; i  < versions.Length && bState == false; i++)
			{
				string target = versions[i].Trim();

				// Build WindowsVersion Target version
				EWindowsVersion targetVersion;

				// Look up the windows version
				if (Enum.IsDefined(typeof(EWindowsVersion), target))
				{
					// convert current Version string into a WindowsVersion the code understands
					targetVersion = (EWindowsVersion)Enum.Parse(typeof(EWindowsVersion), target, true);
				}
				else
				{
                    // IsDefined is case-sensitive and needs an exact member name, even though the
                    // Parse call below ignores case.
                    throw new PlatformNotSupportedException();
				}
				//end if

				//?. Is the specified target version the same as the OSVersion?
				bState = OSisThisVersion(targetVersion);
			}
			//end for
			return bState;
		}
		//end OSisThisVersion=(string)
	}
}
