using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using IXLAREN.Domain;
using IXLAREN.MappedDrives;
using IXLAREN.Printers;
using IXLAREN.ProgressionDesktop;
using Xunit;

namespace BackEnd.Tests.Ixlaren
{
    public class ProfilePackageTests
    {
        [Fact]
        public void DriveListOffersOnlyLettersTheProfileDoesNotMap()
        {
            // Not run through the host; these drive lists are built with no database.
            MappedDriveProfileMappingDataSource mappings = new MappedDriveProfileMappingDataSource();
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
            MappedDrivesProfile profile = mappings.GetMappedDrivesProfile();

            string available = string.Concat(new DrivesDataSource(profile).GetAvailableDrives().Cast<DrivesData>().Select(d => d.Drive));
            // All letters Z to A except H and S, which the profile already maps.
            Assert.Equal("ZYXWVUTRQPONMLKJIGFEDCBA", available);
            // With S passed as the current letter it is offered again, so an edited mapping can
            // keep its letter; H stays out.
            string selectable = string.Concat(new DrivesDataSource(profile, "S").GetSelectableDrives().Cast<DrivesData>().Select(d => d.Drive));
            Assert.Equal("ZYXWVUTSRQPONMLKJIGFEDCBA", selectable);
        }

        /// <summary>Saves a mapped-drives profile through the data sources as the profile page does; returns its package.</summary>
        public static string SaveMappedDrivesProfile()
        {
            // Runs in the host so the profile can be saved; only the package path comes back.
            return IxlarenHost.Call(() =>
            {
                MappedDriveProfileMappingDataSource mappings = new MappedDriveProfileMappingDataSource();
                mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
                mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
                MappedDrivesProfile profile = mappings.GetMappedDrivesProfile();
                profile.Name = "Engineering drives";
                // Paths under the host's folder keep the packages inside the temp folder removed
                // at unload.
                IXLARENPaths paths = new IXLARENPaths(IxlarenHost.Here);
                new MappedDriveProfileRepositoryDataSource(paths.MappedDriveProfilesPath).InsertMappedProfiles(profile);
                // The package is named after the profile's ID, which is set by the insert.
                return Path.Combine(paths.MappedDriveProfilesPath, "MappedDrivesProfile" + profile.ID + ".pnp");
            });
        }

        public static string SavePrintersProfile()
        {
            return IxlarenHost.Call(() =>
            {
                PrinterItemsDataSource printers = new PrinterItemsDataSource();
                printers.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\hall" });
                printers.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\lab", DefaultPrinter = true });
                PrintersProfile profile = printers.GetPrintersProfile();
                profile.Name = "Accounts printers";
                IXLARENPaths paths = new IXLARENPaths(IxlarenHost.Here);
                new PrintersProfileRepositoryDataSource(paths.PrinterProfilesPath).InsertPrintersProfile(profile);
                return Path.Combine(paths.PrinterProfilesPath, "PrintersProfile" + profile.ID + ".pnp");
            });
        }

        static XmlElement Read(string pnp, string category, string setting)
        {
            PNPReader reader = new PNPReader(pnp);
            try
            {
                return reader.OpenStream("PridavexUser", category, setting);
            }
            finally
            {
                // Closed in finally so the package is not left open when reading fails.
                reader.Close();
            }
        }

        [Fact]
        public void MappedDrivesPackageHoldsEachMapping()
        {
            XmlElement drives = Read(SaveMappedDrivesProfile(), "Network", "MappedDrives");
            Assert.Equal("Engineering drives", drives.GetAttribute("Name"));
            Assert.Equal(new[] { @"H \\files\home", @"S \\files\shared" },
                drives.SelectNodes("Drives/Drive").Cast<XmlElement>().Select(d => d.GetAttribute("Letter") + " " + d.InnerText));
        }

