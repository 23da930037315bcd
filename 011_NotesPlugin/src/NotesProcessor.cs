using System;
using SettingsPackageLib;
using Tortaza;

namespace NotesPlugin
{
    public class NotesProcessor : IProcessor, ITransform
    {
        #region Constants

        private const string NotesIni = "notes.ini";


        #endregion

        /// <summary>
        /// Find the Notes.ini file based on the following order:
        /// 1. If the first value in the options is not null, use it as the file name.
        /// 2. Otherwise look for the Notes.ini file in the paths of the Path environment variable.
        /// 3. If none is found, use the Notes.ini file in the application directory.
        /// </summary>
        /// <param name="options">Variable Options</param>
        /// <returns>Name of the Notes.ini file.</returns>
        public string FindNotesIni(ProcessorVariableOptions options)
        {
            // Empty means "not found yet"; the fallback below tests for exactly this value, so it
            // must stay string.Empty.
            string notesIni = string.Empty;

            // check if there is a constant value in the ini
            if (((object[])options.theValues)[0] != null)
            {
                // A supplied value is returned as-is, without checking that the file exists.
                notesIni = SettingsConverter.ConvertToString(((object[])options.theValues)[0]);
            }
            else
            {
                // search for the notes.ini file in the path
                // get the path
                string environmentPath = EnvironmentEx.GetEnvironmentVariable("PATH");

                // With no PATH variable the search is skipped and the application folder is used.
                if (environmentPath != null)
                {
                    foreach (string path in environmentPath.Split(System.IO.Path.PathSeparator))
                    {
                        // PATH entries may hold %VAR% references, so expand them before combining.
                        string notesCandidate = PathEx.Combine(EnvironmentEx.ExpandEnvironmentVariables(path), NotesIni);

                        if (FileEx.Exists(notesCandidate))
                        {
                            notesIni = notesCandidate;
                            // The first match in PATH order wins; later folders are not checked.
                            break;
                        }
                    }
                }

                // get the default value, the directory of this/our exe file
                if (notesIni == string.Empty)
                {
                    // This fallback path is returned even if no file exists there.
                    notesIni = PathEx.Combine(options.variables["application"], NotesIni);
                }
            }

            return notesIni;
        }
    }
}
