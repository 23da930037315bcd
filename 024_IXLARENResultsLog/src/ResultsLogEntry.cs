using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using Tortaza;

using IXLAREN.Domain;
using Pridavex.Utility.ConnectionString;

using Pridavex.Utility.Globalization;

namespace IXLAREN.ResultsLog
{
    /// <summary>
    /// Raised by GetLog when the requested entry cannot be loaded.
    /// </summary>
    class ResultsLogEntryNoLongerExistsException : Pridavex.SB.ServerInclude.KException
    {
        public override string Message
        {
            get { return "Log entry no longer exists."; }
        }
    }

    /// <summary>
    /// Wraps a ResultsLogEntryData row and adds the logic that builds a run's log and persists it.
    /// </summary>
    public class ResultsLogEntry
    {
        #region Data

        private ResultsLogEntryData m_data = new ResultsLogEntryData();

        public ResultsLogEntryData Data
        {
            get { return m_data; }
            private set { m_data = value; }
        }


        #region Implicit cast to and from data objects

        /// <summary>
        /// Wraps the data object without copying it, so changes through either side affect the same
        /// instance.
        /// </summary>
        public static implicit operator ResultsLogEntry(ResultsLogEntryData data)
        {
            return data == null ? null : new ResultsLogEntry(data);
        }

        /// <summary>
        /// Throws on a null entry, since Data is read from it.
        /// </summary>
        public static implicit operator ResultsLogEntryData(ResultsLogEntry entry)
        {
            return entry.Data;
        }

        #endregion
        #endregion

        #region Properties

        public int ID
        {
            get { return Data.ID; }
            set { Data.ID = value; }
        }

        public DateTime ReportTime
        {
            get { return Data.ReportTime; }
            set { Data.ReportTime = value; }
        }

        public int AdminId
        {
            get { return Data.AdminId; }
            set { Data.AdminId = value; }
        }

        public string AdminName
        {
            get 
            {
                // Looked up on every read; falls back to a fixed label when the admin no longer
                // exists.
                Pridavex.SB.ServerInclude.AdminInfo info = Pridavex.SB.ServerInclude.DatabaseUtilities.GetAdminInfo(AdminId);
                if (info != null)
                {
                    return info.Name;
                }
                return "Unknown Admin";
            }
        }

        public string AgentGuid
        {
            get { return Data.AgentGuid; }
            set { Data.AgentGuid = value; }
        }

        public ResultsLogEntryData.RunResult Result
        {
            get { return Data.Result; }
            set { Data.Result = value; }
        }

        public string ScriptName
        {
            get { return Data.ScriptName; }
            set { Data.ScriptName = value; }
        }

        public string LogData
        {
            get { return Data.LogData; }
            set { Data.LogData = value; }
        }

        #endregion

        #region Constructors

        public ResultsLogEntry()
        {
        }

        public ResultsLogEntry(ResultsLogEntryData data)
        {
            Data = data;
        }

