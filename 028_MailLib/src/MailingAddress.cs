using System;
using Progression;
using Tortaza;

namespace MailLib
{
	/// <summary>
	/// Every string field starts empty, and the setters ignore null, so no field is ever null.
	/// </summary>
	public class MailingAddress
	{
    // METHODS: Ctor(s) ///////////////////////////////////////////////////////

		/// <summary>
		/// Initializes a new instance of the <see cref="MailingAddress"/> class.
		/// </summary>
		public MailingAddress()
		{
			m_type = AddressType.Unknown;
			m_street = string.Empty;
			m_postOfficeBox = string.Empty;
			m_city = string.Empty;
			m_state = string.Empty;
			m_postalCode = string.Empty;
			m_country = string.Empty;
		}

    // PROPERTIES /////////////////////////////////////////////////////////////

    /// <summary>
    /// Gets a value indicating whether this <see cref="MailingAddress"/> is empty.
    /// </summary>
    /// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
    public bool IsEmpty
    {
      // The total length of all six text fields is zero only when every one of them is empty; Type
      // is not considered.
      get
      {
        int itemCount = 0;

        itemCount += m_street.Length;
        itemCount += m_postOfficeBox.Length;
        itemCount += m_city.Length;
        itemCount += m_state.Length;
        itemCount += m_postalCode.Length;
        itemCount += m_country.Length;

        return ( itemCount == 0 );
      }
    }

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public AddressType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		/// <summary>
		/// Gets or sets the street.
		/// </summary>
		/// <value>The street.</value>
    public string Street
    {
      get
      {
        return m_street;
      }
			set
			{
				// A null assignment leaves the old value in place. The other string setters below
				// follow the same rule.
				if (value != null)
				{
					m_street = value;
				}
			}
    }

		/// <summary>
		/// Gets or sets the post office box.
		/// </summary>
		/// <value>The post office box.</value>
		public string PostOfficeBox
		{
			get
			{
				return m_postOfficeBox;
			}
			set
			{
				if (value != null)
				{
					m_postOfficeBox = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the city.
		/// </summary>
		/// <value>The city.</value>
		public string City
		{
			get
			{
				return m_city;
			}
			set
			{
				if (value != null)
				{
					m_city = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <value>The state.</value>
		public string State
		{
			get
			{
				return m_state;
			}
			set
			{
				if (value != null)
				{
					m_state = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the postal code.
		/// </summary>
		/// <value>The postal code.</value>
		public string PostalCode
		{
			get
			{
				return m_postalCode;
			}
			set
			{
				if (value != null)
				{
					m_postalCode = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the country.
		/// </summary>
		/// <value>The country.</value>
		public string Country
		{
			get
			{
				return m_country;
			}
			set
			{
				if (value != null)
				{
					m_country = value;
				}
			}
		}

    // TYPES //////////////////////////////////////////////////////////////////

		/// <summary>
		/// Defines whether the mailing address is for home or business.
		/// </summary>
		public enum AddressType
		{
			/// <summary>
			/// Used for personal mailing.
			/// </summary>
			Home,

			/// <summary>
			/// Used for business mailing.
			/// </summary>
			Business,

			/// <summary>
			/// Used for other purposes, such as emergency.
			/// </summary>
			Other,

			/// <summary>
			/// We do not know, or do not support it.
			/// </summary>
			Unknown,
			PERSONNAL = Home, BUSINESS = Business
		}

    // FIELDS /////////////////////////////////////////////////////////////////

		private AddressType m_type;

		private string m_street;
		private string m_postOfficeBox;
		private string m_city;
		private string m_state;
		private string m_postalCode;
		private string m_country;
	}
}
