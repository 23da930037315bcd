using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using EudoraPlugin;
using MailLib;
using Mono.Data.Sqlite;
using Xunit;

namespace BackEnd.Tests.MailPlugins
{
	/// <summary>
	/// Stores AIM's and Eudora's settings from one home (profile) with bin/ProgressionDesktopLauncher.exe
	/// --store, applies them into another home with --apply, and reads them back there.
	/// </summary>
	public class RoundTripTests : IDisposable
	{
		const string AimKey = @"Software\America Online\AOL Instant Messenger (TM)\CurrentVersion";
		/// <summary>
		/// Supplies folders, program installs and launcher runs, and disposing it removes them.
		/// </summary>
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		string Dir(string name)
		{
			return m_engine.Dir(name);
		}

		void Run(string home, params string[] args)
		{
			string output;
			// Any exit code but 0 fails the test. The output is not checked.
			Assert.Equal(0, m_engine.Run(home, out output, args));
		}

		/// <summary>Stores from the first home with the template detection writes there, then applies into the second.</summary>
		void StoreAndApply(string from, string to)
		{
			// Both files live in the shared "t" folder, and the template detected in the source
			// home also drives the apply.
			string template = Path.Combine(Dir("t"), "template.xml"), package = Path.Combine(Dir("t"), "p.pnp");
			Run(from, "--detect", "--detect-results=" + template);
			Run(from, "--store", "--file=" + package, "--template=" + template);
			Run(to, "--apply", "--file=" + package, "--template=" + template);
		}

		/// <summary>Mono keeps HKEY_CURRENT_USER in ~/.mono/registry, a folder per key (lower case) with a values.xml.</summary>
		static string ValuesFile(string home, string key)
		{
			// Example: AimKey plus \Away gives .mono/registry/CurrentUser/software/america
			// online/aol instant messenger (tm)/currentversion/away/values.xml.
			return Path.Combine(home, ".mono/registry/CurrentUser", key.Replace('\\', '/').ToLowerInvariant(), "values.xml");
		}

		static void SetValue(string home, string key, string name, string value)
		{
			string file = ValuesFile(home, key);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			XElement values = File.Exists(file) ? XElement.Load(file) : new XElement("values");
			// Appends without replacing a value of the same name, and GetValue's Single then
			// throws, so set each name once per key.
			values.Add(new XElement("value", new XAttribute("name", name), new XAttribute("type", "string"), value));
			values.Save(file);
		}

		static string GetValue(string home, string key, string name)
		{
			return XElement.Load(ValuesFile(home, key)).Elements("value").Single(v => (string)v.Attribute("name") == name).Value;
		}

