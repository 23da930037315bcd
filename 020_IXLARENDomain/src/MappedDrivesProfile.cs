/*
 * Keeps a named mapped-drives profile together with its drive mappings, edits the mappings in
 * memory and writes them to the database in one commit. The mapping list is lazily loaded from
 * MappedDriveProfileMappingRepository by profile ID on first use. Edits go into that list, and
 * removals move items into a separate deleted list. CommitMappings then inserts new items (ID -1),
 * updates existing ones by copying onto the stored copy, and deletes the removed ones. Update and
 * MergeMappings take another profile's fields and adopt its lists by reference, so edits made on a
 * detached copy can be committed through this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Pridavex.DataAccess.NHRepository;
using NHibernate.Expression;
using Pridavex.DataAccess;
using Pridavex.Utility.ConnectionString;
using NHibernate;

namespace IXLAREN.Domain
{
    #region MappedDrivesProfileRepository

    public class MappedDrivesProfileRepository : NHRepositoryBase<MappedDrivesProfile, int>
    {
        /// <summary>
        /// Returns the first profile with the given name
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public MappedDrivesProfile FindByProfileName(string profileName)
        {
            // A single equality criterion on the mapped Name property.
            ICriterion[] cril = new ICriterion[1];
            cril[0] = new EqExpression("Name", profileName);
            IList<MappedDrivesProfile> res = FindAll(cril);
            // Returns null when no profile has this name, like the printer lookup.
            if (res.Count > 0)
                return res[0];
            return null;
        }
    }
    #endregion

    #region MappedDrivesProfile

    public class MappedDrivesProfile : IProfileSettingsContainer
    {
        #region Static Data Members
        /// <summary>
        /// Constant category and setting names, readable without an instance.
        /// </summary>
        public static string PNPCategoryName
        {
            get { return "Network"; }
        }

        public static string PNPSettingName
        {
            get { return "MappedDrives"; }
        }
        #endregion

        #region Data Members
        /// <summary>
        /// -1 marks a profile not yet saved; the lazy mapping load is skipped while the ID has this
        /// value.
        /// </summary>
        private int m_id = -1;
        private string m_name = string.Empty;
        private string associatedGroup = "";
        #endregion

        #region Profile Items Data Members
        /// <summary>
        /// Set once the mappings have been read from the database, so an empty result does not
        /// cause a second query.
        /// </summary>
        private bool m_mappingListInit = false;
        private IList<MappedDriveProfileMapping> m_mappedDriveProfileMappingList;
        private IList<MappedDriveProfileMapping> m_deletedMappingList;
        #endregion

        public MappedDrivesProfile()
        {
            // The empty list does not block loading: the getter treats an empty list like a
            // missing one, so once ID is set, the first read still queries the repository.
            ProfileMappingList = new List<MappedDriveProfileMapping>();
        }

        #region Attributes
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string AssociatedGroup
        {
            get { return associatedGroup; }
            set { associatedGroup = value; }
        }

        /// <summary>
        /// Lazy initialization of profile items when first accessed
        /// </summary>
        private IList<MappedDriveProfileMapping> ProfileMappingList
        {
            get
            {
                // A non-empty list is returned as is; only a missing or empty one is loaded or
                // replaced.
                if (m_mappedDriveProfileMappingList == null || m_mappedDriveProfileMappingList.Count == 0)
                {
                    // Queries at most once per instance, and only for a saved profile. Example: ID
                    // 7, flag false, empty list → the mappings with ProfileId 7 are loaded and the
                    // flag is set. After DeleteAllMappings empties that list, the next read takes
                    // the else branch and returns a new empty list instead of reading the deleted
                    // rows back.
                    if (ID != -1 && !m_mappingListInit)
                    {
                        MappedDriveProfileMappingRepository repository = new MappedDriveProfileMappingRepository();
                        m_mappedDriveProfileMappingList = repository.FindByProfileId(ID);
                        m_mappingListInit = true;
                    }
                    else
                        m_mappedDriveProfileMappingList = new List<MappedDriveProfileMapping>();
                }
                return m_mappedDriveProfileMappingList;
            }
            set { m_mappedDriveProfileMappingList = value; }

        }

        /// <summary>
        /// Lazy initialization of deleted profile items when first accessed
        /// </summary>
        private IList<MappedDriveProfileMapping> DeletedMappingList
        {
            get
            {
                // Created on first use; items queued here leave the database only when
                // CommitMappings runs.
                if (m_deletedMappingList == null)
                {
                    m_deletedMappingList = new List<MappedDriveProfileMapping>();
                }
                return m_deletedMappingList;
            }
            set { m_deletedMappingList = value; }
        }
        #endregion

        #region Profile Methods

        /// <summary>
        /// Commit item changes to database, should be called as last statement in a web form save method
        /// </summary>
        public void CommitMappings()
        {
            // ID must already be the saved profile's key, since new mappings take it as their
            // ProfileId.
            MappedDriveProfileMappingRepository repository = new MappedDriveProfileMappingRepository();
            foreach (MappedDriveProfileMapping mappedDrive in ProfileMappingList)
            {
                // ID -1 marks a mapping never saved, so it is inserted rather than updated.
                if (mappedDrive.ID == -1)
                {
                    mappedDrive.ProfileId = ID;    //on commit each item will have right master profile id  
                    repository.Save(mappedDrive);
                }
                else
                {
                    // The in-memory item may be a detached copy, so the stored instance is fetched
                    // and the edited values are copied onto it before writing.
                    MappedDriveProfileMapping realMappedDrive = repository.Get(mappedDrive.ID);
                    realMappedDrive.Update(mappedDrive);             //update method will cover all cases for item edit
                    repository.Update(realMappedDrive);
                }
            }

            foreach (MappedDriveProfileMapping mappedDrive in DeletedMappingList)
            {
                // A mapping removed before it was ever saved never reached the database, so it is
                // skipped.
                if (mappedDrive.ID != -1)
                    repository.Delete(mappedDrive);
            }
        }

        /// <summary>
        /// Delete assignment from the list
        /// </summary>
        /// <param name="mappedDriveData"></param>
        public void DeleteMapping(MappedDriveProfileMapping mappedDriveData)
        {
            foreach (MappedDriveProfileMapping existingMappingData in ProfileMappingList)
            {
                // Matches by ID; unsaved mappings all have ID -1, so those are also matched by
                // drive letter.
                if (mappedDriveData.ID == existingMappingData.ID
                    && (mappedDriveData.ID != -1 || mappedDriveData.MappedDrive == existingMappingData.MappedDrive))
                {
                    // Removing changes the list being enumerated, so the break right after it ends
                    // the loop before the enumerator advances again; only the first match is
                    // removed.
                    ProfileMappingList.Remove(existingMappingData);
                    DeletedMappingList.Add(existingMappingData);
                    break;
                }
            }

        }

        /// <summary>
        /// Delete all assignments from the list
        /// </summary>
        public void DeleteAllMappings()
        {
            // Every current item is queued, saved or not; CommitMappings later skips the unsaved
            // ones.
            foreach (MappedDriveProfileMapping existingMappingData in ProfileMappingList)
            {
                DeletedMappingList.Add(existingMappingData);
            }

            ProfileMappingList.Clear();
        }

        /// <summary>
        /// Update general profile members, should be called in the form when user click save
        /// </summary>
        /// <param name="mappedDrivesProfile"></param>
        public void Update(MappedDrivesProfile mappedDrivesProfile)
        {
            // Copies only Name and AssociatedGroup; ID stays this instance's, so the edited values
            // are written under the existing key.
            this.Name = mappedDrivesProfile.Name;
            this.AssociatedGroup = mappedDrivesProfile.AssociatedGroup;
            // The mappings are adopted whole from the other profile, not merged item by item.
            MergeMappings(mappedDrivesProfile);
        }

        /// <summary>
        /// Update mapped data
        /// </summary>
        /// <param name="mappedDriveData"></param>
        public void UpdateMappedDriveData(MappedDriveProfileMapping mappedDriveData, MappedDriveProfileMapping original_mappedDriveData)
        {
            foreach (MappedDriveProfileMapping existingMappedDrive in ProfileMappingList)
            {
                // Finds the entry by its pre-edit drive letter, since the edit may change the
                // letter itself; if nothing matches, nothing changes.
                if (existingMappedDrive.MappedDrive == original_mappedDriveData.MappedDrive)
                {
                    existingMappedDrive.Update(mappedDriveData);
                    break;
                }
            }
        }
        /// <summary>
        /// Insert mapped data
        /// </summary>
        /// <param name="mappedDriveData"></param>
        public void InsertMappedDriveData(MappedDriveProfileMapping mappedDriveData)
        {
            // The item keeps the ID it has; a new one with ID -1 is inserted on commit.
            ProfileMappingList.Add(mappedDriveData);
        }

        #region IProfileSettintContainer methods

        public ICollection GetSettingsCollection()
        {
            // Returns the live list after any lazy load, not a copy.
            return (ICollection)this.ProfileMappingList;
        }

        #endregion

        #endregion

        #region Assignment items extension for PNPProfiles function.

        public void MergeMappings(MappedDrivesProfile mappedDrivesProfile)
        {
            // Copying the flag makes this instance's getter follow the other profile's load state
            // rather than its own.
            this.m_mappingListInit = mappedDrivesProfile.m_mappingListInit;

            this.DeletedMappingList = mappedDrivesProfile.DeletedMappingList;
            // Reading the other profile's property can trigger its lazy load. The resulting list
            // object is then shared by both profiles, as is the deleted list above.
            this.ProfileMappingList = mappedDrivesProfile.ProfileMappingList;
        }

        #endregion

    }
    #endregion
}
