/*
 * A base ASP.NET page that reads a finished script's details from request parameters and can run
 * work behind a named gate kept as temp data rows. Setting GateName hooks the page's Load event.
 * If a gate row already exists, GateClosed fires. Otherwise GateOpen runs on a new thread, and the
 * gate rows are deleted when it ends. Run times are averaged progressively and stored under the
 * gate name plus " Runtimes".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using Pridavex.SB.ServerInclude;


namespace IXLAREN.ScriptDoneActions
{
    public abstract class ScriptDoneAction : System.Web.UI.Page
    {
        #region Delegates
        public delegate void GateAction();
        #endregion

        #region Events
        public event GateAction GateOpen;
        public event GateAction GateClosed;
        #endregion

        #region Public Static Methods
        public static double ProgressiveAverage(double oldAverage, int oldCount, double newNumber)
        {
            // A negative count returns the new number as is. A count of 0 also yields it, since
            // the difference is divided by 1. Example: average 10, count 4, new 20 gives 10 + 10/5
            // = 12.
            return oldCount < 0 ? newNumber : (oldAverage + ((newNumber - oldAverage) / (oldCount + 1)));
        }
        #endregion
        #region Public Methods
        public enum ThenElse { Then, Else };
        public ThenElse ScriptThenElse
        {
            get
            {
                // Any case-insensitive occurrence of "ELSE", even inside a longer word, selects
                // Else.
                return ScriptSummary.ToUpper().IndexOf("ELSE") >= 0 ? ThenElse.Else : ThenElse.Then;
            }
        }
        public string ScriptSummary
        {
            get
            {
                return Request["scriptSummary"];
            }
        }
        public string AgentGuid
        {
            get
            {
                return Request["agentGuid"];
            }
        }
        public string AgentName
        {
            get
            {
                return Request["agentName"];
            }
        }
        public int ScriptId
        {
            get
            {
                int retVal;
                // A missing or non-numeric scriptId yields 0.
                return Int32.TryParse(Request["scriptId"], out retVal) ? retVal : 0;
            }
        }
        public bool Failed
        {
            get
            {
                // The match is a case-insensitive substring, so "Failed" and "failure" both count,
                // and a null summary counts as not failed.
                return ScriptSummary != null && ScriptSummary.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("fail");
            }
        }
        public string ValueFor(string variableName)
        {
            // Script variables arrive as request parameters prefixed "SV_".
            return Request["SV_" + variableName];
        }
        string m_gateName;
        public string GateName
        {
            get
            {
                return m_gateName;
            }
            set
            {
                m_gateName = value;
                if (value != null)
                {
                    // Gating happens at Load time, so GateName must be set before the page loads
                    // for the handler to run.
                    Load += delegate(object sender, EventArgs args)
                    {
                        if (AddStartTime())
                        {
                            if (GateClosed != null)
                                GateClosed();
                            return;
                        }
                        // Load returns without waiting for this thread. The finally block frees
                        // the gate even when GateOpen throws, and any exception message is kept as
                        // temp data for ten minutes.
                        ThreadStart t = delegate()
                        {
                            try
                            {
                                if (GateOpen != null)
                                    GateOpen();
                            }
                            catch (Exception e)
                            {
                                DatabaseUtilities.InsertTempData(GateName + " Exception", e.Message, new TimeSpan(0, 10, 0));
                            }
                            finally
                            {
                                RemoveStartTimes();
                            }
                        };
                        new System.Threading.Thread(t).Start();
                    };
                }
            }
        }
        /// <summary>
        /// Set when the page object is constructed, so RunTime measures from then.
        /// </summary>
        DateTime m_startTime = DateTime.Now;
        public DateTime StartTime
        {
            get
            {
                return m_startTime;
            }
        }
        public TimeSpan RunTime
        {
            get
            {
                return DateTime.Now - StartTime;
            }
        }
        double m_oldAverageRunTime;
        double OldAverageRunTimeInSeconds
        {
            get
            {
                LoadAverageRunTime();
                return m_oldAverageRunTime;
            }
        }
        /// <summary>
        /// -1 marks "not loaded yet". LoadAverageRunTime replaces it with 0 or the stored count on
        /// first access.
        /// </summary>
        int m_oldCount = -1;
        int OldCount
        {
            get
            {
                LoadAverageRunTime();
                return m_oldCount;
            }
        }
        public TimeSpan OldAverageRunTime
        {
            get
            {
                // The cast truncates to whole seconds.
                return new TimeSpan(0, 0, (int)OldAverageRunTimeInSeconds);
            }
        }
        public TimeSpan NewAverageRunTime
        {
            get
            {
                // Each read writes the new pair back. The old values are cached, so repeated reads
                // store the same pair rather than counting this run twice. Example: stored "12 5"
                // and an 18 s run give 12 + 6/6 = 13, stored as "13 6".
                double newAverageRunTime = ProgressiveAverage(OldAverageRunTimeInSeconds, OldCount, RunTime.TotalSeconds);
                DatabaseUtilities.InsertOrUpdateTempData(GateName + " Runtimes", String.Format("{0} {1}", newAverageRunTime, OldCount + 1), DateTime.MaxValue);
                return new TimeSpan(0, 0, (int)newAverageRunTime);
            }
        }
        void LoadAverageRunTime()
        {
            if (m_oldCount != -1)
                return;
            m_oldAverageRunTime = 0;
            m_oldCount = 0;
            List<string> vals = DatabaseUtilities.GetTempData(GateName + " Runtimes");
            if (vals.Count > 0)
            {
                // The stored value is "average count" separated by a space, and only the first row
                // is read. A failed parse leaves that value at 0.
                string[] pieces = vals[0].Split(' ');
                if (pieces.Length >= 2)
                {
                    Double.TryParse(pieces[0], out m_oldAverageRunTime);
                    Int32.TryParse(pieces[1], out m_oldCount);
                }
            }
        }
        #endregion

        #region Gating methods
        /// <summary>
        /// Returns true when another run already holds the gate, meaning the caller should back
        /// off. Returns false when this run took the gate or no gate name is set.
        /// </summary>
        protected bool AddStartTime()
        {
            if (GateName == null)
                return false;
            if (CountStartTimes() > 0)
                return true;
            DatabaseUtilities.InsertTempData(GateName + " Gate", StartTime.ToLongDateString() + " " + StartTime.ToLongTimeString(), DateTime.MaxValue);
            // Insert then recount narrows the race: if two runs inserted at once, both see more
            // than one row, clear the gate rows and both back off.
            if (CountStartTimes() > 1)
            {
                RemoveStartTimes();
                return true;
            }
            return false;
        }
        protected int CountStartTimes()
        {
            return GateName == null ? 0 : DatabaseUtilities.CountTempData(GateName + " Gate");
        }
        protected void RemoveStartTimes()
        {
            if (GateName == null)
                return;
            // Deletes every gate row under this name, not only this run's.
            DatabaseUtilities.DeleteTempData(GateName + " Gate");
        }
        #endregion
    }
}
