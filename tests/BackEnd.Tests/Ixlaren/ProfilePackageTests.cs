using System.Collections;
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
            MappedDriveProfileMappingDataSource mappings = new MappedDriveProfileMappingDataSource();
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
            MappedDrivesProfile profile = mappings.GetMappedDrivesProfile();

            string available = string.Concat(new DrivesDataSource(profile).GetAvailableDrives().Cast<DrivesData>().Select(d => d.Drive));
            Assert.Equal("ZYXWVUTRQPONMLKJIGFEDCBA", available);
            string selectable = string.Concat(new DrivesDataSource(profile, "S").GetSelectableDrives().Cast<DrivesData>().Select(d => d.Drive));
            Assert.Equal("ZYXWVUTSRQPONMLKJIGFEDCBA", selectable);
        }

        /// <summary>Saves a mapped-drives profile through the data sources as the profile page does; returns its package.</summary>
        public static string SaveMappedDrivesProfile()
        {
            return IxlarenHost.Call(() =>
            {
                MappedDriveProfileMappingDataSource mappings = new MappedDriveProfileMappingDataSource();
                mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
                mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
                MappedDrivesProfile profile = mappings.GetMappedDrivesProfile();
                profile.Name = "Engineering drives";
                IXLARENPaths paths = new IXLARENPaths(IxlarenHost.Here);
                new MappedDriveProfileRepositoryDataSource(paths.MappedDriveProfilesPath).InsertMappedProfiles(profile);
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
            Assert.Equal(new[] { @"\\print\hall False", @"\\print\lab True" },
                printers.SelectNodes("RemotePrinters/Printer").Cast<XmlElement>().Select(p => p.GetAttribute("Location") + " " + p.GetAttribute("Default")));
        }

        [Fact]
        public void PowerTemplateGivesTimeoutsInSeconds()
        {
            PowerProfile profile = new PowerProfile { Name = "Laptops", StandByBattery = 3, HibernateBattery = 45 };
            XmlDocument filled = new XmlDocument();
            filled.LoadXml(new SettingsPackageUtilities(Path.GetTempPath(), profile, 7).ToXMLString());

            XmlElement power = (XmlElement)filled.SelectSingleNode("KeyboardMouseandOtherHardware/PowerOptions");
            Assert.Equal("180", power["StandByBattery"].InnerText);
            Assert.Equal("2700", power["HibernateBattery"].InnerText);
            Assert.Equal("0", power["TurnOffHDPluggedIn"].InnerText);
            Assert.Equal("Shutdown", power["PressingPowerButton"].InnerText);
            Assert.Equal("3", ((XmlElement)power.SelectSingleNode("CriticalBatteryAlarm")).GetAttribute("Percent"));
        }
    }
}
