using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.CSharp;
using Microsoft.Win32;
using SettingsPackageLib;
using Tortaza;
using Xunit;

namespace BackEnd.Tests.Plugins1
{
    /// <summary>
    /// Dreamweaver, Gaim, Notes and PDA through the launcher: an installed copy is made in a source
    /// profile (HOME), --detect finds it, --store keeps its settings, --apply writes them into a clean
    /// profile where the same application is installed.
    /// </summary>
    public class Plugins1Tests : IDisposable
    {
        readonly Engine.EngineTests m_engine = new Engine.EngineTests();
        // Homes sit in a lower-case folder: AppFinder lower-cases the App Paths executable it finds.
        readonly string dir = Path.Combine(Path.GetTempPath(), "bet-p1-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Removes the homes along with everything the launcher wrote into them.
        /// </summary>
        public void Dispose()
        {
            m_engine.Dispose();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the path, so a test can write a file and keep its name in one step.
        /// </summary>
        string Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A profile with the application installed: its executable, registered in App Paths of the
        /// profile's registry (Mono keeps HKCU under HOME, a values.xml per lower-cased key).
        /// </summary>
        string Install(string profile, string exe, string contents = "x")
        {
            // Each profile is a folder under dir and is the home the launcher runs with.
            string home = Path.Combine(dir, profile);
            string path = Path.Combine(home, "app", exe);
            // With no contents, a real executable is compiled so that detection has a file version
            // to read. Given contents, such as a shell script, are written as they are.
            if (contents == null) Compile(path); else Write(path, contents);
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            // The empty name sets the key's default value to the executable's path.
            RegSet(home, @"Software\Microsoft\Windows\CurrentVersion\App Paths\" + exe, "", path);
            return home;
        }

        static string KeyFile(string home, string key)
        {
            // For example, Software\Microsoft\Windows\CurrentVersion\App Paths\gaim becomes
            // HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/app
            // paths/gaim/values.xml.
            return Path.Combine(home, ".mono/registry/CurrentUser", key.Replace('\\', '/').ToLowerInvariant(), "values.xml");
        }

        void RegSet(string home, string key, string name, object value)
        {
            string file = KeyFile(home, key);
            // The closing tag is dropped and written again after the new value, so values pile up
            // in order. Setting a name twice leaves two elements, and RegGet reads the first.
            string values = File.Exists(file) ? File.ReadAllText(file).Replace("</values>", "") : "<values>";
            // Integers get type "int" and everything else gets "string". The value is written as
            // text without escaping.
            Write(file, values + "<value name=\"" + name + "\" type=\"" + (value is int ? "int" : "string") + "\">" + value + "</value></values>");
        }

        static string RegGet(string home, string key, string name)
        {
            string file = KeyFile(home, key);
            // A key with no file reads as null, the same as a value the key lacks.
            return File.Exists(file) ? Value(Load(file), "/values/value[@name='" + name + "']") : null;
        }

        static void Compile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file version attribute is what detection reports for Dreamweaver: 8.0.2.1.
            CompilerParameters p = new CompilerParameters { GenerateExecutable = true, OutputAssembly = path };
            CompilerResults r = new CSharpCodeProvider().CompileAssemblyFromSource(p,
                "[assembly: System.Reflection.AssemblyFileVersion(\"8.0.2.1\")] class P { static void Main() {} }");
            Assert.False(r.Errors.HasErrors);
        }

        /// <summary>Runs the launcher through the engine tests' helper, with a folder added to PATH when given.</summary>
        void Run(string home, string extraPath, params string[] args)
        {
            string path = Environment.GetEnvironmentVariable("PATH"), output;
            // PATH is changed for this run only. The finally puts it back even when the exit-code
            // check fails.
            if (extraPath != null) Environment.SetEnvironmentVariable("PATH", path + Path.PathSeparator + extraPath);
            try { Assert.Equal(0, m_engine.Run(home, out output, args)); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
        }

        /// <summary>Detects the package in src (checking its version), stores it and applies it in dst.</summary>
        void DetectStoreApply(string name, string version, string src, string dst, string srcPath = null)
        {
            string detected = Path.Combine(m_engine.Dir("t"), "detect.xml");
            // The detection results also serve as the template for store and apply.
            Run(src, srcPath, "--detect", "--detect-results=" + detected);
            XmlDocument d = new XmlDocument();
            d.Load(detected);
            // The version lands under NeutralizerInformation as the Path keyed "version".
            Assert.Equal(version, d.SelectSingleNode("//Package[@Name='" + name + "']/NeutralizerInformation/Paths/Path[@Key='version']").InnerText);

            string pnp = Path.Combine(m_engine.Dir("t"), "store.pnp");
            Run(src, srcPath, "--store", "--file=" + pnp, "--template=" + detected);
            // Apply runs in dst without the extra PATH folder.
            Run(dst, null, "--apply", "--file=" + pnp, "--template=" + detected);
        }

        static XmlDocument Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        static string Value(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void GaimAwayMessagesAccountsProxyAndPluginsReachACleanProfile()
        {
            string src = Install("src", "gaim", "#!/bin/sh\necho \"Gaim 2.0.0\"\n");
            // Temp is transient and is expected to stay behind, so only Lunch and Gone home
            // arrive.
            Write(Path.Combine(src, ".gaim/status.xml"), "<statuses version='1.0'>"
                + "<status type='away' name='Lunch' transient='false'><state>away</state><message>Out to lunch</message></status>"
                + "<status type='away' name='Temp' transient='true'><state>away</state><message>tmp</message></status>"
                + "<status type='extended_away' name='Gone home' transient='false'><state>extended_away</state><message>Bye</message></status></statuses>");
            // The escaped ampersand must read back in dst as a plain "&".
            Write(Path.Combine(src, ".gaim/accounts.xml"), "<account version='1.0'>"
                + "<account><protocol>prpl-yahoo</protocol><name>bob</name><alias>Tom &amp; Jerry</alias>"
                + "<settings><setting name='server' type='string'>scs.msg.yahoo.com</setting></settings></account>"
                + "<account><protocol>prpl-jabber</protocol><name>me@jabber.org/Gaim</name></account></account>");
            // The plugin paths point into src's app folder. After apply they must point into
            // dst's.
            string app = Path.Combine(src, "app");
            Write(Path.Combine(src, ".gaim/prefs.xml"), "<pref version='1' name='/'>"
                + "<pref name='core'><pref name='proxy'><pref name='type' value='http'/><pref name='host' value='proxy.example.com'/><pref name='port' value='8080'/></pref></pref>"
                + "<pref name='gaim'><pref name='gtk'><pref name='conversations'><pref name='font_size' value='3'/></pref>"
                + "<pref name='plugins'><pref name='loaded' type='stringlist'><item value='" + app + "/autorecon.so'/><item value='" + app + "/notify.so'/></pref></pref></pref></pref>"
                + "<pref name='plugins'><pref name='gtk'><pref name='X11'><pref name='notify'><pref name='type_im' value='1'/></pref></pref></pref></pref></pref>");
            string dst = Install("dst", "gaim", "#!/bin/sh\necho \"Gaim 2.0.0\"\n");

            // The script's "2.0.0" is reported with four parts, as 2.0.0.0.
            DetectStoreApply("Gaim", "2.0.0.0", src, dst);

            XmlDocument status = Load(Path.Combine(dst, ".gaim/status.xml"));
            Assert.Equal(new[] { "Lunch", "Gone home" }, status.SelectNodes("/statuses/status/@name").Cast<XmlNode>().Select(n => n.Value));
            Assert.Equal("Out to lunch", Value(status, "/statuses/status[@name='Lunch']/message"));
            Assert.Equal("extended_away", Value(status, "/statuses/status[@name='Gone home']/state"));

            XmlDocument accounts = Load(Path.Combine(dst, ".gaim/accounts.xml"));
            Assert.Equal("bob", Value(accounts, "/account/account[1]/name"));
            Assert.Equal("Tom & Jerry", Value(accounts, "/account/account[1]/alias"));
            Assert.Equal("scs.msg.yahoo.com", Value(accounts, "/account/account[1]/settings/setting[@name='server']"));
            Assert.Equal("me@jabber.org/Gaim", Value(accounts, "/account/account[2]/name"));

            XmlDocument prefs = Load(Path.Combine(dst, ".gaim/prefs.xml"));
            Assert.Equal("http", Value(prefs, "//pref[@name='proxy']/pref[@name='type']/@value"));
            Assert.Equal("proxy.example.com", Value(prefs, "//pref[@name='proxy']/pref[@name='host']/@value"));
            Assert.Equal("8080", Value(prefs, "//pref[@name='proxy']/pref[@name='port']/@value"));
            Assert.Equal("3", Value(prefs, "//pref[@name='font_size']/@value"));
            // The stored type_im of 1 is expected back as "true".
            Assert.Equal("true", Value(prefs, "//pref[@name='notify']/pref[@name='type_im']/@value"));
            string[] loaded = prefs.SelectNodes("//pref[@name='loaded']/item/@value").Cast<XmlNode>().Select(n => n.Value).ToArray();
            Assert.Contains(Path.Combine(dst, "app") + "/autorecon.so", loaded);
            Assert.Contains(Path.Combine(dst, "app") + "/notify.so", loaded);
        }

        [Fact]
        public void NotesIniFoundOnThePathIsAppliedToTheIniBesideNotes()
        {
            string src = Install("src", "notes.exe");
            // notes.ini sits in a folder put on PATH for detect and store, not beside notes.exe.
            string iniDir = Path.Combine(src, "lotus");
            Write(Path.Combine(iniDir, "notes.ini"), "[Notes]\nMailServer=CN=Mail01/O=Acme\nMailFile=mail/bob.nsf\nLocation=Office (Network)\n");
            string dst = Install("dst", "notes.exe");

            DetectStoreApply("Lotus Notes", "0.0.0.0", src, dst, iniDir);

            // In dst, the settings go to the notes.ini beside notes.exe.
            string ini = File.ReadAllText(Path.Combine(dst, "app", "notes.ini"));
            Assert.Contains("MailServer=CN=Mail01/O=Acme", ini);
            Assert.Contains("MailFile=mail/bob.nsf", ini);
            Assert.Contains("Location=Office (Network)", ini);
        }

        [Fact]
        public void PalmUsersDatAndUserFoldersAreCopied()
        {
            string src = Install("src", "palm.exe");
            Write(Path.Combine(src, "app/users.dat"), "users");
            Write(Path.Combine(src, "app/BobS/Address/address.dat"), "addresses");
            // A folder that is not a user's must not be copied.
            Write(Path.Combine(src, "app/NoData/Sub/readme.txt"), "not a user");
            string dst = Install("dst", "palm.exe");

            DetectStoreApply("Palm Desktop", "0.0.0.0", src, dst);

            Assert.Equal("users", File.ReadAllText(Path.Combine(dst, "app/users.dat")));
            Assert.Equal("addresses", File.ReadAllText(Path.Combine(dst, "app/BobS/Address/address.dat")));
            Assert.False(Directory.Exists(Path.Combine(dst, "app/NoData")));
        }

        [Fact]
        public void DreamweaverSitesArriveRenumberedWithItsPreferencesAndProfileFiles()
        {
            string src = Install("src", "dreamweaver.exe", null);
            string sites = @"Software\Macromedia\Common\8\Sites";
            // Sites are numbered 3 and 7 in src, with a count of 2 and a recent list naming Home.
            RegSet(src, sites + @"\-Summary", "Number of Sites", 2);
            RegSet(src, sites + @"\-Recent", "Site0", "Home");
            RegSet(src, sites + @"\-Site3", "Site Name", "Home");
            RegSet(src, sites + @"\-Site7", "Site Name", "Shop");
            // The Remote subkey must move with its site when the site is renumbered.
            RegSet(src, sites + @"\-Site7\Remote", "Host", "ftp.shop.example");
            RegSet(src, @"Software\Macromedia\Dreamweaver 8\Settings", "Default Document", "HTML");
            Write(Path.Combine(src, ".config/Macromedia/Dreamweaver MX 8/Configuration/snippet.txt"), "snip");
            Write(Path.Combine(src, ".config/Macromedia/Common/Personal Dictionary MX.tlx"), "words");
            string dst = Install("dst", "dreamweaver.exe", null);
            // dst holds this key before apply, and the test expects it gone afterwards.
            RegSet(dst, @"Software\Macromedia\Dreamweaver 8\Containers", "Left", "over");

            DetectStoreApply("Dreamweaver", "8.0.2.1", src, dst);

            // The new numbers are 0 and 1 in either order, so Shop's number is looked up before
            // its Remote key is read.
            string[] names = { RegGet(dst, sites + @"\-Site0", "Site Name"), RegGet(dst, sites + @"\-Site1", "Site Name") };
            Assert.Equal(new[] { "Home", "Shop" }, names.OrderBy(n => n));
            Assert.Equal("ftp.shop.example", RegGet(dst, sites + (names[0] == "Shop" ? @"\-Site0" : @"\-Site1") + @"\Remote", "Host"));
            Assert.Equal("2", RegGet(dst, sites + @"\-Summary", "Number of Sites"));
            Assert.Equal("HTML", RegGet(dst, @"Software\Macromedia\Dreamweaver 8\Settings", "Default Document"));
            Assert.False(File.Exists(KeyFile(dst, @"Software\Macromedia\Dreamweaver 8\Containers")));

            Assert.Equal("snip", File.ReadAllText(Path.Combine(dst, ".config/Macromedia/Dreamweaver MX 8/Configuration/snippet.txt")));
            Assert.Equal("words", File.ReadAllText(Path.Combine(dst, ".config/Macromedia/Common/Personal Dictionary MX.tlx")));
        }

        /// <summary>The site list transform as the engine calls it, on a sites key of the test's own.</summary>
        [Fact]
        public void DreamweaverSiteListIsRenumberedAfterTheSitesAlreadyThere()
        {
            // The test uses a key of its own under HKCU so runs do not share sites. The finally
            // removes it.
            string key = @"Software\BackEndTests.Plugins1" + Guid.NewGuid().ToString("N");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<SettingsList><Location SubType='subkey'>HKCU\\" + key + "\\Sites</Location></SettingsList>");
            PackageSettingsList list = new PackageSettingsList(doc.DocumentElement, null);
            KeyTree stored = new KeyTree("Sites");
            stored.AddSubKey("-Site3");
            stored.AddSubKey("-Site7");
            // Deferred so the insert runs only after the existing keys are made.
            Func<string[]> insert = () => ((KeyTree)PluginManager.Instance.InvokePluginMethod("DreamweaverPlugin.dll", "SettingsPackageLib.ITransform",
                "ExcludeSummaryKeyInsert", new TransformOptions(null, list, stored, new SymbolTable(), null))).SubKeys.Select(k => k.Key).ToArray();
            try
            {
                // The registry already holds -Site0 besides -Summary and -Recent, so the stored
                // -Site3 and -Site7 become -Site1 and -Site2.
                using (RegistryKey sites = Registry.CurrentUser.CreateSubKey(key + @"\Sites"))
                    foreach (string name in new[] { "-Summary", "-Recent", "-Site0" })
                        sites.CreateSubKey(name).Close();
                Assert.Equal(new[] { "-Site1", "-Site2" }, insert());
            }
            finally
            {
                // Passing false means no exception if the key was never made.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        /// <summary>Stored away messages as the engine hands them to insert: one already in the profile, one new.</summary>
        [Fact]
        public void GaimAwayMessageInsertMatchesExistingNamesAndNumbersNewOnes()
        {
            // The profile already holds Lunch and Old.
            string file = Write(Path.Combine(m_engine.Dir("gaim"), "status.xml"), "<statuses><status name='Lunch'/><status name='Old'/></statuses>");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<SettingsList Name='AwayMessages'><Location Type='xml' SubType='subkey' File='" + file + "'>/statuses/status</Location></SettingsList>");
            KeyTree stored = new KeyTree("AwayMessages");
            // "lunch" differs from the existing "Lunch" only in case, and "Gone home" is not in
            // the profile.
            stored.AddValue("lunch", "1");
            stored.AddValue("Gone home", "3");
            KeyTree result = (KeyTree)PluginManager.Instance.InvokePluginMethod("GaimPlugin.dll", "SettingsPackageLib.ITransform", "EnumAwayMessageInsert",
                new TransformOptions(null, new PackageSettingsList(doc.DocumentElement, null), stored, new SymbolTable(), null));
            // The match is keyed by an XPath predicate with the profile's spelling. The new
            // message is keyed by its stored number, 3.
            Assert.Equal(new[] { "Lunch=@name='Lunch'", "3=3" }, result.Values.Select(v => v.Name + "=" + v.Data));
        }
    }
}
