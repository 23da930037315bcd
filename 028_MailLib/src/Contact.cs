/*
 * Stores one contact: named text fields in a case-insensitive StringDictionary, plus separate
 * lists of email addresses, mailing addresses and phone numbers, along with a contact type and an
 * email format preference. Callers fill a contact through the Add methods and read the lists back
 * as typed arrays built from them. IsEmpty checks the text fields first, then each list in turn,
 * and stops at the first item that has content. ContactSchema only groups string constants and
 * cannot be instantiated; several of its constants share the same value.
 */
using System;
using System.Collections.Specialized;
using System.Collections;

namespace MailLib
{
	public class Contact 
	{
		public enum Format { Unspecified, Html, PlainText };

		public enum Importance { High, Normal, Low};
		/// <summary>
		/// PERSON and COMPANY have the same underlying value as Individual, so no comparison or
		/// switch can tell the three apart.
		/// </summary>
		public enum ContactType { Individual, List, Unknown, PERSON = Individual, COMPANY = Individual }

		/// <summary>
		/// Every collection is created here, so the array properties and IsEmpty never see a null
		/// list; a new contact starts as Unknown with no format preference.
		/// </summary>
		public Contact()
		{
			m_contactFields = new StringDictionary();
			m_emailAddresses = new ArrayList();
			m_addresses = new ArrayList();
			m_phoneNumbers = new ArrayList();
			m_type = ContactType.Unknown;
			m_format = Format.Unspecified;
		}

		public ContactType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public Format EmailFormatPreference
		{
			get { return m_format; }
			set { m_format = value; }
		}

		/// <summary>
		/// StringDictionary keys are case-insensitive, so adding "First" after "first" hits the
		/// duplicate-key ArgumentException and returns false, keeping the first value. A null
		/// fieldName raises ArgumentNullException, which is not caught here.
		/// </summary>
		public bool AddField( string fieldName, string fieldValue)
		{
			 try 
			 {
				 m_contactFields.Add(fieldName, fieldValue);
			 }
			 catch ( ArgumentException )
			 {
				 return false;
			 }
			return true;
		}

		/// <summary>
		/// A missing field and a field stored with a null value both come back as string.Empty, so
		/// callers cannot tell them apart.
		/// </summary>
		public string ContactField( string fieldName )
		{			 
			string field = m_contactFields[fieldName];
			if ( field == null )
				return string.Empty;
			return field;
		}

		/// <summary>
		/// Yields only the keys, in the lowercase form StringDictionary stores them, and in no
		/// guaranteed order; look values up through ContactField.
		/// </summary>
		public IEnumerator ContactFieldsEnumarator
		{
			get { return m_contactFields.Keys.GetEnumerator(); }
		}

		public void AddEMailAddress( EMailAddress emailAddress )
		{
			// Each call appends with no duplicate check.
			m_emailAddresses.Add( emailAddress );
		}

		public EMailAddress[] EMailAddresses
		{
			get 
			{ 
				// ToArray builds a new array on every read, so adding to or replacing entries in
				// the returned array does not change the contact's list.
				EMailAddress[] emailAddresses = (EMailAddress[])m_emailAddresses.ToArray(typeof(EMailAddress));
				return emailAddresses;
			}
		}

		public void AddAddress( MailingAddress address )
		{
			m_addresses.Add( address );
		}

		public MailingAddress[] Addresses
		{
			get 
			{ 
				MailingAddress[] addresses = (MailingAddress[])m_addresses.ToArray(typeof(MailingAddress));
				return addresses;
			}
		}

		public void AddPhoneNumber( PhoneNumber phoneNumber )
		{
			m_phoneNumbers.Add( phoneNumber );
		}

		public PhoneNumber[] PhoneNumbers
		{
			get 
			{ 
				PhoneNumber[] phoneNumbers = (PhoneNumber[])m_phoneNumbers.ToArray(typeof(PhoneNumber));
				return phoneNumbers;
			}
		}

		/// <summary>
		/// The property is true only if all field values together have zero length and no email
		/// address, phone number or mailing address reports content. For example, fields First=""
		/// and Notes=null give a total of 0, so the lists are checked next, while First="A" gives 1
		/// and the lists are skipped.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				bool isEmpty = true;
				int totalFieldLengths = 0;
				// A value stored as null counts as zero length.
				foreach ( string contactValue in m_contactFields.Values )
				{
					if ( contactValue != null )
						totalFieldLengths += contactValue.Length;
				}

				if ( totalFieldLengths > 0 )
					isEmpty = false;

				// Each later scan runs only while the contact still looks empty, and each break
				// stops at the first entry with content, so a single non-empty item anywhere
				// decides the result.
				if ( isEmpty == true )
				{
					foreach ( EMailAddress emailAddress in m_emailAddresses )
					{
						if ( emailAddress.IsEmpty == false )
						{
							isEmpty = false;
							break;
						}
					}
				}

				if ( isEmpty == true )
				{
					foreach ( PhoneNumber phoneNumber in m_phoneNumbers )
					{
						if ( phoneNumber.IsEmpty == false )
						{
							isEmpty = false;
							break;
						}
					}
				}

				if ( isEmpty == true )
				{
					foreach ( MailingAddress mailingAddress in m_addresses )
					{
						if ( mailingAddress.IsEmpty == false )
						{
							isEmpty = false;
							break;
						}
					}
				}

