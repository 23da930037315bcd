/*
 * Collects the address book column names, their matching short ids, the scope and table-kind
 * namespace strings, and three mail-format codes. Each name constant pairs with the id constant
 * that has the same name plus Id. Each constant is public const, so its value is compiled into
 * every assembly that reads it. Changing a value therefore needs those callers rebuilt too.
 */
namespace MozillaPlugin
{
	/// <summary>
	/// The class is sealed and has a private constructor, so nothing creates or extends it; it only
	/// groups constants.
	/// </summary>
	public sealed class MorkMailSchema
	{
		/// <summary>
		/// These are the column names as text, listed in the order their ids are assigned further
		/// down. The exceptions are Notes and the record and list columns, which come later.
		/// </summary>
		public const string FirstName = "FirstName";
		public const string LastName = "LastName";
		public const string PhoneticFirstName = "PhoneticFirstName";
		public const string PhoneticLastName = "PhoneticLastName";
		public const string DisplayName = "DisplayName";
		public const string NickName = "NickName";
		public const string PrimaryEmail = "PrimaryEmail";
		public const string LowercasePrimaryEmail = "LowercasePrimaryEmail";
		public const string SecondEmail = "SecondEmail";
		public const string DefaultEmail = "DefaultEmail";
		public const string CardType = "CardType";
		public const string PreferMailFormat = "PreferMailFormat";
		public const string WorkPhone = "WorkPhone";
		public const string HomePhone = "HomePhone";
		public const string FaxNumber = "FaxNumber";
		public const string PagerNumber = "PagerNumber";
		public const string CellularNumber = "CellularNumber";
		public const string WorkPhoneType = "WorkPhoneType";
		public const string HomePhoneType = "HomePhoneType";
		public const string FaxNumberType = "FaxNumberType";
		public const string PagerNumberType = "PagerNumberType";
		public const string CellularNumberType = "CellularNumberType";
		public const string HomeAddress = "HomeAddress";
		public const string HomeAddress2 = "HomeAddress2";
		public const string HomeCity = "HomeCity";
		public const string HomeState = "HomeState";
		public const string HomeZipCode = "HomeZipCode";
		public const string HomeCountry = "HomeCountry";
		public const string WorkAddress = "WorkAddress";
		public const string WorkAddress2 = "WorkAddress2";
		public const string WorkCity = "WorkCity";
		public const string WorkState = "WorkState";
		public const string WorkZipCode = "WorkZipCode";
		public const string WorkCountry = "WorkCountry";
		public const string JobTitle = "JobTitle";
		public const string Department = "Department";
		public const string Company = "Company";
		/// <summary>
		/// This value starts with an underscore while the field name does not. Compare against the
		/// value, not the field name.
		/// </summary>
		public const string AimScreenName = "_AimScreenName";
		public const string AnniversaryYear = "AnniversaryYear";
		public const string AnniversaryMonth = "AnniversaryMonth";
		public const string AnniversaryDay = "AnniversaryDay";
		public const string SpouseName = "SpouseName";
		public const string FamilyName = "FamilyName";
		public const string DefaultAddress = "DefaultAddress";
		public const string Category = "Category";
		public const string WebPage1 = "WebPage1";
		public const string WebPage2 = "WebPage2";
		public const string BirthYear = "BirthYear";
		public const string BirthMonth = "BirthMonth";
		public const string BirthDay = "BirthDay";
		public const string Notes = "Notes";
		public const string Custom1 = "Custom1";
		public const string Custom2 = "Custom2";
		public const string Custom3 = "Custom3";
		public const string Custom4 = "Custom4";

		/// <summary>
		/// This block of ids continues the run of per-card ids below, from Custom4Id onward, with
		/// the record, list and table ids. Because of this, NotesId follows Custom4Id rather than
		/// sitting beside the Notes name.
		/// </summary>
		public const string Custom4Id = "B8";
		public const string NotesId = "B9";
		public const string LastModifiedDateId = "BA";
		public const string RecordKeyId = "BB";
		public const string AddrCharSetId = "BC";
		public const string LastRecordKeyId = "BD";
		public const string PersonalAddressBookId = "BE";
		public const string ListNameId = "BF";
		public const string ListNickNameId = "C0";
		public const string ListDescriptionId = "C1";
		public const string ListTotalAddressesId = "C2";
		public const string LowercaseListNameId = "C3";
		public const string DeletedTableId = "C4";

		/// <summary>
		/// These three scope ids pair by name with AllCardsNamespace, AllListsNamespace and
		/// AllDataNamespace below.
		/// </summary>
		public const string AllCardsId = "80";
		public const string AllListsId = "81";
		public const string AllDataId = "82";

