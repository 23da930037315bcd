/*
 * Runs one migration operation chosen from the command line on a worker thread, while the main
 * thread waits for it. Main gathers arguments from the command line and an optional options file,
 * then prepares the machine: it keeps the system awake, tries to enable performance counters and
 * sets a temp folder. It then starts a cancel-listener thread and a dialog-dismissing helper, and
 * runs ProgressionDesktopCore.Execute through RunProgressionDesktopCoreThread. Execute logs
 * failures and rethrows them, and the thread wrapper turns them into a ReturnValue. Main returns
 * that value as the exit code after saving the log and cleaning up. WaitForCancelThread aborts the
 * worker when a named cancel event is signaled.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Resources;
using System.Reflection;

using NetworkLib;
using Progression;
using Paths;
using ProgressionDesktopLib;
using Users;

using Tortaza;
using TortazaPInvokeLib;

namespace ProgressionDesktopCore
{
    public class ProgressionDesktopCore
    {
        [STAThread]
        static int Main(string[] args)
        {
            ApplicationName.ShortName = Resources.GetString("ProgressionDesktop");
            ApplicationName.LongName = Resources.GetString("ProgressionDesktopWindows");

            // SetThreadExecutionState with ES_SYSTEM_REQUIRED asks the system not to sleep, and
            // ES_CONTINUOUS keeps that request in force until it is changed. This is skipped when
            // the version check reports Windows 2000.
            if (WindowsVersion.GetVersion() != WindowsVersion.EWindowsVersion.Windows2000)
            {
                PInvoke.Kernel32.SetThreadExecutionState(
                    PInvoke.Enums.EXECUTION_STATE.ES_CONTINUOUS |
                    PInvoke.Enums.EXECUTION_STATE.ES_SYSTEM_REQUIRED);
            }

            #region Turn Performance Counters on
            // Writes 0 to the "Disable Performance Counters" value under the PerfProc service key.
            // Any failure, such as lacking rights to write the local machine hive, is swallowed.
            if (WindowsVersion.IsWindows())
            {
                try
                {
                    //This is how we turn on performance counters.
                    RegistryKeyEx key = RegistryEx.LocalMachine.CreateSubKey(
                        @"SYSTEM\CurrentControlSet\Services\PerfProc\Performance");
                    if (key != null)
                    {
                        key.SetValue("Disable Performance Counters", 0);
                    }
                }
                catch (Exception)
                {
                    // we don't care if it doesn't work
                    // we just don't get performance counters
                }
            }
            #endregion

            Arguments arguments = new Arguments(args);

            // The real command line is added first and the options file second, and every later
            // lookup goes through allArguments. The options-file path itself, however, is read
            // only from the real command line.
            ArgumentHolder allArguments = new ArgumentHolder();
            allArguments.Add(arguments);

            // An unreadable options-file parameter ends the run with InvalidParameters before any
            // thread is started or any cleanup is needed.
            if (arguments.HasParameter(CommandLineSchema.OptionsFile))
            {
                try
                {
                    // parse the arguments from the options file and append them
                    Arguments optionsFileArguments = ParseOptionsFile(arguments[CommandLineSchema.OptionsFile]);
                    allArguments.Add(optionsFileArguments);
                }
                catch (CommandLineException e)
                {
                    System.Console.WriteLine("\n" + e.Message);
                    PrintHelpMessage();
                    return (int)ReturnValue.InvalidParameters;
                }
            }

            // The temp path is set before any worker exists, so temp files created later by the
            // operations go under it.
            if (allArguments.HasParameter(CommandLineSchema.TempFolder))
            {
                PathEx.SetTempPath(allArguments[CommandLineSchema.TempFolder]);
            }

            // The cancel listener starts before the core thread exists and learns of it only
            // through CoreThread. A cancel signaled before that assignment finds no thread to
            // abort, and the listener simply ends.
            WaitForCancelThread threadClass = new WaitForCancelThread();
            Thread threadRunner = new Thread(new ThreadStart(threadClass.HandleCancelEvent));
            threadRunner.Start();

            ReturnValue returnValue = ReturnValue.Success;
            DialogKiller dialogKiller = null;
            try
            {
                // Targets child processes of the current process name but not the process itself.
                // If construction or Start throws, the run continues without the helper.
                dialogKiller = new DialogKiller(ProcessEx.GetCurrentProcess().ProcessName);
                dialogKiller.IncludeChildProcesses = true;
                dialogKiller.IncludeSpecifiedProcess = false;
                dialogKiller.Start();
            }
            catch (Exception)
            {
                dialogKiller = null;
            }

            // The core runs on its own thread so the listener can abort it. Main blocks on Join
            // and reads ReturnValue only after the thread has finished.
            ProgressionDesktopCore core = new ProgressionDesktopCore(allArguments);
            RunProgressionDesktopCoreThread runThreadClass = new RunProgressionDesktopCoreThread(core);
            Thread runCoreThread = new Thread(new ThreadStart(runThreadClass.RunCore));
            threadClass.CoreThread = runCoreThread;
            runCoreThread.Start();

            runCoreThread.Join();
            returnValue = runThreadClass.ReturnValue;
            // The listener would otherwise stay blocked on the event, and as a foreground thread
            // it would keep the process alive.
            threadRunner.Abort();

            // Runs after the worker finishes, whatever the outcome, because it reads the log path
            // and cleanup flag that Execute set.
            core.SaveLogAndCleanup();

            if (dialogKiller != null)
            {
                dialogKiller.Stop();
            }

            try
            {
                BonjourInstaller.UninstallBonjourIfNecessary();
            }
            catch (Exception)
            {
                //do nothing if there is an exception during cleanup
            }

            GC.Collect();
            GC.Collect();

            return (int)returnValue;
        }

        /// <summary>
        /// Splits each line into tokens at spaces outside double quotes, keeping the quote
        /// characters in the tokens, and throws CommandLineException when the file is missing.
        /// Quote state resets on every line, and the end of a line always ends a token. Consecutive
        /// spaces give empty tokens, and an empty line adds one empty token.
        /// </summary>
        protected static Arguments ParseOptionsFile(string optionsFilePath)
        {
            if (!FileEx.Exists(optionsFilePath))
            {
                throw new CommandLineException(
                    string.Format("Error: Need to supply a path to with-options"));
            }

            StreamReader optionsFileReader = new StreamReaderEx(optionsFilePath);

            string line;
            ArrayList argumentList = new ArrayList();
            while ((line = optionsFileReader.ReadLine()) != null)
            {
                System.Text.StringBuilder currentArgument = new StringBuilder();
                bool inQuotes = false;
                foreach (char c in line.ToCharArray())
                {
                    // Trace for the line /a "b c" d: the first space emits /a, the quote turns
                    // inQuotes on, and the space inside quotes is appended. The closing quote
                    // turns it off, so the next space emits "b c" with its quotes. The end of the
                    // line emits d.
                    if (c == '"')
                    {
                        inQuotes = !inQuotes;
                    }

                    if (c == ' ' && !inQuotes)
                    {
                        argumentList.Add(currentArgument.ToString());
                        currentArgument = new StringBuilder();
                        continue;
                    }

                    currentArgument.Append(c);
                }
                argumentList.Add(currentArgument.ToString());
            }
            optionsFileReader.Close();

            Arguments optionsFileArguments = new Arguments(
                (string[])argumentList.ToArray(typeof(string)));
            return optionsFileArguments;
        }

        public ProgressionDesktopCore(ArgumentHolder arguments)
        {
            m_arguments = arguments;
        }

        /// <summary>
        /// With no parameters it prints usage and returns InvalidParameters. Otherwise it runs the
        /// first mode found, in this fixed order: Store, Apply, NetworkSource (only without
        /// NetworkDestination), NetworkDestination, Detect, LoadPnp, CreateUsers, ApplicationWarn,
        /// HostObject. So a command line naming both Store and Apply runs Store. Temp cleanup is
        /// requested only by the four transfer modes, and only when no detection-results path was
        /// given. HostObject is the only mode that starts without BeginProgress.
        /// </summary>
        public ReturnValue Execute()
        {
            ReturnValue returnValue = ReturnValue.Success;

            if (!m_arguments.HasParameters())
            {
                PrintUsage();
                returnValue = ReturnValue.InvalidParameters;
            }
            else
            {
                // Both fields are reset on each call. An empty m_logFile tells SaveLogAndCleanup
                // not to save a log.
                m_doTempFileCleanup = false;

                m_logFile = string.Empty;
                Log log = Tortaza.Log.Instance;

                try
                {
                    if (m_arguments.HasParameter(CommandLineSchema.LogFile))
                    {
                        m_logFile = m_arguments[CommandLineSchema.LogFile];
                        // An existing log is loaded first, and SaveLogAndCleanup later saves back
                        // to this same path.
                        if (FileEx.Exists(m_logFile))
                        {
                            log.Load(m_logFile);
                        }

                        log.EnsureDiskSpace(m_logFile);
                    }

                    // Privileges are adjusted before any mode runs, so they are already in effect
                    // when files are read or written.
                    GrantPermissionsIfAdmin();

                    if (m_arguments.HasParameter(CommandLineSchema.Store))
                    {
                        Progress.Instance.BeginProgress();
                        if (!m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                        {
                            m_doTempFileCleanup = true;
                        }
                        returnValue = Store();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.Apply))
                    {
                        Progress.Instance.BeginProgress();
                        if (!m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                        {
                            m_doTempFileCleanup = true;
                        }
                        returnValue = Apply();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.NetworkSource) &&
                        !m_arguments.HasParameter(CommandLineSchema.NetworkDestination))
                    {
                        Progress.Instance.BeginProgress();
                        if (!m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                        {
                            m_doTempFileCleanup = true;
                        }
                        returnValue = NetworkSource();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.NetworkDestination))
                    {
                        Progress.Instance.BeginProgress();
                        if (!m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                        {
                            m_doTempFileCleanup = true;
                        }
                        returnValue = NetworkDestination();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.Detect))
                    {
                        Progress.Instance.BeginProgress();
                        returnValue = Detect();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.LoadPnp))
                    {
                        Progress.Instance.BeginProgress();
                        returnValue = LoadPnp();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.CreateUsers))
                    {
                        Progress.Instance.BeginProgress();
                        returnValue = CreateUsers();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.ApplicationWarn))
                    {
                        Progress.Instance.BeginProgress();
                        returnValue = ApplicationWarn();
                    }
                    else if (m_arguments.HasParameter(CommandLineSchema.HostObject))
                    {
                        returnValue = HostObject();
                    }
                    else
                    {
                        PrintUsage();
                        returnValue = ReturnValue.InvalidParameters;
                    }
                }
                catch (CommandLineException e)
                {
                    System.Console.WriteLine("\n" + e.Message);
                    PrintHelpMessage();
                    throw;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    log.LogItem(Resources.GetString("MigrationCancelled"), Log.LogLevel.All);
                    throw;
                }
                catch (PlatformNeutralPackageOutOfDiskSpaceException)
                {
                    log.LogItem(Resources.GetString("FinishedAsOutOfSpace"),
                        Log.LogLevel.Error, Log.FatalErrorCode.OutOfDiskSpace);
                    throw;
                }
                catch (SocketException)
                {
                    log.LogItem(Resources.GetString("FinishedAsDisconnected"),
                        Log.LogLevel.Error, Log.FatalErrorCode.Disconnected);
                    throw;
                }
                catch (Exception e)
                {
                    log.LogItem(string.Format(Resources.GetString("UnknownError"), e.Message),
                        Log.LogLevel.Error, Log.FatalErrorCode.UnknownError);
                    log.LogItem(e.ToString(), Log.LogLevel.Debug);
                    throw;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Saves the log only when a log path was given, always ends progress, and deletes temp
        /// files only when Execute set the flag.
        /// </summary>
        public void SaveLogAndCleanup()
        {
            if (m_logFile != null && m_logFile != string.Empty)
            {
                Tortaza.Log.Instance.Save(m_logFile);
            }

            Progress.Instance.EndProgress();

            if (m_doTempFileCleanup)
            {
                PathEx.CleanupTempFilesAndFolders();
            }
        }

        /// <summary>
        /// Created on first use because static Main needs it before any instance exists.
        /// </summary>
        protected static Tortaza.Resources Resources
        {
            get
            {
                if (s_resources == null)
                {
                    s_resources = new Tortaza.Resources("ProgressionDesktopCore.MyResources", typeof(ProgressionDesktopCore).Assembly);
                }
                return s_resources;
            }
        }

        static Tortaza.Resources s_resources = null;

        /// <summary>
        /// The executable name is taken from the assembly's CodeBase. The option names are passed
        /// as format arguments in a fixed order, so the Usage resource's placeholders must follow
        /// that order.
        /// </summary>
        private void PrintUsage()
        {
            string executableFileName =
                PathEx.GetFileName(typeof(ProgressionDesktopCore).Assembly.CodeBase);

            System.Console.WriteLine(string.Format(Resources.GetString("Usage"),
                executableFileName,
                CommandLineSchema.Store,
                CommandLineSchema.Apply,
                CommandLineSchema.Password,
                CommandLineSchema.OptionsFile,
                CommandLineSchema.PNP,
                CommandLineSchema.Template,
                CommandLineSchema.SpanSize,
                CommandLineSchema.NoSpan));
        }

        private static void PrintHelpMessage()
        {
            string executableFileName =
                PathEx.GetFileName(typeof(ProgressionDesktopCore).Assembly.CodeBase);

            System.Console.WriteLine(string.Format(
                Resources.GetString("HelpMessage"), executableFileName));
        }

        /*
         * all of the following methods are for accessing the
         * parameters passed in on the command line
         */
        protected string PathToPNP
        {
            // Each of these accessors throws CommandLineException when its parameter is absent.
            // Execute reports that exception with the help text, and RunCore maps it to
            // InvalidParameters.
            get
            {
                if (!m_arguments.HasParameter(CommandLineSchema.PNP))
                {
                    throw new CommandLineException(
                        "Error: Need to supply a path to a PNP file");
                }
                return m_arguments[CommandLineSchema.PNP];
            }
        }

        protected string DetectionResults
        {
            get
            {
                if (!m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                {
                    throw new CommandLineException(
                        "Error: Need to supply a path to detect-results");
                }
                return m_arguments[CommandLineSchema.DetectionResults];
            }
        }

        protected string FileContentsResults
        {
            get
            {
                if (!m_arguments.HasParameter(CommandLineSchema.FileContentsResults))
                {
                    throw new CommandLineException(
                        "Error: Need to supply a path to file-contents");
                }
                return m_arguments[CommandLineSchema.FileContentsResults];
            }
        }

        /// <summary>
        /// Every read builds and loads a new Template from the file. Without the parameter, or when
        /// Load returns false, the result is an empty Template. A named file that does not exist is
        /// a command-line error.
        /// </summary>
        protected Template Template
        {
            get
            {
                if (m_arguments.HasParameter(CommandLineSchema.Template))
                {
                    string templateFile = m_arguments[CommandLineSchema.Template];
                    if (!FileEx.Exists(templateFile))
                    {
                        throw new CommandLineException(
                            string.Format(Resources.GetString(
                            "TemplateDoesNotExist"), templateFile));
                    }

                    Template template = new Template();
                    bool isValid = template.Load(templateFile);

                    if (!isValid)
                    {
                        return new Template();
                    }

                    return template;
                }
                else
                {
                    return new Template();
                }
            }
        }

        /// <summary>
        /// The detection-results parameter is first read when saving, so a missing parameter is
        /// reported only after detection has run.
        /// </summary>
        public ReturnValue Detect()
        {
            try
            {
                Log.Instance.BeginGroup(Resources.GetString("Detected"), Log.LogLevel.LowLevel);

                DetectionProcess detectProcess = new DetectionProcess();
                detectProcess.Detect();
                detectProcess.Save(DetectionResults);
            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return ReturnValue.Success;
        }

        /// <summary>
        /// The package file must exist. Missing detection results and password are passed as an
        /// empty path and a null. FileContentsResults is required only when loading succeeded,
        /// since the result is saved just in that case.
        /// </summary>
        public ReturnValue LoadPnp()
        {
            ReturnValue returnValue = ReturnValue.Success;
            string pathToPNP = PathToPNP;
            if (!FileEx.Exists(pathToPNP))
            {
                string message = string.Format(Resources.GetString("PNPDoesNotExist"),
                    pathToPNP);
                throw new CommandLineException(message);
            }

            try
            {
                string pathToDetectedApps = string.Empty;
                if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
                {
                    pathToDetectedApps = DetectionResults;
                }

                string password = null;
                if (m_arguments.HasParameter(CommandLineSchema.Password))
                {
                    password = m_arguments[CommandLineSchema.Password];
                }

                Log.Instance.BeginGroup(
                    string.Format(Resources.GetString("OpenedPNP"), pathToPNP), Log.LogLevel.LowLevel);

                PnpLoadProcess loadProcess = new PnpLoadProcess();

                returnValue = loadProcess.Load(pathToPNP, password, pathToDetectedApps);

                if (returnValue == ReturnValue.Success)
                {
                    loadProcess.Save(FileContentsResults);
                }
            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return returnValue;
        }

        /// <summary>
        /// The Template parameter is checked before any work. The detection-results path is read
        /// only when saving, after users and profiles have been created.
        /// </summary>
        public ReturnValue CreateUsers()
        {
            ReturnValue returnValue = ReturnValue.Success;

            if (!m_arguments.HasParameter(CommandLineSchema.Template))
            {
                throw new CommandLineException(Resources.GetString("SpecifyTemplate"));
            }

            try
            {
                Log.Instance.BeginGroup(Resources.GetString("CreatedUsers"), Log.LogLevel.LowLevel);

                UserCreationProcess creationProcess = new UserCreationProcess();

                returnValue = creationProcess.CreateUsersAndProfiles(Template);

                creationProcess.Save(DetectionResults);
            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return returnValue;
        }

        /// <summary>
        /// The ApplicationWarn value picks the mode by comparing it case-insensitively with the
        /// Store and Apply option names, so for example "APPLY" selects apply. Apply mode also
        /// needs FileContentsResults, and both modes need Template and RunningApplications.
        /// </summary>
        public ReturnValue ApplicationWarn()
        {
            // determine if this is store or apply
            string warnType = m_arguments[CommandLineSchema.ApplicationWarn];
            string templateFileName = string.Empty;
            bool storing = false;

            if ((CaseInsensitiveString)warnType == CommandLineSchema.Store)
            {
                storing = true;
            }
            else if ((CaseInsensitiveString)warnType == CommandLineSchema.Apply)
            {
                storing = false;
                if (!m_arguments.HasParameter(CommandLineSchema.FileContentsResults))
                {
                    throw new CommandLineException(Resources.GetString("SpecifyTemplate"));
                }

                templateFileName = m_arguments[CommandLineSchema.FileContentsResults];
            }
            else
            {
                throw new CommandLineException(Resources.GetString("SpecifyStoreOrApply"));
            }

            if (!m_arguments.HasParameter(CommandLineSchema.Template))
            {
                throw new CommandLineException(Resources.GetString("SpecifyTemplate"));
            }

            if (!m_arguments.HasParameter(CommandLineSchema.RunningApplications))
            {
                throw new CommandLineException(Resources.GetString("SpecifyRunningApplications"));
            }

            string detectResultsFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
            {
                detectResultsFile = DetectionResults;
            }

            ApplicationWarnProcess process = new ApplicationWarnProcess(storing, Template,
                detectResultsFile, templateFileName, m_arguments[CommandLineSchema.RunningApplications]);
            process.Warn();

            return ReturnValue.Success;
        }

        /// <summary>
        /// Spanning is on unless NoSpan is given, and SpanSize is parsed only when spanning is on.
        /// </summary>
        public ReturnValue Store()
        {
            ReturnValue returnValue = ReturnValue.Success;
            string pathToPNP = string.Empty;

            string detectResultsFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
            {
                detectResultsFile = DetectionResults;
            }

            try
            {
                pathToPNP = PathToPNP;
                Log.Instance.BeginGroup(
                    string.Format(Resources.GetString("ExtractedSettingsAndFilesInto"), pathToPNP));

                FileSourceProcess extractFilesProcess = new FileSourceProcess(
                        pathToPNP,
                        Template,
                        detectResultsFile);

                bool enableSpanning = !m_arguments.HasParameter(CommandLineSchema.NoSpan);
                extractFilesProcess.EnableSpanning = enableSpanning;

                if (m_arguments.HasParameter(CommandLineSchema.StoredSettings))
                {
                    extractFilesProcess.StoredSettingsFile = m_arguments[CommandLineSchema.StoredSettings];
                }

                if (enableSpanning && m_arguments.HasParameter(CommandLineSchema.SpanSize))
                {
                    long spanSize;
                    try
                    {
                        // Parsed with the invariant culture. Non-numeric text such as "abc", or a
                        // number beyond long's maximum of 9223372036854775807, becomes a
                        // CommandLineException.
                        spanSize = long.Parse(m_arguments[CommandLineSchema.SpanSize],
                            System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new CommandLineException(string.Format(
                            "A span size of {0} is invalid.", m_arguments[CommandLineSchema.SpanSize]));
                    }
                    catch (OverflowException)
                    {
                        throw new CommandLineException(string.Format(
                            "A span size of {0} is invalid.", m_arguments[CommandLineSchema.SpanSize]));
                    }
                    extractFilesProcess.SpanSize = spanSize;
                }

                if (m_arguments.HasParameter(CommandLineSchema.Password))
                {
                    string password = m_arguments[CommandLineSchema.Password];
                    extractFilesProcess.Password = password;
                }

                returnValue = extractFilesProcess.Extract();
            }
            finally
            {
                Log.Instance.EndGroup();
                // When the log holds fatal errors after the extraction, the package file is
                // deleted, and a failed delete is ignored.
                if (Log.Instance.HasFatalErrors)
                {
                    try
                    {
                        FileEx.Delete(PathToPNP);
                    }
                    catch
                    {
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Refuses to run when the version enum is at or below Windows 2000, and the package file
        /// must exist. Absent detection-results and file-contents paths are passed on as empty
        /// strings.
        /// </summary>
        public ReturnValue Apply()
        {
            WindowsVersion.EWindowsVersion winVersion = WindowsVersion.GetVersion();
            if (winVersion <= WindowsVersion.EWindowsVersion.Windows2000)
            {
                string message = string.Format(
                    Resources.GetString("TooOldVersionOfWindows"), ApplicationName.LongName);
                throw new CommandLineException(message);
            }

            ReturnValue returnValue = ReturnValue.Success;
            string pathToPNP = PathToPNP;

            if (!FileEx.Exists(pathToPNP))
            {
                string message = string.Format(Resources.GetString("PNPDoesNotExist"),
                    pathToPNP);
                throw new CommandLineException(message);
            }

            string detectResultsFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
            {
                detectResultsFile = DetectionResults;
            }

            string templateFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.FileContentsResults))
            {
                templateFile = FileContentsResults;
            }
            try
            {
                Log.Instance.BeginGroup(
                    string.Format(Resources.GetString("InsertedSettingsAndFilesFrom"), pathToPNP));

                FileDestinationProcess insertFilesProcess = new FileDestinationProcess(
                        pathToPNP,
                        Template,
                        detectResultsFile,
                        templateFile);

                if (m_arguments.HasParameter(CommandLineSchema.Password))
                {
                    string password = m_arguments[CommandLineSchema.Password];
                    insertFilesProcess.Password = password;
                }

                returnValue = insertFilesProcess.Insert();
            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return returnValue;
        }

        /// <summary>
        /// Needs no package path. Only the template and an optional detection-results path are
        /// passed to the network process.
        /// </summary>
        public ReturnValue NetworkSource()
        {
            ReturnValue returnValue = ReturnValue.Success;
            
            string detectResultsFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
            {
                detectResultsFile = DetectionResults;
            }

            try
            {
                Log.Instance.BeginGroup(Resources.GetString("ExtractedNetworkSource"));

                NetworkSourceProcess networkSource = new NetworkSourceProcess(Template, detectResultsFile);

                returnValue = networkSource.Extract();

            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return returnValue;
        }

        /// <summary>
        /// Uses the same version gate as Apply, and the source comes from the NetworkSource
        /// argument. A Disconnected return is logged with the same message and fatal code that
        /// Execute uses for a SocketException. That way a disconnect is recorded alike whether it
        /// is returned or thrown.
        /// </summary>
        public ReturnValue NetworkDestination()
        {
            WindowsVersion.EWindowsVersion winVersion = WindowsVersion.GetVersion();
            if (winVersion <= WindowsVersion.EWindowsVersion.Windows2000)
            {
                string message = string.Format(
                    Resources.GetString("TooOldVersionOfWindows"), ApplicationName.LongName);
                throw new CommandLineException(message);
            }

            ReturnValue returnValue = ReturnValue.Success;
            
            string detectResultsFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.DetectionResults))
            {
                detectResultsFile = DetectionResults;
            }

            string templateFile = string.Empty;
            if (m_arguments.HasParameter(CommandLineSchema.FileContentsResults))
            {
                templateFile = FileContentsResults;
            }

            try
            {
                Log.Instance.BeginGroup(
                    string.Format(Resources.GetString("InsertedSettingsAndFilesFrom"),
                    m_arguments[CommandLineSchema.NetworkSource]));

                NetworkDestinationProcess networkDestination = new NetworkDestinationProcess(
                    m_arguments[CommandLineSchema.NetworkSource], Template, detectResultsFile, templateFile);

                returnValue = networkDestination.Insert();
                if (returnValue == ReturnValue.Disconnected)
                {
                    Log.Instance.LogItem(Resources.GetString("FinishedAsDisconnected"),
                        Log.LogLevel.Error, Log.FatalErrorCode.Disconnected);
                }
            }
            finally
            {
                Log.Instance.EndGroup();
            }

            return returnValue;
        }

        /// <summary>
        /// All four parameters are required. If any lookup yields null, it returns
        /// InvalidParameters without throwing, so no help text is printed. Otherwise it returns
        /// Success once MakeAvailable has returned.
        /// </summary>
        public ReturnValue HostObject()
        {
            string dllToLoad = m_arguments[CommandLineSchema.ObjectDll];
            string objectName = m_arguments[CommandLineSchema.ObjectName];
            string serverPort = m_arguments[CommandLineSchema.ServerPort];
            string clientPort = m_arguments[CommandLineSchema.ClientPort];

            if (dllToLoad == null || objectName == null || serverPort == null || clientPort == null)
            {
                //One of the above strings is null
                return ReturnValue.InvalidParameters;
            }

            ObjectHostServer hostServer = new ObjectHostServer(dllToLoad, objectName, serverPort, clientPort);

            hostServer.MakeAvailable();

            return ReturnValue.Success;
        }

        /// <summary>
        /// Only for administrators, it enables the take-ownership, restore, backup, security and
        /// change-notify privileges on this process's token, then switches FileStreamEx to backup
        /// semantics. If a step fails, the privileges enabled before it stay enabled and
        /// UseBackupSemantics is left unset.
        /// </summary>
        private void GrantPermissionsIfAdmin()
        {
            if (User.CurrentUserIsAdmin())
            {
                try
                {
                    Microsoft.Win32.Security.AccessTokenProcess process = new Microsoft.Win32.Security.AccessTokenProcess(
                        (int)PInvoke.Kernel32.GetCurrentProcessId(), Microsoft.Win32.Security.TokenAccessType.TOKEN_ADJUST_PRIVILEGES |
                        Microsoft.Win32.Security.TokenAccessType.TOKEN_QUERY);
                    process.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeTakeOwnershipPrivilege", true));
                    process.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeRestorePrivilege", true));
                    process.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeBackupPrivilege", true));
                    process.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeSecurityPrivilege", true));
                    process.EnablePrivilege(new Microsoft.Win32.Security.TokenPrivilege("SeChangeNotifyPrivilege", true));
                    FileStreamEx.UseBackupSemantics = true;
                }

                // did not exist on Win 9x so do nothing if the op failed
                catch (System.Threading.ThreadAbortException)
                {
                    // Rethrown so a cancel abort is not swallowed by the catch-all below.
                    throw;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Set by Execute when a transfer mode runs without a detection-results path, and read by
        /// SaveLogAndCleanup.
        /// </summary>
        private bool m_doTempFileCleanup;
        private string m_logFile;
        private ArgumentHolder m_arguments;
    }

    public class CommandLineException : Exception
    {
        public CommandLineException(string message)
            : base(message) { }
    }

    /// <summary>
    /// Runs Execute on the worker thread and keeps its result for Main to read after Join. Every
    /// exception is logged through LogException. Command-line errors map to InvalidParameters and
    /// all others to UnknownError. The result starts as Success.
    /// </summary>
    public class RunProgressionDesktopCoreThread
    {
        public RunProgressionDesktopCoreThread(ProgressionDesktopCore core)
        {
            m_core = core;
        }
        
        public void RunCore()
        {
            // STA is set before any work, matching the Main thread. Mono refuses it on a running
            // thread, and only Windows COM needs it.
            if (WindowsVersion.IsWindows())
                Thread.CurrentThread.ApartmentState = ApartmentState.STA;
            try
            {
                m_returnValue = m_core.Execute();
            }
            catch (CommandLineException e)
            {
                m_returnValue = ReturnValue.InvalidParameters;
                LogException(e);
            }
            catch (System.Threading.ThreadAbortException e)
            {
                m_returnValue = ReturnValue.UnknownError;
                LogException(e);
            }

            catch (PlatformNeutralPackageOutOfDiskSpaceException e)
            {
                m_returnValue = ReturnValue.UnknownError;
                LogException(e);
            }

            catch (SocketException e)
            {
                m_returnValue = ReturnValue.UnknownError;
                LogException(e);
            }
            catch (Exception e)
            {
                m_returnValue = ReturnValue.UnknownError;
                LogException(e);
            }
        }
        
        /// <summary>
        /// The group title is a resource key built from the exception's type name; a
        /// SocketException, for example, uses the key ending in "Exception:SocketException". The
        /// message and full text are passed as the symbols ExceptionMessage and ToString. The
        /// message is then logged as a fatal UnknownError and the stack trace at level None.
        /// </summary>
        public void LogException(Exception e)
        {
            SymbolTable symbols = new SymbolTable();
            symbols["ExceptionMessage"] = e.Message;
            symbols["ToString"] = e.ToString();

            // log the localized name of the exception class
            Log.Instance.BeginLocalizedGroup(
                "ProgressionDesktopCore.MyResources.Exception:" + e.GetType().Name,
                symbols,
                Log.LogLevel.Error);

            Log.Instance.LogItem(e.Message, Log.LogLevel.Error, Log.FatalErrorCode.UnknownError);
            Log.Instance.LogItem(e.StackTrace, Log.LogLevel.None);

            Log.Instance.EndGroup();
        }

        public ReturnValue ReturnValue
        {
            get { return m_returnValue; }
        }

        ProgressionDesktopCore m_core;
        ReturnValue m_returnValue = ReturnValue.Success;
    }

    public class WaitForCancelThread
    {
        public WaitForCancelThread()
        {
        }

        public bool CreatedPipe
        {
            get { return m_createdPipe; }
        }

        public bool AlreadyCanceled
        {
            get { return m_alreadyCanceled; }
        }

        public string PipeName
        {
            get { return m_pipeName; }
        }

        /// <summary>
        /// CreateEvent opens or creates a named manual-reset event that starts unsignaled, so
        /// another process can cancel by signaling the same name. After the wait returns, the event
        /// is reset so a later run does not see it already set. The core thread is then aborted, if
        /// one has been assigned.
        /// </summary>
        public void HandleCancelEvent()
        {

            ManualResetEvent ev = new ManualResetEvent(false);
            IntPtr handle = PInvoke.Kernel32.CreateEvent(IntPtr.Zero,
                true, false, "ProgressionDesktopCoreCancelEvent");
            ev.Handle = handle;
            ev.WaitOne();
            ev.Reset();

            // Locks on the ProgressionDesktopCore type while reading and aborting the core thread.
            lock (typeof(ProgressionDesktopCore))
            {
                if (m_runCoreThread != null)
                {
                    m_runCoreThread.Abort();
                }
            }
        }

        /// <summary>
        /// Set by Main just before the core thread starts.
        /// </summary>
        public Thread CoreThread
        {
            set { m_runCoreThread = value; }
        }

        // Internal Data
        public bool m_createdPipe = false;
        public bool m_alreadyCanceled = false;
        public string m_pipeName = string.Empty;
        Thread m_runCoreThread = null;
    }
}
