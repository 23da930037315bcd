/*
 * Extracts user settings and files into a file-based package. The constructor wraps the given path
 * in a FileBasedPNP, and the write-only properties configure that package or name the settings
 * file. Extract then runs the base-class migration steps in a fixed order, ending with saving
 * metadata and finishing.
 */
using System;
using System.Resources;
using Progression;
using ProgressionDesktopLib;
using Tortaza;
using ProgressionLogCodes;
using Paths;
using Users;
using Tortaza.Security.Win32;

namespace ProgressionDesktopCore
{
	/// <summary>
	/// Extracts data directly from specified paths or from a source
	/// computer to the local computer
	/// </summary>
	public class FileSourceProcess : ExtractionProcess
	{
		private string m_storedSettingsFile = "";

		public FileSourceProcess(string pathToPNP, Template selectionTemplate, string detectResultsFilePath) 
			: base( new FileBasedPNP(pathToPNP), selectionTemplate, detectResultsFilePath)
		{
		}

		public bool EnableSpanning
		{
			// The cast succeeds because the constructor always passes a FileBasedPNP to the base.
			set { ((FileBasedPNP) m_pnp).EnableSpanning = value; }
		}

		public long SpanSize
		{
			set { ((FileBasedPNP) m_pnp).SpanSize = value; }
		}

		public string StoredSettingsFile
		{
			set { m_storedSettingsFile = value; }
		}

		public override ReturnValue Extract()
		{
			PrepareMigration();
			int numberOfUsers, packageEstimate, filesEstimate;
			Estimate(out numberOfUsers, out packageEstimate, out filesEstimate);
			MigrateUsers(numberOfUsers, packageEstimate, true);
			// Built between user migration and file migration, from the environments gathered for
			// users.
			BuildExclusionListAndPerUserFileSets(m_userEnvironments);
			MigrateFiles(filesEstimate);
			// Uses the name set through StoredSettingsFile, which stays empty if that property is
			// never set.
			SaveMetaData(m_storedSettingsFile);
			FinishMigration();
			// Success is returned whenever no earlier step throws; their results are not checked
			// here.
			return ReturnValue.Success;
		}


		protected override void Estimate(out int numberOfUsers, out int packageEstimate, out int filesEstimate)
		{
			Progress.Instance.BeginEstimate();

			EstimateSettings(out numberOfUsers, out packageEstimate);
			EstimateFiles(out filesEstimate);
			// Settings are estimated before files, and a finishing step of weight 4 is added last.
			Progress.Instance.Estimate(m_resources.GetString("Finishing"), 4);
			Progress.Instance.EndEstimate();
		}

		protected override void ExtractEmptyFolder(FileSet fileSet, string folder)
		{
			m_pnp.AddDirectory( folder );
		}

		protected override string Finishing
		{
			get { return m_resources.GetString("Finishing"); }
		}


	}
}
