/*
 * Holds one phone number together with a label for its kind. A number counts as empty when its
 * text has no characters.
 */
namespace MailLib
{
	#region PhoneNumber

	/// <summary>
	/// Summary description for PhoneNumber.
	/// </summary>
	public class PhoneNumber
	{

		#region Constructors...

		public PhoneNumber()
		{
			// Set explicitly because Unknown is 20, not 0; without it the enum's default value
			// would be Assistant.
			m_description = PhoneNumber.DescriptionType.Unknown;
			m_number = string.Empty;
		}

		public PhoneNumber(PhoneNumber.DescriptionType description, string number)
		{
			m_description = description;
			m_number = number;
		}

		#endregion

		#region Instance Fields...

		private PhoneNumber.DescriptionType m_description;
		private string m_number;

		#endregion

		#region Property Accessor Methods...

		public string Number
		{
			get
			{
				return m_number;
			}
			set
			{
				// A null assignment is ignored, and the previous number is kept.
				if (value != null)
				{
					m_number = value;
				}
			}
		}

		public PhoneNumber.DescriptionType Description
		{
			get
			{
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return (m_number.Length == 0);
			}
		}

		#endregion

		#region Enumerations...

		public enum DescriptionType
		{
			/// <summary>
			/// Numbered from Assistant at 0 to IpPhone at 19, with Unknown at 20. The upper-case
			/// names are aliases, for example FAX equals HomeFax.
			/// </summary>
			Assistant = 0,
			Business,
			Business2,
			BusinessFax,
			Callback,
			Car,
			Company,
			Home,
			Home2,
			HomeFax,
			ISDN,
			Mobile,
			Other,
			OtherFax,
			Pager,
			Primary,
			Radio,
			Telex,
			TTYTDD,
			IpPhone,

			Unknown,
			HOME = Home,
			BUSINESS = Business,
			UNKNOWN = Unknown,
			CELLULAR = Mobile,
			FAX = HomeFax,
			BUSINESS_FAX = BusinessFax
		}
		#endregion
	}

	#endregion
}
