using System;
using System.Data;
using System.IO;
using Pridavex.Utility.ConnectionString;

namespace BackEnd.Tests.Ixlaren
{
    /// <summary>
    /// The host application's part: an app domain whose configuration names a SQLite database
    /// (connection string 'Pridavex', NHibernate over Mono.Data.Sqlite) made from 020's schema script.
    /// Test bodies run inside it; they must capture nothing.
    /// </summary>
    public class IxlarenHost : MarshalByRefObject
    {
        /// <summary>
        /// Created once per run: one app domain, one temp folder and one database shared by every
        /// test.
        /// </summary>
        static readonly Lazy<IxlarenHost> shared = new Lazy<IxlarenHost>(Create);

        public static void Run(Action body) { shared.Value.CallHere(body); }

        /// <summary>
        /// Only a string result is passed back to the caller's domain.
        /// </summary>
        public static string Call(Func<string> body) { return shared.Value.CallHere(body); }

        /// <summary>The host's temp folder (holding its configuration and database), from either app domain.</summary>
        public static string Folder { get { return shared.Value.FolderHere; } }

        /// <summary>
        /// Reached through the proxy, so it reads the host domain's configuration path, not the
        /// caller's.
        /// </summary>
        public string FolderHere { get { return Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile); } }

        /// <summary>The host's temp folder, read inside a Run body.</summary>
        public static string Here { get { return Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile); } }

        static IxlarenHost Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Ixlaren" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // An IOException, such as a file still held open, leaves the folder behind rather than
            // failing the unload.
            AppDomain.CurrentDomain.DomainUnload += delegate { try { Directory.Delete(dir, true); } catch (IOException) { } };
            string config = Path.Combine(dir, "host.config");
            // The session factory finds its connection through the name "Pridavex", so that name
            // must match in both places.
            File.WriteAllText(config,
                "<configuration><configSections><section name=\"hibernate-configuration\" type=\"NHibernate.Cfg.ConfigurationSectionHandler, NHibernate\" /></configSections>" +
                "<connectionStrings><add name=\"Pridavex\" connectionString=\"Data Source=" + Path.Combine(dir, "ixlaren.db") + "\" providerName=\"Mono.Data.Sqlite\" /></connectionStrings>" +
                "<hibernate-configuration xmlns=\"urn:nhibernate-configuration-2.2\"><session-factory>" +
                "<property name=\"dialect\">NHibernate.Dialect.SQLiteDialect</property>" +
                "<property name=\"connection.driver_class\">Pridavex.DataAccess.NHRepository.MonoSqliteDriver, IXLAREN.Domain</property>" +
                "<property name=\"connection.connection_string_name\">Pridavex</property>" +
                "</session-factory></hibernate-configuration></configuration>");
            // The same base directory lets the new domain load this assembly and find the schema
            // script beside it.
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("Ixlaren", null, setup);
            // IxlarenHost derives from MarshalByRefObject, so this returns a proxy and every
            // CallHere on it runs inside the new domain.
            IxlarenHost host = (IxlarenHost)domain.CreateInstanceAndUnwrap(typeof(IxlarenHost).Assembly.FullName, typeof(IxlarenHost).FullName);
            // The schema is applied in the host domain, whose configuration is the one naming the
            // database.
            host.CallHere(() => { Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXLAREN.Domain.Schema.sql"))); return null; });
            return host;
        }

        /// <summary>
        /// A null lease keeps the proxy alive for the whole run; otherwise the remoting lease could
        /// expire between tests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public void CallHere(Action body) { CallHere(() => { body(); return null; }); }

        public string CallHere(Func<string> body)
        {
            try
            {
                return body();
            }
            catch (Exception e)
            {
                // Rethrown as a plain Exception whose message carries the whole original text,
                // stack trace included, so the failure reaches the runner as text.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>Runs SQL on the host's database, values as @p0, @p1… (data the platform's other pages would write).</summary>
        public static void Sql(string sql, params object[] values)
        {
            using (IDbConnection connection = ConnectionFactory.OpenDbConnection())
            {
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                // values[i] binds to @p{i}, so the SQL must number its placeholders from @p0 in
                // the same order.
                for (int i = 0; i < values.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