		/// <summary>
		/// Read as hexadecimal, the per-column ids step by one in the same order as the name list,
		/// from FirstNameId through Custom3Id. Adding a column in the middle would shift every
		/// later id.
		/// </summary>
		public const string FirstNameId = "83";
		public const string LastNameId = "84";
		public const string PhoneticFirstNameId = "85";
		public const string PhoneticLastNameId = "86";
		public const string DisplayNameId = "87";
		public const string NickNameId = "88";
		public const string PrimaryEmailId = "89";
		public const string LowercasePrimaryEmailId = "8A";
		public const string SecondEmailId = "8B";
		public const string DefaultEmailId = "8C";
		public const string CardTypeId = "8D";
		public const string PreferMailFormatId = "8E";
		public const string WorkPhoneId = "8F";
		public const string HomePhoneId = "90";
		public const string FaxNumberId = "91";
		public const string PagerNumberId = "92";
		public const string CellularNumberId = "93";
		public const string WorkPhoneTypeId = "94";
		public const string HomePhoneTypeId = "95";
		public const string FaxNumberTypeId = "96";
		public const string PagerNumberTypeId = "97";
		public const string CellularNumberTypeId = "98";
		public const string HomeAddressId = "99";
		public const string HomeAddress2Id = "9A";
		public const string HomeCityId = "9B";
		public const string HomeStateId = "9C";
		public const string HomeZipCodeId = "9D";
		public const string HomeCountryId = "9E";
		public const string WorkAddressId = "9F";
		public const string WorkAddress2Id = "A0";
		public const string WorkCityId = "A1";
		public const string WorkStateId = "A2";
		public const string WorkZipCodeId = "A3";
		public const string WorkCountryId = "A4";
		public const string JobTitleId = "A5";
		public const string DepartmentId = "A6";
		public const string CompanyId = "A7";
		public const string AimScreenNameId = "A8";
		public const string AnniversaryYearId = "A9";
		public const string AnniversaryMonthId = "AA";
		public const string AnniversaryDayId = "AB";
		public const string SpouseNameId = "AC";
		public const string FamilyNameId = "AD";
		public const string DefaultAddressId = "AE";
		public const string CategoryId = "AF";
		public const string WebPage1Id = "B0";
		public const string WebPage2Id = "B1";
		public const string BirthYearId = "B2";
		public const string BirthMonthId = "B3";
		public const string BirthDayId = "B4";
		public const string Custom1Id = "B5";
		public const string Custom2Id = "B6";
		public const string Custom3Id = "B7";
		/// <summary>
		/// Address1Id is an int, while every other id here is a string. It can't be compared
		/// directly with them, or with ids read as text, without a conversion.
		/// </summary>
		public const int Address1Id = 197;

		/// <summary>
		/// These names go with the ids from LastModifiedDateId to LowercaseListNameId. Two entries
		/// are namespace strings rather than column names: they pair with PersonalAddressBookId and
		/// DeletedTableId.
		/// </summary>
		public const string LastModifiedDate = "LastModifiedDate";
		public const string RecordKey = "RecordKey";
		public const string AddrCharSet = "AddrCharSet";
		public const string LastRecordKey = "LastRecordKey";
		public const string PersonalAddressBookNamespace = "ns:addrbk:db:table:kind:pab";
		public const string ListName = "ListName";
		public const string ListNickName = "ListNickName";
		public const string ListDescription = "ListDescription";
		public const string ListTotalAddresses = "ListTotalAddresses";
		public const string LowercaseListName = "LowercaseListName";
		public const string DeletedTableNamespace = "ns:addrbk:db:table:kind:deleted";
		/// <summary>
		/// This is a composite format string. For example, string.Format(AddressNumberFormat, 2)
		/// gives "Address2".
		/// </summary>
		public const string AddressNumberFormat = "Address{0}";
		/// <summary>
		/// These three scope strings pair by name with AllCardsId, AllListsId and AllDataId.
		/// </summary>
		public const string AllCardsNamespace = "ns:addrbk:db:row:scope:card:all";
		public const string AllListsNamespace = "ns:addrbk:db:row:scope:list:all";
		public const string AllDataNamespace = "ns:addrbk:db:row:scope:data:all";

		/// <summary>
		/// These three int codes are named for mail formats. Like every const here, callers receive
		/// copies of the values at compile time.
		/// </summary>
		public const int FormatUnspecified = 0;
		public const int FormatPlainText = 1;
		public const int FormatHtml = 2;

		/// <summary>
		/// The private constructor keeps the class from being instantiated.
		/// </summary>
		private MorkMailSchema()
		{
		}
	}
}
