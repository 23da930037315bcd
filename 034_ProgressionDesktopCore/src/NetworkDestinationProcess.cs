using System;
using System.Collections;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using NetworkLib;
using Paths;
using Progression;
using ProgressionDesktopLib;
using ProgressionLogCodes;
using Users;
using Tortaza;
using System.Text;
using System.Net.Sockets;

namespace ProgressionDesktopCore
{
	/// <summary>
	/// Receives migration data over the network from a source computer and inserts it locally.
	/// </summary>
	public partial class NetworkDestinationProcess : InsertionProcess
	{
		private ClientCallback m_clientCallback;
		private ServerCallback m_serverCallback;
		private ManualResetEvent m_waitToBegin;
		private bool m_appliedFileTypes = false;

		private Thread m_insertingThread;
		private ReturnValue m_returnValue;
		private int m_numberOfUsers, m_packageEstimate, m_filesEstimate;

		private Queue m_tasksToRun;
		private ManualResetEvent m_waitForTask;

		private UserContext m_currentContext;

		/// <summary>
		/// Up to three attempts are made; a null service or a SocketException moves on to the next
		/// attempt. If all three fail, Initialize still runs and no error is raised here.
		/// </summary>
		public NetworkDestinationProcess(string sourceMachine, Template template, string detectResults, string fileContentsFilePath) 
			: base(fileContentsFilePath)
		{
			for (int i = 0; i < 3; i++) // try a few times to connect to machine (but not too many!)
			{
				try
				{
					NetworkServiceFinder networkServiceFinder = new NetworkServiceFinder("ProgressionDesktopCore");
					NetworkService networkService = networkServiceFinder.RetrieveService(sourceMachine);
					if(networkService != null)
					{
						networkService.ConnectActivatableObjects();

						break;
					}
				}
				catch(SocketException)
				{
					// we can't find the machine, let's keep looking
					continue;
				}
			}

			Initialize(new NetworkBasedPNP(false), template, detectResults);
		}

		public override ReturnValue Insert()
		{
			m_numberOfUsers = m_packageEstimate = m_filesEstimate = 0;
			m_returnValue = ReturnValue.UnknownError;

			// initialize the task queue to be empty
			m_tasksToRun = new Queue();
			m_waitForTask = new ManualResetEvent(false);
			m_currentContext = null;

			ConnectToServer();

			bool disconnected = false;

			try
			{
				// proceed to migrate the files
				m_insertingThread = new Thread(new ThreadStart(InsertionThread));
				m_insertingThread.Start();
				m_insertingThread.Join();
			}
			catch(SocketException)
			{
				// we're having problems with the socket, let's note that and then pass on the same exception
				disconnected = true;
				throw;
			}
			finally
			{
				// if we didn't disconnect and that's the only reason we didn't finish, let's call back that everything is fine
				if(m_returnValue != ReturnValue.Disconnected && !disconnected)
				{
					m_serverCallback.CallCallback("MigrationFinished");
				}
			}

			return m_returnValue;
		}

		protected void ConnectToServer()
		{
			// Created before ClientConnected is sent, so ReadyToStart always has an event to set.
			m_waitToBegin = new ManualResetEvent( false );

				
			m_clientCallback = new ClientCallback();

			m_clientCallback.RegisterCallback( "ReadyToStart",				new NetworkCallback( ReadyToStart ) );
			m_clientCallback.RegisterCallback( "MetadataReadyToLoad",		new NetworkCallback( MetadataReadyToLoad ) );
			m_clientCallback.RegisterCallback( "FilesReadyToMigrate",		new NetworkCallback( FilesReadyToMigrate ) );
			m_clientCallback.RegisterCallback( "MigrateFile",				new NetworkCallback( MigrateFile ) );
			m_clientCallback.RegisterCallback( "MigrateFolderBegin",		new NetworkCallback( MigrateFolderBegin ) );
			m_clientCallback.RegisterCallback( "MigrateFolderEnd",			new NetworkCallback( MigrateFolderEnd ) );
			m_clientCallback.RegisterCallback( "MigrateFileTypes",			new NetworkCallback( MigrateFileTypes ) );
			m_clientCallback.RegisterCallback( "FinishedMigratingFiles",	new NetworkCallback( FinishedMigratingFiles ) );
			m_clientCallback.RegisterCallback( "UserReadyToBegin",			new NetworkCallback( UserReadyToBegin ) );
			m_clientCallback.RegisterCallback( "UserReadyToEnd",			new NetworkCallback( UserReadyToEnd ) );
			m_clientCallback.RegisterCallback( "PackageReadyToMigrate",		new NetworkCallback( PackageReadyToMigrate ) );
			m_clientCallback.RegisterCallback( "StoreCompleted",			new NetworkCallback( StoreCompleted ) );

			// tell the client we're connected (which will begin the process on the client)
			m_serverCallback = new ServerCallback();
			// Sent only after every handler is registered, since the source starts issuing calls
			// once it sees this.
			m_serverCallback.CallCallback( "ClientConnected" );

			// wait for the client to be ready to go
			m_waitToBegin.WaitOne();
			m_waitToBegin.Reset();
		}

