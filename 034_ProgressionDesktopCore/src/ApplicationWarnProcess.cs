/*
 * Finds which selected applications have a process running now and saves their vendor and
 * neutralizer names, with icons, to a results template. The constructor loads detection results
 * from file, or runs user and neutralizer detection when that fails. It also loads a file-contents
 * template if that file exists. Warn picks the store or apply path by the storing flag; each path
 * merges templates, gathers migrating neutralizer blocks under a vendor;name key and hands them to
 * FillRunningApplications, which records a key when any of its processes runs. WriteResults then
 * builds and saves the results.
 */
using System;
using System.Collections;
using ProgressionDesktopLib;
using Tortaza;
using Progression;

namespace ProgressionDesktopCore
{
	public class ApplicationWarnProcess
	{
		/// <summary>
		/// Holds the user's choices, which are merged into the detection template when storing, or
		/// together with it into the file-contents template when applying.
		/// </summary>
		protected Template m_selectionTemplate;
		protected Template m_detectTemplate;
		protected Template m_fileContentsTemplate;
		private bool m_storing;
		private string m_resultsPath;
		/// <summary>
		/// Keys of the form vendor;neutralizer for applications found running, each added once;
		/// WriteResults splits them back apart on the semicolon.
		/// </summary>
		private ArrayList m_runningApplications;
		private ProcessManipulation m_processManipulator;

		public ApplicationWarnProcess(bool storing, Template selectionTemplate, string detectResultsFilePath, string fileContentsFilePath, string resultsFilePath)
		{
			m_selectionTemplate = selectionTemplate;

			m_detectTemplate = new Template();
			bool loaded = false;

			if (FileEx.Exists(detectResultsFilePath))
				loaded = m_detectTemplate.Load(detectResultsFilePath);
		
			// Loaded is false when the file is missing or Load returns false, so a fresh detection
			// fills the same template in either case.
			if (!loaded)
			{
				UserDetector userDetector = new UserDetector();
				NeutralizerDetector neutralizerDetector = new NeutralizerDetector();

				userDetector.Detect(m_detectTemplate);
				neutralizerDetector.Detect(m_detectTemplate);
			}

			m_fileContentsTemplate = new Template();
			bool sourceLoaded = false;
			if (FileEx.Exists(fileContentsFilePath))
				sourceLoaded = m_fileContentsTemplate.Load(fileContentsFilePath);

			m_storing = storing;
			m_resultsPath = resultsFilePath;

			m_runningApplications = new ArrayList();

			m_processManipulator = new ProcessManipulation();
		}

		public bool Storing
		{
			get
			{
				return m_storing;
			}
		}

		public void Warn()
		{
			// Either path only fills m_runningApplications; the results file is written afterwards
			// in both modes, even when nothing was found.
			if (m_storing)
				FindRunningApplicationsStore();
			else
				FindRunningApplicationsApply();

			WriteResults();
		}

		protected void FindRunningApplicationsStore()
		{
			Hashtable possibleApplications = new Hashtable();

			m_detectTemplate.MergeSelections(m_selectionTemplate);

			TemplatePackageBlock applicationPackages = m_detectTemplate.Packages.GetPackage(TemplateSchema.ApplicationPackagesValue);

			if (applicationPackages != null)
			{
				foreach (TemplatePackageBlock vendorPackage in applicationPackages.Children)
				{
					foreach (TemplatePackageBlock neutralizerBlock in vendorPackage.Children)
					{
						if (neutralizerBlock.Migrate)
						{
							// Store mode keys by the block's Name, so vendor VendorA with block
							// Editor gives "VendorA;Editor"; a repeated key keeps the first block
							// seen.
							string key = String.Format("{0};{1}", vendorPackage.Name, neutralizerBlock.Name);
							if (!possibleApplications.Contains(key))
								possibleApplications.Add(key, neutralizerBlock);
						}
					}
				}
			}

			FillRunningApplications(possibleApplications);
		}

