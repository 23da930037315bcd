using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Security;
using SettingsPackageLib;
using Tortaza;


namespace StandardTransform
{
	public class StandardTransform : ITransform
	{
	    private const string ColorRGBFormat="{0} {1} {2}";
	    private const string ColorRGBCommaSeparatedFormat = "{0},{1},{2}";
	    private const string ColorWebFormat="#{0:x2}{1:x2}{2:x2}";
		public StandardTransform()
		{  
		}
		
		/// <summary>
		/// Inverts a value that is boolean.
		/// <para>false -> true</para>
		/// <para>0 -> true</para>
		/// <para>'' (empty string) -> true</para>
		/// <para>true -> false</para>
		/// <para>nonzero -> false</para>
		/// <para>'Hallo' -> false</para>
		/// </summary>
		public object InvertExtract(TransformOptions options)
		{
			// Whatever ConvertToBool counts as true becomes false, and everything else becomes
			// true. Both directions apply the same inversion, so a round trip restores the
			// original.
			if (SettingsConverter.ConvertToBool(options.theValue))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Inverts a value that is boolean.
		/// <para>false -> true</para>
		/// <para>0 -> true</para>
		/// <para>'' (empty string) -> true</para>
		/// <para>true -> false</para>
		/// <para>nonzero -> false</para>
		/// <para>'Hallo' -> false</para>
		/// </summary>
		public object InvertInsert(TransformOptions options)
		{
			if (SettingsConverter.ConvertToBool(options.theValue))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Only extracts a value, no insertion.
		/// </summary>
		public object ExtractOnlyExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Only extracts a value, no insertion.
		/// </summary>
		public object ExtractOnlyInsert(TransformOptions options)
		{
			// Returning null on insert means nothing is written back for this setting.
			return null;
		}

		/// <summary>
		/// Only inserts a value, no extraction from system.
		/// </summary>
		public object InsertOnlyExtract(TransformOptions options)
		{
			// Returning null on extract means nothing is read from the source system.
			return null;
		}

		/// <summary>
		/// Only inserts a value, no extraction from system.
		/// </summary>
		public object InsertOnlyInsert(TransformOptions options)
		{
			return options.theValue;
		}


		/// <summary>
		/// Extract value from system. Don't insert if value was blank.
		/// <para>null -> </para>
		/// <para>at all time -> at all time</para>
		/// </summary>
		public object InsertIfNotBlankExtract(TransformOptions options)
		{
			return options.theValue;
		}
		
		/// <summary>
		/// Extract value from system. Don't insert if value was blank.
		/// <para>null -> </para>
		/// <para>'' -> </para>
		/// <para>'Hey' -> 'Hey'</para>
		/// <para>12345 => 12345</para>
		/// </summary>
		public object InsertIfNotBlankInsert(TransformOptions options)
		{
			// Both null and empty mean blank. Returning null means nothing is inserted, while any
			// other value passes through in its original type.
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			else
				return options.theValue;
		}

		/// <summary>
		/// Makes an empty string value into null string.
		/// <para>'lower case' -> 'lower case'</para>
		/// <para>'' -> null</para>
		/// <para>'23' -> '23'</para>
		/// </summary>
		public string IgnoreIfEmptyStringExtract(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			// Only the empty string is mapped to null. A null conversion result is returned as
			// null anyway.
			if (s == string.Empty)
				return null;
			else
				return s;
		}

		/// <summary>
		/// Makes an empty string value into null string.
		/// <para>'lower case' -> 'lower case'</para>
		/// <para>'' -> null</para>
		/// <para>'23' -> '23'</para>
		/// </summary>
		public object IgnoreIfEmptyStringInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == string.Empty)
				return null;
			else
				return s;
		}

