using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using BackEnd.Tests.Engine;
using Xunit;

namespace BackEnd.Tests.OpenOffice
{
	/// <summary>
	/// Stores OpenOffice.org settings from one home and applies them into another home that has the
	/// suite installed but no user folder, through bin/ProgressionDesktopLauncher.exe (run by the
	/// engine tests' runner). Each home gets an installation of its own: program/soffice, bootstraprc,
	/// version file, share/autocorr and the toolbar DTD.
	/// </summary>
	public class OpenOfficeTests : IDisposable
	{
		const string Oor = "http://openoffice.org/2001/registry";
		const string BlockList = "http://openoffice.org/2001/block-list";
		readonly EngineTests m_engine = new EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		static void Write(string path, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		static string Xcu(string name, string package, string body)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<oor:component-data xmlns:oor=\"" + Oor + "\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" oor:name=\"" +
				name + "\" oor:package=\"" + package + "\">" + body + "</oor:component-data>\n";
		}

		static string Prop(string name, string type, string value)
		{
			return "<prop oor:name=\"" + name + "\" oor:type=\"" + type + "\"><value>" + value + "</value></prop>";
		}

		/// <summary>An autocorrect archive: replacements "short=long", then the two exception lists.</summary>
		static void Acor(string path, string[] entries, string firstLetter, string twoCaps)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			{
				StringBuilder list = new StringBuilder();
				foreach (string entry in entries)
					list.Append("<block-list:block block-list:abbreviated-name=\"" + entry.Split('=')[0] + "\" block-list:name=\"" + entry.Split('=')[1] + "\"/>");
				Entry(zip, "DocumentList.xml", list.ToString());
				Entry(zip, "SentenceExceptList.xml", "<block-list:block block-list:abbreviated-name=\"" + firstLetter + "\"/>");
				Entry(zip, "WordExceptList.xml", "<block-list:block block-list:abbreviated-name=\"" + twoCaps + "\"/>");
			}
		}

