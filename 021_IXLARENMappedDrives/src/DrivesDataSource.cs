using System;
using System.Collections.Generic;
using System.Collections;
using IXLAREN.Domain;

namespace IXLAREN.MappedDrives
{
    /// <summary>
    /// Data source for all available drives
    /// </summary>
    public class DrivesDataSource
    {
        // Member variables
        private MappedDrivesProfile m_mappedDrivesProfile;
        private string m_currentDrive = string.Empty;

        /// <summary>
        /// Constructor: Initializes DrivesDataDataSource
        /// </summary>
        /// <param name="mappedDrivesProfile">MappedDrivesProfile Object</param>
        public DrivesDataSource(MappedDrivesProfile mappedDrivesProfile)
        {
            m_mappedDrivesProfile = mappedDrivesProfile;
        }

        /// <summary>
        /// Constructor: Initializes DrivesDataDataSource
        /// </summary>
        /// <param name="mappedDrivesProfile">MappedDrivesProfile Object</param>
        /// <param name="currentDrive"></param>
        public DrivesDataSource(MappedDrivesProfile mappedDrivesProfile, string currentDrive)
        {            
            m_mappedDrivesProfile = mappedDrivesProfile;
            m_currentDrive = currentDrive;
        }


        /// <summary>
        /// Return a collection of available drives minus the drives
        /// currently used in the MappedDrivesProfile
        /// </summary>
        /// <returns></returns>
        public ICollection GetAvailableDrives()
        {
            // Starts from all 26 letters, Z down to A, and removes every letter the profile
            // already maps, so a profile that maps nothing gets the full list.
            Dictionary<string, DrivesData> driveCollection = GetAllDrives();

            foreach (MappedDriveProfileMapping mdpm in m_mappedDrivesProfile.GetSettingsCollection())
            {
                // Dictionary.Remove returns false for a key it does not hold, so a mapping whose
                // drive is not a single capital letter (or is null) would throw here only if null;
                // otherwise it is silently ignored.
                driveCollection.Remove(mdpm.MappedDrive);
            }

            // The values keep the insertion order of GetAllDrives in practice, so the page lists
            // letters from Z down to A.
            return driveCollection.Values;
        }
        /// <summary>
        /// Return a collection of available drives minus the drives
        /// currently used in the MappedDrivesProfile
        /// This includes the current drive
        /// </summary>
        /// <returns></returns>
        public ICollection GetSelectableDrives()
        {
            // Same as GetAvailableDrives, except the drive being edited stays in the list so the
            // edit form can show and keep its current letter.
            Dictionary<string, DrivesData> driveCollection = GetAllDrives();

            foreach (MappedDriveProfileMapping mdpm in m_mappedDrivesProfile.GetSettingsCollection())
            {
                //If it is not the current drive, remove it since it is in use
                if (mdpm.MappedDrive != m_currentDrive)
                {
                    driveCollection.Remove(mdpm.MappedDrive);
                }
            }
            return driveCollection.Values;
        }

        /// <summary>
        /// Create a new Dictionary of drive letters
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, DrivesData> GetAllDrives()
        {
            // A new dictionary is built on every call, so removals made for one profile never
            // affect another caller.
            Dictionary<string, DrivesData> driveCollection = new Dictionary<string, DrivesData>();

            // Keys are case sensitive; a mapping stored as "z" would not remove "Z" from the list.
            driveCollection.Add("Z", new DrivesData("Z"));
            driveCollection.Add("Y", new DrivesData("Y"));
            driveCollection.Add("X", new DrivesData("X"));
            driveCollection.Add("W", new DrivesData("W"));
            driveCollection.Add("V", new DrivesData("V"));
            driveCollection.Add("U", new DrivesData("U"));
            driveCollection.Add("T", new DrivesData("T"));
            driveCollection.Add("S", new DrivesData("S"));
            driveCollection.Add("R", new DrivesData("R"));
            driveCollection.Add("Q", new DrivesData("Q"));
            driveCollection.Add("P", new DrivesData("P"));
            driveCollection.Add("O", new DrivesData("O"));
            driveCollection.Add("N", new DrivesData("N"));
            driveCollection.Add("M", new DrivesData("M"));
            driveCollection.Add("L", new DrivesData("L"));
            driveCollection.Add("K", new DrivesData("K"));
            driveCollection.Add("J", new DrivesData("J"));
            driveCollection.Add("I", new DrivesData("I"));
            driveCollection.Add("H", new DrivesData("H"));
            driveCollection.Add("G", new DrivesData("G"));
            driveCollection.Add("F", new DrivesData("F"));
            driveCollection.Add("E", new DrivesData("E"));
            driveCollection.Add("D", new DrivesData("D"));
            driveCollection.Add("C", new DrivesData("C"));
            driveCollection.Add("B", new DrivesData("B"));
            driveCollection.Add("A", new DrivesData("A"));
        
            return driveCollection;
        }
    }

    /// <summary>
    /// DrivesData Class
    /// </summary>
    public class DrivesData
    {
        /// <summary>
        /// Holds one drive letter for binding; the parameterless constructor leaves it empty.
        /// </summary>
        private string m_drive = string.Empty;

        /// <summary>
        /// Constructor: Initializes DrivesData
        /// </summary>
        /// <param name="drive">Drive Letter</param>
        public DrivesData(string drive)
        {
            m_drive = drive;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public DrivesData()
        {

        }

        /// <summary>
        /// Drive Letter
        /// </summary>
        public string Drive
        {
            get { return m_drive; }
            set { m_drive = value; }
        }
    }

}