		static string[] Preferences(string database)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = "SELECT key, value FROM preferences ORDER BY key";
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					var rows = new System.Collections.Generic.List<string>();
					while (reader.Read())
						rows.Add(System.Text.RegularExpressions.Regex.Replace((string)reader[0], "[0-9a-f-]{36}", "<uuid>") + "=" + reader[1]);
					return rows.ToArray();
				}
			}
		}

		[Fact]
		public void AimAwayMessagesSoundsAndFontsMoveToAnotherProfile()
		{
			string from = m_engine.Install(Dir("home"), "aim.exe"), to = m_engine.Install(Dir("home2"), "aim.exe");
			foreach (string home in new[] { from, to })
				SetValue(home, AimKey, "Version", "5.9.3702");
			SetValue(from, AimKey + @"\Away", "Message", "<title>Lunch</title>Back at 2");
			byte[] sound = Encoding.ASCII.GetBytes("RIFF ding");
			// Dir("home") is the source home, so the sound's path is absolute under it and has to
			// be rewritten for the target.
			File.WriteAllBytes(Path.Combine(Dir("home/Music"), "ding.wav"), sound);
			SetValue(from, AimKey + @"\Sounds", "ArriveSound", Path.Combine(from, "Music/ding.wav"));
			string database = Path.Combine(Dir("home/.config/AIM"), "prefs.cls");
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = "CREATE TABLE preferences (key, value, type);" +
					"INSERT INTO preferences VALUES ('aol.imApp.fonts', 'fontName=Verdana,fontSizeIndex=4,bold=True,italic=False,underline=True,fgColor=#ff0000,bkColor=none,windowColor=none', 3);" +
					"INSERT INTO preferences VALUES ('aol.imApp.status.messages.11111111-2222-3333-4444-555555555555.title', 'Gone', 3);" +
					"INSERT INTO preferences VALUES ('aol.imApp.status.messages.11111111-2222-3333-4444-555555555555.message', 'Out for lunch', 3);" +
					"INSERT INTO preferences VALUES ('aol.imApp.status.messages.11111111-2222-3333-4444-555555555555.isDefault', 'true', 3);" +
					"INSERT INTO preferences VALUES ('aol.imApp.status.messages.11111111-2222-3333-4444-555555555555.type', 'away', 3);";
				command.ExecuteNonQuery();
			}

			StoreAndApply(from, to);

			Assert.Equal("<title>Lunch</title>Back at 2", GetValue(to, AimKey + @"\Away", "Message"));
			// The sound comes along and the value names it where it now is.
			Assert.Equal(Path.Combine(to, "Music/ding.wav"), GetValue(to, AimKey + @"\Sounds", "ArriveSound"));
			Assert.Equal(sound, File.ReadAllBytes(Path.Combine(to, "Music/ding.wav")));
			// The second home had no preferences database: it is made from the template and filled.
			Assert.Equal(Preferences(database), Preferences(Path.Combine(to, ".config/AIM/prefs.cls")));
		}

		[Fact]
		public void EudoraMailboxesAndAddressBookMoveToAnotherProfile()
		{
			string from = m_engine.Install(Dir("home"), "eudora.exe"), to = m_engine.Install(Dir("home2"), "eudora.exe");
			string eudora = Dir("home/.config/Qualcomm/Eudora");
			// The cast wraps: i = 37 gives 259, stored as 3.
			byte[] picture = Enumerable.Range(0, 500).Select(i => (byte)(i * 7)).ToArray();
			File.WriteAllBytes(Path.Combine(from, "pic.bin"), picture);
			string first = "From ???@??? Mon Jan 01 10:00:00 2024\nFrom: ann@x.example\nSubject: one\n\nhello\n\n";
			File.WriteAllText(Path.Combine(eudora, "In.mbx"), first +
				"From ???@??? Mon Jan 01 11:00:00 2024\nSubject: two\n\nsee file\nAttachment Converted: \"" + Path.Combine(from, "pic.bin") + "\"\n");
			string nicknames = "alias bob bob@x.example,bob@y.example\nnote bob <first:Bob><phone:555-1>friend\n";
			File.WriteAllText(Path.Combine(eudora, "NNdbase.txt"), nicknames);

			StoreAndApply(from, to);

			string applied = Path.Combine(to, ".config/Qualcomm/Eudora");
			string inbox = File.ReadAllText(Path.Combine(applied, "In.mbx"));
			// The first message is kept byte for byte. The second's From line is compared only up
			// to its date, since a new one may be written with the current time.
			Assert.StartsWith(first + "From ???@??? ", inbox);
			EudoraMailbox mailbox = new EudoraMailbox();
			MailMessage second = mailbox.GetFirstMessage("/Inbox", Path.Combine(applied, "In.mbx"));
			// Reading the first message moves past it, so this returns the one with the
			// attachment.
			second = mailbox.GetNextMessage();
			mailbox.Close();
			Assert.Contains("Subject: two\n", second.Headers);
			string body = Encoding.ASCII.GetString(second.Body);
			Assert.Contains("\nsee file\n", body);
			Assert.Equal(picture, MailLibTests.Attachment(body, "pic.bin"));

			Assert.Equal(nicknames, File.ReadAllText(Path.Combine(applied, "NNdbase.txt")));
			EudoraContacts contacts = new EudoraContacts(applied);
			IEnumerator books = contacts.AddressBooks;
			Assert.True(books.MoveNext());
			IEnumerator bob = contacts.Contacts((AddressBook)books.Current);
			Assert.True(bob.MoveNext());
			Assert.Equal(new[] { "bob@x.example", "bob@y.example" }, ((Contact)bob.Current).EMailAddresses.Select(e => e.Address));
		}
	}
}