        [Fact]
        public void PrintersPackageHoldsEachPrinterOnceWithOneDefault()
        {
            XmlElement printers = Read(SavePrintersProfile(), "KeyboardMouseandOtherHardware", "Printers");
            // Default comes out as "True"/"False"; only the lab printer carries True.
            Assert.Equal(new[] { @"\\print\hall False", @"\\print\lab True" },
                printers.SelectNodes("RemotePrinters/Printer").Cast<XmlElement>().Select(p => p.GetAttribute("Location") + " " + p.GetAttribute("Default")));
        }

        [Fact]
        public void PowerTemplateGivesTimeoutsInSeconds()
        {
            PowerProfile profile = new PowerProfile { Name = "Laptops", StandByBattery = 3, HibernateBattery = 45 };
            XmlDocument filled = new XmlDocument();
            // No fixup is applied here, so hibernate 45 goes through as given.
            filled.LoadXml(new SettingsPackageUtilities(Path.GetTempPath(), profile, 7).ToXMLString());

            XmlElement power = (XmlElement)filled.SelectSingleNode("KeyboardMouseandOtherHardware/PowerOptions");
            // Minutes become seconds: 3 × 60 = 180, and 45 × 60 = 2700 below.
            Assert.Equal("180", power["StandByBattery"].InnerText);
            Assert.Equal("2700", power["HibernateBattery"].InnerText);
            // Values the profile never set are expected at the template's defaults.
            Assert.Equal("0", power["TurnOffHDPluggedIn"].InnerText);
            Assert.Equal("Shutdown", power["PressingPowerButton"].InnerText);
            Assert.Equal("3", ((XmlElement)power.SelectSingleNode("CriticalBatteryAlarm")).GetAttribute("Percent"));
        }
    
        /// <summary>Opens the package as the desktop client does: bin/ProgressionDesktopCore.exe --load.</summary>
        static XmlDocument LoadWithTheProgram(string pnp)
        {
            // A fresh folder per load keeps the outputs of the two loads apart.
            string dir = Directory.CreateDirectory(Path.Combine(IxlarenHost.Folder, "load" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "detected.xml"), "<Template />");
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("{0} --load --file={1} --file-contents={2} --detect-results={3} --log={4}",
                Path.Combine(Engine.EngineTests.Bin, "ProgressionDesktopCore.exe"), pnp, Path.Combine(dir, "contents.xml"), Path.Combine(dir, "detected.xml"), Path.Combine(dir, "log.xml")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes Mono resolve paths without regard to case or slash style;
            // MONO_REGISTRY_PATH keeps the program's registry data in the temp folder.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = dir;
            using (Process process = Process.Start(info))
            {
                // Output is drained before waiting; with it redirected, a full pipe would block
                // the program and the wait would time out.
                process.StandardOutput.ReadToEnd();
                // Waits at most 120000 ms, two minutes.
                Assert.True(process.WaitForExit(120000));
                Assert.True(process.ExitCode == 0, File.Exists(Path.Combine(dir, "log.xml")) ? File.ReadAllText(Path.Combine(dir, "log.xml")) : "exit " + process.ExitCode);
            }
            XmlDocument contents = new XmlDocument();
            contents.Load(Path.Combine(dir, "contents.xml"));
            return contents;
        }

        [Fact]
        public void ProgramLoadsTheDrivesAndPrintersPackagesForTheirUser()
        {
            XmlDocument drives = LoadWithTheProgram(SaveMappedDrivesProfile());
            // The user must be the "PridavexUser" that the packages are written for.
            Assert.Equal("PridavexUser", drives.SelectSingleNode("Template/Users/User/@Name").Value);
            Assert.NotNull(drives.SelectSingleNode("Template/Packages/Package[@Name='System']/Package[@Name='Network']/Package[@Name='Mapped Drives'][Migrate='true']"));

            XmlDocument printers = LoadWithTheProgram(SavePrintersProfile());
            Assert.NotNull(printers.SelectSingleNode("Template/Packages/Package[@Name='System']/Package[@Name='KeyboardMouseandOtherHardware']/Package[@Name='Network Printers'][Migrate='true']"));
        }
    }
}
