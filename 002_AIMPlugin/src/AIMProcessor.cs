/*
 * Converts instant-messenger client preferences between their stored raw form and a neutral XML
 * form, using paired methods for each setting. An Extract method reads options.theValues and
 * appends one element named after options.setting.Name under options.outputParent. The matching
 * Insert method reads options.theValues as an XML element and returns an object array of raw
 * values in the same positional order, or null. Several pairs pick value names or layouts from the
 * "major" and "minor" version variables, and sound-path pairs also move the referenced files
 * through options.pnp. The TritonAway pair reads the client's SQLite preferences table directly,
 * and on insert it writes new rows there itself through AddAwayMessage.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

using Finisar.SQLite;
using Progression;
using SettingsPackageLib;
using Tortaza;

namespace AIMPlugin
{
	public class AIMProcessor: IProcessor
	{
		public AIMProcessor()
		{
		}

		/// <summary>
		/// Chooses the value name for the data path by version: major 5 with minor 9 or higher
		/// gives "DataPath", and every other pair, such as 5.8, 4.8 or 6.0, gives "BaseDataPath".
		/// </summary>
		public string AIMBasePath(ProcessorVariableOptions options)
		{
			int major = (int) SettingsConverter.ConvertToNumber( options.variables[ "major" ] );
			int minor = (int) SettingsConverter.ConvertToNumber( options.variables[ "minor" ] );
			return (major == 5 && minor >= 9) ? "DataPath" : "BaseDataPath";
		}
		
		/// <summary>
		/// Uses the same version test as AIMBasePath to pick between the two spellings of the
		/// arrival sound value name.
		/// </summary>
		public string ArriveSound(ProcessorVariableOptions options)
		{
			int major = (int) SettingsConverter.ConvertToNumber( options.variables[ "major" ] );
			int minor = (int) SettingsConverter.ConvertToNumber( options.variables[ "minor" ] );
			return (major == 5 && minor >= 9) ? "ArriveSound" : "ArrivalSound";
		}
		
		/// <summary>
		/// Splits an HTML-like away message at the first &lt;title&gt; and &lt;/title&gt; tags. For
		/// "&lt;title&gt;Out&lt;/title&gt;Back soon", titleStart is 7 and titleEnd is 10, giving
		/// the title "Out" and the body "Back soon" from index 18 on. The state child is always
		/// "away". AwayMessageInsert looks the children up by name, so their append order does not
		/// matter to it.
		/// </summary>
		public void AwayMessageExtract(ProcessorExtractOptions options)
		{
			XmlElement awayMessage = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
			XmlElement awayMessageTitle = options.outputParent.OwnerDocument.CreateElement( "AwayMessageTitle" );
			XmlElement awayMessageBody = options.outputParent.OwnerDocument.CreateElement( "AwayMessageBody" );
			XmlElement awayMessageState = options.outputParent.OwnerDocument.CreateElement( "AwayMessageState" );
			
			string htmlMessage = SettingsConverter.ConvertToString( options.theValues[ 0 ] );
			int titleStart = htmlMessage.IndexOf( "<title>" ) + "<title>".Length;
			int titleEnd = htmlMessage.IndexOf( "</title>" );
			int titleLength = titleEnd - titleStart;
			string title = htmlMessage.Substring( titleStart, titleLength );
			string body = htmlMessage.Substring( titleEnd + "</title>".Length );
			
			awayMessageTitle.InnerText = title;
			awayMessageBody.InnerText = body;
			awayMessageState.InnerText = "away";
			
			awayMessage.AppendChild( awayMessageTitle );
			awayMessage.AppendChild( awayMessageState );
			awayMessage.AppendChild( awayMessageBody );
			
			options.outputParent.AppendChild( awayMessage );
		}
		
		/// <summary>
		/// Rebuilds the single raw string from the three children. When the state is missing or is
		/// anything other than "away", the returned array holds one null, so the caller still
		/// receives a value slot.
		/// </summary>
		public object[] AwayMessageInsert(ProcessorInsertOptions options)
		{
			XmlElement e = options.theValues;
			XmlNode title = e.SelectSingleNode( "AwayMessageTitle" );
			XmlNode body = e.SelectSingleNode( "AwayMessageBody" );
			XmlNode state = e.SelectSingleNode( "AwayMessageState" );
			
			string returnValue = null;
			if ( state != null && state.InnerText == "away" )
			{
				returnValue = string.Format( "<title>{0}</title>{1}", 
					title.InnerText, body.InnerText );
			}
			
			return new object[]{ returnValue };
		}
		
		
		/// <summary>
		/// Builds the full path of a sound file from up to three raw values: theValues[2] is a
		/// complete path, while theValues[0] and theValues[1] are a file name and its directory.
		/// Major version 4 uses only the full path, and major 5 prefers it but falls back to
		/// joining directory and name. Any other major version, or a version 4 entry without a full
		/// path, yields no element and no packaged file.
		/// </summary>
		public void AIMSoundFullPathExtract(ProcessorExtractOptions options)
		{
			string soundPath = null;
			// The version variable is compared as text, so only exactly "4" or "5" selects a
			// branch.
			if ( options.variables[ "major" ] == "4" )
			{
				if ( options.theValues[ 2 ] != null )
				{
					string path = SettingsConverter.ConvertToString( options.theValues[ 2 ] ); // contains var $APPSOUNDSDIR$
					soundPath = path;
				}
				else
				{
					soundPath = null;
				}
			}
			else if ( options.variables[ "major" ] == "5" )
			{
				if ( options.theValues[ 2 ] != null )
				{
					string path = SettingsConverter.ConvertToString( options.theValues[ 2 ] ); // contains var $APPSOUNDSDIR$
					soundPath = path;
				}
				else
				{
					string fileName = SettingsConverter.ConvertToString( options.theValues[ 0 ] );
					string dir = SettingsConverter.ConvertToString( options.theValues[ 1 ] );
					// The directory may be the $APPSOUNDSDIR$ token, compared without regard to
					// case. It is replaced with the Sounds folder under the application variable
					// so that the joined path names a real file.
					if ( (CaseInsensitiveString) dir == AIMSoundEnvironmentVariable )
					{
						dir = PathEx.Combine( options.variables.GetSymbol( "application" ), "Sounds" );
					}
					soundPath = PathEx.Combine( dir, fileName );
				}
			}
			
			// The path is normalized to its on-disk letter case before it is registered, so the
			// packaged file and the text written to XML match exactly.
			if ( soundPath != null )
			{
				soundPath = PathEx.GetCorrectCaseForPath( soundPath );
				options.pnp.AddSettingFile( soundPath );
				XmlElement soundPathElement = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
				soundPathElement.SetAttribute( "Type", "String" );
				soundPathElement.InnerText = soundPath;
				options.outputParent.AppendChild( soundPathElement );
			}
		}
		
		/// <summary>
		/// Restores the packaged sound file to the path translated for the target machine, then
		/// splits that path for the target version. Major 5 with any minor other than exactly "9"
		/// gets { name, directory, null }, so Sounds\ding.wav becomes "ding.wav" and "Sounds".
		/// Every other version, including 5.9 and 4.x, gets { null, null, full path }. The minor
		/// test here is a string comparison, unlike the numeric one in AIMBasePath.
		/// </summary>
		public object[] AIMSoundFullPathInsert(ProcessorInsertOptions options)
		{
			string path = options.theValues.InnerText;
			string filePath = path;
			// filePath is translated in place while path keeps the stored value, because the
			// package lookup needs the stored name and the copy needs the new location.
			options.pathDictionary.TranslateFile( ref filePath );
			options.pnp.GetSettingFile( path, filePath,  OverwriteOption.OverwriteIfDifferentDate );
			
			string dir = PathEx.GetDirectoryName( filePath );
			string fileName = PathEx.GetFileName( filePath );
			if ( options.variables[ "major" ] == "5" && options.variables[ "minor" ] != "9" )
			{			
				return new object[]{ fileName, dir, null };
			}
			else
			{
				return new object[]{ null, null, filePath };
			}
		}
		
		/// <summary>
		/// The raw value means "don't start with Windows", so it is negated before the neutral bool
		/// is written. A null raw value writes nothing.
		/// </summary>
		public void AppStartOnWindowsStartExtract(ProcessorExtractOptions options)
		{
			if ( options.theValues[ 0 ] != null)
			{
				XmlElement element = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
				element.SetAttribute( "Type", typeof( bool ).Name );
				// covert from "don't start" to "start"
				element.InnerText = SettingsConverter.ConvertToString( ! SettingsConverter.ConvertToBool( options.theValues[ 0 ] ) );
				options.outputParent.AppendChild( element );
			}
		}
		
		/// <summary>
		/// Reverses AppStartOnWindowsStartExtract by returning three raw values. The first value is
		/// 0 when starting is wanted and 1 when it is not, which matches the negation on extract.
		/// </summary>
		public object[] AppStartOnWindowsStartInsert(ProcessorInsertOptions options)
		{
			bool runAtStart = SettingsConverter.ConvertToBool( options.theValues.InnerText );
			if ( runAtStart )
			{
				// name of the run key we want - "AIM5Login", "AIM" seeminly for 4.8
				// options we want "1" (-wait) and some version (? - using 4)
				// executable (to be loaded from variables)
				// value name "Run at start"
				// value enabled "true": 1 otherwise 0
				
				string executable = options.variables[ "executable" ];
				// Without an executable variable no command can be built, so the method returns
				// null instead of an array.
				if ( executable == null )
				{
					return null;
				}
				// otherwise, we will have something like
				// "AOL.Exe" -cnetwait.odl
				executable = string.Format( @"""{0}"" -cnetwait.odl", executable );
				// The executable is wrapped in quotes so that a path containing spaces stays a
				// single argument on the command line.
				return new object[]{ (int) 0, true, executable };
			}
			else
			{
				return new object[]{ (int) 1, false, null };
			}
		}
		
		
		// combines the setting "AutoReply" and "IdleTimeAutoReply" for now
		// to the AIM Only setting "Respond with present or away message"
		public void CombineAutoReplyAwayAndIdleExtract(ProcessorExtractOptions options)
		{
			bool autoReplyAway = ! SettingsConverter.ConvertToBool( options.theValues[ 0 ] ); // AutoReply is "Disable Automated Responses When..."
			bool autoReplyIdle = SettingsConverter.ConvertToBool( options.theValues[ 1 ] ); // IdleTimeAutoReply is "Enable Idle Time Message"
			// the combination we get by the bools
			//
			// auto reply | auto reply away | AutoReplyTo	| "Respond with present or away message"
			//		0 	|		0		   |	None	|		Never
			//		0	|		1		   |	WhenAway|		When Away
			//		1	|		0		   |	WhenIdle|		When Idle
			//		1	|		1		   |All (Idle,Away)|		When Away & Idle
			
			XmlElement element = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
			// The four cases follow the table above, with the first raw value already negated.
			// CombineAutoReplyAwayAndIdleInsert returns the raw pairs that map back to these same
			// four strings.
			if ( autoReplyAway )
			{
				if ( autoReplyIdle )
				{
					element.InnerText = "WhenAwayAndIdle";
				}
				else
				{
					element.InnerText = "WhenAway";
				}
			}
			else
			{
				if ( autoReplyIdle )
				{
					element.InnerText = "WhenIdle";
				}
				else
				{
					element.InnerText = "Never";
				}
				
			}
			
			options.outputParent.AppendChild( element );
		}
		
		/// <summary>
		/// Reverses CombineAutoReplyAwayAndIdleExtract, returning the raw values { AutoReply,
		/// IdleTimeAutoReply }. The first is 0 when away replies are on, because AutoReply stores
		/// the disabled sense. For example, "WhenAway" gives { 0, 0 }, which extracts back as away
		/// true and idle false. Any text other than the four names returns null.
		/// </summary>
		public object[] CombineAutoReplyAwayAndIdleInsert(ProcessorInsertOptions options)
		{
			switch( options.theValues.InnerText )
			{
				case "WhenAwayAndIdle":
				{
					return new object[]{ 0, 1 };
				}
				case "WhenAway":
				{
					return new object[]{ 0, 0 };
				}
				case "WhenIdle":
				{
					return new object[]{ 1, 1 };
				}
				case "Never":
				{
					return new object[]{ 1, 0 };
				}
			}
			return null;
		}
		
		/// <summary>
		/// Same as AppStartOnWindowsStartExtract, except that the raw value already means "start",
		/// so it is copied without negation.
		/// </summary>
		public void AppStartOnWindowsStartTritonExtract(ProcessorExtractOptions options)
		{
			if ( options.theValues[ 0 ] != null)
			{
				XmlElement element = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
				element.SetAttribute( "Type", typeof( bool ).Name );
				element.InnerText = SettingsConverter.ConvertToString( SettingsConverter.ConvertToBool( options.theValues[ 0 ] ) );
				options.outputParent.AppendChild( element );
			}
		}
		
		/// <summary>
		/// Returns { enabled, command } for the newer client. When the varAppStartsDisconnected
		/// variable converts to true, the command ends with /HIDEBL. Otherwise an empty string is
		/// formatted in, which leaves a trailing space after the last argument.
		/// </summary>
		public object[] AppStartOnWindowsStartTritonInsert(ProcessorInsertOptions options)
		{
			bool runAtStart = SettingsConverter.ConvertToBool( options.theValues.InnerText );
			if ( runAtStart )
			{
				// name of the run key we want - "AIM5Login", "AIM" seeminly for 4.8
				// options we want "1" (-wait) and some version (? - using 4)
				// executable (to be loaded from variables)
				// value name "Run at start"
				// value enabled "true": 1 otherwise 0
				
				string executable = options.variables[ "executable" ];
				if ( executable == null )
				{
					return null;
				}
				bool startDisconnected = SettingsConverter.ConvertToBool( options.variables[ "varAppStartsDisconnected" ] );
				// otherwise, we will have something like
				// "AOL.Exe" locale=en-US ee://aol/imApp [/HIDEBL]
				// ("locale=en-US" could be skipped)
				executable = string.Format( @"""{0}"" /d locale=en-US ee://aol/imApp {1}", executable, startDisconnected ? "/HIDEBL" : string.Empty );
				return new object[]{ (bool) true, executable };
			}
			else
			{
				return new object[]{ (bool) false, null };
			}
		}
		
		
		/// <summary>
		/// Looks under services\imApp in the application folder, then in the resources folder of
		/// each of its subfolders, and returns the first build folder that holds a ver.ini file, in
		/// directory-listing order. Returns null when the services folder is missing or when no
		/// build folder has ver.ini.
		/// </summary>
		protected string GetResourcesDir( string applicationDir )
		{
			string servicesImAppDir = PathEx.Combine( applicationDir, @"services\imApp" );
			if ( System.IO.Directory.Exists( servicesImAppDir ) )
			{
				foreach ( string subDir in System.IO.Directory.GetDirectories( servicesImAppDir ) )
				{
					string resourcesDir = PathEx.Combine( subDir, "resources" );
					foreach ( string buildDir in System.IO.Directory.GetDirectories( resourcesDir ) )
					{
						if ( FileEx.Exists( PathEx.Combine( buildDir, "ver.ini" ) ) )
						{
							return buildDir;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Accepts the stored sound value either as an existing full path or as a path relative to
		/// the build folder found by GetResourcesDir. If neither resolves to an existing file, the
		/// setting is left out of the XML and no file is packaged.
		/// </summary>
		public void TritonSoundFullPathExtract(ProcessorExtractOptions options)
		{
			string soundPath = SettingsConverter.ConvertToString( options.theValues[ 0 ] );
			string resourcesDir;
			if ( !FileEx.Exists( soundPath ) )
			{
				// try full path to resources
				resourcesDir = GetResourcesDir( options.variables[ "application" ] );
				soundPath = PathEx.Combine( resourcesDir, soundPath );
				if ( !FileEx.Exists( soundPath ) )
				{
					// no sound found
					return;
				}
			}
			
			// As on the AIM path, the on-disk letter case is used, and the file is added to the
			// package before its path is written.
			soundPath = PathEx.GetCorrectCaseForPath( soundPath );
			options.pnp.AddSettingFile( soundPath );
			XmlElement soundPathElement = options.outputParent.OwnerDocument.CreateElement( options.setting.Name );
			soundPathElement.SetAttribute( "Type", typeof( bool ).Name );
			soundPathElement.InnerText = soundPath;
			options.outputParent.AppendChild( soundPathElement );
		}
		
		public object[] TritonSoundFullPathInsert(ProcessorInsertOptions options)
		{
			string path = options.theValues.InnerText;
			// Uses the overload that returns the translated path, while path keeps the stored name
			// that is used to look up the packaged file.
			string filePath = options.pathDictionary.TranslateFile( path );
			// A file already present at the translated location is kept and not copied, but the
			// translated path is still returned.
			if ( !FileEx.Exists( filePath ))
			{
				if ( options.pnp.HasSettingFile( path ) )
				{
					// try AOL resources dir first
					try
					{
						options.pnp.GetSettingFile( path, filePath,  OverwriteOption.OverwriteIfDifferentDate );
					}
					catch ( PlatformNeutralPackageOutOfDiskSpaceException )
					{
						// Out-of-disk-space and thread-abort errors are rethrown ahead of the
						// general handler, so they end the operation instead of triggering the
						// desktop fallback.
						throw;
					}
					catch( ThreadAbortException )
					{
						throw;
					}
					catch( Exception )
					{
						// not written. try the desktop dir
						filePath = PathEx.Combine( EnvironmentEx.GetFolderPath( EnvironmentEx.SpecialFolder.Desktop ), PathEx.GetFileName( path ) );
						// The fallback writes the file under its original name on the desktop and
						// overwrites any file already there. The returned array carries that
						// desktop path, so the setting points to where the file actually landed.
						options.pnp.GetSettingFile( path, filePath,  OverwriteOption.Overwrite );
					}
				}
			}
			return new object[]{ filePath };
		}
		
		/// <summary>
		/// Parses the single comma-separated font string with a named-group regex. The keys must
		/// appear in exactly this order, and a string that does not match produces no element at
		/// all. On a match, background and window colors are written only when their value is not
		/// "none", which TritonFontsInsert reproduces when those children are absent.
		/// </summary>
		public void TritonFontsExtract(ProcessorExtractOptions options)
		{
			Regex regex = new Regex( "fontName=(?<fontName>[^,]*)," +
				"fontSizeIndex=(?<fontSizeIndex>[^,]*)," +
				"bold=(?<bold>[^,]*)," +
				"italic=(?<italic>[^,]*)," +
				"underline=(?<underline>[^,]*)," +
				"fgColor=(?<fgColor>[^,]*)," +
				"bkColor=(?<bkColor>[^,]*)," +
				"windowColor=(?<windowColor>[^,]*)" );
			
			string values = SettingsConverter.ConvertToString( options.theValues[ 0 ] );
			Match m = regex.Match( values );
			if ( m.Success )
			{
				XmlDocument document = options.outputParent.OwnerDocument;
				XmlElement fontsElement = document.CreateElement( options.setting.Name );
				options.outputParent.AppendChild( fontsElement );
				XmlElement fgElement = document.CreateElement( "IMTextFontColor" );
				// Colors arrive in web form and pass through ColorConversion into the neutral
				// string form. TritonFontsInsert converts them back with XMLToColor and
				// ColorToWebString.
				fgElement.InnerText = SettingsConverter.ConvertToString( ColorConversion.WebStringToColor( m.Groups[ "fgColor" ].Value ) );
				fontsElement.AppendChild( fgElement );
				if ( m.Groups[ "bkColor" ].Value != "none" )
				{
					XmlElement bgElement = document.CreateElement( "IMTextFontBgColor" );
					bgElement.InnerText = SettingsConverter.ConvertToString( ColorConversion.WebStringToColor( m.Groups[ "bkColor" ].Value ) );
					fontsElement.AppendChild( bgElement );
				}
				XmlElement fontNameElement = document.CreateElement( "IMTextFontName" );
				fontNameElement.InnerText = m.Groups[ "fontName" ].Value;
				fontsElement.AppendChild( fontNameElement );
				XmlElement fontSizeElement = document.CreateElement( "IMTextFontSize" );
				int fontSizeIndex = (int) SettingsConverter.ConvertToNumber( m.Groups[ "fontSizeIndex" ].Value );
				// Maps the size index to a point size: 1 to 8, 2 to 10, 4 to 14, 5 to 18, 6 to 24
				// and 7 to 36. Index 3 and any other value reach the default branch and give 12.
				switch( fontSizeIndex )
				{
					case 1:
					{
						fontSizeElement.InnerText = "8";
						break;
					}
					case 2:
					{
						fontSizeElement.InnerText = "10";
						break;
					}
					default:
					{
						fontSizeElement.InnerText = "12";
						break;
					}
					case 4:
					{
						fontSizeElement.InnerText = "14";
						break;
					}
					case 5:
					{
						fontSizeElement.InnerText = "18";
						break;
					}
					case 6:
					{
						fontSizeElement.InnerText = "24";
						break;
					}
					case 7:
					{
						fontSizeElement.InnerText = "36";
						break;
					}
				}
				fontsElement.AppendChild( fontSizeElement );

				// bold
				XmlElement boldElement = document.CreateElement( "IMTextFormatBold" );
				boldElement.InnerText = SettingsConverter.ConvertToString( SettingsConverter.ConvertToBool( m.Groups[ "bold" ].Value ) );
				fontsElement.AppendChild( boldElement );
				
				// italic
				XmlElement italicElement = document.CreateElement( "IMTextFormatItalic" );
				italicElement.InnerText = SettingsConverter.ConvertToString( SettingsConverter.ConvertToBool( m.Groups[ "italic" ].Value ) );
				fontsElement.AppendChild( italicElement );
			
				// underline
				XmlElement underlineElement = document.CreateElement( "IMTextFormatUnderline" );
				underlineElement.InnerText = SettingsConverter.ConvertToString( SettingsConverter.ConvertToBool( m.Groups[ "underline" ].Value ) );
				fontsElement.AppendChild( underlineElement );
				
				// window color
				if ( m.Groups[ "windowColor" ].Value != "none" )
				{
					XmlElement windowsElement = document.CreateElement( "IMWindowColor" );
					windowsElement.InnerText = SettingsConverter.ConvertToString( ColorConversion.WebStringToColor( m.Groups[ "windowColor" ].Value ) );
					fontsElement.AppendChild( windowsElement );
				}
			}
			
		}
		
		/// <summary>
		/// Rebuilds the font string in the same key order that TritonFontsExtract parses. Missing
		/// children get defaults: a black foreground, "none" for the background and window colors,
		/// Arial, index 3, and false for each style flag.
		/// </summary>
		public object[] TritonFontsInsert(ProcessorInsertOptions options)
		{
			XmlElement fgElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFontColor" );
			string fgColor = (fgElement == null) ? "#000000" : ColorConversion.ColorToWebString( ColorConversion.XMLToColor( fgElement.InnerText ) );
			XmlElement bgElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFontBgColor" );
			string bgColor = (bgElement == null) ? "none" : ColorConversion.ColorToWebString( ColorConversion.XMLToColor( bgElement.InnerText ) );
			XmlElement fontNameElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFontName" );
			string font = ( fontNameElement == null) ? "Arial" : fontNameElement.InnerText;
			
			XmlElement fontSizeElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFontSize" );
			int fontSizeIndex = 3;
			if ( fontSizeElement != null)
			{
				// Point sizes move up to the next index boundary, so 11 maps to index 3 and reads
				// back as 12, and 16 maps to 5 and reads back as 18. Anything above 24 becomes 7,
				// which reads back as 36. A size of 0, which is what an empty value converts to,
				// maps to index 3.
				int fontSize = (int) SettingsConverter.ConvertToNumber( fontSizeElement.InnerText );
				if ( fontSize == 0)
				{
					fontSizeIndex = 3;
				}
				else if ( fontSize <= 8)
				{
					fontSizeIndex = 1;
				}
				else if ( fontSize <= 10)
				{
					fontSizeIndex = 2;
				}
				else if ( fontSize <= 12)
				{
					fontSizeIndex = 3;
				}
				else if ( fontSize <= 14)
				{
					fontSizeIndex = 4;
				}
				else if ( fontSize <= 18)
				{
					fontSizeIndex = 5;
				}
				else if ( fontSize <= 24)
				{
					fontSizeIndex = 6;
				}
				else
				{
					fontSizeIndex = 7;
				}
			}
			
			
			// bold
			XmlElement boldElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFormatBold" );
			bool bold = boldElement != null && SettingsConverter.ConvertToBool( boldElement.InnerText );
			// italic
			XmlElement italicElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFormatItalic" );
			bool italic = italicElement != null && SettingsConverter.ConvertToBool( italicElement.InnerText );
			
			// underline
			XmlElement underlineElement = (XmlElement) options.theValues.SelectSingleNode( "IMTextFormatUnderline" );
			bool underline = underlineElement != null && SettingsConverter.ConvertToBool( underlineElement.InnerText );
			
			// window color
			XmlElement windowElement = (XmlElement) options.theValues.SelectSingleNode( "IMWindowColor" );
			string windowColor = windowElement == null ? "none" : ColorConversion.ColorToWebString( ColorConversion.XMLToColor( windowElement.InnerText ) );
			
			// InvariantCulture keeps the integer formatting independent of the machine's culture,
			// and the bool values format as True or False.
			return new object[]{ 
				string.Format( CultureInfo.InvariantCulture, "fontName={0},fontSizeIndex={1},bold={2},italic={3},underline={4},fgColor={5},bkColor={6},windowColor={7}",
					font, fontSizeIndex, bold, italic, underline, fgColor, bgColor, windowColor ) };
		}
		
		/// <summary>
		/// Reads every status-message row from the preferences database at the setting's first
		/// location. Each key is the 26-character prefix aol.imApp.status.messages., then a
		/// 36-character message id, then a field name. Substring(26, 36) therefore extracts the id,
		/// and EndsWith picks the field, so the rows of one message are grouped by that id. If no
		/// connection is returned, nothing is written.
		/// </summary>
		public void TritonAwayExtract(ProcessorExtractOptions options)
		{
			SQLiteConnection conn = AIMPrefsAccessor.GetConnection( options.setting.Locations[ 0 ], false );
			if ( conn == null )
			{
				return;
			}
			
			SQLiteCommand comm = conn.CreateCommand();
			comm.CommandText = "SELECT key, value FROM preferences WHERE " +
				"key LIKE 'aol.imApp.status.messages.%'";
				
			StringDictionary AwayMessageTitles = new StringDictionary();
			StringDictionary AwayMessageBodies = new StringDictionary();
			string defaultAwayMessage = null;
			CaseInsensitiveString idleMessageUUID = null;
			SQLiteDataReader reader = comm.ExecuteReader( );
			while( reader.Read() ) 
			{
				object value = reader[ "value" ];
				string key = (string) reader[ "key" ];
				string uuid = key.Substring( 26, 36 );
				if( key.EndsWith( "type" ) )
				{
					if( SettingsConverter.ConvertToString( value ) == "idle" )
					{
						idleMessageUUID = (CaseInsensitiveString) uuid;
					}
				}
				else if( key.EndsWith( "isDefault" ) )
				{
					if( SettingsConverter.ConvertToBool( value ) )
					{
						defaultAwayMessage = uuid;
					}
				}
				else if( key.EndsWith( "message" ) )
				{
					AwayMessageBodies[ uuid ] = SettingsConverter.ConvertToString( value );
				}
				else if( key.EndsWith( "title" ) )
				{
					AwayMessageTitles[ uuid ] = SettingsConverter.ConvertToString( value );
				}
			}
			reader.Close();
			
			XmlDocument doc = options.outputParent.OwnerDocument;
			XmlElement awayMessagesRoot = doc.CreateElement( options.setting.Name );
			options.outputParent.AppendChild( awayMessagesRoot );
			// The default message is written twice: once as its title alone in
			// DefaultAwayMessageTitle, and once as a full DefaultAwayMessage holding body, title
			// and the state "away".
			if( defaultAwayMessage != null && AwayMessageTitles.ContainsKey( defaultAwayMessage ) )
			{
				XmlElement defaultTitleElement = doc.CreateElement( "DefaultAwayMessageTitle" );
				defaultTitleElement.InnerText = AwayMessageTitles[ defaultAwayMessage ];
				awayMessagesRoot.AppendChild( defaultTitleElement );
			}
			if( defaultAwayMessage != null && AwayMessageBodies.ContainsKey( defaultAwayMessage ) )
			{
				XmlElement defaultAwayMessageElement = doc.CreateElement( "DefaultAwayMessage" );
				awayMessagesRoot.AppendChild( defaultAwayMessageElement );
				XmlElement defaultBodyElement = doc.CreateElement( "AwayMessageBody" );
				defaultBodyElement.InnerText = AwayMessageBodies[ defaultAwayMessage ];
				defaultAwayMessageElement.AppendChild( defaultBodyElement );
				XmlElement defaultTitleElement = doc.CreateElement( "AwayMessageTitle" );
				defaultTitleElement.InnerText = AwayMessageTitles[ defaultAwayMessage ];
				defaultAwayMessageElement.AppendChild( defaultTitleElement );
				XmlElement defaultStateElement = doc.CreateElement( "AwayMessageState" );
				defaultStateElement.InnerText = "away";
				defaultAwayMessageElement.AppendChild( defaultStateElement );
			}
			
			// The message whose type row is "idle" becomes IdleTimeMessage and keeps only its
			// body. StringDictionary keys ignore case, matching the CaseInsensitiveString id.
			if ( idleMessageUUID != null && AwayMessageBodies.ContainsKey( (string) idleMessageUUID ) )
			{
				XmlElement idleMessageElement = doc.CreateElement( "IdleTimeMessage" );
				idleMessageElement.InnerText = AwayMessageBodies[ (string) idleMessageUUID ];
				awayMessagesRoot.AppendChild( idleMessageElement );
			}
			
			// Every message other than the idle one, including the default, becomes an
			// AwayMessage_item named by its title. Each item holds the same body, title and state
			// triple used elsewhere, and the container is typed as a KeyTree.
			if ( AwayMessageBodies.Count > 0 )
			{
				XmlElement awayMessagesElement = doc.CreateElement( "AwayMessage" );
				awayMessagesElement.SetAttribute( "Type", typeof( KeyTree ).Name );
				awayMessagesRoot.AppendChild( awayMessagesElement );
				foreach( string uuid in AwayMessageBodies.Keys )
				{
					if (	(CaseInsensitiveString) uuid != idleMessageUUID )
					{
						XmlElement awayMessageItemElement = doc.CreateElement( "AwayMessage_item" );
						awayMessageItemElement.SetAttribute( "Name", AwayMessageTitles[ uuid ] );
						awayMessagesElement.AppendChild( awayMessageItemElement );
						XmlElement awayMessageElement = doc.CreateElement( "Message" );
						awayMessageItemElement.AppendChild( awayMessageElement );
						XmlElement awayMessageBodyElement = doc.CreateElement( "AwayMessageBody" );
						awayMessageBodyElement.InnerText = AwayMessageBodies[ uuid ];
						awayMessageElement.AppendChild( awayMessageBodyElement );
						XmlElement awayMessageTitleElement = doc.CreateElement( "AwayMessageTitle" );
						awayMessageTitleElement.InnerText = AwayMessageTitles[ uuid ];
						awayMessageElement.AppendChild( awayMessageTitleElement );
						XmlElement awayMessageStateElement = doc.CreateElement( "AwayMessageState" );
						awayMessageStateElement.InnerText = "away";
						awayMessageElement.AppendChild( awayMessageStateElement );
					}
				}
			}
		}
		
		/// <summary>
		/// Loads the existing titles and bodies by message id so that AddAwayMessage can skip
		/// duplicates. It then adds the default message, the idle message and each list item whose
		/// state is "away". All writes go straight to the database through the connection, so the
		/// method returns null instead of raw values.
		/// </summary>
		public object[] TritonAwayInsert(ProcessorInsertOptions options)
		{
			SQLiteConnection conn = AIMPrefsAccessor.GetConnection( options.setting.Locations[ 0 ], true );
			if ( conn == null )
			{
				return null;
			}
			
			SQLiteCommand comm = conn.CreateCommand();
			comm.CommandText = "SELECT key, value FROM preferences WHERE " +
				"key LIKE 'aol.imApp.status.messages.%'";
				
			StringDictionary AwayMessageTitles = new StringDictionary();
			StringDictionary AwayMessageBodies = new StringDictionary();
			SQLiteDataReader reader = comm.ExecuteReader( );
			while( reader.Read() ) 
			{
				object value = reader[ "value" ];
				string key = (string) reader[ "key" ];
				string uuid = key.Substring( 26, 36 );
				if( key.EndsWith( "message" ) )
				{
					AwayMessageBodies[ uuid ] = SettingsConverter.ConvertToString( value );
				}
				else if( key.EndsWith( "title" ) )
				{
					AwayMessageTitles[ uuid ] = SettingsConverter.ConvertToString( value );
				}
			}
			reader.Close();
			
			XmlNode defaultAwayMessageElement = options.theValues.SelectSingleNode( "DefaultAwayMessage" );
			if ( defaultAwayMessageElement != null)
			{
				XmlNode defaultAwayMessageBodyElement = defaultAwayMessageElement.SelectSingleNode( "AwayMessageBody" ); // contains body
				XmlNode defaultAwayMessageTitleElement = defaultAwayMessageElement.SelectSingleNode( "AwayMessageTitle" ); // contains title
				
				if ( defaultAwayMessageBodyElement != null && defaultAwayMessageTitleElement != null)
				{
					this.AddAwayMessage( conn, 
						   (CaseInsensitiveString) defaultAwayMessageTitleElement.InnerText, 
						   (CaseInsensitiveString) defaultAwayMessageBodyElement.InnerText, 
						   true, 
						   false,
						   ref AwayMessageTitles,
						   ref AwayMessageBodies
						  );
				}
			}
			
			XmlNode idleMessage = options.theValues.SelectSingleNode( "IdleTimeMessage" );
			if ( idleMessage != null)
			{
				this.AddAwayMessage( conn, 
					    (CaseInsensitiveString) "I am Idle", 
					   (CaseInsensitiveString) idleMessage.InnerText, 
					   false, 
					   true,
					   ref AwayMessageTitles,
					   ref AwayMessageBodies
					  );
			}
			
			XmlNode awayMessages = options.theValues.SelectSingleNode( "AwayMessage" );
			if ( awayMessages != null)
			{
				foreach( XmlElement awayMessageListNode in awayMessages.SelectNodes( "AwayMessage_item" ) )
				{
					XmlNode awayMessageElement = awayMessageListNode.SelectSingleNode( "Message" );
					XmlNode awayMessageBodyElement = awayMessageElement.SelectSingleNode( "AwayMessageBody" );
					XmlNode awayMessageTitleElement = awayMessageElement.SelectSingleNode( "AwayMessageTitle" );
					XmlNode awayMessageStateElement = awayMessageElement.SelectSingleNode( "AwayMessageState" );
					
					if ( awayMessageBodyElement != null && awayMessageTitleElement != null && awayMessageStateElement != null && awayMessageStateElement.InnerText == "away" )
					{
						string awayMessageBody = awayMessageBodyElement.InnerText;
						string awayMessageTitle = awayMessageTitleElement.InnerText;
						
						this.AddAwayMessage( conn, 
							   (CaseInsensitiveString) awayMessageTitle, 
							   (CaseInsensitiveString) awayMessageBody, 
							   false, 
							   false,
							   ref AwayMessageTitles,
							   ref AwayMessageBodies
							  );
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Adds one status message unless a stored message already has the same title and body,
		/// both compared without regard to case. A new message gets a fresh GUID, whose
		/// 36-character text matches the id width that Substring(26, 36) reads back. It also gets
		/// four rows (title, message, isDefault and type), each with type 3.
		/// </summary>
		protected void AddAwayMessage( SQLiteConnection connection, CaseInsensitiveString title, CaseInsensitiveString body, bool defaultMessage, bool idleMessage, ref StringDictionary awayMessagesTitles, ref StringDictionary awayMessagesBodies )
		{
			bool foundIt = false;
			foreach(string uuid in awayMessagesTitles.Keys)
			{
				if ( (CaseInsensitiveString) awayMessagesTitles[ uuid ] == title )
				{
					if ( awayMessagesBodies.ContainsKey( uuid ) && (CaseInsensitiveString) awayMessagesBodies[ uuid ] == body )
					{
						foundIt = true;
						break;
					}
				}
			}
			
			if ( ! foundIt )
			{
				string uuid = Guid.NewGuid().ToString();
				// The dictionaries are updated before the inserts so that later calls in the same
				// TritonAwayInsert see this message and do not add it again, for example a default
				// message that also appears in the AwayMessage list.
				awayMessagesTitles[ uuid ] = (string) title;
				awayMessagesBodies[ uuid ] = (string) body;
				
				SQLiteCommand titleComm = connection.CreateCommand();
				// Single quotes in the title and body are doubled because the values go inside SQL
				// string literals, so a title of Don't becomes 'Don''t'.
				titleComm.CommandText = string.Format( "INSERT INTO preferences (key, value, type) VALUES ('aol.imApp.status.messages.{0}.title', '{1}', 3)", uuid, ((string)title).Replace( "'", "''" ) );
				titleComm.ExecuteNonQuery();

				SQLiteCommand bodyComm = connection.CreateCommand();
				bodyComm.CommandText = string.Format( "INSERT INTO preferences (key, value, type) VALUES ('aol.imApp.status.messages.{0}.message', '{1}', 3)", uuid, ((string)body).Replace( "'", "''" ) );
				bodyComm.ExecuteNonQuery();

				SQLiteCommand isDefaultComm = connection.CreateCommand();
				isDefaultComm.CommandText = string.Format( "INSERT INTO preferences (key, value, type) VALUES ('aol.imApp.status.messages.{0}.isDefault', '{1}', 3)", uuid, defaultMessage ? "true" : "false" );
				isDefaultComm.ExecuteNonQuery();

				SQLiteCommand typeComm = connection.CreateCommand();
				typeComm.CommandText = string.Format( "INSERT INTO preferences (key, value, type) VALUES ('aol.imApp.status.messages.{0}.type', '{1}', 3)", uuid, idleMessage ? "idle" : "away" );
				typeComm.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Directory token recognized in version 5 sound entries. It is held as a
		/// CaseInsensitiveString so that the comparison in AIMSoundFullPathExtract ignores case.
		/// </summary>
		private static readonly CaseInsensitiveString AIMSoundEnvironmentVariable = (CaseInsensitiveString) "$APPSOUNDSDIR$";
	}
}
