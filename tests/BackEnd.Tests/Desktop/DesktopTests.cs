using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Tortaza.PInvoke.Structs;
using Xunit;

namespace BackEnd.Tests.Desktop
{
	/// <summary>
	/// The Desktop package through the launcher: --store in one profile, --apply in another. Machine
	/// state (system parameters, colours, spooler) is the TortazaPInvokeLib stand-in's, kept in each
	/// profile's Mono registry (HOME/.mono/registry) under Software\TortazaPInvokeStandIn.
	/// </summary>
	public class DesktopTests : IDisposable
	{
		/// <summary>
		/// This gives the temp root, Run and Dir; disposing it deletes the root and every profile
		/// under it.
		/// </summary>
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		const string SelectDesktop = "<Packages><Package Name=\"System\"><Package Name=\"System\"><Package Name=\"Desktop\"><Migrate>true</Migrate>" +
			"</Package></Package></Package></Packages>";

		string Template(string selection)
		{
			string template = Path.Combine(m_engine.Dir("t"), "template.xml");
			File.WriteAllText(template, "<Template><Version>1.0</Version><Users><User Name=\"*\"><Migrate>true</Migrate></User></Users>" + selection + "</Template>");
			return template;
		}

		string StoreAndApply(string from, string to, string selection)
		{
			string pnp = Path.Combine(m_engine.Dir("t"), "d.pnp"), template = Template(selection), output;
			string log = Path.Combine(m_engine.Dir("t"), "apply.log");
			Assert.Equal(0, m_engine.Run(from, out output, "--store", "--file=" + pnp, "--template=" + template));
			if (to != null)
				Assert.Equal(0, m_engine.Run(to, out output, "--apply", "--file=" + pnp, "--template=" + template, "--log=" + log));
			// With no target only --store runs and the package path is returned; otherwise the
			// apply log is.
			return to == null ? pnp : File.ReadAllText(log);
		}

		// A stand-in key of a profile, written as Mono keeps it: a folder (lower-cased) with values.xml.
		static void Seed(string home, string key, string values, string root = "software/tortazapinvokestandin")
		{
			string dir = Directory.CreateDirectory(Path.Combine(home, ".mono/registry/CurrentUser", root, key.Replace('\\', '/').ToLowerInvariant())).FullName;
			File.WriteAllText(Path.Combine(dir, "values.xml"), "<values>" + values + "</values>");
		}

		static string Read(string home, string key, string name, string root = "software/tortazapinvokestandin")
		{
			string file = Path.Combine(home, ".mono/registry/CurrentUser", root, key.Replace('\\', '/').ToLowerInvariant(), "values.xml");
			if (!File.Exists(file))
				return null;
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlNode value = doc.SelectSingleNode("/values/value[@name='" + name + "']");
			return value == null ? null : value.InnerText;
		}

		static string Int(string name, long value)
		{
			return "<value name=\"" + name + "\" type=\"int\">" + value + "</value>";
		}

		static string Str(string name, string value)
		{
			return "<value name=\"" + name + "\" type=\"string\">" + value + "</value>";
		}

