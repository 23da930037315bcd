using System;
using System.Collections.Generic;
using System.Linq;
using IXLAREN.Domain;
using Xunit;

namespace BackEnd.Tests.Ixlaren
{
    public class DomainTests
    {
        [Fact]
        public void PowerProfileIsSavedFoundUpdatedAndDeleted()
        {
            // Every test here runs in one shared host whose database lives for the whole run, so
            // each test uses its own names and IDs to stay clear of the others' rows.
            IxlarenHost.Run(() =>
            {
                PowerProfileRepository repository = new PowerProfileRepository();
                PowerProfile profile = new PowerProfile { Name = "Laptops", StandByBattery = 10, HibernateBattery = 5 };
                // With stand-by 10 and hibernate 5, the stored hibernate value is expected to be
                // 15 and the critical battery alarm action forced.
                profile.FixupHibernateValues();
                repository.Save(profile);
                // -1 is what this test treats as an unsaved ID; Save must assign a real one.
                Assert.NotEqual(-1, profile.ID);

                PowerProfile stored = repository.Get(profile.ID);
                Assert.Equal(15, stored.HibernateBattery);
                Assert.True(stored.CriticalBatteryAlarmActionForced);
                stored.Name = "Office laptops";
                repository.Update(stored);
                Assert.Contains(repository.FindAll(), p => p.Name == "Office laptops");

                repository.Delete(stored);
                Assert.Null(repository.Get(profile.ID));
            });
        }

        [Fact]
        public void MappedDrivesProfileKeepsItsMappingsThroughCommit()
        {
            IxlarenHost.Run(() =>
            {
                MappedDrivesProfileRepository repository = new MappedDrivesProfileRepository();
                MappedDrivesProfile profile = new MappedDrivesProfile { Name = "Drives of engineering" };
                profile.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "H", MappedDrivePath = @"\\files\home" });
                profile.InsertMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "S", MappedDrivePath = @"\\files\shared" });
                repository.Save(profile);
                // Save stores the profile; the mapping changes reach the database through
                // CommitMappings, which the reload below relies on.
                profile.CommitMappings();

                MappedDrivesProfile stored = repository.FindByProfileName("Drives of engineering");
                MappedDriveProfileMapping shared = stored.GetSettingsCollection().Cast<MappedDriveProfileMapping>().Single(m => m.MappedDrive == "S");
                // The mapping for S is replaced by one for T, and H is removed next, so after the
                // commit only T is left.
                stored.UpdateMappedDriveData(new MappedDriveProfileMapping { MappedDrive = "T", MappedDrivePath = @"\\files\team" }, shared);
                stored.DeleteMapping(stored.GetSettingsCollection().Cast<MappedDriveProfileMapping>().Single(m => m.MappedDrive == "H"));
                stored.CommitMappings();

                // Reloaded by ID so the check sees what was committed, not the objects in memory.
                stored = repository.Get(profile.ID);
                MappedDriveProfileMapping[] mappings = stored.GetSettingsCollection().Cast<MappedDriveProfileMapping>().ToArray();
                Assert.Equal(@"T \\files\team", string.Join(",", mappings.Select(m => m.MappedDrive + " " + m.MappedDrivePath)));

                // The mappings are deleted and committed before the profile itself, and the
                // mapping repository is then checked for leftovers under the old ID.
                stored.DeleteAllMappings();
                stored.CommitMappings();
                repository.Delete(stored);
                Assert.Null(repository.Get(profile.ID));
                Assert.Empty(new MappedDriveProfileMappingRepository().FindByProfileId(profile.ID));
            });
        }

        [Fact]
        public void PrintersProfileKeepsOneDefaultPrinterAndIsFoundByName()
        {
            IxlarenHost.Run(() =>
            {
                PrintersProfileRepository repository = new PrintersProfileRepository();
                PrintersProfile profile = new PrintersProfile { Name = "Printers of accounts" };
                // Both printers are inserted as default, yet only the later one, the lab printer,
                // is expected to stay default.
                profile.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\hall", DefaultPrinter = true });
                profile.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\print\lab", DefaultPrinter = true });
                // Locations are compared without regard to case, so this collides with the lab
                // printer already in the profile.
                Assert.Throws<NetLocationExistsException>(() => profile.InsertPrinter(new PrinterItem { PrinterNetworkLocation = @"\\PRINT\Lab" }));
                repository.Save(profile);
                profile.CommitPrinters();

                PrintersProfile stored = repository.FindByProfileName("Printers of accounts");
                Assert.Equal(profile.ID, stored.ID);
                // An unknown name gives null rather than an exception.
                Assert.Null(repository.FindByProfileName("No such profile"));
                Assert.Equal(@"\\print\lab", stored.GetSettingsCollection().Cast<PrinterItem>().Single(p => p.DefaultPrinter).PrinterNetworkLocation);

                stored.Name = "Printers of finance";
                repository.Update(stored);
                Assert.Equal("Printers of finance", repository.Get(profile.ID).Name);
                stored.DeleteAllPrinters();
                stored.CommitPrinters();
                repository.Delete(stored);
                Assert.Null(repository.Get(profile.ID));
                Assert.Empty(new PrintersProfileItemsRepository().FindByProfileId(profile.ID));
            });
        }

        [Fact]
        public void TemplateListHoldsTheAdminsOwnGrantedAndSharedTemplates()
        {
            IxlarenHost.Run(() =>
            {
                TemplateRepository repository = new TemplateRepository();
                Func<string, int, bool, TemplateType, Template> save = (name, owner, shared, type) =>
                {
                    Template template = new Template(name) { OwnerID = owner, ShareAll = shared, Type = type };
                    repository.Save(template);
                    return template;
                };
                // Admin 905 owns two templates; all the others belong to 906.
                save("Own", 905, false, TemplateType.Migration);
                save("Own user state", 905, false, TemplateType.UserState);
                Template direct = save("Granted", 906, false, TemplateType.Migration);
                Template byGroup = save("Granted to group", 906, false, TemplateType.Migration);
                save("Shared", 906, true, TemplateType.Migration);
                save("Not granted", 906, false, TemplateType.Migration);
                // Makes admin 905 a member of admin group 9050.
                IxlarenHost.Sql("INSERT INTO adminGroupAcl (adminGroupId, adminId) VALUES (@p0, @p1)", 9050, 905);
                // One template is granted to admin 905 directly and one to group 9050, which
                // reaches 905 through its membership.
                IxlarenHost.Sql("INSERT INTO ixlarenObjectAcl (ID, ObjectType, AdminID) VALUES (@p0, 11, @p1), (@p2, 11, @p3)",
                    direct.ID, 905, byGroup.ID, 9050);

                // The list should hold 905's own migration template plus those granted directly,
                // by group or shared with all; the user-state one fails the type filter and "Not
                // granted" has no grant.
                IList<Template> templates = repository.FindByTemplateType(TemplateType.Migration, "905");
                Assert.Equal(new[] { "Granted", "Granted to group", "Own", "Shared" }, templates.Select(t => t.Name));
                Assert.All(templates, t => Assert.Equal(TemplateType.Migration, t.Type));
            });
        }
    }
}
