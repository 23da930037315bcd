/*
 * Reads the version of an installed browser or mail program, and reads and writes its message
 * filter file. MozillaVersionFinder fills a dictionary with major, minor, build and revision parts
 * and then derives short and full version strings from them. On Windows the parts come from the
 * executable's version resource; elsewhere they come from the text the executable prints when run
 * with -v. MozillaMessageFilterFile works on a line-based file of key="value" pairs: a version
 * line, a logging line, then for each filter a run of name, enabled, type, action, actionValue and
 * condition lines. Its static members toggle the logging flag, while an instance parses filters
 * into MsgFilter objects and writes them back, with paired Parse and Unparse methods mapping file
 * text to enum values.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using Tortaza;
using Paths;
using BrowserLib;
using SettingsPackageLib;
using MailLib;
using Progression;

namespace MozillaPlugin
{
	public class MozillaVersionFinder : IVersionFinder
	{
		/// <summary>
		/// Holds the -v output for the current Find call. ReadFromStdOut appends to it and Find
		/// resets it to empty before each launch, so it only holds the latest run.
		/// </summary>
		private string m_versionOutput;

		public MozillaVersionFinder()
		{
		}

		/// <summary>
		/// Returns a dictionary with no keys at all when the executable key is absent or names no
		/// existing file. Otherwise the result holds major, minor, build, revision, shortversion
		/// and version, and any part that could not be read is set to "0".
		/// </summary>
		public StringDictionary Find(
			SettingsPackage package,
			string executable,
			PackageLocation[] locations,
			StringDictionary applicationPaths )
		{
			StringDictionary returnValues = new StringDictionary();

			if( !applicationPaths.ContainsKey( "executable" ) ||
				!FileEx.Exists( applicationPaths[ "executable" ] ) )
			{
				return new StringDictionary();
			}

			if( WindowsVersion.IsWindows() )
			{
				// Both the file and the product version fields come from the executable's version
				// resource; the package name below decides which set is used.
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(
					applicationPaths[ "executable" ] );

				// Package names other than the four listed leave every part unset, so they end up
				// as 0.0.0.0.
				switch( package.Name )
				{
					case "Mozilla":
					case "Mozilla Mail":
						returnValues[ "major" ] = SettingsConverter.ConvertToString( versionInfo.FileMajorPart );
						returnValues[ "minor" ] = SettingsConverter.ConvertToString( versionInfo.FileMinorPart );
						returnValues[ "build" ] = SettingsConverter.ConvertToString( versionInfo.FileBuildPart );
						returnValues[ "revision" ] = SettingsConverter.ConvertToString( versionInfo.FilePrivatePart );
						break;

					case "Firefox":
					case "Thunderbird":
						// NOTE:
						// Version 1.0 installer incorrectly sets the FileMinorPart
						// of the firefox.exe and thunderbird.exe versions so it is
						// necessary to determine product and file versions independently

						if( versionInfo.FileMajorPart < 1 ||
							(versionInfo.FileMajorPart == 1 && versionInfo.FileMinorPart == 0) )
						{
							returnValues[ "major" ] = SettingsConverter.ConvertToString( versionInfo.FileMajorPart );
							returnValues[ "minor" ] = SettingsConverter.ConvertToString( versionInfo.FileMinorPart );
							returnValues[ "build" ] = SettingsConverter.ConvertToString( versionInfo.FileBuildPart );
							returnValues[ "revision" ] = SettingsConverter.ConvertToString( versionInfo.FilePrivatePart );
						}
						else
						{
							// Product version parts are used for 1.1 onward and for any major
							// version above 1.
							returnValues[ "major" ] = SettingsConverter.ConvertToString( versionInfo.ProductMajorPart );
							returnValues[ "minor" ] = SettingsConverter.ConvertToString( versionInfo.ProductMinorPart );
							returnValues[ "build" ] = SettingsConverter.ConvertToString( versionInfo.ProductBuildPart );
							returnValues[ "revision" ] = SettingsConverter.ConvertToString( versionInfo.ProductPrivatePart );
						}
						break;

					default:
						break;
				}
			}
			else
			{
				// Not Windows - presumably UNIX of some sort

				ExternalProcessLauncher processLauncher = new ExternalProcessLauncher();
				// Runs the executable itself with -v from its own directory, and its standard
				// output is handed to ReadFromStdOut through the parser delegate while
				// LaunchProcess runs.
				processLauncher.Executable = applicationPaths[ "executable" ];
				processLauncher.WorkingDirectory = PathEx.GetDirectoryName(
					applicationPaths[ "executable" ] );
				processLauncher.Arguments = "-v";
				processLauncher.StdOutParser = new ExternalProcessLauncher.OutputParser(
					ReadFromStdOut );
				// Reset before launching so that output from an earlier call is not matched again.
				m_versionOutput = String.Empty;

				try
				{
					processLauncher.LaunchProcess();
				}
				catch( ThreadAbortException )
				{
					// Stops the child process when this thread is aborted. The runtime raises the
					// abort again when this handler ends, so the parsing below does not run.
					processLauncher.Cancel();
				}
				catch( ExternalProcessException exc )
				{
					// A launch failure is only logged. Parsing continues on whatever output was
					// gathered, and an empty string fails to match, giving 0.0.0.0.
					Debug.WriteLine( exc.ToString() );
				}

/*
	Mozilla 1.7.3RC1
	Browser version is 7.3 build 5.
	Mozilla Mail 1.7.3RC1
	Browser version is 7.3 build 5.

	Mozilla Firebird 0.7
	Mozilla Firebird 0.6.1
*/
				string name = package.Name;

				if( package.Name == "Mozilla Mail" )
				{
					// Both Mozilla packages search the output for the same "Mozilla" text.
					name = "Mozilla";
				}

				// The package name goes into the pattern unescaped, so any regex characters in it
				// change the match. Major and minor are required and a comma may follow;
				// for example "Mozilla 1.7.3," or "Mozilla 1.7.3" gives 1, 7, 3 and revision 0.
				Regex versionOutputRegex = new Regex(String.Format(
					@"\s*{0}\s*(?<MajorVersion>\d+)\.(?<MinorVersion>\d+)(\.(?<BuildVersion>\d+))?(\.(?<RevisionVersion>\d+))?,?",
					name ) );

				Match versionOutputMatch = versionOutputRegex.Match(
					m_versionOutput );

				if( versionOutputMatch.Success )
				{
					string major = versionOutputMatch.Groups[ "MajorVersion" ].Value;
					string minor = versionOutputMatch.Groups[ "MinorVersion" ].Value;

					string build = versionOutputMatch.Groups[ "BuildVersion" ].Value;
					// The optional groups are empty when absent. With name Firebird, the output
					// "Mozilla Firebird 0.7" yields major 0, minor 7, and build and revision 0.
					if( build == String.Empty )
					{
						build = "0";
					}

					string revision = versionOutputMatch.Groups[ "RevisionVersion" ].Value;
					if( revision == String.Empty )
					{
						revision = "0";
					}

					returnValues[ "major" ] = major;
					returnValues[ "minor" ] = minor;
					returnValues[ "build" ] = build;
					returnValues[ "revision" ] = revision;
				}
			}

			// Fills any part still missing, which happens after a failed match, a failed launch,
			// or on Windows with an unlisted package.
			if( returnValues[ "major" ] == null )
				returnValues[ "major" ] = "0";

			if( returnValues[ "minor" ] == null )
				returnValues[ "minor" ] = "0";

			if( returnValues[ "build" ] == null )
				returnValues[ "build" ] = "0";

			if( returnValues[ "revision" ] == null )
				returnValues[ "revision" ] = "0";

			returnValues[ "shortversion" ] = String.Format( "{0}.{1}",
				returnValues[ "major" ],
				returnValues[ "minor" ] );
			returnValues[ "version" ] = String.Format( "{0}.{1}.{2}.{3}",
				returnValues[ "major" ],
				returnValues[ "minor" ],
				returnValues[ "build" ],
				returnValues[ "revision" ] );

			return returnValues;
		}

		/// <summary>
		/// Called by the process launcher with the child's standard output stream. It reads to the
		/// end of the stream and appends each line without a separator, so two lines "A" and "B"
		/// become "AB".
		/// </summary>
		private void ReadFromStdOut(
			Stream stdOutStream )
		{
			StreamReader stdOutReader = new StreamReaderEx( stdOutStream );
			string stdOutLine;

			while( (stdOutLine = stdOutReader.ReadLine()) != null )
			{
				m_versionOutput += stdOutLine;
			}
		}
	}

	/// <summary>
	/// The static logging helpers and the instance filter parsing share the KeyValueMatcher
	/// pattern. An instance also keeps the last line read in m_line between ReadAFilter calls.
	/// </summary>
	public class MozillaMessageFilterFile
	{
		#region LoggingEnabled

		private static Regex s_KeyValueMatcher = null;

		/// <summary>
		/// Only the first line whose key is exactly logging decides the answer: true for the value
		/// yes and false for any other value. Keys compare case-sensitively, so "Logging" does not
		/// count. A missing file, a file without such a line, or any read error also gives false.
		/// </summary>
		public static bool IsLoggingEnabled(
			string msgFilePath )
		{
			try
			{
				if( FileEx.Exists( msgFilePath ) )
				{
					using( StreamReader s = new StreamReaderEx( msgFilePath ) )
					{
						while( s.Peek() != -1 )
						{
							// A line that does not fit the key="value" shape gives empty groups
							// and is skipped by the comparisons below.
							Match match = KeyValueMatcher.Match( s.ReadLine() );

							if( match.Groups[ "key" ].Value == "logging" )
							{
								if( match.Groups[ "value" ].Value == "yes" )
								{
									return true;
								}
								
								return false;
							}
						}

						return false;
					}
				}
			}
			catch( ThreadAbortException )
			{
				// Thread aborts propagate; every other exception is logged and the method returns
				// false.
				throw;
			}
			catch( Exception exc )
			{
				Debug.WriteLine( exc.ToString() );
			}

			return false;
		}

		/// <summary>
		/// Rewrites every logging line to logging="yes" or logging="no" and copies all other lines
		/// unchanged. Errors are logged rather than thrown, except for thread aborts.
		/// </summary>
		public static void SetLoggingEnabled(
			string msgFilePath,
			bool enabled )
		{
			try
			{
				if( !FileEx.Exists( msgFilePath ) )
				{
					// A missing file is created holding only the two header lines, and the method
					// returns right after writing them.
					using( StreamWriter outputFile = new StreamWriterEx( msgFilePath ) )
					{
						outputFile.WriteLine( @"version=""8""" );
						outputFile.WriteLine( @"logging=""no""" );
						outputFile.Close();
					}
				                            
					return;
				}

				// The original is copied to a temporary file first so it can still be read after
				// the same path is reopened for writing, which truncates it.
				string tempFile = PathEx.GetTempFileName();

				FileEx.Copy( msgFilePath, tempFile, true );

				using( StreamReader inputFile = new StreamReaderEx( tempFile ) )
				{
					using( StreamWriter outputFile = new StreamWriterEx( msgFilePath ) )
					{
						string readfromworkingFile;
						
						while( ( readfromworkingFile = inputFile.ReadLine() ) != null )
						{
							Match match = KeyValueMatcher.Match( readfromworkingFile );
						
							// Every line whose key is logging is replaced, however many there are,
							// and its old value is dropped.
							if( match.Groups[ "key" ].Value == "logging" )
							{
								outputFile.WriteLine( String.Format( @"logging=""{0}""",
									( enabled ? "yes" : "no" ) ) );
							}
							else
							{
								outputFile.WriteLine( readfromworkingFile );
							}
						}
					}
				}
			}
			catch( ThreadAbortException )
			{
				throw;
			}
			catch( Exception exc )
			{
				Debug.WriteLine( exc.ToString() );
			}
		}

		/// <summary>
		/// Created on first use and then cached. The key is everything up to the first '=',
		/// including any spaces before it, and the value is the text between the quotes, so
		/// name="Junk" gives key name and value Junk. An empty value such as name="" does not
		/// match, nor does a line without the quoted form; both give empty groups.
		/// </summary>
		private static Regex KeyValueMatcher
		{
			get
			{
				if( s_KeyValueMatcher == null )
				{
					s_KeyValueMatcher = new Regex(
						@"^\s*(?<key>[^\=]+)\s*?[=]""(?<value>[^\n]+)""$",
						RegexOptions.IgnoreCase | RegexOptions.Multiline );
				}

				return s_KeyValueMatcher;
			}
		}

		#endregion

		#region Message Filter File

		/// <summary>
		/// Last line read by ReadAFilter. It persists between calls so ReadMessageFilters can tell
		/// the end of the stream (null) from the end of one filter, and it must be non-null before
		/// the first call.
		/// </summary>
		private string m_line;

		public MozillaMessageFilterFile()
		{
			m_line = string.Empty;
		}

		/// <summary>
		/// Returns null unless the first line is exactly version="8". The second line is read and
		/// discarded, then ReadAFilter is called until it reports the end of the stream. Any
		/// exception, including a FormatException from an unparseable date condition, is logged and
		/// also gives null.
		/// </summary>
		public MsgFilter[] ReadMessageFilters(
			string msgFilePath )
		{
			try
			{
				using( StreamReader sr = new StreamReaderEx( msgFilePath ) )
				{
					string fileVersion = sr.ReadLine();
					if( fileVersion == @"version=""8""" )
					{
						sr.ReadLine(); // read 'logging' line for now

						bool readingFilters = true;
						ArrayList filters = new ArrayList();
						// Reset so that ReadAFilter's loop starts even if an earlier call left
						// this null.
						m_line = string.Empty;

						while( readingFilters )
						{
							readingFilters = ReadAFilter( sr, filters );
						}

						return filters.ToArray( typeof( MsgFilter ) ) as MsgFilter[];
					}
				}
			}
			catch( ThreadAbortException )
			{
				throw;
			}
			catch( Exception exc )
			{
				Debug.WriteLine( exc.ToString() );
			}

			return null;
		}

		/// <summary>
		/// Builds one MsgFilter from consecutive lines until it reaches a condition line, a line
		/// with any other unlisted key (including a blank or non-matching line), or the end of the
		/// stream. The line that ended the filter is consumed and, unless it was a condition,
		/// discarded. For example, name, enabled, type, action, actionValue and condition lines
		/// make one filter with one action. The filter is kept unless its FilterName equals the
		/// empty string, and the method returns false once the stream is exhausted.
		/// </summary>
		private bool ReadAFilter(
			StreamReader sr,
			ArrayList filters )
		{
			bool isEnded = false;
			MsgFilter msgFilter = new MsgFilter();

			while( !isEnded &&
				m_line != null )
			{
				m_line = sr.ReadLine();

				if( m_line != null )
				{
					Match lineMatch = KeyValueMatcher.Match( m_line );

					switch( lineMatch.Groups[ "key" ].Value )
					{
						case "name":
							msgFilter.FilterName = lineMatch.Groups[ "value" ].Value;
							break;

						case "enabled":
							msgFilter.FilterEnabled = lineMatch.Groups["value"].Value;
							break;

						case "type":
							msgFilter.FilterType = lineMatch.Groups[ "value" ].Value;
							break;

						case "action":
							{
								MsgFilterAction.ActionType actionType =
									ParseActionType( lineMatch.Groups[ "value" ].Value );
								msgFilter.AddFilterAction( new MsgFilterAction(
									actionType ) );
							}
							break;

						case "actionValue":
							// An actionValue line sets the value of the most recent action; one
							// that comes before any action is ignored.
							if( msgFilter.FilterActions.Length > 0 )
							{
								MsgFilterAction filterAction = msgFilter.FilterActions[
									msgFilter.FilterActions.Length - 1 ];
								filterAction.Value = lineMatch.Groups[ "value" ].Value;
							}
							break;

						case "condition":
							ReadConditions( lineMatch.Groups[ "value" ].Value, msgFilter );
							// A condition line always closes the current filter, so the filter's
							// name and actions must come before it.
							isEnded = true;

							break;

						default:
							isEnded = true;
							break;
					}
				}
			}

			if( msgFilter.FilterName != string.Empty )
			{
				filters.Add( msgFilter );
			}

			return !( m_line == null );
		}

		/// <summary>
		/// Maps the file's action text to an enum value. Unknown text becomes None, which
		/// UnparseActionType later skips when writing.
		/// </summary>
		private MsgFilterAction.ActionType ParseActionType( string typeAsString )
		{
			switch( typeAsString )
			{
				case "Move to folder":
					return MsgFilterAction.ActionType.ToFolder;

				case "Copy to folder":
					return MsgFilterAction.ActionType.CopyToFolder;

				case "Change priority":
					return MsgFilterAction.ActionType.SetPriority;

				case "Label":
					return MsgFilterAction.ActionType.SetLabel;

				case "JunkScore":
					return MsgFilterAction.ActionType.SetJunkScore;

				case "Mark read":
					return MsgFilterAction.ActionType.SetReadState;

				case "Mark flagged":
					return MsgFilterAction.ActionType.SetFlagged;

				case "Delete":
					return MsgFilterAction.ActionType.Delete;

				case "Delete from Pop3 server":
					return MsgFilterAction.ActionType.DeleteFromServer;

				case "Fetch body from Pop3Server":
					return MsgFilterAction.ActionType.FetchBodyFromServer;

				default:
					break;
			}

			return MsgFilterAction.ActionType.None;
		}

		/// <summary>
		/// Unknown text becomes None, for which UnparseFilterConditionType returns an empty string,
		/// so no condition line is written.
		/// </summary>
		private MsgFilter.ConditionType ParseFilterConditionType( string typeAsString )
		{
			switch( typeAsString )
			{
				case "AND":
					return MsgFilter.ConditionType.AND;

				case "OR":
					return MsgFilter.ConditionType.OR;

				default:
					break;
			}

			return MsgFilter.ConditionType.None;
		}

		/// <summary>
		/// Unknown item text becomes CustomItem, and ReadConditions then keeps the raw text as the
		/// custom header name.
		/// </summary>
		private MsgFilterCondition.ItemType ParseItem( string typeAsString )
		{
			switch( typeAsString )
			{
				case "subject":
					return MsgFilterCondition.ItemType.Subject;

				case "from":
					return MsgFilterCondition.ItemType.From;

				case "date":
					return MsgFilterCondition.ItemType.Date;

				case "priority":
					return MsgFilterCondition.ItemType.Priority;

				case "status":
					return MsgFilterCondition.ItemType.Status;

				case "to":
					return MsgFilterCondition.ItemType.To;

				case "cc":
					return MsgFilterCondition.ItemType.CC;

				case "to or cc":
					return MsgFilterCondition.ItemType.ToOrCC;

				case "age in days":
					return MsgFilterCondition.ItemType.AgeInDays;

				case "has attachment status":
					return MsgFilterCondition.ItemType.AttachmentStatus;

				case "junk status":
					return MsgFilterCondition.ItemType.JunkStatus;

				default:
					break;
			}

			return MsgFilterCondition.ItemType.CustomItem;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and unknown text falls back to DoesntContain.
		/// </summary>
		private MsgFilterCondition.ConditionalType ParseConditional( string typeAsString )
		{
			switch( typeAsString )
			{
				case "doesn't contain":
					return MsgFilterCondition.ConditionalType.DoesntContain;

				case "contains":
					return MsgFilterCondition.ConditionalType.Contains;

				case "is":
					return MsgFilterCondition.ConditionalType.Is;

				case "isn't":
					return MsgFilterCondition.ConditionalType.Isnt;

				case "begins with":
					return MsgFilterCondition.ConditionalType.BeginsWith;

				case "ends with":
					return MsgFilterCondition.ConditionalType.EndsWith;

				case "is in ab":
					return MsgFilterCondition.ConditionalType.IsInAddressBook;

				case "isn't in ab":
					return MsgFilterCondition.ConditionalType.IsntInAddressBook;

				case "is before":
					return MsgFilterCondition.ConditionalType.IsBefore;

				case "is after":
					return MsgFilterCondition.ConditionalType.IsAfter;

				case "is higher than":
					return MsgFilterCondition.ConditionalType.IsHigherThan;

				case "is lower than":
					return MsgFilterCondition.ConditionalType.IsLowerThan;

				case "is greater than":
					return MsgFilterCondition.ConditionalType.IsGreaterThan;

				case "is less than":
					return MsgFilterCondition.ConditionalType.IsLessThan;

				default:
					break;
			}

			return MsgFilterCondition.ConditionalType.DoesntContain;
		}

		/// <summary>
		/// Each match of the pattern is one clause of the form CONNECTIVE (item,condition,object),
		/// and escaped quotes are allowed around the item. Only the first clause's connective sets
		/// the filter's condition type. For example, "AND (subject,contains,foo) AND (from,is,bar)"
		/// gives type AND with two conditions: Subject Contains foo and From Is bar. Item and
		/// object cannot hold commas or quotes, and a clause that breaks the pattern is skipped
		/// without notice.
		/// </summary>
		private void ReadConditions(
			string statement,
			MsgFilter filter )
		{
			Regex conditionMatcher = new Regex(
				@"\s*(?<conditional>[^\s*]+)\s*\((\\"")?(?<item>[^""\,]+)(\\"")?,(?<condition>[^\,]+),(\\"")?(?<object>[^""\,]+)\)(\\"")?",
				RegexOptions.IgnoreCase );

			MatchCollection matches = conditionMatcher.Matches( statement );

			if( matches.Count > 0 )
			{
				filter.FilterConditionType = ParseFilterConditionType(
					matches[ 0 ].Groups[ "conditional" ].Value );

				foreach( Match match in matches )
				{
					MsgFilterCondition condition = new MsgFilterCondition(
						ParseConditional( match.Groups[ "condition" ].Value ) );

					condition.Item = ParseItem( match.Groups[ "item" ].Value );
					if( condition.Item == MsgFilterCondition.ItemType.CustomItem )
					{
						condition.CustomHeaderItem = match.Groups[ "item" ].Value;
					}

					if( condition.Item == MsgFilterCondition.ItemType.AgeInDays )
					{
						condition.Object = match.Groups[ "object" ].Value;
					}
					else
					{
						// Mozilla uses date format mm/dd/yyyy
						if( condition.Item == MsgFilterCondition.ItemType.Date )
						{
							// Date objects are parsed with the invariant culture and stored as the
							// current culture's short date. An unparseable value throws, and
							// ReadMessageFilters then returns null.
							string date = Convert.ToDateTime( match.Groups[ "object" ].Value, CultureInfo.InvariantCulture ).ToShortDateString();
							condition.Object = date;
						}
						else
						{
							condition.Object = match.Groups[ "object" ].Value;
						}
					}

					filter.AddFilterCondition( condition );
				}
			}
		}

		/// <summary>
		/// Appends the filters to an existing file, or creates the file with the version and
		/// logging header first, so existing content is kept. Each filter is written as name,
		/// enabled and type lines, an action and actionValue pair for each mappable action, and one
		/// condition line. Exceptions are not caught here.
		/// </summary>
		public void WriteMessageFilters(
			MsgFilter[] filters,
			string msgFilePath )
		{
			StreamWriter outputFile;
			
			if( FileEx.Exists( msgFilePath ) )
			{
				outputFile = new StreamWriterEx( msgFilePath, true );
			}
			else
			{
				outputFile = new StreamWriterEx( msgFilePath );
				outputFile.WriteLine( @"version=""8""" );
				outputFile.WriteLine( @"logging=""no""" );
			}

			foreach( MsgFilter filter in filters )
			{
				outputFile.WriteLine( String.Format( @"name=""{0}""", filter.FilterName ) );
				outputFile.WriteLine( String.Format( @"enabled=""{0}""", filter.FilterEnabled ) );
				outputFile.WriteLine( String.Format( @"type=""{0}""", filter.FilterType ) );

				foreach( MsgFilterAction action in filter.FilterActions )
				{
					string actionType = UnparseActionType( action.Type );
					// Actions whose type has no text, such as None, are left out together with
					// their value.
					if( actionType != null )
					{
						outputFile.WriteLine( String.Format( @"action=""{0}""", actionType ) );
						outputFile.WriteLine( String.Format( @"actionValue=""{0}""", action.Value ) );
					}
				}

				// Accumulates clauses in the format ReadConditions parses. For AND with subject,
				// contains and foo the line becomes condition="AND (subject,contains,foo) ",
				// including the trailing space.
				string condition = @"condition=""";

				string filterConditionType = UnparseFilterConditionType( filter.FilterConditionType );

				if( filterConditionType != String.Empty )
				{
					foreach( MsgFilterCondition filterCondition in filter.FilterConditions )
					{
						string item = UnparseItem( filterCondition.Item );
						// Custom items have no fixed text, so the stored header name is written
						// instead.
						if( item == String.Empty )
						{
							item = filterCondition.CustomHeaderItem;
						}

						string storedCondition = UnparseConditional( filterCondition.Condition );

						// A clause is dropped when either its item text or its conditional text is
						// empty.
						if( item != String.Empty && storedCondition != String.Empty )
						{
							condition += String.Format( @"{0} ({1},{2},{3}) ",
								filterConditionType,
								item,
								storedCondition,
								filterCondition.Object );
						}
					}
				}

				// Written only when at least one clause was added; a None connective or
				// all-dropped clauses leave no condition line.
				if( condition != @"condition=""" )
				{
					outputFile.WriteLine( condition + "\"" );
				}
			}

			outputFile.Close();
		}

		/// <summary>
		/// Inverse of ParseActionType. It returns null for None or any unlisted value so the caller
		/// can skip that action.
		/// </summary>
		private string UnparseActionType( MsgFilterAction.ActionType type )
		{
			switch( type )
			{
				case MsgFilterAction.ActionType.ToFolder :
					return "Move to folder";

				case MsgFilterAction.ActionType.CopyToFolder :
					return "Copy to folder";

				case MsgFilterAction.ActionType.SetPriority :
					return "Change priority";

				case MsgFilterAction.ActionType.SetLabel :
					return "Label";

				case MsgFilterAction.ActionType.SetJunkScore :
					return "JunkScore";

				case MsgFilterAction.ActionType.SetReadState :
					return "Mark read";

				case MsgFilterAction.ActionType.SetFlagged :
					return "Mark flagged";

				case MsgFilterAction.ActionType.Delete :
					return "Delete";

				case MsgFilterAction.ActionType.DeleteFromServer :
					return "Delete from Pop3 server";

				case MsgFilterAction.ActionType.FetchBodyFromServer :
					return "Fetch body from Pop3Server";

				default :
					break;
			}

			return null;
		}

		/// <summary>
		/// Returns empty for None, which suppresses the whole condition line in
		/// WriteMessageFilters.
		/// </summary>
		private string UnparseFilterConditionType( MsgFilter.ConditionType type )
		{
			switch( type )
			{
				case MsgFilter.ConditionType.AND :
					return "AND";

				case MsgFilter.ConditionType.OR :
					return "OR";

				default :
					break;
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns empty for CustomItem and any unlisted value, which makes the caller use
		/// CustomHeaderItem instead.
		/// </summary>
		private string UnparseItem( MsgFilterCondition.ItemType type )
		{
			switch( type )
			{
				case MsgFilterCondition.ItemType.Subject :
					return "subject";

				case MsgFilterCondition.ItemType.From :
					return "from";

				case MsgFilterCondition.ItemType.Date :
					return "date";

				case MsgFilterCondition.ItemType.Priority :
					return "priority";

				case MsgFilterCondition.ItemType.Status :
					return "status";

				case MsgFilterCondition.ItemType.To :
					return "to";

				case MsgFilterCondition.ItemType.CC :
					return "cc";

				case MsgFilterCondition.ItemType.ToOrCC :
					return "to or cc";

				case MsgFilterCondition.ItemType.AgeInDays :
					return "age in days";

				case MsgFilterCondition.ItemType.AttachmentStatus :
					return "has attachment status";

				case MsgFilterCondition.ItemType.JunkStatus :
					return "junk status";

				default :
					break;
			}

			return String.Empty;
		}

		/// <summary>
		/// Inverse of ParseConditional. An empty result makes WriteMessageFilters drop the clause.
		/// </summary>
		private string UnparseConditional( MsgFilterCondition.ConditionalType type )
		{
			switch( type )
			{
				case MsgFilterCondition.ConditionalType.DoesntContain :
					return "doesn't contain";

				case MsgFilterCondition.ConditionalType.Contains :
					return "contains";

				case MsgFilterCondition.ConditionalType.Is :
					return "is";

				case MsgFilterCondition.ConditionalType.Isnt :
					return "isn't";

				case MsgFilterCondition.ConditionalType.BeginsWith :
					return "begins with";

				case MsgFilterCondition.ConditionalType.EndsWith :
					return "ends with";

				case MsgFilterCondition.ConditionalType.IsInAddressBook :
					return "is in ab";

				case MsgFilterCondition.ConditionalType.IsntInAddressBook :
					return "isn't in ab";

				case MsgFilterCondition.ConditionalType.IsBefore :
					return "is before";

				case MsgFilterCondition.ConditionalType.IsAfter :
					return "is after";

				case MsgFilterCondition.ConditionalType.IsHigherThan :
					return "is higher than";

				case MsgFilterCondition.ConditionalType.IsLowerThan :
					return "is lower than";

				case MsgFilterCondition.ConditionalType.IsGreaterThan :
					return "is greater than";

				case MsgFilterCondition.ConditionalType.IsLessThan :
					return "is less than";

				default :
					break;
			}

			return String.Empty;
		}

		#endregion
	}
}
