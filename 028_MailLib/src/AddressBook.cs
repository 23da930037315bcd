/*
 * Holds public settings for one address book: a file name, a description and two boolean markers.
 */
using Tortaza;
using Progression;

namespace MailLib
{
  public class AddressBook
	{
    // PUBLIC FIELDS //////////////////////////////////////////////////////////

    public string FileName;
    public string Description;
    public bool DefaultAddressBook;
    public bool AutomaticAddressBook;
	}
}