        /// <summary>
        /// Builds the entry for one script run on one agent, reading and then removing the log file
        /// the run produced, or composing a log from the script summary when that file is missing
        /// or empty.
        /// </summary>
        public ResultsLogEntry(string agentGuid, int scriptId, string profileName, string scriptSummary)
        {
            ReportTime = DateTime.Now;
            // AdminId must be set before logPath is built, because the file name embeds it.
            AdminId = IxlarenScriptAssignment.GetAdminIdFromIxlarenScriptAssignment(scriptId, agentGuid);
            AgentGuid = agentGuid;

            ScriptName = Pridavex.SB.ServerInclude.DatabaseUtilities.GetScriptNameFromId(scriptId.ToString());

            if (!String.IsNullOrEmpty(profileName))
            {
                ScriptName = ScriptName + ": " + profileName;
            }

            string profileFolder = Pridavex.SB.ServerInclude.DatabaseUtilities.GetUserProfileFolderFromAgentGuid(agentGuid);
            // The file name ties the log to one script and one admin, for example script 12 and
            // admin 3 give resultsLog-s12-a3.xml under the agent's profile folder.
            string logPath = Path.Combine(profileFolder, @"Audit\IXLAREN\PDRL\resultsLog-s" + scriptId + "-a" + AdminId + ".xml");

            Log log = null;

            if (FileEx.Exists(logPath))
            {
                log = new Tortaza.Log(logPath);

                // Clean up by deleting the file
                try
                {
                    File.Delete(logPath);
                }
                catch { }
            }

            // A synthetic log is built when no file was found or the file held no entries, so
            // LogData is never left empty.
            if (log == null || log.GetEntries().Length == 0)
            {
                SymbolTable symbolTable = new SymbolTable();
                symbolTable["AgentGuid"] = agentGuid;
                symbolTable["AgentName"] = Pridavex.SB.ServerInclude.DatabaseUtilities.GetAgentDisplayName(agentGuid);
                symbolTable["ScriptId"] = scriptId.ToString();
                symbolTable["ProfileName"] = profileName;
                symbolTable["ScriptName"] = ScriptName;
                symbolTable["LogFilePath"] = logPath;
                symbolTable["AdminId"] = AdminId.ToString();
                symbolTable["AdminName"] = AdminName;

                // Parse the string to check for (THEN/ELSE) and (SUCCEEDED/FAILED) with step numbers
                Regex regEx = new Regex(@"(?<successOrFailed>Success|Failed) (?<thenOrElse>THEN|ELSE) in step (?<stepNumber>\d+)", RegexOptions.IgnoreCase);
                Match match = regEx.Match(scriptSummary);
                
                // Defaults when the summary does not match: treated as a failure on a THEN branch
                // with no step, which routes to the generic "log file not found" group below.
                bool wasSuccess = false;
                bool wasThen = true;
                int stepNumberFound = 0;
                
                if (match.Success)
                {
                    // Any matched word other than FAILED counts as success; the comparison is
                    // case-insensitive because the pattern is.
                    wasSuccess = match.Groups["successOrFailed"].Value.ToUpper() != "FAILED";
                    wasThen = match.Groups["thenOrElse"].Value.ToUpper() == "THEN";
                    int.TryParse(match.Groups["stepNumber"].Value, out stepNumberFound);
                }

                log = new Tortaza.Log();

                string heading = "";
                string instructions = "";

                // If we're here because of a then/else step, check if this was because of a known error condition.
                // If so, skip logging an unhelpful message, instead log a very specific item to be
                // helpful to users.
                if (stepNumberFound > 0)
                {
                    string command = "";
                    using (SqlConnection conn = (SqlConnection)ConnectionFactory.OpenDbConnection())
                    {
                        // There's no key (other than scriptId) with which to query scriptThenElse. So we
                        // have to request the command line (teFuncParam1) and use that info to decide what to log
                        String sql = "SELECT teFuncParam1, teFuncParam2 FROM scriptThenElse WHERE scriptId = @scriptId AND stepNumber = @stepNumber AND teType = @teType";
                        IDbCommand cmd = new SqlCommand(sql, conn);
                        cmd.Parameters.Add(new SqlParameter("scriptId", scriptId));
                        cmd.Parameters.Add(new SqlParameter("stepNumber", stepNumberFound));
                        // teType 0 selects the THEN branch and 1 the ELSE branch of the step.
                        cmd.Parameters.Add(new SqlParameter("teType", wasThen ? 0 : 1));
                        IDataReader reader = cmd.ExecuteReader();
                        // Only the first matching row is read; if none exists, command stays empty
                        // and no specific heading is chosen.
                        if (reader.Read())
                        {
                            // These casts throw if the column holds a database null.
                            command = (string)reader["teFuncParam1"];
                            string secondParam = (string)reader["teFuncParam2"];
                        };
                        reader.Close();
                    }
                    // Each recognised command string maps to a specific heading and instruction;
                    // any other value leaves heading empty.
                    if (command == "ProgressionDesktopLauncher.exe" || command == "HKEY_LOCAL_MACHINE\\Software\\Tortaza\\Progression Desktop\\InstallPath" || command == "1314")
                    {
                        heading = Xlate.Translate("Unable to launch User State Client");
                        instructions = Xlate.Translate("The user may have uninstalled the User State Client. Try reinstalling the client and run again.");
                    }
                    else if (command == "1320")
                    {
                        heading = Xlate.Translate("Checking for .NET Framework 1.1");
                        instructions = Xlate.Translate("The .NET Framework 1.1 is no longer installed.  Try installing the .NET Framework 1.1 and run again.");
                    }
                    else if (command == "1317")
                    {
                        heading = Xlate.Translate("Failed checking the Data Location path");
                        instructions = Xlate.Translate("Unable to write to the specified data location for this machine. Check that the path and machine credentials are configured correctly.");
                    }
                    else if (command == "dir #pathToPNPFile#")
                    {
                        heading = Xlate.Translate("Failed checking the Data Location path");
                        instructions = Xlate.Translate("Unable to read from the specified backup file. Please ensure that the data location for this backup is accessible to the target machine and that the machine credentials are configured correctly.");
                    }

                    if (heading != "")
                    {
                        log.BeginGroup(heading);
                        log.LogItem(instructions, Log.LogLevel.Error);
                        log.EndGroup();
                    }
                }
                // Runs when no step number was parsed or the step's command was not recognised, so
                // every synthetic log gets exactly one group.
                if (stepNumberFound == 0 || heading == "")
                {
                    // The then/else step is unlogged by design, so we skip logging a group and step for it.  This way we don't need to change
                    // the UI which will recognize these as then/else steps because of the group and entry.  Instead we log the known group 
                    // and include the script summary as the "unparsed" step 
                    log.BeginLocalizedGroup("IXLAREN.ResultsLog.Resources.LogFileNotFound", symbolTable, Log.LogLevel.Error);
                    log.LogLocalized("IXLAREN.ResultsLog.Resources.LogFileNotFoundExpectedLog", symbolTable, Log.LogLevel.Error);
                    // The raw summary is kept as an item, at Warning level when the run was not a
                    // success, so the original text is never lost.
                    log.LogItem(scriptSummary, wasSuccess ? Log.LogLevel.Normal : Log.LogLevel.Warning);
                    
                    if (!wasSuccess)
                    {
                        // Put an entry to say what to do when the script cannot be found
                        log.LogLocalized("IXLAREN.ResultsLog.Resources.CheckScriptLog", symbolTable, Log.LogLevel.Normal);
                    }
                    log.EndGroup();
                }
            }

            // Fatal errors take precedence over ordinary errors; a log with neither counts as
            // Success.
            Result = log.HasFatalErrors ? ResultsLogEntryData.RunResult.Failed :
                     log.HasErrors ? ResultsLogEntryData.RunResult.SucceededWithErrors :
                     ResultsLogEntryData.RunResult.Succeeded;

            LogData = log.OuterXml;
        }