		protected void ReadyToStart(params object[] objs)
		{
			// release control
			m_waitToBegin.Set();
		}

		/// <summary>
		/// Thread to insert packages.  Migration files/folders are handled by the net callbacks but they only add tasks
		/// to a queue so this thread can keep working through them one at a time.  This is to ensure every piece of the
		/// migration gets inserted in the correct order.
		/// </summary>
		protected void InsertionThread()
		{
			// The lock is held only for Count and Dequeue, so handlers can keep enqueueing while a
			// task runs. Only this thread dequeues, so a task seen by the count check is still
			// there when it is dequeued.
			try
			{
				while(true)
				{
					bool tasks;

					lock(m_tasksToRun)
					{
						tasks = m_tasksToRun.Count > 0;
					}
				
					if(!tasks)
					{
						// no tasks just wait for one, asking the source now and then whether it is still
						// there (this throws once it is gone)
						while(!m_waitForTask.WaitOne(1000))
							m_pnp.HasStream(null, "StoredSettings");
						// Resetting here never strands a task: the queue count is rechecked on
						// every pass, so a task whose Set was cleared is still picked up.
						m_waitForTask.Reset();
					}
					else
					{
						// start a task
						InsertionTask task;

						lock(m_tasksToRun)
						{
							task = (InsertionTask) m_tasksToRun.Dequeue();
						}

						// Tasks are told apart by runtime type; a type matched by no branch is
						// dequeued and dropped.
						if(task is MetadataLoadTask)
						{
							ReturnValue ret = LoadMetadata();	// this sets up lots of shared stuff so needs to be done in here (as opposed to in that function's receipt)

							if(ret != ReturnValue.Success)
							{
								// stop the whole process without finishing the migration
								m_returnValue = ret;
								// Returning here skips FinishMigration and leaves the failure code
								// for Insert to return.
								return;
							}
						}
						else if(task is FileInsertionTask)
						{
							string filesEntity = m_resources.GetString("Files");
							Log.Instance.BeginGroup(filesEntity);
							Progress.Instance.BeginGroup(filesEntity);
							// The Files group opened here is closed by FinishedMigratingFilesTask.
							EstimateIndiviualFileSets();
						}
						else if(task is MigrateFileTask)
						{
							InsertFile((MigrateFileTask) task);
						}
						else if(task is MigrateFolderBeginTask)
						{
							BeginFolder((MigrateFolderBeginTask) task);
						}
						else if(task is MigrateFolderEndTask)
						{
							EndFolder((MigrateFolderEndTask) task);
						}
						else if(task is MigrateFileTypesTask)
						{
							Progress.Instance.BeginGroup(m_resources.GetString("FileTypeFilters"));
							m_appliedFileTypes = true;
						}
						else if(task is FinishedMigratingFilesTask)
						{
							// The file-type group only exists if MigrateFileTypesTask ran, so it
							// is closed only then, and before the outer Files group.
							if(m_appliedFileTypes)
								Progress.Instance.EndGroup();
							Progress.Instance.EndGroup();
							Log.Instance.EndGroup();
						}
						else if( task is UserCreationTask)
						{
							CreateUser( ((UserCreationTask) task).UserName );
						}
						else if( task is UserFinishTask)
						{
							FinishUser( ((UserFinishTask) task).UserName );
						}
						else if( task is PackageInsertionTask )
						{
							InsertPackage( ((PackageInsertionTask) task).PackageName );
						}
						else if( task is StoreCompletedTask)
						{
							// done here
							break;
						}
					}
				}

				// finish the migration
				FinishMigration();
				m_returnValue = ReturnValue.Success;
			}
			catch(System.Net.Sockets.SocketException)
			{
				// Reporting Disconnected stops Insert from calling back to a source that is gone.
				m_returnValue = ReturnValue.Disconnected;
			}
		}

		protected void MetadataReadyToLoad(params object[] objs)
		{
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue(new MetadataLoadTask());
				m_waitForTask.Set();
			}
		}

		protected ReturnValue LoadMetadata()
		{
			// prepare for process of performing migration
			m_returnValue = PrepareMigration();
			if(m_returnValue != ReturnValue.Success)
				return m_returnValue;

			Estimate(out m_numberOfUsers, out m_packageEstimate, out m_filesEstimate);

			BuildExclusionListAndPerUserFileSets(m_sourceUserEnvironments, m_destinationUserEnvironments);

			return ReturnValue.Success;
		}

