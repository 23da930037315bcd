/*
 * Option names are kept as string constants, and const values are compiled into every referencing
 * assembly, so a changed value only takes effect in callers after they are rebuilt.
 */
namespace ProgressionDesktopLib
{
  /// <summary>
  /// Every member is const, so each is read through the class name, for example Options.LogFile,
  /// without creating an instance.
  /// </summary>
  public class Options
  {
    public const string FileSetList = "FileSetList";
    public const string PathDictionary = "PathDictionary";
    public const string ShowAllDriveTypes = "ShowAllDriveTypes";
    public const string DriveDictionary = "DriveDictionary";
    public const string SourceDriveDictionary = "SourceDriveDictionary";
    public const string SourceMachine = "SourceMachine";
    public const string Automatic = "Automatic";
    public const string SystemPathDictionary = "SystemPathDictionary";
    public const string SourceSystemPathDictionary = "SourceSystemPathDictionary";
    public const string DocumentTypeList = "DocumentTypeList";
    /// <summary>
    /// The key text is FileExtensionList, not the constant's own name, so a search for
    /// SystemFileExtensionList as a string will not find it.
    /// </summary>
    public const string SystemFileExtensionList = "FileExtensionList";
    public const string NetworkMigration = "NetworkMigration";
    public const string NetworkSource = "NetworkSource";
    public const string PnpFile = "PnpFile";
    public const string TemplateFile = "TemplateFile";
    public const string StoredSettings = "StoredSettings";
    public const string Express = "Express";
    public const string DetectionResultsFile = "DetectionResultsFile";
    public const string RunningApplicationsFile = "RunningApplicationsFile";
    public const string PnpContentsFile = "PnpContentsFile";
    public const string LogFile = "LogFile";
    public const string NoSpan = "NoSpan";
    public const string SpanSize = "SpanSize";
    public const string Password = "Password";
    public const string StoreNeutralPNP = "StoreNeutralPNP";
  }
}
