/*
 * Contract for listing address books and their contacts, and for adding books and contacts.
 */
using System.Collections;

namespace MailLib
{
	public interface IAddressBookAccessor
	{
		/// <summary>
		/// Both enumerators are non-generic, so callers must cast each element themselves.
		/// </summary>
		IEnumerator AddressBooks { get; }
		IEnumerator Contacts(AddressBook addressBook);
		void AddAddressBook(AddressBook addressBook);
		void CloseCurrentAddressBook();
		void AddContactToCurrentAddressBook(Contact contact);
	}
}
