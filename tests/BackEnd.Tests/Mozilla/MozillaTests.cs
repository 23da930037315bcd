using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BrowserLib;
using MozillaPlugin;
using SettingsPackageLib;
using Xunit;

namespace BackEnd.Tests.Mozilla
{
	/// <summary>
	/// Firefox and Thunderbird through the launcher: a home with the program (a script answering -v
	/// and -CreateProfile as the real one does) and a filled profile is detected and stored; the
	/// package is applied into a clean home with only the program, and the files read back.
	/// </summary>
	public class MozillaTests : IDisposable
	{
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		static string Write(string path, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>A home holding the program in ~/name/name; its profiles live in ~/profiles.</summary>
		string Home(string home, string name, string profiles, string version)
		{
			home = m_engine.Dir(home);
			string exe = Write(Path.Combine(home, name, name), "#!/bin/sh\ncase \"$1\" in\n-v) echo \"" + version + "\";;\n"
				+ "-CreateProfile) mkdir -p \"$HOME/" + profiles + "/p.$2\"; printf '[Profile0]\\nName=%s\\nIsRelative=1\\nPath=p.%s\\nDefault=1\\n' \"$2\" \"$2\" > \"$HOME/" + profiles + "/profiles.ini\";;\nesac\n");
			System.Diagnostics.Process.Start("chmod", "+x " + exe).WaitForExit();
			return home;
		}

		/// <summary>
		/// Mozilla's binary profile registry (appreg): a root key whose entry names the current
		/// profile "main" and whose subkey "main" holds its directory.
		/// </summary>
		static byte[] AppReg(string directory)
		{
			byte[] b = new byte[1024];
			int free = 200;
			Func<string, int> str = text => { Encoding.ASCII.GetBytes(text + "\0").CopyTo(b, free); free += text.Length + 1; return free - text.Length - 1; };
			Action<int, int, object> put = (at, offset, value) => (value is short ? BitConverter.GetBytes((short)value) : BitConverter.GetBytes((int)value)).CopyTo(b, at + offset);
			Action<int, string, short, int, int, string> node = (at, name, type, sub, entry, value) =>
			{
				put(at, 4, str(name)); put(at, 8, (short)(name.Length + 1)); put(at, 10, type); put(at, 16, sub);
				put(at, 20, value == null ? entry : str(value)); put(at, 24, value == null ? 0 : value.Length + 1);
			};
			put(0, 12, 32);
			node(32, "/", 1, 96, 64, null);
			node(64, "CurrentProfile", 17, 0, 0, "main");
			node(96, "main", 1, 0, 128, null);
			node(128, "directory", 17, 0, 0, directory);
			return b;
		}

		/// <summary>A profile "main" under ~/profiles, listed in profiles.ini.</summary>
		static string Profile(string home, string profiles)
		{
			Write(Path.Combine(home, profiles, "profiles.ini"), "[General]\nStartWithLastProfile=1\n\n[Profile0]\nName=main\nIsRelative=1\nPath=x.main\nDefault=1\n");
			return Directory.CreateDirectory(Path.Combine(home, profiles, "x.main")).FullName;
		}

		static string Profile(string home, string profiles, int index)
		{
			string ini = File.ReadAllText(Path.Combine(home, profiles, "profiles.ini"));
			return Path.Combine(home, profiles, ini.Split('\n').First(l => l.StartsWith("Path=")).Substring(5));
		}

		void DetectStoreApply(string name, string version, string src, string dst)
		{
			string detected = Path.Combine(m_engine.Dir("t"), "detect.xml"), pnp = Path.Combine(m_engine.Dir("t"), "store.pnp"), output;
			Assert.Equal(0, m_engine.Run(src, out output, "--detect", "--detect-results=" + detected));
			XmlDocument d = new XmlDocument();
			d.Load(detected);
			Assert.Equal(version, d.SelectSingleNode("//Package[@Name='" + name + "']/NeutralizerInformation/Paths/Path[@Key='version']").InnerText);
			Assert.Equal(0, m_engine.Run(src, out output, "--store", "--file=" + pnp, "--template=" + detected));
			Assert.Equal(0, m_engine.Run(dst, out output, "--apply", "--file=" + pnp, "--template=" + detected));
		}

		const string HistoryDat = "// <!-- <mdb:mork:z v=\"1.4\"/> -->\n< <(a=c)> // (f=iso-8859-1)\n"
			+ "  (8A=Typed)(80=ns:history:db:row:scope:history:all)(81=ns:history:db:table:kind:history)\n"
			+ "  (82=URL)(84=LastVisitDate)(86=VisitCount)>\n\n<(81=http://www.example.org/)(82=1)(83=http://news.example.net/a)>\n\n"
			+ "{1:^80 {(k^81:c)(s=9)}\n  [1(^82^81)(^8A^82)(^86^82)]\n  [2(^82^83)]}\n";

		[Fact]
		public void FirefoxPreferencesBookmarksCookiesPermissionsAndHistoryReachACleanHome()
		{
			string src = Home("src", "firefox", ".mozilla/firefox", "Mozilla Firefox 1.5.0.4");
			string profile = Profile(src, ".mozilla/firefox");
			Write(Path.Combine(profile, "prefs.js"), "# Mozilla User Preferences\nuser_pref(\"browser.startup.homepage\", \"http://start.example.com/\");\n"
				+ "/** proxy **/\nuser_pref(\"network.proxy.type\", 1);\nuser_pref(\"network.proxy.http\", \"proxy.example.com\");\nuser_pref(\"network.proxy.http_port\", 3128);\n");
			Write(Path.Combine(profile, "bookmarks.html"), "<!DOCTYPE NETSCAPE-Bookmark-file-1>\n<TITLE>Bookmarks</TITLE>\n<H1>Bookmarks</H1>\n<DL><p>\n"
				+ "    <DT><H3 PERSONAL_TOOLBAR_FOLDER=\"true\" ID=\"NC:PersonalToolbarFolder\">Toolbar</H3>\n    <DL><p>\n"
				+ "        <DT><A HREF=\"http://news.example.net/\" SHORTCUTURL=\"news\">News</A>\n        <DD>Daily news\n    </DL><p>\n"
				+ "    <DT><H3>Work</H3>\n    <DL><p>\n        <DT><H3>Tools</H3>\n        <DL><p>\n"
				+ "            <DT><A HREF=\"http://tools.example.com/\">Tools site</A>\n        </DL><p>\n    </DL><p>\n"
				+ "    <DT><A HREF=\"http://draft.example.com/\">Draft\n    <DT><A HREF=\"http://www.example.org/\">Example</A>\n</DL><p>\n");
			Write(Path.Combine(profile, "cookies.txt"), "# HTTP Cookie File\n.example.org\tTRUE\t/\tFALSE\t2000000000\tsid\tabc123\n");
			Write(Path.Combine(profile, "hostperm.1"), "# Permission File\nhost\tcookie\t2\tads.example.com\nhost\tpopup\t1\tshop.example.com\n");
			Write(Path.Combine(profile, "history.dat"), HistoryDat);
			string dst = Home("dst", "firefox", ".mozilla/firefox", "Mozilla Firefox 1.5.0.4");

			DetectStoreApply("Firefox", "1.5.0.4", src, dst);

			string applied = Profile(dst, ".mozilla/firefox", 0);
			string prefs = File.ReadAllText(Path.Combine(applied, "prefs.js"));
			Assert.Contains("user_pref(\"browser.startup.homepage\", \"http://start.example.com/\");", prefs);
			Assert.Contains("user_pref(\"network.proxy.type\", 1);", prefs);
			Assert.Contains("user_pref(\"network.proxy.http\", \"proxy.example.com\");", prefs);
			Assert.Contains("user_pref(\"network.proxy.http_port\", 3128);", prefs);

			BookmarkFinderMozilla bookmarks = new BookmarkFinderMozilla(null, applied);
			bookmarks.FindBookmarks();
			Assert.Equal(new[] { "/", "/Toolbar", "/Work", "/Work/Tools" }, bookmarks.BookmarkFolderPaths.OrderBy(p => p));
			Assert.True(bookmarks.BookmarkFolders.Single(f => f.FolderPath == "/Toolbar").ToolbarFolder);
			Bookmark news = bookmarks.Bookmarks.Single(b => b.URL == "http://news.example.net/");
			Assert.Equal(new[] { "/Toolbar", "News", "news", "Daily news" }, new[] { news.Folder, news.Description, news.ShortcutUrl, news.ExtraDescription });
			Assert.Equal("/Work/Tools", bookmarks.Bookmarks.Single(b => b.URL == "http://tools.example.com/").Folder);
			Assert.Equal("/", bookmarks.Bookmarks.Single(b => b.URL == "http://www.example.org/").Folder);

			Assert.Contains(".example.org\tTRUE\t/\tFALSE\t2000000000\tsid\tabc123", File.ReadAllLines(Path.Combine(applied, "cookies.txt")));
			Assert.Equal(new[] { "host\tcookie\t2\tads.example.com", "host\tpopup\t1\tshop.example.com" }, File.ReadAllLines(Path.Combine(applied, "hostperm.1")));

			MozillaHistoryFile history = new MozillaHistoryFile(Path.Combine(applied, "history.dat"));
			history.OpenRead();
			history.Read();
			Assert.Equal(new[] { "http://news.example.net/a False", "http://www.example.org/ True" }, history.HistoryItems.Select(h => h.url + " " + h.addToLocationBar).OrderBy(s => s));
		}
			[Fact]
		public void ThunderbirdAccountsAddressBookFiltersAndFolderSummariesReachACleanHome()
		{
			string src = Home("src", "thunderbird", ".thunderbird", "Thunderbird 1.5.0.2");
			string profile = Profile(src, ".thunderbird");
			Write(Path.Combine(profile, "prefs.js"), string.Join("\n", new[] {
				"user_pref(\"mail.accountmanager.accounts\", \"account1,account2\");", "user_pref(\"mail.accountmanager.defaultaccount\", \"account1\");",
				"user_pref(\"mail.account.account1.identities\", \"id1\");", "user_pref(\"mail.account.account1.server\", \"server1\");",
				"user_pref(\"mail.account.account2.server\", \"server2\");", "user_pref(\"mail.server.server1.hostname\", \"pop.example.com\");",
				"user_pref(\"mail.server.server1.type\", \"pop3\");", "user_pref(\"mail.server.server1.userName\", \"ann\");",
				"user_pref(\"mail.server.server1.port\", 995);", "user_pref(\"mail.identity.id1.fullName\", \"Ann Lee\");",
				"user_pref(\"mail.identity.id1.useremail\", \"ann@example.com\");", "user_pref(\"mail.identity.id1.smtpServer\", \"smtp1\");",
				"user_pref(\"mail.smtpservers\", \"smtp1\");", "user_pref(\"mail.smtpserver.smtp1.hostname\", \"smtp.example.com\");", "" }));
			Write(Path.Combine(profile, "abook.mab"), "// <!-- <mdb:mork:z v=\"1.4\"/> -->\n< <(a=c)> // (f=iso-8859-1)\n"
				+ "  (BB=RecordKey)(BD=LastRecordKey)(BE=ns:addrbk:db:table:kind:pab)(80=ns:addrbk:db:row:scope:card:all)\n"
				+ "  (82=ns:addrbk:db:row:scope:data:all)(83=FirstName)(84=LastName)(87=DisplayName)(89=PrimaryEmail)(C7=MyColumn)>\n\n"
				+ "<(80=Ann)(81=Lee)(82=Ann Lee)(83=ann@example.com)(84=1)(85=x$c3$a9)>\n\n"
				+ "{1:^80 {(k^BE:c)(s=9)[1:^82(^BD=1)]}\n  [1(^83^80)(^84^81)(^87^82)(^89^83)(^BB^84)(^C7^85)]}\n");
			Write(Path.Combine(profile, "Mail/Local Folders/msgFilterRules.dat"), "version=\"8\"\nlogging=\"yes\"\nname=\"Boss\"\nenabled=\"yes\"\ntype=\"17\"\n"
				+ "action=\"Move to folder\"\nactionValue=\"mailbox://nobody@Local%20Folders/Boss\"\naction=\"Mark flagged\"\n"
				+ "condition=\"AND (from,contains,boss@example.com) AND (subject,begins with,Urgent)\"\n"
				+ "name=\"Lists\"\nenabled=\"no\"\ntype=\"1\"\naction=\"Label\"\nactionValue=\"2\"\ncondition=\"OR (to or cc,contains,list@example.org)\"\n");
			Write(Path.Combine(profile, "panacea.dat"), "// <!-- <mdb:mork:z v=\"1.4\"/> -->\n< <(a=c)> // (f=iso-8859-1)\n"
				+ "  (80=ns:msg:db:row:scope:folders:all)(81=ns:msg:db:table:kind:folders)(82=key)(84=totalMsgs)(8B=folderName)>\n\n"
				+ "<(90=" + profile + "/Mail/Local Folders/Inbox)(92=1A)(93=Inbox)>\n\n{1:^80 {(k^81:c)(s=9)}\n  [1(^82^90)(^84^92)(^8B^93)]}\n");
			string dst = Home("dst", "thunderbird", ".thunderbird", "Thunderbird 1.5.0.2");

			DetectStoreApply("Thunderbird", "1.5.0.2", src, dst);

			string applied = Profile(dst, ".thunderbird", 0);
			string prefs = File.ReadAllText(Path.Combine(applied, "prefs.js"));
			foreach (string pref in new[] { "mail.accountmanager.accounts\", \"account1,account2\"", "mail.account.account1.server\", \"server1\"",
				"mail.server.server1.hostname\", \"pop.example.com\"", "mail.server.server1.port\", 995)", "mail.identity.id1.useremail\", \"ann@example.com\"",
				"mail.identity.id1.smtpServer\", \"smtp1\"", "mail.smtpserver.smtp1.hostname\", \"smtp.example.com\"" })
				Assert.Contains("user_pref(\"" + pref, prefs);

			MorkFile book = new MorkFile(Path.Combine(applied, "abook.mab"));
			book.OpenRead();
			book.Read();
			System.Collections.Hashtable card = (System.Collections.Hashtable)((System.Collections.Hashtable)book.Tables["1:ns:addrbk:db:row:scope:card:all"])["1"];
			Assert.Equal(new[] { "Ann", "Lee", "ann@example.com", "x\u00e9" }, new[] { card["FirstName"], card["LastName"], card["PrimaryEmail"], card["MyColumn"] });

			string[] filters = File.ReadAllLines(Path.Combine(applied, "Mail/Local Folders/msgFilterRules.dat"));
			Assert.Equal(new[] { "version=\"8\"", "logging=\"yes\"", "name=\"Boss\"", "enabled=\"yes\"", "type=\"17\"", "action=\"Move to folder\"",
				"actionValue=\"mailbox://nobody@Local%20Folders/Boss\"", "action=\"Mark flagged\"", "actionValue=\"\"",
				"condition=\"AND (from,contains,boss@example.com) AND (subject,begins with,Urgent) \"", "name=\"Lists\"", "enabled=\"no\"", "type=\"1\"",
				"action=\"Label\"", "actionValue=\"2\"", "condition=\"OR (to or cc,contains,list@example.org) \"" }, filters);

			MozillaFolderSummaryFile summaries = new MozillaFolderSummaryFile(Path.Combine(applied, "panacea.dat"));
			summaries.Read();
			MozillaFolderSummary inbox = summaries.Summaries.Values.Cast<MozillaFolderSummary>().Single();
			Assert.Equal(new object[] { "Inbox", 26L }, new object[] { inbox.FolderName, inbox.TotalMsgs });
			Assert.StartsWith(dst + "/", inbox.FilePath);
		}
			[Fact]
		public void MozillaPreferencesBookmarksAndCookiesReachACleanHomeThroughTheProfileRegistry()
		{
			string src = Home("src", "mozilla", ".mozilla", "Mozilla 1.7.12, Copyright (c) 2003-2004 mozilla.org");
			string profile = Directory.CreateDirectory(Path.Combine(src, ".mozilla/default/ab12.slt")).FullName;
			File.WriteAllBytes(Path.Combine(src, ".mozilla/appreg"), AppReg(profile));
			Write(Path.Combine(profile, "prefs.js"), "user_pref(\"browser.startup.homepage\", \"http://start.example.com/\");\n");
			Write(Path.Combine(profile, "bookmarks.html"), "<DL><p>\n<DT><H3>Work</H3>\n<DL><p>\n<DT><A HREF=\"http://work.example.com/\">Work site</A>\n</DL><p>\n</DL><p>\n");
			Write(Path.Combine(profile, "cookies.txt"), "www.example.org\tFALSE\t/a\tTRUE\t1900000000\tid\t42\n");
			string dst = Home("dst", "mozilla", ".mozilla", "Mozilla 1.7.12, Copyright (c) 2003-2004 mozilla.org");
			string created = Path.Combine(dst, ".mozilla/default/cd34.slt");
			File.WriteAllBytes(Path.Combine(dst, "mozilla/appreg"), AppReg(created));
			Write(Path.Combine(dst, "mozilla/mozilla"), "#!/bin/sh\ncase \"$1\" in\n-v) echo \"Mozilla 1.7.12, Copyright (c) 2003-2004 mozilla.org\";;\n"
				+ "-CreateProfile) mkdir -p \"" + created + "\"; cp \"$HOME/mozilla/appreg\" \"$HOME/.mozilla/appreg\";;\nesac\n");

			DetectStoreApply("Mozilla", "1.7.12.0", src, dst);

			Assert.Contains("user_pref(\"browser.startup.homepage\", \"http://start.example.com/\");", File.ReadAllText(Path.Combine(created, "prefs.js")));
			BookmarkFinderMozilla bookmarks = new BookmarkFinderMozilla(null, created);
			bookmarks.FindBookmarks();
			Assert.Equal("/Work", bookmarks.Bookmarks.Single().Folder);
			Assert.Contains("www.example.org\tFALSE\t/a\tTRUE\t1900000000\tid\t42", File.ReadAllLines(Path.Combine(created, "cookies.txt")));
		}

		static PackageSetting Setting(string name, string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Setting Name='" + name + "'><Location Type='file' File='" + file + "' /></Setting>");
			return new PackageSetting(doc.DocumentElement, null);
		}

		/// <summary>
		/// Bookmarks and cookies through the processor's entry points from one profile into another:
		/// a folder name holding '/', nested folders, a cookie name with a space and one with an
		/// unreadable expiry; the target's own cookie stays.
		/// </summary>
		[Fact]
		public void ProcessorCarriesBookmarksAndCookiesBetweenProfiles()
		{
			string from = m_engine.Dir("from"), to = m_engine.Dir("to");
			Write(Path.Combine(from, "bookmarks.html"), "<DL><p>\n<DT><H3>A/B</H3>\n<DL><p>\n<DT><H3>Inner</H3>\n<DD>inner folder\n<DL><p>\n"
				+ "<DT><A HREF=\"http://in.example.com/\" ICON=\"http://in.example.com/i.ico\" WEB_PANEL=\"true\">In</A>\n</DL><p>\n</DL><p>\n"
				+ "<DT><A FEEDURL=\"http://feed.example.com/rss\">Feed</A>\n</DL><p>\n");
			Write(Path.Combine(from, "cookies.txt"), "# comment\n.a.example\tTRUE\t/\tFALSE\tnever\tmy name\tv 1\n");
			Write(Path.Combine(to, "cookies.txt"), "b.example\tFALSE\t/\tFALSE\t1800000000\tkeep\tyes\n");
			MozillaProcessor processor = new MozillaProcessor();
			XmlDocument doc = new XmlDocument();
			XmlElement stored = doc.AppendChild(doc.CreateElement("Firefox")) as XmlElement;
			foreach (string name in new[] { "Bookmarks", "Cookies" })
			{
				string file = name == "Bookmarks" ? "bookmarks.html" : "cookies.txt";
				ProcessorExtractOptions extract = new ProcessorExtractOptions(null, Setting(name, Path.Combine(from, file)), null, null, null, stored);
				ProcessorInsertOptions insert = new ProcessorInsertOptions(null, Setting(name, Path.Combine(to, file)), null, null, null, null);
				if (name == "Bookmarks") processor.BookmarksExtract(extract); else processor.CookiesExtract(extract);
				insert.theValues = (XmlElement)stored.SelectSingleNode(name);
				if (name == "Bookmarks") processor.BookmarksInsert(insert); else processor.CookiesInsert(insert);
			}

			BookmarkFinderMozilla bookmarks = new BookmarkFinderMozilla(null, to);
			bookmarks.FindBookmarks();
			Assert.Equal(new[] { "/", "/A\\B", "/A\\B/Inner" }, bookmarks.BookmarkFolderPaths);
			Assert.Equal("inner folder", bookmarks.BookmarkFolders.Single(f => f.FolderPath == "/A\\B/Inner").ExtraDescription);
			Bookmark inner = bookmarks.Bookmarks.Single(b => b.Description == "In");
			Assert.Equal(new object[] { "/A\\B/Inner", "http://in.example.com/i.ico", true }, new object[] { inner.Folder, inner.IconURL, inner.LoadInSidebar });
			Assert.Equal("http://feed.example.com/rss", bookmarks.Bookmarks.Single(b => b.Description == "Feed").RssFeedURL);
			Assert.Equal(new[] { "b.example\tFALSE\t/\tFALSE\t1800000000\tkeep\tyes", ".a.example\tTRUE\t/\tFALSE\t2147483647\tmy name\tv 1" },
				File.ReadAllLines(Path.Combine(to, "cookies.txt")));
		}
			static TransformOptions Permission(string file, string site, string value)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Setting Name='CookiePermission'><Location Type='file' File='" + file + "'>" + site + "</Location></Setting>");
			Tortaza.SymbolTable variables = new Tortaza.SymbolTable();
			variables.AddSymbol("executable", "/bin/true");
			return new TransformOptions(null, new PackageSetting(doc.DocumentElement, null), value, variables, null);
		}

		/// <summary>
		/// The first site permission written for a user replaces that user's file; only later ones
		/// append. The insert profile path starts each user afresh.
		/// </summary>
		[Fact]
		public void EachUsersFirstSitePermissionReplacesTheFile()
		{
			string first = Path.Combine(m_engine.Dir("u1"), "hostperm.1"), second = Write(Path.Combine(m_engine.Dir("u2"), "hostperm.1"), "host\tcookie\t1\told.example\n");
			MozillaTransform transform = new MozillaTransform();
			transform.FirefoxProfilePathInsert(Permission(first, "", ""));
			transform.HostpermDataInsert(Permission(first, "a.example", "1"));
			transform.HostpermDataInsert(Permission(first, "b.example", "2"));
			transform.FirefoxProfilePathInsert(Permission(second, "", ""));
			transform.HostpermDataInsert(Permission(second, "c.example", "2"));
			Assert.Equal(new[] { "host\tcookie\t1\ta.example", "host\tcookie\t2\tb.example" }, File.ReadAllLines(first));
			Assert.Equal(new[] { "host\tcookie\t2\tc.example" }, File.ReadAllLines(second));
		}
	}
}
