using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Tortaza;
using Xunit;

namespace BackEndTests.Tortaza
{
	public interface ITortazaTestPlugin
	{
		string Echo(string text);
	}

	public class TortazaTestPlugin : ITortazaTestPlugin
	{
		public string Echo(string text) { return "echo " + text; }
	}

	public class Record
	{
		/// <summary>
		/// AutoXmlSerializer writes private fields marked with XmlElement; the last test
		/// round-trips them.
		/// </summary>
		[XmlElement(ElementName = "Folder")]
		private CaseInsensitiveString m_folder;
		[XmlElement(ElementName = "Filter")]
		private Record[] m_children;
		/// <summary>
		/// A public field with no attribute round-trips as well.
		/// </summary>
		public int Count;

		public Record() { }
		public Record(string folder, Record[] children) { m_folder = folder; m_children = children; }
		public string Folder { get { return m_folder; } }
		public Record[] Children { get { return m_children; } }
	}

	public class TortazaTests : IDisposable
	{
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "BackEndTestsTortaza" + Guid.NewGuid().ToString("N"));

		public TortazaTests() { Directory.CreateDirectory(m_dir); }
		public void Dispose() { Directory.Delete(m_dir, true); }

		[Fact]
		public void CaseInsensitiveStringComparesAndHashesWithoutCase()
		{
			CaseInsensitiveString a = "Program Files";
			Assert.True(a == "PROGRAM FILES");
			Assert.True(a != "Program");
			Assert.True(a.Equals("program files"));
			Assert.Equal(a.GetHashCode(), new CaseInsensitiveString("pROGRAM fILES").GetHashCode());
			// A non-null value is never equal to null, while two nulls are equal.
			Assert.False(a == null);
			CaseInsensitiveString none = null;
			Assert.True(none == null);
			Assert.True(a.StartsWith("PROGRAM"));
			// 'f' matches the 'F' of "Program Files" at index 8.
			Assert.Equal(8, a.IndexOf('f'));

			// Keys ignore case, whether they are plain strings or CaseInsensitiveString.
			Hashtable table = new CaseInsensitiveHashtable();
			table["Application"] = 1;
			Assert.Equal(1, table["APPLICATION"]);
			Assert.Equal(1, table[new CaseInsensitiveString("application")]);
		}

		[Fact]
		public void ArgumentsReadSwitchesValuesAndQuotes()
		{
			// "--store" with no value reads as empty, the quotes around the value are stripped,
			// names ignore case, and "stray" without "--" is not a parameter.
			Arguments args = new Arguments(new[] { "--store", "--FILE=\"/tmp/a b.pnp\"", "--a=b", "stray" });
			Assert.True(args.HasParameter("store"));
			Assert.Equal(string.Empty, args["store"]);
			Assert.Equal("/tmp/a b.pnp", args["file"]);
			Assert.Equal("b", args[new CaseInsensitiveString("A")]);
			Assert.Null(args["stray"]);
			Assert.Null(args["template"]);

			ArgumentHolder all = new ArgumentHolder();
			all.Add(args);
			all.Add(new Arguments(new[] { "--a=later", "--log=x.xml" }));
			// For a name that appears twice, the first Arguments added wins: "b", not "later".
			Assert.Equal("b", all["a"]);
			Assert.Equal("x.xml", all["log"]);
			Assert.False(new ArgumentHolder().HasParameters());
		}

		[Fact]
		public void SymbolTableExpandsSymbolsIgnoringCase()
		{
			SymbolTable symbols = new SymbolTable();
			symbols["AppData"] = "/home/u/.config";
			symbols["Name"] = "Tom";
			Assert.Equal("/home/u/.config/Tom/x", symbols.ReplaceSymbols("%APPDATA%/%name%/x"));
			Assert.Equal("/home/u/.config", symbols.GetSymbol("%appdata%"));
			// An unknown symbol is left as typed.
			Assert.Equal("%Missing%/y", symbols.ReplaceSymbols("%Missing%/y"));
		}