		/// <summary>
		/// Only lowers the string for on insert. No changing of the value when extracting!
		/// </summary>
		public object ToLowerOnInsertExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Only lowers the string for on insert. No changing of the value when extracting!
		/// <para>'LOUD AND LOUD' -> 'loud and loud'</para>
		/// <para>'lower case' -> 'lower case'</para>
		/// <para>123 => 123</para>
		/// </summary>
		public object ToLowerOnInsertInsert(TransformOptions options)
		{
			// Lowering uses the invariant culture, so the result is the same on every machine
			// culture. A null conversion result would throw here.
			return SettingsConverter.ConvertToString(options.theValue).ToLower(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only lowers the string for on extact. No changing of the value when inserting!
		/// <para>'LOUD AND LOUD' -> 'loud and loud'</para>
		/// <para>'lower case' -> 'lower case'</para>
		/// <para>123 => 123</para>
		/// </summary>
		public object ToLowerOnExtractExtract(TransformOptions options)
		{
			return SettingsConverter.ConvertToString(options.theValue).ToLower(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only lowers the string for on extact. No changing of the value when inserting!
		/// </summary>
		public object ToLowerOnExtractInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Checks if a font exists. Extract is always done even if font doesn't exist on machine.
		/// </summary>
		public object CheckFontExistsExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Checks if a font exists before inserting it. Font is inserted only if it exists on machine.
		/// </summary>
		public object CheckFontExistsInsert(TransformOptions options)
		{
			try
			{
				//Get a CaseInsensitiveString
				CaseInsensitiveString testFont = SettingsConverter.ConvertToString(options.theValue);
				//Test that font exists
				InstalledFontCollection ifc1 = new InstalledFontCollection();
				foreach (FontFamily ff1 in ifc1.Families)
				{
					// The match is a case-insensitive prefix, so a stored name like "Arial" also
					// matches an installed "Arial Black". The original value is returned
					// unchanged, not the installed family name.
					if (new CaseInsensitiveString(ff1.Name).StartsWith(testFont))
						return options.theValue;
				}
			}
			catch (TypeInitializationException)
			{
				return null;
			}
			catch (DllNotFoundException)
			{
				return null;
			}

			// Reached when no installed family matches, so a font that is not installed is never
			// written.
			return null;
		}

		/// <summary>
		/// Turns a comma separated RGB into a color. From '0,0,0' to 'black'.
		/// </summary>
		public object ColorRGBCommaSeparatedExtract(TransformOptions options)
		{
		    string s = SettingsConverter.ConvertToString(options.theValue);
			// A blank source color stays unset rather than being parsed.
			if (s == null || s == string.Empty)
				return null;
			return SettingsConverter.ConvertToString(ColorConversion.RGBStringToColor(s));
		}

		/// <summary>
		/// Turns a color into a comma separated RGB. From 'black' to '0,0,0'.
		/// </summary>
		public object ColorRGBCommaSeparatedInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			Color theColor = ColorConversion.XMLToColor(s);
			// The invariant culture keeps the digits free of culture-specific formatting, so 0,0,0
			// always comes out as "0,0,0".
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, ColorRGBCommaSeparatedFormat, theColor.R, theColor.G, theColor.B);
		}

		/// <summary>
		/// Turns a 'R G B' into a color. From '0 0 0' to 'black'.
		/// </summary>
		public object ColorRGBExtract(TransformOptions options)
		{
		    string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			return SettingsConverter.ConvertToString(ColorConversion.RGBStringToColor(s));
		}

		/// <summary>
		/// Turns a color into a 'R G B'. From 'black' to '0 0 0'.
		/// </summary>
		public object ColorRGBInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			Color theColor = ColorConversion.XMLToColor(s);
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, ColorRGBFormat, theColor.R, theColor.G, theColor.B);
		}

		/// <summary>
		/// Turns a hex color value on the web into a color.
		/// <para>'#000000' -> 'black'</para>
		/// <para>'#ff0000' -> 'red'</para>
		/// </summary>
		public object ColorWebExtract(TransformOptions options)
		{
		    string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			return SettingsConverter.ConvertToString(ColorConversion.WebStringToColor(s));
		}

		/// <summary>
		/// Turns a color into a color value string on the web.
		/// <para>'black' -> '#000000'</para>
		/// <para>'red' -> '#ff0000'</para>
		/// </summary>
		public object ColorWebInsert(TransformOptions options)
		{ 
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			Color theColor = ColorConversion.XMLToColor(s);
			// Lowercase two-digit hex per channel, so red gives "#ff0000".
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, ColorWebFormat, theColor.R, theColor.G, theColor.B);
		}

		/// <summary>
		/// Converts a color RGB hex number into corresponding RGB color.
		/// <para>0 -> 'black'</para>
		/// <para>16711680 -> 'red'</para>
		/// </summary>
		public object ColorRGBIntExtract(TransformOptions options)
		{
			// The cast to uint lets a negative stored number reinterpret as its 32-bit pattern
			// instead of failing the conversion.
			uint i = (uint)SettingsConverter.ConvertToNumber(options.theValue);
			return SettingsConverter.ConvertToString(ColorConversion.RGBIntToColor(i));
		}

