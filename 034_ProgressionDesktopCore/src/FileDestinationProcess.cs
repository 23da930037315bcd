using System;
using Progression;
using ProgressionDesktopLib;
using Tortaza;

namespace ProgressionDesktopCore
{

  public class FileDestinationProcess : InsertionProcess
  {
    public FileDestinationProcess(string pathToPNP, Template template, string detectResultsFilePath, string fileContentsFilePath)
      : base((PlatformNeutralPackage)new FileBasedPNP(pathToPNP), template, detectResultsFilePath, fileContentsFilePath)
    {
    }
    public override ReturnValue Insert()
    {
      ReturnValue returnValue = PrepareMigration();
      if (returnValue != ReturnValue.Success)
      {
        // On failure nothing else runs, including FinishMigration, so the package is not closed
        // and the shell is not restarted.
        return returnValue;// <- do not tell destination we're done here
      }

      // Progress bar estimation order:
      // - files - 1 per file, 4 per folder, 20 or 10 per file type filter
      // - packages - 4 per neutralizer
      // - finishing
      int numberOfUsers;
      int packageEstimate;
      int filesEstimate;
      Estimate(out numberOfUsers, out packageEstimate, out filesEstimate);

      // Needs the user environment tables filled by PrepareMigration, and must run before files
      // are inserted, which rely on the exclusions it builds.
      BuildExclusionListAndPerUserFileSets(m_sourceUserEnvironments, m_destinationUserEnvironments);

      // migrating files
      MigrateFiles(filesEstimate);

      // Migrating packages
      MigrateUsers(numberOfUsers, packageEstimate);

      FinishMigration();

      return ReturnValue.Success;
    }
  }

}