        #endregion

        #region Other properties

        public  bool Failed
        {
            get
            {
                return Result == ResultsLogEntryData.RunResult.Failed;
            }
        }

        public bool SucceededWithErrors
        {
            get
            {
                return Result == ResultsLogEntryData.RunResult.SucceededWithErrors;
            }
        }

        public bool Succeeded
        {
            get
            {
                return Result == ResultsLogEntryData.RunResult.Succeeded;
            }
        }

        public  bool Skipped
        {
            get
            {
                return Result == ResultsLogEntryData.RunResult.Skipped;
            }
        }
        #endregion

        #region Methods
        public delegate void FillerCallback(ResultsLogEntry entry, Tortaza.Log log);

        /// <summary>
        /// The repository save must come first so that Data.ID is assigned before the direct UPDATE
        /// targets that row.
        /// </summary>
        public void Save()
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            r.Save(Data);

            // Work around slow saving of a huge XML document in LogData by running the update directly.
            using (IDbConnection connection = ConnectionFactory.OpenDbConnection())
            {
                string sql = "UPDATE ixlarenResultsLogEntries SET logData = @logData WHERE ID = @id";
                SqlCommand cmd = new SqlCommand(sql, (SqlConnection)connection);
                cmd.Parameters.Add(new SqlParameter("logData", Data.LogData));
                cmd.Parameters.Add(new SqlParameter("id", Data.ID));
                cmd.ExecuteNonQuery();
            }
        }