		/// <summary>
		/// Converts a color RGB into its ARGB number.
		/// </summary>
		public object ColorRGBIntInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			// ToArgb puts alpha in the top byte, so an opaque color comes out negative as an int.
			// Opaque black gives -16777216, not 0, so this is not the mirror of the extract side.
			return ColorConversion.XMLToColor(s).ToArgb();
		}

		/// <summary>
		/// Converts a color BGR hex number into corresponding RGB color.
		/// <para>0 -> 'black'</para>
		/// <para>255 -> 'red'</para>
		/// </summary>
		public object ColorBGRIntExtract(TransformOptions options)
		{
			uint i = (uint)SettingsConverter.ConvertToNumber(options.theValue);
			return SettingsConverter.ConvertToString(ColorConversion.BGRIntToColor(i));
		}

		/// <summary>
		/// Converts a color RGB into a value that can be converted to a decimal ABGR number.
		/// </summary>
		public object ColorBGRIntInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			Color theColor = ColorConversion.XMLToColor(s);
			// Packs the channels low byte first: R in bits 0-7, G in 8-15, B in 16-23 and alpha in
			// the top byte. An opaque red (A=255, R=255) gives 0xFF0000FF, so the result can
			// exceed int.MaxValue and is kept as uint.
			return (uint)theColor.R | ((uint)theColor.G << 8) | ((uint)theColor.B << 16) | ((uint)theColor.A << 24);
		}

		/// <summary>
		/// Turns a standard color name into a color.
		/// </summary>
		public object ColorExtract(TransformOptions options)
		{
		    string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			return SettingsConverter.ConvertToString(ColorConversion.ColorNameStringToColor(s));
		}

		/// <summary>
		/// Turns a color into its standard color name.
		/// </summary>
		public object ColorInsert(TransformOptions options)
		{
			string s = SettingsConverter.ConvertToString(options.theValue);
			if (s == null || s == string.Empty)
				return null;
			return ColorConversion.XMLToColor(s).Name;
		}

		/// <summary>
		/// Create a directory if it doesn't exist. Extract.
		/// </summary>
		public object CreateDirectoryExtract(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Create a directory if it doesn't exist. Insert.
		/// </summary>
		public object CreateDirectoryInsert(TransformOptions options)
		{
			string d = SettingsConverter.ConvertToString(options.theValue);
			// Any failure to create the directory, such as a bad path or no access, drops the
			// setting instead of writing a path that cannot be used.
			try
			{
				// CreateDirectory succeeds without error if the directory already exists.
				Directory.CreateDirectory(d);
			}
			catch
			{
				return null;
			}
			return options.theValue;
		}

		/// <summary>
		/// Turn value tree into key tree.
		/// </summary>
		public object ValueTreeToKeyTreeExtract(TransformOptions options)
		{
			// The hard cast throws if the value is not a KeyTree. The key-to-value direction uses
			// 'as' instead and returns null.
			KeyTree tree = (KeyTree)options.theValue;
			if (tree == null)
				return null;
			KeyTree mirror = new KeyTree(tree.Key);
			foreach (KeyTree.Value kt in tree.Values)
			{
				// Each value name becomes an empty subkey. The value data is not carried over.
				mirror.AddSubKey(kt.Name);
			}
			return mirror;
		}

		/// <summary>
		/// Turn value tree into key tree.
		/// </summary>
		public object ValueTreeToKeyTreeInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Prepends "%SystemRoot%\Media" if "%SystemRoot%" doesn't exist and media file is not found. On Windows NT/2000/XP/ or higher. Extract.
		/// </summary>
		public object PrependWindowsMediaPathExtract(TransformOptions options)
		{
			// Only Windows platforms get the media path lookup. Every other platform passes the
			// value through untouched.
			if (EnvironmentEx.OSVersion.Platform != PlatformID.Win32Windows && EnvironmentEx.OSVersion.Platform != PlatformID.Win32NT)
				return options.theValue;

			string path = SettingsConverter.ConvertToString(options.theValue);
			// An existing path, whether absolute or relative to the working directory, is kept as
			// it is. Only unresolved names are looked up in the media folder.
			if (!FileEx.Exists(path))
			{
				// First, try to find the "MediaPath" value in the registry.
				string mediaPath = null;
				try
				{
					RegistryKeyEx rk = RegistryEx.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", false);
					mediaPath = (string)rk.GetValue("MediaPath");
					rk.Close();
				}
				catch (SecurityException)
				{
				}
				if (mediaPath == null)
				{
					// The parent of the system folder plus "media" gives the media folder. For
					// example, C:\Windows\System32 gives C:\Windows\media.
					mediaPath = PathEx.Combine(
						PathEx.GetDirectoryName(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.System)),
						"media"
						);
				}
				// The prefix is added only when the combined file actually exists. Otherwise the
				// unresolved name is returned unchanged.
				if (FileEx.Exists(PathEx.Combine(mediaPath, path))) // Skips SystemRoot if file exists anyway
				{
					path = PathEx.Combine(mediaPath, path);
				}
			}
			return path;
		}

		/// <summary>
		/// Prepends "%SystemRoot%\Media" if "%SystemRoot%" doesn't exist and media file is not found. On Windows NT/2000/XP/ or higher. Insert.
		/// </summary>
		public object PrependWindowsMediaPathInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Turn key tree into value tree.
		/// </summary>
		public object KeyTreeToValueTreeExtract(TransformOptions options)
		{
			KeyTree tree = options.theValue as KeyTree;
			KeyTree mirror = null;
			if (tree != null)
			{
				mirror = new KeyTree(tree.Key);
				foreach (KeyTree kt in tree.SubKeys)
				{
					// Each subkey becomes a value whose name and data are both the subkey's key.
					// Nested subkeys and values are dropped.
					mirror.AddValue(kt.Key, kt.Key);
				}
			}
			return mirror;
		}

		/// <summary>
		/// Turn key tree into value tree.
		/// </summary>
		public object KeyTreeToValueTreeInsert(TransformOptions options)
		{
			return options.theValue;
		}

		/// <summary>
		/// Converts the number to absolute value. Converts -1 to 1, for instance.
		/// </summary>
		public object AbsoluteValueExtract(TransformOptions options)
		{
			return Math.Abs(SettingsConverter.ConvertToNumber(options.theValue));
		}

		/// <summary>
		/// Converts the number to absolute value. Converts -1 to 1, for instance.
		/// </summary>
		public object AbsoluteValueInsert(TransformOptions options)
		{
			return Math.Abs(SettingsConverter.ConvertToNumber(options.theValue));
		}

		/// <summary>
		/// Converts the inserted seconds value into minutes.
		/// </summary>
		public object ConvertSecondsToMinutesExtract(TransformOptions options)
		{
			// Despite the name, the stored value is multiplied by 60 here and divided by 60 on
			// insert. 5 becomes 300, and 300 becomes 5 again.
			return SettingsConverter.ConvertToNumber(options.theValue)*60;
		}

		/// <summary>
		/// Converts the inserted seconds value into minutes.
		/// </summary>
		public object ConvertSecondsToMinutesInsert(TransformOptions options)
		{
			// Whether 90 becomes 1 or 1.5 depends on the type ConvertToNumber returns.
			return SettingsConverter.ConvertToNumber(options.theValue) / 60;
		}

		/// <summary>
		/// Inserts a value only if it isn't done for Current user.
		/// </summary>
		public object IfNotCurrentUserExtract(TransformOptions options)
		{
			// If either variable is missing, this comparison does not hold, and the value passes
			// through. User names are compared ignoring case, as Windows does.
			if (string.Equals(options.variables["CurrentUser"], options.variables["UserName"], StringComparison.OrdinalIgnoreCase))
				return null;
			else
				return options.theValue;
		}

		
		/// <summary>
		/// Inserts a value only if it isn't done for Current user.
		/// </summary>
		public object IfNotCurrentUserInsert(TransformOptions options)
		{
			if (string.Equals(options.variables["CurrentUser"], options.variables["UserName"], StringComparison.OrdinalIgnoreCase))
				return null;
			else
				return options.theValue;
		}
		/// <summary>
        /// Replaces symbols when inserting from upper level
		/// </summary>
		public object ReplaceSymbolsInsertOnlyExtract(TransformOptions options)
		{
			return null;
		}

		/// <summary>
        /// Replaces symbols when inserting from upper level
		/// </summary>
		public object ReplaceSymbolsInsertOnlyInsert(TransformOptions options)
		{
			// A null value is replaced with an empty string, so symbol replacement always receives
			// a string.
			string v = (options.theValue == null ? "" : SettingsConverter.ConvertToString(options.theValue));
            return options.variables.ReplaceSymbols(v);
		}

	}
}
