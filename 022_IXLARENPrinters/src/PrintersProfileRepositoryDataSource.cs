/*
 * Loads, lists and saves PrintersProfile records through a repository, and keeps a package file on
 * disk in step with each profile. Inserts and updates save the profile, commit its printer changes
 * and then write the package, while deletes remove the printers, then the profile, then the
 * package file. Each call creates its own repository, and only the base directory is kept between
 * calls.
 */
namespace IXLAREN.Printers
{
  using System.Collections;
  using System.Collections.Generic;
  using Pridavex.DataAccess.NHRepository;
  using Pridavex.SB.ServerInclude;
using IXLAREN.Domain;
  using System.Collections.Specialized;
  using IXLAREN.ProgressionDesktop;
  using System.IO;

  public class PrintersProfileRepositoryDataSource
  {
    /// <summary>
    /// Passed to SettingsPackageUtilities on every package write or delete.
    /// </summary>
    string m_baseDirectory = "";

    public PrintersProfileRepositoryDataSource(string baseDirectory)
    {
      m_baseDirectory = baseDirectory;
    }

    public PrintersProfile GetPrintersProfile(int profileId)
    {
      PrintersProfileRepository repository = new PrintersProfileRepository();
      PrintersProfile profile = repository.Get(profileId);
      return profile;
    }

    /// <summary>
    /// Puts the one profile in a list so it can be used where a collection is expected; whatever
    /// Get returns, null included, becomes the single item.
    /// </summary>
    public ICollection GetProfile(int profileId)
    {
      PrintersProfile profile = GetPrintersProfile(profileId);
      List<PrintersProfile> list = new List<PrintersProfile>();
      list.Add(profile);
      return list;
    }
    public ICollection GetProfiles(string sessionId)
    {
      StringCollection listOfGroupNames;
      // The group filter for the session on AssociatedGroup limits which profiles are returned,
      // and the results are sorted by Name in ascending order.
      NHibernate.Expression.ICriterion[] criteria = DatabaseUtilities.GetGroupFilterCriteria(sessionId, "AssociatedGroup", out listOfGroupNames);
      PrintersProfileRepository repository = new PrintersProfileRepository();
      ICollection list = repository.FindAll(new NHibernate.Expression.Order("Name", true), criteria);
      return list;
    }

    public void InsertPrintersProfile(PrintersProfile printersProfile)
    {
      PrintersProfileRepository repository = new PrintersProfileRepository();
      repository.Save(printersProfile);
      // Printer changes are committed only after the profile itself is saved, and the package is
      // written last.
      printersProfile.CommitPrinters();
      SavePNPProfile(printersProfile);
    }

    public void UpdatePrintersProfile(PrintersProfile printersProfile, PrintersProfile original_printersProfile)
    {
      PrintersProfileRepository repository = new PrintersProfileRepository();
      PrintersProfile existingProfile = repository.Get(original_printersProfile.ID);
      // The update goes ahead only if the stored profile still exists and has the original name;
      // otherwise nothing is saved, committed or written.
      if ((existingProfile != null) && (existingProfile.Name == original_printersProfile.Name))
      {
        existingProfile.Update(printersProfile);
        repository.Update(existingProfile);
        printersProfile.CommitPrinters();
        SavePNPProfile(existingProfile);
      }
    }

    public void DeletePrintersProfile(PrintersProfile printersProfile)
    {
      PrintersProfileRepository repository = new PrintersProfileRepository();
      // The printers are removed and committed before the profile is deleted, and the package file
      // is removed last.
      printersProfile.DeleteAllPrinters();
      printersProfile.CommitPrinters();
      repository.Delete(printersProfile);
      DeletePNPProfile(printersProfile);
    }

    private void DeletePNPProfile(PrintersProfile submittedProfile)
    {
      SettingsPackageUtilities packageUtils = new SettingsPackageUtilities(m_baseDirectory, submittedProfile, "PrintersProfile", "PrintersProfile", submittedProfile.ID);
      File.Delete(packageUtils.GeneratePNPFileName());   
    }

    private void SavePNPProfile(PrintersProfile submittedProfile)
    {
			SettingsPackageUtilities packageUtils = new SettingsPackageUtilities(m_baseDirectory, submittedProfile, "PrintersProfile", "PrintersProfile", submittedProfile.ID);
      string remotePrinterXML = packageUtils.ToXMLString("RemotePrinters");
      string pnpPath = packageUtils.GeneratePNPFileName();
      packageUtils.StartPNP(pnpPath, PNPFileType.PrintersProfile);
      packageUtils.AddStringToPNP(remotePrinterXML, "KeyboardMouseandOtherHardware.xml", "PridavexUser/");
      packageUtils.EndPNP();
    }
  }
}
