#region Using

using System.Collections.Generic;
using System.Globalization;

#endregion

using Pridavex.Model;

namespace Pridavex.Web
{
    /// <summary>
    /// Interface to represent a language manager class
    /// This class is aimed at management of language selection, 
    /// translation of strings from one language to another, getting
    /// data with regards to cultures, etc
    /// </summary>
    public interface ILanguageManager
    {
        /// <summary>
        /// Translates a string with based on a given culture
        /// </summary>
        /// <param name="_string">The string to translate</param>
        /// <param name="_cultureCode">The culture to use for translation</param>
        /// <returns>The translation based on the requested culture</returns>
        string TranslateString(string _string, string _cultureCode);
        /// <summary>
        /// Gets a culture based on a given code
        /// </summary>
        /// <param name="_cultureCode">The culture code to check</param>
        /// <returns>A culture that was retrieved from the code specified</returns>
        CultureInfo GetCulture(string _cultureCode);
        /// <summary>
        /// Gets a list of the available cultures
        /// </summary>
        /// <returns>A list of cultures</returns>
        IList<CultureInfo> GetCultures();

        /// <summary>
        /// Gets the DB culture -- the culture that translations are done from
        /// </summary>
        CultureInfo GetDBCulture();

    }
}
