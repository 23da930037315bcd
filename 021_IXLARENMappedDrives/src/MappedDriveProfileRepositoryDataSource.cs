using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using NHibernate.Expression;
using Pridavex.SB.ServerInclude;
using IXLAREN.Domain;
using IXLAREN.ProgressionDesktop;

namespace IXLAREN.MappedDrives
{
    /// <summary>
    /// MappedDriveProfileRepositoryDataSource object.
    /// </summary>
    public class MappedDriveProfileRepositoryDataSource
    {
        //Member variables
        string m_baseDirectory = "";

        /// <summary>
        /// Constructor: Initializes the MappedDriveProfileRepositoryDataSource
        /// </summary>
        public MappedDriveProfileRepositoryDataSource(string baseDirectory)
        {
            m_baseDirectory = baseDirectory;
        }

        /// <summary>
        /// Returns a single MappedDrivesProfile Object via its value
        /// </summary>
        /// <param name="profileId">Database assigned unique profile id</param>
        /// <returns>MappedDrivesProfile Object</returns>
        public MappedDrivesProfile GetMappedDrivesProfile(int profileId)
        {
            //Create the repository
            MappedDrivesProfileRepository repository = new MappedDrivesProfileRepository();
            // May return null when no profile has this id; GetProfile then returns a list holding
            // a single null entry.
            MappedDrivesProfile profile = repository.Get(profileId);
            return profile; 
        }

        /// <summary>
        /// Returns a collection of a single MappedDrivesProfile Object via its value
        /// </summary>
        /// <param name="profileId">Database assigned unique profile id</param>
        /// <returns>MappedDrivesProfile Object Collection</returns>
        public ICollection GetProfile(int profileId)
        {
            //Get the single instance of the object
            MappedDrivesProfile profile = GetMappedDrivesProfile(profileId);

            //Create the collection
            List<MappedDrivesProfile> collection = new List<MappedDrivesProfile>();
            //Add it to the collection
            collection.Add(profile);

            // Always holds exactly one element, for controls that bind only to collections.
            return collection;
        }

        /// <summary>
        /// Populates a datasource of MappedDrivesProfile's
        /// The scope of the MappedDrivesProfile Data is defined by the groups
        /// in which the logged in user has permissions to
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns>MappedDriveProfile Collection</returns>
        public ICollection GetProfiles(string sessionId)
        {
            StringCollection groupColl;
            // The filter criteria limit the query to profiles whose AssociatedGroup is among the
            // groups this session's user may see; the group list returned through groupColl is not
            // used here.
            NHibernate.Expression.ICriterion[] criterion = DatabaseUtilities.GetGroupFilterCriteria(sessionId, "AssociatedGroup", out groupColl);

            MappedDrivesProfileRepository profileRepository = new MappedDrivesProfileRepository();
            // Results are sorted by Name in ascending order.
            ICollection profiles = profileRepository.FindAll(new Order("Name", true), criterion);
            return profiles;
        }

        /// <summary>
        /// Persists a new MappedDriveProfile to the database and the filesystem
        /// </summary>
        /// <param name="mappedDrivesProfile"></param>
        public void InsertMappedProfiles(MappedDrivesProfile mappedDrivesProfile)
        {
            //Store to the database
            MappedDrivesProfileRepository mappedDrivesProfileRepository = new MappedDrivesProfileRepository();
            // The profile is saved before its mappings are committed, because committing sets each
            // mapping's ProfileId, which is only known once the profile has its database id.
            mappedDrivesProfileRepository.Save(mappedDrivesProfile);                       
            
            //Set ProfileId property of Mappings
            mappedDrivesProfile.CommitMappings();

            //Store to the file system
            SavePNPProfile(mappedDrivesProfile);
        }

