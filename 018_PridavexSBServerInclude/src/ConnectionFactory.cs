using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Pridavex.Utility.ConnectionString
{
    /// <summary>
    /// Opens the database named by the host's connection-string setting (web.config); the provider
    /// is the setting's providerName, SQL Server when none is given.
    /// </summary>
    public class ConnectionFactory
    {
        public const string SettingName = "Pridavex";

        public static IDbConnection OpenDbConnection()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[SettingName];
            if (setting == null)
            {
                throw new ConfigurationErrorsException(string.Format("No connection string named '{0}' in the configuration.", SettingName));
            }

            DbProviderFactory factory = DbProviderFactories.GetFactory(string.IsNullOrEmpty(setting.ProviderName) ? "System.Data.SqlClient" : setting.ProviderName);
            IDbConnection connection = factory.CreateConnection();
            connection.ConnectionString = setting.ConnectionString;
            connection.Open();
            return connection;
        }
    }
}