		[Fact]
		public void ParametersAndColoursReachAnotherProfile()
		{
			string home = m_engine.Dir("home"), home2 = m_engine.Dir("home2");
			Seed(home, "SystemParameters", Int("SPI_SCREENSAVETIMEOUT", 600) + Int("SPI_KEYBOARDDELAY", 2) + Int("SPI_KEYBOARDSPEED", 31) +
				Int("SPI_DOUBLECLICKTIME", 450) + Int("SPI_MOUSESPEED", 12) + Int("SPI_WHEELSCROLLLINES", 5) + Int("SPI_DRAGWIDTH", 7) +
				Int("SPI_MENUANIMATION", 1) + Int("SPI_SNAPTODEFBUTTON", 1));
			// SysColors values are named by colour index.
			Seed(home, "SysColors", Int("5", 0xFFEEDD) + Int("13", 0x3399FF));
			// wallpaper and screen saver: files in the profile, named in its Control Panel\Desktop key
			string wall = Path.Combine(m_engine.Dir("home/Pictures"), "wall.bmp"), saver = Path.Combine(m_engine.Dir("home/Savers"), "ribbons.scr");
			File.WriteAllText(wall, "BMwall");
			File.WriteAllText(saver, "MZsaver");
			string[] desktop = { "Wallpaper", wall, "WallpaperStyle", "2", "TileWallpaper", "0", "SCRNSAVE.EXE", saver, "ScreenSaveActive", "1", "ScreenSaverIsSecure", "1" };
			// desktop holds six name/value pairs: pair i is desktop[2i] and desktop[2i+1].
			Seed(home, "desktop", string.Concat(Enumerable.Range(0, 6).Select(i => Str(desktop[2 * i], desktop[2 * i + 1]))), "control panel");

			StoreAndApply(home, home2, SelectDesktop);

			// SPI_MENUANIMATION is left out here; it comes back changed and is checked below.
			foreach (string name in new[] { "SCREENSAVETIMEOUT", "KEYBOARDDELAY", "KEYBOARDSPEED", "DOUBLECLICKTIME", "MOUSESPEED", "WHEELSCROLLLINES", "DRAGWIDTH", "SNAPTODEFBUTTON" })
				Assert.Equal(Read(home, "SystemParameters", "SPI_" + name), Read(home2, "SystemParameters", "SPI_" + name));
			// animation on without fade is stored as 2 and comes back as animation on, fade off
			Assert.Equal("1", Read(home2, "SystemParameters", "SPI_MENUANIMATION"));
			Assert.Equal("0", Read(home2, "SystemParameters", "SPI_MENUFADE"));
			// Mono keeps int values as decimal text: 0xFFEEDD is "16772829" and 0x3399FF is
			// "3381759".
			Assert.Equal((0xFFEEDD).ToString(), Read(home2, "SysColors", "5"));
			Assert.Equal((0x3399FF).ToString(), Read(home2, "SysColors", "13"));
			foreach (string name in new[] { "WallpaperStyle", "TileWallpaper", "ScreenSaveActive", "ScreenSaverIsSecure" })
				Assert.Equal(Read(home, "desktop", name, "control panel"), Read(home2, "desktop", name, "control panel"));
			// the files come back into the target profile, named there
			Assert.Equal(wall.Replace(home, home2), Read(home2, "desktop", "Wallpaper", "control panel"));
			Assert.Equal(saver.Replace(home, home2), Read(home2, "desktop", "SCRNSAVE.EXE", "control panel"));
			Assert.Equal("BMwall", File.ReadAllText(wall.Replace(home, home2)));
			Assert.Equal("MZsaver", File.ReadAllText(saver.Replace(home, home2)));
		}

		static readonly string PrinterValues = Str("Name", "Office Laser") + Str("DriverName", "Generic / Text Only") + Str("PortName", "USB001") +
			Str("PrintProcessor", "winprint") + Str("Datatype", "EMF") + Str("Comment", "2nd floor") + Int("Attributes", 0x42) + Int("Priority", 3);

		// A DEVMODE as the spooler holds it: the structure, then its private bytes.
		static byte[] DevModeBytes(DEV_MODE_PRINTERS_ME_NT devMode, params byte[] extra)
		{
			// The buffer holds dmSize bytes of structure followed by the extra bytes; the test
			// passes two extra bytes to match dmDriverExtra = 2.
			byte[] bytes = new byte[devMode.dmSize + extra.Length];
			IntPtr p = Marshal.AllocHGlobal(bytes.Length);
			Marshal.StructureToPtr(devMode, p, false);
			Marshal.Copy(p, bytes, 0, devMode.dmSize);
			Marshal.FreeHGlobal(p);
			extra.CopyTo(bytes, devMode.dmSize);
			return bytes;
		}

