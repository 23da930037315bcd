namespace MozillaPlugin
{
	using System;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Threading;
	using System.Globalization;
	using System.Text.RegularExpressions;

	using Tortaza;
	using SettingsPackageLib;
	using Progression;
	using MailLib;

	/// <summary>
	/// Mozilla Transformation for Cross-Platform browser differences
	/// </summary>
	public class MozillaTransform : ITransform
	{
		/// <summary>
		/// Folder name under the profile where inserted signatures are written; SignatureInsert and
		/// SignatureRelativePathInsert both use it, so the file path and the relative path stay in
		/// step.
		/// </summary>
		private const string c_signatureFolder = "Signatures";
		/// <summary>
		/// Static, reset by the insert profile path of each user, so only the first connection
		/// setting that converts to true is written for that user; later ones get null.
		/// </summary>
		private static bool s_connectionSet = false;
		/// <summary>
		/// False until the first HostpermDataInsert call of a user (the insert profile path resets
		/// it), so that write truncates the host permission file and every later write appends.
		/// </summary>
		private static bool s_shouldAppendToHostPerm = false;
		/// <summary>
		/// Cleared by ProfilesInsertCommon when one source profile maps onto one existing target
		/// profile; CreateProfileInsertCommon then reuses the default profile and creates none.
		/// </summary>
		private static bool s_createProfiles = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public MozillaTransform()
		{
		}

		/// <summary>
		/// Gets the default profile path
		/// </summary>
		/// <param name="profileFinder">profilefinder that contains profile information</param>
		/// <param name="options">Options container</param>
		/// <param name="shouldCreateProfile">should we create a profile if there isn't one?</param>
		/// <returns>profile path</returns>
		protected string ProfilePath(ProfileFinder profileFinder, TransformOptions options, bool shouldCreateProfile)
		{
			// A profile is created only on the insert path; the extract path never launches the
			// program.
			if (shouldCreateProfile)
			{
				s_connectionSet = false;
				s_shouldAppendToHostPerm = false;
				s_createProfiles = true;
				// Creation is attempted only when no profile exists at all, so an existing default
				// profile is never replaced.
				if (profileFinder.Count == 0)
				{

					ExternalProcessLauncher epl = new ExternalProcessLauncher();
					epl.Executable = options.variables["executable"];
					epl.Arguments = "-CreateProfile Default -NoSplash";
					// Try to run Mozilla silently
					try
					{
						// Runs the program with the create-profile arguments; any profile it
						// creates is only seen by the FindProfiles call below.
						epl.LaunchProcess();
					}
					catch (ThreadAbortException)
					{
						// Stops the launched process when this thread is aborted; the abort still
						// propagates after the catch block.
						epl.Cancel();
					}
					catch (ExternalProcessException)
					{
					}
					// Scans again so that a profile created by the launch shows up in Count and
					// DefaultProfile.
					profileFinder.FindProfiles();
				}
			}

			// Also false when the launch failed, because ExternalProcessException is swallowed
			// above; the caller then gets null and no variables are set.
			if (profileFinder.Count > 0)
			{
				// Publishes the application path and default profile name for later transforms, as
				// a side effect of resolving the path.
				options.variables["ApplicationPath"] = profileFinder.ApplicationPath;
				options.variables["DefaultProfile"] = profileFinder.DefaultProfile.Name;
				return profileFinder.DefaultProfile.Location;
			}

			return null;
		}

		/// <summary>
		/// gets the profile path for extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object MozillaProfilePathExtract(TransformOptions options)
		{
			// The Mozilla finder needs the executable variable; the Firefox and Thunderbird
			// finders take no argument.
			return ProfilePath(new ProfileFinderMozilla(options.variables["executable"]), options, false);
		}

		/// <summary>
		/// Gets profile path for insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object MozillaProfilePathInsert(TransformOptions options)
		{
			return ProfilePath(new ProfileFinderMozilla(options.variables["executable"]), options, true);
		}

		/// <summary>
		/// gets the profile path for extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object FirefoxProfilePathExtract(TransformOptions options)
		{
			return ProfilePath(new ProfileFinderFirefox(), options, false);
		}

		/// <summary>
		/// Gets profile path for insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object FirefoxProfilePathInsert(TransformOptions options)
		{
			return ProfilePath(new ProfileFinderFirefox(), options, true);
		}

		/// <summary>
		/// gets the profile path for extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object ThunderbirdProfilePathExtract(TransformOptions options)
		{
			return ProfilePath(new ProfileFinderThunderbird(), options, false);
		}

		/// <summary>
		/// Gets profile path for insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>profile path</returns>
		public object ThunderbirdProfilePathInsert(TransformOptions options)
		{
			return ProfilePath(new ProfileFinderThunderbird(), options, true);
		}

		/// <summary>
		/// Transforms the connection setting when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>new connection setting</returns>
		public object ConnectionSettingExtract(TransformOptions options)
		{
			// Extract maps each proxy mode setting to a bool that is true only when the stored
			// mode number matches that setting, e.g. AutoDetect is true only for "4".
			string string_value = SettingsConverter.ConvertToString(options.theValue);
			string name = options.setting.Name;

			// Mode numbers compared here: 1 proxy, 4 auto detect, 2 config script, 0 direct
			// connection.
			if (name == "UseProxy" && string_value == "1")
			{
				return true;
			}

			if (name == "AutoDetect" && string_value == "4")
			{
				return true;
			}

			if (name == "UseAutoConfigScript" && string_value == "2")
			{
				return true;
			}

			if (name == "DirectConnection" && string_value == "0")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Transforms the connection setting when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>new connection setting</returns>
		public object ConnectionSettingInsert(TransformOptions options)
		{
			// Once one mode has been written, every later connection setting returns null, so at
			// most one mode number is ever emitted.
			if (!s_connectionSet)
			{
				bool value = SettingsConverter.ConvertToBool(options.theValue);
				string name = options.setting.Name;

				if (name == "UseProxy")
				{
					if (value)
					{
						s_connectionSet = true;
						return 1;
					}
				}
				if (name == "AutoDetect")
				{
					if (value)
					{
						s_connectionSet = true;
						// For a package whose name starts with "Mozilla", auto detect is written
						// as 0, the same number used for a direct connection, instead of 4.
						if (options.package.Name.StartsWith("Mozilla"))
						{
							return 0;
						}
						return 4;
					}
				}
				if (name == "UseAutoConfigScript")
				{
					if (value)
					{
						s_connectionSet = true;
						return 2;
					}
				}
				if (name == "DirectConnection")
				{
					if (value)
					{
						s_connectionSet = true;
						return 0;
					}
				}
			}
			// Also returned for settings whose value is false, and for names not listed above.
			return null;
		}

		/// <summary>
		/// Transform first party cookie data when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		/// <remarks>
		/// 0: accept cookies governed by network.cookie.cookieBehavior (ie: accept all)
		/// 1: accept last 20 viewed sites
		/// 2: disable cookies
		/// </remarks>
		public object FirstPartyCookiesExtract(TransformOptions options)
		{
			// The cast truncates any fractional part; values other than 0, 1 and 2 give null, so
			// the setting is dropped.
			int value = (int)SettingsConverter.ConvertToNumber(options.theValue);
			if (value == 2)
			{
				return "block";
			}
			if (value == 0 || value == 1)
			{
				return "accept";
			}
			return null;
		}

		/// <summary>
		/// Transform first party cookie data when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object FirstPartyCookiesInsert(TransformOptions options)
		{
			string value = SettingsConverter.ConvertToString(options.theValue);
			if (value == "accept")
			{
				// "accept" is written as 1 although extract maps both 0 and 1 to "accept", so a
				// value of 0 comes back as 1 after a round trip.
				return 1;
			}
			// "prompt" has no equivalent mode, so it is written as blocking.
			if (value == "block" || value == "prompt")
			{
				return 2;
			}
			return null;
		}

		/// <summary>
		/// Transform third party cookie data when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		/// <remarks>
		/// 0: Allow all cookies
		/// 1: Do not allow third party cookies 
		/// 2: Do not allow third party cookies to be stored
		/// </remarks>
		public object ThirdPartyCookiesExtract(TransformOptions options)
		{
			// Both the 1 and the 2 modes read back as "block", so the difference between them is
			// lost on extract.
			int value = (int)SettingsConverter.ConvertToNumber(options.theValue);
			if (value == 1 || value == 2)
			{
				return "block";
			}
			if (value == 0)
			{
				return "accept";
			}
			return null;
		}

		/// <summary>
		/// Transform third party cookie data when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ThirdPartyCookiesInsert(TransformOptions options)
		{
			// Only "accept" is written back; "block" returns null, so the target's existing
			// setting is left as it was.
			string value = SettingsConverter.ConvertToString(options.theValue);
			if (value == "accept")
			{
				return 0;
			}
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEMozBehaviorCookiesExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		/// <remarks>
		/// 3 = Permit first and third party cookies based on rules set in preferences
		/// </remarks>
		public object IEMozBehaviorCookiesInsert(TransformOptions options)
		{
			string value = SettingsConverter.ConvertToString(options.theValue);
			// Any non-empty value switches the behavior to 3, the mode in the remarks that follows
			// the rules set in preferences; the value itself is ignored.
			if (value != string.Empty)
			{
				return 3;
			}
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEMozP3PLevelCookiesExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEMozP3PLevelCookiesInsert(TransformOptions options)
		{
			string value = SettingsConverter.ConvertToString(options.theValue);
			// Same rule as IEMozBehaviorCookiesInsert: any non-empty value gives 3.
			if (value != string.Empty)
			{
				return 3;
			}
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEMozP3PCookiesExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEMozP3PCookiesInsert(TransformOptions options)
		{
			string value = SettingsConverter.ConvertToString(options.theValue);
			// Maps each privacy level to a fixed eight-character policy string; unrecognised
			// levels return null.
			if (value == "high")
			{
                return "rrrraaaa";
			}
			if (value == "medium-high")
			{
                return "arfraaaa";
			}
            if (value == "medium")
			{
                return "ardfaaaa";
			}
            if (value == "low")
			{
                return "adadaaaa";
			}
			return null;
		}
		
		/// <summary>
		/// Sets up the IE cookie management behavior when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEFFDefaultCookiesExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Sets up the IE cookie management behavior when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object IEFFDefaultCookiesInsert(TransformOptions options)
		{
			string value = SettingsConverter.ConvertToString(options.theValue);
			// Folds the four levels into three: high gives 2, medium-high and medium give 1, low
			// gives 0.
			if (value == "high")
			{
				return 2;
			}
			if (value == "medium-high" || value == "medium")
			{
				return 1;
			}
			if (value == "low")
			{
				return 0;
			}
			return null;
		}


		/// <summary>
		/// Transform host perm data when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object HostpermTreeExtract(TransformOptions options)
		{
			// The setting name chooses which permission category is gathered, so one file serves
			// the cookie, popup, install and image site lists.
			string setting_name = options.setting.Name;
			KeyTree sitesTree = new KeyTree("HostPerm");
			FileToken ftoken = options.theValue as FileToken;
			// Returns an empty string rather than null when the value is not a file token.
			if (ftoken == null)
			{
				return string.Empty;
			}
			string fileName = PathEx.GetFullPath(ftoken.FilePath);
			using (StreamReader reader = new StreamReaderEx(fileName))
			{
				// Matches tab-separated lines of the form host, category, permission, site.
				// Because of the ^ and $ anchors there is at most one match per line, so the
				// NextMatch loop ends after one pass.
				Regex regex = new Regex(@"^\s*host\s*(?<catName>[^\t]+)\s*(?<permission>[^\t]+)\s*(?<site>[^\t]+)\s*$", RegexOptions.IgnoreCase);

				string line;

				// Process each line until end of file
				while ((line = reader.ReadLine()) != null)
				{
					Match m = regex.Match(line);
					while (m.Success)
					{
						GroupCollection g = m.Groups;
						string catName = g["catName"].Value;
						string site = g["site"].Value;

						m = m.NextMatch();

						// Duplicate sites are passed to AddSubKey unchanged; this method does not
						// merge them.
						if (catName == "cookie" && setting_name == "CookiesPermissions")
						{
							sitesTree.AddSubKey(site);
						}
						else if (catName == "popup" && setting_name == "AllowedSites")
						{
							sitesTree.AddSubKey(site);
						}
						else if (catName == "install" && setting_name == "InstallSoftwareSites")
						{
							sitesTree.AddSubKey(site);
						}
						else if (catName == "image" && setting_name == "ShowImagesSites")
						{
							sitesTree.AddSubKey(site);
						}
					}
				}
			}
			// An empty tree becomes null, so a file with no matching entries produces no setting.
			if (sitesTree.SubKeys.Length == 0)
			{
				return null;
			}
			return sitesTree;
		}

		/// <summary>
		/// Transform host perm data when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object HostpermTreeInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Transform host perm data when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object HostpermDataExtract(TransformOptions options)
		{
			string name = options.setting.Name;
			string site = options.setting.Locations[0].Location;
			// The Site and PopupSite names return the location itself, which is the site key,
			// without reading the file.
			if (name == "Site" || name == "PopupSite")
				return site;
			
			// Needs a file token; a value of any other type gives an empty string.
			FileToken ftoken = options.theValue as FileToken;
			if (ftoken == null)
			{
				return string.Empty;
			}
			string fileName = PathEx.GetFullPath(ftoken.FilePath);
			using (StreamReader reader = new StreamReaderEx(fileName))
			{
				Regex regex = new Regex(@"^\s*host\s*(?<catName>[^\t]+)\s*(?<permission>[^\t]+)\s*(?<site>[^\t]+)\s*$", RegexOptions.IgnoreCase);

				string line;

				// Process each line until end of file
				while ((line = reader.ReadLine()) != null)
				{
					Match m = regex.Match(line);
					while (m.Success)
					{
						GroupCollection g = m.Groups;
						string catName = g["catName"].Value;
						string permission = g["permission"].Value;
						string site2 = g["site"].Value;

						m = m.NextMatch();

						// Returns the permission of the first line whose category and site match;
						// later duplicate lines for the same site are ignored.
						if (catName == "cookie" && site == site2 && name == "CookiePermission")
						{
							return permission;
						}
						if (catName == "install" && site == site2 && name == "InstallPermission")
						{
							return permission;
						}
						if (catName == "image" && site == site2 && name == "ImagePermission")
						{
							return permission;
						}

					}
				}
			}
			// An empty string, not null, means no matching entry was found.
			return string.Empty;
		}

		/// <summary>
		/// Transform host perm data when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object HostpermDataInsert(TransformOptions options)
		{
			// Every permission of every site is written to the file named by the first location.
			string fileName = ((PackageSetting)options.setting).Locations[0].File;
			string site = options.setting.Locations[0].Location;
			string value = SettingsConverter.ConvertToString(options.theValue);
			string name = options.setting.Name;

			//	this value is handled when we handle the sites tree
			if (name == "Site")
				return null;

			//	we'll accept all popup data no matter what
			if (name == "PopupSite")
				value = "1";

			string entry = string.Empty;

			// Any other setting name leaves entry empty and still writes a line with an empty
			// category.
			switch (name)
			{
				case "ImagePermission":
					entry = "image"; break;

				case "CookiePermission":
					entry = "cookie"; break;

				case "InstallPermission":
					entry = "install"; break;

				case "PopupSite":
					entry = "popup"; break;
			}

			// The first call for a user overwrites the file and all later calls append.
			using (StreamWriter writer = new StreamWriterEx(PathEx.GetFullPath(fileName), s_shouldAppendToHostPerm))
				writer.WriteLine(string.Format("host\t{0}\t{1}\t{2}", entry, value, site));

			// Set after the write, so a write that throws leaves the next call still in truncate
			// mode.
			s_shouldAppendToHostPerm = true;

			return null;
		}

		/// <summary>
		/// Transform file path name when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object FilePathExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Transform file path name when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object FilePathInsert(TransformOptions options)
		{
			string theString = SettingsConverter.ConvertToString(options.theValue);
			// An existing directory is returned unchanged; otherwise the directory is created
			// here.
			if (Directory.Exists(theString))
			{
				return theString;
			}
			try
			{
				Directory.CreateDirectory(theString);
				return theString;
			}
			catch
			{
				// Any failure to create the directory drops the setting.
				return null;
			}
		}

		/// <summary>
		/// Transform download folder when extracting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object DownloadFolderExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Transform download folder when Inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object DownloadFolderInsert(TransformOptions options)
		{
			// The number 2 is dropped only when varDownloadDir has no value, so the value is not
			// written without a folder to go with it.
			if (	!options.variables.ContainsNonNullValueForSymbol("varDownloadDir") 
				&&	SettingsConverter.ConvertToNumber(options.theValue) == 2
			   )
			{
				return null;
			}
			return options.theValue;
		}

		/// <summary>
		/// Transform profiles when inserting
		/// </summary>
		/// <param name="options">Options container</param>
		/// <param name="profileFinder">ProfileFinder that has profile information</param>
		/// <returns>keytree of profile names</returns>
		public object ProfilesInsertCommon(TransformOptions options, ProfileFinder profileFinder)
		{
			// A value that is not a key tree yields null.
			KeyTree profilesTree = options.theValue as KeyTree;
			KeyTree transformedProfilesTree = null;

			if (profilesTree != null)
			{
				profileFinder.FindProfiles();

				//	Check for the default profile thing in input settings
				if (profilesTree.SubKeys.Length == 1 && profileFinder.Count == 1)
				{
					s_createProfiles = false;

					transformedProfilesTree = new KeyTree(profilesTree.Key);
					transformedProfilesTree.AddSubKey(profileFinder.DefaultProfile.Name);
				}
				else
				{
					transformedProfilesTree = profilesTree;
				}
			}

			return transformedProfilesTree;
		}

		/// <summary>
		/// Transform profiles on extraction for Mozilla
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object MozillaProfilesExtract(TransformOptions options)
		{
			// Lists the names of every profile found; the result is an empty tree when none exist.
			ProfileFinder profileFinder = new ProfileFinderMozilla(options.variables["executable"]);

			profileFinder.FindProfiles();

			KeyTree profilesTree = new KeyTree(options.setting.Name);
			foreach (Profile profile in profileFinder.Profiles)
			{
				profilesTree.AddSubKey(profile.Name);
			}

			return profilesTree;
		}

		/// <summary>
		/// Transform profiles on insertion for Mozilla
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object MozillaProfilesInsert(TransformOptions options)
		{
			return ProfilesInsertCommon(options, new ProfileFinderMozilla(options.variables["executable"]));
		}

		/// <summary>
		/// Transform profiles on extraction for Thunderbird
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ThunderbirdProfilesExtract(TransformOptions options)
		{
			ProfileFinder profileFinder = new ProfileFinderThunderbird();

			profileFinder.FindProfiles();

			KeyTree profilesTree = new KeyTree(options.setting.Name);
			foreach (Profile profile in profileFinder.Profiles)
			{
				profilesTree.AddSubKey(profile.Name);
			}

			return profilesTree;
		}

		/// <summary>
		/// Transform profiles on insertion for Thunderbird
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ThunderbirdProfilesInsert(TransformOptions options)
		{
			return ProfilesInsertCommon(options, new ProfileFinderThunderbird());
		}

        /// <summary>
        /// Transform CreateProfile on insertion
        /// </summary>
        /// <param name="options">Options container</param>
        /// <param name="profileFinder">ProfileFinder that has profile information</param>
        /// <returns>extracted data</returns>
        public object CreateProfileInsertCommon(TransformOptions options, ProfileFinder profileFinder)
        {
            // Depends on ProfilesInsertCommon having run first in this process, because that is
            // what can clear s_createProfiles.
            if (s_createProfiles)
            {
                string name = options.variables["varProfileName"];

                // Without a profile name nothing is created.
                if (name == null)
                {
                    return null;
                }

                bool createProfile = true;
                profileFinder.FindProfiles();

                // Name comparison is exact and case-sensitive, so a name differing only in case
                // creates a second profile.
                foreach (Profile profile in profileFinder.Profiles)
                {
                    if (profile.Name == name)
                    {
                        createProfile = false;
                        break;
                    }
                }

                if (createProfile)
                {
                    profileFinder.AddProfile(name);
                }
            }
            else
            {
                // In reuse mode, later transforms see the default profile's name in varProfileName
                // instead of the source name.
                options.variables["varProfileName"] = profileFinder.DefaultProfile.Name;
            }

            return null;
        }

        /// <summary>
        /// Transform create profile on extraction for Mozilla
        /// </summary>
        /// <param name="options">Options container</param>
        /// <returns>extracted data</returns>
        public object MozillaCreateProfileExtract(TransformOptions options)
        {
            return null;
        }

        /// <summary>
        /// Transform create profile on insertion for Mozilla
        /// </summary>
        /// <param name="options">Options container</param>
        /// <returns>extracted data</returns>
        public object MozillaCreateProfileInsert(TransformOptions options)
        {
            return CreateProfileInsertCommon(options, new ProfileFinderMozilla(options.variables["executable"]));
        }

        /// <summary>
        /// Transform create profile on extraction for Thunderbird
        /// </summary>
        /// <param name="options">Options container</param>
        /// <returns>extracted data</returns>
        public object ThunderbirdCreateProfileExtract(TransformOptions options)
        {
            return null;
        }

        /// <summary>
        /// Transform create profile on insertion for Thunderbird
        /// </summary>
        /// <param name="options">Options container</param>
        /// <returns>extracted data</returns>
        public object ThunderbirdCreateProfileInsert(TransformOptions options)
        {
            return CreateProfileInsertCommon(options, new ProfileFinderThunderbird());
        }

		/// <summary>
		/// Transform the password setting when extracting
		/// </summary> 		
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsurePasswordFileExtract(TransformOptions options)
		{
			// Only a directory token is accepted; any other value gives null.
			if (!(options.theValue is DirectoryToken))
			{
				return null;
			}
			string directory = (options.theValue as DirectoryToken).Directory;
			MozillaPreferences mozillaPrefs = new MozillaPreferences(directory);
			// The empty-string default means a missing preference reads back as empty.
			string fileName = mozillaPrefs.PreferenceByName("signon.SignonFileName", Encoding.UTF8, string.Empty);
			return fileName;
		}

				
			
		/// <summary>
		/// Transform the password setting when inserting
		/// </summary> 		
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsurePasswordFileInsert(TransformOptions options)
		{
			if (!(options.theValue is DirectoryToken))
			{
				return null;
			}
			string directory = (options.theValue as DirectoryToken).Directory;
			MozillaPreferences mozillaPrefs = new MozillaPreferences(directory);

			string fileName = mozillaPrefs.PreferenceByName("signon.SignonFileName", Encoding.UTF8, string.Empty);
			// Only when no password file name is set: an empty file is created, its name is
			// recorded, wallet.caveat is set to true and the preferences are saved. A name that is
			// already set is kept as it is.
			if (fileName == null || fileName == string.Empty)
			{
				// Fixed file name created inside the profile directory.
				fileName = "21971106.s";
				FileEx.Create(PathEx.Combine(directory, fileName)).Close();
				mozillaPrefs.SetPreference("signon.SignonFileName", Encoding.UTF8.GetBytes(fileName), typeof(string));
				mozillaPrefs.SetPreference("wallet.caveat", true, typeof(bool));
				mozillaPrefs.SavePreferences();
			}
			return fileName;
		}
	
		/// <summary>
		/// Transform the password file needs origination when extracting
		/// </summary> 		
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsurePasswordFileWasSetExtract(TransformOptions options)
		{
			// The file is passed through only when a password file name variable is set; otherwise
			// the setting is dropped.
			if (options.variables.ContainsNonNullValueForSymbol("varMozillaPasswordFileName") && options.theValue is FileToken)
			{
				return options.theValue;
			}
			return null;
		}

				
			
		/// <summary>
		/// Transform the password setting when inserting
		/// </summary> 		
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsurePasswordFileWasSetInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Transforms a tree so all it's values are valid names
		/// </summary>
		/// <param name="theValue">tree to transform</param>
		/// <returns>transformed tree</returns>
		private object TransformTreeToValidNames(object theValue)
		{
			// Only the direct subkeys and values are renamed; deeper levels are not copied into
			// the output tree.
			KeyTree inputTree = theValue as KeyTree;
			KeyTree outputTree = null;
			if (inputTree != null)
			{
				outputTree = new KeyTree(inputTree.Key);
				// Subkeys are copied by name only; their own values and subkeys are left out.
				foreach (KeyTree keyTree in inputTree.SubKeys)
				{
					outputTree.AddSubKey(ReplaceNonAlpha(keyTree.Key));
				}
				foreach (KeyTree.Value value in inputTree.Values)
				{
					outputTree.AddValue(ReplaceNonAlpha(value.Name), value.Data);
				}
			}
			return outputTree;
		}

		/// <summary>
		/// replaces non-alpha numeric characters in a string
		/// </summary>
		/// <param name="stringWithNonAlphaChars">string to transform</param>
		/// <returns>string with non alpha characters removed</returns>
		public static string ReplaceNonAlpha(string stringWithNonAlphaChars)
		{
			// Each character outside ASCII letters and digits becomes "_" followed by its decimal
			// code, e.g. "a.b" becomes "a_46b" and "x y" becomes "x_32y". The output never
			// contains the separators it replaced, and an empty input gives an empty result.
			StringBuilder output = new StringBuilder(stringWithNonAlphaChars.Length);
			StringReader input = new StringReader(stringWithNonAlphaChars);
			int value;
			while ((value = input.Read()) > -1)
			{
				// value between a-z, A-Z, 0-9
				if (	(value >= (int)'a' && value <= (int)'z') 
					|| (value >= (int)'A' && value <= (int)'Z')
					|| (value >= (int)'0' && value <= (int)'9')
					)
				{
					output.Append((char)value);
				}
				else
				{
					output.Append('_');
					output.Append(value.ToString(CultureInfo.InvariantCulture));
				}
			}
			return output.ToString();		
		}

		/// <summary>
		/// transform MailAccountTree excluding values without identities
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformMailAccountTreeExtract(TransformOptions options)
		{
			KeyTree inputTree = options.theValue as KeyTree;
			// Only accounts that have an identities value, matched without regard to case, are
			// kept; the result is empty, not null, when there are none.
			KeyTree indentitiesTree = new KeyTree(options.setting.Name);
			if (inputTree != null)
			{
				CaseInsensitiveString identities = "identities";
				bool gotIdentities;
				foreach (KeyTree keyTree in inputTree.SubKeys)
				{
					gotIdentities = false;
					foreach (KeyTree.Value value in keyTree.Values)
					{
						if ((CaseInsensitiveString)value.Name == identities)
						{
							gotIdentities = true;
							break;
						}
					}
					if (gotIdentities)
					{
						indentitiesTree.AddSubKey(keyTree.Key);
					}
				}
			}
			return indentitiesTree;
		}

		/// <summary>
		/// transform MailAccountTree 
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformMailAccountTreeInsert(TransformOptions options)
		{
			return TransformTreeToValidNames(options.theValue);
		}

		/// <summary>
		/// Transform EnsureValidServerName on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsureValidServerNameExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Transform EnsureValidServerName on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object EnsureValidServerNameInsert(TransformOptions options)
		{
			string hostName = SettingsConverter.ConvertToString(options.theValue);
			// The host name is encoded so it can be used as a key name, e.g. "mail.example.org"
			// becomes "mail_46example_46org".
			hostName = ReplaceNonAlpha(hostName);
			return hostName;
		}

		/// <summary>
		/// Transform ConvertHostNameAndTypeToServerDirectory on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ConvertHostNameAndTypeToServerDirectoryExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform ConvertHostNameAndTypeToServerDirectory on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ConvertHostNameAndTypeToServerDirectoryInsert(TransformOptions options)
		{
			// Returns null, so nothing is written, when a server directory is already known or the
			// profile path or server type is missing.
			if (options.variables.ContainsNonNullValueForSymbol("varAlreadyHasServerDirectory"))
			{
				return null;
			}
			string profilePath = options.variables.GetSymbol("ProfilePath");
			if (profilePath == null)
			{
				return null;
			}
			string serverType = options.variables.GetSymbol("varType");
			if (serverType == null)
			{
				return null;
			}
			// IMAP accounts live under ImapMail and all other types under Mail; the type is
			// compared without regard to case.
			string imapDirectoryName = ((CaseInsensitiveString)serverType == new CaseInsensitiveString("imap")) ? "ImapMail" : "Mail";
			string hostName;
			// A recorded old host name is preferred over the incoming value, so the directory
			// keeps its original name.
			if (options.variables.ContainsNonNullValueForSymbol("varOldHostName"))
			{
				hostName = options.variables.GetSymbol("varOldHostName");
			}
			else
			{
				hostName = SettingsConverter.ConvertToString(options.theValue);
			}
			// Returns the case of the existing path on disk, e.g. profile\ImapMail\host.
			return PathEx.GetCorrectCaseForPath(PathEx.Combine(PathEx.Combine(profilePath, imapDirectoryName), hostName));
		}

		/// <summary>
		/// Transform ConvertHostNameAndTypeToServerDirectoryRelative on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ConvertHostNameAndTypeToServerDirectoryRelativeExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform ConvertHostNameAndTypeToServerDirectoryRelative on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object ConvertHostNameAndTypeToServerDirectoryRelativeInsert(TransformOptions options)
		{
			if (options.variables.ContainsNonNullValueForSymbol("varAlreadyHasServerDirectory"))
			{
				return null;
			}
			string profilePath = options.variables.GetSymbol("ProfilePath");
			if (profilePath == null)
			{
				return null;
			}
			string serverType = options.variables.GetSymbol("varType");
			if (serverType == null)
			{
				return null;
			}
			string imapDirectoryName = ((CaseInsensitiveString)serverType == new CaseInsensitiveString("imap")) ? "ImapMail" : "Mail";
			string hostName;
			if (options.variables.ContainsNonNullValueForSymbol("varOldHostName"))
			{
				hostName = options.variables.GetSymbol("varOldHostName");
			}
			else
			{
				hostName = SettingsConverter.ConvertToString(options.theValue);
			}
			// Takes the folder's on-disk case from the absolute path but returns a path relative
			// to the profile, e.g. "[ProfD]ImapMail/host".
			imapDirectoryName = PathEx.GetFileName(PathEx.GetCorrectCaseForPath(PathEx.Combine(profilePath, imapDirectoryName)));
			return String.Format("[ProfD]{0}/{1}", imapDirectoryName, hostName);
		}

		/// <summary>
		/// Transform MozillaMessageFilter on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object FilterLogEnabledExtract(TransformOptions options)
		{
			string file = options.setting.Locations[0].File;
			return MozillaMessageFilterFile.IsLoggingEnabled(file);
		}

		/// <summary>
		/// Transform MozillaMessageFilter on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object FilterLogEnabledInsert(TransformOptions options)
		{
			string file = options.setting.Locations[0].File;
			MozillaMessageFilterFile.SetLoggingEnabled(file, SettingsConverter.ConvertToBool(options.theValue));
			return null;
		}

		/// <summary>
		/// Transform IdentityTree on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformIdentityTreeExtract(TransformOptions options)
		{
			KeyTree fullIdentityTree = new KeyTree(options.setting.Name);
			// Splits a comma list into one value per identity, with name and data both equal to
			// the identity. Spaces are kept and an empty string gives a single empty entry.
			foreach (string identity in ((string)options.theValue).Split(','))
			{
				fullIdentityTree.AddValue(identity, identity);
			}
			return fullIdentityTree;
		}
	
		/// <summary>
		/// Transform IdentityTree on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformIdentityTreeInsert(TransformOptions options)
		{
			return TransformTreeToValidNames(options.theValue);
		}

		/// <summary>
		/// Transform SignatureName on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureNameExtract(TransformOptions options)
		{
			string fileName = SettingsConverter.ConvertToString(options.theValue);
			// Only the file name without its extension is kept, to be used as the signature name.
			return PathEx.GetFileNameWithoutExtension(fileName);
		}

		/// <summary>
		/// Transform SignatureName on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureNameInsert(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform Signature on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureExtract(TransformOptions options)
		{
			string fileName = SettingsConverter.ConvertToString(options.theValue);
			// The path is converted from UTF-8 bytes into the OEM code page to locate the file,
			// and the file is read in OEM. SignatureInsert reverses this conversion.
			Encoding oemEncoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);
			byte[] utf8Bytes = Encoding.UTF8.GetBytes(fileName);
			fileName = oemEncoding.GetString(utf8Bytes);
			string signature = null;
			// A missing file gives null, so the setting is dropped.
			if (FileEx.Exists(fileName))
			{
				StreamReader sr = new StreamReaderEx(fileName, oemEncoding);
				signature = sr.ReadToEnd();
				sr.Close();
			}
			return signature;
		}

		/// <summary>
		/// Transform Signature on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureInsert(TransformOptions options)
		{
			string profilePath = options.variables.GetSymbol("ProfilePath");
			if (profilePath == null)
			{
				return null;
			}
			string signaturePath = PathEx.Combine(profilePath, c_signatureFolder);
			// Created on demand; a path that cannot be created throws out of this method.
			if (!Directory.Exists(signaturePath))
			{
				Directory.CreateDirectory(signaturePath);
			}
			string signatureName = options.variables.GetSymbol("varSignatureName");
			if (signatureName == null)
			{
				// Without a name a new GUID is used. SignatureRelativePathInsert picks its own
				// GUID separately, so the two paths match only when varSignatureName is set.
				signatureName = Guid.NewGuid().ToString();
			}
			string signatureText = SettingsConverter.ConvertToString(options.theValue);
			string fullSignatureName = PathEx.Combine(signaturePath, signatureName);
			Encoding oemEncoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);
			// Overwrites any existing file with the same name; the signature text is written in
			// the OEM code page.
			StreamWriter sw = new StreamWriterEx(fullSignatureName, false, oemEncoding);
			sw.WriteLine(signatureText);
			sw.Close();
			// The path is reinterpreted from OEM bytes as UTF-8, the reverse of the conversion in
			// SignatureExtract.
			byte[] oemBytes = oemEncoding.GetBytes(fullSignatureName);
			fullSignatureName = Encoding.UTF8.GetString(oemBytes);
			return fullSignatureName;
		}

		/// <summary>
		/// Transform SignatureRelativePath on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureRelativePathExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform SignatureRelativePath on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SignatureRelativePathInsert(TransformOptions options)
		{
			string profilePath = options.variables.GetSymbol("ProfilePath");
			if (profilePath == null)
			{
				return null;
			}
			StringBuilder relativePath = new StringBuilder(@"[ProfD]");
			// Adds one "../" per path separator, to climb from the profile directory up to the
			// root, e.g. "C:\a\b" has three parts and gets "../../".
			for (int count = 0, max = profilePath.Split(PathEx.DirectorySeparatorChar).Length; count < max - 1; count++)
			{
				relativePath.Append(@"../");
			}
			string tempPath;
			// Strips the drive prefix, e.g. "C:\a\b" becomes "a\b", so the result is
			// "[ProfD]../../a/b/Signatures/name".
			if (WindowsVersion.IsWindows() && profilePath.Length > 2 && profilePath[1] == PathEx.VolumeSeparatorChar)
			{
				tempPath = profilePath.Substring(3);
			}
			else
			{
				tempPath = profilePath;
			}
			relativePath.Append(tempPath.Replace(PathEx.DirectorySeparatorChar, '/'));
			relativePath.Append('/');
			relativePath.Append(c_signatureFolder);
			relativePath.Append('/');
			string signatureName = options.variables.GetSymbol("varSignatureName");
			if (signatureName == null)
			{
				signatureName = Guid.NewGuid().ToString();
			}
			relativePath.Append(signatureName);
			return relativePath.ToString();
		}

		/// <summary>
		/// Transform SMTPServer on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformSMTPServerTreeExtract(TransformOptions options)
		{
			KeyTree fullTree = new KeyTree(options.setting.Name);
			// Splits a comma list into one subkey per server; an empty string gives a single empty
			// subkey.
			foreach (string smtpServer in ((string)options.theValue).Split(','))
			{
				fullTree.AddSubKey(smtpServer);
			}
			return fullTree;
		}

		/// <summary>
		/// Transform SMTPServer on insertion
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object TransformSMTPServerTreeInsert(TransformOptions options)
		{
			return TransformTreeToValidNames(options.theValue);
		}

		/// <summary>
		/// Transform firefox toolbar insertion on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SetupFirefoxToolbarExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform firefox toolbar insertion on insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SetupFirefoxToolbarInsert(TransformOptions options)
		{
			return SetupToolbarInsert(options, "browser");
		}

		/// <summary>
		/// Transform mozilla toolbar insertion on extraction
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SetupMozillaToolbarExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
		/// Transform mozilla toolbar insertion on insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SetupMozillaToolbarInsert(TransformOptions options)
		{
			return SetupToolbarInsert(options, "navigator");
		}

		/// <summary>
		/// Transform mozilla browser family toolbar insertion on insert
		/// </summary>
		/// <param name="options">Options container</param>
		/// <returns>extracted data</returns>
		public object SetupToolbarInsert(TransformOptions options, string browserName)
		{
			// localstore.rdf must already exist; FileMode.Open throws when it does not.
			string profilePath = PathEx.Combine(options.variables["ProfilePath"], "localstore.rdf");
			NameTable nt = new NameTable();
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
			Stream fStream = new FileStreamEx(profilePath, FileMode.Open);
			XmlDocument xml = new XmlDocument();
			// An empty file is not parsed. It starts as a new document and is given an RDF root
			// below.
			if (fStream.Length > 0)
			{
				XmlTextReader reader = new XmlTextReader(fStream, nt);
				// External entities and DTDs are not resolved while loading.
				reader.XmlResolver = null;
				xml.Load(reader);
				reader.Close();
			}
			else
			{
				fStream.Close();
			}

			nsmgr.AddNamespace("NC", "http://home.netscape.com/NC-rdf#");
			nsmgr.AddNamespace("RDF", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			XmlNode root = xml.SelectSingleNode("RDF:RDF", nsmgr);
			if (root == null)
			{
				root = xml.CreateElement("RDF:RDF", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
				xml.AppendChild(root);
			}
			string browser = string.Format("chrome://{0}/content/{0}.xul", browserName);
			// Looks up the description for the browser window by its about attribute and creates
			// it if it is missing, so running this again adds no duplicate.
			XmlNode browserNode = root.SelectSingleNode("RDF:Description[@RDF:about='" + browser + "']", nsmgr);
			if (browserNode == null)
			{
				browserNode = xml.CreateElement("RDF:Description", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
				(browserNode as XmlElement).SetAttribute("about", "http://www.w3.org/1999/02/22-rdf-syntax-ns#", browser);
				root.AppendChild(browserNode);
			}
			string[] resources = new string[]{"chrome://{0}/content/{0}.xul#PersonalToolbar"
											 ,"chrome://{0}/content/{0}.xul#nav-bar"
											 ,"chrome://{0}/content/{0}.xul#status-bar"
											 ,"chrome://{0}/content/{0}.xul#main-window"
											 ,"chrome://{0}/content/{0}.xul#toggle_taskbar"
											 ,"chrome://{0}/content/{0}.xul#sidebar-box"
											 ,"chrome://{0}/content/{0}.xul#sidebar-title"
											 };
			foreach (string resource in resources)
			{
				string toolbarResource = string.Format(resource, browserName);
				// A persist entry is added only when it is missing, which keeps repeated runs from
				// adding duplicates.
				XmlNode toolbarNode = browserNode.SelectSingleNode("NC:persist[@RDF:resource='" + toolbarResource + "']", nsmgr);
				if (toolbarNode == null)
				{
					toolbarNode = xml.CreateElement("NC:persist", "http://home.netscape.com/NC-rdf#");
					(toolbarNode as XmlElement).SetAttribute("resource", "http://www.w3.org/1999/02/22-rdf-syntax-ns#", toolbarResource);
					browserNode.AppendChild(toolbarNode);
				}
			}

			{
				// Rewrites the whole file as indented UTF-8 without a byte order mark. The read
				// stream is closed before this point; when the file was not empty that happens
				// through the reader's Close.
				XmlTextWriter writer = new XmlTextWriter(profilePath, new UTF8Encoding(false, false));
				writer.Formatting = Formatting.Indented;
				xml.Save(writer);
				writer.Close();
				return null;
			}
		}
	}
}
