/*
 * Models one printer entry of a printers profile and looks entries up by the owning profile's ID.
 * An entry holds its own ID, the profile ID, the printer's network location and a default flag.
 * The printers profile edits these entries in memory and commits them through this repository.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Pridavex.DataAccess.NHRepository;
using NHibernate.Expression;
using Pridavex.DataAccess;
using Pridavex.Utility.ConnectionString;
using NHibernate;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.GlobalNameSpace;
using Pridavex.Utility.Globalization;

namespace IXLAREN.Domain
{
    #region PrintersProfileItemsRepository

    public class PrintersProfileItemsRepository : NHRepositoryBase<PrinterItem, int>
    {
        /// <summary>
        /// Returns list of items by profile id
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public IList<PrinterItem> FindByProfileId(int profileId)
        {
            ICriterion[] cril = new ICriterion[1];
            // Returns every entry whose ProfileId equals the given ID; the printers profile calls
            // this at most once per instance, when lazily filling its list.
            cril[0] = new EqExpression("ProfileId", profileId);

            return this.FindAll(cril);
        }
    }
    #endregion

    #region PrinterItem

    public class PrinterItem
    {
        #region Data Members

        /// <summary>
        /// -1 in ID marks an entry never saved; the profile's commit inserts such entries and fills
        /// in ProfileId.
        /// </summary>
        private int m_id = -1;
        private int m_profileId = -1;
        /// <summary>
        /// Starts empty rather than null, so the profile's case-insensitive comparisons can call
        /// Equals on it.
        /// </summary>
        private string m_printerNetworkLocation = string.Empty;
        private bool m_defaultPrinter = false;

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

        public string PrinterNetworkLocation
        {
            get { return m_printerNetworkLocation; }
            set { m_printerNetworkLocation = value; }
        }

        public bool DefaultPrinter
        {
            get { return m_defaultPrinter; }
            set { m_defaultPrinter = value; }
        }
        #endregion

        public PrinterItem() { }

        public void Update(PrinterItem printerItem)
        {
            // Leaves ID and ProfileId untouched, so copying edits onto a stored entry keeps its
            // database identity.
            this.PrinterNetworkLocation = printerItem.PrinterNetworkLocation;
            this.DefaultPrinter = printerItem.DefaultPrinter;
        }
    }
    #endregion

}
