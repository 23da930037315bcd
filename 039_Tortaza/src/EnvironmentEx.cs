/*
 * Gives static access to the process environment and resolves well-known folder paths, either for
 * the current process or for another user identified by a registry hive path and a profile path.
 * Most properties and methods are direct pass-throughs to System.Environment. Folder paths live in
 * one shared static table keyed by SpecialFolder. GetFolderPath fills it from the host on first
 * use unless SetUserEnvironment has already filled it. For another user, each folder is looked up
 * in that user's Explorer registry keys, then guessed from the profile path, then derived by
 * swapping the host profile prefix out of the host's own path. The Profiles entry is always
 * computed last, because its fallback reads other entries from the same table.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32.Security;
using Tortaza.PInvoke;

namespace Tortaza
{
	/// <summary>
	/// Implements System Environment class with support for user profiles ( System.Environment.SpecialFolder ) and some reintegration methods from System namespace
	/// </summary>
	public class EnvironmentEx
	{
		/// <summary>
		/// Private so the class is not instantiated from outside; callers use the static members.
		/// </summary>
		private EnvironmentEx()
		{
		}
		#region Properties
		/// <summary>
		/// Like the other properties in this region, this reads the System.Environment member of
		/// the same name on every call; nothing is cached here.
		/// </summary>
		public static string CommandLine
		{
			get
			{
				return Environment.CommandLine;
			}
		}

		public static string CurrentDirectory
		{
			get
			{
				return Environment.CurrentDirectory;
			}
			set
			{
				Environment.CurrentDirectory = value;
			}
		}

		public static int ExitCode
		{
			get
			{
				return Environment.ExitCode;
			}
		}

		public bool HasShutdownStarted
		{
			get
			{
				return Environment.HasShutdownStarted;
			}
		}

		public static string MachineName
		{
			get
			{
				return Environment.MachineName;
			}
		}

		public static string NewLine
		{
			get
			{
				return Environment.NewLine;
			}
		}

		public static OperatingSystem OSVersion
		{
			get
			{
				return Environment.OSVersion;
			}
		}

		public static string StackTrace
		{
			get
			{
				return Environment.StackTrace;
			}
		}

		public static string SystemDirectory
		{
			get
			{
				return Environment.SystemDirectory;
			}
		}

		public static int TickCount
		{
			get
			{
				return Environment.TickCount;
			}
		}

		public static string UserDomainName
		{
			get
			{
				return Environment.UserDomainName;
			}
		}

		public static bool UserInteractive
		{
			get
			{
				return Environment.UserInteractive;
			}
		}

		public static string UserName
		{
			get
			{
				return Environment.UserName;
			}
		}

		public static Version Version
		{
			get
			{
				return Environment.Version;
			}
		}

		public static long WorkingSet
		{
			get
			{
				return Environment.WorkingSet;
			}
		}
		#endregion Properties

		#region Methods
		public static void Exit( int exitCode )
		{
			Environment.Exit( exitCode );
		}

		public static string ExpandEnvironmentVariables( string name )
		{
			return Environment.ExpandEnvironmentVariables( name );
		}

		public static string[] GetCommandLineArgs()
		{
			return Environment.GetCommandLineArgs();
		}

		public static string GetEnvironmentVariable( string name )
		{
			return Environment.GetEnvironmentVariable( name );
		}

		/// <summary>
		/// Goes through the Kernel32 P/Invoke wrapper rather than System.Environment, unlike the
		/// other members in this region.
		/// </summary>
		public static void SetEnvironmentVariable( string name, string value )
		{
			Kernel32.SetEnvironmentVariable( name, value );
		}

		public static IDictionary GetEnvironmentVariables()
		{
			return Environment.GetEnvironmentVariables();
		}

		/// <summary>
		/// The cast keeps the number unchanged, because the members of SpecialFolder copied from
		/// System.Environment.SpecialFolder share its values. It is needed because the table's keys
		/// are boxed EnvironmentEx.SpecialFolder values, and a boxed
		/// System.Environment.SpecialFolder would not match them.
		/// </summary>
		public static string GetFolderPath( System.Environment.SpecialFolder folder )
		{
			return GetFolderPath( (SpecialFolder) folder );
		}

		/// <summary>
		/// The table is filled lazily with host defaults on the first call, unless
		/// SetUserEnvironment ran first and set the flag. In that case the user-specific paths are
		/// kept.
		/// </summary>
		public static string GetFolderPath( SpecialFolder folder )
		{
			if ( !s_initializedSpecialFolders )
			{
				InitializeDefaultSpecialFolders();
			}
			// A folder that has no entry gives null, because the Hashtable indexer returns null
			// for a missing key. Aliases such as MyDocuments share Personal's number and so read
			// the same entry.
			return (string) s_specialFolders[ folder ];
		}
		#endregion Methods
		/// <summary>
		/// Size in characters of the buffers that receive localized folder names from LoadString;
		/// longer strings are cut to fit.
		/// </summary>
		const int MaxPath = 260;
		const string KernelDll = @"kernel32.dll";
		const string ShellDll = @"shell32.dll";
		const string UserEnvDll = @"userenv.dll";

		/// <summary>
		/// Members copied from System.Environment.SpecialFolder keep its numbers, so they can be
		/// handed to the framework. Members that are not defined there are passed by number to
		/// SHGetFolderPath. Temp is never passed to either, because it is filled from the TEMP
		/// variable instead.
		/// </summary>
		public enum SpecialFolder
		{
			// From System.Environment
			Desktop								= (int) global::System.Environment.SpecialFolder.Desktop,
			MyComputer							= (int) global::System.Environment.SpecialFolder.MyComputer,
			Programs							= (int) global::System.Environment.SpecialFolder.Programs,
			Personal							= (int) global::System.Environment.SpecialFolder.Personal,
			Favorites							= (int) global::System.Environment.SpecialFolder.Favorites,
			Startup								= (int) global::System.Environment.SpecialFolder.Startup,
			Recent								= (int) global::System.Environment.SpecialFolder.Recent,
			SendTo								= (int) global::System.Environment.SpecialFolder.SendTo,
			StartMenu							= (int) global::System.Environment.SpecialFolder.StartMenu,
			MyMusic								= (int) global::System.Environment.SpecialFolder.MyMusic,
			MyVideo								= (int) global::System.Environment.SpecialFolder.MyVideos,
			DesktopDirectory					= (int) global::System.Environment.SpecialFolder.DesktopDirectory,
			Templates							= (int) global::System.Environment.SpecialFolder.Templates,
			ApplicationData						= (int) global::System.Environment.SpecialFolder.ApplicationData,
			LocalApplicationData				= (int) global::System.Environment.SpecialFolder.LocalApplicationData,
			InternetCache						= (int) global::System.Environment.SpecialFolder.InternetCache,
			Cookies								= (int) global::System.Environment.SpecialFolder.Cookies,
			History								= (int) global::System.Environment.SpecialFolder.History,
			CommonApplicationData				= (int) global::System.Environment.SpecialFolder.CommonApplicationData,
			System								= (int) global::System.Environment.SpecialFolder.System,
			ProgramFiles						= (int) global::System.Environment.SpecialFolder.ProgramFiles,
			MyPictures							= (int) global::System.Environment.SpecialFolder.MyPictures,
			CommonProgramFiles					= (int) global::System.Environment.SpecialFolder.CommonProgramFiles,

			// From Shlobj.h
			Fonts								= (int) global::System.Environment.SpecialFolder.Fonts,
			CommonStartMenu						= (int) global::System.Environment.SpecialFolder.CommonStartMenu,
			CommonDesktopDirectory				= (int) global::System.Environment.SpecialFolder.CommonDesktopDirectory,
			Windows								= (int) global::System.Environment.SpecialFolder.Windows,
			Profile								= 0x28,
			CommonDocuments						= 0x2E,
						
			// From EnvironmentEx
			Temp								= 0xFFFF,
			Profiles							= 0x3E,

			// Names callers use
			MyDocuments = Personal,
			UserProfile = Profile,
			MyVideos = MyVideo,
			ProgramFilesCommon = CommonProgramFiles,
			ProfilesDirectory = Profiles
		}

		static Hashtable	s_specialFoldersPerUser				= new Hashtable();

		/// <summary>
		/// Set by both initializers; GetFolderPath checks it to decide whether to fill the table
		/// with host defaults.
		/// </summary>
		private static bool		s_initializedSpecialFolders			= false;
		/// <summary>
		/// Maps a boxed SpecialFolder to its path string. An entry may be an empty string when no
		/// path could be found, or null when a user-specific lookup and all of its guesses fail.
		/// </summary>
		private static Hashtable	s_specialFolders					= new Hashtable();




		/// <summary>
		/// Passing a null user name reloads the host's own folders. Otherwise the folders are
		/// resolved for the named user from the hive below RegistryEx.Users at usersRegistryPath,
		/// with usersProfilePath as the base for the Profile entry and for guesses. Both paths
		/// overwrite the entries in the shared table, so later GetFolderPath calls see the new
		/// user's folders.
		/// </summary>
		public static void SetUserEnvironment( string fullyQualifiedUserName, string usersRegistryPath, string usersProfilePath )
		{
			if ( fullyQualifiedUserName == null )
			{
				InitializeDefaultSpecialFolders();
			}
			else
			{
				InitializeUserSpecificSpecialFolders( fullyQualifiedUserName, usersRegistryPath, usersProfilePath );
			}
			s_initializedSpecialFolders = true;
		}

		static void InitializeDefaultSpecialFolders()
		{
			// Enum.GetValues yields every member, so aliases are visited as well; they write the
			// same key with the same value.
			foreach ( SpecialFolder folder in Enum.GetValues( typeof( SpecialFolder ) ) )
			{
				// Profiles is skipped here and filled after the loop, because GetProfilesPath may
				// fall back to the Profile and LocalApplicationData entries, which must already be
				// in the table.
				if ( folder == SpecialFolder.Profiles )
						continue;
				
				if ( folder == SpecialFolder.Temp )
				{
					// Temp has no shell folder number, so it comes from the process's TEMP
					// environment variable.
					s_specialFolders[ folder ] = GetEnvironmentVariable( "TEMP" );
				}
				else
				{
					s_specialFolders[ folder ] = GetDefinedSpecialFolderPath( folder );
				}
			}
			s_specialFolders[ SpecialFolder.Profiles ] = GetProfilesPath();
			s_initializedSpecialFolders = true;
		}

		static string GetProfilesPath()
		{
			if ( !WindowsVersion.IsWindows() )
			{
				return string.Empty;
			}
			WindowsVersion.EWindowsVersion version = WindowsVersion.GetVersion();
			if ( version <= WindowsVersion.WinME )
			{
				return string.Empty;
			}

			string profilesPath = string.Empty;
			StringBuilder profilesPathBuilder = new StringBuilder();
			// SHGetFolderPath writes into a caller-supplied buffer of at least MAX_PATH
			// characters; 300 leaves room for that. Length is then reset to 0 so the builder
			// starts empty.
			profilesPathBuilder.EnsureCapacity( 300 );
			profilesPathBuilder.Length = 0;
			// No window and no access token are passed, and flags are 0, so the shell resolves the
			// folder for the calling process's user.
			int hr = Shell32.SHGetFolderPath( IntPtr.Zero, (int) SpecialFolder.Profiles, IntPtr.Zero, 0, profilesPathBuilder );
			if ( hr == Hresult.S_OK )
			{
				profilesPath = profilesPathBuilder.ToString();
			}
			else
			{
				//	Last resort to get a path of sorts
				//
				try
				{
					RegistryKeyEx profileListKey = RegistryEx.LocalMachine.OpenSubKey( @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList", false );
					if ( profileListKey != null )
					{
						// The as cast gives null when the value is missing or is not a string; the
						// check below treats null and empty alike.
						profilesPath = profileListKey.GetValue( "ProfilesDirectory" ) as string;
						profileListKey.Close();
					}
				}
				catch( System.Security.SecurityException )
				{	//	We might not have rights to access this key - bad luck then
				}
				if ( profilesPath == null || profilesPath == string.Empty )
				{
					profilesPath = (string) s_specialFolders[ SpecialFolder.Profile ];	// NT4 Compatible
					if ( profilesPath == null || profilesPath == string.Empty )
					{
						profilesPath = (string) s_specialFolders[ SpecialFolder.LocalApplicationData ];
						// "Local settings"
						profilesPath = PathEx.GetDirectoryName( profilesPath );	
						// "User name"
						profilesPath = PathEx.GetDirectoryName( profilesPath );	
					}
					// "User\ApplicationData"
					profilesPath = PathEx.GetDirectoryName( profilesPath );
				}
			}
			return profilesPath;
		}

		/// <summary>
		/// A number defined in System.Environment.SpecialFolder is resolved by the framework. Any
		/// other number goes to SHGetFolderPath on Windows. An empty string is returned on shell
		/// failure and on other platforms, so callers receive an empty string in these cases rather
		/// than null.
		/// </summary>
		static string GetDefinedSpecialFolderPath( SpecialFolder folder )
		{
			// The cast to int makes IsDefined compare by number against the framework enum, not by
			// this enum's type.
			if ( Enum.IsDefined( typeof( System.Environment.SpecialFolder ), (int) folder ) )
			{
				return System.Environment.GetFolderPath( (System.Environment.SpecialFolder) folder );
			}
			else if ( WindowsVersion.IsWindows() )
			{
				StringBuilder pathBuilder = new StringBuilder();
				pathBuilder.EnsureCapacity( 300 );
				int hr = Shell32.SHGetFolderPath( IntPtr.Zero, (int) folder, IntPtr.Zero, 0, pathBuilder );
				if ( hr != Hresult.S_OK )
				{
					return string.Empty;
				}
				return pathBuilder.ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// Either registry key can come back null, for example when the user's hive is not loaded;
		/// each lookup checks for that. Per-user folders come from the registry or from guesses.
		/// Profile comes from the argument. Temp comes from the current process's TEMP variable,
		/// not from the user's. Machine-wide folders are taken from the host.
		/// </summary>
		static void InitializeUserSpecificSpecialFolders( string fullyQualifiedUserName, string usersRegistryPath, string usersProfilePath )
		{
			RegistryKeyEx userShellFoldersKey = RegistryEx.Users.OpenSubKey( string.Format( "{0}\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\User Shell Folders", usersRegistryPath ), false );
			RegistryKeyEx shellFoldersKey = RegistryEx.Users.OpenSubKey( string.Format( "{0}\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", usersRegistryPath ), false );

			foreach ( SpecialFolder folder in Enum.GetValues( typeof( SpecialFolder ) ) )
			{
				switch ( folder )
				{
				case SpecialFolder.Desktop:
				case SpecialFolder.Programs:
				case SpecialFolder.Personal:
				case SpecialFolder.Favorites:
				case SpecialFolder.Startup:
				case SpecialFolder.Recent:
				case SpecialFolder.SendTo:
				case SpecialFolder.Templates:
				case SpecialFolder.Cookies:
				case SpecialFolder.History:
					// The member's own name serves as the registry value name, so Favorites reads
					// the value named Favorites. The last argument is true, so any fallback for
					// these folders is logged.
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, folder.ToString( CultureInfo.InvariantCulture ), folder, usersProfilePath, fullyQualifiedUserName, true );
					break;

				case SpecialFolder.StartMenu:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "Start Menu", folder, usersProfilePath, fullyQualifiedUserName, true );
					break;
				case SpecialFolder.MyMusic:
					// My Music, My Video, My Pictures and Cache pass false, so when one of them
					// falls back to a guess, nothing is logged.
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "My Music", folder, usersProfilePath, fullyQualifiedUserName, false );
					break;
				case SpecialFolder.MyVideo:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "My Video", folder, usersProfilePath, fullyQualifiedUserName, false );
					break;
				case SpecialFolder.MyPictures:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "My Pictures", folder, usersProfilePath, fullyQualifiedUserName, false );
					break;
				case SpecialFolder.DesktopDirectory:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "Desktop", folder, usersProfilePath, fullyQualifiedUserName, true );
					break;
				case SpecialFolder.ApplicationData:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "AppData", folder, usersProfilePath, fullyQualifiedUserName, true );
					break;
				case SpecialFolder.LocalApplicationData:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "Local AppData", folder, usersProfilePath, fullyQualifiedUserName, true );
					break;
				case SpecialFolder.InternetCache:
					s_specialFolders[ folder ] = GetShellFolderFromRegistry( userShellFoldersKey, shellFoldersKey, "Cache", folder, usersProfilePath, fullyQualifiedUserName, false );
					break;

				case SpecialFolder.Profile:
					s_specialFolders[ folder ] = usersProfilePath;
					break;
					
				case SpecialFolder.Temp:
					s_specialFolders[ folder ] = GetEnvironmentVariable( "TEMP" );
					break;

				case SpecialFolder.MyComputer:
				case SpecialFolder.Fonts:
				case SpecialFolder.CommonStartMenu:
				case SpecialFolder.CommonDesktopDirectory:
				case SpecialFolder.CommonApplicationData:
				case SpecialFolder.Windows:
				case SpecialFolder.System:
				case SpecialFolder.ProgramFiles:
				case SpecialFolder.CommonProgramFiles:
				case SpecialFolder.CommonDocuments:
					s_specialFolders[ folder ] = GetDefinedSpecialFolderPath( folder );
					break;
				}
			}
			// Computed after the loop, for the same ordering reason as in
			// InitializeDefaultSpecialFolders.
			s_specialFolders[ SpecialFolder.Profiles ] = GetProfilesPath();

			// The keys are closed only after every lookup has finished, because each call inside
			// the loop reads from both of them.
			if ( userShellFoldersKey != null )
			{
				userShellFoldersKey.Close();
			}
			if ( shellFoldersKey != null )
			{
				shellFoldersKey.Close();
			}
		}

		/// <summary>
		/// The User Shell Folders key is read first. The Shell Folders key is consulted only when
		/// the first key gives null, so an empty string from the first key goes straight to
		/// guessing. A guess may still be null when every fallback fails.
		/// </summary>
		static string GetShellFolderFromRegistry( RegistryKeyEx userShellFoldersKey, RegistryKeyEx shellFoldersKey, string valueName, 
			SpecialFolder folder, string usersProfilePath, string fullyQualifiedUserName, bool complainIfCannotFind )
		{
			string path = null;
			if ( userShellFoldersKey != null )
			{
				path = SettingsConverter.ConvertToString( userShellFoldersKey.GetValue( valueName ) );
			}
			if ( path == null && shellFoldersKey != null )
			{
				path = SettingsConverter.ConvertToString( shellFoldersKey.GetValue( valueName ) );
			}
			if ( path == null || path == string.Empty )
			{
				// The guess uses only usersProfilePath and the folder, not the registry, so it
				// also works when neither key could be opened.
				string guessedPath = GuessPathFromTranslatedResources( usersProfilePath, folder );
				if ( guessedPath == null )
				{
					//	We don't guess, but only do string replacement to get the new path
					//	because there are some SpecialFolders for which we know nothing
					//	about the localized resource strings and are not saved in the registry
					//	If we have access to a real localized Windows, we at least get close
					//	to the real path
					string hostPath = GetDefinedSpecialFolderPath( folder );
					// Example: if the host path is C:\Users\admin\Music and the host profile is
					// C:\Users\admin, a user profile of D:\Users\other gives D:\Users\other\Music.
					// If the host path does not contain the host profile, it is returned
					// unchanged. If the host profile is empty, the guess stays null.
					string hostProfilePath = GetDefinedSpecialFolderPath( SpecialFolder.Profile );
					if ( hostProfilePath != string.Empty )
					{
						guessedPath = hostPath.Replace( hostProfilePath, usersProfilePath );
					}
				}

				if ( complainIfCannotFind )
				{
					// The format string receives the folder as {0}, the user as {1} and the guess
					// as {2}. Logging does not change the value returned.
					Resources resources = new Resources( "Tortaza.MyResources", typeof( EnvironmentEx ).Assembly );
					Log.Instance.LogItem( string.Format( resources.GetString("FailedToRetrieveFolderPathForUser"), folder, fullyQualifiedUserName, guessedPath ) );
				}

				return guessedPath;
			}
			return path;
		}

		static string GuessPathFromTranslatedResources( string usersProfilePath, SpecialFolder folder )
		{
			string userSpecificPath = null;

			string resourcesPath = null;
			// Set again in every pre-Vista branch; its starting value matters only to the check
			// below when no branch sets a module.
			uint resourceId = 1;

			switch ( folder )
			{
			case SpecialFolder.Desktop:
			case SpecialFolder.DesktopDirectory:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Desktop" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9092;
				}
				break;
			case SpecialFolder.Programs:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.StartMenu ), "Programs" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9094;
				}
				break;
			case SpecialFolder.Personal:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Documents" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 1;
				}
				break;
			case SpecialFolder.Favorites:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Favorites" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), UserEnvDll );
					resourceId = 32;
				}
				break;
			case SpecialFolder.Startup:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.Programs ), "Startup" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9088;
				}
				break;
			case SpecialFolder.Recent:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.ApplicationData ), @"Microsoft\Windows\Recent" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9096;
				}
				break;
			case SpecialFolder.SendTo:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.ApplicationData ), @"Microsoft\Windows\SendTo" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9098;
				}
				break;
			case SpecialFolder.StartMenu:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.ApplicationData ), @"Microsoft\Windows\Start Menu" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9104;
				}
				break;
			case SpecialFolder.MyMusic:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Music" );
				}
				else
				{
					// Before Vista, the base for My Music (and for My Video and My Pictures below)
					// is the guessed Personal folder, not the profile. If that guess fails, the
					// null base makes this method return null.
					usersProfilePath = GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.Personal );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 10;
				}
				break;
			case SpecialFolder.MyVideo:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Videos" );
				}
				else
				{
					usersProfilePath = GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.Personal );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9107;
				}
				break;
			case SpecialFolder.Templates:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.ApplicationData ), @"Microsoft\Windows\Templates" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), ShellDll );
					resourceId = 9078;
				}
				break;
			case SpecialFolder.ApplicationData:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, @"AppData\Roaming" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 3;
				}
				break;
			case SpecialFolder.LocalApplicationData:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, @"AppData\Local" );
				}
				else
				{
					// Before Vista, LocalApplicationData, InternetCache and History are based on
					// the localized Local Settings folder.
					usersProfilePath = GetLocalSettingsFolder( usersProfilePath );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), UserEnvDll );
					resourceId = 44;
				}
				break;
			case SpecialFolder.InternetCache:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.LocalApplicationData ), @"Microsoft\Windows\Temporary Internet Files" );
				}
				else
				{
					usersProfilePath = GetLocalSettingsFolder( usersProfilePath );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), UserEnvDll );
					resourceId = 45;
				}
				break;
			case SpecialFolder.Cookies:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.ApplicationData ), @"Microsoft\Windows\Cookies" );
				}
				else
				{
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 6;
				}
				break;
			case SpecialFolder.History:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.LocalApplicationData ), @"Microsoft\Windows\History" );
				}
				else
				{
					usersProfilePath = GetLocalSettingsFolder( usersProfilePath );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 7;
				}
				break;
			case SpecialFolder.MyPictures:
				if ( WindowsVersion.GetVersion() >= WindowsVersion.WinVista )
				{
					userSpecificPath = PathEx.Combine( usersProfilePath, "Pictures" );
				}
				else
				{
					usersProfilePath = GuessPathFromTranslatedResources( usersProfilePath, SpecialFolder.Personal );
					resourcesPath = PathEx.Combine( GetFolderPath( SpecialFolder.System ), "shfolder.dll" );
					resourceId = 2;
				}
				break;
			}

			// Vista-and-later results return here without any resource lookup.
			if ( userSpecificPath != null )
			{
				return userSpecificPath;
			}

			if ( resourcesPath == null || resourceId < 0 )
			{
				return null;
			}

			int charactersLoaded = 0;
			StringBuilder resourceString = null;
			// GetModuleHandle only finds a module already loaded into this process and does not
			// load it. If the module is not loaded, the handle is zero, nothing is read, and the
			// method returns null.
			IntPtr resourcesPathHandle = Kernel32.GetModuleHandle( resourcesPath );
			if ( resourcesPathHandle != IntPtr.Zero )
			{
				resourceString = new StringBuilder( MaxPath );
				// LoadString returns the number of characters copied into the buffer, or 0 when
				// the string is absent; the copied text is at most MaxPath characters.
				charactersLoaded = User32.LoadString( resourcesPathHandle, resourceId, resourceString, MaxPath );
			}

			// Also returns null when a recursive guess for the base path failed earlier.
			if ( charactersLoaded <= 0 || usersProfilePath == null )
			{
				return null;
			}

			return PathEx.Combine( usersProfilePath, resourceString.ToString() );
		}

		/// <summary>
		/// Appends the localized Local Settings name, read from userenv.dll's string table, to the
		/// profile path. Returns null when the module is not loaded or the string is missing.
		/// </summary>
		static string GetLocalSettingsFolder( string usersProfilePath )
		{
			string localSettingsFolder = null;
			IntPtr userEnvHandle = Kernel32.GetModuleHandle( PathEx.Combine( GetFolderPath( SpecialFolder.System ), UserEnvDll ) );
			if ( userEnvHandle != IntPtr.Zero )
			{
				StringBuilder resourceString = new StringBuilder( MaxPath );
				int charactersLoaded = User32.LoadString( userEnvHandle, 43, resourceString, MaxPath );
				if ( charactersLoaded > 0 )
				{
					localSettingsFolder = PathEx.Combine( usersProfilePath, resourceString.ToString() );
				}
			}
			return localSettingsFolder;
		}
	}
}
