using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using NetworkLib;
using Progression;
using Xunit;

namespace BackEnd.Tests.Network
{
	/// <summary>
	/// A source and a destination started through the launcher in two homes of this machine; they
	/// find each other through the DNS-SD stand-in's folder (under the runs' shared temp folder) and
	/// talk over loopback.
	/// </summary>
	// BetApp's store and apply stop every running betapp, so the classes that run it take turns
	[Collection("BetApp")]
	public class NetworkMigrationTests : IDisposable
	{
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		/// <summary>Selects BetApp and the home's Documents folder.</summary>
		string Template(string name, string home)
		{
			string template = Path.Combine(m_engine.Dir("t"), name);
			File.WriteAllText(template, "<Template><Version>1.0</Version><Users><User Name=\"*\"><Migrate>true</Migrate></User></Users>" +
				"<Packages><Package Name=\"Application\"><Package Name=\"Utilities\"><Package Name=\"BetApp\"><Migrate>true</Migrate></Package>" +
				"</Package></Package></Packages><Files><FileSet><Folder>" + Path.Combine(home, "Documents") + "</Folder><Migrate>true</Migrate>" +
				"</FileSet></Files></Template>");
			return template;
		}

		Process Start(string home, params string[] args)
		{
			Process process = m_engine.Start(home, "ProgressionDesktopLauncher.exe", args);
			// The launcher's output is redirected, so it is drained in the background; otherwise a
			// full pipe could block the launcher mid-migration.
			process.StandardOutput.ReadToEndAsync();
			return process;
		}

		/// <summary>The source's name, once it is registered.</summary>
		string Registered()
		{
			string folder = Path.Combine(m_engine.Dir("tmp"), "dnssd/_ProgressionDesktopCore._tcp");
			// Polls every 100 ms, 600 times, so it waits about 60 s. Any file in the folder counts
			// as a registration, and the first file's name is taken as the source's name.
			for (int i = 0; i < 600; i++, Thread.Sleep(100))
				if (Directory.Exists(folder) && Directory.GetFiles(folder).Length > 0)
					return Path.GetFileName(Directory.GetFiles(folder)[0]);
			throw new TimeoutException("the source did not register");
		}

