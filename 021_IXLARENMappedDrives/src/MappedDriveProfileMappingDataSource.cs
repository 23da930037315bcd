using System;
using System.Collections.Generic;
using System.Collections;
using IXLAREN.Domain;

namespace IXLAREN.MappedDrives
{
    /// <summary>
    /// MappedDriveProfileMappingDataSource object
    /// </summary>
    public class MappedDriveProfileMappingDataSource
    {   
        //Member variables
        private MappedDrivesProfile m_mappedDrivesProfile;

        /// <summary>
        /// Constructor: Initializes MappedDriveProfileMappingDataSource
        /// </summary>
        public MappedDriveProfileMappingDataSource()
        {
            // With no profile given, this works on a new empty profile, so every list it returns
            // starts empty.
            m_mappedDrivesProfile = new MappedDrivesProfile();
        }
        /// <summary>
        /// Constructor: Initializes MappedDriveProfileMappingDataSource
        /// </summary>
        /// <param name="profile">Associated MappedDriveProfile Object</param>
        public MappedDriveProfileMappingDataSource(MappedDrivesProfile profile)
        {
            m_mappedDrivesProfile = profile;
        }

        /// <summary>
        /// Returns the MappedDrivesProfile Object
        /// </summary>
        /// <returns></returns>
        public MappedDrivesProfile GetMappedDrivesProfile()
        {
           return m_mappedDrivesProfile;
        }

        /// <summary>
        /// Returns a collection of MappedDriveProfileMapping's
        /// </summary>
        /// <returns></returns>
        public ICollection GetMappedDrives()
        {
            // Edits below change the profile held here in memory only; nothing is written to the
            // database until the repository data source saves the profile.
            return m_mappedDrivesProfile.GetSettingsCollection();
        }

        /// <summary>
        /// Updates the selected MappedDriveProfileMapping Collection
        /// </summary>
        /// <param name="mappedDriveData">MappedDriveProfileMapping Object</param>
        /// <param name="original_mappedDriveData">The original MappedDriveProfileMapping Object</param>
        public void UpdateMappedDriveData(MappedDriveProfileMapping mappedDriveData, MappedDriveProfileMapping original_mappedDriveData)
        {
            // The original row is passed along so the profile can locate the mapping as it was
            // before the edit.
            m_mappedDrivesProfile.UpdateMappedDriveData(mappedDriveData, original_mappedDriveData);
        }

        /// <summary>
        /// Marks for removal an existing MappedDriveProfileMapping
        /// </summary>
        /// <param name="mappedDriveData"></param>
        public void DeleteMappedDriveData(MappedDriveProfileMapping mappedDriveData)
        {
            // Only marks the mapping; the removal takes effect when the profile's mappings are
            // committed.
            m_mappedDrivesProfile.DeleteMapping(mappedDriveData);
        }

        /// <summary>
        /// Inserts a new MappedDriveProfileMapping
        /// </summary>
        /// <param name="mappedDriveData"></param>
        public void InsertMappedDriveData(MappedDriveProfileMapping mappedDriveData)
        {
            m_mappedDrivesProfile.InsertMappedDriveData(mappedDriveData);
        }
    }
}
