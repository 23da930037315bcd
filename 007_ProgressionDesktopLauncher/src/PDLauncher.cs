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
        private static int Main(string[] args)
        {
            ExternalProcessLauncher launcher = new ExternalProcessLauncher();

            // CodeBase is a file URI, so its LocalPath gives the launcher's local path.
            string launcherPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            Uri launcherDir = new Uri(launcherPath);

            launcher.Executable = Path.Combine(launcherDir.LocalPath, "ProgressionDesktopCore.exe");
            launcher.WorkingDirectory = launcherDir.LocalPath;

            string commandLine = Environment.CommandLine;
            string executable = Environment.GetCommandLineArgs()[0];

            // Yes, yes, hacky as hell.
            // The executable, quoted (Windows) or not (Mono), and one space are dropped; a shorter
            // line, such as one with no arguments, yields an empty argument string.
            int skip = executable.Length + (commandLine.StartsWith("\"") ? 3 : 1);
            commandLine = commandLine.Length > skip ? commandLine.Remove(0, skip) : string.Empty;

            launcher.Arguments = commandLine;
            launcher.ShouldWaitForFinish = true;
            // The core's exit code is passed on. Any launch failure is swallowed and the starter
            // simply exits.
            try
            {
                launcher.LaunchProcess();
                return launcher.ExitCode;
            }
            catch
            {
            }
            return 0;
        }
    }
}
