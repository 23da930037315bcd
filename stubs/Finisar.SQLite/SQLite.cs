// Stand-in for Finisar.SQLite (the old ADO.NET provider for SQLite, not served by any registry):
// the members AIMPlugin calls, handing the work on to Mono's Mono.Data.Sqlite (libsqlite3).
using System.Data;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
	public class SQLiteConnection
	{
		readonly SqliteConnection m_connection;

		public SQLiteConnection(string connectionString)
		{
			m_connection = new SqliteConnection(connectionString);
		}

		public void Open() { m_connection.Open(); }

		public void Close() { m_connection.Close(); }

		public SQLiteCommand CreateCommand() { return new SQLiteCommand(m_connection.CreateCommand()); }
	}

	public class SQLiteCommand
	{
		readonly SqliteCommand m_command;

		internal SQLiteCommand(SqliteCommand command) { m_command = command; }

		public string CommandText
		{
			get { return m_command.CommandText; }
			set { m_command.CommandText = value; }
		}

		public int ExecuteNonQuery() { return m_command.ExecuteNonQuery(); }

		public SQLiteDataReader ExecuteReader() { return new SQLiteDataReader(m_command.ExecuteReader()); }

		public SQLiteDataReader ExecuteReader(CommandBehavior behavior) { return new SQLiteDataReader(m_command.ExecuteReader(behavior)); }
	}

	public class SQLiteDataReader
	{
		readonly SqliteDataReader m_reader;

		internal SQLiteDataReader(SqliteDataReader reader) { m_reader = reader; }

		public bool Read() { return m_reader.Read(); }

		public object this[string name] { get { return m_reader[name]; } }

		public void Close() { m_reader.Close(); }
	}
}