		protected void FilesReadyToMigrate(params object[] objs)
		{

			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue(new FileInsertionTask());
				m_waitForTask.Set();
			}
		}


		protected void UserReadyToBegin(params object[] objs)
		{
			// A notification without a user name argument is ignored.
			if( objs.Length < 1 )
				return;

			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new UserCreationTask((CaseInsensitiveString) objs[0]) );
				m_waitForTask.Set();
			}
		}

		/// <summary>
		/// A user still open when the next one begins is finished first, so only one context is
		/// open at a time. A null or unmatched name is set up with no template block. Each
		/// application is weighted 5; when its Destination differs from its Name, the label shows
		/// both.
		/// </summary>
		protected void CreateUser(CaseInsensitiveString sourceUserName)
		{
			if( m_currentContext != null )
			{
				FinishUser(m_currentContext.Name, m_packageEstimate, m_currentContext);
				m_currentContext = null;
			}

			TemplateUserBlock templateUserToApply = null;

			if( sourceUserName != null )
			{
				foreach(TemplateUserBlock userBlock in Template.Users.Children)
				{
					if( userBlock.Name == sourceUserName )
					{
						templateUserToApply = userBlock;
						break;
					}
				}
			}


			if( templateUserToApply == null )
				SetupUser(null, m_packageEstimate, out m_currentContext);
			else
				SetupUser(templateUserToApply, m_packageEstimate, out m_currentContext);

			
			Progress.Instance.BeginEstimate();

			foreach( TemplatePackageBlock app in m_appsToMigrate )
			{
				if( app.Name == app.Destination )
					Progress.Instance.Estimate( app.Name, 5 );
				else
				{
					string progress = String.Format( m_resources.GetString( "MappedApplicationProgress" ), app.Name, app.Destination );
					Progress.Instance.Estimate( progress, 5 );
				}
			}
			Progress.Instance.EndEstimate();
		}

		protected void UserReadyToEnd(params object[] objs)
		{
			if( objs.Length < 1 )
				return;

			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new UserFinishTask((CaseInsensitiveString) objs[0]) );
				m_waitForTask.Set();
			}
		}

		/// <summary>
		/// The argument is not used: the open context is finished, or a null user when none is
		/// open, and the context is always cleared.
		/// </summary>
		protected void FinishUser(CaseInsensitiveString sourceUserName)
		{
			if( m_currentContext == null )
				FinishUser(null, m_packageEstimate, null);
			else
				FinishUser(m_currentContext.Name, m_packageEstimate, m_currentContext);

			m_currentContext = null;
		}

		protected void PackageReadyToMigrate(params object[] objs)
		{
			if( objs.Length < 1 )
				return;

			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new PackageInsertionTask((string) objs[0]) );
				m_waitForTask.Set();
			}
		}

		/// <summary>
		/// Packages are matched on CompletePath; a path not among m_appsToMigrate is skipped
		/// without error. With no open context the setting is inserted for a null user.
		/// </summary>
		protected void InsertPackage(string packagePath)
		{
			TemplatePackageBlock packageToInsert = null;
			foreach( TemplatePackageBlock packageBlock in m_appsToMigrate )
			{
				if( packageBlock.CompletePath == packagePath )
				{
					packageToInsert = packageBlock;
					break;
				}
			}

			if( packageToInsert == null )
				return;

			CaseInsensitiveString user = null;
			if( m_currentContext != null )
				user = m_currentContext.Name;

			InsertSetting(packageToInsert, user, new SystemPathDictionary() );
		}

		protected void StoreCompleted(params object[] objs)
		{
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new StoreCompletedTask()   );
				m_waitForTask.Set();
			}
		}


		/// <summary>
		/// Files arrive one at a time through queued tasks, so the base bulk insertion must not
		/// run.
		/// </summary>
		protected override void InsertFiles()
		{
			// overridden, do nothing
		}

		/// <summary>
		/// Migrate one file
		/// </summary>
		protected void MigrateFile(params object[] objs)
		{
			int numParams = objs.Length;
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new MigrateFileTask((FileSet)objs[0], (CaseInsensitiveString)objs[1], (bool)objs[2]) );
				m_waitForTask.Set();
			}
		}

		/// <summary>
		/// Does the actual work to migrate a file
		/// </summary>
		/// <param name="migrateFileTask">Details about the migration task</param>
		private void InsertFile(MigrateFileTask migrateFileTask)
		{
			bool beginGroup = migrateFileTask.BeginGroup;

			// The source sets the flag only for a file set's root file, so only that file gets its
			// own progress group.
			if(beginGroup)
				Progress.Instance.BeginGroup(migrateFileTask.SourcePath);

			try
			{
				InsertFile( migrateFileTask.FileSet, new CaseInsensitiveString( migrateFileTask.SourcePath ) );
			}
			finally
			{
				// Closed in finally so a throwing insert does not leave the group open.
				if(beginGroup)
					Progress.Instance.EndGroup();
			}
		}


		/// <summary>
		/// Migrate one folder
		/// </summary>
		protected void MigrateFolderBegin(params object[] objs)
		{
			int numParams = objs.Length;
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new MigrateFolderBeginTask((FileSet)objs[0], (CaseInsensitiveString)objs[1], (bool)objs[2]) );
				m_waitForTask.Set();
			}
		}

		protected void MigrateFolderEnd(params object[] objs)
		{
			int numParams = objs.Length;
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new MigrateFolderEndTask((FileSet)objs[0], (CaseInsensitiveString)objs[1], (bool)objs[2]) );
				m_waitForTask.Set();
			}
		}

		/// <summary>
		/// Does the actual work to migrate the beginning piece of a folder.
		/// All groups etc. will be closed by the matching Folder End method.
		/// </summary>
		/// <param name="migrateFolderTask">Details about the migration task</param>
		private void BeginFolder(MigrateFolderBeginTask migrateFolderTask)
		{
			bool beginGroup = migrateFolderTask.BeginGroup;
			FileSet fileSet = migrateFolderTask.FileSet;
			string folder = migrateFolderTask.Folder;
			if(beginGroup)
				Progress.Instance.BeginGroup((string)fileSet.Folder);

			CreateFolder( new CaseInsensitiveString(folder), fileSet );
		}

		/// <summary>
		/// Does the actual work to migrate the ending piece of a folder.  This occurs after the folder's contents have been
		/// migrated.
		/// </summary>
		/// <param name="migrateFolderTask"></param>
		private void EndFolder(MigrateFolderEndTask migrateFolderTask)
		{
			bool beginGroup = migrateFolderTask.BeginGroup;
			FileSet fileSet = migrateFolderTask.FileSet;
			string folder = migrateFolderTask.Folder;
			// Security is applied only after the folder's contents have been inserted.
			ApplyFolderSecurity( new CaseInsensitiveString(folder), fileSet );

			if(beginGroup)
				Progress.Instance.EndGroup(); // end the group that the begin function created
		}

		protected void MigrateFileTypes(params object[] objs)
		{
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new MigrateFileTypesTask() );
				m_waitForTask.Set();
			}
		}

		protected void FinishedMigratingFiles(params object[] objs)
		{
			lock(m_tasksToRun)
			{
				m_tasksToRun.Enqueue( new FinishedMigratingFilesTask() );
				m_waitForTask.Set();
			}
		}


		/// <summary>
		/// Task structs are boxed into the untyped Queue and identified with is checks in
		/// InsertionThread.
		/// </summary>
		private struct UserCreationTask : InsertionTask
		{
			public CaseInsensitiveString UserName;
			public UserCreationTask(CaseInsensitiveString userName)
			{
				UserName = userName;
			}
		}

		private struct UserFinishTask : InsertionTask
		{
			public CaseInsensitiveString UserName;
			public UserFinishTask(CaseInsensitiveString userName)
			{
				UserName = userName;
			}
		}

		private struct PackageInsertionTask : InsertionTask
		{
			public string PackageName;
			public PackageInsertionTask(string packageName)
			{
				PackageName = packageName;
			}
		}

		private struct MigrateFileTask : InsertionTask
		{
			public FileSet FileSet;
			public string SourcePath;
			public bool BeginGroup;
			public MigrateFileTask(FileSet fileSet, string sourcePath, bool beginGroup)
			{
				FileSet = fileSet;
				SourcePath = sourcePath;
				BeginGroup = beginGroup;
			}
		}

		private struct MigrateFolderBeginTask : InsertionTask
		{
			public FileSet FileSet;
			public string Folder;
			public bool BeginGroup;
			public MigrateFolderBeginTask(FileSet fileSet, string folder, bool beginGroup)
			{
				FileSet = fileSet;
				Folder = folder;
				// A trailing separator is added, so a folder "a" becomes "a" followed by the
				// separator; an empty folder string stays empty.
				if(Folder.Length > 0 && Folder[Folder.Length - 1] != PathEx.DirectorySeparatorChar)
					Folder += PathEx.DirectorySeparatorChar;
				BeginGroup = beginGroup;
			}
		}

		private struct MigrateFolderEndTask : InsertionTask
		{
			public FileSet FileSet;
			public string Folder;
			public bool BeginGroup;
			public MigrateFolderEndTask(FileSet fileSet, string folder, bool beginGroup)
			{
				FileSet = fileSet;
				Folder = folder;
				if(Folder.Length > 0 && Folder[Folder.Length - 1] != PathEx.DirectorySeparatorChar)
					Folder += PathEx.DirectorySeparatorChar;
				BeginGroup = beginGroup;
			}
		}
	}
}