		protected void FindRunningApplicationsApply()
		{
			Hashtable possibleApplications = new Hashtable();

			m_fileContentsTemplate.MergeAvailableDestinations(m_detectTemplate);
			m_fileContentsTemplate.MergeSelectionsAndDestinations(m_selectionTemplate, m_detectTemplate);

			TemplatePackageBlock applicationPackages = m_fileContentsTemplate.Packages.GetPackage(TemplateSchema.ApplicationPackagesValue);

			if (applicationPackages != null)
			{
				foreach (TemplatePackageBlock vendorPackage in applicationPackages.Children)
				{
					foreach (TemplatePackageBlock neutralizerBlock in vendorPackage.Children)
					{
						if (neutralizerBlock.Migrate)
						{
							// Apply mode keys by the block's Destination instead of its Name, so
							// two blocks with the same destination under one vendor collapse into
							// one entry.
							string key = String.Format("{0};{1}", vendorPackage.Name, neutralizerBlock.Destination);
							if (!possibleApplications.Contains(key))
								possibleApplications.Add(key, neutralizerBlock);
						}
					}
				}
			}

			FillRunningApplications(possibleApplications);
		}

		protected void FillRunningApplications(Hashtable possibleApplications)
		{
			foreach (string key in possibleApplications.Keys)
			{
				TemplatePackageBlock applicationPackage = (TemplatePackageBlock) possibleApplications[key];
				ArrayList possibleProcesses = new ArrayList();

				INeutralizer neutralizer = null;

				// The extractor is asked when storing and the inserter when applying; a null
				// neutralizer contributes no process names, so its key is never recorded.
				if (Storing)
					neutralizer = applicationPackage.NeutralizerInformation.Extractor;
				else
					neutralizer = applicationPackage.NeutralizerInformation.Inserter;

				if (neutralizer != null)
					possibleProcesses.AddRange(neutralizer.ProcessNamesToKill(!Storing, applicationPackage.Features));

				foreach (string process in possibleProcesses)
				{
					// One running process is enough to record the key, and the loop stops there.
					if (m_processManipulator.IsProcessRunning(process))
					{
						if (m_runningApplications.Contains(key))
							break;
						
						m_runningApplications.Add(key);

						break;
					}
				}
			}
		}

		protected void WriteResults()
		{
			Template warnResults = new Template();

			if (m_runningApplications.Count > 0)
			{
				// Names come from the warning keys but icons come from the detection template;
				// GetOrAddPackage on that side adds any name not already there, and its Icon is
				// copied as found.
				TemplatePackageBlock originalAppPackages = m_detectTemplate.Packages.GetPackage(TemplateSchema.ApplicationPackagesValue);
				TemplatePackageBlock newAppPackages = warnResults.Packages.GetOrAddPackage(TemplateSchema.ApplicationPackagesValue);
			
				if (originalAppPackages != null)
				{
					foreach (string runningApplication in m_runningApplications)
					{
						string[] vendorAndNeutralizer = runningApplication.Split(';');
						TemplatePackageBlock newVendorPackage = newAppPackages.GetOrAddPackage(vendorAndNeutralizer[0]);
						TemplatePackageBlock newNeutralizerPackage = newVendorPackage.GetOrAddPackage(vendorAndNeutralizer[1]);
						TemplatePackageBlock originalVendorPackage = originalAppPackages.GetOrAddPackage(vendorAndNeutralizer[0]);
						TemplatePackageBlock originalNeutralizerPackage = originalVendorPackage.GetOrAddPackage(vendorAndNeutralizer[1]);
						newNeutralizerPackage.Icon = originalNeutralizerPackage.Icon;
					}
				}
			}
		
			// Saved even when no application is running, so the file then holds a template with
			// nothing added.
			warnResults.Save(m_resultsPath);
		}
	}
}
