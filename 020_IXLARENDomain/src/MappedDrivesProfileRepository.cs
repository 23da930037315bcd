/*
 * Stores the individual drive mappings of a mapped-drives profile and finds them by the owning
 * profile's ID. Each mapping carries its own ID, the profile ID it belongs to, a drive and a path.
 * Update copies only the drive and path and leaves both IDs alone, which is how a stored row
 * receives values edited on a detached copy.
 */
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
    #region MappedDriveProfileMappingRepository

    public class MappedDriveProfileMappingRepository : NHRepositoryBase<MappedDriveProfileMapping, int>
    {
        /// <summary>
        /// Returns list of items by profile id
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public IList<MappedDriveProfileMapping> FindByProfileId(int profileId)
        {
            ICriterion[] cril = new ICriterion[1];
            // Equality on ProfileId returns every mapping of that profile, in no order set here.
            cril[0] = new EqExpression("ProfileId", profileId);

            return this.FindAll(cril);
        }
    }
    #endregion

    #region MappedDriveProfileMapping

    public class MappedDriveProfileMapping
    {
        #region Data Members

        /// <summary>
        /// Both IDs start at -1. The profile's commit reads that as not yet saved and replaces
        /// ProfileId with the profile's own ID.
        /// </summary>
        private int m_id = -1;
        private int m_profileId = -1;
        private string m_mappedDrivePath = "";
        private string m_mappedDrive = "";
        #endregion

        #region Attributes
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public int ProfileId
        {
            get { return m_profileId; }
            set { m_profileId = value; }
        }

        public string MappedDrivePath
        {
            get { return m_mappedDrivePath; }
            set { m_mappedDrivePath = value; }
        }

        public string MappedDrive
        {
            get { return m_mappedDrive; }
            set { m_mappedDrive = value; }
        }
        #endregion

        public MappedDriveProfileMapping() { }

        public void Update(MappedDriveProfileMapping mappedDriveProfileMapping)
        {
            this.MappedDrivePath = mappedDriveProfileMapping.MappedDrivePath;
            this.MappedDrive = mappedDriveProfileMapping.MappedDrive;
        }
    }
    #endregion
}
