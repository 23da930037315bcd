using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace BackEnd.Tests.Office
{
	/// <summary>
	/// Word and Excel settings stored with the launcher (the engine tests' runner) in one home and
	/// applied in another. Word and Excel are the 11.0 stand-ins (bin/11.0), "installed" for each
	/// home through its App Paths; their values live in each home's Word/Excel.StandIn.xml, the
	/// user registry in the home's .mono.
	/// </summary>
	public class OfficeTests : IDisposable
	{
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
			// The runner's output becomes the failure message.
			Assert.True(m_engine.Run(home, out output, args) == 0, output);
		}

		/// <summary>Writes a key's values the way Mono's registry keeps them (key names lower-cased).</summary>
		static void RegistryValues(string keyFolder, string values)
		{
			Directory.CreateDirectory(keyFolder);
			File.WriteAllText(Path.Combine(keyFolder, "values.xml"), "<values>" + values + "</values>");
		}

		static string RegistryValue(string keyFolder, string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(keyFolder, "values.xml"));
			return doc.SelectSingleNode("/values/value[@name='" + name + "']").InnerText;
		}

		static string UserKey(string home, string key)
		{
			// Maps a backslash key path to Mono's lower-cased folder path, e.g. software\A\B
			// becomes .../CurrentUser/software/a/b.
			return Path.Combine(home, ".mono/registry/CurrentUser", key.ToLowerInvariant().Replace('\\', '/'));
		}

		static string StandIn(string home, string program)
		{
			return Path.Combine(home, ".config/Microsoft", program, program + ".StandIn.xml");
		}

		static void Seed(string home, string program, string xml)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(StandIn(home, program)));
			File.WriteAllText(StandIn(home, program), "<StandIn>" + xml + "</StandIn>");
		}

		static string Value(string home, string program, string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(StandIn(home, program));
			XmlNode node = doc.SelectSingleNode("/StandIn/Value[@Name='" + name + "']");
			// Returns null when the value is missing, so tests can check for absence.
			return node == null ? null : node.InnerText;
		}

		static string[] Rows(string home, string program, string list)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(StandIn(home, program));
			// Each row comes back as its cells joined with '|', the same form List takes.
			return doc.SelectNodes("/StandIn/List[@Name='" + list + "']/Row").Cast<XmlNode>()
				.Select(row => string.Join("|", row.SelectNodes("Cell").Cast<XmlNode>().Select(cell => cell.InnerText))).ToArray();
		}

		static string List(string name, params string[] rows)
		{
			// A '|' in a row splits cells, so a single cell cannot contain '|'.
			return "<List Name=\"" + name + "\">" + string.Concat(rows.Select(row => "<Row><Cell>" + row.Replace("|", "</Cell><Cell>") + "</Cell></Row>")) + "</List>";
		}

		/// <summary>Installs Word and Excel 11.0 for both homes, stores from home and applies into home2.</summary>
		void Migrate(string home, string home2)
		{
			// Both homes get Word and Excel, since apply needs them on the destination too.
			foreach (string h in new[] { home, home2 })
			{
				m_engine.Install(h, "winword.exe", Path.Combine(Engine.EngineTests.Bin, "11.0/Interop.Word.dll"));
				m_engine.Install(h, "excel.exe", Path.Combine(Engine.EngineTests.Bin, "11.0/Interop.Excel.dll"));
			}

			string template = Path.Combine(Dir("run"), "template.xml"), pnp = Path.Combine(Dir("run"), "office.pnp");
			// Detect writes the template that both store and apply then use.
			Run(home, "--detect", "--detect-results=" + template);
			Run(home, "--store", "--file=" + pnp, "--template=" + template);
			Run(home2, "--apply", "--file=" + pnp, "--template=" + template);
		}

		[Fact]
		public void OfficeValuesGoThroughTheAccessorIntoTheOtherProfile()
		{
			string home = Dir("home"), home2 = Dir("home2");
			Seed(home, "Word", "<Value Name=\"Options.SaveInterval\">7</Value><Value Name=\"Options.CheckSpellingAsYouType\">False</Value><Value Name=\"View.Type\">2</Value>");
			Seed(home, "Excel", "<Value Name=\"SheetsInNewWorkbook\">5</Value><Value Name=\"StandardFont\">Verdana</Value>" +
				List("AutoCorrect.ReplacementList", "recieve|receive", "wich|which"));
			Migrate(home, home2);

			// the worker switches Word to print layout while it runs and puts the user's view back
			Assert.Equal("2", Value(home, "Word", "View.Type"));
			Assert.Equal("7", Value(home2, "Word", "Options.SaveInterval"));
			Assert.Equal("False", Value(home2, "Word", "Options.CheckSpellingAsYouType"));
			Assert.Equal("2", Value(home2, "Word", "View.Type"));
			Assert.Equal("5", Value(home2, "Excel", "SheetsInNewWorkbook"));
			Assert.Equal("Verdana", Value(home2, "Excel", "StandardFont"));
			Assert.Equal(new[] { "recieve|receive", "wich|which" }, Rows(home2, "Excel", "AutoCorrect.ReplacementList"));
		}

		[Fact]
		public void ProcessorsCarryUserListsKeysAndDictionaries()
		{
			string home = Dir("home"), home2 = Dir("home2");
			Directory.CreateDirectory(Path.Combine(home, "docs"));
			Directory.CreateDirectory(Path.Combine(home2, "docs"));
			File.WriteAllText(Path.Combine(home, "docs/report.doc"), "r");
			// report.doc exists in both homes and gone.doc in neither, so only the existing recent
			// file is kept, with its path moved to home2.
			File.WriteAllText(Path.Combine(home2, "docs/report.doc"), "r");
			// The address holds a newline, which must survive the round trip.
			Seed(home, "Word", "<Value Name=\"UserName\">Ann Marie Lee</Value><Value Name=\"UserAddress\">1 Main St\nSpringfield, IL 62701 USA</Value>" +
				List("RecentFiles", home + "/docs/report.doc", home + "/docs/gone.doc") +
				List("AutoCorrect.Entries", "teh|the", "adn|and") + List("AutoCorrect.FirstLetterExceptions", "approx.") +
				List("AutoCorrect.TwoInitialCapsExceptions", "IDs") + List("AutoCorrect.OtherCorrectionsExceptions", "WiFi") +
				List("KeyBindings", "1|FileSave|1601|255", "1|FilePrint|624|66"));
			// The destination's FileClose sits on the same key as the source's FileSave (1601|255)
			// and is replaced by it. EditCopy keeps its place at the head of the list.
			Seed(home2, "Word", List("KeyBindings", "1|FileClose|1601|255", "1|EditCopy|579|255"));
			Seed(home, "Excel", "<Value Name=\"UserName\">Ann Lee</Value>");
			string proof = Directory.CreateDirectory(Path.Combine(home, ".config/Microsoft/Proof")).FullName;
			// The dictionary uses CRLF; the comparison strips '\r', so either line ending passes.
			File.WriteAllText(Path.Combine(proof, "custom.dic"), "#LID 1033\r\nfoo\r\nbar\r\n");
			string dictionaries = @"software\microsoft\shared tools\proofing tools\custom dictionaries";
			RegistryValues(UserKey(home, dictionaries), "<value name=\"1\" type=\"string\">custom.dic</value>");
			// The destination already has macro security at 2, and it must be the same after
			// apply.
			RegistryValues(UserKey(home2, @"software\microsoft\office\11.0\word\security"), "<value name=\"Level\" type=\"int\">2</value>");
			Migrate(home, home2);

			Assert.Equal("Ann Marie Lee", Value(home2, "Word", "UserName"));
			Assert.Equal("1 Main St\nSpringfield, IL 62701 USA", Value(home2, "Word", "UserAddress"));
			Assert.Equal("Ann Lee", Value(home2, "Excel", "UserName"));
			Assert.Equal(new[] { home2 + "/docs/report.doc" }, Rows(home2, "Word", "RecentFiles"));
			Assert.Equal(new[] { "teh|the", "adn|and" }, Rows(home2, "Word", "AutoCorrect.Entries"));
			Assert.Equal(new[] { "approx." }, Rows(home2, "Word", "AutoCorrect.FirstLetterExceptions"));
			Assert.Equal(new[] { "IDs" }, Rows(home2, "Word", "AutoCorrect.TwoInitialCapsExceptions"));
			Assert.Equal(new[] { "WiFi" }, Rows(home2, "Word", "AutoCorrect.OtherCorrectionsExceptions"));
			// Ctrl+Alt+A is taken over by FileSave; Ctrl+F1 then B comes with its second key
			Assert.Equal(new[] { "1|EditCopy|579|255", "1|FileSave|1601|255", "1|FilePrint|624|66" }, Rows(home2, "Word", "KeyBindings"));

			string dictionary = Path.Combine(home2, ".config/Microsoft/Proof/custom.dic");
			Assert.Equal("#LID 1033\nfoo\nbar\n", File.ReadAllText(dictionary).Replace("\r", ""));
			// Apply registers the dictionary by its full path in the destination.
			Assert.Equal(dictionary, RegistryValue(UserKey(home2, dictionaries), "1"));
			// macro security was lowered for the run and put back by its rollback
			Assert.Equal("2", RegistryValue(UserKey(home2, @"software\microsoft\office\11.0\word\security"), "Level"));
		}
	}
}
