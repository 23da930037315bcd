using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Progression;
using Xunit;

namespace BackEnd.Tests.Progression
{
	public class PackageFileTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own temp folder because xUnit builds a new class instance for every
		/// test, so tests never see each other's packages.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "pnptest" + Guid.NewGuid().ToString("N"));

		public PackageFileTests()
		{
			Directory.CreateDirectory(m_dir);
		}

		public void Dispose()
		{
			// The recursive delete also removes the package, its span volumes and every restored
			// copy.
			Directory.Delete(m_dir, true);
		}

		string MakeFile(string relative, string text)
		{
			string path = Path.Combine(m_dir, relative);
			// Creates the parent folders first, so relative names with subfolders such as
			// "docs/letter.txt" work.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>Writes a package holding one file, one setting file, a user stream and a dictionary.</summary>
		string WritePackage(string password, params string[] files)
		{
			string package = Path.Combine(m_dir, "out", "package.zip");
			Directory.CreateDirectory(Path.GetDirectoryName(package));
			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.Password = password;
			pnp.OpenWrite();
			pnp.SetUser("alice");
			foreach (string file in files)
				pnp.AddFile(file);
			// The setting file sits at the folder root; the first test expects it listed as a
			// setting file and not as a plain file.
			pnp.AddSettingFile(MakeFile("prefs.ini", "[a]\nb=c"));
			pnp.OpenStream("Office Apps", "Note Pad").SetAttribute("Font", "Courier");
			StringDictionary drives = new StringDictionary();
			drives["C"] = "/mnt/c";
			pnp.AddObjectAsStream(drives, "DriveDictionary", false);
			pnp.Close();
			return package;
		}

		[Fact]
		public void PackageKeepsFilesSettingFilesAndUserStreams()
		{
			string doc = MakeFile("docs/letter.txt", "Dear Bob");
			string package = WritePackage(null, doc);

			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			// The reader selects the same user the writer used before it opens the user stream.
			pnp.SetUser("alice");
			string restored = Path.Combine(m_dir, "back", "letter.txt");
			pnp.GetFile(doc, restored, OverwriteOption.Always);
			Assert.Equal("Dear Bob", File.ReadAllText(restored));
			Assert.True(pnp.HasSettingFile(Path.Combine(m_dir, "prefs.ini")));
			Assert.False(pnp.HasFile(Path.Combine(m_dir, "prefs.ini")));
			Assert.Equal("Courier", pnp.OpenStream("Office Apps", "Note Pad").GetAttribute("Font"));
			StringDictionary drives = (StringDictionary)pnp.GetObjectFromStream(typeof(StringDictionary), "DriveDictionary", false);
			Assert.Equal("/mnt/c", drives["C"]);
			pnp.Close();
		}

		[Fact]
		public void NeverLeavesAnExistingFileAlone()
		{
			string doc = MakeFile("docs/letter.txt", "Dear Bob");
			string package = WritePackage(null, doc);
			// The file on disk is changed after packing, so Never and Overwrite leave visibly
			// different contents.
			File.WriteAllText(doc, "changed");

			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			pnp.GetFile(doc, OverwriteOption.Never);
			Assert.Equal("changed", File.ReadAllText(doc));
			pnp.GetFile(doc, OverwriteOption.Overwrite);
			Assert.Equal("Dear Bob", File.ReadAllText(doc));
			pnp.Close();
		}

		[Fact]
		public void DirectoryStoredFromUnixPathComesBackUnderItsOwnPath()
		{
			string folder = Path.Combine(m_dir, "music");
			MakeFile("music/a.txt", "A");
			MakeFile("music/rock/b.txt", "B");
			string package = Path.Combine(m_dir, "dir.zip");
			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.OpenWrite();
			pnp.AddDirectory(folder);
			pnp.Close();

			pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			IEnumerator files = pnp.EnumerateFiles(folder);
			while (files.MoveNext())
				names.Add(((PlatformNeutralPackage.PnpFileInfo)files.Current).Name);
			Assert.Contains(Path.Combine(folder, "rock", "b.txt"), names);
			string copy = Path.Combine(m_dir, "copy");
			// Restoring under another root keeps the layout below it: a.txt and rock/b.txt.
			pnp.GetDirectory(folder, copy, OverwriteOption.Always);
			pnp.Close();
			Assert.Equal("B", File.ReadAllText(Path.Combine(copy, "rock", "b.txt")));
			Assert.Equal("A", File.ReadAllText(Path.Combine(copy, "a.txt")));
		}

		[Fact]
		public void PasswordProtectsThePackage()
		{
			string doc = MakeFile("secret.txt", "top secret");
			string package = WritePackage("opensesame", doc);

			FileBasedPNP wrong = new FileBasedPNP(package);
			wrong.Password = "letmein";
			// A wrong password fails as early as OpenRead, before any file is asked for.
			Assert.Throws<InvalidPasswordException>(() => wrong.OpenRead());

			FileBasedPNP right = new FileBasedPNP(package);
			right.Password = "opensesame";
			right.OpenRead();
			right.GetFile(doc, doc + ".back", OverwriteOption.Always);
			right.Close();
			Assert.Equal("top secret", File.ReadAllText(doc + ".back"));
		}

		[Fact]
		public void SpannedPackageIsReadBackFromItsVolumes()
		{
			// Seeded random bytes do not compress, so about 200000 bytes need four volumes of
			// 65536: span.z01 to span.z03 plus span.zip.
			byte[] data = new byte[200000];
			new Random(7).NextBytes(data);
			string big = Path.Combine(m_dir, "photo.jpg");
			File.WriteAllBytes(big, data);
			string package = Path.Combine(m_dir, "span.zip");
			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.EnableSpanning = true;
			pnp.SpanSize = 65536;
			pnp.OpenWrite();
			pnp.AddFile(big);
			pnp.Close();
			Assert.True(File.Exists(Path.Combine(m_dir, "span.z01")));
			Assert.True(File.Exists(Path.Combine(m_dir, "span.z03")));
			Assert.True(new FileInfo(package).Length <= 65536);

			// Only the .zip path is given; the .z0n volumes are read from beside it.
			pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			pnp.GetFile(big, big + ".back", OverwriteOption.Always);
			pnp.Close();
			Assert.Equal(data, File.ReadAllBytes(big + ".back"));
		}
	}
}