		[Fact]
		public void LogKeepsGroupsLevelsAndFatalErrorsThroughSaveAndLoad()
		{
			Log log = new Log();
			log.BeginGroup("Store", Log.LogLevel.LowLevel);
			log.LogItem("copied", Log.LogLevel.TERSE);
			// An ERROR with a fatal code is what makes HasFatalErrors true after reload.
			log.LogItem("disk full", Log.LogLevel.ERROR, Log.FatalErrorCode.OutOfDiskSpace);
			log.EndGroup();
			log.LogItem("warned", Log.LogLevel.WARN);
			string path = Path.Combine(m_dir, "log.xml");
			log.Save(path);

			Log loaded = new Log(path);
			Assert.True(loaded.HasErrors);
			Assert.True(loaded.HasFatalErrors);
			loaded.LogItem("after load");
			ILogItem[] entries = loaded.GetEntries();
			// Only top-level entries are listed: the group, not its items. An item added after
			// loading is appended.
			Assert.Equal(new[] { "Store", "warned", "after load" }, Array.ConvertAll(entries, e => e.Name));
			Assert.Equal(Log.LogLevel.LowLevel, entries[0].Level);
			// WARN and Warning are the same level.
			Assert.Equal(Log.LogLevel.Warning, entries[1].Level);
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(loaded.OuterXml);
			// The fatal item is the second item inside the group.
			Assert.Equal("OutOfDiskSpace", xml.SelectSingleNode("/Log/Group/Item[2]/@FatalErrorCode").Value);

			Log clean = new Log();
			// A Warning alone counts as neither an error nor a fatal error.
			clean.LogItem("fine", Log.LogLevel.Warning);
			Assert.False(clean.HasErrors);
			Assert.False(clean.HasFatalErrors);
		}

		[Fact]
		public void IniDocumentReadsAndWrites()
		{
			string path = Path.Combine(m_dir, "profiles.ini");
			// "bare line" has no '=', so it becomes an item with a null Value at index 2, and
			// GetKeys lists only Name and Path. The spaces around '=' are trimmed.
			File.WriteAllText(path, "; comment\n[General]\nStartWithLastProfile=1\n\n[Profile0]\nName=default\nPath = Profiles/abc.default\nbare line\n");

			IniDocument ini = new IniDocument(path, IniFileType.StandardCaseInsensitive);
			Assert.True(ini.Sections.ContainsSection("profile0"));
			IniSection profile = ini.Sections["PROFILE0"];
			Assert.Equal("Profiles/abc.default", profile.GetValue("path"));
			Assert.Equal(new[] { "Name", "Path" }, profile.GetKeys());
			Assert.Null(profile.GetItem(2).Value);
			Assert.Null(profile.GetValue("IsRelative"));

			profile.SetValue("IsRelative", "1");
			IniSection added = new IniSection("Profile1");
			ini.Sections.Add(added);
			added.SetValue("Name", "second");
			// The comment line survives the save.
			ini.Save(path);

			IniDocument again = new IniDocument(path);
			Assert.Equal("1", again.Sections["Profile0"].GetValue("IsRelative"));
			Assert.Equal("second", again.Sections["Profile1"].GetValue("Name"));
			Assert.Equal("default", again.Sections["Profile0"].GetValue("Name"));
			Assert.Contains("; comment", File.ReadAllText(path));

			File.WriteAllText(path, "[Desktop Entry]\nName=x\n");
			IniDocument kde = new IniDocument(path, IniFileType.KDECaseSensitive);
			// The KDE type makes section and key names case-sensitive.
			Assert.False(kde.Sections.ContainsSection("desktop entry"));
			Assert.False(kde.Sections["Desktop Entry"].Contains("name"));
			// A backslash splits the section from the key.
			Assert.Equal("Section", IniPath.GetRoot(@"Section\Key"));
			Assert.Equal("Key", IniPath.GetLeaf(@"Section\Key"));
		}

