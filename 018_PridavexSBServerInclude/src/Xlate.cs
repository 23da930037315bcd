using System;
using System.Globalization;

namespace Pridavex.Utility.Globalization
{
    /// <summary>
    /// Text shown to the user. No translation tables ship with the module, so text is kept as
    /// written, and formatting follows the current culture.
    /// </summary>
    public class Xlate
    {
        public static string Translate(string text)
        {
            return text;
        }

        public static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, Translate(format), args);
        }

        public static string DateTimeFormat(DateTime dateTime)
        {
            return dateTime.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
