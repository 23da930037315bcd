/*
 * Converts address books and their contacts between an accessor object model and a
 * platform-neutral XML tree, in both directions. GenerateContactXML walks each address book the
 * accessor enumerates and writes one item element per book under an element named after the
 * setting. Each book item nests its contacts with their addresses, phone numbers, e-mail addresses
 * and many named text fields. ParseContactXML reads the same layout back, builds AddressBook and
 * Contact objects and hands them to the accessor. Two private helpers do the per-field work: one
 * writes a child element only when the contact field is non-empty, the other copies a child
 * element's text back into the contact when present. Enum values travel as fixed strings with
 * matching string tests on the way back, so both directions must keep the same element names and
 * spellings for data to survive a round trip.
 */
using System;
using Tortaza;
using SettingsPackageLib;
using System.Xml;
using System.Collections;

namespace MailLib
{
	/// <summary>
	/// Provides methods for creating and parsing xml.
	/// </summary>
	public sealed class ContactUtilities
	{
		// Hide constructor
		private ContactUtilities() {}

		/// <summary>
		/// Generates contact xml that is target-independent (can be run on any platform).
		/// </summary>
		/// <param name="setting">The setting.</param>
		/// <param name="addressBookAccessor">The address book accessor.</param>
		/// <param name="parentElement">The parent element.</param>
		public static void GenerateContactXML(IPackageSetting setting, IAddressBookAccessor addressBookAccessor, XmlElement parentElement)
		{
			// Create Addressbooks element
			XmlDocument doc = parentElement.OwnerDocument;
			// The root element is named after the setting, and its Type attribute gets
			// typeof(KeyTree).Name, the simple type name "KeyTree". Every list-like element below
			// (Contact, Address, PhoneNumber, individual EMailAddress) carries the same marker,
			// while leaf elements that carry one are marked "String".
			XmlElement element = doc.CreateElement(setting.Name);
			element.SetAttribute("Type", typeof(KeyTree).Name);
			parentElement.AppendChild(element);

			// loop through each address book
			IEnumerator addressBooks = addressBookAccessor.AddressBooks;
			// The raw IEnumerator is walked once with no Reset, so it is consumed by this call.
			while (addressBooks.MoveNext())
			{
				// Items that are not AddressBook make the cast throw InvalidCastException. Null
				// items are skipped silently.
				AddressBook addressBook = (AddressBook)addressBooks.Current;
				if (addressBook != null)
				{
					IEnumerator contacts = addressBookAccessor.Contacts(addressBook);
					
					// A book whose Contacts enumeration is null gets no element at all, not even
					// an empty one, so it is absent from the output. A book with a non-null but
					// empty enumeration still gets its element and an empty Contact container.
					if (contacts != null)
					{
						// Create element for address book
						XmlElement addressBookElement = doc.CreateElement(setting.Name + "_item");
						// The description goes into the Name attribute; ParseContactXML reads it
						// back with GetAttribute into Description.
						addressBookElement.SetAttribute("Name", addressBook.Description);
						element.AppendChild(addressBookElement);

						// FileName is written only when non-null. On parse, a missing FileName
						// element leaves the new AddressBook's FileName as constructed.
						if (addressBook.FileName != null)
						{
							// store filename as string
							XmlElement addressBookFileNameElement = doc.CreateElement("FileName");
							addressBookFileNameElement.InnerText = addressBook.FileName;
							addressBookElement.AppendChild(addressBookFileNameElement);
						}

						// store Default as boolean
						XmlElement defaultAddressBookPreferenceElement = doc.CreateElement("Default");
						// Default and Automatic are always written through
						// SettingsConverter.ConvertToString. The parser reads them with the
						// matching ConvertToBool and treats a missing element as false.
						defaultAddressBookPreferenceElement.InnerText = SettingsConverter.ConvertToString(addressBook.DefaultAddressBook);
						addressBookElement.AppendChild(defaultAddressBookPreferenceElement);

						// store Automatic as boolean
						XmlElement automaticAddressBookPreferenceElement = doc.CreateElement("Automatic");
						automaticAddressBookPreferenceElement.InnerText = SettingsConverter.ConvertToString(addressBook.AutomaticAddressBook);
						addressBookElement.AppendChild(automaticAddressBookPreferenceElement);

						// create contact element
						XmlElement contactElement = doc.CreateElement("Contact");
						// The Contact container is appended even when the book has no contacts, so
						// every written book item has one; ParseContactXML calls SelectNodes on it
						// without a null check.
						contactElement.SetAttribute("Type", typeof(KeyTree).Name);
						addressBookElement.AppendChild(contactElement);
						while(contacts.MoveNext())
						{
							Contact contact = (Contact)contacts.Current;
							// create element for contact item
							XmlElement contactItem = doc.CreateElement("Contact_item");
							// The Name attribute is set from the "Name" field even when that field
							// is empty. The separate Name child element below is only written when
							// the field is non-empty, and it is the child that the parser reads.
							contactItem.SetAttribute("Name", contact.ContactField("Name"));

							// store type (Individual or List)
							XmlElement contactTypeElement = doc.CreateElement("Type");
							contactTypeElement.SetAttribute("Type", typeof(string).Name);
							// Individual and List become their names. Any other enum value is
							// written with ToString, and the parser turns any text other than
							// "Individual" or "List" into Individual.
							switch (contact.Type)
							{
								case Contact.ContactType.Individual:
									contactTypeElement.InnerText = "Individual";
									break;
								case Contact.ContactType.List:
									contactTypeElement.InnerText = "List";
									break;
								default:
									contactTypeElement.InnerText = contact.Type.ToString();
									break;
							}  
							contactItem.AppendChild(contactTypeElement);

							// store name
							CreateContactElementHelper(doc, contactItem, contact, "Name");

							// The Address list element is written only when the contact has at
							// least one address; Length is read directly, so the array is expected
							// to be non-null.
							if (contact.Addresses.Length != 0)
							{
								// create Address list element
								XmlElement addressList = doc.CreateElement("Address");
								addressList.SetAttribute("Type", typeof(KeyTree).Name);
								foreach (MailingAddress address in contact.Addresses)
								{
									// create Address element
									XmlElement addressElement = doc.CreateElement("Address_item");
									addressElement.SetAttribute("Type", typeof(string).Name);
									// Each Address_item goes into addressList, which is attached
									// to the contact only after the loop, once the list has
									// content.
									addressList.AppendChild(addressElement);

									// store address type
									XmlElement addressType = doc.CreateElement("Type");
									// Other and every unrecognized value both give "Other". The
									// parser maps anything but "Home" and "Business" back to
									// Other, so these three values round-trip unchanged.
									switch (address.Type)
									{
										case MailingAddress.AddressType.Home:
											addressType.InnerText = "Home";
											break;
										case MailingAddress.AddressType.Business:
											addressType.InnerText = "Business";
											break;
										case MailingAddress.AddressType.Other:
										default:
											addressType.InnerText = "Other";
											break;
									}  
									addressElement.AppendChild(addressType);

									// store street
									XmlElement addressRoot = doc.CreateElement("Street");
									// All six address parts are written unconditionally, even when
									// empty. On parse each one is copied only if its element
									// exists, and an empty element yields an empty string.
									addressRoot.InnerText = address.Street;
									addressElement.AppendChild(addressRoot);

									// store post office box
									addressRoot = doc.CreateElement("PostOfficeBox");
									addressRoot.InnerText = address.PostOfficeBox;
									addressElement.AppendChild(addressRoot);

									// store city
									addressRoot = doc.CreateElement("City");
									addressRoot.InnerText = address.City;
									addressElement.AppendChild(addressRoot);

									// store state
									addressRoot = doc.CreateElement("State");
									addressRoot.InnerText = address.State;
									addressElement.AppendChild(addressRoot);

									// store postal code
									addressRoot = doc.CreateElement("PostalCode");
									addressRoot.InnerText = address.PostalCode;
									addressElement.AppendChild(addressRoot);

									// store country
									addressRoot = doc.CreateElement("Country");
									addressRoot.InnerText = address.Country;
									addressElement.AppendChild(addressRoot);
								}

								contactItem.AppendChild(addressList);
							}

							// The phone list is omitted when there are no numbers, the same rule
							// as for addresses above.
							if (contact.PhoneNumbers.Length != 0)
							{
								// create PhoneNumber list element
								XmlElement phoneNumberList = doc.CreateElement("PhoneNumber");
								phoneNumberList.SetAttribute("Type", typeof(KeyTree).Name);
								
								foreach (PhoneNumber phoneNumber in contact.PhoneNumbers)
								{
									// The 20 named descriptions each map to their own identifier
									// text, and any other value becomes "Other". These strings
									// must stay identical to the keys of
									// phoneNumberDescriptionLookup in ParseContactXML; a new enum
									// value needs an entry in both places.
									string description = String.Empty;
					
									// determine the phone number description
									switch (phoneNumber.Description)
									{
										case PhoneNumber.DescriptionType.Assistant:
											description = "Assistant";
											break;
										case PhoneNumber.DescriptionType.Business:
											description = "Business";
											break;
										case PhoneNumber.DescriptionType.Business2:
											description = "Business2";
											break;
										case PhoneNumber.DescriptionType.BusinessFax:
											description = "BusinessFax";
											break;
										case PhoneNumber.DescriptionType.Callback:
											description = "Callback";
											break;
										case PhoneNumber.DescriptionType.Car:
											description = "Car";
											break;
										case PhoneNumber.DescriptionType.Company:
											description = "Company";
											break;
										case PhoneNumber.DescriptionType.Home:
											description = "Home";
											break;
										case PhoneNumber.DescriptionType.Home2:
											description = "Home2";
											break;
										case PhoneNumber.DescriptionType.HomeFax:
											description = "HomeFax";
											break;
										case PhoneNumber.DescriptionType.ISDN:
											description = "ISDN";
											break;
										case PhoneNumber.DescriptionType.Mobile:
											description = "Mobile";
											break;
										case PhoneNumber.DescriptionType.Other:
											description = "Other";
											break;
										case PhoneNumber.DescriptionType.OtherFax:
											description = "OtherFax";
											break;
										case PhoneNumber.DescriptionType.Pager:
											description = "Pager";
											break;
										case PhoneNumber.DescriptionType.Primary:
											description = "Primary";
											break;
										case PhoneNumber.DescriptionType.Radio:
											description = "Radio";
											break;
										case PhoneNumber.DescriptionType.Telex:
											description = "Telex";
											break;
										case PhoneNumber.DescriptionType.TTYTDD:
											description = "TTYTDD";
											break;
										case PhoneNumber.DescriptionType.IpPhone:
											description = "IpPhone";
											break;
										default:
											description = "Other";
											break;
									}

									// create phone number element
									XmlElement phoneNumberElement = doc.CreateElement("PhoneNumber_item");
									// The description is stored twice, as a Name attribute and as
									// a Name child element. The parser reads only the child
									// element.
									phoneNumberElement.SetAttribute("Name", description);
									
									// store name
									XmlElement phoneTypeElement = doc.CreateElement("Name");
									phoneTypeElement.SetAttribute("Type", typeof(string).Name);
									phoneTypeElement.InnerText = description;
									phoneNumberElement.AppendChild(phoneTypeElement);

									// store number
									XmlElement phoneNumberNumberElement = doc.CreateElement("Number");
									phoneNumberNumberElement.SetAttribute("Type", typeof(string).Name);
									// The number is always written, even when empty. The parser
									// drops a PhoneNumber_item only when the Number element is
									// missing entirely, not when it is empty.
									phoneNumberNumberElement.InnerText = phoneNumber.Number;
									phoneNumberElement.AppendChild(phoneNumberNumberElement);

									phoneNumberList.AppendChild(phoneNumberElement);
								}

								contactItem.AppendChild(phoneNumberList);
							}


							// Only Individual and List contacts get the branches below. A contact
							// with any other type value gets just its Type, Name, addresses and
							// phone numbers.
							if (contact.Type == Contact.ContactType.Individual)
							{
								// Family appears only if Spouse or Children is non-empty, and the
								// helper then skips whichever one is empty. Example: Spouse "A",
								// Children "" gives a Family element with a single Spouse child.
								if (contact.ContactField("Spouse").Length != 0 || contact.ContactField("Children").Length != 0)
								{									
									XmlElement familyElement = doc.CreateElement("Family");
									contactItem.AppendChild(familyElement);

									// store spouse
									CreateContactElementHelper(doc, familyElement, contact, "Spouse");
							
									// store children
									CreateContactElementHelper(doc, familyElement, contact, "Children");
								}

								if (contact.EMailAddresses.Length != 0)
								{
									// create email address list element
									XmlElement eMailAddressList = doc.CreateElement("EMailAddress");
									eMailAddressList.SetAttribute("Type", typeof(KeyTree).Name);
									
									foreach (EMailAddress eMailAddress in contact.EMailAddresses)
									{
										// only store non empty email addresses
										if (!eMailAddress.IsEmpty)
										{
											// create email address element
											XmlElement eMailAddressElement = doc.CreateElement("EMailAddress_item");

											// store address
											XmlElement eMailAddressAddressElement = doc.CreateElement("Address");
											eMailAddressAddressElement.SetAttribute("Type", typeof(string).Name);
											eMailAddressAddressElement.InnerText = eMailAddress.Address;
											eMailAddressElement.AppendChild(eMailAddressAddressElement);

											// store name type
											XmlElement eMailTypeElement = doc.CreateElement("Type");
											// E-mail types use the same three-way mapping as
											// mailing addresses: Home, Business, and "Other" for
											// everything else, which the parser mirrors.
											switch (eMailAddress.Type)
											{
												case EMailAddress.AddressType.Home:
													eMailTypeElement.InnerText = "Home";
													break;
												case EMailAddress.AddressType.Business:
													eMailTypeElement.InnerText = "Business";
													break;
												case EMailAddress.AddressType.Other:
												default:
													eMailTypeElement.InnerText = "Other";
													break;
											}  
											eMailAddressElement.AppendChild(eMailTypeElement);

											eMailAddressList.AppendChild(eMailAddressElement);
										}
									}

									// The EMailAddress list is attached whenever the contact's
									// array is non-empty, even if every entry was skipped as
									// empty, which leaves an EMailAddress element with no items.
									contactItem.AppendChild(eMailAddressList);
								}

								// OtherInformation is built detached and only attached at the end
								// if at least one child was added, so a contact with no such
								// fields gets no empty element.
								XmlElement otherInformationElement = doc.CreateElement("OtherInformation");
						
								// store note
								CreateContactElementHelper(doc, otherInformationElement, contact, "Notes");
							
								// store categories
								CreateContactElementHelper(doc, otherInformationElement, contact, "Categories");

								// store first name
								CreateContactElementHelper(doc, otherInformationElement, contact, "First");	

								// store middle name
								CreateContactElementHelper(doc, otherInformationElement, contact, "Middle");

								// store last name
								CreateContactElementHelper(doc, otherInformationElement, contact, "Last");	
								
								// store nicke name
								CreateContactElementHelper(doc, otherInformationElement, contact, "NickName");	

								// store initials
								CreateContactElementHelper(doc, otherInformationElement, contact, "Initials");	
								
								// store suffix
								CreateContactElementHelper(doc, otherInformationElement, contact, "Suffix");			
							
								// store title
								CreateContactElementHelper(doc, otherInformationElement, contact, "Title");									

								// store gender
								CreateContactElementHelper(doc, otherInformationElement, contact, "Gender");

								// store birthdate
								CreateContactElementHelper(doc, otherInformationElement, contact, "Birthdate");	

								// store anniversary
								CreateContactElementHelper(doc, otherInformationElement, contact, "Anniversary");	

								// store FileAs
								CreateContactElementHelper(doc, otherInformationElement, contact, "FileAs");	

								// The element is written only for a preference other than
								// Unspecified. PlainText gives "plain text" and Html gives "html";
								// any other value keeps String.Empty, which the parser reads back
								// as Unspecified.
								if (contact.EmailFormatPreference != Contact.Format.Unspecified)
								{
									string formatPreferenceString = String.Empty;
					
									// determine the format preference string
									switch (contact.EmailFormatPreference)
									{
										case Contact.Format.PlainText:
											formatPreferenceString = "plain text";
											break;
										case Contact.Format.Html:
											formatPreferenceString = "html";
											break;

									}
							
									// store format preference
									XmlElement preferredEmailFormatElement = doc.CreateElement("PreferredEmailFormat");
									preferredEmailFormatElement.InnerText = formatPreferenceString;
									preferredEmailFormatElement.SetAttribute("Type", typeof(string).Name);
									otherInformationElement.AppendChild(preferredEmailFormatElement);
								}	
							    
								// store personalhomepage
								CreateContactElementHelper(doc, otherInformationElement, contact, "PersonalHomePage");
							
								// store company
								CreateContactElementHelper(doc, otherInformationElement, contact, "Company");

								// store Assistant
								CreateContactElementHelper(doc, otherInformationElement, contact, "Assistant");									

								// store BillingInformation
								CreateContactElementHelper(doc, otherInformationElement, contact, "BillingInformation");	

								// store Companies
								CreateContactElementHelper(doc, otherInformationElement, contact, "Companies");	

								// store ComputerNetwork
								CreateContactElementHelper(doc, otherInformationElement, contact, "ComputerNetwork");

								// store CustomerID
								CreateContactElementHelper(doc, otherInformationElement, contact, "CustomerID");	
								
								// store Department
								CreateContactElementHelper(doc, otherInformationElement, contact, "Department");	

								// store FTPSite
								CreateContactElementHelper(doc, otherInformationElement, contact, "FTPSite");	

								// store GovernmentIDNumber
								CreateContactElementHelper(doc, otherInformationElement, contact, "GovernmentIDNumber");	

								// store Hobby
								CreateContactElementHelper(doc, otherInformationElement, contact, "Hobby");
								
								// store IMAddress
								CreateContactElementHelper(doc, otherInformationElement, contact, "IMAddress");
								
								// store Importance
								CreateContactElementHelper(doc, otherInformationElement, contact, "Importance");

								// store InternetFreeBusyAddress
								CreateContactElementHelper(doc, otherInformationElement, contact, "InternetFreeBusyAddress");
								
								// store ISDNNumber
								CreateContactElementHelper(doc, otherInformationElement, contact, "ISDNNumber");
								
								// store JobTitle
								CreateContactElementHelper(doc, otherInformationElement, contact, "JobTitle");

								// store Language
								CreateContactElementHelper(doc, otherInformationElement, contact, "Language");
								
								// store Manager
								CreateContactElementHelper(doc, otherInformationElement, contact, "Manager");					

								// store Mileage
								CreateContactElementHelper(doc, otherInformationElement, contact, "Mileage");						
							
								// store NetMeetingAlias
								CreateContactElementHelper(doc, otherInformationElement, contact, "NetMeetingAlias");

								// store NetMeetingServer
								CreateContactElementHelper(doc, otherInformationElement, contact, "NetMeetingServer");
								
								// store OfficeLocation
								CreateContactElementHelper(doc, otherInformationElement, contact, "OfficeLocation");
								
								// store OrganizationalIDNumber
								CreateContactElementHelper(doc, otherInformationElement, contact, "OrganizationalIDNumber");
								
								// store Profession
								CreateContactElementHelper(doc, otherInformationElement, contact, "Profession");
								
								// store ReferredBy
								CreateContactElementHelper(doc, otherInformationElement, contact, "ReferredBy");

								// store WebPage
								CreateContactElementHelper(doc, otherInformationElement, contact, "WebPage");

								// store AlternateWebPage
								CreateContactElementHelper(doc, otherInformationElement, contact, "AlternateWebPage");

								// store PreferredEmailFormat
								CreateContactElementHelper(doc, otherInformationElement, contact, "PreferredEmailFormat");

								// store Custom1
								CreateContactElementHelper(doc, otherInformationElement, contact, "Custom1");

								// store Custom2
								CreateContactElementHelper(doc, otherInformationElement, contact, "Custom2");

								// store Custom3
								CreateContactElementHelper(doc, otherInformationElement, contact, "Custom3");

								// store Custom4
								CreateContactElementHelper(doc, otherInformationElement, contact, "Custom4");

								// store Image
								CreateContactElementHelper(doc, otherInformationElement, contact, "Image");

								// store Japanese Phonetics
								XmlElement japanesePhoneticsElement = doc.CreateElement("JapanesePhonetics");
								// The three phonetic name fields are written together as
								// attributes of one element rather than as separate child
								// elements.
								string yomiFirstName = contact.ContactField("YomiFirstName");
								string yomiLastName = contact.ContactField("YomiLastName");
								string yomiCompany = contact.ContactField("YomiCompany");
								// The concatenation has length above zero exactly when at least
								// one of the three parts is non-empty, and String.Format renders a
								// null argument as empty. Example: "", "", "Y" formats to "Y" with
								// length 1, so the element is written with First and Last set to
								// empty attributes.
								if (String.Format("{0}{1}{2}", yomiFirstName, yomiLastName, yomiCompany).Length > 0)
								{
									japanesePhoneticsElement.SetAttribute("First", yomiFirstName);
									japanesePhoneticsElement.SetAttribute("Last", yomiLastName);
									japanesePhoneticsElement.SetAttribute("Company", yomiCompany);
									otherInformationElement.AppendChild(japanesePhoneticsElement);
								}

								// only add other information element if there's child elements
								if (otherInformationElement.ChildNodes.Count != 0)
								{
									// The element is appended only here, after all optional
									// children, because the child count decides whether it is kept
									// at all.
									contactItem.AppendChild(otherInformationElement);
								}
							}							
							else if (contact.Type == Contact.ContactType.List)
							{
								// store note
								CreateContactElementHelper(doc, contactItem, contact, "Notes");								

								// store nickname
								CreateContactElementHelper(doc, contactItem, contact, "NickName");

								// store personalhomepage
								CreateContactElementHelper(doc, contactItem, contact, "PersonalHomePage");

								// create email address list element
								XmlElement eMailAddressList = doc.CreateElement("EMailAddress");
							
								// The List branch writes every e-mail address, including empty
								// ones, with Address and Name children and no Type. This matches
								// the List branch of ParseContactXML, which requires both Address
								// and Name.
								foreach (EMailAddress eMailAddress in contact.EMailAddresses)
								{
									// create email address element
									XmlElement eMailAddressElement = doc.CreateElement("EMailAddress_item");
									eMailAddressList.AppendChild(eMailAddressElement);

									// store address
									XmlElement eMailAddressAddressElement = doc.CreateElement("Address");
									eMailAddressAddressElement.InnerText = eMailAddress.Address;
									eMailAddressElement.AppendChild(eMailAddressAddressElement);

									// store name
									XmlElement eMailAddressNameElement = doc.CreateElement("Name");
									eMailAddressNameElement.InnerText = eMailAddress.Name;
									eMailAddressElement.AppendChild(eMailAddressNameElement);

								}
								contactItem.AppendChild(eMailAddressList);
							}
							// The finished contact item is attached only after all its children,
							// so the Contact container holds exactly one item per enumerated
							// contact, in enumeration order.
							contactElement.AppendChild(contactItem);
						} // end of while

					}
				}
			}
		}

