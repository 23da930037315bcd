/*
 * Gives access to script result log entries, each tying a script run on an agent to its time,
 * admin, outcome and log text. The repository filters entries by agent GUID, newest first, either
 * all at once or one page at a time, and counts them with the same filter for paging. The log text
 * is not loaded with the entry: LogData reads it with its own SQL query by ID on first access and
 * caches it. A separate small class and repository carry just an agent GUID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Pridavex.DataAccess.NHRepository;
using NHibernate.Expression;
using Pridavex.DataAccess;
using Pridavex.Utility.ConnectionString;
using NHibernate;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.GlobalNameSpace;

namespace IXLAREN.Domain
{
    #region ResultsLogMachineAgentGuid
    /// <summary>
    /// Repository and class carrying only an agent GUID, which starts as an empty string; the
    /// repository adds nothing to NHRepositoryBase.
    /// </summary>
    public class ResultsLogMachineIdNHRepository : NHRepositoryBase<ResultsLogMachineIdNH, int>
    {

    }

    public class ResultsLogMachineIdNH
    {
        private string m_agentGuid = "";
        public ResultsLogMachineIdNH() { }

        public string agentGuid
        {
            get { return m_agentGuid; }
            set { m_agentGuid = value; }
        }
    }

    #endregion

    #region ResultsLogEntryRepository

    public class ResultsLogEntryRepository : NHRepositoryBase<ResultsLogEntryData, int>
    {
        public IList<ResultsLogEntryData> FindByAgentGuid(string agentGuid)
        {
            // The false argument makes the order descending, so the most recent ReportTime comes
            // first.
            Order order = new Order("ReportTime", false);
            ICriterion[] cril = new ICriterion[1];
            cril[0] = new EqExpression("AgentGuid", agentGuid);
            return this.FindAll(order, cril);
        }
        /// <summary>Most used method for paging.</summary>
        /// <param name="agentGuid">GUID of the agent.</param>
        /// <param name="maximumRows">Maximum number of rows to return.</param>
        /// <param name="startRowIndex">First record of rows to return.</param>
        /// <returns></returns>
        public IList<ResultsLogEntryData> FindByAgentGuid(string agentGuid, int maximumRows, int startRowIndex)
        {
            int first = startRowIndex;
            int maximum = maximumRows;
            Order order = new Order("ReportTime", false);
            ICriterion[] cril = new ICriterion[1];
            cril[0] = new EqExpression("AgentGuid", agentGuid);

            // Uses the same filter and order as the unpaged overload, so each page is a slice of
            // that newest-first list.
            return this.FindAll(first, maximum, order, cril);
        }
        public long CountByAgentGuid(string agentGuid)
        {
            // Uses the same AgentGuid filter as the finders, so the count is the total the pages
            // are drawn from.
            DetachedCriteria detachedCriteria = CreateDetachedCriteria();
            detachedCriteria.Add(new EqExpression("AgentGuid", agentGuid));
            return this.Count(detachedCriteria);
        }
    }

    #endregion

    #region ResultsLogEntryData
    public class ResultsLogEntryData
    {
        /// <summary>
        /// Values are explicit and not in declaration order: SucceededWithErrors is 3, though it is
        /// listed second. Anything that stores or compares the number depends on these values, not
        /// on position, so a new member needs an unused number.
        /// </summary>
        public enum RunResult
        {
            [System.ComponentModel.DescriptionAttribute("Failed")]
            Failed = 0,

            [System.ComponentModel.DescriptionAttribute("Succeeded With Errors")]
            SucceededWithErrors = 3,

            [System.ComponentModel.DescriptionAttribute("Succeeded")]
            Succeeded = 1,

            [System.ComponentModel.DescriptionAttribute("Skipped")]
            Skipped = 2
        };

        private int m_id = -1;
        /// <summary>
        /// Defaults to the local time at which the object is constructed.
        /// </summary>
        private DateTime m_reportTime = System.DateTime.Now;
        private int m_adminId = -1;
        private string m_agentGuid = string.Empty;
        /// <summary>
        /// A new entry starts as Succeeded unless a caller sets the result.
        /// </summary>
        private RunResult m_result = RunResult.Succeeded;
        private string m_scriptName = string.Empty;

        /// <summary>
        /// null means the log text has not been loaded yet; the LogData getter fetches it on
        /// demand.
        /// </summary>
        private string m_logData;

        #region Properties
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public DateTime ReportTime
        {
            get { return m_reportTime; }
            set { m_reportTime = value; }
        }

        public int AdminId
        {
            get { return m_adminId; }
            set { m_adminId = value; }
        }

        public string AgentGuid
        {
            get { return m_agentGuid; }
            set { m_agentGuid = value; }
        }

        public RunResult Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        public string ScriptName
        {
            get { return m_scriptName; }
            set { m_scriptName = value; }
        }

        public string LogData
        {
            get
            {
                if (m_logData == null)
                {
                    using (IDbConnection dbConnection = ConnectionFactory.OpenDbConnection())
                    {
                        // Loads the text separately from the rest of the entry, by ID.
                        string sqlSelect = "SELECT logData FROM ixlarenResultsLogEntries WHERE ID = @id";
                        SqlCommand cmd = new SqlCommand(sqlSelect, (SqlConnection)dbConnection);
                        cmd.Parameters.Add(new SqlParameter("id", this.ID));
                        SqlDataReader dr;
                        dr = cmd.ExecuteReader();

                        while (dr.Read())
                        {
                            object result = dr["logData"];
                            
                            // A database NULL is stored as the placeholder "<empty />", so the
                            // field is no longer null and later reads do not query again.
                            m_logData = (result == DBNull.Value) ? 
                                "<empty />" : (string)dr["logData"];
                            // Only the first row is used. If no row matches the ID, the field
                            // stays null and every later read queries again.
                            break;
                        }
                        dr.Close();
                    }
                }

                return m_logData;
            }
            // Setting any non-null value skips the query on later reads; setting null brings the
            // query back.
            set { m_logData = value; }
        }

        #endregion

        public ResultsLogEntryData()
        {

        }
    }
    #endregion
}
