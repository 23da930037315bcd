/*
 * Static helpers that run SQL Server statements over connections from ConnectionFactory. They
 * cover agent labels and profile folders, a keyed temporary-value store, admin lookup, script
 * scheduling, group filters, capability checks and per-object security tables. The ExecuteSql
 * overloads form a chain: a CommandProvider builds a command on a freshly opened connection, and a
 * connection, command, reader or adapter callback consumes it, with each layer disposing what it
 * opened. Session-based helpers resolve the admin through GetLoggedInAdminInfo first, so one call
 * can open several connections in turn. The security-table helpers splice caller-supplied table
 * names into SQL, so those tables must have the columns the statements name.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;

using Pridavex.Utility.ConnectionString;

using NHibernate.Expression;


namespace Pridavex.SB.ServerInclude
{
    public class DatabaseUtilities
    {

        /// <summary>
        /// Opens its own connection and returns the displayName of the first matching vAgentLabel
        /// row, or an empty string when the agent has no row.
        /// </summary>
        public static string GetAgentDisplayName(string agentGuid)
        {
            string displayName = string.Empty;
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "SELECT displayName FROM vAgentLabel WHERE agentGuid = @agentGuid";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("agentGuid", agentGuid));
                SqlDataReader reader = command.ExecuteReader();
                // The loop breaks after the first row, so at most one row is read; if several rows
                // match, the first in reader order wins.
                while (reader.Read())
                {
                    displayName = (string)reader["displayName"];
                    break;
                }

                reader.Close();
            }

            return displayName;
        }

        /// <summary>
        /// Uses the caller's connection, which must already be open and be a SqlConnection because
        /// of the cast further down. It is not disposed here; the caller keeps ownership.
        /// </summary>
        public static string GetUserProfileFolderFromAgentGuid(IDbConnection connectionToUse, string agentGuid) {
            return internalGetUserProfileFolderFromAgentGuid(connectionToUse, agentGuid);
        }

        /// <summary>
        /// Opens a connection just for this lookup and disposes it before returning the combined
        /// path.
        /// </summary>
        public static string GetUserProfileFolderFromAgentGuid(string agentGuid)
        {
            string userProfileDir = "";

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                userProfileDir = internalGetUserProfileFolderFromAgentGuid(dbConn, agentGuid);
            }

            return userProfileDir;
        }

        /// <summary>
        /// agentGuid plays no part in the query. The query only finds the profile root configured
        /// for the server named in siteParams, and agentGuid is then appended as a subfolder.
        /// Example: root "d:\profiles" and agentGuid "42" give "d:\profiles\42".
        /// </summary>
        private static string internalGetUserProfileFolderFromAgentGuid(IDbConnection dbConn, string agentGuid) {

            // This default root is kept only when the query returns no row; otherwise the first
            // row's userProfiles value replaces it.
            string userProfileDir = @"c:\pridavex\UserProfiles";

            string sqlStr = "SELECT userProfiles FROM serverInfo WHERE serverName IN (SELECT serverName FROM siteParams)";

            SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                userProfileDir = (string)reader["userProfiles"];
                break;
            }

            reader.Close();

            // Path.Combine returns agentGuid alone if it is a rooted path, so the profile root is
            // dropped in that case.
            return Path.Combine(userProfileDir, agentGuid);
        }
      
        /// <summary>
        /// GetLoggedInAdminInfo maps a missing admin to AdminInfo.Empty instead of null, so this
        /// returns that value's ID when the session is unknown.
        /// </summary>
        public static int GetLoggedInAdminId(string sessionId)
        {
            AdminInfo info = GetLoggedInAdminInfo(sessionId);
            return info.ID;
        }

        /// <summary>
        /// Builds a command on the connection it is given; the ExecuteSql overloads dispose the
        /// returned command once its callback finishes.
        /// </summary>
        public delegate SqlCommand CommandProvider(SqlConnection conn);

        /// <summary>
        /// Wraps raw SQL text with no parameters; callers that need parameters write their own
        /// CommandProvider, as the temp-data and admin helpers do.
        /// </summary>
        public static CommandProvider CommandProviderFromString(String command)
        {
            return delegate(SqlConnection conn)
            {
                return new SqlCommand(command, conn);
            };
        }

        /// <summary>
        /// Receives a connection already opened by ConnectionFactory; it must not be kept after the
        /// callback returns, because ExecuteSql disposes it.
        /// </summary>
        public delegate void ConnectionUser(SqlConnection conn);

        /// <summary>
        /// Bottom of the chain: every other ExecuteSql overload ends here, so each call opens and
        /// disposes exactly one connection.
        /// </summary>
        public static void ExecuteSql(ConnectionUser connUser)
        {
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                connUser((SqlConnection)dbConn);
            }
        }

        public delegate void CommandUser(SqlCommand cmd);

        /// <summary>
        /// The command is created inside the connection scope and disposed before the connection
        /// is.
        /// </summary>
        public static void ExecuteSql(CommandProvider cmdProvider, CommandUser cmdUser)
        {
            ExecuteSql(delegate(SqlConnection conn)
            {
                using (SqlCommand cmd = cmdProvider(conn))
                {
                    cmdUser(cmd);
                }
            });
        }

        public delegate void ReaderUser(SqlDataReader reader);

        /// <summary>
        /// ExecuteReader runs even when readerUser is null, which is how the overloads without a
        /// result execute INSERT, UPDATE and DELETE. The reader is disposed once the callback
        /// returns, so the callback must read everything it needs before returning.
        /// </summary>
        public static void ExecuteSql(CommandProvider cmdProvider, ReaderUser readerUser)
        {
            ExecuteSql(cmdProvider, delegate(SqlCommand cmd)
            {
                using (SqlDataReader dbReader = cmd.ExecuteReader())
                {
                    if (readerUser != null)
                    {
                        readerUser(dbReader);
                    }
                }
            });
        }

        public delegate void AdapterUser(SqlDataAdapter dataAdapter);

        /// <summary>
        /// The adapter takes the provided command as its select command. The adapterUser callback
        /// does the filling, and the adapter is disposed afterwards.
        /// </summary>
        public static void ExecuteSql(CommandProvider cmdProvider, AdapterUser adapterUser)
        {
            ExecuteSql(cmdProvider, delegate(SqlCommand cmd)
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    adapterUser(adapter);
                }
            });
        }

        public static void ExecuteSql(string command, AdapterUser adapterUser)
        {
            ExecuteSql(CommandProviderFromString(command), adapterUser);
        }

        /// <summary>
        /// Executes the command for its side effects only; the reader is opened and disposed with
        /// no callback.
        /// </summary>
        public static void ExecuteSql(CommandProvider cmdProvider)
        {
            ExecuteSql(cmdProvider, (ReaderUser)null);
        }

        /// <summary>
        /// Same as above for plain SQL text with no parameters.
        /// </summary>
        public static void ExecuteSql(string command)
        {
            ExecuteSql(command, (ReaderUser)null);
        }

        public static void ExecuteSql(string command, ReaderUser readerUser)
        {
            ExecuteSql(CommandProviderFromString(command), readerUser);
        }

        /// <summary>
        /// The expiry is computed from the local clock. Example: 30 minutes requested at 10:00
        /// local stores 10:30.
        /// </summary>
        public static void InsertTempData(string name, string value, TimeSpan expiresIn)
        {
            InsertTempData(name, value, DateTime.Now + expiresIn);
        }

        /// <summary>
        /// Inserts without checking for an existing row. Repeated calls with the same name add more
        /// rows, and GetTempData then returns all of their values.
        /// </summary>
        public static void InsertTempData(string name, string value, DateTime expires)
        {
            ExecuteSql(
                delegate(SqlConnection conn)
                {
                    return new SqlCommand(
@"INSERT INTO 
                    tempData (tempName, tempValue, expireTemp)
                    VALUES (@tempName, @newValue, @expireTemp)", conn)
                    {
                        Parameters = {
                            new SqlParameter("tempName", name),
                            new SqlParameter("newValue", value),
                            new SqlParameter("expireTemp", expires)
                        }
                    };
                }
            );
        }

        public static int UpdateTempData(string name, string value, TimeSpan expiresIn)
        {
            return UpdateTempData(name, value, DateTime.Now + expiresIn);
        }

        /// <summary>
        /// The reader opened for the UPDATE reports RecordsAffected. A result of 0 means no row had
        /// this name; every row sharing the name is updated, so the count can exceed 1.
        /// </summary>
        public static int UpdateTempData(string name, string value, DateTime expires)
        {
            int updated = 0;

            ExecuteSql(
                delegate(SqlConnection conn)
                {
                    return new SqlCommand(
@"UPDATE tempData 
                    SET tempValue = @newValue, expireTemp = @expire 
                    WHERE tempName = @tempName", conn)
                        {
                            Parameters = {
                                new SqlParameter("tempName", name),
                                new SqlParameter("newValue", value),
                                new SqlParameter("expire", expires) 
                            }
                        };
                },
                delegate(SqlDataReader reader)
                {
                    updated = reader.RecordsAffected;
                });

            return updated;
        }

        // returns true iff a row is newly added rather than updated.
        public static bool InsertOrUpdateTempData(string name, string value, TimeSpan expiresIn)
        {
            return InsertOrUpdateTempData(name, value, DateTime.Now + expiresIn);
        }

        // returns true iff a row is newly added rather than updated.
        public static bool InsertOrUpdateTempData(string name, string value, DateTime expires)
        {
            // The update is tried first, and the insert runs only when no row matched. An existing
            // name therefore keeps its row count instead of gaining a duplicate.
            int updated = UpdateTempData(name, value, expires);
            if (updated == 0)
            {
                InsertTempData(name, value, expires);
            }
            return updated == 0;
        }

        /// <summary>
        /// Collects every tempValue stored under the name, in reader order; the list is empty when
        /// none exist.
        /// </summary>
        public static List<string> GetTempData(string name)
        {
            List<string> values = new List<string>();

            GetTempData(name,
                delegate(SqlDataReader reader)
                {
                    while (reader.Read())
                    {
                        values.Add(reader.GetString(0));
                    }
                });

            return values;
        }

        /// <summary>
        /// The callback receives the open reader before its first row and must call Read itself.
        /// </summary>
        public static void GetTempData(string name, ReaderUser readerUser)
        {
            ExecuteSql(delegate(SqlConnection conn)
            {
                return new SqlCommand("SELECT tempValue FROM tempData WHERE tempName = @name", conn)
                {
                    Parameters = {
                        new SqlParameter("name", name)
                    }
                };
            }, readerUser);
        }

        /// <summary>
        /// COUNT(*) returns one row, so rows takes that count. It stays 0 only if the reader yields
        /// nothing.
        /// </summary>
        public static int CountTempData(string name)
        {
            int rows = 0;

            ExecuteSql(
                delegate(SqlConnection conn)
                {
                    return new SqlCommand("SELECT COUNT(*) FROM tempData WHERE tempName=@name", conn)
                    {
                        Parameters = {
                            new SqlParameter("name", name)
                        }
                    };
                },
                delegate(SqlDataReader reader)
                {
                    if (reader.Read())
                    {
                        rows = reader.GetInt32(0);
                    }
                });

            return rows;
        }

        /// <summary>
        /// Returns how many rows were removed, 0 when the name was absent.
        /// </summary>
        public static int DeleteTempData(string name)
        {
            int deleted = 0;

            ExecuteSql(
                delegate(SqlConnection conn)
                {
                    return new SqlCommand("DELETE FROM tempData WHERE tempName=@name", conn)
                            {
                                Parameters = {
                                    new SqlParameter("name", name)
                                }
                            };
                },
                delegate(SqlDataReader reader)
                {
                    deleted = reader.RecordsAffected;
                });

            return deleted;
        }

        /// <summary>
        /// The provider's query must return adminId, adminName and adminType columns. Only the
        /// first row is read, and an adminType whose text is "2" marks a master admin. Returns null
        /// when no row comes back, and callers decide how to map that.
        /// </summary>
        public static AdminInfo GetAdminInfo(CommandProvider cmdProvider)
        {
            AdminInfo retval = null;

            ExecuteSql(cmdProvider,
                delegate(SqlDataReader reader)
                {
                    if (reader.Read())
                    {
                        Int32 adminId = (Int32)reader["adminId"];
                        String adminName = reader["adminName"].ToString();
                        bool isMaster = reader["adminType"].ToString().Equals("2");

                        retval = new AdminInfo(adminId, adminName, isMaster);
                    }
                });

            return retval;
        }

        public static AdminInfo GetLoggedInAdminInfo(string sessionId)
        {
            // If we're running from a less-than-full-frame webpage, there's no way to get the "sessionId"
            // cookie as is normally done
            // Therefore, while the page is being debugged, simply grab the first row of adminId instead
            // during debugging.

            if (sessionId == null && !System.Diagnostics.Debugger.IsAttached)
            {
                // If we don't have a valid Session ID, return a deny-all admin value
                return AdminInfo.Empty;
            }

            // filterBySessionId is false only when a debugger is attached and sessionId is null.
            // Combined with the guard above, a run without a debugger always filters by session.
            AdminInfo retval = DatabaseUtilities.GetAdminInfo(delegate(SqlConnection conn)
            {
                string sqlStr = "SELECT adminId, a.adminName as adminName, a.adminType as adminType FROM administrators a LEFT OUTER JOIN adminIdTab ai on a.adminName = ai.adminName ";
                bool filterBySessionId = !System.Diagnostics.Debugger.IsAttached || sessionId != null;

                if (filterBySessionId)
                {
                    sqlStr += "WHERE sessionId = @sessionId";
                }

                SqlCommand command = new SqlCommand(sqlStr, conn);
                if (filterBySessionId)
                {
                    command.Parameters.Add(new SqlParameter("sessionId", sessionId));
                }

                return command;
            });

            // A null result means no row matched. It is turned into AdminInfo.Empty so callers of
            // this method never receive null from it.
            if (retval != null)
            {
                return retval;
            }

            return AdminInfo.Empty;
        }

        /// <summary>
        /// Looks up one admin by numeric id and, unlike GetLoggedInAdminInfo, returns null when
        /// nothing matches.
        /// </summary>
        public static AdminInfo GetAdminInfo(int adminId)
        {
            AdminInfo retval = DatabaseUtilities.GetAdminInfo(delegate(SqlConnection conn)
            {
                string sqlStr = @"SELECT adminId, a.adminName, adminType 
                        FROM administrators a 
                        LEFT OUTER JOIN adminIdTab ai on a.adminName = ai.adminName
                        WHERE adminId = @adminId";
                return new SqlCommand(sqlStr, conn)
                {
                    Parameters = { new SqlParameter("adminId", adminId) }
                };
            }
            );

            return retval;
        }

        /// <summary>
        /// Looks up by a.adminName through the shared reader in GetAdminInfo(CommandProvider);
        /// returns null when no administrator has that name.
        /// </summary>
        public static AdminInfo GetAdminInfo(String adminName)
        {
            AdminInfo retval = DatabaseUtilities.GetAdminInfo(delegate(SqlConnection conn)
            {
                string sqlStr = @"SELECT adminId, a.adminName, adminType 
                        FROM administrators a 
                        LEFT OUTER JOIN adminIdTab ai on a.adminName = ai.adminName
                        WHERE a.adminName = @adminName";
                return new SqlCommand(sqlStr, conn)
                {
                    Parameters = { new SqlParameter("adminName", adminName) }
                };
            }
            );

            return retval;
        }


        /// <summary>
        /// Delegates with null options, so the full overload stores runCount 1, logLevel 0 and
        /// execPeriod 0.
        /// </summary>
        public static void ScheduleScript(
            string scriptName,
            int scriptId,
            string agentGuid,
            DateTime execScriptTime
        )
        {
            ScheduleScript(scriptName, scriptId, agentGuid, execScriptTime, null, null, null);
        }


        public static void ScheduleScript(
            string scriptName, 
            int scriptId, 
            string agentGuid, 
            DateTime execScriptTime,
            int? runCount,
            int? logLevel,
            TimeSpan? execPeriod
        )
        {
            // Each call inserts a new scriptAssignment row; no check is made for an existing
            // assignment of the same script and agent.
            ExecuteSql(delegate(SqlConnection conn)
            {
                // Example for execPeriod: 1 h 30 min has TotalSeconds 5400, and 90.7 s is
                // truncated to 90 by the int cast.
                SqlCommand retval = new SqlCommand(
@"INSERT INTO scriptAssignment
			            (scriptName,   scriptId,  agentGuid,  execScriptTime,  runcount,  loglevel,  execPeriod)
			            VALUES
			            (@scriptName, @scriptId, @agentGuid, @execScriptTime, @runCount, @logLevel, @execPeriod)", conn);
                // A null runCount is stored as 1 and a null logLevel as 0. The execPeriod value is
                // stored as the TimeSpan's whole length in seconds, or 0 when it is null.
                retval.Parameters.AddRange(new SqlParameter[] { 
                    new SqlParameter("scriptName", scriptName), 
                    new SqlParameter("scriptId", scriptId), 
                    new SqlParameter("agentGuid", agentGuid),
                    new SqlParameter("execScriptTime", execScriptTime), 
                    new SqlParameter("runCount", runCount ?? 1),
                    new SqlParameter("logLevel", logLevel ?? 0),
                    new SqlParameter("execPeriod", execPeriod.HasValue ? (int)execPeriod.Value.TotalSeconds : 0)
                });

                return retval;
            }
            );
        }

        /// <summary>
        /// Uses the four-argument ScheduleScript, so the defaults for runCount, logLevel and
        /// execPeriod apply.
        /// </summary>
        public static void ScheduleScriptOnKServer(
            string scriptName,
            int scriptId,
            DateTime execScriptTime
        )
        {
            ScheduleScript(scriptName, scriptId, "123456789", execScriptTime);  // 123456789 is the reserved agent GUID for Pridavex Server
        }


        /// <summary>
        /// Passes the optional values through unchanged; nulls receive the same defaults as in
        /// ScheduleScript.
        /// </summary>
        public static void ScheduleScriptOnKServer(
            string scriptName,
            int scriptId,
            DateTime execScriptTime,
            int? runCount,
            int? logLevel,
            TimeSpan? execPeriod
        )
        {
            ScheduleScript(scriptName, scriptId, "123456789", execScriptTime, runCount, logLevel, execPeriod);  // 123456789 is the reserved agent GUID for Pridavex Server
        }
    
        // Doesn't automatically schedule anything if the script with the script ID specified isn't already there.
        public static void RescheduleScriptOnKServer(
            int scriptId,
            DateTime execScriptTime
        )
        {
            // this assumes 123456789 is the reserved agent GUID for Pridavex Server!
            ExecuteSql(delegate(SqlConnection conn)
            {
                // Updates every assignment row with this scriptId for that agent. The affected-row
                // count is discarded, so callers cannot tell whether any row changed.
                return new SqlCommand(
@"UPDATE scriptAssignment 
                            SET execScriptTime=@execScriptTime 
                            WHERE scriptId=@scriptId 
                                AND agentGuid=123456789", conn)
                {
                    Parameters = { 
                        new SqlParameter("scriptId", scriptId), 
                        new SqlParameter("execScriptTime", execScriptTime) 
                    }
                };
            }
            );
        }

        /// <summary>
        /// Returns the script name for a specified script id, found in the scriptIdTab table.
        /// </summary>
        /// <param name="scriptId">the Id of the script asked for.</param>
        /// <returns>Returns the script name for a specified script id</returns>
        public static string GetScriptNameFromId(string scriptId)
        {
            // Returns the scriptName of the first matching row, or an empty string when the id is
            // not found.
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "SELECT scriptName from scriptIdTab WHERE scriptId = @scriptId";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("scriptId", scriptId));
                string retval = string.Empty;
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    retval = (string)reader["scriptName"];
                    break;
                }

                reader.Close();
                return retval;
            }
        }


        /// <summary>
        /// Resolves the admin from the session and reads that admin's groupIdFil. An empty result
        /// means no group filter is selected, which the criteria builders below treat as its own
        /// case.
        /// </summary>
        public static string GetSelectedGroupIdFilter(string sessionId)
        {
            AdminInfo info = GetLoggedInAdminInfo(sessionId);

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr;

                sqlStr = "SELECT groupIdFil FROM adminMachFil WHERE adminId = @adminId";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("adminId", info.ID));

                string retval = string.Empty;
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    retval = (string)reader["groupIdFil"];
                    break;
                }

                reader.Close();
                return retval;
            }
        }


        /// <summary>
        /// Returns the group ids this admin may filter by, sorted and without "*". Masters, and
        /// admins whose groupIdMap row is "*", get the list built from rows whose adminName is
        /// empty. Other admins get the groups mapped to their own name. Example: "bob" mapped to
        /// "east" and "east.ny" gets ["east", "east.ny"].
        /// </summary>
        public static StringCollection GetValidGroupIdFilterListForAdmin(string sessionId)
        {
            AdminInfo info = GetLoggedInAdminInfo(sessionId);

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                bool grantedAllGroups = false;

                if (info.IsMaster) {
                    grantedAllGroups = true;
                } else {
                    string sqlStr;

                    // TOP 1 with no ORDER BY returns whichever single row the server picks, and
                    // only that row is tested for "*".
                    sqlStr = "SELECT TOP 1 groupId FROM groupIdMap WHERE adminName = @adminName";
                    SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                    command.Parameters.Add(new SqlParameter("adminName", info.Name));

                    SqlDataReader reader = command.ExecuteReader();
                    // HasRows plus the loop that breaks at once amounts to reading at most one
                    // row.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            String groupId = (string)reader["groupId"];
                            if ("*" == groupId)
                            {
                                grantedAllGroups = true;
                            }

                            break;
                        }
                    }

                    reader.Close();
                }

                // The '*' row is always excluded from the list, whichever branch completes the
                // WHERE clause.
                StringBuilder sqlStrBuilder = new StringBuilder("SELECT DISTINCT g.groupId FROM groupIdMap g WHERE (g.groupId != '*') AND (g.adminName = ");
                if (!grantedAllGroups)
                {
                    sqlStrBuilder.Append("@adminName");
                }
                else
                {
                    // For full access the clause becomes adminName = '', so the list comes from
                    // groupIdMap rows stored with an empty admin name.
                    sqlStrBuilder.Append("''");
                }

                sqlStrBuilder.Append(") ORDER BY g.groupId; ");
                SqlCommand command2 = new SqlCommand(sqlStrBuilder.ToString(), (SqlConnection)dbConn);
                // The parameter is added only in the branch whose SQL contains the @adminName
                // placeholder.
                if (!grantedAllGroups)
                {
                    command2.Parameters.Add(new SqlParameter("adminName", info.Name));
                }

                // This second reader opens only after the first one is closed, because the same
                // connection carries both commands.
                SqlDataReader reader2 = command2.ExecuteReader();
                StringCollection retval = new StringCollection();
                while (reader2.Read())
                {
                    string groupId = (string)reader2[0];
                    retval.Add(groupId);
                }

                reader2.Close();
                return retval;
            }
        }

        /// <summary>
        /// Builds NHibernate criteria for one of three cases. With a selected filter it matches the
        /// exact group, its dotted subgroups via LIKE, or an empty column. Masters with no filter
        /// get an empty array, meaning no restriction. Other admins get an OR over their allowed
        /// groups plus the empty value. groups is always filled for the caller.
        /// </summary>
        public static ICriterion[] GetGroupFilterCriteria(string sessionId, string groupAssociationColumn, out StringCollection groups)
        {
            // Each of these three calls resolves the admin again and opens its own connection.
            AdminInfo info = GetLoggedInAdminInfo(sessionId);
            String selectedGroupIdFilter = GetSelectedGroupIdFilter(sessionId);
            groups = GetValidGroupIdFilterListForAdmin(sessionId);

            ArrayList list = new ArrayList();

            if (selectedGroupIdFilter.Length == 0)
            {
                if (!info.IsMaster)
                {
                    Disjunction d = new Disjunction();
                    if (groups.Count == 0)
                    {
                        // With no allowed groups, the clause tests the fixed "ID" property, not
                        // groupAssociationColumn, against -1. It matches nothing unless a row has
                        // ID -1.
                        d.Add(new EqExpression("ID", -1));
                    }
                    else
                    {
                        foreach (String groupId in groups)
                        {
                            d.Add(new EqExpression(groupAssociationColumn, groupId));
                        }
                        // The empty group value is added last, so rows with no group stay visible
                        // to every non-master admin.
                        d.Add(new EqExpression(groupAssociationColumn, ""));
                    }

                    list.Add(d);
                }
            }
            else {
                Disjunction d = new Disjunction();
                d.Add(new EqExpression(groupAssociationColumn, selectedGroupIdFilter));
                // Example: a filter "east" matches "east", "east.ny" and "east.ny.a" through the
                // ".%" pattern, but not "eastern".
                d.Add(new LikeExpression(groupAssociationColumn, selectedGroupIdFilter + ".%"));
                d.Add(new EqExpression(groupAssociationColumn, ""));
                list.Add(d);
            }

            // The list holds zero or one disjunction, so the array has length 0 or 1.
            ICriterion[] retval = new ICriterion[list.Count];
            list.CopyTo(retval);
            return retval;
        }

        /// <summary>
        /// Same three cases as GetGroupFilterCriteria, written as SQL text that begins with " AND
        /// (" so it can be appended to an existing WHERE clause. Group values have single quotes
        /// doubled before they are embedded; the column name is inserted as given.
        /// </summary>
        public static string GetGroupFilterCriteriaAsSQLString(string sessionId, string groupAssociationColumn, out StringCollection groups)
        {
            AdminInfo info = GetLoggedInAdminInfo(sessionId);
            String selectedGroupIdFilter = GetSelectedGroupIdFilter(sessionId);
            groups = GetValidGroupIdFilterListForAdmin(sessionId);

            StringBuilder sqlStrB = new StringBuilder(" AND ( ");
            if (selectedGroupIdFilter.Length == 0)
            {
                if (!info.IsMaster)
                {
                    if (groups.Count == 0)
                    {
                        // The no-groups case again tests the fixed ID column against -1 instead of
                        // the group column.
                        sqlStrB.Append(" ID = -1 ");
                    }
                    else
                    {
                        sqlStrB.Append(String.Format(" {0}='' ", groupAssociationColumn));
                        foreach (String groupId in groups)
                        {
                            // Example: the group o'hare is written as 'o''hare' inside the OR
                            // chain.
                            sqlStrB.Append(String.Format(" OR {0}='{1}' ", groupAssociationColumn, groupId.Replace("'", "''")));
                        }
                    }
                }
                else
                {
                    // Masters with no selected filter get " AND (  1=1 ) ", a clause that leaves
                    // the outer query unchanged.
                    sqlStrB.Append(" 1=1 ");
                }
            }
            else
            {
                sqlStrB.Append(String.Format(" {0}='{1}' OR {0} LIKE '{1}.%' OR {0}='' ", groupAssociationColumn, selectedGroupIdFilter.Replace("'", "''")));
            }
            sqlStrB.Append(") ");

            return sqlStrB.ToString();
        }

        /// <summary>
        /// Resolves the admin id from the session, then delegates to the string form through the
        /// int overload.
        /// </summary>
        public static bool IsCapabilityAllowedForCurrentAdmin(String capabilityName, string sessionId)
        {
            return IsCapabilityAllowedForAdminId(capabilityName, GetLoggedInAdminId(sessionId));
        }

        public static bool IsCapabilityAllowedForAdminId(String capabilityName, int adminId) {
            return IsCapabilityAllowedForAdminId(capabilityName, adminId.ToString());
        }

        /// <summary>
        /// The query counts the admin's groups that have a funcAccess entry for the capability's
        /// first funcList id, and separately counts all groups the admin belongs to. Example:
        /// member of 3 groups with 2 denied gives 2 &lt; 3, so allowed. All 3 denied gives false,
        /// and an admin in no group gets 0 &lt; 0, also false.
        /// </summary>
        public static bool IsCapabilityAllowedForAdminId(String capabilityName, string adminId)
        {
            int groupCountDenied = 0, groupCountMember = 0;

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "SELECT COUNT(id) AS numberOfGroupsDenied, \t\t(SELECT COUNT(*) FROM adminGroupAcl WHERE adminId = @adminId) AS numberOfGroupsAdminBelongsTo FROM funcAccess WHERE id IN (SELECT TOP 1 id FROM funcList WHERE label = @capabilityName) \t\t\t\t   AND adminGroupId IN (SELECT adminGroupId FROM adminGroupAcl WHERE adminId = @adminId);";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("adminId", adminId));
                command.Parameters.Add(new SqlParameter("capabilityName", capabilityName));

                SqlDataReader reader = command.ExecuteReader();
                // COUNT queries return one row, so the loop reads that row once; without a row
                // both counts stay 0 and the result is false.
                while (reader.Read())
                {
                    groupCountDenied = Convert.ToInt32(reader["numberOfGroupsDenied"]);
                    groupCountMember = Convert.ToInt32(reader["numberOfGroupsAdminBelongsTo"]);
                    break;
                }

                reader.Close();
            }

            return groupCountDenied < groupCountMember;  // returns true if the user belongs to a group NOT in the block list
        }
        
        /// <summary>
        /// Deletes every row for this object id and type in the named table; the table name is
        /// spliced into the SQL while the values go in as parameters.
        /// </summary>
        public static void DeleteSecurityEntriesForObject(string securityTable, int objectId, int objectType)
        {
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "DELETE FROM " + securityTable + " WHERE (ID = @objectId AND ObjectType = @objectType)";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("objectId", objectId));
                command.Parameters.Add(new SqlParameter("objectType", objectType));

                command.ExecuteNonQuery();    // if securityTable doesn't contain the required fields, will generate an error ugly to the forms-level browser user.
            }
        }

        /// <summary>
        /// True when any row grants the object either to the admin directly or to a group the admin
        /// belongs to, since AdminID is compared against both. Only HasRows is checked; no row is
        /// read.
        /// </summary>
        public static bool AdminHasAccessToObject(int objectId, int objectType, string securityTable, string adminId)
        {
            bool wasDataReturned = false;

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "SELECT * FROM " + securityTable + 	" WHERE ID = @objectId AND ObjectType = @objectType " +
                                                                    " AND (AdminID = @adminId " +
                                                                    "OR " +
                                                                    " AdminID IN (SELECT adminGroupId FROM adminGroupAcl WHERE adminId = @adminId))";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("objectId", objectId));
                command.Parameters.Add(new SqlParameter("objectType", objectType));
                command.Parameters.Add(new SqlParameter("adminId", adminId));

                SqlDataReader reader = command.ExecuteReader();
                wasDataReturned = reader.HasRows;
                reader.Close();
            }

            return wasDataReturned;
        }

        // This method removes all temporary security entries for a given adminId.  
        public static void RemoveTemporarySecurityEntries(string temporarySecurityTable, int tempId, int objectType)
        {
            // Deletes every temporary row stored under tempId for this object type, including the
            // share-flag row.
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                string sqlStr = "DELETE FROM " + temporarySecurityTable + " WHERE (ID = @tempId AND ObjectType = @objectType)";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("tempId", tempId));
                command.Parameters.Add(new SqlParameter("objectType", objectType));

                command.ExecuteNonQuery();  // if temporarySecurityTable doesn't contain the right fields, this will cause trouble.
            }
        }

        // This method transfers all values from the temporary security table to the actual security table.  
        // Temporary security values are stored by the admin adding media in a particular ID (the admin's id, actually)
        // and the temporary ID/adminID/media type data is removed at the end of this method.

        public static void TransferSecurityFromTempTable(string temporarySecurityTable, string actualSecurityTable, string objectTable, int objectType, int objectId, string adminId)
        {
            // adminId must be numeric text: int.Parse throws FormatException otherwise, before any
            // connection opens. The admin's id is also the key of the temporary rows.
            int tempId = int.Parse(adminId);

            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                // Get the security share flags.

                string sqlStr = "SELECT ShareAll, ReadWrite FROM " + temporarySecurityTable + " WHERE ID = @adminId AND ObjectType = @objectType AND TempRowIsShareValues=1";
                SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("adminId", tempId));
                command.Parameters.Add(new SqlParameter("objectType", objectType));

                bool shareAll = false;
                int readWrite = 0;
                SqlDataReader reader = command.ExecuteReader();
                // Only the first share-flag row is read. With none, shareAll stays false and
                // readWrite stays 0, and those defaults are written to the object.
                while (reader.Read())
                {
                    shareAll = (bool)reader["ShareAll"];
                    readWrite = Convert.ToInt32(reader["ReadWrite"]);
                    break;
                }

                reader.Close();

                // Set them up in the new object data table

                sqlStr = "UPDATE " + objectTable + " SET ShareAll = @shareAll, ReadWrite = @readWrite WHERE ID = @objectId";
                command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("shareAll", shareAll));
                command.Parameters.Add(new SqlParameter("readWrite", readWrite));
                command.Parameters.Add(new SqlParameter("objectId", objectId));

                command.ExecuteNonQuery();    // if objectTable doesn't contain ReadWrite and ShareAll, will cause trouble.

                // Get the other data from the temporary table, and process it.

                 sqlStr = "SELECT AdminID from " + temporarySecurityTable + " WHERE ID = @adminId AND ObjectType = @objectType AND TempRowIsShareValues=0";
                // Rows with TempRowIsShareValues = 0 each carry one AdminID to grant; the
                // share-flag row is excluded here.
                command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                command.Parameters.Add(new SqlParameter("adminId", tempId));
                command.Parameters.Add(new SqlParameter("objectType", objectType));

                List<int> tempSecurityAdminsInTransaction = new List<int>();

                // All AdminIDs are gathered into a list and the reader is closed before any INSERT
                // runs. Without multiple active result sets, SqlClient allows only one open reader
                // per connection.
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    tempSecurityAdminsInTransaction.Add(System.Convert.ToInt32(reader["AdminID"]));
                }

                reader.Close();

                // Inserts one row per collected AdminID into the actual table, keyed by the new
                // objectId and objectType.
                for (int i = 0; i < tempSecurityAdminsInTransaction.Count; i++)
                {
                    sqlStr = "INSERT INTO " + actualSecurityTable + " (ID, AdminID, ObjectType) VALUES ( @id, @adminID, @objectType)";
                    command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
                    command.Parameters.Add(new SqlParameter("id", objectId));
                    command.Parameters.Add(new SqlParameter("adminID", tempSecurityAdminsInTransaction[i]));
                    command.Parameters.Add(new SqlParameter("objectType", objectType));
                    command.ExecuteNonQuery();  // if the actual security table contain column heading differences than ID, AdminID, ObjectType, will cause DB-level error.
                }
            }

            // Runs on a separate connection after the first is disposed, and only if every earlier
            // step succeeded, since an exception leaves the method before this line.
            RemoveTemporarySecurityEntries(temporarySecurityTable, tempId, objectType);   
        }

        public static string GetUserListWhereFromASP(string rootRelativePathToUserListWhereASP)
        {
            try
            {
                StringBuilder aspUrl = new StringBuilder();

                if (HttpContext.Current.Request.Url.AbsoluteUri.ToLower().StartsWith("https"))
                {
                    aspUrl.Append("https://");
                }
                else
                {
                    aspUrl.Append("http://");
                }

                aspUrl.Append("localhost");

                // A default port (80 for http, 443 for https) is left out of the URL; any other
                // port is appended.
                if (!HttpContext.Current.Request.Url.IsDefaultPort)
                {
                    aspUrl.Append(":");
                    aspUrl.Append(HttpContext.Current.Request.Url.Port);
                }

                aspUrl.Append(rootRelativePathToUserListWhereASP);

                System.Net.WebClient wc = new System.Net.WebClient();
                wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                string postData = "cookieSession=" +
                    HttpContext.Current.Request.Cookies["sessionId"].Value;

                byte[] responseData = wc.UploadData(aspUrl.ToString(), "POST", Encoding.ASCII.GetBytes(postData));

                return Encoding.ASCII.GetString(responseData);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Opens a connection for one log entry and disposes it after the insert.
        /// </summary>
        public static void LogAdminActivity(string logEntry, AdminInfo info)
        {
            using (IDbConnection dbConn = ConnectionFactory.OpenDbConnection())
            {
                LogAdminActivity(logEntry, dbConn, info);
            }
        }
    
        
        /// <summary>
        /// Uses the caller's open connection. eventTime comes from the database server's
        /// CURRENT_TIMESTAMP, not the application clock.
        /// </summary>
        public static void LogAdminActivity(string logEntry, IDbConnection dbConn, AdminInfo info)
        {
            string sqlStr = "INSERT INTO adminLog (adminName, eventTime, description) VALUES (@adminName, CURRENT_TIMESTAMP, @description)";
            SqlCommand command = new SqlCommand(sqlStr, (SqlConnection)dbConn);
            command.Parameters.Add(new SqlParameter("adminName", info.Name));
            command.Parameters.Add(new SqlParameter("description", logEntry));

            command.ExecuteNonQuery();    // if the fields named above aren't present, will cause untrapped errors.
        }
    }
}
