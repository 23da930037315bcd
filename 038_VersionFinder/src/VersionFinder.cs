/*
 * Works out a version for a package and writes it into a string dictionary under the keys version,
 * shortversion, major, minor, build and revision. Find walks the given settings locations in order
 * through the accessor map and parses the first non-null value with GetVersionFromValue. When no
 * location yields a value, it falls back to GetVersionFromExe, which reads the executable's file
 * version resource. Both paths end in SetVersionPaths, so every call fills the same six keys in a
 * fresh dictionary.
 */
using SettingsPackageLib;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using Tortaza;
using ProgressionDesktopLib;

namespace VersionFinder
{
#pragma warning disable 108
	public class VersionFinder : IVersionFinder
	{
        const string VersionSeparator1 = ".";
        const string VersionSeparator2 = ",";

        /// <summary>
        /// Created once in the constructor and reused by every Find call on this instance.
        /// </summary>
        AccessorMap m_accessorMap = null;

        public VersionFinder()
        {
            m_accessorMap = new AccessorMap();
        }

        public StringDictionary Find(SettingsPackage package, string executable, 
            PackageLocation[] locations, StringDictionary applicationPaths)
        {
            // Set only when a settings location produced a value, so the executable is read only
            // as a fallback.
            bool done = false;            
            StringDictionary myPaths = new StringDictionary();

            // Go through the settings to check for existing information

            if (locations != null)
            {
                foreach(PackageLocation location in locations)
                {
                    // The first location returning non-null wins and the loop stops; a null or
                    // empty locations array goes straight to the executable.
                    object theValue = m_accessorMap.Extract(location);

                    if (theValue != null)
                    {
                        GetVersionFromValue(theValue, myPaths);
                        done = true;
                        break;
                    }
                }
            }

            // Do product version

            if (!done)
            {
                GetVersionFromExe(executable, myPaths);
            }

            // Done

            return myPaths;
        }

        protected void GetVersionFromExe(string executable, StringDictionary paths)
        {
            // When the file is not found, the else branch stores an empty version string with a
            // default Version, giving shortversion 0.0 and build and revision of -1.
            if (FileEx.Exists(executable))
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(executable);

                // Suck out the version
                int major = fvi.FileMajorPart;
                int minor = fvi.FileMinorPart;
                int build = fvi.FileBuildPart;
                int revision = fvi.FilePrivatePart;

                // Some versions of the runtime don't populate these, and just put the information in
                // the version, separated by dots. If read previously, these will be 0.

                if ((major == 0) && (minor == 0) && (build == 0) && (revision == 0))
                {
                    int [] versionNumbers = new int[4];

                    if (fvi.FileVersion != null && fvi.FileVersion.Length > 0)
                    {
                        string [] versionStrings = fvi.FileVersion.Split('.');

                        for (int i = 0; (i < versionStrings.Length) && i < 4; i++)
                        {
                            try
                            {
                                versionNumbers[i] = Int32.Parse(versionStrings[i]);
                            }
                            catch {}
                        }

                        major = versionNumbers[0];
                        minor = versionNumbers[1];
                        build = versionNumbers[2];
                        revision = versionNumbers[3];
                    }
                }

                // Built with the invariant culture so the text form does not depend on the current
                // locale's number formatting.
                string version = string.Format(CultureInfo.InvariantCulture, 
                    "{0}.{1}.{2}.{3}", major, minor, build, revision);

                Version versionInfo = new Version(major, minor, build, revision);

                // None was in the settings
                SetVersionPaths(version, versionInfo, paths);
            }
            else
            {
                Version versionInfo = new Version();
                SetVersionPaths(String.Empty, versionInfo, paths);
            }
        }

        protected void GetVersionFromValue(object theValue, StringDictionary paths)
        {
            // The stored version text is always the converter's string form of the raw value, even
            // when no Version could be parsed from it.
            string version = SettingsConverter.ConvertToString(theValue);
            Version versionInfo = new Version();

            // Attempt to parse the strange office long
            if (theValue.GetType() == typeof(short))
            {
                // A short or int becomes the major number only, with minor 0; the two-argument
                // constructor leaves build and revision at -1.
                versionInfo = new Version((short)theValue, 0);                
            }
            else if (theValue.GetType() == typeof(int))
            {
                versionInfo = new Version((int)theValue, 0);                
            }
            else if (theValue.GetType() == typeof(long))
            {
                long lVersion = (long)theValue;

                // Ok, take the value and get a version. This is not likely to be accurate with large
                // numbers, so assume 16 combined bits is a safe bet
                int major = (int)((lVersion >> 48) & 0xFFFF);
                int minor = (int)((lVersion >> 32) & 0xFFFF);
                int build = (int)((lVersion >> 16) & 0xFFFF);
                int revision = (int)(lVersion & 0xFFFF);
                versionInfo = new Version(major, minor, build, revision);
            }

            // Handle strings
            else
            {
                // Dots are tried first; commas are tried only when the text has no dot. A single
                // token such as "12" leaves the default Version in place.
                string[] versionNumbers = version.Split(VersionSeparator1.ToCharArray());

                if (versionNumbers.Length > 1)
                {
                    try
                    {
                        int major = Convert.ToInt32(versionNumbers[0]);
                        int minor = Convert.ToInt32(versionNumbers[1]);
                        // Missing build or revision parts default to 0, so "14.0" becomes
                        // 14.0.0.0.
                        int build = 0;
                        int revision = 0;

                        if (versionNumbers.Length > 2)
                        {
                            build = Convert.ToInt32(versionNumbers[2]);
                        }

                        if (versionNumbers.Length > 3)
                        {
                            revision = Convert.ToInt32(versionNumbers[3]);
                        }
                        versionInfo = new Version(major, minor, build, revision);
                    }
                    catch(FormatException) {}
                    catch(OverflowException) {}
                }
                else
                {
                    // Comma form. For example, "12,0,4518" gives 12.0.4518.0.
                    versionNumbers = version.Split(VersionSeparator2.ToCharArray());

                    if (versionNumbers.Length > 1)
                    {
                        try
                        {
                            int major = Convert.ToInt32(versionNumbers[0]);
                            int minor = Convert.ToInt32(versionNumbers[1]);
                            int build = 0;
                            int revision = 0;

                            if (versionNumbers.Length > 2)
                            {
                                build = Convert.ToInt32(versionNumbers[2]);
                            }

                            if (versionNumbers.Length > 3)
                            {
                                revision = Convert.ToInt32(versionNumbers[3]);
                            }
                            versionInfo = new Version(major, minor, build, revision);
                        }
                        catch(FormatException) {}
                        catch(OverflowException) {}
                    }
                }
            }

            SetVersionPaths(version, versionInfo, paths);
        }

        protected void SetVersionPaths(string version, Version versionInfo, StringDictionary paths)
        {
            // Assigning by key overwrites any earlier entry, so the six keys always reflect the
            // last value processed.
            paths["version"] = version;
            paths["shortversion"] = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", 
                versionInfo.Major, versionInfo.Minor);
            paths["major"] = SettingsConverter.ConvertToString(versionInfo.Major);
            paths["minor"] = SettingsConverter.ConvertToString(versionInfo.Minor);
            paths["build"] = SettingsConverter.ConvertToString(versionInfo.Build);
            paths["revision"] = SettingsConverter.ConvertToString(versionInfo.Revision);
        }
    }
#pragma warning restore 108
}
