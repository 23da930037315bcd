/*
 * Holds one PrintersProfile and passes printer reads and edits to it, so a data-bound view can
 * list, insert, update and delete PrinterItem entries through a single object.
 */
namespace IXLAREN.Printers
{
  using System.Collections;
  using System.Collections.Generic;
  using Pridavex.DataAccess.NHRepository;
  using Pridavex.SB.ServerInclude;
	using IXLAREN.ProgressionDesktop;
  using IXLAREN.Domain;

  public class PrinterItemsDataSource
  {
    PrintersProfile m_printersProfile;

    /// <summary>
    /// With no argument this starts from a new PrintersProfile; the other constructor keeps the
    /// caller's instance, so edits made here show up in it.
    /// </summary>
    public PrinterItemsDataSource()
    {
      m_printersProfile = new PrintersProfile();
    }

    public PrinterItemsDataSource(PrintersProfile profile)
    {
      m_printersProfile = profile;
    }

    public PrintersProfile GetPrintersProfile()
    {
      return m_printersProfile;
    }

    public ICollection GetPrinters()
    {
      return m_printersProfile.GetSettingsCollection();
    }

    public void UpdatePrinter(PrinterItem printer, PrinterItem original_printer)
    {
      m_printersProfile.UpdatePrinter(printer, original_printer);
    }

    public void DeletePrinter(PrinterItem printerItem)
    {
      m_printersProfile.DeletePrinter(printerItem);
    }

    public void InsertPrinter(PrinterItem printerItem)
    {
      m_printersProfile.InsertPrinter(printerItem);
    }

  }
}