        public void Update()
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            // Throws if the row is gone and the repository returns null, since ReportTime is then
            // read from a null reference.
            ResultsLogEntryData dataFromDb = r.Get(ID);
            // Writes only when the stored ReportTime equals this one, as a guard against
            // overwriting a row that changed; otherwise the call silently does nothing.
            if (dataFromDb.ReportTime == ReportTime)
            {
                r.Update(Data);

                // Work around slow saving of a huge XML document in LogData by running the update directly.
                using (IDbConnection connection = ConnectionFactory.OpenDbConnection())
                {
                    string sql = "UPDATE ixlarenResultsLogEntries SET logData = @logData WHERE ID = @id";
                    SqlCommand cmd = new SqlCommand(sql, (SqlConnection)connection);
                    cmd.Parameters.Add(new SqlParameter("logData", Data.LogData));
                    cmd.Parameters.Add(new SqlParameter("id", Data.ID));
                    cmd.ExecuteNonQuery();
                }
            }
        }


        public void Delete()
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            r.Delete(Data);
        }
        #endregion

        #region Static finders

        public static ICollection GetLogs()
        {
            ResultsLogMachineIdNHRepository r = new ResultsLogMachineIdNHRepository();
            return (ICollection)r.FindAll();
        }

        public static ResultsLogEntry GetLogEntry(int logId)
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            ResultsLogEntryData d = r.Get(logId);
            // May return null when no row exists; the implicit cast is applied to the repository
            // result.
            return d;
        }

        public static ICollection GetLog(int logId)
        {
            ResultsLogEntry entry = GetLogEntry(logId);
            // Turns a missing entry into a domain exception instead of returning an empty
            // collection.
            if (entry == null)
            {
                throw new ResultsLogEntryNoLongerExistsException();
            }
            List<ResultsLogEntry> list = new List<ResultsLogEntry>();
            list.Add(entry);
            return list;
        }

        public static IList<ResultsLogEntry> GetLogs(string agentGuid)
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            IList<ResultsLogEntryData> datas = r.FindByAgentGuid(agentGuid);
            List<ResultsLogEntry> entries = new List<ResultsLogEntry>();
            foreach (ResultsLogEntryData data in datas)
            {
                // Each data object is wrapped through the implicit cast, so the returned entries
                // share the repository's data instances.
                entries.Add(data);
            }
            return entries;
        }

        /// <summary>
        /// Counts rows for the agent without loading them, suitable for paging alongside the paged
        /// GetLogs.
        /// </summary>
        public static long CountLogs(string agentGuid)
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            return r.CountByAgentGuid(agentGuid);
        }

        /// <summary>
        /// Paged variant; maximumRows and startRowIndex are passed through unchanged to the
        /// repository.
        /// </summary>
        public static IList<ResultsLogEntry> GetLogs(string agentGuid, int maximumRows, int startRowIndex)
        {
            ResultsLogEntryRepository r = new ResultsLogEntryRepository();
            IList<ResultsLogEntryData> datas =  r.FindByAgentGuid(agentGuid, maximumRows, startRowIndex);
            List<ResultsLogEntry> entries = new List<ResultsLogEntry>();
            foreach (ResultsLogEntryData data in datas)
            {
                entries.Add(data);
            }
            return entries;
        }

        #endregion
    }
}