		/// <summary>Kills a launcher still running and the core it runs.</summary>
		static void Kill(Process process)
		{
			// A launcher that has already exited is left alone, and its cores are not looked for.
			if (process.HasExited)
				return;
			// Finds the launcher's direct children through /proc/<pid>/stat. Only direct children
			// are found; deeper descendants are not.
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				try
				{
					string stat = File.ReadAllText(Path.Combine(dir, "stat"));
					// The command name in stat sits in parentheses and may hold spaces or ')'. So
					// parsing starts two characters after the last ')': field 0 is the state and
					// field 1 the parent id.
					if (stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] == process.Id.ToString())
						Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
				}
				catch (Exception)
				{
					// not a process, or gone
				}
			}
			try
			{
				// Killing the core may already have ended the launcher, hence the
				// InvalidOperationException catch.
				process.Kill();
			}
			catch (InvalidOperationException)
			{
				// ended with its core
			}
		}

		/// <summary>Runs source and destination; calls whileRunning with both, then kills what is left.</summary>
		void Migrate(string home, string home2, Action<Process, Process> whileRunning)
		{
			Process source = Start(home, "--source", "--template=" + Template("t.xml", home), "--log=" + Path.Combine(m_engine.Dir("t"), "source.log"));
			Process destination = null;
			try
			{
				// Registered() blocks until the source shows up, so the destination always starts
				// after the source is findable.
				destination = Start(home2, "--destination", "--source=" + Registered(), "--template=" + Template("t2.xml", home),
					"--log=" + Path.Combine(m_engine.Dir("t"), "destination.log"));
				whileRunning(source, destination);
			}
			finally
			{
				// Runs even when an assertion in whileRunning fails, so no launcher outlives the
				// test.
				Kill(source);
				if (destination != null)
					Kill(destination);
			}
		}

		[Fact]
		public void DestinationTakesTheSelectedFilesAndSettingsFromTheSource()
		{
			// The destination must end with the source's values (Mono, 12, Red); home2 starts with
			// different ones so a copy is visible.
			string home = m_engine.Home("home", "Mono", "12", "Red"), home2 = m_engine.Home("home2", "Sans", "10");
			// A file in a subfolder checks that nested folders move too.
			File.WriteAllText(Path.Combine(m_engine.Dir("home/Documents/sub"), "b.txt"), "beta");
			File.WriteAllText(Path.Combine(home, "Documents/a.txt"), "alpha");

			Migrate(home, home2, (source, destination) =>
			{
				// The destination finishes first (up to 120 s); the source then ends on its own
				// within 30 s.
				Assert.True(destination.WaitForExit(120000));
				Assert.Equal(0, destination.ExitCode);
				Assert.True(source.WaitForExit(30000));
				Assert.Equal(0, source.ExitCode);
			});

			Assert.Equal("alpha", File.ReadAllText(Path.Combine(home2, "Documents/a.txt")));
			Assert.Equal("beta", File.ReadAllText(Path.Combine(home2, "Documents/sub/b.txt")));
			Assert.Contains("Font=Mono", File.ReadAllText(Path.Combine(home2, ".config/betapp/betapp.ini")));
			XmlDocument settings = new XmlDocument();
			settings.Load(Path.Combine(home2, ".config/betapp/betapp.xml"));
			Assert.Equal("12", settings.SelectSingleNode("/settings/size").InnerText);
			Assert.Contains(">Red<", File.ReadAllText(Path.Combine(home2, ".mono/registry/CurrentUser/software/backendtests/betapp/values.xml")));
			// The source log names each stored file by its full source path.
			Assert.Contains("Stored " + home + "/Documents/a.txt", File.ReadAllText(Path.Combine(m_engine.Dir("t"), "source.log")));
		}

		[Fact]
		public void SourceStoppedMidWayEndsTheDestinationAsDisconnected()
		{
			string home = m_engine.Home("home", "Mono", "12"), home2 = m_engine.Home("home2", "Sans", "10");
			// 64 << 20 bytes is 64 MiB, so the transfer is still under way when the partial file
			// appears.
			File.WriteAllBytes(Path.Combine(m_engine.Dir("home/Documents"), "big.bin"), new byte[64 << 20]);
			// The destination writes into a ".inserting" file until the whole file has arrived.
			string partial = Path.Combine(home2, "Documents/big.bin.inserting");

			Migrate(home, home2, (source, destination) =>
			{
				// Polls every 50 ms, 1200 times, so it waits up to about 60 s for the transfer to
				// start.
				for (int i = 0; i < 1200 && !File.Exists(partial); i++)
					Thread.Sleep(50);
				Assert.True(File.Exists(partial));
				Kill(source);
				Assert.True(destination.WaitForExit(60000));
				// Exit code 3 is how the destination reports the lost connection.
				Assert.Equal(3, destination.ExitCode);
			});

			// The partial file is never turned into the finished file.
			Assert.False(File.Exists(Path.Combine(home2, "Documents/big.bin")));
			XmlDocument log = new XmlDocument();
			log.Load(Path.Combine(m_engine.Dir("t"), "destination.log"));
			Assert.Contains("disconnected", log.SelectSingleNode("//Item[@FatalErrorCode='Disconnected']").InnerText);
		}

		[Fact]
		public void SettingFoldersAreServedAfterTheExtractorRemovedThem()
		{
			// in one process both ends reach the same options and files, as the remoted ones do
			string folder = m_engine.Dir("s/app"), target = m_engine.Dir("d/app");
			File.WriteAllText(Path.Combine(folder, "a.ini"), "alpha");
			File.WriteAllText(Path.Combine(m_engine.Dir("s/app/sub"), "b.dat"), "beta");
			NetworkBasedPNP source = new NetworkBasedPNP(true), destination = new NetworkBasedPNP(false);
			try
			{
				source.OpenWrite();
				source.AddSettingDirectory(folder);
				// Deleting the folder before the destination reads it proves its contents were
				// taken when it was added, not when it is served.
				Directory.Delete(folder, true);

				destination.OpenRead();
				Assert.True(destination.HasSettingDirectory(folder));
				destination.GetSettingDirectory(folder, target, OverwriteOption.Always);
				Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, "a.ini")));
				Assert.Equal("beta", File.ReadAllText(Path.Combine(target, "sub/b.dat")));
			}
			finally
			{
				// Both ends share the temp storage and the NetworkOptionsHolder singleton, so both
				// are cleared for the tests that follow.
				Directory.Delete(source.TempFileStorage, true);
				NetworkOptionsHolder.Instance.Clear();
			}
		}
	}
}