		[Fact]
		public void SettingsConverterFollowsItsRules()
		{
			Assert.False(SettingsConverter.ConvertToBool("FALSE"));
			// "F" counts as false, but "00" counts as true.
			Assert.False(SettingsConverter.ConvertToBool("F"));
			Assert.True(SettingsConverter.ConvertToBool("00"));
			Assert.Equal("true", SettingsConverter.ConvertToString(true));
			Assert.Equal(31, SettingsConverter.ConvertToNumber("0x1F"));
			// "1e5" is read as hex: 0x1e5 = 256 + 224 + 5 = 485.
			Assert.Equal(485, SettingsConverter.ConvertToNumber("1e5"));
			Assert.Equal(-5, SettingsConverter.ConvertToNumber("-5"));
			Color back = ColorConversion.XMLToColor(SettingsConverter.ConvertToString(ColorConversion.WebStringToColor("#ff8000")));
			Assert.Equal("#ff8000", ColorConversion.ColorToWebString(back));
			// In a BGR int the low byte is red, so 0xFF is pure red.
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColorConversion.BGRIntToColor(0xFF).ToArgb());
		}

		[Fact]
		public void RegistryKeyExWritesAndReadsOwnKey()
		{
			string name = @"Software\BackEndTestsTortaza" + Guid.NewGuid().ToString("N");
			RegistryKeyEx key = RegistryEx.CurrentUser.CreateSubKey(name);
			try
			{
				key.SetValue("Empty", string.Empty);
				key.SetValue("Number", 5);
				// A null value is still written, so three values are counted below.
				key.SetValue("Missing", null);
				RegistryKeyEx reopened = RegistryEx.CurrentUser.OpenSubKey(name);
				Assert.Equal(string.Empty, reopened.GetValue("Empty"));
				Assert.Equal(5, reopened.GetValue("Number"));
				// A null value is written as a zero-length REG_SZ, which reads back empty.
				Assert.Equal(string.Empty, reopened.GetValue("Missing"));
				Assert.Equal(3, reopened.ValueCount);
				reopened.Close();
			}
			finally
			{
				key.Close();
				// The key is deleted in finally, so it does not stay behind when an assert fails.
				RegistryEx.CurrentUser.DeleteSubKeyTree(name);
			}
			Assert.Null(RegistryEx.CurrentUser.OpenSubKey(name));
		}

		[Fact]
		public void PluginManagerFindsClassByInterfaceName()
		{
			string iface = typeof(ITortazaTestPlugin).FullName;
			// Finds classes by the full name of the interface they implement; exactly one does
			// here.
			object[] plugins = PluginManager.Instance.GetPlugins(iface);
			Assert.Single(plugins);
			Assert.Equal(typeof(TortazaTestPlugin).FullName, plugins[0].GetType().FullName);
			// Both "BackEnd.Tests.dll" and "BackEnd.Tests" name this assembly, and the same
			// instance comes back each time.
			Assert.Same(plugins[0], PluginManager.Instance.GetPlugin("BackEnd.Tests.dll", iface));
			Assert.Equal("echo hi", PluginManager.Instance.InvokePluginMethod("BackEnd.Tests", iface, "Echo", "hi"));
			// An unknown plugin gives null rather than throwing.
			Assert.Null(PluginManager.Instance.GetPlugin("NoSuchPlugin", iface));
		}

		[Fact]
		public void AutoXmlSerializerRoundTripsPrivateXmlElementFields()
		{
			XmlDocument xml = new XmlDocument();
			Record record = new Record("Docs", new[] { new Record(".txt", null), new Record(".doc", null) });
			record.Count = 2;
			// The root element takes the class name, and the child array becomes repeated Filter
			// elements, each with a Folder.
			XmlElement element = AutoXmlSerializer.Serialize(record, xml, true);
			Assert.Equal("Record", element.Name);
			Assert.Equal(2, element.SelectNodes("Filter/Folder").Count);

			Record back = (Record)AutoXmlSerializer.Deserialize(typeof(Record), xml, true);
			Assert.Equal("Docs", back.Folder);
			Assert.Equal(2, back.Count);
			Assert.Equal(".doc", back.Children[1].Folder);
		}
	}
}
