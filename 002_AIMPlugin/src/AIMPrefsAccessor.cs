/*
 * Reads and writes preference values by key in SQLite database files, one file per
 * PackageLocation. A static table keeps one open connection per file path, shared by all instances
 * until Close closes them and drops the table. GetConnection opens an existing file, or for writes
 * first creates it by copying an embedded resource. Extract selects the value stored under
 * location.Location, and Insert checks for that key, then updates the row or inserts a new one.
 */
using System;
using System.Globalization;
using Finisar.SQLite;
using Tortaza;
using SettingsPackageLib;
using System.Collections;
using System.IO;
using System.Data;
using Progression;
using SymbolTable = Tortaza.SymbolTable;

namespace AIMPlugin
{
	public class AIMPrefsAccessor : IAccessor
	{
		const string AIMPrefsType = "AIMPrefs";
	
		public AIMPrefsAccessor()
		{
		}
		
		#region IAccessor Members
		
		public string [] SupportedTypes ()
		{
			return new string [] {AIMPrefsType};
		}
		
		public string [] SupportedSubTypes (string type)
		{
			if( type == AIMPrefsType )
			{
				return new string [] {"value"};
			}
			else
			{
				return new string [0];
			}
		}
		
		public void InitializeSymbolTable(SymbolTable paths)
		{
		}
		
		/// <summary>
		/// Maps a file path to its open connection for every instance; it is created on first use
		/// and set back to null by Close.
		/// </summary>
		static Hashtable s_databases = null;
		
		public static SQLiteConnection GetConnection (PackageLocation location, 
													  bool createIfNecessary)
		{
			if( s_databases == null )
				s_databases = new Hashtable();
			
			SQLiteConnection d;
			string filename = location.File;
			
			// A cached null is reused only for read requests, so a file found missing by Extract
			// is checked again when Insert passes true.
			if( s_databases.ContainsKey(filename) && (s_databases[filename] != null || !createIfNecessary) )
			{
				d = (SQLiteConnection) s_databases[filename];
			}
			else
			{
				if( FileEx.Exists(filename) )
				{
					// Backslashes in the path are doubled inside the connection string, and
					// New=False opens the file without creating it.
					d = new SQLiteConnection( string.Format(@"Data Source={0};Version=3;New=False", filename.Replace(@"\", @"\\")) );
					d.Open();
					
					s_databases[filename] = d;	
				}
				else
				{
					if( createIfNecessary )
					{
						string dir = PathEx.GetDirectoryName(filename);
					
						System.IO.Directory.CreateDirectory(dir);
					
						System.IO.Stream r1 = typeof(AIMPrefsAccessor).Assembly.GetManifestResourceStream("AIMPlugin.common.cls");
						System.IO.Stream w1 = FileEx.Create(filename);
					
						int read1 = 0;
						byte[] buffer1 = new byte[32768];

						// Copies the resource in 32768-byte blocks until Read returns 0 at the end
						// of the stream.
						while( (read1 = r1.Read(buffer1, 0, 32768)) > 0 )
							w1.Write(buffer1, 0, read1);
						w1.Close();
						r1.Close();

						d = new SQLiteConnection( string.Format(@"Data Source={0};Version=3;New=False", filename.Replace(@"\", @"\\")) );
						d.Open();
					
						s_databases[filename] = d;
					}
					else
					{
						// A missing file with no creation is cached as null, so later calls for
						// this file return null until Close, unless createIfNecessary is set.
						s_databases[filename] = null;
						d = null;
					}
				}
			}
			
			return d;
		}
		
		public object Extract (PackageLocation location)
		{
			SQLiteConnection db = GetConnection(location, false);
			
			if( db == null )
				return null;
			
			SQLiteCommand command = db.CreateCommand();
			
			// The key is written into the SQL as a quoted literal with quotes doubled, so O'Neil
			// becomes 'O''Neil'.
			command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT value FROM preferences WHERE key = '{0}'", EscapeLiteral(location.Location));
			
			SQLiteDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
			
			object result = null;
			// Only the first matching row is read, and the result stays null when no row has this
			// key.
			if( reader.Read() )
			{
				result = reader["value"];
			}
			reader.Close();
			return result;
		}
		
		public void Insert (PackageLocation location, object theValue)
		{
			// A null value is ignored, so Insert never clears or deletes a key.
			if( theValue == null )
				return;
				
			SQLiteConnection db = GetConnection(location, true);
			
			if( db == null )
				return;
			
			SQLiteCommand command = db.CreateCommand();
			
			command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT value FROM preferences WHERE key = '{0}'", EscapeLiteral(location.Location));
			
			SQLiteDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
			
			bool exists = reader.Read();
			
			// The reader is closed before the update or insert runs on the same connection.
			reader.Close();
			
			if( exists )
			{
				SQLiteCommand command2 = db.CreateCommand();

				command2.CommandText = string.Format(CultureInfo.InvariantCulture, @"UPDATE preferences SET value='{1}' WHERE key='{0}'", EscapeLiteral(location.Location), SettingsConverter.ConvertToString(theValue).Replace("'", "''") );
			
				command2.ExecuteNonQuery();
			}
			else
			{
				SQLiteCommand command2 = db.CreateCommand();

				// DataType goes into the statement without quotes, and the new row stores it in
				// the type column.
				command2.CommandText = string.Format(CultureInfo.InvariantCulture, @"INSERT INTO preferences (key, value, type) VALUES ('{0}', '{1}', {2})", EscapeLiteral(location.Location), EscapeLiteral(SettingsConverter.ConvertToString(theValue)), location.DataType);
			
				command2.ExecuteNonQuery();
			}
		}

#endregion

		static string EscapeLiteral(object value)
		{
			if( value == null )
				return null;
			
			// Invariant culture gives the same number and date text on every locale before the
			// quotes are doubled.
			return Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''");
		}

		public void Close()
		{
			if( s_databases != null )
			{
				foreach( SQLiteConnection connection in s_databases.Values )
					if( connection != null )
						connection.Close();
				
				// With the table gone, the next GetConnection builds a new one and opens each file
				// again.
				s_databases = null;
			}
		}
	}
}
