/*
 * Gathers the selected application settings and user files into a platform-neutral package
 * (m_pnp), with log and progress groups opened around each unit of work. The helpers are meant to
 * run in order: PrepareMigration merges the selections and opens the package for writing.
 * EstimateSettings and EstimateFiles then fill m_usersToMigrate and m_appsToMigrate and register
 * progress weights, and MigrateUsers and MigrateFiles consume those lists. FinishMigration closes
 * the package. Settings flow from MigrateUser through ExtractSettings to each title's extractor,
 * while files flow from ExtractFiles through ExtractFile, ExtractFolder and
 * ExtractFileTypes/SearchFolder, and every path ends in an m_pnp.Add call.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Specialized;
using Tortaza;
using Progression;
using SettingsPackageLib;
using SettingsPackageNeutralizer;
using ProgressionDesktopLib;
using Paths;
using Users;
using Group = Users.Group;

namespace ProgressionDesktopCore
{
	public abstract class ExtractionProcess : NeutralizationProcess
	{
		#region Abstract methods

		public abstract ReturnValue Extract();
		protected abstract void Estimate(out int numberOfUsers, out int packageEstimate, out int filesEstimate);
		protected abstract string Finishing { get; }

		#endregion

		#region Abstract folder handling

		/// <summary>
		/// Called by ExtractFolder for a folder that exists but holds no files of its own, even if
		/// it has subfolders. The folder string passed here always ends with a directory separator.
		/// </summary>
		protected abstract void ExtractEmptyFolder(FileSet fileSet, string folder);

		#endregion

		protected ExtractionProcess()
			: base()
		{
		}

		protected ExtractionProcess(PlatformNeutralPackage pnp, Template selectionTemplate, string detectResultsFilePath)
			: base(pnp, selectionTemplate, detectResultsFilePath)
		{
		}

		#region Properties
		
		/// <summary>
		/// Returns the detection template, so after PrepareMigration it carries the merged user
		/// selections that every loop below reads.
		/// </summary>
		public override Template Template { get { return m_detectTemplate; } }

		#endregion

		
		/// <summary>
		/// Selected software titles, kept in extractor order by OrderNeutralizers, which inserts
		/// into this list without resetting it.
		/// </summary>
		protected ArrayList m_appsToMigrate = new ArrayList();
		/// <summary>
		/// Names of the users to process, rebuilt from scratch on each OrderUsers call.
		/// </summary>
		protected ArrayList m_usersToMigrate = new ArrayList();
		/// <summary>
		/// Maps the "username" entry of a SystemPathDictionary to that dictionary. SaveUserMetaData
		/// fills it, and a repeated key replaces the earlier entry.
		/// </summary>
		protected Hashtable m_userEnvironments = new Hashtable();

		/// <summary>
		/// Must run before anything reads Template or writes to m_pnp, because the merge decides
		/// what is selected and OpenWrite prepares the package for the Add calls.
		/// </summary>
		protected void PrepareMigration()
		{
			m_detectTemplate.MergeSelections(m_selectionTemplate);
			m_pnp.OpenWrite();
		}

		/// <summary>
		/// Each user gets the full settings weight. For example, 3 users and 5 selected titles
		/// register 20 units under each user name. With no users, one "Settings" group gets the 20
		/// units. Nothing is registered when no titles are selected.
		/// </summary>
		protected void EstimateSettings(out int numberOfUsers, out int packageEstimate)
		{
			numberOfUsers = OrderUsers();
			packageEstimate = OrderNeutralizers();
			if (packageEstimate > 0)
			{
				if (numberOfUsers > 0)
					foreach (CaseInsensitiveString userName in m_usersToMigrate)
						Progress.Instance.Estimate((string)userName, packageEstimate);
				else
					Progress.Instance.Estimate((string)m_resources.GetString("Settings"), packageEstimate);
			}
		}

		protected void EstimateFiles(out int filesEstimate)
		{
			filesEstimate = CountFiles();
			if (filesEstimate > 0)
			{
                string filesGroupName = (string)m_resources.GetString("Files");
				Progress.Instance.Estimate(filesGroupName, filesEstimate);
			}
		}

		/// <summary>
		/// With no qualifying users but a template that names users, only a warning is logged and
		/// no settings are extracted at all. With no users named either, one pass runs with a null
		/// user name.
		/// </summary>
		protected void MigrateUsers(int numberOfUsers, int packageEstimate, bool saveMetaData)
		{
			if (numberOfUsers > 0)
			{
				foreach (CaseInsensitiveString userName in m_usersToMigrate)
					MigrateUser(userName, packageEstimate, saveMetaData);
			}
			else
			{
				if (numberOfUsers == 0 && (Template.Users != null) && (Template.Users.Children.Count > 0))
				{
					Log.Instance.LogItem((string)m_resources.GetString("SpecifiedUsersNotFound"), Log.LogLevel.Warning, 0);
					return;
				}
				MigrateUser(null, packageEstimate, saveMetaData);
			}
		}

		/// <summary>
		/// The log and progress groups are opened only when there are settings to extract, and the
		/// finally block closes them under the same test so the groups stay balanced. For a user
		/// other than the current one, their context is loaded before package writes and unloaded
		/// afterwards. Thread aborts, out-of-disk-space and socket errors are rethrown to stop the
		/// whole run. Any other failure is logged with its innermost message, and the next user
		/// proceeds.
		/// </summary>
		protected virtual void MigrateUser(CaseInsensitiveString userName, int packageEstimate, bool saveMetaData)
		{
			string settingsGroupName;
			if (packageEstimate > 0)
			{
				if (userName == null)
				{
					settingsGroupName = (string)m_resources.GetString("Settings");
					Log.Instance.BeginGroup(settingsGroupName);
					Progress.Instance.BeginGroup(settingsGroupName);
				}
				else
				{
					Log.Instance.BeginGroup((string)userName);
					Progress.Instance.BeginGroup((string)userName);
				}
			}

			UserContext context = null;
			if (userName != null)
				context = new UserContext(new User(userName));
			try
			{
				if (context != null)
				{
					if (!Users.User.IsCurrentUser(userName))
						context.Load();
					// Tells the package which user the following metadata and settings belong to.
					m_pnp.SetUser(userName);
				}

				if (saveMetaData)
					SaveUserMetaData(userName);
				
				if (packageEstimate > 0)
					ExtractSettings(userName);
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (PlatformNeutralPackageOutOfDiskSpaceException)
			{
				throw;
			}
			catch (SocketException)
			{
				throw;
			}
			catch (Exception e)
			{
				e = ExceptionHelper.GetInnermostException(e);
				Log.Instance.LogItem(string.Format((string)m_resources.GetString("ErrorExtractingUser"), userName, e.Message), Log.LogLevel.Error);
				Log.Instance.LogItem(e.ToString(), Log.LogLevel.Debug);
			}
			finally
			{
				if (packageEstimate > 0)
				{
					Progress.Instance.EndGroup();
					Log.Instance.EndGroup();
				}
				if (context != null && !Users.User.IsCurrentUser(userName))
				{
					// The lock on a shared type object serialises unloading across threads that
					// run this code.
					lock (typeof(ProgressionDesktopCore))
						context.Unload();
				}
			}
		}

		/// <summary>
		/// ExtractFiles may throw, so the groups are closed in finally to keep Log and Progress
		/// nesting intact.
		/// </summary>
		protected virtual void MigrateFiles(int filesEstimate)
		{
			if (filesEstimate > 0)
			{
				string filesGroupName = (string)m_resources.GetString("Files");
				Log.Instance.BeginGroup(filesGroupName);
				Progress.Instance.BeginGroup(filesGroupName);
				try
				{
					ExtractFiles();
				}
				finally
				{
					Progress.Instance.EndGroup();
					Log.Instance.EndGroup();
				}
			}
		}

		protected void FinishMigration()
		{
			Progress.Instance.BeginGroup(Finishing);
			try
			{
				m_pnp.Close();
			}
			catch (PlatformNeutralPackageException e)
			{
				// Only a PlatformNeutralPackageException from Close is caught, and it is logged as
				// a warning carrying fatal code -1. The unchecked block allows the negative value
				// to be cast to the enum.
				unchecked { Log.Instance.LogItem(string.Format((string)m_resources.GetString("ErrorFinishing"), e.Message.TrimEnd()), Log.LogLevel.Warning, (Log.FatalErrorCode)(-1)); }
			}
			Progress.Instance.EndGroup();
		}
		
		/// <summary>
		/// Stores the current system path dictionary under "SystemPathDictionary". For a named user
		/// it also stores "UserInfo" when available and "GroupInfo", which maps each group name to
		/// its comment. Groups whose info is null are left out. A null user gets only the path
		/// dictionary.
		/// </summary>
		protected void SaveUserMetaData(CaseInsensitiveString userName)
		{
			// store the system paths, so that we know what some of the environment paths have been replaced by
			Paths.SystemPathDictionary systemPaths = new Paths.SystemPathDictionary();
			m_pnp.AddObjectAsStream(systemPaths.Paths, "SystemPathDictionary", true);
			m_userEnvironments[((StringDictionary)systemPaths.Paths)["username"]] = systemPaths;
			
			if (userName != null)
			{
				// store user account info
				User user = new User(userName);
				User.UserInfo userInfo = user.GetInfo();
				if (userInfo != null)
					m_pnp.AddObjectAsStream(userInfo, "UserInfo", true);
			
				// store user group membership
				Group[] groups = user.GetGroupMembership();
				SerializableStringDictionary groupNameComments = new SerializableStringDictionary();
				foreach (Group group in groups)
				{
					Group.GroupInfo groupInfo = group.GetInfo();
					if (groupInfo != null)
						((StringDictionary)groupNameComments)[groupInfo.Name] = groupInfo.Comment;
				}
				m_pnp.AddObjectAsStream(groupNameComments, "GroupInfo", true);
			}
		}

		protected void SaveMetaData()
		{
			// An empty path makes SaveMetaData skip the extra on-disk copy of the template.
			SaveMetaData("");
		}

		/// <summary>
		/// Rewrites Template in place before saving it. Users are reduced to those that migrate,
		/// are not excluded and have a profile. FileSetList is reduced to copies of the inclusion
		/// sets with empty path dictionaries. Later reads of Template.Users or
		/// Template.FileSetList, such as OrderUsers or CountFiles, therefore see these reduced
		/// lists.
		/// </summary>
		protected void SaveMetaData(string storedSettingsFilePath)
		{
			// store the drive letters, so that we know what location our application data
			// will be unpacked to
			DriveDictionary dd = new DriveDictionary();
			m_pnp.AddObjectAsStream(dd, typeof(DriveDictionary).Name, false);

			// store a list of users to merge -- no need to store users whose profiles don't exist
			TemplateUsersBlock userBlock = new TemplateUsersBlock();
			foreach (TemplateUserBlock user in Template.Users.Children)
				if (user.Migrate && !user.Exclude && user.HasProfile)
					userBlock.AddUser(user);
			Template.Users = userBlock;

			// store the inclusion file sets with empty path dictionaries
			FileSetList fileSetList = new FileSetList();
			FileSet newFileSet;
			foreach (FileSet fileSet in InclusionFileSets)
			{
				newFileSet = new FileSet(fileSet);
				newFileSet.PathDictionary = new PathDictionary();
				fileSetList.Add(newFileSet);
			}
			Template.FileSetList = fileSetList;

			// store our Template
			Template.Version = GetType().Assembly.GetName().Version;
			// The template is saved to a temporary file, added to the package as the
			// "StoredSettings" stream, and the temporary file is then deleted.
			string tempFile = PathEx.GetTempFileName();
			Template.Save(tempFile, true, false);
			if (storedSettingsFilePath.Length > 0)
			{
				if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(storedSettingsFilePath)))
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(storedSettingsFilePath));
				Template.Save(storedSettingsFilePath, true, false);
			}
			m_pnp.AddFileAsStream(tempFile, "StoredSettings");
			FileEx.Delete(tempFile);
		}

		/// <summary>
		/// Applies the same Migrate, not Exclude and HasProfile filter as SaveMetaData, so both
		/// agree on which users count.
		/// </summary>
		protected int OrderUsers()
		{
			int numberOfUsers = 0;
			// 0) Generate a list of users to migrate, excluding users without profiles
			m_usersToMigrate = new ArrayList();
			foreach (TemplateUserBlock userBlock in Template.Users.Children)
			{
				if (userBlock.Migrate && !userBlock.Exclude && userBlock.HasProfile)
				{
					m_usersToMigrate.Add(userBlock.Name);
					numberOfUsers++;
				}
			}
			return numberOfUsers;
		}

		/// <summary>
		/// Walks packages in descending comparer order and their vendors and titles in ascending
		/// order. Each migrating title is inserted before the first listed entry whose extractor it
		/// compares as exactly -1 against, and otherwise it is appended. Equal extractors therefore
		/// keep their traversal order. For example, with [A, B], a new C that compares -1 only
		/// against B gives [A, C, B].
		/// </summary>
		protected int OrderNeutralizers()
		{
			int packageEstimate = 0;
            // 1) order applications by extractor
            packageEstimate = 0;
            // sort packages in reverse order
            ArrayList packages = new ArrayList(Template.Packages.Children);
            packages.Sort(new TemplatePackageBlock.Comparer());
            packages.Reverse();
            foreach (TemplatePackageBlock package in packages)
            {
                // sort software vendors in ascending order
                ArrayList vendors = new ArrayList(package.Children);
                vendors.Sort(new TemplatePackageBlock.Comparer());
                foreach (TemplatePackageBlock vendor in vendors)
                {
                    // sort software titles in ascending order
                    ArrayList titles = new ArrayList(vendor.Children);
                    titles.Sort(new TemplatePackageBlock.Comparer());
                    foreach (TemplatePackageBlock title in titles)
                    {
                        if (title.Migrate)
                        {
                            IExtractor extractor = title.NeutralizerInformation.Extractor;
                            int index;
                            for (index = 0; index < m_appsToMigrate.Count; index++)
                            {
                                int comp = CompareNeutralizers(extractor, ((TemplatePackageBlock)m_appsToMigrate[index]).NeutralizerInformation.Extractor);
                                if (comp == -1)
                                    break;
                            }
                            m_appsToMigrate.Insert(index, title);
                            // Each selected title adds 4 progress units to the settings estimate.
                            packageEstimate += 4;
                        }
                    }
                }
            }

			return packageEstimate;
		}

		/// <summary>
		/// Re-estimates progress inside the current user's group at one unit per title. One
		/// SystemPathDictionary is built per pass and shared by every extractor in it.
		/// </summary>
		protected void ExtractSettings(CaseInsensitiveString userName)
		{
			if (m_appsToMigrate == null)
				return;

			Progress.Instance.BeginEstimate();
			foreach (TemplatePackageBlock appToMigrate in m_appsToMigrate)
				Progress.Instance.Estimate(appToMigrate.Name, 1);
			Progress.Instance.EndEstimate();

			Paths.SystemPathDictionary systemPathDictionary = new Paths.SystemPathDictionary();

			foreach (TemplatePackageBlock appToMigrate in m_appsToMigrate)
				ExtractSetting(appToMigrate, systemPathDictionary, userName);
		}

		/// <summary>
		/// Extractors derived from Neutralizer get the shared path dictionary, the current user
		/// name and, when given, the target user. IFind extractors receive the paths found during
		/// detection. Selected features are passed under the "Features" key. Close runs only if
		/// Extract succeeds, while the rollback methods run after every title, whether it failed or
		/// not. Failures other than the three rethrown types are logged, and the next title
		/// proceeds.
		/// </summary>
		protected virtual void ExtractSetting(TemplatePackageBlock appToMigrate, Paths.SystemPathDictionary systemPathDictionary, CaseInsensitiveString userName)
		{
			IExtractor extractor = appToMigrate.NeutralizerInformation.Extractor;
			Neutralizer extractorl = extractor as Neutralizer;
			if (extractorl != null)
			{
				extractorl.SetSystemPathDictionary(systemPathDictionary);
				extractorl.SetCurrentUser((string)Users.User.GetCurrentUserName());
				if (userName != null)
					extractorl.SetUser((string)userName);
			}
			if (extractor is IFind)
				(extractor as IFind).FoundPaths = (StringDictionary)appToMigrate.NeutralizerInformation.NeutralizerPaths;

			Log.Instance.BeginGroup(((INeutralizer)extractor).Name);
			Progress.Instance.BeginGroup(((INeutralizer)extractor).Name);
			Hashtable table = new Hashtable();
			table["Features"] = appToMigrate.Features;
			try
			{
				extractor.Extract(table, m_pnp);
				((INeutralizer)extractor).Close();
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (PlatformNeutralPackageOutOfDiskSpaceException)
			{
				throw;
			}
			catch (SocketException)
			{
				throw;
			}
			catch (Exception exception)
			{
				exception = ExceptionHelper.GetInnermostException(exception);
				Log.Instance.LogItem(exception.Message, Log.LogLevel.Error);
			}
			finally
			{
				RollbackHandler.Instance.CallRollbackMethods();
				Progress.Instance.EndGroup();
				Log.Instance.EndGroup();
			}
		}

		/// <summary>
		/// Uses the same weights that ExtractFiles registers: a file counts 1, a folder 4, a type
		/// filter without a folder 20 and a type filter within a folder 10. For example, two files,
		/// one folder and one filter with no folder give 2 + 4 + 20 = 26.
		/// </summary>
		protected int CountFiles()
		{
			int files = 0;
			foreach (FileSet fileSet in Template.FileSetList)
			{
				if (fileSet.Migrate && !fileSet.Exclude)
				{
					if (fileSet.IsFile)
						files += 1;
					else if (fileSet.IsFolder)
						files += 4;
					else if (fileSet.Folder == string.Empty)
						files += 20;
					else
						files += 10;
				}
			}
			return files;
		}

		/// <summary>
		/// Registers each file and folder as its own progress item, with all type filters summed
		/// under one "FileTypeFilters" item. It then extracts files and folders one at a time and
		/// collects the type filters so they are all searched together at the end.
		/// </summary>
		protected virtual void ExtractFiles()
		{
			Progress.Instance.BeginEstimate();
			int typeFilters = 0;

			foreach (FileSet fileSet in InclusionFileSets)
			{
				if (fileSet.IsFile)
					Progress.Instance.Estimate((string)fileSet.FullPath, 1);
				else if (fileSet.IsFolder)
					Progress.Instance.Estimate((string)fileSet.FullPath, 4);
				else if (fileSet.Folder == string.Empty)
					typeFilters += 20;
				else
					typeFilters += 10;
			}
			if (typeFilters > 0)
				Progress.Instance.Estimate((string)m_resources.GetString("FileTypeFilters"), typeFilters);
			Progress.Instance.EndEstimate();

			// to avoid an endless loop, we must add the temporary storage of our package file to the
			// list of files to exclude, because the storage might be created, e.g., when we check if
			// the drive we are extracting to has sufficient space for the extraction process
			if (m_pnp.TempFileStorage != null)
			{
				// A fresh exclusion is added to ExclusionFileSets on every call.
				FileSet fileSet = new FileSet();
				fileSet.Folder = m_pnp.TempFileStorage;
				fileSet.Exclude = true;
				ExclusionFileSets.Add(fileSet);
			}

			FileSetList fileTypes = new FileSetList();
			foreach (FileSet fileSet in InclusionFileSets)
			{
				if (fileSet.IsFile)
				{
					Progress.Instance.BeginGroup((string)fileSet.FullPath);
					try
					{
						ExtractFile(fileSet, fileSet.FullPath, fileSet.PathPrecedence);
					}
					finally
					{
						Progress.Instance.EndGroup();
					}
				}
				else if (fileSet.IsFolder)
				{
					Progress.Instance.BeginGroup((string)fileSet.FullPath);
					try
					{
						ExtractFolder(fileSet, fileSet.Folder, fileSet.PathPrecedence);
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
				Progress.Instance.BeginGroup((string)m_resources.GetString("FileTypeFilters"));
				try
				{
					ExtractFileTypes(fileTypes);
				}
				finally
				{
					Progress.Instance.EndGroup();
				}
			}
		}

		/// <summary>
		/// Returns silently when a deeper exclusion applies or the file does not exist. On Windows,
		/// paths over 260 characters are logged and skipped before any package call is made. A
		/// path-too-long failure raised by the package, directly or wrapped in a
		/// PlatformNeutralPackageException, is logged with the same message as the length check.
		/// </summary>
		protected virtual void ExtractFile(FileSet fileSet, CaseInsensitiveString filePath, int pathDepthOfFileSet)
		{
			if (IsExcludedByDeeperPath(filePath, false, pathDepthOfFileSet))
				return;

			if (filePath.Length > 260 && WindowsVersion.IsWindows())
			{
				Log.Instance.LogItem(string.Format((string)m_resources.GetString("PathTooLongMessage"), filePath), Log.LogLevel.Error);
				return;
			}

			if (FileEx.Exists((string)filePath))
			{
				try
				{
					Log.Instance.LogItem(string.Format((string)m_resources.GetString("StoredFile"), filePath), Log.LogLevel.Verbose);
					Progress.Instance.Step((string)filePath);
					m_pnp.AddFile((string)filePath);
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (PlatformNeutralPackageOutOfDiskSpaceException)
				{
					throw;
				}
				catch (SocketException)
				{
					throw;
				}
				catch (Exception exception)
				{
					if ((exception is PlatformNeutralPackageException && exception.InnerException is System.IO.PathTooLongException) || exception is System.IO.PathTooLongException)
						Log.Instance.LogItem(string.Format((string)m_resources.GetString("PathTooLongMessage"), filePath), Log.LogLevel.Error);
					else
						Log.Instance.LogItem(string.Format((string)m_resources.GetString("ErrorExtracting"), filePath, exception.Message.TrimEnd()), Log.LogLevel.Error);
				}
			}
		}

		/// <summary>
		/// Appends a separator first, so "C:\Data" becomes "C:\Data\" before the exclusion check
		/// and the file names are formed. Subfolders are recursed before this folder's files. A
		/// non-empty folder has its security information added before its files. A failure is
		/// logged and ends work on this folder only, because each recursive call catches its own
		/// errors and siblings continue.
		/// </summary>
		protected virtual void ExtractFolder(FileSet fileSet, CaseInsensitiveString folder, int pathDepthOfFileSet)
		{
			try
			{
				if (folder.Length == 0)
					return;

				if (folder[folder.Length-1] != PathEx.DirectorySeparatorChar)
					folder += PathEx.DirectorySeparatorChar;

				if (System.IO.Directory.Exists((string)folder) && !IsExcludedByDeeperPath(folder, true, pathDepthOfFileSet))
				{
					foreach (string subFolder in System.IO.Directory.GetDirectories((string)folder))
						ExtractFolder(fileSet, (CaseInsensitiveString)subFolder, pathDepthOfFileSet);
					
					string[] files = System.IO.Directory.GetFiles((string)folder);
					if (files.Length == 0) // there may be a need to extract this empty folder in its own right
						ExtractEmptyFolder(fileSet, (string)folder);
					else
					{
						m_pnp.AddSecurityInformation((string)folder);
						foreach (string file in files)
							ExtractFile(fileSet, (CaseInsensitiveString)file, pathDepthOfFileSet);
					}
				}
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (UnauthorizedAccessException)
			{
				Log.Instance.LogItem(string.Format((string)m_resources.GetString("AccessDeniedExtractFolder"), folder), Log.LogLevel.Error);
				return;
			}
			catch (System.IO.PathTooLongException)
			{
				Log.Instance.LogItem(string.Format((string)m_resources.GetString("PathTooLongMessage"), folder), Log.LogLevel.Error);
				return;
			}
			catch (PlatformNeutralPackageException e)
			{
				if (e.InnerException is UnauthorizedAccessException)
					Log.Instance.LogItem(string.Format((string)m_resources.GetString("AccessDeniedExtractFolder"), folder), Log.LogLevel.Error);
				else if (e.InnerException is System.IO.PathTooLongException)
					Log.Instance.LogItem(string.Format((string)m_resources.GetString("PathTooLongMessage"), folder), Log.LogLevel.Error);
				else
					Log.Instance.LogItem(string.Format((string)m_resources.GetString("ErrorExtracting"), folder, e.Message), Log.LogLevel.Error);
				return;
			}
			catch (Exception e)
			{
				Log.Instance.LogItem(string.Format((string)m_resources.GetString("ErrorExtracting"), folder, e.Message), Log.LogLevel.Error);
				return;
			}
		}

		/// <summary>
		/// When any filter covers all folders, each local drive is searched once with the whole
		/// list. Otherwise each filter searches from its own folder alone, so a folder shared by
		/// two filters is walked twice.
		/// </summary>
		protected virtual void ExtractFileTypes(FileSetList fileSetList)
		{
			bool allFolders = false;
			foreach (FileSet fileSet in fileSetList)
			{
				if (fileSet.IsAllFolders)
				{
					allFolders = true;
					break;
				}
			}

			if (allFolders) // we must check all local hard drives
			{
				string[] drives = GetLocalDrives();
				foreach (string drive in drives)
					SearchFolder((CaseInsensitiveString)drive, fileSetList);
			}
			else
			{
				foreach (FileSet fileSet in fileSetList)
				{
					FileSetList singeFileTypeList = new FileSetList();
					singeFileTypeList.Add(fileSet);
					SearchFolder(fileSet.Folder, singeFileTypeList);
				}
			}
		}

		/// <summary>
		/// Keeps only the filters that may match below this folder and passes just those down, so
		/// the list shrinks with depth. pathDepthOfFileSet is their highest precedence, or -1 when
		/// none remain, and it drives the exclusion check for the folder.
		/// </summary>
		protected void SearchFolder(CaseInsensitiveString folder, FileSetList fileSetList)
		{
			int pathDepthOfFileSet = -1;
			FileSetList savedList = new FileSetList();
			foreach (FileSet fileSet in fileSetList)
			{
				if (fileSet.SubfilesAndFoldersMayBeIncluded(folder))
				{
					savedList.Add(fileSet);
					pathDepthOfFileSet = Math.Max(fileSet.PathPrecedence, pathDepthOfFileSet);
				}
			}

			if (IsExcludedByDeeperPath(folder, true, pathDepthOfFileSet))
				return;

			if (System.IO.Directory.Exists((string)folder))
			{
				try
				{
					string [] files = System.IO.Directory.GetFiles((string)folder);
					foreach (string file in files)
					{
						// accept if we include it
						// reject if we exclude it, unless there is a deeper path which overrules the exclusion
						// accept if we are unable to determine whether it is included or not and there is a path which explictly includes it with the same path depth
						int pathDepthOfFile = -1;
						FileSet fileSetOfFile = null;
						foreach (FileSet fileSet in savedList)
						{
							// pathDepthOfFile takes the highest precedence among matching sets,
							// while fileSetOfFile is the last match in list order. A file no set
							// includes keeps -1 and is skipped.
							if (fileSet.IncludesFile((CaseInsensitiveString)file))
							{
								fileSetOfFile = fileSet;
								pathDepthOfFile = Math.Max(fileSet.PathPrecedence, pathDepthOfFile);
							}
						}
						if (pathDepthOfFile >= 0
							&& fileSetOfFile != null)
						{
							ExtractFile(fileSetOfFile, (CaseInsensitiveString)file, pathDepthOfFile);
						}
					}

					string [] subFolders = System.IO.Directory.GetDirectories((string)folder);
					foreach (string subFolder in subFolders)
						SearchFolder((CaseInsensitiveString)subFolder, savedList);
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (Exception exception)
				{
					// Any enumeration failure other than a thread abort is logged, and the
					// remaining files and subfolders of this folder are skipped.
					Log.Instance.LogItem(string.Format((string)m_resources.GetString("FailedEnumeratingFolder"), folder, exception.Message.TrimEnd()), Log.LogLevel.Error);
				}
			}
		}
	}
}
