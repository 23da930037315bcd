/*
 * Opens a stored package file and builds a Template describing what it holds, then writes that
 * Template out. The path-based Load opens the package, with an optional password. It takes
 * detection results from a saved file or, if that fails, by running detection, and passes both to
 * the package-based Load. That overload fills m_fileContents in a fixed order: stored settings
 * first, then the drive map and system path dictionaries that write into it, then the merge of
 * available destinations. FileContents and Save read m_fileContents, so they hold a result only
 * after a Load has set it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Sockets;
using System.Xml;

using Progression;
using Paths;
using ProgressionDesktopLib;
using Users;
using Tortaza;

namespace ProgressionDesktopCore
{
    public class PnpLoadProcess
    {
        /// <summary>
        /// Resources are looked up in the assembly of the runtime type, so a derived class reads
        /// its strings from its own assembly rather than from this one.
        /// </summary>
        public PnpLoadProcess()
        {
            m_resources = new Tortaza.Resources("ProgressionDesktopCore.MyResources", GetType().Assembly);
        }

        /// <summary>
        /// Returns InvalidPassword when OpenRead throws that exception, and otherwise the result of
        /// the package-based overload. Any other exception from OpenRead propagates to the caller.
        /// </summary>
        public ReturnValue Load(string pathToPNP, string password, string pathToDetectedApps)
        {
            Progress.Instance.Step(string.Format(m_resources.GetString("LoadingPNP"), pathToPNP));

            FileBasedPNP pnp = new Progression.FileBasedPNP(pathToPNP);
            // A null password leaves the package's Password property as it was constructed.
            if (password != null)
            {
                pnp.Password = password;
            }

            try
            {
                pnp.OpenRead();
            }
            catch (InvalidPasswordException)
            {
                return ReturnValue.InvalidPassword;
            }

            Template detectResults = null;
            bool foundDetected = false;
            // foundDetected stays false both when the file is absent and when Template.Load
            // returns false, and either case falls through to running detection below.
            if (FileEx.Exists(pathToDetectedApps))
            {
                detectResults = new Template();
                foundDetected = detectResults.Load(pathToDetectedApps);
            }

            if (!foundDetected)
            {
                // run the detect app logic.
                // This is broken out into its own command since
                // it is a long slow operation.
                DetectionProcess detectProcess = new DetectionProcess();
                detectProcess.Detect();
                detectResults = detectProcess.DetectedTemplate;
            }

            // The package is closed only after the package-based Load has read everything it needs
            // from it.
            ReturnValue returnValue = Load(pnp, detectResults);
            
            pnp.Close();

            return returnValue;
        }

        /// <summary>
        /// Order matters here: LoadDriveDictionary and LoadSystemPathDictionaries write into
        /// m_fileContents, so LoadFileContents must assign it first. Thread aborts and socket
        /// errors are rethrown so the caller's cancel and disconnect handling still sees them.
        /// Access-denied errors and every other exception are logged under different headings and
        /// reported as UnknownError, and m_fileContents may then be only partly filled.
        /// </summary>
        public ReturnValue Load(PlatformNeutralPackage pnp, Template detectResults)
        {
            try
            {
                m_fileContents = LoadFileContents(pnp);
                LoadDriveDictionary(pnp);
                LoadSystemPathDictionaries(pnp);
                m_fileContents.MergeAvailableDestinations(detectResults, pnp);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (SocketException)
            {
                throw;
            }
            catch (System.UnauthorizedAccessException e)
            {
                // The group header is logged at LogLevel.All, while the full exception text goes
                // in at LogLevel.None.
                Log.Instance.BeginGroup(m_resources.GetString("UnauthorizedAccessException"),
                    Log.LogLevel.All);
                Log.Instance.LogItem(e.ToString(), Log.LogLevel.None);
                Log.Instance.EndGroup();
                return ReturnValue.UnknownError;
            }
            catch (Exception e)
            {
                Log.Instance.BeginGroup(m_resources.GetString("InvalidPnp"),
                    Log.LogLevel.All);
                Log.Instance.LogItem(e.ToString(), Log.LogLevel.None);
                Log.Instance.EndGroup();
                return ReturnValue.UnknownError;
            }

            return ReturnValue.Success;
        }

        /// <summary>
        /// Returns an empty Template when the package has no "StoredSettings" entry. Otherwise it
        /// parses the entry as XML, loads the root "Template" element, and keeps only the file sets
        /// present in the package. For example, a stored template listing three file sets, one of
        /// whose files is missing from the package, comes back with two.
        /// </summary>
        protected Template LoadFileContents(PlatformNeutralPackage pnp)
        {
            Stream inputStream = pnp.GetFileAsStream("StoredSettings");
            if (inputStream == null)
            {
                return new Template();
            }
            XmlDocument fileContentsDoc = new XmlDocument();
            fileContentsDoc.Load(inputStream);
            inputStream.Close();

            // SelectSingleNode returns null when the root element has another name, and that null
            // is what Template.Load then receives.
            XmlElement fileContents = fileContentsDoc.SelectSingleNode("Template") as XmlElement;
            Template template = new Template();
            bool isValid = template.Load(fileContents);

            FileSetList customList = new FileSetList();
            foreach (FileSet fileSet in template.FileSetList)
            {
                // File sets are checked by their full file path, and folder sets by their folder.
                if (fileSet.IsFile)
                {
                    if (pnp.HasFile(fileSet.FullPath))
                        customList.Add(fileSet);
                }
                else
                {
                    if (pnp.HasDirectory(fileSet.Folder))
                        customList.Add(fileSet);
                }
            }
            template.FileSetList = customList;

            return template;
        }

        /// <summary>
        /// Reads the stored drive map from the package entry named after the DriveDictionary type.
        /// It merges that map with a newly constructed DriveDictionary and adds the merged paths to
        /// the template's shared path dictionary.
        /// </summary>
        protected void LoadDriveDictionary(PlatformNeutralPackage pnp)
        {
            DriveDictionary storedDriveMap = (DriveDictionary)pnp.GetObjectFromStream(
                typeof(DriveDictionary), typeof(DriveDictionary).Name, false);
            m_fileContents.PathDictionary.AddPaths(storedDriveMap.Merge(new DriveDictionary()));
        }

        /// <summary>
        /// When the template has users, each user marked Migrate gets its own dictionary, and
        /// unmigrated users are skipped and keep whatever dictionary they had. When there are no
        /// users, one dictionary is read, merged with a new SystemPathDictionary and added to the
        /// template's shared path dictionary.
        /// </summary>
        protected void LoadSystemPathDictionaries(PlatformNeutralPackage pnp)
        {
            if (m_fileContents.Users.Children.Count > 0)
            {
                foreach (TemplateUserBlock userNode in m_fileContents.Users.Children)
                {
                    if (!userNode.Migrate)
                    {
                        continue;
                    }
                    // Each user is read from the same entry name "SystemPathDictionary", so
                    // SetUser must be called first to select which user's copy is read.
                    pnp.SetUser(userNode.Name);
                    StringDictionary pathDictionary = (StringDictionary)pnp.GetObjectFromStream(
                        typeof(StringDictionary), "SystemPathDictionary", true);
                    userNode.SystemPathDictionary = new SystemPathDictionary(pathDictionary);
                }
            }
            else
            {
                StringDictionary pathDictionary = (StringDictionary)pnp.GetObjectFromStream(
                    typeof(StringDictionary), "SystemPathDictionary", true);
                SystemPathDictionary storedPaths = new SystemPathDictionary(pathDictionary);
                m_fileContents.PathDictionary.AddPaths(storedPaths.Merge(new SystemPathDictionary()));
            }
        }

        /// <summary>
        /// Needs a prior Load that assigned m_fileContents.
        /// </summary>
        public void Save(string pathForResults)
        {
            m_fileContents.Save(pathForResults);
        }
        
        public Template FileContents
        {
            get { return m_fileContents; }
        }

        private Template m_fileContents;
        
        /// <summary>
        /// Set once in the constructor; protected so derived loaders share the same lookup.
        /// </summary>
        protected Tortaza.Resources m_resources;
    }
}