        /// <summary>
        /// Updates the selected MappedDriveProfile to the repository/filesystem
        /// </summary>
        /// <param name="mappedDrivesProfile"></param>
        public void UpdateMappedProfiles2(MappedDrivesProfile mappedDrivesProfile, MappedDrivesProfile original_mappedDrivesProfile)
        {
            // The profile bound to the page is not saved directly; the stored copy is loaded by
            // the original id and the new values are copied onto it.
            MappedDrivesProfileRepository mappedDrivesProfileRepository = new MappedDrivesProfileRepository();
            //Get the actual object requested to be updated
            MappedDrivesProfile ourProfile = mappedDrivesProfileRepository.Get(original_mappedDrivesProfile.ID);

            // If the stored name differs from the name the page started with, the profile was
            // changed elsewhere in the meantime, and the update is skipped without any error.
            if (ourProfile != null && ourProfile.Name == original_mappedDrivesProfile.Name)
            {
                ourProfile.Update(mappedDrivesProfile);
                // The mappings committed next belong to the submitted profile, not to the stored
                // copy that was just updated.
                mappedDrivesProfileRepository.Update(ourProfile);
                
                //Set ProfileId property of Mappings
                mappedDrivesProfile.CommitMappings();

                // The package file is rewritten from the stored copy, which now holds the
                // submitted values.
                SavePNPProfile(ourProfile);
            }            
        }

        /// <summary>
        /// Marks a MappedDriveProfile object to be deleted and deletes the profile on the PNP
        /// </summary>
        /// <param name="mappedDriveProfile"></param>
        public void DeleteMappedDriveProfile(MappedDrivesProfile mappedDriveProfile)
        {
            // Order matters: mappings are marked and committed before the profile row goes, and
            // the package file is removed last, so a failure while deleting from the database
            // leaves the file in place.
            MappedDrivesProfileRepository mappedDriveProfileRepository = new MappedDrivesProfileRepository();
            
            //Have to mark the mappings for delete and then commit
            mappedDriveProfile.DeleteAllMappings();

            //Commit the mappings first, since they no longer exist once the profile is deleted
            mappedDriveProfile.CommitMappings();

            //Then Delete it
            mappedDriveProfileRepository.Delete(mappedDriveProfile);

            // The file name comes from the profile's ID, so the profile's ID must still be set
            // when this runs after the delete.
            DeletePNPProfile(mappedDriveProfile);
        }

        /// <summary>
        /// Deletes a MappedDrivesProfile PNP
        /// </summary>
        /// <param name="submittedProfile"></param>
        private void DeletePNPProfile(MappedDrivesProfile submittedProfile)
        {
            // Must use the same base directory, type names and ID as SavePNPProfile, or the name
            // built here would not match the saved file. File.Delete does not throw when the file
            // is already missing.
            SettingsPackageUtilities spu = new SettingsPackageUtilities(m_baseDirectory, submittedProfile, "MappedDrivesProfile", "Network", submittedProfile.ID);
            File.Delete(spu.GeneratePNPFileName());
        }

        /// <summary>
        /// Persists a new MappedDrivesProfile PNP to the filesystem
        /// </summary>
        /// <param name="submittedProfile"></param>
        private void SavePNPProfile(MappedDrivesProfile submittedProfile)
        {
            //Store it on the filesystem
            SettingsPackageUtilities spu = new SettingsPackageUtilities(m_baseDirectory, submittedProfile, "MappedDrivesProfile", "Network", submittedProfile.ID);
            // The XML is produced before the package is opened, so a failure here does not leave a
            // half-written file.
            string sDrivesXML = spu.ToXMLString("Drives");
            string pnpFileName = spu.GeneratePNPFileName();

            // StartPNP, AddStringToPNP and EndPNP must run in this order; the drive XML is stored
            // as Network.xml under PridavexUser/ inside the package.
            spu.StartPNP(pnpFileName, PNPFileType.DriveMappingProfile);
            spu.AddStringToPNP(sDrivesXML, "Network.xml", "PridavexUser/");
            spu.EndPNP();
        }
    }
}
