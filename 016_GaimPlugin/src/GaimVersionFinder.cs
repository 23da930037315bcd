/*
 * Finds the installed version by running the executable with "--version" and collecting its
 * standard output into a field. It then parses the major, minor and optional build and revision
 * numbers into a dictionary of variables. If the launch fails or the output doesn't match, the
 * dictionary comes back empty.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using SettingsPackageLib;
using Tortaza;

namespace GaimPlugin
{
    public class GaimVersionFinder : IVersionFinder
    {
        /// <summary>
        /// Filled by ReadFromStdOut while the process runs, and reset before each launch.
        /// </summary>
        string m_versionOutput;

        #region IVersionFinder Members

        public StringDictionary Find(SettingsPackage package, string executable, PackageLocation[] locations, StringDictionary applicationPaths)
        {
            StringDictionary variables = new StringDictionary();

            ExternalProcessLauncher launcher = new ExternalProcessLauncher();
            launcher.Executable = applicationPaths["executable"];
            launcher.WorkingDirectory = PathEx.GetDirectoryName(applicationPaths["executable"]);
            launcher.Arguments = "--version";

            launcher.StdOutParser = new ExternalProcessLauncher.OutputParser(this.ReadFromStdOut);
            m_versionOutput = string.Empty;
            try
            {
                // A failed launch is ignored, which leaves the output empty and the result empty.
                launcher.LaunchProcess();
            }
            catch (ExternalProcessException)
            {
            }

            if (m_versionOutput != string.Empty)
            {
                // Build and revision are optional groups; for example, output "Gaim 1.5" matches
                // with only major 1 and minor 5.
                Regex re = new Regex(@"Gaim (?<MajorVersion>\d+)\.(?<MinorVersion>\d+)(\.(?<BuildVersion>\d+))?(\.(?<RevisionVersion>\d+))?");
                Match m = re.Match(m_versionOutput);

                if (m.Success)
                {
                    string major = m.Groups["MajorVersion"].Value;
                    string minor = m.Groups["MinorVersion"].Value;
                    string build = m.Groups["BuildVersion"].Value;
                    string revision = m.Groups["RevisionVersion"].Value;
                    if (build == string.Empty)
                        build = "0";
                    if (revision == string.Empty)
                        revision = "0";

                    variables["major"] = major;
                    variables["minor"] = minor;
                    variables["build"] = build;
                    variables["revision"] = revision;
                    variables["shortversion"] = string.Format("{0}.{1}", major, minor);
                    variables["version"] = string.Format("{0}.{1}.{2}.{3}", major, minor, build, revision);
                }
            }
            return variables;
        }

        private void ReadFromStdOut(Stream stdOutStream)
        {
            StreamReader sr = new StreamReaderEx(stdOutStream);
            string tempLine;
            // Lines are joined with no separator, so the regex sees one continuous string.
            while ((tempLine = sr.ReadLine()) != null)
                m_versionOutput += tempLine;
        }
        #endregion
    }
}