				return isEmpty;
			}
		}

		/// <summary>
		/// Holds the free-form text fields read by AddField, ContactField, ContactFieldsEnumarator
		/// and IsEmpty.
		/// </summary>
		private StringDictionary m_contactFields;

		/// <summary>
		/// These three lists are written only by their Add methods and read back through the typed
		/// array properties and IsEmpty.
		/// </summary>
		private ArrayList m_emailAddresses;
		private ArrayList m_addresses;
		private ArrayList m_phoneNumbers;

		private ContactType m_type;
		private Format m_format;
	}

	public sealed class ContactSchema
	{
		public const string Name = "Name";
		public const string FileName = "FileName";
		public const string Default = "Default";
		public const string Automatic = "Automatic";

		public const string ContactRootElement = "Contact";
		public const string ContactElement = "Contact_item";

		public const string Type = "Type";
		public const string Individual = "Individual";
		public const string List = "List";
		public const string Value = "Value";

		public const string Birthdate = "Birthdate";
		public const string Anniversary = "Anniversary";

		/// <summary>
		/// Each plural collection constant holds the bare name, and the singular one adds an
		/// "_item" suffix, in the same pattern as ContactRootElement and ContactElement.
		/// </summary>
		public const string PhoneNumbers = "PhoneNumber";
		public const string PhoneNumber = "PhoneNumber_item";
		public const string Number = "Number";

		public const string Addresses = "Address";
		public const string Address = "Address_item";

		public const string EMailAddresses = "EMailAddress";
		public const string EMailAddress = "EMailAddress_item";
		/// <summary>
		/// Has the same value, "Address", as Addresses, so the two constants cannot be told apart
		/// by their string.
		/// </summary>
		public const string EMailAddressText = "Address";

		/// <summary>
		/// HomeAddress, BusinessAddress and OtherAddress hold the same strings as Home, Business
		/// and Other below.
		/// </summary>
		public const string HomeAddress = "Home";
		public const string BusinessAddress = "Business";
		public const string OtherAddress = "Other";

		public const string Street = "Street";
		public const string PostOfficeBox = "PostOfficeBox";
		public const string City = "City";
		public const string State = "State";
		public const string PostalCode = "PostalCode";
		public const string Country = "Country";

		public const string FullName = "FullName";
		public const string FirstName = "First";
		public const string MiddleName = "Middle";
		public const string LastName = "Last";
		public const string NickName = "NickName";
		public const string Initials = "Initials";
		public const string Suffix = "Suffix";

		public const string Title = "Title";
		public const string FileAs = "FileAs";
		public const string Gender = "Gender";

		public const string Family = "Family";
		public const string Spouse = "Spouse";
		public const string Children = "Children";

		public const string JapanesePhonetics = "JapanesePhonetics";
		public const string OtherInformation = "OtherInformation";

		public const string YomiFirstName = "YomiFirstName";
		public const string YomiLastName = "YomiLastName";
		public const string YomiCompany = "YomiCompany";

		public const string Company = "Company";
		public const string Assistant = "Assistant";

		public const string BillingInformation = "BillingInformation";
		public const string Notes = "Notes";
		public const string Categories = "Categories";
		public const string Companies = "Companies";
		public const string ComputerNetwork = "ComputerNetwork";
		public const string CustomerID = "CustomerID";
		public const string Department = "Department";
		public const string FtpSite = "FTPSite";
		public const string GovernmentIDNumber = "GovernmentIDNumber";
		public const string Hobby = "Hobby";
		public const string ImAddress = "IMAddress";
		public const string Importance = "Importance";
		public const string InternetFreeBusyAddress = "InternetFreeBusyAddress";
		public const string IsdnNumber = "ISDNNumber";
		public const string JobTitle = "JobTitle";
		public const string Language = "Language";
		public const string Manager = "Manager";
		public const string Mileage = "Mileage";
		public const string NetMeetingAlias = "NetMeetingAlias";
		public const string NetMeetingServer = "NetMeetingServer";
		public const string OfficeLocation = "OfficeLocation";
		public const string OrganizationalIDNumber = "OrganizationalIDNumber";
		public const string Profession = "Profession";
		public const string ReferredBy = "ReferredBy";
		public const string PersonalHomePage = "PersonalHomePage";
		public const string WebPage = "WebPage";
		public const string AlternateWebPage = "AlternateWebPage";
		public const string PreferredEmailFormat = "PreferredEmailFormat";
		public const string Custom1 = "Custom1";
		public const string Custom2 = "Custom2";
		public const string Custom3 = "Custom3";
		public const string Custom4 = "Custom4";
		public const string Image = "Image";

		public const string Business = "Business";
		public const string Business2 = "Business2";
		public const string BusinessFax = "BusinessFax";
		public const string Callback = "Callback";
		public const string Car = "Car";
		public const string Home = "Home";
		public const string Home2 = "Home2";
		public const string HomeFax = "HomeFax";
		public const string ISDN = "ISDN";
		public const string Mobile = "Mobile";
		public const string Other = "Other";
		public const string OtherFax = "OtherFax";
		public const string Pager = "Pager";
		public const string Primary = "Primary";
		public const string Radio = "Radio";
		public const string Telex = "Telex";
		public const string TTYTDD = "TTYTDD";
		public const string IpPhone = "IpPhone";

		/// <summary>
		/// These are lowercase, and PlainText contains a space; nothing in this class converts them
		/// to or from the Format enum.
		/// </summary>
		public const string Html = "html";
		public const string PlainText = "plain text";


		//No instantiation please
		private ContactSchema()
		{
		}
	}
}
