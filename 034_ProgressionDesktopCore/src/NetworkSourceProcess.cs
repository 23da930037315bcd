/*
 * Sends migration data to a destination computer and announces each step by named callbacks.
 * ConnectToClient broadcasts the service and blocks until ClientConnected arrives. Extract then
 * signals ReadyToStart, sends metadata, files and users, and calls StoreCompleted. Finally it
 * blocks on the same event until MigrationFinished arrives. The overridden extract hooks wrap the
 * base work in callbacks, so the destination hears folder begin, contents and end in order.
 */
using System;
using System.Resources;
using System.Runtime.Remoting.Channels;
using NetworkLib;
using Paths;
using Progression;
using ProgressionDesktopLib;
using ProgressionLogCodes;
using Users;
using Tortaza;

namespace ProgressionDesktopCore
{
	/// <summary>
	/// This class sends files over the network to a destination service
	/// </summary>
	public class NetworkSourceProcess : ExtractionProcess
	{
		private ServerCallback m_serverCallback;
		private ClientCallback m_clientCallback;

		/// <summary>
		/// Set by ClientConnected and later by MigrationFinished, and reset after each wait so the
		/// next wait blocks again.
		/// </summary>
		private System.Threading.ManualResetEvent m_waitForClient;

		public NetworkSourceProcess(Template template, string detectResults)
		{
			Initialize(new NetworkBasedPNP(true), template, detectResults);
		}

		public override ReturnValue Extract()
		{
			ConnectToClient();

			m_clientCallback = new ClientCallback();
			m_clientCallback.CallCallback("ReadyToStart");

			PrepareMigration();

			int numberOfUsers, packageEstimate, filesEstimate;

			Estimate(out numberOfUsers, out packageEstimate, out filesEstimate);

			// This call order is the order of callbacks the destination receives: metadata, then
			// files, then each user with its packages.
			GatherMetaData( numberOfUsers );
			MigrateFiles( filesEstimate );
			MigrateUsers( numberOfUsers, packageEstimate, false );

			FinishMigration();

			m_clientCallback.CallCallback("StoreCompleted");

			// wait for the destination to get all the data
			m_waitForClient.WaitOne();
			m_waitForClient.Reset();

			return ReturnValue.Success;
		}


		protected void ConnectToClient()
		{
			m_waitForClient = new System.Threading.ManualResetEvent( false );

			m_serverCallback = new ServerCallback();
			m_serverCallback.RegisterCallback( "ClientConnected",  new NetworkCallback( this.ClientConnected ) );
			m_serverCallback.RegisterCallback( "MigrationFinished",  new NetworkCallback( this.MigrationFinished ) );

			NetworkService networkService = new NetworkService("ProgressionDesktopCore");

			networkService.BroadcastActivatableObjects();

			m_waitForClient.WaitOne();
			m_waitForClient.Reset();
		}

		protected void ClientConnected(params object[] objs)
		{
			m_waitForClient.Set();
		}

		/// <summary>
		/// Called when the migration is completed.  This should always be the receiving end's order to complete.
		/// </summary>
		/// <param name="objs">void</param>
		protected void MigrationFinished(params object[] objs)
		{
			m_waitForClient.Set();
		}


		protected override void Estimate(out int numberOfUsers, out int packageEstimate, out int filesEstimate)
		{
			Progress.Instance.BeginEstimate();

			// Files are estimated before settings here, matching the order Extract sends them in.
			EstimateFiles( out filesEstimate );
			EstimateSettings( out numberOfUsers, out packageEstimate );

			Progress.Instance.Estimate(Finishing, 4 );
			Progress.Instance.EndEstimate();

		}

		protected void GatherMetaData(int numberOfUsers)
		{
			// With no users listed, metadata is saved once with a null user name.
			if( numberOfUsers > 0 )
			{
				foreach(CaseInsensitiveString username in m_usersToMigrate)
				{
					UserContext context = new UserContext( new Users.User( username ) );
					try
					{
						// The current user's context is neither loaded nor unloaded; other users'
						// contexts are unloaded in finally even when saving throws.
						if(!User.IsCurrentUser(username))
							context.Load();

						m_pnp.SetUser( username );
						SaveUserMetaData( username );
					}
					finally
					{
						if(!User.IsCurrentUser(username))
						{
							// Unloading holds a lock on the ProgressionDesktopCore type, so it
							// never overlaps other code locking that type.
							lock(typeof(ProgressionDesktopCore))
							{
								context.Unload();								
							}
						}
					}
				}
			}
			else // all current user
			{
				SaveUserMetaData( null );
			}
			BuildExclusionListAndPerUserFileSets( m_userEnvironments );
			SaveMetaData();

			m_clientCallback.CallCallback("MetadataReadyToLoad");
		}

		protected override void MigrateFiles(int filesEstimate)
		{
			// With a zero estimate, neither the FilesReadyToMigrate notice nor the base file
			// migration runs.
			if( filesEstimate > 0 )
			{
				m_clientCallback.CallCallback("FilesReadyToMigrate");
				base.MigrateFiles ( filesEstimate );
			}
		}

		protected override void MigrateUser(CaseInsensitiveString userName, int packageEstimate, bool saveMetaData)
		{
			// Begin and end notices bracket the base user migration, so packages reported inside
			// it are tied to this user.
			m_clientCallback.CallCallback("UserReadyToBegin", userName);
			base.MigrateUser (userName, packageEstimate, saveMetaData);
			m_clientCallback.CallCallback("UserReadyToEnd", userName );
		}

		protected override void ExtractSetting(TemplatePackageBlock appToMigrate, SystemPathDictionary systemPathDictionary, CaseInsensitiveString userName)
		{
			base.ExtractSetting (appToMigrate, systemPathDictionary, userName);
			m_clientCallback.CallCallback("PackageReadyToMigrate", appToMigrate.CompletePath );
		}

		protected override void ExtractFile(FileSet fileSet, CaseInsensitiveString filePath, int pathDepthOfFileSet)
		{
			base.ExtractFile(fileSet, filePath, pathDepthOfFileSet);
			// The last argument is true only when the file is the file set's own full path.
			m_clientCallback.CallCallback("MigrateFile", fileSet, filePath, fileSet.FullPath == filePath);
		}

		protected override void ExtractEmptyFolder( FileSet fileSet, string folder )
		{
			m_pnp.AddSecurityInformation( folder );
		}

		protected override void ExtractFolder(FileSet fileSet, CaseInsensitiveString folder, int pathDepthOfFileSet)
		{
			// The flag is true when the folder is the file set's root folder, and the same value
			// is sent with the end notice.
			m_clientCallback.CallCallback("MigrateFolderBegin", fileSet, folder, fileSet.Folder == folder);
			base.ExtractFolder (fileSet, folder, pathDepthOfFileSet);
			m_clientCallback.CallCallback("MigrateFolderEnd", fileSet, folder, fileSet.Folder == folder );
		}

		
		protected override void ExtractFileTypes(FileSetList fileSetList)
		{
			m_clientCallback.CallCallback("MigrateFileTypes");
			base.ExtractFileTypes (fileSetList);
		}

		protected override void ExtractFiles()
		{
			base.ExtractFiles ();
			m_clientCallback.CallCallback("FinishedMigratingFiles");
		}

		protected override string Finishing
		{
			get
			{
				return m_resources.GetString("WaitingForDestination");
			}
		}
	}
}
