namespace Tortaza
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// The SettingsConverter class provides static methods to convert back and forth between
    /// standard .NET objects and objects that can be serialized into MSI-properties and other
    /// string-based mechanisms for storing settings.
    /// </summary>
    public sealed class SettingsConverter
    {
        /// <summary>
        /// Only the exact text "0" counts as false in ConvertToBool; "00" or " 0" is any other
        /// non-empty string and converts to true.
        /// </summary>
        private const string                          c_zeroString = "0";
        /// <summary>
        /// CaseInsensitiveString compares ignoring case, so "TRUE", "True" and "true" all match
        /// this value.
        /// </summary>
        private static readonly CaseInsensitiveString c_trueString = "true";
        private static readonly CaseInsensitiveString c_falseString = "false";
        private static readonly CaseInsensitiveString c_falseStringShort = "f";
        /// <summary>
        /// Any of these characters in a string makes ConvertToNumber parse it as hex, so "1e5" is
        /// read as the hex value 0x1E5 = 485 and not as 100000.
        /// </summary>
        private const string                          c_hexValues = "xabcdefABCDEF";
        /// <summary>
        /// Only this lower-case prefix is stripped; "0X1F" keeps its "0X", which the hex parse
        /// rejects, so it gives 0.
        /// </summary>
        private const string                          c_hexPrefix = "0x";

        #region Constructor

        /// <summary>
        /// Private constructor to prevent instantiation of SettingsConverter.
        /// </summary>
        private SettingsConverter()
        {
        }

        #endregion // Constructor

        #region Static Methods

        /// <summary>
        /// Converts an object to a boolean value.
        /// </summary>
        /// <param name="theObject">An object to convert to a boolean value.</param>
        /// <returns>A boolean value that represents theObject.</returns>
        public static bool ConvertToBool(object theObject)
        {
            // A null input is false, matching the zero and empty cases below.
            if (theObject == null)
            {
                return false;
            }

            bool result = false;
            Type type = theObject.GetType();
            if (type == typeof(bool))
            {
                result = (bool)theObject;
            }
            else if (type == typeof(short))
            {
                if ((short)theObject != 0)
                {
                    result = true;
                }
            }
            else if (type == typeof(int))
            {
                if ((int)theObject != 0)
                {
                    result = true;
                }
            }
            else if (type == typeof(long))
            {
                if ((long)theObject != 0)
                {
                    result = true;
                }
            }
            else if (type == typeof(float))
            {
                if ((float)theObject != 0.0f)
                {
                    result = true;
                }
            }
            else if (type == typeof(double))
            {
                if ((double)theObject != 0.0)
                {
                    result = true;
                }
            }
            else if (type == typeof(string))
            {
                string theString = (string)theObject;
                // Comparing against the CaseInsensitiveString constants makes "False", "F" and "f"
                // false; "0" and the empty string are compared exactly.
                if (theString == c_falseString || theString == c_falseStringShort ||
                    theString == c_zeroString || theString == string.Empty)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else if (type == typeof(byte[]))
            {
                byte[] byteArray = (byte[])theObject;
                // An empty array stays false; otherwise a single non-zero byte makes the result
                // true, so {0,0,1} is true and {0,0,0} is false.
                if (byteArray.Length != 0)
                {
                    // One or more bytes in the byte[] are non-zero.
                    bool nonZeroByteExists = false;
                    foreach (byte byteData in byteArray)
                    {
                        if (byteData != 0)
                        {
                            nonZeroByteExists = true;
                        }
                    }
                    if (nonZeroByteExists)
                    {
                        result = true;
                    }
                }
            }
            else if (type == typeof(string[]))
            {
                string[] stringArray = (string[])theObject;
                // A non-empty string array is true even when every element is empty or "false".
                if (stringArray.Length != 0)
                {
                    // Array is not empty.
                    result = true;
                }
            }

            // Any type not handled above, such as byte or decimal, converts to false.
            return result;
        }

        /// <summary>
        /// Converts an object to a long integer value.
        /// </summary>
        /// <param name="theObject">An object to convert to a long integer value.</param>
        /// <returns>A signed long integer value that represents theObject.</returns>
        public static long ConvertToNumber(object theObject)
        {
            if (theObject == null)
            {
                return 0;
            }

            long   number = 0;
            string theString = null;
            if (theObject.GetType() == typeof(bool))
            {
                if ((bool)theObject)
                {
                    number = 1;
                }
                else
                {
                    number = 0;
                }
            }
            else if (theObject.GetType() == typeof(string))
            {
                string stringValue = (string)theObject;
                if (stringValue == c_trueString)
                {
                    number = 1;
                }
                else if (stringValue == c_falseString)
                {
                    number = 0;
                }
                else if (stringValue != string.Empty)
                {
                    theString = stringValue;
                }
            }
            else if (theObject.GetType() == typeof(byte[]))
            {
                byte[] byteArray = (byte[])theObject;
                // Only widths that map to a .NET integer are read; a 3-byte or 16-byte array
                // converts to 0.
                if ((byteArray.Length != 0) &&
                    ((byteArray.Length == 1) || (byteArray.Length == 2) ||
                     (byteArray.Length == 4) || (byteArray.Length == 8)))
                {
                    // BinaryReader reads little-endian, so {0x01,0x00} gives 1 and {0xFF,0xFF}
                    // gives -1 because two bytes are read as a signed Int16; one byte is read
                    // unsigned, so {0xFF} gives 255.
                    BinaryReader binaryReader = new BinaryReader(new MemoryStream(byteArray));
                    if (byteArray.Length == 1)
                    {
                        number = binaryReader.ReadByte();
                    }
                    else if (byteArray.Length == 2)
                    {
                        number = binaryReader.ReadInt16();
                    }
                    else if (byteArray.Length == 4)
                    {
                        number = binaryReader.ReadInt32();
                    }
                    else if (byteArray.Length == 8)
                    {
                        number = binaryReader.ReadInt64();
                    }
                    binaryReader.Close();
                }
            }
            else if (theObject.GetType() == typeof(string[]))
            {
                string[] stringArray = (string[])theObject;
                if (stringArray.Length != 0)
                {
                    theString = StringArrayToString(stringArray);
                }
            }
            else
            {
                // Other types go through their invariant string form, so a short 42 becomes "42"
                // and is then parsed; a DateTime or Color string fails to parse and yields 0.
                theString = ConvertToString(theObject);
            }
            if (theString != null)
            {
                try
                {
                    // A string is treated as hex as soon as it holds an 'x' or any letter a to f
                    // anywhere, so "0x1F" gives 31, "ff" gives 255 and "-5" is parsed as decimal
                    // -5.
                    if (-1 == theString.IndexOfAny(c_hexValues.ToCharArray()))
                    {
                        number = long.Parse(theString, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        if (theString.StartsWith(c_hexPrefix))
                        {
                            theString = theString.Substring(c_hexPrefix.Length);
                        }
                        // AllowHexSpecifier allows no sign, spaces or prefix, and a 16-digit value
                        // with the top bit set wraps negative, so "ffffffffffffffff" gives -1.
                        number = long.Parse(theString, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                    }
                }
                catch (OverflowException)
                {
                    // Just return the default value if something is out of range.
                }
                catch (FormatException)
                {
                    // Just return the default value if something is unparsable.
                }
            }

            // Unparsable or out-of-range text leaves the number at 0, so callers cannot tell "0"
            // from a failed parse.
            return number;
        }

        /// <summary>
        /// Converts an object to a decimal value.
        /// </summary>
        /// <param name="theObject">An object to convert to a decimal value.</param>
        /// <returns>A decimal value that represents theObject.</returns>
        public static double ConvertToDecimal(object theObject)
        {
            if (theObject == null)
            {
                return 0;
            }

            double result = 0;
            string theString = null;
            Type type = theObject.GetType();
            if (type == typeof(bool))
            {
                if ((bool)theObject)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else if (type == typeof(string))
            {
                string stringValue = (string)theObject;
                if (stringValue == c_trueString)
                {
                    result = 1;
                }
                else if (stringValue == c_falseString)
                {
                    result = 0;
                }
                else if (stringValue != string.Empty)
                {
                    theString = stringValue;
                }
            }
            else if (type == typeof(byte[]))
            {
                byte[] byteArray = (byte[])theObject;
                if ((byteArray.Length != 0) &&
                             ((byteArray.Length == 1) || (byteArray.Length == 2) ||
                          (byteArray.Length == 4) || (byteArray.Length == 8)))
                {
                    // The byte-array branch mirrors ConvertToNumber: little-endian, with one byte
                    // unsigned and wider widths signed.
                    BinaryReader binaryReader = new BinaryReader(new MemoryStream(byteArray));
                    if (byteArray.Length == 1)
                    {
                        result = binaryReader.ReadByte();
                    }
                    else if (byteArray.Length == 2)
                    {
                        result = binaryReader.ReadInt16();
                    }
                    else if (byteArray.Length == 4)
                    {
                        result = binaryReader.ReadInt32();
                    }
                    else if (byteArray.Length == 8)
                    {
                        result = binaryReader.ReadInt64();
                    }
                    binaryReader.Close();
                }
            }
            else if (type == typeof(string[]))
            {
                string[] stringArray = (string[])theObject;
                if (stringArray.Length != 0)
                {
                    theString = StringArrayToString(stringArray);
                }
            }
            else
            {
                theString = ConvertToString(theObject);
            }
            if (theString != null)
            {
                try
                {
                    // Unlike ConvertToNumber there is no hex branch here, so "0x10" fails to parse
                    // and gives 0; the string-array case joins lines with '\n', so more than one
                    // element also fails to parse.
                    result = double.Parse(theString, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    // Just return the default value if something is out of range.
                }
                catch (FormatException)
                {
                    // Just return the default value if something is unparsable.
                }
            }

            return result;
        }

        /// <summary>
        /// Converts an object to a string.
        /// </summary>
        /// <param name="theObject">An object to convert to a string.</param>
        /// <returns>A string that represents theObject.</returns>
        public static string ConvertToString(object theObject)
        {
            if (theObject == null)
            {
                return null;
            }

            string result = string.Empty;
            Type type = theObject.GetType();
            if (type == typeof(string))
            {
                // Strings are returned as they are, with no trimming or case change.
                result = (string)theObject;
            }
            else if (type == typeof(bool))
            {
                if ((bool)theObject)
                {
                    // Booleans are written in lower case, which ConvertToBool, ConvertToNumber and
                    // ConvertToDecimal all read back as the matching value.
                    result = c_trueString;
                }
                else
                {
                    result = c_falseString;
                }
            }
            else if (type == typeof(byte[]))
            {
                byte[] byteArray = (byte[])theObject;
                if (byteArray.Length != 0)
                {
                    result = ByteArrayToString(byteArray);
                }
            }
            else if (type == typeof(string[]))
            {
                string[] stringArray = (string[])theObject;
                if (stringArray.Length != 0)
                {
                    result = StringArrayToString(stringArray);
                }
            }
            else if (type == typeof(DateTime))
            {
                // Seconds precision with no time zone; fractions and the DateTimeKind are lost in
                // the round trip through ConvertToDateTime.
                result = ((DateTime)theObject).ToString("yyyy-MM-ddTHH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            }
            else if (type == typeof(Color))
            {
                Color color = (Color)theObject;
                // The XML-like text is built by formatting, with no escaping; each channel is
                // written as a decimal number from 0 to 255.
                result = string.Format(CultureInfo.InvariantCulture, "<Color alpha=\"{0}\" red=\"{1}\" green=\"{2}\" blue=\"{3}\"/>",
                                       color.A, color.R, color.G, color.B);
            }
            else if (theObject is XmlNode)
            {
                XmlNode xmlNode = (XmlNode)theObject;
                result = xmlNode.InnerText;
            }
            else
            {
                // The general case formats with the invariant culture, so 1.5 gives "1.5" on every
                // system locale.
                result = string.Format(CultureInfo.InvariantCulture, "{0}", theObject);
            }

            return result;
        }

        /// <summary>
        /// Converts an object to a valid file path.
        /// </summary>
        /// <param name="theObject">The file path to convert to a valid file path.</param>
        /// <returns>A valid file path.</returns>
        public static string ConvertToFilePath(object theObject)
        {
            if (theObject == null)
            {
                return null;
            }

            // The result of ConvertToString is non-null here because the null case returned above.
            string result = ConvertToString(theObject);

            // Convert URL's using the "file:" scheme into properly-escaped
            // local file paths.  Also map abstract paths (all starting with
            // '/') to "C:/".
            if (result.StartsWith("file:") ||                   // URL
                (2 < result.Length && ':' == result[1] && char.ToUpper(result[0]) >= 'A' && char.ToUpper(result[0]) <= 'Z') ||  // N:\ or N:/ (standard DOS-type paths)
                (1 <= result.Length && '/' == result[0]))       // (abstract path)
            {
                // Generate a file URI from the specified file path, then use
                // the LocalPath member to retrieve a file path that contains
                // native formatting (slashes, escape sequences, etc.).
                Uri fileUri = null;
                try
                {
                    // UriBuilder parses the text, and the scheme is forced to file so that
                    // LocalPath gives a native path with escape sequences decoded.
                    UriBuilder uriBuilder = new UriBuilder(result);
                    uriBuilder.Scheme = Uri.UriSchemeFile;
                    fileUri = uriBuilder.Uri;
                }
                catch (UriFormatException)
                {
                    // Bad URI likely due to invalid file path.
                    // Just return an empty string.
                }

                if (null != fileUri)
                {
                    // On a UriFormatException fileUri stays null and control falls through to
                    // return an empty string.
                    return fileUri.LocalPath;
                }
            }
            else if (2 <= result.Length && '\\' == result[0] && '\\' == result[1])
            {
                // This is a UNC path, so just use it as is.

                return result;
            }

            // Anything that didn't fall into a non-empty URI maps to an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Converts an object to a number with the appropriate radix prepended.
        /// </summary>
        /// <param name="theObject">An object to convert to a string with a prepended radix.</param>
        /// <returns>A string that represents theObject with the appropriate radix prepended.</returns>
        public static string ConvertToBinaryString(object theObject)
        {
            if (theObject == null) 
            {
                return null;
            }

            string result = string.Empty;
            Type type = theObject.GetType();
            if (type == typeof(bool))
            {
                // A bool is written as one byte in hex, so true gives "01".
                result = string.Format(CultureInfo.InvariantCulture, "{0:x2}", Convert.ToInt32((bool)theObject));
            }
            else if (type == typeof(short))
            {
                // Negative values print as two's complement at the fixed width, so (short)-1 gives
                // "ffff" and (int)255 gives "000000ff".
                result = string.Format(CultureInfo.InvariantCulture, "{0:x4}", (short)theObject);
            }
            else if (type == typeof(int))
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:x8}", (int)theObject);
            }
            else if (type == typeof(long))
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0:x16}", (long)theObject);
            }
            else if (type == typeof(byte[]))
            {
                result = ByteArrayToString(theObject as byte[]);
            }

            // Other types, including string and double, return an empty string.
            return result;
        }

        /// <summary>
        /// Converts an object to a DateTime value.
        /// </summary>
        /// <param name="theObject">An object to convert to a DateTime value.</param>
        /// <returns>A DateTime value that represents theObject.</returns>
        public static DateTime ConvertToDateTime(object theObject)
        {
            if (theObject == null)
            {
                return DateTime.MinValue;
            }

            DateTime result = DateTime.MinValue;
            Type type = theObject.GetType();
            if (type == typeof(string))
            {
                try
                {
                    // Only a FormatException is caught; a parse that throws any other exception
                    // reaches the caller.
                    result = DateTime.Parse((string)theObject, DateTimeFormatInfo.InvariantInfo);
                }
                catch (FormatException)
                {
                    // Bad parse, so just return defaulted date.
                }
            }
            else if (type == typeof(long))
            {
                // A long is taken as a count of ticks, so it must lie between 0 and
                // DateTime.MaxValue.Ticks or the constructor throws.
                result = new DateTime((long)theObject);
            }

            return result;
        }

        /// <summary>
        /// Converts an object to a byte[] array.
        /// </summary>
        /// <param name="theObject">An object to convert to a byte[] array.</param>
        /// <returns>A byte[] array that represents theObject.</returns>
        public static byte[] ConvertToByteArray(object theObject)
        {
            if (theObject == null)
            {
                return null;
            }

            Type type = theObject.GetType();
            if (type == typeof(byte[]))
            {
                return (byte[])theObject;
            }
            else if (type == typeof(short))
            {
                // BitConverter uses the byte order of the machine, which is little-endian on
                // common Windows hardware, matching the reads in ConvertToNumber.
                return BitConverter.GetBytes((short)theObject);
            }
            else if (type == typeof(int))
            {
                return BitConverter.GetBytes((int)theObject);
            }
            else if (type == typeof(long))
            {
                return BitConverter.GetBytes((long)theObject);
            }
            else if (type == typeof(float))
            {
                return BitConverter.GetBytes((float)theObject);
            }
            else if (type == typeof(double))
            {
                return BitConverter.GetBytes((double)theObject);
            }


            // Any other value is read as hex digit pairs, so "0a1B" gives {0x0A, 0x1B}; an odd
            // final character is ignored, and a non-hex pair throws FormatException.
            string theString = ConvertToString(theObject);
            // An empty or one-character string gives an empty array.
            byte[] theByteArray = new byte[theString.Length / 2];
            for (int index = 0; index < (theString.Length - 1); index += 2)
            {
                theByteArray[index / 2] = byte.Parse(string.Format("{0}{1}", theString[index], theString[index + 1]), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }

            return theByteArray;
        }

        /// <summary>
        /// Converts an array of bytes into a string interpreted using the specified encoding.
        /// </summary>
        /// <param name="byteArray">The array of bytes to convert.</param>
        /// <param name="encoding">The encoding to use to convert the array.</param>
        /// <returns>A string made from the array of bytes interpreted using the specified encoding.</returns>
        public static string ConvertStringEncodedByteArrayToString(byte[] byteArray, Encoding encoding)
        {
            if (null == byteArray)
            {
                return null;
            }

            string result = null;

            // Remove a trailing null if that's what we may have.  Note that
            // some multi-byte encodings could encode each character as multiple bytes,
            // and such a value would be cut off incorrectly.
            bool nullJustBeyondEnd = false;
            // The terminator is measured in the given encoding, so it is 1 byte in UTF-8 and 2 in
            // UTF-16.
            byte[] nullBytes = encoding.GetBytes("\0");
            // The array must be strictly longer than the terminator, so an array made only of a
            // terminator is not trimmed here; the scan after decoding cuts it to an empty string
            // instead.
            if (byteArray.Length > nullBytes.Length)
            {
                nullJustBeyondEnd = true;
                int offset = byteArray.Length - nullBytes.Length;
                int index;
                for (index = 0; index < nullBytes.Length; index++)
                {
                    if (byteArray[offset + index] != nullBytes[index])
                    {
                        nullJustBeyondEnd = false;
                        break;
                    }
                }
            }
            if (nullJustBeyondEnd)
            {
                byte[] shortened = new byte[byteArray.Length - nullBytes.Length];
                Array.Copy(byteArray, 0, shortened, 0, shortened.Length);
                byteArray = shortened;
            }

            using (MemoryStream memoryStream = new MemoryStream(byteArray))
            using (StreamReader streamReader = new StreamReaderEx(memoryStream, encoding))
            {
                result = streamReader.ReadToEnd();
            }

            // Any old-style nulls in the middle of the string must be removed, too.
            int nullPosition = result.IndexOf('\0');
            // Everything from the first decoded null onwards is dropped, so "ab\0cd" gives "ab".
            if (0 <= nullPosition)
            {
                result = result.Substring(0, nullPosition);
            }

            return result;
        }

        /// <summary>
        /// Converts a string into a string-encoded array of bytes using the specified encoding.
        /// </summary>
        /// <param name="theString">The string to convert into an array of bytes.</param>
        /// <param name="encoding">The encoding to use to convert the string.</param>
        /// <param name="nullTerminated">If true, then null-terminate the encoded data.  If false, then don't.</param>
        /// <returns>An array of bytes representing theString using the specified encoding schema.</returns>
        public static byte[] ConvertStringToStringEncodedByteArray(string theString, Encoding encoding, bool nullTerminated)
        {
            if (null == theString)
            {
                return null;
            }
            if (0 == theString.Length)
            {
                // An empty string gives an empty array even when nullTerminated is true, so no
                // terminator is written.
                return new byte[0];
            }

            if (nullTerminated)
            {
                // Encode the string as a byte array, then append the null bytes
                // and return that as the byte array.  This is necessary because
                // the encoding may not have its own terminating characters, and
                // so adding a null character to the string would be lost in the
                // conversion to a byte array (appending manually will not).
                byte[] stringBytes = encoding.GetBytes(theString);
                byte[] nullBytes = encoding.GetBytes("\0");
                byte[] completeByteArray = new byte[stringBytes.Length + nullBytes.Length];
                Array.Copy(stringBytes, 0, completeByteArray, 0, stringBytes.Length);
                Array.Copy(nullBytes, 0, completeByteArray, stringBytes.Length, nullBytes.Length);
                return completeByteArray;
            }
            else
            {
                return encoding.GetBytes(theString);
            }
        }

        #endregion // Static Methods

        #region Private Static Methods

        /// <summary>
        /// Given an array of bytes, it returns a hexadecimal string representation
        /// of the bytes contained in this array.  If the array of bytes is null,
        /// then null is returned.  This conversion uses two hexadecimal characters
        /// to represent each byte.
        /// </summary>
        /// <param name="byteArray">An array of bytes.</param>
        /// <returns>A hexadecimal string representing the bytes in the array.</returns>
        private static string ByteArrayToString(byte[] byteArray)
        {
            if (byteArray == null) { return null; }

            // The capacity holds only half the final length because each byte adds two characters;
            // the builder simply grows.
            StringBuilder retString = new StringBuilder(byteArray.Length);
            for (int index = 0; index < byteArray.Length; index++)
            {
                retString.Append(string.Format(CultureInfo.InvariantCulture, "{0:x2}", byteArray[index]));
            }
            return retString.ToString();
        }

        /// <summary>
        /// String array separator.
        /// </summary>
        /// <param name="strings">An array of strings to convert.</param>
        /// <returns>One string containing all strings in array, separated by newlines (\n).</returns>
        private static string StringArrayToString(string[] strings)
        {
            if (null == strings) { return null; }

            // An empty array would throw here; callers check the length first.
            StringBuilder   retString = new StringBuilder(strings[0]);

            for (int i = 1; i < strings.Length; i++)
            {
                retString.Append("\n");
                retString.Append(strings[i]);
            }
            return retString.ToString();
        }
        #endregion // Private Static Methods
    }
}
