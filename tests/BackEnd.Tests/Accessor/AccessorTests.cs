using System;
using System.IO;
using System.Xml;
using Accessor;
using Microsoft.Win32;
using Progression;
using SettingsPackageLib;
using Xunit;

namespace BackEnd.Tests.Accessor
{
    public class AccessorTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "acc-" + Guid.NewGuid().ToString("N"));

        public AccessorTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static PackageLocation At(string location, string type, string subType, string file, string dataType = "")
        {
            return new PackageLocation(location, type, subType, default(OverwriteOption), dataType, file);
        }

        [Fact]
        public void RegistryKeyTreeAndValueAreCopiedToAnotherKey()
        {
            // A fresh key name for each run keeps runs from meeting each other's or leftover
            // values; the finally removes the whole tree.
            string root = @"Software\BackEndTests.Accessor" + Guid.NewGuid().ToString("N");
            string hkcu = @"HKEY_CURRENT_USER\" + root;
            try
            {
                using (RegistryKey src = Registry.CurrentUser.CreateSubKey(root + @"\Src"))
                {
                    src.SetValue("Name", "Bob");
                    src.SetValue("Count", 5);
                    using (RegistryKey sub = src.CreateSubKey("Sub")) sub.SetValue("X", "1");
                }
                RegistryAccessor accessor = new RegistryAccessor();
                object tree = accessor.Extract(At(hkcu + @"\Src", "registry", "subkey", ""));
                accessor.Insert(At(hkcu + @"\Dst", "registry", "subkey", ""), tree);
                // Count was set from an int, so it is a DWORD; it is inserted as "dword" under a
                // new name, and the boxed int 5 is expected back.
                accessor.Insert(At(hkcu + @"\Dst\Copy", "registry", "value", "", "dword"),
                    accessor.Extract(At(hkcu + @"\Src\Count", "registry", "value", "")));

                using (RegistryKey dst = Registry.CurrentUser.OpenSubKey(root + @"\Dst"))
                {
                    Assert.Equal("Bob", dst.GetValue("Name"));
                    Assert.Equal(5, dst.GetValue("Copy"));
                    Assert.Equal("1", dst.OpenSubKey("Sub").GetValue("X"));
                }
            }
            finally
            {
                // Passing false lets cleanup go on quietly when the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(root, false);
            }
        }

        [Fact]
        public void XmlValueIsExtractedAndInsertedIntoANewFile()
        {
            XMLAccessor accessor = new XMLAccessor();
            string src = Write("src.xml", "<config><user name='a'>Bob</user></config>");
            object value = accessor.Extract(At("/config/user", "xml", "value", src));
            Assert.Equal("Bob", value);

            // The "new" folder does not exist yet, so Insert has to create both the folder and the
            // file.
            string dst = Path.Combine(dir, "new", "dst.xml");
            accessor.Insert(At("/settings/user", "xml", "value", dst), value);
            XmlDocument doc = new XmlDocument();
            doc.Load(dst);
            Assert.Equal("Bob", doc.SelectSingleNode("/settings/user").InnerText);
        }

        [Fact]
        public void XmlWithADefaultNamespaceIsReadThroughTheDefaultPrefix()
        {
            string src = Write("ns.xml", "<config xmlns='urn:test'><user>Bob</user></config>");
            // A document with a default namespace is reached through the "default" prefix, not
            // through bare element names.
            Assert.Equal("Bob", new XMLAccessor().Extract(At("/default:config/default:user", "xml", "value", src)));
        }

        [Fact]
        public void IniValueIsExtractedAndInsertedIntoANewFile()
        {
            IniAccessor accessor = new IniAccessor();
            string src = Write("src.ini", "[Main]\nWidth=80\n");
            object value = accessor.Extract(At(@"Main\Width", "ini", "value", src));
            Assert.Equal("80", value);

            string dst = Path.Combine(dir, "new", "dst.ini");
            accessor.Insert(At(@"View\Width", "ini", "value", dst), value);
            Assert.Equal("80", accessor.Extract(At(@"View\Width", "ini", "value", dst)));
            // A key that is not in the file gives null, not an empty string.
            Assert.Null(accessor.Extract(At(@"View\Height", "ini", "value", dst)));
        }

        const string Plist = "<?xml version='1.0'?><plist version='1.0'><dict><key>Name</key><string>Bob</string><key>Sync</key><true/></dict></plist>";

        [Fact]
        public void PlistStringIsExtractedAndInsertedIntoANewFile()
        {
            PListAccessor accessor = new PListAccessor();
            string src = Write("src.plist", Plist);
            object value = accessor.Extract(At("Name", "plist", "value", src));
            Assert.Equal("Bob", value);

            string dst = Path.Combine(dir, "dst.plist");
            accessor.Insert(At("Name", "plist", "value", dst, "string"), value);
            Assert.Equal("Bob", accessor.Extract(At("Name", "plist", "value", dst)));
        }

        [Fact]
        public void PlistTrueIsReadAsTrueAndWrittenBackAsTrue()
        {
            PListAccessor accessor = new PListAccessor();
            string src = Write("bool.plist", Plist);
            object value = accessor.Extract(At("Sync", "plist", "value", src));
            // A plist <true/> is read as the string "true".
            Assert.Equal("true", value);

            string dst = Write("dst.plist", "<plist version='1.0'><dict><key>Sync</key><false/></dict></plist>");
            accessor.Insert(At("Sync", "plist", "value", dst, "bool"), value);
            // With the "bool" data type the stored <false/> is replaced by an element, not by
            // text.
            Assert.Contains("<true />", File.ReadAllText(dst));
            Assert.Equal("true", accessor.Extract(At("Sync", "plist", "value", dst)));
        }

        [Fact]
        public void FileIsExtractedAsATokenAndInsertedFromThePackage()
        {
            FileAccessor accessor = new FileAccessor();
            string src = Write("notes.txt", "hello");
            // A file is not read into the value; Extract gives a token naming the file.
            FileToken token = Assert.IsType<FileToken>(accessor.Extract(At("", "file", "value", src)));

            FileBasedPNP pnp = new FileBasedPNP(Path.Combine(dir, "package.pnp"));
            pnp.OpenWrite();
            pnp.AddSettingFile(token.FilePath);
            pnp.Close();
            // Insert takes the file's data from the package, so the package is written and closed
            // first, then reopened for reading and set as the token's owner.
            pnp.OpenRead();
            token.OwnerPNP = pnp;
            string dst = Path.Combine(dir, "copy", "notes.txt");
            accessor.Insert(At("", "file", "value", dst), token);
            pnp.Close();
            Assert.Equal("hello", File.ReadAllText(dst));
        }
    }
}
