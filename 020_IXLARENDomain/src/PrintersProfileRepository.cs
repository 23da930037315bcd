/*
 * Keeps a named printers profile and its printer entries, edits them in memory and writes them to
 * the database in one commit. Entries are lazily loaded by profile ID on first use. Inserts and
 * edits go into that list only after a case-insensitive check that no other entry has the same
 * network location, and removals move entries to a deleted list. CommitPrinters saves new entries,
 * copies edits onto the stored ones and deletes the removed ones. Marking an entry as default
 * clears the flag on the others.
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
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.GlobalNameSpace;
using Pridavex.Utility.Globalization;

namespace IXLAREN.Domain
{
    /// <summary>
    /// Raised by InsertPrinter and UpdatePrinter when the chosen network location is already on
    /// another entry of the profile.
    /// </summary>
    public class NetLocationExistsException : KException
    {
        #region Constructor

        public NetLocationExistsException()
        {
        }
        
        #endregion

        public override string Message
        {
            get
            {
                // The text goes through Xlate.Translate on each read of Message; nothing is stored
                // at construction.
                return Xlate.Translate("Printer network location already selected.");
            }
        }
    }

    #region PrintersProfileRepository

    public class PrintersProfileRepository : NHRepositoryBase<PrintersProfile, int>
    {
        /// <summary>
        /// Returns the first profile with the given profile name, or null
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public PrintersProfile FindByProfileName(string profileName)
        {
            // Matches the Name property exactly; with several matches only the first is returned.
            ICriterion[] cril = new ICriterion[1];
            cril[0] = new EqExpression("Name", profileName);
            IList<PrintersProfile> res = this.FindAll(cril);
            if (res.Count > 0)
                return res[0];
            
            return null;
        }
    }
    #endregion

    #region PrintersProfile

    public class PrintersProfile : IProfileSettingsContainer
    {
        #region Static Data Members
        /// <summary>
        /// Constant category and setting names, readable without an instance.
        /// </summary>
        public static string PNPCategoryName
        {
            get { return "KeyboardMouseandOtherHardware"; }
        }

        public static string PNPSettingName
        {
            get { return "Printers"; }
        }
        #endregion

        #region Data Members
        private int m_id = -1;
        private string m_name = "";
        private string associatedGroup = "";
        #endregion

        #region Profile Items Data Members
        /// <summary>
        /// Set after the one database read, so an empty result or an emptied list is not read
        /// again.
        /// </summary>
        private bool m_printersListInit = false;
        private IList<PrinterItem> m_printersProfileItemsList;
        private IList<PrinterItem> m_deletedPrintersProfileItemsList;
        #endregion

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
        private IList<PrinterItem> PrintersProfileItemsList
        {
            get
            {
                // A non-empty list is returned unchanged; only a missing or empty one is loaded or
                // replaced.
                if (m_printersProfileItemsList == null || m_printersProfileItemsList.Count == 0)
                {
                    // Example: a profile with ID 12 and no load yet gets the entries with
                    // ProfileId 12, and the flag is set. An unsaved profile (ID -1) never queries.
                    if (ID != -1 && !m_printersListInit)
                    {
                        PrintersProfileItemsRepository repository = new PrintersProfileItemsRepository();
                        m_printersProfileItemsList = repository.FindByProfileId(ID);
                        m_printersListInit = true;
                    }
                    else
                        m_printersProfileItemsList = new List<PrinterItem>();
                }
                return m_printersProfileItemsList;
            }
            set { m_printersProfileItemsList = value; }

        }

        /// <summary>
        /// Lazy initialization of deleted profile items when first accessed
        /// </summary>
        private IList<PrinterItem> DeletedPrintersProfileItemsList
        {
            get
            {
                if (m_deletedPrintersProfileItemsList == null)
                {
                    m_deletedPrintersProfileItemsList = new List<PrinterItem>();
                }
                return m_deletedPrintersProfileItemsList;
            }
            set { m_deletedPrintersProfileItemsList = value; }
        }
        #endregion

        public PrintersProfile()
        {
        }

        #region Printers Profile Methods

        /// <summary>
        /// Commit item changes to database, should be called as last statement in a web form save method
        /// </summary>
        public void CommitPrinters()
        {
            // The profile's ID must already be its saved key, since new entries take it as their
            // ProfileId.
            PrintersProfileItemsRepository repository = new PrintersProfileItemsRepository();
            foreach (PrinterItem printerItem in PrintersProfileItemsList)
            {
                if (printerItem.ID == -1)
                {
                    printerItem.ProfileId = ID;    //on commit each item will have right master profile id  
                    repository.Save(printerItem);
                }
                else
                {
                    // Fetches the stored entry and copies the edited location and default flag
                    // onto it, so a detached edited copy is not written directly.
                    PrinterItem realPrinterItem = repository.Get(printerItem.ID);
                    realPrinterItem.Update(printerItem);             //update method will cover all cases for item edit
                    repository.Update(realPrinterItem);
                }
            }

            foreach (PrinterItem printerItem in DeletedPrintersProfileItemsList)
            {
                // Entries removed before they were ever saved still have ID -1 and are skipped.
                if (printerItem.ID != -1)
                    repository.Delete(printerItem);
            }
        }

        /// <summary>
        /// Delete assignment from the list
        /// </summary>
        /// <param name="printerItem"></param>
        public void DeletePrinter(PrinterItem printerItem)
        {
            foreach (PrinterItem existingPrinterItem in PrintersProfileItemsList)
            {
                // Matches on exact location text, not on ID, and removes the first match only; the
                // break exits before the altered list is enumerated again.
                if (existingPrinterItem.PrinterNetworkLocation == printerItem.PrinterNetworkLocation)
                {
                    PrintersProfileItemsList.Remove(existingPrinterItem);
                    DeletedPrintersProfileItemsList.Add(existingPrinterItem);
                    break;
                }
            }

        }

        /// <summary>
        /// Delete all assignments from the list
        /// </summary>
        public void DeleteAllPrinters()
        {
            foreach (PrinterItem existingPrinterItem in PrintersProfileItemsList)
            {
                // All entries are queued, including unsaved ones that the commit will skip.
                DeletedPrintersProfileItemsList.Add(existingPrinterItem);
            }

            PrintersProfileItemsList.Clear();
        }

        /// <summary>
        /// Update general profile members, should be called in the form when user click save
        /// </summary>
        /// <param name="printersProfile"></param>
        public void Update(PrintersProfile printersProfile)
        {
            // Only Name and AssociatedGroup are copied; this instance keeps its own ID.
            this.Name = printersProfile.Name;
            this.AssociatedGroup = printersProfile.AssociatedGroup;
            MergePrinters(printersProfile);
        }

        /// <summary>
        /// Update printer
        /// </summary>
        /// <param name="printer"></param>
        public void UpdatePrinter(PrinterItem printer, PrinterItem original_printer)
        {
            // Receives the entry being edited, found by its exact pre-edit location.
            PrinterItem pr = null; 

            foreach (PrinterItem existingPrinter in PrintersProfileItemsList)
            {
                if (existingPrinter.PrinterNetworkLocation == original_printer.PrinterNetworkLocation)
                {
                    pr = existingPrinter;
                    // The edited entry itself is left out of the duplicate check, so changing only
                    // the letter case of its location is allowed.
                    continue;
                }

                // Any other entry with the new location, ignoring case, aborts the edit before
                // anything changes. Example: with entries \\srv\A and \\srv\B, changing A to
                // \\SRV\b throws, while changing A to \\srv\a does not.
                if (printer.PrinterNetworkLocation.Equals(existingPrinter.PrinterNetworkLocation, StringComparison.OrdinalIgnoreCase))
                {
                    throw new NetLocationExistsException();
                }
            }

            // Values are copied only after the whole list has passed the check; the default
            // handling then runs on the updated entry.
            pr.Update(printer);
            SetDefaultPrinter(pr);
        }
        /// <summary>
        /// Insert printer
        /// </summary>
        /// <param name="printer"></param>
        public void InsertPrinter(PrinterItem printer)
        {
            // The new location must differ, ignoring case, from every existing entry's location.
            // The check calls Equals on the new location, so that location must not be null.
            foreach (PrinterItem existingPrinter in PrintersProfileItemsList)
            {
                if (printer.PrinterNetworkLocation.Equals(existingPrinter.PrinterNetworkLocation, StringComparison.OrdinalIgnoreCase))
                {
                    throw new NetLocationExistsException();
                }
            }

            // The entry is added as given, keeping its ID; one with ID -1 is inserted on commit.
            PrintersProfileItemsList.Add(printer);
            // Runs after the add, so the new entry is already in the list when the other defaults
            // are cleared.
            SetDefaultPrinter(printer);
        }


        /// <summary>
        /// Keeps a single default. When the given entry is flagged, every entry with a different
        /// location loses the flag. Example: A is default and B is inserted as default → A is
        /// cleared and only B stays default. An unflagged entry changes nothing, so the profile can
        /// end up with no default.
        /// </summary>
        private void SetDefaultPrinter(PrinterItem printer)
        {
            //is special case for default, reset all other printers
            if (printer.DefaultPrinter)
            {
                foreach (PrinterItem pr in PrintersProfileItemsList)
                {
                    // Compared by location rather than by reference, so the entry itself, and any
                    // entry whose location differs only in case, keeps its flag.
                    if (!printer.PrinterNetworkLocation.Equals(pr.PrinterNetworkLocation, StringComparison.OrdinalIgnoreCase))
                    {
                        pr.DefaultPrinter = false;
                    }
                }
            }



        }

        #region IProfileSettintContainer methods

        public ICollection GetSettingsCollection()
        {
            // Returns the live list after any lazy load, not a copy.
            return (ICollection)PrintersProfileItemsList;
        }

        #endregion

        #endregion

        #region Assignment items extension for PNPProfiles function.

        public void MergePrinters(PrintersProfile printersProfile)
        {
            // Copying the flag makes this instance's getter follow the other profile's load state.
            this.m_printersListInit = printersProfile.m_printersListInit;
            this.DeletedPrintersProfileItemsList = printersProfile.DeletedPrintersProfileItemsList;
            // Reading the other profile's property may run its lazy load. Both profiles then share
            // this list and the deleted list, so edits made on the other copy are committed from
            // this one.
            this.PrintersProfileItemsList = printersProfile.PrintersProfileItemsList;
        }

        #endregion

    }

    /// <summary>
    /// NHibernate's EnumStringType persists an enum as its member name; this subclass takes the
    /// enum type from the type argument, so it can be created without constructor arguments.
    /// </summary>
    class EnumMapper<TEnum> : NHibernate.Type.EnumStringType
    {
        public EnumMapper()
            : base(typeof(TEnum))
        { }
    }
    #endregion
}
