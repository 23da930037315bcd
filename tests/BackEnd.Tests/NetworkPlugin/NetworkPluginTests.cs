using System;
using System.IO;
using System.Xml;
using Tortaza;
using Xunit;

namespace BackEnd.Tests.Network
{
	public class NetworkPluginTests : IDisposable
	{
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		void Run(string home, params string[] args)
		{
			string output;
			// A non-zero exit fails the test.
			Assert.Equal(0, m_engine.Run(home, out output, args));
		}

		/// <summary>A home whose own dial-up phonebook holds the given text.</summary>
		string Home(string name, string phonebook)
		{
			string home = m_engine.Dir(name);
			File.WriteAllText(Path.Combine(m_engine.Dir(name + "/.config/Microsoft/Network/Connections/Pbk"), "rasphone.pbk"), phonebook);
			return home;
		}

		/// <summary>
		/// Phonebook keys such as PhoneNumber repeat within a section, so every item with the key
		/// is collected, in file order.
		/// </summary>
		static string[] Values(IniSection section, string key)
		{
			var values = new System.Collections.Generic.List<string>();
			for (int i = 0; i < section.ItemCount; i++)
				if (section.GetItem(i).Name == key)
					values.Add(section.GetItem(i).Value);
			return values.ToArray();
		}

		[Fact]
		public void PhonebookEntriesAndComputerNameGoThroughStoreAndApply()
		{
			// Office has three PhoneNumber lines; all of them must survive apply, in order.
			string home = Home("home", "[Office]\nMEDIA=rastapi\nPhoneNumber=5551000\nPhoneNumber=5551001\nPhoneNumber=5551002\nIpAddress=10.0.0.5\n" +
				"[Home ISP]\nAreaCode=212\nPhoneNumber=5552000\nPhoneNumber=5552001\n");
			// The destination's own entry must still be there after apply, so apply adds entries
			// rather than replacing the file.
			string home2 = Home("home2", "[Mine]\nPhoneNumber=5559999\n");
			string template = Path.Combine(m_engine.Dir("t"), "t.xml"), pnp = Path.Combine(m_engine.Dir("t"), "p.pnp");
			File.WriteAllText(template, "<Template><Version>1.0</Version><Users><User Name=\"*\"><Migrate>true</Migrate></User></Users>" +
				"<Packages><Package Name=\"System\"><Package Name=\"Network\"><Package Name=\"Dial-Up Networking\"><Migrate>true</Migrate></Package>" +
				"<Package Name=\"Network Settings\"><Migrate>true</Migrate><Features><Feature Name=\"Computer Name\" Type=\"boolean\">true</Feature>" +
				"</Features></Package></Package></Package></Packages></Template>");
			Run(home, "--store", "--file=" + pnp, "--template=" + template);

			// the destination is another machine: the stored name and workgroup are changed in the package
			string stream = Environment.UserName + "/Network.xml";
			using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(pnp))
			{
				XmlDocument settings = new XmlDocument();
				using (Stream entry = zip[stream].OpenReader())
					settings.Load(entry);
				// Changes the stored computer name and adds a workgroup, so apply must use the
				// package's values.
				XmlElement name = (XmlElement)settings.SelectSingleNode("/Network/NetworkSettings/NameAndMembership");
				name.SelectSingleNode("ComputerName").InnerText = "netbox2";
				name.AppendChild(settings.CreateElement("DomainName")).InnerText = "OFFICE";
				// UpdateEntry replaces the entry's content, and Save writes the archive back
				// before apply reads it.
				zip.UpdateEntry(stream, settings.OuterXml);
				zip.Save();
			}
			Run(home2, "--apply", "--file=" + pnp, "--template=" + template);

			IniSectionCollection phonebook = new IniDocument(Path.Combine(home2, ".config/Microsoft/Network/Connections/Pbk/rasphone.pbk")).Sections;
			Assert.Equal(new[] { "5559999" }, Values(phonebook["Mine"], "PhoneNumber"));
			Assert.Equal(new[] { "5551000", "5551001", "5551002" }, Values(phonebook["Office"], "PhoneNumber"));
			Assert.Equal("10.0.0.5", phonebook["Office"].GetValue("IpAddress"));
			Assert.Equal(new[] { "5552000", "5552001" }, Values(phonebook["Home ISP"], "PhoneNumber"));
			Assert.Equal("212", phonebook["Home ISP"].GetValue("AreaCode"));