		// used by the GenerateContactXML method
		// appends a child element of name elementName to parent.  The child element
		// has a type attribute equal to that of the InnerText of the element.
		private static XmlElement CreateContactElementHelper(XmlDocument doc, XmlElement parent, Contact contact, string elementName)
		{
			// Length is read on the result directly, so ContactField is expected to return a
			// non-null string. An empty field produces no element, and null is returned to the
			// caller.
			string str = contact.ContactField(elementName);
			if (str.Length > 0)
			{
				XmlElement element = doc.CreateElement(elementName);
				element.InnerText = str;
				parent.AppendChild(element);
				// str is always a string here, so the Type attribute is always "String", the same
				// value written through typeof(string).Name elsewhere. The returned element is not
				// used by any caller in this file.
				element.SetAttribute("Type", str.GetType().Name);
				return element;
			}
			return null;
		}




		/// <summary>
		/// Parses target-independent (not specific to any platform) address book xml and adds all found elements to the
		/// specified <see cref="IAddressBookAccessor"/>.
		/// </summary>
		/// <param name="setting">The setting.</param>
		/// <param name="addressBooksElement">The address books element.</param>
		/// <param name="addressBookAccessor">The address book accessor.</param>
		public static void ParseContactXML(IPackageSetting setting, XmlElement addressBooksElement, IAddressBookAccessor addressBookAccessor)
		{
			// This mapping is to convert from the "Name" field of a <PhoneNumber_item> element to a value
			// from the PhoneNumber.DescriptionType enumeration.
			Hashtable phoneNumberDescriptionLookup = new Hashtable(42);
			// Keys are the exact strings GenerateContactXML writes for each description, and the
			// values are the enum values boxed as int. Lookup uses ordinal, case-sensitive string
			// equality: "Mobile" is found, while "mobile" is not and falls back to Other.
			phoneNumberDescriptionLookup.Add("Assistant"  , (int)PhoneNumber.DescriptionType.Assistant  );
			phoneNumberDescriptionLookup.Add("Business"   , (int)PhoneNumber.DescriptionType.Business   );
			phoneNumberDescriptionLookup.Add("Business2"  , (int)PhoneNumber.DescriptionType.Business2  );
			phoneNumberDescriptionLookup.Add("BusinessFax", (int)PhoneNumber.DescriptionType.BusinessFax);
			phoneNumberDescriptionLookup.Add("Callback"   , (int)PhoneNumber.DescriptionType.Callback   );
			phoneNumberDescriptionLookup.Add("Car"        , (int)PhoneNumber.DescriptionType.Car        );
			phoneNumberDescriptionLookup.Add("Company"    , (int)PhoneNumber.DescriptionType.Company    );
			phoneNumberDescriptionLookup.Add("Home"       , (int)PhoneNumber.DescriptionType.Home       );
			phoneNumberDescriptionLookup.Add("Home2"      , (int)PhoneNumber.DescriptionType.Home2      );
			phoneNumberDescriptionLookup.Add("HomeFax"    , (int)PhoneNumber.DescriptionType.HomeFax    );
			phoneNumberDescriptionLookup.Add("ISDN"       , (int)PhoneNumber.DescriptionType.ISDN       );
			phoneNumberDescriptionLookup.Add("Mobile"     , (int)PhoneNumber.DescriptionType.Mobile     );
			phoneNumberDescriptionLookup.Add("Other"      , (int)PhoneNumber.DescriptionType.Other      );
			phoneNumberDescriptionLookup.Add("OtherFax"   , (int)PhoneNumber.DescriptionType.OtherFax   );
			phoneNumberDescriptionLookup.Add("Pager"      , (int)PhoneNumber.DescriptionType.Pager      );
			phoneNumberDescriptionLookup.Add("Primary"    , (int)PhoneNumber.DescriptionType.Primary    );
			phoneNumberDescriptionLookup.Add("Radio"      , (int)PhoneNumber.DescriptionType.Radio      );
			phoneNumberDescriptionLookup.Add("Telex"      , (int)PhoneNumber.DescriptionType.Telex      );
			phoneNumberDescriptionLookup.Add("TTYTDD"     , (int)PhoneNumber.DescriptionType.TTYTDD     );
			phoneNumberDescriptionLookup.Add("IpPhone"    , (int)PhoneNumber.DescriptionType.IpPhone    );

			// Only direct children named setting.Name plus "_item" are read. Example: a setting
			// named "Books" selects "Books_item" elements, matching what GenerateContactXML writes
			// under its root. Each one yields an AddAddressBook call, then its contacts, then
			// CloseCurrentAddressBook, in that order.
			foreach (XmlElement addressBookElement in addressBooksElement.SelectNodes(setting.Name + "_item"))
			{
				// Create address book
				AddressBook addressBook = new AddressBook();
				// GetAttribute returns an empty string when Name is absent, so Description is
				// never null here.
				addressBook.Description = addressBookElement.GetAttribute("Name");
				
				// Get filename
				XmlNode addressFileNameNode = addressBookElement.SelectSingleNode("FileName");
				if (addressFileNameNode != null)
				{
					addressBook.FileName = addressFileNameNode.InnerText;
				}					
					
				// Get default preference
				XmlNode defaultAddressBookPreference = addressBookElement.SelectSingleNode("Default");
				// A missing Default element means false rather than leaving the constructed value;
				// Automatic below follows the same rule.
				if (defaultAddressBookPreference == null)
				{
					addressBook.DefaultAddressBook = false;
				}
				else
				{
					addressBook.DefaultAddressBook = SettingsConverter.ConvertToBool(defaultAddressBookPreference.InnerText);
				}
				
				// Get Automatic preference
				XmlNode automaticAddressBookPreference = addressBookElement.SelectSingleNode("Automatic");
				if (automaticAddressBookPreference == null)
				{
					addressBook.AutomaticAddressBook = false;
				}
				else
				{
					addressBook.AutomaticAddressBook = SettingsConverter.ConvertToBool(automaticAddressBookPreference.InnerText);
				}

				// Add the address book
				addressBookAccessor.AddAddressBook(addressBook);

				// Contacts of type List will be written after all other contacts have been written.
				// If a list is being added that contains a contact that hasn't been added yet,
				// problems could occur.
				ArrayList listContacts = new ArrayList();

				// Find parent Contact node
				XmlNode contactElement = addressBookElement.SelectSingleNode("Contact");
			
				// Loop throug all Contact_item nodes
				foreach (XmlElement contactItemElement in contactElement.SelectNodes("Contact_item"))
				{
					// A contact is created for every Contact_item, but it reaches the accessor
					// only if the item has a Type child. Items without one are dropped along with
					// all their data.
					Contact contact = new Contact();
					XmlElement contactTypeElement = contactItemElement.SelectSingleNode("Type") as XmlElement;
					if (contactTypeElement != null)
					{
						// Get type
						switch (contactTypeElement.InnerText) 
						{
							// Any text other than "List" becomes Individual, including the
							// ToString fallback that the generator uses for unknown types.
							case "Individual":
								contact.Type = Contact.ContactType.Individual;
								break;
							case "List":
								contact.Type = Contact.ContactType.List;
								break;
							default:
								contact.Type = Contact.ContactType.Individual;
								break;
						}

						// Get name
						RetrieveContactElementHelper(contactItemElement, contact, "Name");
						
						// Get Addresses
						XmlElement addressList = contactItemElement.SelectSingleNode("Address") as XmlElement;
						// Addresses are optional, because the generator omits the list when a
						// contact has none.
						if (addressList != null)
						{
							// Retreive each Address_item
							foreach (XmlElement addressElement in addressList.SelectNodes("Address_item"))
							{
								XmlElement addressTypeElement = addressElement.SelectSingleNode("Type") as XmlElement;								
								// An Address_item without a Type child is skipped entirely; every
								// address that is kept gets a type from this switch.
								if (addressTypeElement != null)
								{
									MailingAddress address = new MailingAddress();
									
									switch (addressTypeElement.InnerText)
									{
										case "Home":
											address.Type = MailingAddress.AddressType.Home;
											break;
										case "Business":
											address.Type = MailingAddress.AddressType.Business;
											break;
										default:
											address.Type = MailingAddress.AddressType.Other;
											break;
									}
									
									// Get street
									XmlElement streetElement = addressElement.SelectSingleNode("Street") as XmlElement;
									if (streetElement != null)
									{
										address.Street = streetElement.InnerText;
									}

									// Get PostOfficeBox
									XmlElement postOfficeBoxElement = addressElement.SelectSingleNode("PostOfficeBox") as XmlElement;
									if (postOfficeBoxElement != null)
									{
										address.PostOfficeBox = postOfficeBoxElement.InnerText;
									}
									
									// Get City
									XmlElement cityElement = addressElement.SelectSingleNode("City") as XmlElement;
									if (cityElement != null)
									{
										address.City = cityElement.InnerText;
									}

									// Get State
									XmlElement stateElement = addressElement.SelectSingleNode("State") as XmlElement;
									if (stateElement != null)
									{
										address.State = stateElement.InnerText;
									}

									// Get PostalCode
									XmlElement PostalCodeElement = addressElement.SelectSingleNode("PostalCode") as XmlElement;
									if (PostalCodeElement != null)
									{
										address.PostalCode = PostalCodeElement.InnerText;
									}

									// Get Country
									XmlElement countryElement = addressElement.SelectSingleNode("Country") as XmlElement;
									if (countryElement != null)
									{
										address.Country = countryElement.InnerText;
									}

									// Add address to contact
									contact.AddAddress(address);
								}
							}
						}
						
						// Get Phone Numbers
						XmlElement phoneNumberList = contactItemElement.SelectSingleNode("PhoneNumber") as XmlElement;
						if (phoneNumberList != null)
						{
							// Retreive each PhoneNumber_item
							foreach (XmlElement phoneNumberItemElement in phoneNumberList.SelectNodes("PhoneNumber_item"))
							{	
								// A phone entry needs a Number element. Without one the item is
								// ignored, even if it carries a description.
								XmlElement numberElement = phoneNumberItemElement.SelectSingleNode("Number") as XmlElement;
								if (numberElement != null)
								{
									PhoneNumber phoneNumber = new PhoneNumber();
									
									phoneNumber.Number = numberElement.InnerText;
									
									XmlElement descriptionElement = phoneNumberItemElement.SelectSingleNode("Name") as XmlElement;
									if (descriptionElement != null)
									{
										// InnerText of an element with no text is an empty string,
										// which is not a key in the lookup, so such a description
										// ends up as Other.
										object objDesc = descriptionElement.InnerText;
										if (objDesc != null)
										{
											// The Hashtable indexer returns null for a missing
											// key. A hit is a boxed int that the switch unboxes
											// and maps back to the enum. Example: "Pager" finds
											// (int)Pager, and Description becomes Pager.
											object objMatch = phoneNumberDescriptionLookup[objDesc];
											if (objMatch != null)
											{
												// Get PhoneDescription
												switch ((int)objMatch)
												{
													case (int)PhoneNumber.DescriptionType.Assistant:
														phoneNumber.Description = PhoneNumber.DescriptionType.Assistant;
														break;
													case (int)PhoneNumber.DescriptionType.Business:
														phoneNumber.Description = PhoneNumber.DescriptionType.Business;
														break;
													case (int)PhoneNumber.DescriptionType.Business2:
														phoneNumber.Description = PhoneNumber.DescriptionType.Business2;
														break;
													case (int)PhoneNumber.DescriptionType.BusinessFax:
														phoneNumber.Description = PhoneNumber.DescriptionType.BusinessFax;
														break;
													case (int)PhoneNumber.DescriptionType.Callback:
														phoneNumber.Description = PhoneNumber.DescriptionType.Callback;
														break;
													case (int)PhoneNumber.DescriptionType.Car:
														phoneNumber.Description = PhoneNumber.DescriptionType.Car;
														break;
													case (int)PhoneNumber.DescriptionType.Company:
														phoneNumber.Description = PhoneNumber.DescriptionType.Company;
														break;
													case (int)PhoneNumber.DescriptionType.Home:
														phoneNumber.Description = PhoneNumber.DescriptionType.Home;
														break;
													case (int)PhoneNumber.DescriptionType.Home2:
														phoneNumber.Description = PhoneNumber.DescriptionType.Home2;
														break;
													case (int)PhoneNumber.DescriptionType.HomeFax:
														phoneNumber.Description = PhoneNumber.DescriptionType.HomeFax;
														break;
													case (int)PhoneNumber.DescriptionType.ISDN:
														phoneNumber.Description = PhoneNumber.DescriptionType.ISDN;
														break;
													case (int)PhoneNumber.DescriptionType.Mobile:
														phoneNumber.Description = PhoneNumber.DescriptionType.Mobile;
														break;
													case (int)PhoneNumber.DescriptionType.Other:
														phoneNumber.Description = PhoneNumber.DescriptionType.Other;
														break;
													case (int)PhoneNumber.DescriptionType.OtherFax:
														phoneNumber.Description = PhoneNumber.DescriptionType.OtherFax;
														break;
													case (int)PhoneNumber.DescriptionType.Pager:
														phoneNumber.Description = PhoneNumber.DescriptionType.Pager;
														break;
													case (int)PhoneNumber.DescriptionType.Primary:
														phoneNumber.Description = PhoneNumber.DescriptionType.Primary;
														break;
													case (int)PhoneNumber.DescriptionType.Radio:
														phoneNumber.Description = PhoneNumber.DescriptionType.Radio;
														break;
													case (int)PhoneNumber.DescriptionType.Telex:
														phoneNumber.Description = PhoneNumber.DescriptionType.Telex;
														break;
													case (int)PhoneNumber.DescriptionType.TTYTDD:
														phoneNumber.Description = PhoneNumber.DescriptionType.TTYTDD;
														break;
													case (int)PhoneNumber.DescriptionType.IpPhone:
														phoneNumber.Description = PhoneNumber.DescriptionType.IpPhone;
														break;
												}												
											}
											else
											{
												phoneNumber.Description = PhoneNumber.DescriptionType.Other;
											}
										}
										else
										{
											phoneNumber.Description = PhoneNumber.DescriptionType.Other;
										}
									}
									else
									{
										// With no Name child the description defaults to Other,
										// the same as an unknown name.
										phoneNumber.Description = PhoneNumber.DescriptionType.Other;
									}

									// Add phone number to contact
									contact.AddPhoneNumber(phoneNumber);
								}
							}
						}
						
						// As in the generator, Individual and List contacts read different element
						// sets. Here the type can only be one of the two because of the switch
						// above.
						if (contact.Type == Contact.ContactType.Individual)
						{
							// Get Family
							XmlElement familyElement = contactItemElement.SelectSingleNode("Family") as XmlElement;
							if (familyElement != null)
							{
								// Get spouse
								RetrieveContactElementHelper(familyElement, contact, "Spouse");

								// Get children
								RetrieveContactElementHelper(familyElement, contact, "Children");
							}
					
							// Get email
							XmlElement eMailAddressList = contactItemElement.SelectSingleNode("EMailAddress") as XmlElement;
							if (eMailAddressList != null)
							{
								// Retreive each emailaddress_item node
								foreach (XmlElement emailAddressItemElement in eMailAddressList.SelectNodes("EMailAddress_item"))
								{	
									XmlElement emailTypeElement = emailAddressItemElement.SelectSingleNode("Type") as XmlElement;
									// An individual's e-mail item without a Type child is skipped.
									// The generator always writes Type for individuals, so written
									// data never hits this case.
									if (emailTypeElement != null)
									{
										EMailAddress emailAddress = new EMailAddress();
										
										switch (emailTypeElement.InnerText)
										{
											case "Home":
												emailAddress.Type = EMailAddress.AddressType.Home;
												break;
											case "Business":
												emailAddress.Type = EMailAddress.AddressType.Business;
												break;
											default:
												emailAddress.Type = EMailAddress.AddressType.Other;
												break;
										}
									
										// Get address
										XmlElement addressElement = emailAddressItemElement.SelectSingleNode("Address") as XmlElement;
										// A missing Address element leaves the address unset, but
										// the EMailAddress is still added to the contact.
										if (addressElement != null)
										{
											emailAddress.Address = addressElement.InnerText;
										}	
										
										// Add email address to contact (even if its empty -- we need to be able to
										// save emtpy email addresses due to an issue on Pocket PC).
										contact.AddEMailAddress(emailAddress);
									}
								}
							}							

							// Get OtherInformation
							XmlElement otherInformationElement = contactItemElement.SelectSingleNode("OtherInformation") as XmlElement;
							if (otherInformationElement != null)
							{
								// Get Notes
								RetrieveContactElementHelper(otherInformationElement, contact, "Notes");

								// Get categories
								RetrieveContactElementHelper(otherInformationElement, contact, "Categories");

								// Get first name
								RetrieveContactElementHelper(otherInformationElement, contact, "First");

								// Get middle name
								RetrieveContactElementHelper(otherInformationElement, contact, "Middle");

								// Get last name
								RetrieveContactElementHelper(otherInformationElement, contact, "Last");
								
								// Get nick name
								RetrieveContactElementHelper(otherInformationElement, contact, "NickName");

								// Get initials
								RetrieveContactElementHelper(otherInformationElement, contact, "Initials");

								// Get suffix
								RetrieveContactElementHelper(otherInformationElement, contact, "Suffix");

								// Get title
								RetrieveContactElementHelper(otherInformationElement, contact, "Title");
																								
								// Get gender
								RetrieveContactElementHelper(otherInformationElement, contact, "Gender");

								// Get birthdate
								RetrieveContactElementHelper(otherInformationElement, contact, "Birthdate");

								// Get anniversary
								RetrieveContactElementHelper(otherInformationElement, contact, "Anniversary");

								// Get FileAs
								RetrieveContactElementHelper(otherInformationElement, contact, "FileAs");

								// Only the exact strings "plain text" and "html" set a format. Any
								// other text, including an empty element, sets Unspecified
								// explicitly, and a missing element leaves the contact's
								// preference untouched.
								XmlElement preferredEmailFormatElement = otherInformationElement.SelectSingleNode("PreferredEmailFormat") as XmlElement;
								if (preferredEmailFormatElement != null)
								{
									string formatPreferenceString = preferredEmailFormatElement.InnerText;
									Contact.Format emailFormat = Contact.Format.Unspecified;
									if (formatPreferenceString == "plain text")
									{
										emailFormat = Contact.Format.PlainText;
									}
									else if (formatPreferenceString == "html")
									{
										emailFormat = Contact.Format.Html;
									}
									contact.EmailFormatPreference = emailFormat;
								}
								
								// Get PersonalHomePage
								RetrieveContactElementHelper(otherInformationElement, contact, "PersonalHomePage");

								// Get company
								RetrieveContactElementHelper(otherInformationElement, contact, "Company");

								// Get Assistant
								RetrieveContactElementHelper(otherInformationElement, contact, "Assistant");

								// Get BillingInformation
								RetrieveContactElementHelper(otherInformationElement, contact, "BillingInformation");

								// Get Companies
								RetrieveContactElementHelper(otherInformationElement, contact, "Companies");

								// Get ComputerNetwork
								RetrieveContactElementHelper(otherInformationElement, contact, "ComputerNetwork");

								// Get CustomerID
								RetrieveContactElementHelper(otherInformationElement, contact, "CustomerID");

								// Get Department
								RetrieveContactElementHelper(otherInformationElement, contact, "Department");

								// Get FTPSite
								RetrieveContactElementHelper(otherInformationElement, contact, "FTPSite");

								// Get GovernmentIDNumber
								RetrieveContactElementHelper(otherInformationElement, contact, "GovernmentIDNumber");

								// Get Hobby
								RetrieveContactElementHelper(otherInformationElement, contact, "Hobby");

								// Get IMAddress
								RetrieveContactElementHelper(otherInformationElement, contact, "IMAddress");

								// Get Importance
								RetrieveContactElementHelper(otherInformationElement, contact, "Importance");

								// Get InternetFreeBusyAddress
								RetrieveContactElementHelper(otherInformationElement, contact, "InternetFreeBusyAddress");

								// Get ISDNNumber
								RetrieveContactElementHelper(otherInformationElement, contact, "ISDNNumber");

								// Get JobTitle
								RetrieveContactElementHelper(otherInformationElement, contact, "JobTitle");

								// Get Language
								RetrieveContactElementHelper(otherInformationElement, contact, "Language");

								// Get Manager
								RetrieveContactElementHelper(otherInformationElement, contact, "Manager");

								// Get Mileage
								RetrieveContactElementHelper(otherInformationElement, contact, "Mileage");

								// Get NetMeetingAlias
								RetrieveContactElementHelper(otherInformationElement, contact, "NetMeetingAlias");

								// Get NetMeetingServer
								RetrieveContactElementHelper(otherInformationElement, contact, "NetMeetingServer");

								// Get OfficeLocation
								RetrieveContactElementHelper(otherInformationElement, contact, "OfficeLocation");

								// Get OrganizationalIDNumber
								RetrieveContactElementHelper(otherInformationElement, contact, "OrganizationalIDNumber");

								// Get Profession
								RetrieveContactElementHelper(otherInformationElement, contact, "Profession");

								// Get ReferredBy
								RetrieveContactElementHelper(otherInformationElement, contact, "ReferredBy");

								// Get WebPage
								RetrieveContactElementHelper(otherInformationElement, contact, "WebPage");

								// Get AlternateWebPage
								RetrieveContactElementHelper(otherInformationElement, contact, "AlternateWebPage");

								// Get PreferredEmailFormat
								RetrieveContactElementHelper(otherInformationElement, contact, "PreferredEmailFormat");

								// Get Custom1
								RetrieveContactElementHelper(otherInformationElement, contact, "Custom1");

								// Get Custom2
								RetrieveContactElementHelper(otherInformationElement, contact, "Custom2");

								// Get Custom3
								RetrieveContactElementHelper(otherInformationElement, contact, "Custom3");

								// Get Custom4
								RetrieveContactElementHelper(otherInformationElement, contact, "Custom4");

								// Get Image
								RetrieveContactElementHelper(otherInformationElement, contact, "Image");
								// GetAttribute returns an empty string for each missing attribute,
								// so all three Yomi fields are added whenever the element exists,
								// some possibly empty.
								XmlElement japanesePhoneticsElement = otherInformationElement.SelectSingleNode("JapanesePhonetics") as XmlElement;
								if (japanesePhoneticsElement != null)
								{
									contact.AddField("YomiFirstName", japanesePhoneticsElement.GetAttribute("First"));
									contact.AddField("YomiLastName", japanesePhoneticsElement.GetAttribute("Last"));
									contact.AddField("YomiCompany", japanesePhoneticsElement.GetAttribute("Company"));
								}
							}
						}
						else if (contact.Type == Contact.ContactType.List)
						{
							// Get note
							RetrieveContactElementHelper(contactItemElement, contact, "Notes");

							// Get nickname
							RetrieveContactElementHelper(contactItemElement, contact, "NickName");
							
							// Get personalhompage
							RetrieveContactElementHelper(contactItemElement, contact, "PersonalHomePage");

							// Get email
							XmlElement eMailAddressList = contactItemElement.SelectSingleNode("EMailAddress") as XmlElement;
							if (eMailAddressList != null)
							{
								// Retreive each emailaddress_item node
								foreach (XmlElement emailAddressItemElement in eMailAddressList.SelectNodes("EMailAddress_item"))
								{	
									XmlNode addressElement = emailAddressItemElement.SelectSingleNode("Address");
									XmlNode nameElement = emailAddressItemElement.SelectSingleNode("Name");
									
									// Both children must be present, or the entry is dropped. The
									// Type is never read here, so list members keep EMailAddress's
									// constructed type.
									if (addressElement != null && nameElement != null)
									{
										EMailAddress emailAddress = new EMailAddress();
										emailAddress.Name = nameElement.InnerText;
										emailAddress.Address = addressElement.InnerText;

										contact.AddEMailAddress(emailAddress);
									}
								}
							}							
						}

						// Make sure not to add Lists until all other contacts have been made.
						if (contact.Type == Contact.ContactType.List)
						{
							// List contacts are held back in document order and added after every
							// non-list contact of the same book. The hold-back applies only within
							// one book, not across books.
							listContacts.Add(contact);
						}
						else
						{
							// Non-list contacts go to the accessor immediately, in document order.
							addressBookAccessor.AddContactToCurrentAddressBook(contact);
						}
					}
				}

				// Finish adding EmailList type contacts
				foreach (Contact listContact in listContacts)
				{
					// Lists are added here after the Contact_item loop, while the current book is
					// still open.
					addressBookAccessor.AddContactToCurrentAddressBook(listContact);
				}

				// Closing happens once per book item, after both its ordinary and list contacts
				// have been added.
				addressBookAccessor.CloseCurrentAddressBook();
			}
		}

		// used by the ParseContactXML method
		private static void RetrieveContactElementHelper(XmlElement parent, Contact contact, string elementName)
		{
			// SelectSingleNode returns the first matching direct child. If none exists, no field
			// is added and the contact keeps whatever value it had.
			XmlElement element = parent.SelectSingleNode(elementName) as XmlElement;
			if (element != null)
			{
				// The element's full text becomes the field value under the same name used for the
				// element, mirroring CreateContactElementHelper. An empty element adds an empty
				// field.
				contact.AddField(elementName, element.InnerText);
			}
		}

	} // end of class
} // end of namespace
