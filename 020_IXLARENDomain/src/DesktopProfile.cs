/*
 * Holds a desktop profile record as a plain class with get/set properties over private fields,
 * plus an NHibernate-based repository for it. The repository adds nothing to NHRepositoryBase, so
 * all loading and saving go through the inherited members keyed by the int ID. The constructor
 * sets a defined starting state: no name, no owner, nothing shared, and -1 for both IDs.
 */
using System;
using Pridavex.DataAccess.NHRepository;
using System.Data.SqlClient;
using Pridavex.DataAccess;
using NHibernate.Expression;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.ConnectionString;

namespace IXLAREN.Domain        
{
    /// <summary>
    /// Typed with int as the key to match the ID property; callers get only what NHRepositoryBase
    /// provides.
    /// </summary>
    public class DesktopProfileRepository : NHRepositoryBase<DesktopProfile, int>
    {
    }

    public class DesktopProfile
    {
        #region Data Members
        private int id;
        private string name;
        private int ownerID;
        private bool shareAll;
        private int readWrite;
        private string associatedGroup;
        private int templateID;
        private string sourceMachineAgentGuid;
        private bool finishedCreatingProfile;
        /// <summary>
        /// Nullable, so a profile can exist with no recorded date; it stays null until a caller
        /// sets it.
        /// </summary>
        private DateTime? createdChangedDate;
        #endregion

        #region Properties
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        public bool ShareAll
        {
            get { return shareAll; }
            set { shareAll = value; }
        }

        public int ReadWrite
        {
            get { return readWrite; }
            set { readWrite = value; }
        }

        public string AssociatedGroup
        {
            get { return associatedGroup; }
            set { associatedGroup = value; }
        }

        public int TemplateID
        {
            get { return templateID; }
            set { templateID = value; }
        }

        public string SourceMachineAgentGuid
        {
            get { return sourceMachineAgentGuid; }
            set { sourceMachineAgentGuid = value; }
        }

        public bool FinishedCreatingProfile
        {
            get { return finishedCreatingProfile; }
            set { finishedCreatingProfile = value; }
        }

        public DateTime? CreatedChangedDate
        {
            get { return createdChangedDate; }
            set { createdChangedDate = value; }
        }
        #endregion

        public DesktopProfile()
        {
            // -1 is the value the profile classes in this domain test for an unsaved row, so a new
            // object is not confused with a stored one whose ID is 0.
            id = -1;
            name = null;
            ownerID = 0;
            shareAll = false;
            readWrite = 0;
            associatedGroup = null;
            // templateID also starts at -1 rather than at the int default of 0.
            templateID = -1;
            sourceMachineAgentGuid = null;
            finishedCreatingProfile = false;
            createdChangedDate = null;
        }
    }
}
