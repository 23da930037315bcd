using System;
using Progression;
using Tortaza;

namespace MailLib
{
	/// <summary>Encompasses
	/// everything about an e-mail address.</summary>
	public class EMailAddress
	{
    // METHODS: Ctor(s) ///////////////////////////////////////////////////////

		/// <summary>
		/// Initializes a new instance of the <see cref="EMailAddress"/> class.
		/// </summary>
		public EMailAddress()
		{
			m_type = AddressType.Unknown;
			m_address = string.Empty;
			m_name = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EMailAddress"/> class.
		/// </summary>
		public EMailAddress( string address, AddressType type, string name )
		{
			m_type = type;
			// Null arguments are stored as empty strings, so Address and Name are never null and
			// IsEmpty can read their lengths without a check.
			m_address = address == null ? string.Empty : address;
			m_name = name == null ? string.Empty : name;
		}

    // PROPERTIES /////////////////////////////////////////////////////////////

    /// <summary>
    /// Gets a value indicating whether this mail address is empty.
    /// </summary>
    /// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
    public bool IsEmpty
    {
      // True only when both the address and the name are empty; the address type is not
      // considered, so an address with only a type set still counts as empty.
      get
      {
        int itemCount = 0;

        itemCount += m_address.Length;
        itemCount += m_name.Length;

        return ( itemCount == 0 );
      }
    }

		/// <summary>
		/// Gets or sets the type of the e-mail address.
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
		/// Gets or sets the name of the address owner.
		/// </summary>
		/// <value>The name.</value>
    public string Name
    {
      get
      {
        return m_name;
      }
			set
			{
				// A null assignment is ignored and the old value is kept, which keeps the
				// never-null rule from the constructors.
				if (value != null)
				{
					m_name = value;
				}
			}
    }

		/// <summary>
		/// Gets or sets the e-mail address.
		/// </summary>
		/// <value>The address.</value>
		public string Address
		{
			get
			{
				return m_address;
			}
			set
			{
				// As with Name, null is ignored so the field stays non-null.
				if (value != null)
				{
					m_address = value;
				}
			}
		}

    // FIELDS /////////////////////////////////////////////////////////////////

		private AddressType m_type;

		private string m_address;
		private string m_name;

    // TYPES //////////////////////////////////////////////////////////////////

		/// <summary>
		/// Defines what the e-mail address is used for.
		/// </summary>
		public enum AddressType
		{
			/// <summary>
			/// Used for personal e-mail.
			/// </summary>
			Home,

			/// <summary>
			/// Used for business e-mail.
			/// </summary>
			Business,

			/// <summary>
			/// Used for other purposes.
			/// </summary>
			Other,

			/// <summary>
			/// We do not know, or do not support it.
			/// </summary>
			Unknown,
			HOME = Home, BUSINESS = Business, OTHER = Other
		}
	}
}
