using System.Reflection;
using NHibernate;
using NHibernate.Cfg;

namespace Pridavex.DataAccess.NHRepository
{
    /// <summary>
    /// Builds the one session factory from the host's NHibernate configuration (the
    /// hibernate-configuration section of its web.config or app.config, else hibernate.cfg.xml
    /// beside it), with the mapping files this assembly embeds.
    /// </summary>
    public static class NHSessionFactory
    {
        private static readonly object creating = new object();
        private static ISessionFactory factory;

        public static ISession OpenSession()
        {
            lock (creating)
            {
                if (factory == null)
                {
                    factory = new Configuration().Configure().AddAssembly(Assembly.GetExecutingAssembly()).BuildSessionFactory();
                }
            }
            return factory.OpenSession();
        }
    }

    /// <summary>
    /// NHibernate driver for Mono's SQLite provider (Mono.Data.Sqlite), named in the configuration's
    /// connection.driver_class; NHibernate ships none for it.
    /// </summary>
    public class MonoSqliteDriver : NHibernate.Driver.ReflectionBasedDriver
    {
        public MonoSqliteDriver()
            : base("Mono.Data.Sqlite", "Mono.Data.Sqlite", "Mono.Data.Sqlite.SqliteConnection", "Mono.Data.Sqlite.SqliteCommand")
        {
        }

        public override bool UseNamedPrefixInSql { get { return true; } }
        public override bool UseNamedPrefixInParameter { get { return true; } }
        public override string NamedPrefix { get { return "@"; } }
        public override bool SupportsMultipleOpenReaders { get { return false; } }
    }
}

namespace Pridavex.Utility.GlobalNameSpace
{
    /// <summary>The module's files import this namespace but use nothing from it.</summary>
    internal static class NamespaceHolder
    {
    }
}
