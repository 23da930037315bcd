using System;
using System.Data;
using System.IO;
using System.Xml;
using IXLAREN.Domain;
using IXLAREN.MappedDrives;
using IXLAREN.Printers;
using IXLAREN.ProgressionDesktop;
using Pridavex.Utility.ConnectionString;

namespace IxlarenProfiles
{
    /// <summary>
    /// Does the host's part for the web module: creates its tables in the database of the
    /// configuration (ixlaren.db in the current folder), saves a mapped-drives profile and a printers
    /// profile through the data sources the profile pages use, and reads their packages back.
    /// Usage: IxlarenProfiles.exe [folder for the packages]
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // The packages folder is the first argument, else IXLAREN under the current folder. It
            // is made absolute so every path built from it stays fixed.
            IXLARENPaths paths = new IXLARENPaths(Path.GetFullPath(args.Length > 0 ? args[0] : "IXLAREN"));

            using (IDbConnection connection = ConnectionFactory.OpenDbConnection())
            {
                IDbCommand command = connection.CreateCommand();
                // The schema script is read from beside the executable, not from the current
                // folder, and is run as one command.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXLAREN.Domain.Schema.sql"));
                command.ExecuteNonQuery();
            }

            MappedDriveProfileMappingDataSource mappings = new MappedDriveProfileMappingDataSource();
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
            mappings.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
            MappedDrivesProfile drives = mappings.GetMappedDrivesProfile();
            drives.Name = "Engineering drives";
            // The package path below is built from drives.ID, and it is read only after this
            // insert has run.
            new MappedDriveProfileRepositoryDataSource(paths.MappedDriveProfilesPath).InsertMappedProfiles(drives);
            // Mapped-drive packages are read under the Network category. Printer packages use
            // PrintersProfile.PNPCategoryName.
            Show(Path.Combine(paths.MappedDriveProfilesPath, "MappedDrivesProfile" + drives.ID + ".pnp"), "Network", MappedDrivesProfile.PNPSettingName);

            PrinterItemsDataSource items = new PrinterItemsDataSource();
            items.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\hall" });
            items.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\lab", DefaultPrinter = true });
            PrintersProfile printers = items.GetPrintersProfile();
            printers.Name = "Accounts printers";
            new PrintersProfileRepositoryDataSource(paths.PrinterProfilesPath).InsertPrintersProfile(printers);
            Show(Path.Combine(paths.PrinterProfilesPath, "PrintersProfile" + printers.ID + ".pnp"), PrintersProfile.PNPCategoryName, PrintersProfile.PNPSettingName);
        }

        static void Show(string pnp, string category, string setting)
        {
            PNPReader reader = new PNPReader(pnp);
            XmlElement settings = reader.OpenStream("PridavexUser", category, setting);
            reader.Close();
            Console.WriteLine(pnp);
            Console.WriteLine(settings.OuterXml);
        }
    }
}
