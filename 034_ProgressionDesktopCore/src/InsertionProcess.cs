/*
 * Restores a migration package onto the destination machine: files and folders first, then
 * per-user application settings, then a finishing step. A subclass's Insert is expected to call
 * PrepareMigration (which opens the package and runs LoadMetaData), then Estimate, MigrateFiles,
 * MigrateUsers and FinishMigration, in that order, as FileDestinationProcess does. Estimate and
 * the Order methods read Template, which only LoadMetaData sets. LoadMetaData also fills the user
 * environment tables and the shared path dictionary that every later file, folder and settings
 * insertion uses to turn source paths into destination paths. Failures of single items are logged
 * and skipped, while thread aborts, out-of-disk-space and socket errors are rethrown to stop the
 * run.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Progression;
using Users;
using Paths;
using ProgressionDesktopLib;
using ProgressionDesktopCore.Properties;
using SettingsPackageNeutralizer;
using SettingsPackageLib;
using Tortaza;
using System.Diagnostics.CodeAnalysis;
using NetworkLib;

namespace ProgressionDesktopCore
{
/// <summary>
/// Holds the state shared across the insertion steps, so the fields below are only meaningful after
/// LoadMetaData and the Order methods have filled them.
/// </summary>
public abstract class InsertionProcess : NeutralizationProcess
{
  /// <summary>
  /// Keyed by source user name, holding that user's path dictionary from the package; only users
  /// with Migrate set are added, in LoadMetaData.
  /// </summary>
  protected Hashtable m_sourceUserEnvironments = new Hashtable();
  /// <summary>
  /// Keyed by destination user name, holding the destination profile's path dictionary, whether
  /// that profile was detected or newly created.
  /// </summary>
  protected Hashtable m_destinationUserEnvironments = new Hashtable();

  /// <summary>
  /// Null until LoadMetaData runs; after that it is the package's file contents template with the
  /// selections and destinations merged in.
  /// </summary>
  protected Template m_fileContentsTemplate;
  protected string m_fileContentsFilePath;

  // maps string tokens to file system paths
  protected PathDictionary m_pathDictionary;

  // destination specific info
  protected ArrayList m_usersToMigrate = new ArrayList();
  /// <summary>
  /// Stays null until OrderNeutralizers builds it; InsertSettings iterates it, so settings cannot
  /// be inserted before ordering.
  /// </summary>
  protected ArrayList m_appsToMigrate;

  // constructor
  protected InsertionProcess(String fileContentsFilePath)
  {
    m_fileContentsFilePath = fileContentsFilePath;
    // The dictionary made here is replaced by a fresh one in LoadMetaData, which fills it from the
    // template and the merged user paths.
    m_pathDictionary = new PathDictionary();
  }

  // constructor
  protected InsertionProcess(PlatformNeutralPackage pnp, Template template, 
                             string detectResultsFilePath, string fileContentsFilePath)
      : base(pnp, template, detectResultsFilePath)
  {
    m_fileContentsFilePath = fileContentsFilePath;
    // Replaced by LoadMetaData, so translations before metadata loading see an empty dictionary.
    m_pathDictionary = new PathDictionary();
  }

  /// <summary>
  /// Implementations return a ReturnValue such as Success, or pass on the failure status from
  /// PrepareMigration.
  /// </summary>
  public abstract ReturnValue Insert();

  /// 
  /// original allusers template of what was on the source machine
  /// 
  public override Template Template
  {
    // Returns the merged file contents template rather than the detection template, so OrderUsers,
    // OrderNeutralizers and CountFiles all work on package contents plus selections.
    get { return m_fileContentsTemplate; }
  }

  /// <summary> 
  /// Prepares the migration. Makes checks against the pnp, loads metadata, and if there are
  /// problems returns the appropriate status info to the caller.
  /// </summary> 
  protected ReturnValue PrepareMigration()
  {
    // Only a wrong password is turned into a status here; any other failure from opening the
    // package propagates to the caller.
    try
    {
      m_pnp.OpenRead();
    }
    // if invalid password return so
    catch (InvalidPasswordException)
    {
      return ReturnValue.InvalidPassword;
    }
    try
    {
      // Metadata loading can create destination users and profiles, so errors from that work also
      // end up in the handlers below.
      LoadMetaData();
    }
    catch (ThreadAbortException)
    {
      // Rethrown before the general handler so an aborted thread is not reported as an invalid
      // package.
      throw;
    }
    catch (System.Net.Sockets.SocketException)
    {
      // A dropped network connection to the package is reported separately so the caller can tell
      // it apart from a corrupt package.
      return ReturnValue.Disconnected;
    }
    catch (UnauthorizedAccessException e)
    {
      Log.Instance.BeginGroup(m_resources.GetString("UnauthorizedAccessException"), Log.LogLevel.ERROR); // Do not localize!
      Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
      Log.Instance.EndGroup();
      // Access problems are logged under their own heading but return the same status as any other
      // load failure.
      return ReturnValue.UnknownError;
    }
    catch (Exception e)
    {
      // tell destination that pnp is not valid
      Log.Instance.BeginGroup(m_resources.GetString("InvalidPnp"), Log.LogLevel.ERROR); // Do not localize!
      Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
      Log.Instance.EndGroup();
      // Any other exception, including a failed reflection call to the shortcut converter in
      // LoadMetaData, ends preparation with UnknownError.
      return ReturnValue.UnknownError;
    }
    return ReturnValue.Success;
  }

  /// <summary>
  /// Estimates the number of user insertions, number of packages inserted, and number of files inserted.
  /// </summary>
  /// <param name="numberOfUsers"></param>
  /// <param name="packageEstimate"></param>
  /// <param name="filesEstimate"></param>
  protected void Estimate(out int numberOfUsers, out int packageEstimate, out int filesEstimate)
  {
    // The three counts also fill m_usersToMigrate and m_appsToMigrate, which MigrateUsers and
    // InsertSettings use afterwards.
    numberOfUsers = OrderUsers();
    packageEstimate = OrderNeutralizers();
    filesEstimate = CountFiles();

    // Registers the top-level progress entries: one for files, one per user (or a single settings
    // entry) and a fixed finishing entry.
    Progress.Instance.BeginEstimate();

    // Example: with one file, one folder and one filter without a folder selected, filesEstimate
    // is 1 + 4 + 20 = 25 and a single Files entry of 25 is registered.
    if (filesEstimate > 0)
    {
      Progress.Instance.Estimate(m_resources.GetString("Files"), filesEstimate);
    }

    // The same package weight is charged once per user, since every user gets all selected
    // applications; with 3 apps (12 units) and 2 users, two entries of 12 are registered.
    if (packageEstimate > 0)
    {
      if (numberOfUsers > 0)
      {
        foreach (TemplateUserBlock user in m_usersToMigrate)
        {
          // An empty destination is labelled with the source name, matching SetupUser, which falls
          // back to the source name in that case.
          if (user.Name == user.Destination || (String)user.Destination == String.Empty)
          {
            Progress.Instance.Estimate(user.Name, packageEstimate);
          }
          else
          {
            string mapping = string.Format(m_resources.GetString("MappedUserNameProgress"), user.Name, user.Destination);
            Progress.Instance.Estimate(mapping, packageEstimate);
          }
        }
      }
      else
      {
        // With no users to migrate, settings are still applied once outside any user, so one entry
        // named for settings is registered.
        Progress.Instance.Estimate(m_resources.GetString("Settings"), packageEstimate);
      }
    }

    // Finish and external utilities take about 4 steps 
    Progress.Instance.Estimate(m_resources.GetString("Finishing"), 4);

    // The finishing entry of 4 is added even when there are no files or packages, so this estimate
    // is never empty.
    Progress.Instance.EndEstimate();
  }
      
  /// <summary>
  /// Estimates individial file sets
  /// </summary>
  protected void EstimateIndiviualFileSets()
  {
    // Runs inside the Files progress group opened by MigrateFiles, breaking that group's total
    // down per file set.
    Progress.Instance.BeginEstimate();

    // Type filters get no entries of their own; their weights are pooled here into one entry, so
    // two filters, one without a folder, give 20 + 10 = 30.
    int remainder = 0;

    // Weights match CountFiles: 1 per file, 4 per folder, 20 for a filter with an empty folder and
    // 10 for a filter limited to a folder.
    foreach (FileSet fileSet in InclusionFileSets)
    {
      if (fileSet.IsFile)
      {
        Progress.Instance.Estimate(fileSet.FullPath, 1);
      }
      else if (fileSet.IsFolder)
      {
        Progress.Instance.Estimate(fileSet.FullPath, 4);
      }
      else if ((String)fileSet.Folder == String.Empty)
      {
        remainder += 20;
      }
      else
      {
        remainder += 10;
      }
    }

    if (remainder > 0)
    {
      Progress.Instance.Estimate(m_resources.GetString("FileTypeFilters"), remainder);
    }
    Progress.Instance.EndEstimate();
  }

  /// <summary>
  /// Does nothing when CountFiles found no files, which also keeps the Files log and progress
  /// groups from being opened.
  /// </summary>
  protected void MigrateFiles(int filesEstimate)
  {
    if (filesEstimate > 0)
    {
      string group = m_resources.GetString("Files");
      Log.Instance.BeginGroup(group);
      Progress.Instance.BeginGroup(group);
      EstimateIndiviualFileSets();
      // The finally below closes both groups even when InsertFiles rethrows an abort, disk-space
      // or socket error.
      try
      {
        InsertFiles();
      }
      finally
      {
        Progress.Instance.EndGroup();
        Log.Instance.EndGroup();
      }
    }
  }
  /// <summary>
  /// Settings are applied once per user in m_usersToMigrate, or once with a null user when there
  /// are none, so InsertSettings always runs at least once when packages are selected.
  /// </summary>
  protected void MigrateUsers(int numberOfUsers, int packageEstimate)
  {
    if (numberOfUsers > 0)
    {
      foreach (TemplateUserBlock user in m_usersToMigrate)
      {
        MigrateUser(user, packageEstimate);
      }
    }
    else 
    {
      MigrateUser(null, packageEstimate);
    }
  }
  /// <summary>
  /// SetupUser assigns the context through its out parameter as it goes, so a profile loaded before
  /// a later failure is still unloaded by FinishUser in the finally.
  /// </summary>
  protected void MigrateUser(TemplateUserBlock userBlock, int packageEstimate)
  {
    UserContext userContext = null;
    try
    {
      SetupUser(userBlock, packageEstimate, out userContext);

      if (packageEstimate > 0)
      {
        // A null user name means settings are inserted without switching any Neutralizer to a
        // specific user.
        InsertSettings((userBlock == null) ? null : userBlock.Destination);
      }
    }
    catch (ThreadAbortException)
    {
      throw;
    }
    catch (PlatformNeutralPackageOutOfDiskSpaceException)
    {
      // Running out of disk space stops the whole migration instead of moving on to the next user.
      throw;
    }
    catch (System.Net.Sockets.SocketException)
    {
      throw;
    }
    catch (Exception e)
    {
      // Logs the innermost exception's message, naming the current user when settings were not
      // tied to a user block.
      e = ExceptionHelper.GetInnermostException(e);
      Log.Instance.LogItem(
        String.Format(m_resources.GetString("ErrorInsertingUser"), (userBlock == null) ? User.GetCurrentUserName() : userBlock.Destination, e.Message), Log.LogLevel.ERROR);
      Log.Instance.LogItem(e.ToString(), Log.LogLevel.DEBUG);
    }
    finally
    {
      // Always runs, ending the log and progress groups that SetupUser opened and unloading any
      // profile it loaded.
      FinishUser((userBlock == null) ? null : userBlock.Destination, packageEstimate, userContext);
    }
  }
    
  /// <summary>
  /// Resolves the destination account, opens the user's log and progress groups, loads the profile,
  /// points the package at the source user and, for administrators, restores account and group
  /// details.
  /// </summary>
  protected void SetupUser(TemplateUserBlock userBlock, int packageEstimate, out UserContext context)
  {
    CaseInsensitiveString destinationUserName = null;
    CaseInsensitiveString sourceUserName = null;

    string destinationUserPassword = null;
    CaseInsensitiveString[] destinationGroups = null;

    if (userBlock != null)
    {
      sourceUserName = userBlock.Name;
      destinationUserName = userBlock.Destination;
      // An unmapped user keeps its source name; for example a source user with an empty
      // Destination is restored into an account of the same name.
      if (destinationUserName == null || (String)destinationUserName == String.Empty)
      {
        // User wasn't mapped, so log warning and use the same as source
        Log.Instance.LogItem("Unspecified destination for user: " + sourceUserName, Log.LogLevel.WARN);
        destinationUserName = sourceUserName;
      }
      destinationUserPassword = userBlock.Password;
      ArrayList groups = new ArrayList();
      // Copies each group name into a fresh CaseInsensitiveString array that AddToGroups accepts.
      foreach (CaseInsensitiveString s in userBlock.GroupMembership)
      {
        string group = (string)s;
        groups.Add(new CaseInsensitiveString(group));
      }
      destinationGroups = (CaseInsensitiveString[])groups.ToArray(typeof(CaseInsensitiveString));
    }

    // Groups are opened only when packages will be inserted; FinishUser closes them under the same
    // condition, so the two must stay in step.
    if (packageEstimate > 0)
    {
      if (userBlock == null)
      {
        string group = m_resources.GetString("Settings");
        Log.Instance.BeginGroup(group);
        Progress.Instance.BeginGroup(group);
      }
      else if (sourceUserName == destinationUserName)
      {
        Log.Instance.BeginGroup(sourceUserName);
        Progress.Instance.BeginGroup(sourceUserName);
      }
      else
      {
        string name = string.Format(m_resources.GetString("MappedUserNameProgress"), sourceUserName, destinationUserName);
        Log.Instance.BeginGroup(name);
        Progress.Instance.BeginGroup(name);
      }
    }

    // With no user block there is no account: context stays null and no profile or package user is
    // set.
    context = null;
    User user = null;
    if (destinationUserName != null)
    {
      user = new User(destinationUserName);
      user.Password = destinationUserPassword;

      // Loads the user profile
      context = new UserContext(user);

      // Failing to add the user to groups is logged and setup continues, so settings are still
      // inserted.
      try
      {
        // Adds the user to the specified group
        user.AddToGroups(destinationGroups, true);
      }
      catch (Exception)
      {
        Log.Instance.LogItem(m_resources.GetString("AddToGroupsFailed"), Log.LogLevel.ERROR);
      }
    }

    // Load registry settings (that are not in immediate form)
    if (context != null)
    {
      // The current user's profile is already loaded, so Load here and Unload in FinishUser are
      // both skipped for that account.
      if (!User.IsCurrentUser(destinationUserName))
      {
        context.Load();
      }
      // Points package reads at the source user's data, while settings are written into the
      // destination context loaded above.
      m_pnp.SetUser(sourceUserName);
    }

    // Account details are restored only by an administrator and only for users not created from an
    // all-users wildcard destination; user is non-null only when userBlock is, so userBlock is
    // safe to read here.
    if (user != null && User.CurrentUserIsAdmin() && !userBlock.CreatedFromAllUsersWildcardDestination)
    {
      try
      {
        User.UserInfo userInfo = (User.UserInfo)m_pnp.GetObjectFromStream(typeof(User.UserInfo), "UserInfo", true);
        if (userInfo != null)
        {
          if (userInfo.FullName != null)
          {
            CaseInsensitiveString origFullname = new CaseInsensitiveString(userInfo.FullName);
            // A full name equal to the source account's user name is cleared to an empty string
            // instead of being copied over.
            userInfo.FullName = (User.GetUserName(userBlock.Name).CompareTo(origFullname) == 0) ?
                                "" : userInfo.FullName;
          }
          user.SetInfo(userInfo);
        }

        SerializableStringDictionary groupInfo = (SerializableStringDictionary)m_pnp.GetObjectFromStream(typeof(SerializableStringDictionary), "GroupInfo", true);
        if (groupInfo != null)
        {
          // Each key is a group SID and its value the stored comment; groups whose SID is not
          // valid on this machine are skipped.
          foreach (string groupSid in groupInfo.Keys)
          {
            Group group = new Group(groupSid);
            Group.GroupInfo previousGroupInfo = new Group.GroupInfo();
            if (group.IsValidSid)
            {
              previousGroupInfo.Name = groupSid;
              previousGroupInfo.Comment = groupInfo[groupSid];
              group.SetInfo(previousGroupInfo);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Failures here only cost account details, so they are logged as warnings and setup
        // continues.
        Log.Instance.LogItem("Failed to set user info.", Log.LogLevel.WARN);
        Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
      }

    }
  }

  /// <summary>
  /// Counterpart of SetupUser: groups are ended under the same packageEstimate test and the profile
  /// is unloaded under the same current-user test used for loading.
  /// </summary>
  protected void FinishUser(CaseInsensitiveString destinationUserName, int packageEstimate, UserContext context)
  {
    if (packageEstimate > 0)
    {
      Progress.Instance.EndGroup();
      Log.Instance.EndGroup();
    }

    // must be here, outside of the try-finally
    if (context != null && !User.IsCurrentUser(destinationUserName))
    {
      // Unloading is done under a lock on a shared type object, so only one profile unload at a
      // time runs in this process through this path.
      lock (typeof(ProgressionDesktopCore))
      {
        context.Unload();
      }
    }
  }

  /// <summary>
  /// Explorer is restarted before the finishing group begins, and the package is closed last, after
  /// all files and settings have been read.
  /// </summary>
  protected void FinishMigration()
  {
    RestartExplorer();

    Progress.Instance.BeginGroup(m_resources.GetString("Finishing"));

    m_pnp.Close();

    Progress.Instance.EndGroup();
  }

      /// <summary>
      /// Restart the explorer process, unless we were started by the
      /// desktop application on a Win32Windows platform.
      /// </summary>
  protected void RestartExplorer()
  {
    // The restart is skipped only on Win32Windows platforms when the parent process has the exact
    // name checked below; elsewhere on Windows it always happens.
    if (WindowsVersion.IsWindows())
    {
      bool doRestartExplorer = true;
      if (EnvironmentEx.OSVersion.Platform == PlatformID.Win32Windows)
      {
        ProcessManipulation pm = new ProcessManipulation();
        CaseInsensitiveString parentProcessName = pm.GetParentProcessName();
        if (parentProcessName == "ProgressionDesktop.exe") // Do not localize
        {
          doRestartExplorer = false;
        }
      }
      if (doRestartExplorer)
      {
        ProcessManipulation.RestartExplorer();
      }
    }
  }

	/// <summary>
	/// Loads the meta data from the pnp: the file contents template and the user path dictionaries.
	/// </summary>
  protected void LoadMetaData()
  {
    // Stays false when no file contents path was given or loading from it failed, in which case
    // the package itself is read.
    bool loaded = false;

    if (m_fileContentsFilePath != String.Empty)
    {
      m_fileContentsTemplate = new Template();
      loaded = m_fileContentsTemplate.Load(m_fileContentsFilePath);
    }

    if (!loaded)
    {
      // No file contents template, so load everything now
      PnpLoadProcess loader = new PnpLoadProcess();
      // Reads the metadata straight from the package, using the detection template, and takes its
      // file contents template.
      loader.Load(m_pnp, m_detectTemplate);
      m_fileContentsTemplate = loader.FileContents;
    }

    // for settings migration:
    // clone the file contents template before merging in the selections
    Template anyUserTemplateOnPnp = new Template(m_fileContentsTemplate);

    // add the selection info to the file contents template
    // this MUST be done before the children are sorted around
    m_fileContentsTemplate.MergeSelectionsAndDestinations(m_selectionTemplate, m_detectTemplate);

    // Create destination path dictionary
    m_pathDictionary = new PathDictionary();
    // The template's own paths go in first; each migrated user's merged source and destination
    // paths are added below.
    m_pathDictionary.AddPaths(m_fileContentsTemplate.PathDictionary);

    CaseInsensitiveHashtable userNameMap = new CaseInsensitiveHashtable();
    // Only users marked Migrate are processed; their source environment is recorded before the
    // destination is resolved.
    foreach (TemplateUserBlock ucb in m_fileContentsTemplate.Users.Children)
    {
      if (ucb.Migrate)
      {
        m_sourceUserEnvironments[ucb.Name] = ucb.SystemPathDictionary;
        // Create destination user if not exist    
        // first find matching user
        TemplateUserBlock destinationUser = null;
        // Looks up the first detected local account whose name equals this user's destination,
        // comparing case-insensitively.
        foreach (TemplateUserBlock user in m_detectTemplate.Users.Children)
        {
          if (user.Name == ucb.Destination)
          {
            destinationUser = user;
            break;
          }
        }

        SystemPathDictionary destinationLocalPathDictionary = null;

        // A missing account or one without a profile is created with a profile; an existing
        // profile is reused as detected.
        if (destinationUser == null || !destinationUser.HasProfile)
        {
          UserCreationProcess userCreator = new UserCreationProcess();
          CaseInsensitiveString[] groups;
          // A user with no recorded group memberships is created in the local built-in Users
          // group.
          if (ucb.GroupMembership.Length == 0)
          {
            // Use the local name of the Users group
            groups = new CaseInsensitiveString[] { Group.BuiltinUsersGroup.GroupName };
          }
          else
          {
            ArrayList groupss = new ArrayList();
            foreach (CaseInsensitiveString s in ucb.GroupMembership)
            {
              string group = (string)s;
              groupss.Add(new CaseInsensitiveString(group));
            }
            groups = (CaseInsensitiveString[])groupss.ToArray(typeof(CaseInsensitiveString));
          }
          destinationLocalPathDictionary = userCreator.CreateUserAndProfile(ucb.Destination, ucb.Password, groups);
        }
        else
        {
          destinationLocalPathDictionary = destinationUser.SystemPathDictionary;
        }

        // A null dictionary means the destination profile could not be read, so the user is
        // dropped by clearing Migrate, and OrderUsers will skip them.
        if (destinationLocalPathDictionary == null)
        {
          // info could not be read, so don't restore:  hopefully the user can migrate anyway
          ucb.Migrate = false;
        }
        else
        {
          // Merging the source and destination dictionaries adds entries that translate the source
          // user's folders into the destination profile.
          m_destinationUserEnvironments[ucb.Destination] = destinationLocalPathDictionary;

          // Merge user environment variables
          m_pathDictionary.AddPaths(
            ucb.SystemPathDictionary.Merge(destinationLocalPathDictionary));
          // Only users whose destination profile was resolved enter the map handed to the package,
          // so dropped users get no name mapping.
          userNameMap[ucb.Name] = ucb.Destination;
        }
      }
    }
    m_pnp.SetUserNameMap(userNameMap);

    // The converter is called by reflection, so its type must offer an InitializeForApply method
    // taking these five arguments, or InvokeMember throws and PrepareMigration returns
    // UnknownError.
    if (m_shortcutConverter != null)
    {
      ((object)m_shortcutConverter).GetType().InvokeMember("InitializeForApply", // <- Do not localize
        System.Reflection.BindingFlags.InvokeMethod,
        null, m_shortcutConverter, new object[] {
                                                  m_selectionTemplate,
                                                  m_detectTemplate,
                                                  m_fileContentsTemplate,
                                                  anyUserTemplateOnPnp,
                                                  m_pathDictionary});
    }
  }

  /// <summary>
  /// Rebuilds the list each call and counts users marked for migration and not excluded; users
  /// dropped in LoadMetaData no longer have Migrate set.
  /// </summary>
  protected int OrderUsers()
  {
    int numberOfUsers = 0;
    // check the users against their existance on the detect template
    m_usersToMigrate = new ArrayList();
    foreach (TemplateUserBlock user in Template.Users.Children)
    {
      if (user.Migrate && !user.Exclude)
      {
        m_usersToMigrate.Add(user);
        numberOfUsers++;
      }
    }
    return numberOfUsers;
  }

  /// <summary>
  /// Walks packages in reversed comparer order, categories and apps in comparer order, and builds
  /// the insertion order of selected apps.
  /// </summary>
  protected int OrderNeutralizers()
  {
    int packageEstimate = 0;
    m_appsToMigrate = new ArrayList();
    ArrayList packages = new ArrayList(Template.Packages.Children);
    packages.Sort(new TemplatePackageBlock.Comparer());
    packages.Reverse();
    foreach (TemplatePackageBlock package in packages)
    {
      ArrayList categories = new ArrayList(package.Children);
      categories.Sort(new TemplatePackageBlock.Comparer());
      foreach (TemplatePackageBlock category in categories)
      {
        ArrayList apps = new ArrayList(category.Children);
        apps.Sort(new TemplatePackageBlock.Comparer());
        foreach (TemplatePackageBlock app in apps)
        {
          if (app.Migrate)
          {
            IInserter inserter1 = app.NeutralizerInformation.Inserter;
            int insertionPoint;
            // A new app goes before the first queued app that CompareNeutralizers ranks after it
            // (result -1), otherwise at the end, so apps that compare equal keep the order in
            // which they were visited.
            for (insertionPoint = 0; insertionPoint < m_appsToMigrate.Count; insertionPoint++)
            {
              int result = CompareNeutralizers(inserter1,
                ((TemplatePackageBlock)m_appsToMigrate[insertionPoint]).NeutralizerInformation.Inserter);
              if (result == -1)
              {
                break;
              }
            }
            m_appsToMigrate.Insert(insertionPoint, app);
            // Each selected app adds 4 progress units; for example 3 apps give 12, charged once
            // per user in Estimate.
            packageEstimate += 4;
          }
        }
      }
    }
    return packageEstimate;
  }
    
  /// <summary>
  /// Inserts the settings of the applications to migrate into the registry and user context.
  /// </summary>
  protected void InsertSettings(CaseInsensitiveString userName)
  {
    // Runs within a user's or the settings progress group, splitting it into 5 units per app in
    // the order set by OrderNeutralizers.
    Progress.Instance.BeginEstimate();

    // Estimate 5 steps per neutralizer
    foreach (TemplatePackageBlock app in m_appsToMigrate)
    {
      if (app.Name == app.Destination)
      {
        Progress.Instance.Estimate(app.Name, 5);
      }
      else
      {
        string name = string.Format(m_resources.GetString("MappedApplicationProgress"), app.Name, app.Destination);
        Progress.Instance.Estimate(name, 5);
      }
    }

    Progress.Instance.EndEstimate();

    {
      // System path dictionary is reconstructed for each user, rather than being reused
      SystemPathDictionary systemPathDictionary = new SystemPathDictionary();

      // One fresh dictionary is shared by every app inserted for this user, in m_appsToMigrate
      // order.
      foreach (TemplatePackageBlock appToMigrate in m_appsToMigrate)
      {
        InsertSetting(appToMigrate, userName, systemPathDictionary);
      }
    }
  }

  /// <summary>
  /// Configures the app's inserter, runs it against the package and always runs the registered
  /// rollback methods, so one failing app does not stop the next.
  /// </summary>
  protected void InsertSetting(TemplatePackageBlock appToMigrate, CaseInsensitiveString userName, SystemPathDictionary systemPathDictionary)
  {
    IInserter inserter = appToMigrate.NeutralizerInformation.Inserter;

    string groupName;
    if (appToMigrate.Name == appToMigrate.Destination)
    {
      groupName = appToMigrate.Name;
    }
    else
    {
      groupName = string.Format(m_resources.GetString("MappedApplicationProgress"), appToMigrate.Name, appToMigrate.Destination);
    }
    Log.Instance.BeginGroup(groupName);
    Progress.Instance.BeginGroup(groupName);

    // Only Neutralizer inserters receive the path dictionary, current user name and, when given,
    // the target user.
    if (inserter is Neutralizer)
    {
      ((Neutralizer)inserter).SetSystemPathDictionary(systemPathDictionary);
      ((Neutralizer)inserter).SetCurrentUser(User.GetCurrentUserName());
      if (userName != null)
      {
        ((Neutralizer)inserter).SetUser(userName);
      }
    }
    if (inserter is IFind)
    {
      (inserter as IFind).FoundPaths = appToMigrate.NeutralizerInformation.NeutralizerPaths;
    }
    // The keys are read by the inserters by name, so they must not change.
    Hashtable info = new Hashtable();
    info["Features"] = appToMigrate.Features; // <- Do not localize
    info["PathDictionary"] = m_pathDictionary; // <- Do not localize
    info["SourcePackage"] = appToMigrate.Name; // <- Do not localize

    try
    {
      // Processes for the app are stopped before its settings are written.
      KillProcessBeforeNeutralizing(appToMigrate);
      inserter.Insert(info, m_pnp);
      ((INeutralizer)inserter).Close();
    }
    catch (ThreadAbortException)
    {
      throw;
    }
    catch (PlatformNeutralPackageOutOfDiskSpaceException)
    {
      throw;
    }
    catch (System.Net.Sockets.SocketException)
    {
      throw;
    }
    catch (Exception e)
    {
      e = ExceptionHelper.GetInnermostException(e);
      Log.Instance.LogItem(e.Message, Log.LogLevel.ERROR);
      Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
    }
    finally
    {
      // Runs whether or not insertion succeeded, and before the groups end so rollback activity is
      // logged under this app.
      RollbackHandler.Instance.CallRollbackMethods();

      Progress.Instance.EndGroup();
      Log.Instance.EndGroup();
    }
  }

  /// <summary>
  /// Counts only file sets marked Migrate and not excluded; a result of 0 makes MigrateFiles skip
  /// all file work.
  /// </summary>
  protected int CountFiles()
  {
    int result = 0;
    // Example: one file set of each kind totals 1 + 4 + 20 + 10 = 35.
    foreach (FileSet fileSetD in Template.FileSetList)
    {
      if (fileSetD.Migrate && !fileSetD.Exclude)
      {
        if (fileSetD.IsFile)
        {
          result += 1;
        }
        else if (fileSetD.IsFolder)
        {
          result += 4;
        }
        else if (fileSetD.Folder == String.Empty)
        {
          result += 20;
        }
        else
        {
          result += 10;
        }
      }
    }
    return result;
  }

  protected virtual void InsertFiles()
  {

    // Files and folders are restored one by one as met; type filters are collected and restored
    // together afterwards under one progress group.
    FileSetList fileTypes = new FileSetList();
    foreach (FileSet fileSet in InclusionFileSets)
    {
      if (fileSet.IsFile)
      {
        Progress.Instance.BeginGroup(fileSet.FullPath);
        try
        {
          // Note: no PNP file check :( 
          InsertFile(fileSet, fileSet.FullPath);
        }
        finally
        {
          Progress.Instance.EndGroup();
        }
      }
      else if (fileSet.IsFolder)
      {
        Progress.Instance.BeginGroup(fileSet.FullPath);
        try
        {
          // Note: no PNP folder check :( 
          InsertFolder(fileSet);
        }
        finally
        {
          Progress.Instance.EndGroup();
        }
      }
      else
      {
        fileTypes.Add(fileSet);
      }
    }
    if (fileTypes.Count > 0)
    {
      Progress.Instance.BeginGroup(m_resources.GetString("FileTypeFilters"));
      try
      {
        InsertFileTypes(fileTypes);
      }
      finally
      {
        Progress.Instance.EndGroup();
      }
    }
  }

  
  /// <summary>
  /// Translates the source path, then copies the file out of the package only when the package
  /// holds it; a missing file is skipped without a log entry.
  /// </summary>
  protected virtual void InsertFile(FileSet fileSet, CaseInsensitiveString sourcePath)
  {
    // The file set's own dictionary is tried first; the shared dictionary is used only when that
    // translation returns false.
    String destinationPath = sourcePath;
    // Use the path dictionary to translate the path if the file does not translate
    if (!fileSet.PathDictionary.TranslateFile(ref destinationPath))
    {
      m_pathDictionary.TranslateFile(ref destinationPath);
    }

    try
    {
      if (m_pnp.HasFile(sourcePath))
      {
        // An untranslated path logs as a plain apply, a translated one as a redirect naming both
        // paths.
        if (sourcePath == (CaseInsensitiveString)destinationPath)
        {
          Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedFile"), destinationPath), Log.LogLevel.TERSE);
        }
        else
        {
          Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedRedirectedFile"), sourcePath, destinationPath), Log.LogLevel.TERSE);
        }
        Progress.Instance.Step(destinationPath);
        m_pnp.GetFile(sourcePath, destinationPath, OverwriteOption.NORMAL);
      }
    }
    catch (ThreadAbortException)
    {
      throw;
    }
    catch (PlatformNeutralPackageOutOfDiskSpaceException)
    {
      throw;
    }
    catch (System.Net.Sockets.SocketException)
    {
      throw;
    }
    catch (Exception e)
    {
      if ((e is PlatformNeutralPackageException && e.InnerException is PathTooLongException) || e is PathTooLongException)
      {
        Log.Instance.LogItem(
          string.Format(m_resources.GetString("PathTooLongMessage"), destinationPath),
          Log.LogLevel.ERROR);
      }
      else
      {
        Log.Instance.LogItem(
          string.Format(m_resources.GetString("ErrorInserting"), destinationPath, e.Message.TrimEnd()), Log.LogLevel.ERROR);
        Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
      }
    }
  }

  /// <summary>
  /// Returns false when the top folder cannot be created, or when any folder security or file copy
  /// failed; remaining items are still processed after a failure.
  /// </summary>
  protected virtual bool InsertFolder(FileSet fileSet)
  {
    if (!CreateFolder(fileSet.Folder, fileSet))
    {
      return false;
    }

    bool inserted = true;

    // Note:  exclusions are handled within this function
    inserted = ApplyFolderSecurity(fileSet.Folder, fileSet) && inserted;

    IEnumerator folders = m_pnp.EnumerateFolders(fileSet.Folder);
    while (folders.MoveNext())
    {
      PlatformNeutralPackage.PnpFileInfo info = (PlatformNeutralPackage.PnpFileInfo)folders.Current;
      // The result of creating a subfolder does not change the return value; only its security
      // step does.
      CreateFolder(info.Name, fileSet);

      // Note:  exclusions are handled within this function
      inserted = ApplyFolderSecurity(info.Name, fileSet) && inserted;
    }

    IEnumerator files = m_pnp.EnumerateFiles(fileSet.Folder);

    while (files.MoveNext())
    {
      PlatformNeutralPackage.PnpFileInfo info = (PlatformNeutralPackage.PnpFileInfo)files.Current;
      
      // Files excluded by a more specific path rule are skipped and not counted as failures.
      if (IsExcludedByDeeperPath(info.Name, false, fileSet.PathPrecedence))
      {
        continue;
      }

      string destinationPath = info.Name;
      // Use the path dictionary to translate the path if the file does not translate
      if (!fileSet.PathDictionary.TranslateFile(ref destinationPath))
      {
        m_pathDictionary.TranslateFile(ref destinationPath);
      }

      try
      {
        if (info.Name == destinationPath)
        {
          Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedFile"), destinationPath), Log.LogLevel.TERSE);
        }
        else
        {
          Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedRedirectedFile"), info.Name, destinationPath), Log.LogLevel.TERSE);
        }
        Progress.Instance.Step(destinationPath);
        m_pnp.GetFile(info.Name, destinationPath, OverwriteOption.NORMAL);
      }
      catch (ThreadAbortException)
      {
        throw;
      }
      catch (PlatformNeutralPackageOutOfDiskSpaceException)
      {
        throw;
      }
      catch (System.Net.Sockets.SocketException)
      {
        throw;
      }
      catch (Exception e)
      {
        if ((e is PlatformNeutralPackageException && e.InnerException is PathTooLongException) || e is PathTooLongException)
        {
          Log.Instance.LogItem(
            string.Format(m_resources.GetString("PathTooLongMessage"), destinationPath),
            Log.LogLevel.ERROR);
        }
        else
        {
          Log.Instance.LogItem(string.Format(m_resources.GetString(
            "ErrorInserting"), destinationPath, e.Message.TrimEnd()), Log.LogLevel.ERROR);
          Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
        }
        // Marks the folder as only partly restored while still copying the remaining files.
        inserted = false;
      }
    }

    return inserted;
  }

  /// <summary>
  /// For each filter, only files it includes and that no deeper path excludes are copied; failures
  /// are logged and do not set any result.
  /// </summary>
  protected virtual void InsertFileTypes(FileSetList fileSetList)
  {
    foreach (FileSet fileSet in fileSetList)
    {
      IEnumerator filesInFolder = m_pnp.EnumerateFiles(fileSet.Folder);
      while (filesInFolder.MoveNext())
      {
        PlatformNeutralPackage.PnpFileInfo info = (PlatformNeutralPackage.PnpFileInfo)filesInFolder.Current;

        // Example: a filter for one extension skips every other file in its folder before any
        // translation is done.
        if (!fileSet.IncludesFile(info.Name) || IsExcludedByDeeperPath(info.Name, false, fileSet.PathPrecedence))
        {
          continue;
        }

        string destinationPath = info.Name;
        // Use the path dictionary to translate the path if the file does not translate
        if (!fileSet.PathDictionary.TranslateFile(ref destinationPath))
        {
          m_pathDictionary.TranslateFile(ref destinationPath);
        }

        try
        {
          if (info.Name == destinationPath)
          {
            Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedFile"), destinationPath), Log.LogLevel.TERSE);
          }
          else
          {
            Log.Instance.LogItem(string.Format(m_resources.GetString("AppliedRedirectedFile"), info.Name, destinationPath), Log.LogLevel.TERSE);
          }
          Progress.Instance.Step(destinationPath);
          m_pnp.GetFile(info.Name, destinationPath, OverwriteOption.NORMAL);
        }
        catch (ThreadAbortException)
        {
          throw;
        }
        catch (PlatformNeutralPackageOutOfDiskSpaceException)
        {
          throw;
        }
        catch (System.Net.Sockets.SocketException)
        {
          throw;
        }
        catch (Exception e)
        {
          if ((e is PlatformNeutralPackageException && e.InnerException is PathTooLongException) || e is PathTooLongException)
          {
            Log.Instance.LogItem(
              string.Format(m_resources.GetString("PathTooLongMessage"), destinationPath),
              Log.LogLevel.ERROR);
          }
          else
          {
            Log.Instance.LogItem(string.Format(m_resources.GetString(
              "ErrorInserting"), destinationPath, e.Message.TrimEnd()), Log.LogLevel.ERROR);
            Log.Instance.LogItem(e.ToString(), Log.LogLevel.WARN);
          }
        }
      }
    }
  }

  /// <summary>
  /// Returns false when the folder is excluded, when a file already sits at the destination path,
  /// or when creation throws; an already existing folder counts as success.
  /// </summary>
  protected bool CreateFolder(CaseInsensitiveString folderPath, FileSet fileSet)
  {
    // Note:  exclusions are handled in this function
    if (!IsExcludedByDeeperPath(folderPath, false, fileSet.PathPrecedence))
    {
      String destinationPath = folderPath;
      // Use the path dictionary to translate the path if the folder does not translate
      if (!fileSet.PathDictionary.TranslateFolder(ref destinationPath))
      {
        m_pathDictionary.TranslateFolder(ref destinationPath);
      }

      // A file in the way is reported instead of letting CreateDirectory fail.
      if (FileEx.Exists(destinationPath))
      {
        Log.Instance.LogItem(string.Format(m_resources.GetString("FailedToCreateFolderAsFileExists"), destinationPath), Log.LogLevel.ERROR);
        return false;
      }
      try
      {
        // CreateDirectory also creates any missing parent folders and succeeds without change if
        // the folder exists.
        DirectoryInfo directoryInfo = Directory.CreateDirectory(destinationPath);
        return directoryInfo.Exists;
      }
      catch (PathTooLongException)
      {
        Log.Instance.LogItem(
          string.Format(m_resources.GetString("PathTooLongMessage"), destinationPath),
          Log.LogLevel.ERROR);
      }
      catch (UnauthorizedAccessException)
      {
        // This message names the source folder path, while the other messages name the
        // destination.
        Log.Instance.LogItem(string.Format(m_resources.GetString("AccessDeniedInsertFolder"), folderPath), Log.LogLevel.ERROR);
      }
      catch (IOException e)
      {
        Log.Instance.LogItem(
          string.Format(m_resources.GetString("ErrorInserting"), destinationPath, e.Message.TrimEnd()), Log.LogLevel.ERROR);
      }
    }
    return false;
  }

  /// <summary>
  /// Applies security info to the folder.
  /// </summary>
  /// <param name="folderPath">The folder's full source path</param>
  /// <param name="fileSet">The file set with the source information</param>
  /// <returns>true if successful, false otherwise</returns>
  protected bool ApplyFolderSecurity(CaseInsensitiveString folderPath, FileSet fileSet)
  {
    // Note:  exclusions are handled in this function
    if (!IsExcludedByDeeperPath(folderPath, false, fileSet.PathPrecedence))
    {
      // Translation uses the same order as CreateFolder so security lands on the folder that was
      // created.
      String destinationPath = folderPath;
      // Use the path dictionary to translate the path if the folder does not translate
      if (!fileSet.PathDictionary.TranslateFolder(ref destinationPath))
      {
        m_pathDictionary.TranslateFolder(ref destinationPath);
      }
      // Only a missing destination folder returns false; an excluded folder returns true without
      // applying security.
      if (!Directory.Exists(destinationPath))
      {
        return false;
      }

      m_pnp.GetSecurityInformation(folderPath, destinationPath);
    }
    return true;
  }
}
}
