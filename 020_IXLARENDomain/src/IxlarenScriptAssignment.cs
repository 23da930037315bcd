/*
 * Reads and deletes rows of the ixlarenScriptAssignment table with direct parameterized SQL
 * instead of a repository. Each row ties a script ID and an agent GUID to an admin ID. The lookup
 * returns that admin ID, and the delete removes a row only when all three values match. Each call
 * opens and disposes its own connection, and the string overloads parse the script ID and forward
 * to the int versions.
 */
using System.Data;
using System.Data.SqlClient;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.ConnectionString;

namespace IXLAREN.Domain
{
    /// <summary>
    /// Summary description for IxlarenScriptAssignment
    /// </summary>
    public class IxlarenScriptAssignment
    {

        #region Public Static Methods

        public static int GetAdminIdFromIxlarenScriptAssignment(string scriptId, string agentGuid)
        {

            // int.Parse throws FormatException for a non-numeric scriptId and
            // ArgumentNullException for null, before any connection opens.
            return GetAdminIdFromIxlarenScriptAssignment(int.Parse(scriptId), agentGuid);
        }


        public static int GetAdminIdFromIxlarenScriptAssignment(int scriptId, string agentGuid)
        {

            // Returned unchanged when no row matches the script and agent.
            int adminID = AdminInfo.Empty.ID;

            using (IDbConnection dbConnection = ConnectionFactory.OpenDbConnection())
            {
                string sqlSelect = "SELECT adminId FROM ixlarenScriptAssignment WHERE scriptId=@scriptId AND agentGuid=@agentGuid";
                // The cast requires the factory to hand back a SqlConnection.
                SqlCommand cmd = new SqlCommand(sqlSelect, (SqlConnection)dbConnection);

                cmd.Parameters.Add(new SqlParameter("scriptId", scriptId));
                cmd.Parameters.Add(new SqlParameter("agentGuid", agentGuid));


                SqlDataReader dr;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Only the first matching row is read, and the break stops there. The cast
                    // expects a non-null int column value.
                    adminID = (int)dr["adminId"];
                    break;
                }
                dr.Close();

            }

            return adminID;
        }

        public static void Delete(string scriptId, string agentGuid, int adminId)
        {
            Delete(int.Parse(scriptId), agentGuid, adminId);
        }

        public static void Delete(int scriptId, string agentGuid, int adminId)
        {
            using (IDbConnection dbConnection = ConnectionFactory.OpenDbConnection())
            {
                string sqlDelete = @"DELETE ixlarenScriptAssignment 
                    WHERE scriptId=@scriptId 
                    AND agentGuid=@agentGuid 
                    AND adminId=@adminId";
                SqlCommand cmd = new SqlCommand(sqlDelete, (SqlConnection)dbConnection);

                cmd.Parameters.Add(new SqlParameter("scriptId", scriptId));
                cmd.Parameters.Add(new SqlParameter("agentGuid", agentGuid));
                cmd.Parameters.Add(new SqlParameter("adminId", adminId));
                // A delete that matches no row completes without error.
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
