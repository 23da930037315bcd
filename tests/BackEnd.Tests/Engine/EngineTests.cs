using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting;
using System.Xml;
using NetworkLib;
using ProgressionDesktopLib;
using Xunit;

namespace BackEnd.Tests.Engine
{
	/// <summary>
	/// Runs bin/ProgressionDesktopLauncher.exe (or the core) under mono the way a user does. Each run
	/// gets a home (user paths, user registry), a machine registry and a temp folder of the test's own.
	/// </summary>
	// BetApp's store and apply stop every running betapp, so the classes that run it take turns
	[Collection("BetApp")]
	public class EngineTests : IDisposable
	{
		/// <summary>
		/// Static, so the search and the copy of BetApp.xml into bin/SettingsPackages run once per
		/// test process; the copy overwrites.
		/// </summary>
		internal static readonly string Bin = FindBin();
		// lower case: AppFinder lower-cases the App Paths executable it finds
		readonly string m_root = Path.Combine(Path.GetTempPath(), "backendtestsengine" + Guid.NewGuid().ToString("N").Substring(0, 8));

		static string FindBin()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// BaseDirectory ends with a slash, and GetDirectoryName of "x/" gives "x" itself, so
			// the slash is trimmed before each step up.
			while (!File.Exists(Path.Combine(dir, "BackEnd.sln")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			// the tests' own package (one registry, one xml and one ini setting) beside the installed ones
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data/BetApp.xml"), Path.Combine(dir, "bin/SettingsPackages/BetApp.xml"), true);
			return Path.Combine(dir, "bin");
		}

		public void Dispose()
		{
			if (Directory.Exists(m_root))
				Directory.Delete(m_root, true);
		}

		internal string Dir(string name)
		{
			return Directory.CreateDirectory(Path.Combine(m_root, name)).FullName;
		}

		internal int Run(string home, out string output, params string[] args)
		{
			return RunIn(home, "ProgressionDesktopLauncher.exe", out output, args);
		}

		/// <summary>Runs the core itself.</summary>
		internal int Core(string home, out string output, params string[] args)
		{
			return RunIn(home, "ProgressionDesktopCore.exe", out output, args);
		}

		int RunIn(string home, string exe, out string output, params string[] args)
		{
			using (Process process = Start(home, exe, args))
			{
				output = process.StandardOutput.ReadToEnd();
				// Reading all output before waiting keeps a full pipe from stalling the child; the
				// run may take up to 120 seconds.
				Assert.True(process.WaitForExit(120000));
				return process.ExitCode;
			}
		}

		/// <summary>Starts a run as RunIn does, without waiting for it; its output is to be read.</summary>
		internal Process Start(string home, string exe, params string[] args)
		{
			// Arguments are joined with single spaces and no quotes, so an argument holding a
			// space reaches the program as two.
			ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(Bin, exe) + " " + string.Join(" ", args));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.WorkingDirectory = Bin;
			// Mono then ignores case in file names and accepts backslashes in paths.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["HOME"] = home;
			// All runs of one test share this machine registry, even runs for different homes.
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Dir("reg");
			// The child's temp path comes from TMPDIR, so its temp files stay under this test's
			// root.
			info.EnvironmentVariables["TMPDIR"] = Dir("tmp");
			// Without XDG_CONFIG_HOME, the config folder is taken from HOME/.config.
			info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
			return Process.Start(info);
		}

		/// <summary>A home with BetApp installed (executable, ini, xml, its key in the home's Mono registry) and a Documents folder.</summary>
		internal string Home(string name, string font, string size, string colour = "Blue")
		{
			string home = Dir(name);
			string app = Directory.CreateDirectory(Path.Combine(home, ".config/betapp")).FullName;
			// A copy of sleep is a real program, so it can be started and seen running as betapp.
			File.Copy("/bin/sleep", Path.Combine(app, "betapp"));
			File.WriteAllText(Path.Combine(app, "betapp.ini"), "[Main]\nPath=" + Path.Combine(app, "betapp") + "\nFont=" + font + "\n");
			File.WriteAllText(Path.Combine(app, "betapp.xml"), "<settings><size>" + size + "</size></settings>");
			string key = Directory.CreateDirectory(Path.Combine(home, ".mono/registry/CurrentUser/software/backendtests/betapp")).FullName;
			File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"Colour\" type=\"string\">" + colour + "</value></values>");
			return home;
		}

