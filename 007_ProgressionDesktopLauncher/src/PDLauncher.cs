using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tortaza;
using Microsoft.Win32;

namespace ProgressionDesktopLauncher
{
    class PDLauncher
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ExternalProcessLauncher launcher = new ExternalProcessLauncher();

            // CodeBase is a file URI, so the Uri below turns it back into a local path.
            string launcherPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            Uri launcherDir = new Uri(launcherPath);

            launcher.Executable = Path.Combine(launcherDir.LocalPath, "ProgressionDesktopCore.exe");
            launcher.WorkingDirectory = launcherDir.LocalPath;

            string commandLine = Environment.CommandLine;
            string executable = Environment.GetCommandLineArgs()[0];

            // Yes, yes, hacky as hell.
            int skip = executable.Length + 3;
            // Assumes the command line starts with the executable in quotes followed by one space,
            // so executable length plus 3 drops it; a shorter line, such as one with no arguments,
            // yields an empty argument string.
            commandLine = commandLine.Length > skip ? commandLine.Remove(0, skip) : string.Empty;

            launcher.Arguments = commandLine;
            launcher.ShouldWaitForFinish = true;
            // Any launch failure is swallowed and the starter simply exits.
            try
            {
                launcher.LaunchProcess();
            }
            catch
            {
            }
        }
    }
}