			// the stand-in keeps the name and workgroup set in the destination user's registry
			XmlDocument computer = new XmlDocument();
			computer.Load(Path.Combine(home2, ".mono/registry/CurrentUser/software/tortazapinvokestandin/computer/values.xml"));
			Assert.Equal("netbox2", computer.SelectSingleNode("//value[@name='PhysicalDnsHostname']").InnerText);
			Assert.Equal("OFFICE", computer.SelectSingleNode("//value[@name='DomainName']").InnerText);
		}

		/// <summary>A registry key as Mono keeps it (a lower-cased folder with values.xml) under the given root.</summary>
		static string Seed(string root, string key, string values)
		{
			// Mono keeps registry key folders lower-cased, so "Shares" and "shares" are the same
			// key.
			string dir = Directory.CreateDirectory(Path.Combine(root, key.ToLowerInvariant())).FullName;
			File.WriteAllText(Path.Combine(dir, "values.xml"), "<values>" + values + "</values>");
			return Path.Combine(dir, "values.xml");
		}

		static string Value(string file, string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			// String-array values are one <string> child per element and are joined with "\n";
			// other values are read as their text.
			XmlNode value = doc.SelectSingleNode("/values/value[@name='" + name + "']");
			if (value.SelectSingleNode("string") == null)
				return value.InnerText;
			var lines = new System.Collections.Generic.List<string>();
			foreach (XmlNode line in value.SelectNodes("string"))
				lines.Add(line.InnerText);
			return string.Join("\n", lines);
		}

		[Fact]
		public void ShareAndDriveMappingGoThroughStoreAndApply()
		{
			string home = m_engine.Dir("home"), home2 = m_engine.Dir("home2"), team = m_engine.Dir("home/Team");
			// The machine registry lives outside both homes, so source and destination share it.
			string lanman = Path.Combine(m_engine.Dir("reg"), "LocalMachine/system/currentcontrolset/services/lanmanserver");
			string shares = Seed(lanman, "shares", "<value name=\"Team\" type=\"string-array\"><string>CSCFlags=0</string><string>MaxUses=10</string>" +
				"<string>Path=" + team + "</string><string>Permissions=0</string><string>Remark=12 desks</string><string>Type=0</string></value>");
			// The security value must come back unchanged.
			Seed(lanman, "shares/security", "<value name=\"Team\" type=\"bytearray\">AQI=</value>");
			Seed(Path.Combine(home, ".mono/registry/CurrentUser"), "network/q", "<value name=\"RemotePath\" type=\"string\">\\\\server\\team</value>");
			string template = Path.Combine(m_engine.Dir("t"), "t.xml"), pnp = Path.Combine(m_engine.Dir("t"), "s.pnp");
			File.WriteAllText(template, "<Template><Version>1.0</Version><Users><User Name=\"*\"><Migrate>true</Migrate></User></Users>" +
				"<Packages><Package Name=\"System\"><Package Name=\"Network\"><Package Name=\"Network Settings\"><Migrate>true</Migrate>" +
				"</Package></Package></Package></Packages></Template>");
			Run(home, "--store", "--file=" + pnp, "--template=" + template);

			// the destination machine (sharing the machine registry here) has not the share
			File.Delete(shares);
			File.Delete(Path.Combine(lanman, "shares/security/values.xml"));
			Run(home2, "--apply", "--file=" + pnp, "--template=" + template);

			// the shared folder moves to the same place in the destination user's home
			string team2 = Path.Combine(home2, "Team");
			Assert.True(Directory.Exists(team2));
			Assert.Equal("CSCFlags=0\nMaxUses=10\nPath=" + team2 + "\nPermissions=0\nRemark=12 desks\nType=0\n", Value(shares, "Team"));
			Assert.Equal("AQI=", Value(Path.Combine(lanman, "shares/security/values.xml"), "Team"));
			Assert.Equal(@"\\server\team", Value(Path.Combine(home2, ".mono/registry/CurrentUser/network/q/values.xml"), "RemotePath"));
			// the stand-in keeps the drive connected for good
			Assert.Equal(@"\\server\team", Value(Path.Combine(home2, ".mono/registry/CurrentUser/software/tortazapinvokestandin/network/q/values.xml"), "RemotePath"));
		}
	}
}