		/// <summary>Installs a program for the home: a copy of file in the run's programs folder (lower case, as AppFinder
		/// lower-cases the App Paths executable), registered under the home's App Paths; gives the home.</summary>
		internal string Install(string home, string exe, string file = "/bin/sleep")
		{
			// The programs folder is shared by every home in a test, so the copy is made only
			// once.
			string program = Path.Combine(Dir("programs"), exe);
			if (!File.Exists(program))
				File.Copy(file, program);
			string key = Directory.CreateDirectory(Path.Combine(home, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/app paths", exe)).FullName;
			// The value named "" is the key's default value, which holds the executable's path.
			File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"\" type=\"string\">" + program + "</value></values>");
			return home;
		}

		static XmlDocument Xml(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			return doc;
		}

		/// <summary>Detects in the home, then marks its Documents folder for migration.</summary>
		string Template(string home)
		{
			string detected = Path.Combine(m_root, "detected.xml"), output;
			Assert.Equal(0, Run(home, out output, "--detect", "--detect-results=" + detected));
			XmlDocument doc = Xml(detected);
			XmlElement files = (XmlElement)doc.SelectSingleNode("/Template/Files");
			// This replaces whatever file sets detection wrote with the home's Documents folder
			// alone.
			files.InnerXml = "<FileSet><Folder>" + Path.Combine(home, "Documents") + "</Folder><Migrate>true</Migrate></FileSet>";
			string template = Path.Combine(m_root, "template.xml");
			doc.Save(template);
			return template;
		}

		string Store(string home, params string[] more)
		{
			string sub = Directory.CreateDirectory(Path.Combine(home, "Documents/sub")).FullName;
			File.WriteAllText(Path.Combine(home, "Documents/a.txt"), "alpha");
			File.WriteAllText(Path.Combine(sub, "b.txt"), "beta");
			string pnp = Path.Combine(m_root, "p.pnp"), output;
			string[] args = { "--store", "--file=" + pnp, "--template=" + Template(home), "--log=" + Path.Combine(m_root, "store.log") };
			Assert.Equal(0, Run(home, out output, Concat(args, more)));
			return pnp;
		}

		static string[] Concat(string[] a, string[] b)
		{
			string[] all = new string[a.Length + b.Length];
			a.CopyTo(all, 0);
			b.CopyTo(all, a.Length);
			return all;
		}

		[Fact]
		public void NoSwitchGivesUsageAndBadSpanSizeItsMessage()
		{
			string output;
			Assert.Equal(1, Core(Dir("home"), out output));
			Assert.Contains("Usage: ProgressionDesktopCore.exe --store|--apply --file=", output);

			Assert.Equal(1, Core(Dir("home"), out output, "--store", "--file=" + Path.Combine(m_root, "p.pnp"), "--span-size=abc"));
			Assert.Contains("A span size of abc is invalid.", output);
			Assert.Contains("Run ProgressionDesktopCore.exe with no arguments", output);
		}

		[Fact]
		public void DetectListsCurrentUserAndFoundPackage()
		{
			string home = Home("home", "Mono", "12"), output, results = Path.Combine(m_root, "d.xml");
			Assert.Equal(0, Run(home, out output, "--detect", "--detect-results=" + results));

			XmlDocument doc = Xml(results);
			XmlNode user = doc.SelectSingleNode("/Template/Users/User[@Name='" + Environment.UserName + "']");
			Assert.Equal("true", user.SelectSingleNode("CurrentUser").InnerText);
			Assert.Equal(home, user.SelectSingleNode("SystemPathDictionary/Key[@Name='userprofile']").InnerText);
			XmlNode info = doc.SelectSingleNode("//Package[@Name='Application']/Package[@Name='Utilities']/Package[@Name='BetApp']/NeutralizerInformation");
			Assert.Equal("SettingsPackageNeutralizer.Extractor", info.SelectSingleNode("ExtractorClassName").InnerText);
			Assert.Equal(Path.Combine(home, ".config/betapp/betapp"), info.SelectSingleNode("Paths/Path[@Key='executable']").InnerText);
		}

		[Fact]
		public void StoreWritesFilesSettingsStoredSettingsAndLog()
		{
			string home = Home("home", "Mono", "12");
			string pnp = Store(home, "--span-size=1000000");

			string unpacked = Dir("unpacked");
			ZipFile.ExtractToDirectory(pnp, unpacked);
			string user = Environment.UserName;
			// home is absolute, so "files/" + home gives a double slash, which Linux paths accept.
			Assert.Equal("alpha", File.ReadAllText(Path.Combine(unpacked, "files/" + home + "/Documents/a.txt")));
			Assert.Equal("beta", File.ReadAllText(Path.Combine(unpacked, "files/" + home + "/Documents/sub/b.txt")));
			XmlDocument settings = Xml(Path.Combine(unpacked, user + "/Utilities.xml"));
			Assert.Equal("12", settings.SelectSingleNode("/Utilities/BetApp/Size").InnerText);
			Assert.Equal("Mono", settings.SelectSingleNode("/Utilities/BetApp/Font").InnerText);
			Assert.Equal("Blue", settings.SelectSingleNode("/Utilities/BetApp/Colour").InnerText);
			Assert.NotNull(Xml(Path.Combine(unpacked, "StoredSettings.xml")).SelectSingleNode("//Package[@Name='BetApp']"));
			Assert.Contains("Stored " + home + "/Documents/a.txt", File.ReadAllText(Path.Combine(m_root, "store.log")));
		}

		[Fact]
		public void LoadWritesThePackageContents()
		{
			string pnp = Store(Home("home", "Mono", "12"));
			string contents = Path.Combine(m_root, "f.xml"), output;
			Assert.Equal(0, Run(Home("home2", "Sans", "10"), out output, "--load", "--file=" + pnp, "--file-contents=" + contents));

			XmlDocument doc = Xml(contents);
			// The folder is listed with a trailing slash.
			Assert.Equal(Path.Combine(m_root, "home/Documents/"), doc.SelectSingleNode("/Template/Files/FileSet/Folder").InnerText);
			Assert.Equal("BetApp", doc.SelectSingleNode("//Package[@Name='BetApp']/Destination").InnerText);
			Assert.NotNull(doc.SelectSingleNode("/Template/Users/User[@Name='" + Environment.UserName + "']"));
		}

		[Fact]
		public void ApplyPutsFilesAndSettingsIntoAnotherProfile()
		{
			string pnp = Store(Home("home", "Mono", "12"), "--password=secret");
			string home2 = Home("home2", "Sans", "10", "Green"), output;
			// This is the template that Store saved through Template.
			string template = Path.Combine(m_root, "template.xml");

			// The core itself exits with 2 on a wrong password and must not write any file.
			Assert.Equal(2, Core(home2, out output, "--apply", "--file=" + pnp, "--template=" + template, "--password=wrong"));
			Assert.False(File.Exists(Path.Combine(home2, "Documents/a.txt")));

			Assert.Equal(0, Run(home2, out output, "--apply", "--file=" + pnp, "--template=" + template, "--password=secret"));
			Assert.Equal("alpha", File.ReadAllText(Path.Combine(home2, "Documents/a.txt")));
			Assert.Equal("beta", File.ReadAllText(Path.Combine(home2, "Documents/sub/b.txt")));
			// home2 was set up with Sans, 10 and Green; the stored Mono, 12 and Blue must replace
			// them.
			Assert.Contains("Font=Mono", File.ReadAllText(Path.Combine(home2, ".config/betapp/betapp.ini")));
			Assert.Equal("12", Xml(Path.Combine(home2, ".config/betapp/betapp.xml")).SelectSingleNode("/settings/size").InnerText);
			Assert.Equal("Blue", Xml(Path.Combine(home2, ".mono/registry/CurrentUser/software/backendtests/betapp/values.xml")).SelectSingleNode("//value[@name='Colour']").InnerText);
		}

		[Fact]
		public void ApplicationWarnListsPackagesWhoseProcessesRun()
		{
			string home = Home("home", "Mono", "12"), output;
			string template = Template(home), running = Path.Combine(m_root, "r.xml");
			string[] args = { "--application-warn=store", "--template=" + template, "--running-applications=" + running };

			Assert.Equal(0, Run(home, out output, args));
			Assert.Null(Xml(running).SelectSingleNode("//Package[@Name='BetApp']"));

			// sleep 60 keeps the process alive long enough for the second check; it is killed even
			// if the check fails.
			using (Process app = Process.Start(Path.Combine(home, ".config/betapp/betapp"), "60"))
			{
				try
				{
					Assert.Equal(0, Run(home, out output, args));
					Assert.NotNull(Xml(running).SelectSingleNode("//Package[@Name='Utilities']/Package[@Name='BetApp']"));
				}
				finally
				{
					app.Kill();
				}
			}
		}

		[Fact]
		public void CreateUsersCreatesTheMarkedUsersWithProfiles()
		{
			// off Windows the profiles are made in the launcher's working folder, bin/
			string id = Guid.NewGuid().ToString("N").Substring(0, 6), one = "betone" + id, two = "bettwo" + id, skip = "betskip" + id;
			string home = Dir("home"), template = Path.Combine(m_root, "users.xml"), results = Path.Combine(m_root, "d.xml"), output;
			File.WriteAllText(template, "<Template><Users><User Name=\"" + one + "\"><Migrate>true</Migrate><Password>Pw-1234</Password>" +
				"<Groups><Group Name=\"Users\" /></Groups></User><User Name=\"" + two + "\"><Migrate>true</Migrate><Groups><Group Name=\"Users\" />" +
				"<Group Name=\"Administrators\" /></Groups></User><User Name=\"" + skip + "\"><Migrate>false</Migrate></User></Users></Template>");
			try
			{
				Assert.Equal(0, Run(home, out output, "--create-users", "--template=" + template, "--detect-results=" + results));

				XmlDocument doc = Xml(results);
				foreach (string user in new[] { one, two })
				{
					XmlNode paths = doc.SelectSingleNode("//User[@Name='" + user + "']/SystemPathDictionary");
					Assert.Equal(user, paths.SelectSingleNode("Key[@Name='username']").InnerText);
					// userprofile is written relative to the launcher's working folder, bin/.
					string profile = Path.Combine(Bin, paths.SelectSingleNode("Key[@Name='userprofile']").InnerText);
					Assert.Equal(Path.Combine(Bin, user), profile);
					Assert.True(File.Exists(Path.Combine(profile, "ntuser.dat")));
				}
				Assert.Null(doc.SelectSingleNode("//User[@Name='" + skip + "']/SystemPathDictionary"));
				Assert.False(Directory.Exists(Path.Combine(Bin, skip)));
			}
			finally
			{
				foreach (string user in new[] { one, two })
					if (Directory.Exists(Path.Combine(Bin, user)))
						Directory.Delete(Path.Combine(Bin, user), true);
			}
		}

		[Fact]
		public void HostObjectServesTheObjectToAnotherProcess()
		{
			ObjectHostClient client = new ObjectHostClient(typeof(NetworkOptions));
			NetworkOptions options = (NetworkOptions)client.ActivateObject(typeof(NetworkOptions));
			Assert.True(RemotingServices.IsTransparentProxy(options));
			options["hosted"] = "yes";
			Assert.Equal("yes", options["hosted"]);
			// The value lives in the object of the other process, so this process's holder never
			// sees it.
			Assert.False(NetworkOptionsHolder.Instance.Contains("hosted"));
			client.Stop();
		}

		[Fact]
		public void WithOptionsFileRunsItsSwitchesAndTempFolderIsCleaned()
		{
			string home = Home("home", "Mono", "12");
			string template = Template(home), temp = Dir("mytemp"), pnp = Path.Combine(m_root, "o.pnp"), options = Path.Combine(m_root, "options.txt"), output;
			File.WriteAllText(options, "--store --file=\"" + pnp + "\"\n--template=\"" + template + "\" --no-span\n--temp-folder=\"" + temp + "\"\n");

			Assert.Equal(0, Run(home, out output, "--with-options=" + options));
			string unpacked = Dir("unpacked");
			ZipFile.ExtractToDirectory(pnp, unpacked);
			XmlNode packagePath = Xml(Path.Combine(unpacked, "StoredSettings.xml")).SelectSingleNode("//Package[@Name='BetApp']//PackagePath");
			// PackagePath lying under the given folder shows that --temp-folder from the options
			// file was used; the folder must then be empty.
			Assert.StartsWith(temp, packagePath.InnerText);
			Assert.Empty(Directory.GetFileSystemEntries(temp));
		}

		[Fact]
		public void APackageLeftOutUnderAMigratingParentStaysOutAfterSaveAndLoad()
		{
			string file = Path.Combine(Dir("t"), "t.xml");
			File.WriteAllText(file, "<Template><Packages><Package Name=\"System\"><Migrate>true</Migrate>" +
				"<Package Name=\"Desktop\"><Migrate>false</Migrate></Package></Package></Packages></Template>");
			ProgressionDesktopLib.Template template = new ProgressionDesktopLib.Template();
			Assert.True(template.Load(file));
			Assert.True(template.Save(file));

			template = new ProgressionDesktopLib.Template();
			Assert.True(template.Load(file));
			// A package marked false under a parent marked true must still be false after a save
			// and a reload.
			Assert.False(template.Packages.GetPackage("System").GetPackage("Desktop").Migrate);
		}
	}
}