		static void Entry(ZipArchive zip, string name, string blocks)
		{
			using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
				writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<block-list:block-list xmlns:block-list=\"" + BlockList + "\">" + blocks + "</block-list:block-list>");
		}

		/// <summary>A home with the suite installed under it; returns the home.</summary>
		string Home(string name, bool version2)
		{
			string home = m_engine.Dir(name);
			string suite = Path.Combine(home, version2 ? "OpenOffice.org2.0" : "OpenOffice.org1.1.4");
			Write(Path.Combine(suite, "program/soffice"), "#!/bin/sh\nexit 0\n");
			Write(Path.Combine(suite, "program/bootstraprc"), "[Bootstrap]\nBaseInstallation=$ORIGIN/..\nProductKey=OpenOffice.org " + (version2 ?
				"2.0\nUserInstallation=$SYSUSERCONFIG/.openoffice.org2\n" : "1.1.4\nUserInstallation=${$SYSUSERCONFIG/.sversionrc:Versions:OpenOffice.org 1.1.4}\n"));
			Write(Path.Combine(suite, version2 ? "program/versionrc" : "program/version.ini"), "[Version]\nProductMajor=" + (version2 ? "680" : "645") + "\n");
			Write(Path.Combine(suite, "share/dtd/officedocument/1_0/toolbar.dtd"), "<!ELEMENT toolbar:toolbar ANY>\n");
			Acor(Path.Combine(suite, "share/autocorr/acor_en-US.dat"), new string[] { "abotu=about" }, "etc.", "MHz");
			return home;
		}

		static string Toolbar(string items)
		{
			return "<!DOCTYPE toolbar:toolbar PUBLIC \"-//OpenOffice.org//DTD OfficeDocument 1.0//EN\" \"toolbar.dtd\">" +
				"<toolbar:toolbar xmlns:toolbar=\"http://openoffice.org/2001/toolbar\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">" + items + "</toolbar:toolbar>";
		}

		static XmlDocument Xml(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			return doc;
		}

		static string Value(XmlDocument xcu, string xpath)
		{
			XmlNamespaceManager ns = new XmlNamespaceManager(xcu.NameTable);
			ns.AddNamespace("oor", Oor);
			return xcu.SelectSingleNode(xpath, ns).InnerText;
		}

		/// <summary>Detects in the source home, checks what was found, stores and applies into the destination.</summary>
		void StoreAndApply(string source, string destination, string major)
		{
			string detected = Path.Combine(source, "detected.xml"), pnp = Path.Combine(source, "oo.pnp"), output;
			Assert.Equal(0, m_engine.Run(source, out output, "--detect", "--detect-results=" + detected));
			XmlDocument template = Xml(detected);
			XmlNode paths = template.SelectSingleNode("//Package[@Name='OpenOffice.org Writer']/NeutralizerInformation/Paths");
			Assert.Equal(major, paths.SelectSingleNode("Path[@Key='major']").InnerText);
			Assert.EndsWith("/program/bootstraprc", paths.SelectSingleNode("Path[@Key='bootstrapfile']").InnerText);
			foreach (XmlNode other in template.SelectNodes("//Package[NeutralizerInformation and @Name!='OpenOffice.org Writer']"))
				other.ParentNode.RemoveChild(other);
			template.Save(detected);

			Assert.Equal(0, m_engine.Run(source, out output, "--store", "--file=" + pnp, "--template=" + detected));
			Assert.Equal(0, m_engine.Run(destination, out output, "--apply", "--file=" + pnp, "--template=" + detected));
		}

		[Fact]
		public void RegistryValuesAndOneOneToolbarsGoIntoTheOtherUsersFolder()
		{
			string source = Home("home", false), destination = Home("home2", false);
			Write(Path.Combine(source, ".sversionrc"), "[Versions]\nOpenOffice.org 1.1.4=file://" + source + "/OpenOffice.org1.1.4\n");
			string registry = Path.Combine(source, "OpenOffice.org1.1.4/user/registry/data/org/openoffice");
			Write(Path.Combine(registry, "Office/Common.xcu"), Xcu("Common", "org.openoffice.Office",
				"<node oor:name=\"Save\"><node oor:name=\"Document\">" + Prop("AutoSave", "xs:boolean", "false") + Prop("AutoSaveTimeIntervall", "xs:int", "25") +
				"</node></node><node oor:name=\"Path\"><node oor:name=\"Current\">" + Prop("Work", "xs:string", "file://" + source + "/My%20Documents") + "</node></node>"));
			Write(Path.Combine(registry, "UserProfile.xcu"), Xcu("UserProfile", "org.openoffice", "<node oor:name=\"Data\">" + Prop("givenname", "xs:string", "Grace &amp; Co") + "</node>"));
			Write(Path.Combine(source, "OpenOffice.org1.1.4/user/config/soffice.cfg/functionbar.xml"),
				Toolbar("<toolbar:toolbaritem xlink:href=\"slot:5501\"/><toolbar:toolbaritem xlink:href=\"slot:10015\" toolbar:width=\"41\"/>"));

			StoreAndApply(source, destination, "1");

			// no .sversionrc in the destination: its user folder is made beside the suite's name
			string applied = Path.Combine(destination, ".OpenOffice.org1.1.4/user/registry/data/org/openoffice");
			XmlDocument common = Xml(Path.Combine(applied, "Office/Common.xcu"));
			Assert.Equal("false", Value(common, "//node[@oor:name='Document']/prop[@oor:name='AutoSave']/value"));
			Assert.Equal("xs:int", Value(common, "//prop[@oor:name='AutoSaveTimeIntervall']/@oor:type"));
			Assert.Equal("25", Value(common, "//prop[@oor:name='AutoSaveTimeIntervall']/value"));
			Assert.Equal("file://" + destination + "/My%20Documents", Value(common, "//node[@oor:name='Current']/prop[@oor:name='Work']/value"));
			XmlDocument profile = Xml(Path.Combine(applied, "UserProfile.xcu"));
			Assert.Equal("org.openoffice", Value(profile, "/oor:component-data/@oor:package"));
			Assert.Equal("Grace & Co", Value(profile, "//prop[@oor:name='givenname']/value"));
			string toolbar = File.ReadAllText(Path.Combine(destination, ".OpenOffice.org1.1.4/user/config/soffice.cfg/functionbar.xml"));
			Assert.Matches("href=\"slot:5501\" />\\s*<toolbar:toolbaritem xlink:href=\"slot:10015\" toolbar:width=\"41\" />", toolbar);
		}

		[Fact]
		public void ProcessorsCarryAutoCorrectDictionariesRecentFilesTemplateSortListsAndToolbars()
		{
			string source = Home("home", true), destination = Home("home2", true);
			string user = Path.Combine(source, ".openoffice.org2/user"), registry = Path.Combine(user, "registry/data/org/openoffice/Office");
			Write(Path.Combine(registry, "Common.xcu"), Xcu("Common", "org.openoffice.Office", "<node oor:name=\"History\"><node oor:name=\"PickList\"><node oor:name=\"p0\">" +
				Prop("URL", "xs:string", "file://" + source + "/R&amp;D.odt") + Prop("Title", "xs:string", "letter") + "</node></node></node>"));
			Write(Path.Combine(registry, "Linguistic.xcu"), Xcu("Linguistic", "org.openoffice.Office",
				"<node oor:name=\"General\"><node oor:name=\"DictionaryList\">" + Prop("ActiveDictionaries", "oor:string-list", "mine.dic IgnoreAllList") + "</node></node>"));
			Write(Path.Combine(registry, "Calc.xcu"), Xcu("Calc", "org.openoffice.Office", "<node oor:name=\"SortList\">" + Prop("List", "oor:string-list", "Alpha,Beta Red,Green") + "</node>"));
			Acor(Path.Combine(user, "autocorr/acor_en-US.dat"), new string[] { "Teh=The", "ACN=Acme Corp" }, "Abbr.", "CDs");
			Directory.CreateDirectory(Path.Combine(user, "wordbook"));
			using (BinaryWriter dic = new BinaryWriter(File.Create(Path.Combine(user, "wordbook/mine.dic"))))
			{
				dic.Write((short)6);
				dic.Write("WBSWG6".ToCharArray());
				dic.Write((short)1033);
				dic.Write((byte)0);
				foreach (string word in new string[] { "Mono", "Xunit" })
				{
					dic.Write((short)word.Length);
					dic.Write(word.ToCharArray());
				}
			}
			Write(Path.Combine(user, "config/soffice.cfg/modules/swriter/toolbar/standardbar.xml"),
				Toolbar("<toolbar:toolbaritem xlink:href=\".uno:Open\"/><toolbar:toolbarseparator/><toolbar:toolbaritem xlink:href=\".uno:Bold\" toolbar:visible=\"false\"/>"));
			Write(Path.Combine(user, "template/mine.stw"), "stw");
			Write(Path.Combine(user, "registry/data/org/openoffice/Setup.xcu"), Xcu("Setup", "org.openoffice", "<node oor:name=\"Office\"><node oor:name=\"Factories\">" +
				"<node oor:name=\"com.sun.star.text.TextDocument\">" + Prop("ooSetupFactoryTemplateFile", "xs:string", "$(user)/template/mine.stw") + "</node></node></node>"));

			StoreAndApply(source, destination, "2");

			string applied = Path.Combine(destination, ".openoffice.org2/user");
			string unpacked = Path.Combine(destination, "acor");
			ZipFile.ExtractToDirectory(Path.Combine(applied, "autocorr/acor_en-US.dat"), unpacked);
			XmlDocument entries = Xml(Path.Combine(unpacked, "DocumentList.xml"));
			XmlNamespaceManager ns = new XmlNamespaceManager(entries.NameTable);
			ns.AddNamespace("block-list", BlockList);
			Assert.Equal("The", entries.SelectSingleNode("//block-list:block[@block-list:abbreviated-name='Teh']/@block-list:name", ns).Value);
			Assert.Equal("Acme Corp", entries.SelectSingleNode("//block-list:block[@block-list:abbreviated-name='ACN']/@block-list:name", ns).Value);
			Assert.NotNull(entries.SelectSingleNode("//block-list:block[@block-list:abbreviated-name='abotu']", ns));
			Assert.Contains("abbreviated-name=\"Abbr.\"", File.ReadAllText(Path.Combine(unpacked, "SentenceExceptList.xml")));
			Assert.Contains("abbreviated-name=\"CDs\"", File.ReadAllText(Path.Combine(unpacked, "WordExceptList.xml")));

			string appliedRegistry = Path.Combine(applied, "registry/data/org/openoffice/Office");
			Assert.StartsWith("mine.dic:", Value(Xml(Path.Combine(appliedRegistry, "Linguistic.xcu")), "//prop[@oor:name='ActiveDictionaries']/value"));
			byte[] words = File.ReadAllBytes(Path.Combine(applied, "wordbook/mine.dic"));
			Assert.Equal(File.ReadAllBytes(Path.Combine(user, "wordbook/mine.dic")), words);
			Assert.Equal(destination + "/R&D.odt", Value(Xml(Path.Combine(appliedRegistry, "Common.xcu")), "//node[@oor:name='PickList']/node[@oor:name='p0']/prop[@oor:name='URL']/value"));
			string[] lists = Value(Xml(Path.Combine(appliedRegistry, "Calc.xcu")), "//prop[@oor:name='List']/value").Split(' ');
			Assert.Equal(new string[] { "Alpha,Beta", "Red,Green" }, new string[] { lists[0], lists[1] });
			Assert.Equal(6, lists.Length);

			Assert.Equal("stw", File.ReadAllText(Path.Combine(applied, "template/Default.stw")));
			Assert.Equal("$(user)/template/Default.stw", Value(Xml(Path.Combine(applied, "registry/data/org/openoffice/Setup.xcu")), "//prop[@oor:name='ooSetupFactoryTemplateFile']/value"));
			string toolbar = File.ReadAllText(Path.Combine(applied, "config/soffice.cfg/modules/swriter/toolbar/standardbar.xml"));
			Assert.Matches("href=\".uno:Open\" />\\s*<toolbar:toolbarseparator />\\s*<toolbar:toolbaritem xlink:href=\".uno:Bold\" toolbar:visible=\"false\"", toolbar);
		}
	}
}
