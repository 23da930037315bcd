using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using NetworkPlugin;
using Paths;
using Progression;
using SettingsPackageLib;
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
			Assert.Equal(0, m_engine.Run(home, out output, args));
		}

		/// <summary>A home whose own dial-up phonebook holds the given text.</summary>
		string Home(string name, string phonebook)
		{
			string home = m_engine.Dir(name);
			File.WriteAllText(Path.Combine(m_engine.Dir(name + "/.config/Microsoft/Network/Connections/Pbk"), "rasphone.pbk"), phonebook);
			return home;
		}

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
			string home = Home("home", "[Office]\nMEDIA=rastapi\nPhoneNumber=5551000\nPhoneNumber=5551001\nPhoneNumber=5551002\nIpAddress=10.0.0.5\n" +
				"[Home ISP]\nAreaCode=212\nPhoneNumber=5552000\nPhoneNumber=5552001\n");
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
				XmlElement name = (XmlElement)settings.SelectSingleNode("/Network/NetworkSettings/NameAndMembership");
				name.SelectSingleNode("ComputerName").InnerText = "netbox2";
				name.AppendChild(settings.CreateElement("DomainName")).InnerText = "OFFICE";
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

		/// <summary>
		/// RegistryAccessor reads and writes no registry off Windows, so the share's registry values are handed to the
		/// processor here as the accessor gives them on Windows, and the mapping's key as a KeyTree.
		/// </summary>
		[Fact]
		public void ShareFolderAndDriveMappingAreApplied()
		{
			string source = m_engine.Dir("src/Team"), target = Path.Combine(m_engine.Dir("dst"), "Team"), package = Path.Combine(m_engine.Dir("t"), "s.pnp");
			XmlDocument doc = new XmlDocument();
			XmlElement parent = (XmlElement)doc.AppendChild(doc.CreateElement("NetworkSettings"));
			PackageSetting setting = new PackageSetting(doc.CreateElement("Setting"), null);
			setting.Name = "Team";
			NetworkProcessor processor = new NetworkProcessor();
			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.OpenWrite();
			string[] share = { "CSCFlags=0", "MaxUses=10", "Path=" + source, "Permissions=0", "Remark=12 desks", "Type=0" };
			processor.SharePointExtract(new ProcessorExtractOptions(null, setting, pnp, new object[] { share, new byte[] { 1, 2 } }, new SymbolTable(), parent));
			pnp.Close();
			Assert.Equal("String", parent.SelectSingleNode("Team/Remark/@Type").Value);

			pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			StringDictionary folders = new StringDictionary();
			folders[source] = target;
			object[] values = processor.SharePointInsert(new ProcessorInsertOptions(null, setting, pnp, (XmlElement)parent.SelectSingleNode("Team"),
				new SymbolTable(), new PathDictionary(new StringDictionary(), folders, null)));
			pnp.Close();
			Assert.True(Directory.Exists(target));
			Assert.Equal("CSCFlags=0\nMaxUses=10\nPath=" + target + "\nPermissions=0\nRemark=12 desks\nType=0\n", values[0]);
			Assert.Equal(SettingsConverter.ConvertToString(new byte[] { 1, 2 }), values[1]);

			string key = @"Software\TortazaPInvokeStandIn\Network\Q";
			KeyTree drive = new KeyTree("Q");
			drive.AddValue("RemotePath", @"\\server\team");
			SymbolTable variables = new SymbolTable();
			variables.AddSymbol("CurrentUser", "bob");
			variables.AddSymbol("UserName", "alice");
			try
			{
				// another user's mapping is left alone; the current user's is connected for good
				processor.ConnectThisMappedDriveInsert(new TransformOptions(null, null, drive, variables, new PathDictionary()));
				Assert.Null(Registry.CurrentUser.OpenSubKey(key));
				variables.AddSymbol("UserName", "bob");
				processor.ConnectThisMappedDriveInsert(new TransformOptions(null, null, drive, variables, new PathDictionary()));
				using (RegistryKey mapping = Registry.CurrentUser.OpenSubKey(key))
					Assert.Equal(@"\\server\team", mapping.GetValue("RemotePath"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(key, false);
			}
		}
	}
}