		[Fact]
		public void LocalPrinterComesBackWithItsDefaultFlagOnWhatTheTargetHas()
		{
			string home = m_engine.Dir("home"), home2 = m_engine.Dir("home2");
			foreach (string h in new[] { home, home2 })
			{
				// Both profiles get the Generic driver and the WinPrint processor, whose datatypes
				// are RAW then TEXT; only the source gets the Plotter 9 driver.
				Seed(h, "Drivers", Str("Generic / Text Only", ""));
				Seed(h, @"PrintProcessors\WinPrint", Str("Name", "WinPrint") + "<value name=\"Datatypes\" type=\"string-array\"><string>RAW</string><string>TEXT</string></value>");
			}
			Seed(home, "Drivers", Str("Generic / Text Only", "") + Str("Plotter 9", ""));
			Seed(home, "Ports", Str("USB001", ""));
			Seed(home2, "Ports", Str("LPT1:", ""));
			DEV_MODE_PRINTERS_ME_NT devMode = new DEV_MODE_PRINTERS_ME_NT { dmDeviceName = "Office Laser", dmSpecVersion = 0x401, dmFormName = "A4", dmOrientation = 2, dmCopies = 3,
				dmFields = 0x1 | 0x100 | 0x10000, dmSize = (ushort)Marshal.SizeOf(typeof(DEV_MODE_PRINTERS_ME_NT)), dmDriverExtra = 2 };
			Seed(home, @"Printers\Office Laser", PrinterValues + "<value name=\"DevMode9\" type=\"bytearray\">" + Convert.ToBase64String(DevModeBytes(devMode, 7, 9)) + "</value>");
			// The driver data is compared as the same base64 text, byte for byte.
			Seed(home, @"Printers\Office Laser\Data\PrinterDriverData", "<value name=\"Tray\" type=\"bytearray\">BAAAAAIA</value>");
			Seed(home, @"Printers\Plotter", Str("Name", "Plotter") + Str("DriverName", "Plotter 9") + Str("PrintProcessor", "WinPrint"));
			Seed(home, "Printers", Str("(Default)", "Office Laser"));

			string log = StoreAndApply(home, home2, SelectDesktop);

			Assert.Equal("Office Laser", Read(home2, "Printers", "(Default)"));
			string printer = @"Printers\Office Laser";
			Assert.Equal("Generic / Text Only", Read(home2, printer, "DriverName"));
			Assert.Equal("2nd floor", Read(home2, printer, "Comment"));
			Assert.Equal("3", Read(home2, printer, "Priority"));
			// the stored port and datatype are not on the target: its first port, the processor's first datatype
			Assert.Equal("LPT1:", Read(home2, printer, "PortName"));
			Assert.Equal("RAW", Read(home2, printer, "Datatype"));
			// the user's DEVMODE with its fields and private bytes
			Assert.Equal(Read(home, printer, "DevMode9"), Read(home2, printer, "DevMode9"));
			Assert.Equal("BAAAAAIA", Read(home2, printer + @"\Data\PrinterDriverData", "Tray"));
			// a driver the target lacks and cannot install: the printer is left out and logged
			Assert.Null(Read(home2, @"Printers\Plotter", "Name"));
			Assert.Contains("Could not install the driver for printer Plotter.", log);
		}

		[Fact]
		public void FolderIsStoredWithoutItsDesktopIni()
		{
			string home = m_engine.Dir("home");
			// This creates Documents/sub and returns Documents.
			string docs = Directory.CreateDirectory(Path.Combine(home, "Documents/sub")).Parent.FullName;
			File.WriteAllText(Path.Combine(docs, "a.txt"), "alpha");
			File.WriteAllText(Path.Combine(docs, "desktop.ini"), "[.ShellClassInfo]\nIconResource=x\n");
			File.WriteAllText(Path.Combine(docs, "sub/Desktop.INI"), "[.ShellClassInfo]\n");

			// The selection is a file set rather than a package, and with no target only the store
			// runs.
			string pnp = StoreAndApply(home, null, "<Files><FileSet><Folder>" + docs + "</Folder><Migrate>true</Migrate></FileSet></Files>");

			using (ZipArchive zip = ZipFile.OpenRead(pnp))
			{
				string[] names = zip.Entries.Select(e => e.FullName).ToArray();
				Assert.Contains(names, n => n.EndsWith("/Documents/a.txt"));
				// Both desktop.ini and sub/Desktop.INI must be left out, whatever their case or
				// depth.
				Assert.DoesNotContain(names, n => n.EndsWith(".ini", StringComparison.OrdinalIgnoreCase));
			}
		}
	}
}

