using System.Collections;
using Progression;

namespace MailLib
{
	/// <summary>
	/// Class that manages the properties of an appointment. It also contains
	/// the list of reminders and the recurrence definition.
	/// </summary>
	public class Appointment
	{
		/// <summary>
		/// Keys are compared with the Hashtable's default equality, so any object works as a key;
		/// values may be null.
		/// </summary>
		private	Hashtable m_appointmentFields = new Hashtable();
		private ArrayList m_reminders = new ArrayList();
		/// <summary>
		/// Stays null until a recurrence is assigned; null means the appointment does not repeat.
		/// </summary>
		private	Recurrence m_recurrence = null;

		/// <summary>
		/// Enumeration representing the possible values for the importance
		/// of an appointment.
		/// </summary>
		public enum Importance : int
		{
			High,
			Normal,
			Low,	
		}

		/// <summary>
		/// Enumeration representing the possible values for the sensitivity
		/// of an appointment.
		/// </summary>
		public enum Sensitivity : int
		{
			Normal,
			Confidential,
			Private,
			Personal,
		}

		/// <summary>
		/// Enumeration representing the possible values for the busy status
		/// of an appointment.
		/// </summary>
		public enum Status : int
		{
			Busy,
			Free,
			OutOfOffice,
			Tentative,
		}
		
		/// <summary>
		/// Enumeration representing the possible values for the meeting type
		/// of an online meeting.
		/// </summary>
		public enum OnlineMeetingType : int
		{
			Meeting, Video, Conference
		}

		/// <summary>
		/// Default constructor. Initializes the data members.
		/// </summary>
		public Appointment()
		{
		}

		/// <summary>
		/// Adds a field to the internal hash table.
		/// </summary>
		public bool AddField(object fieldKey, object fieldValue)
		{
			// Fields are write-once: a second add for an existing key keeps the first value and
			// returns false instead of throwing.
			if (!m_appointmentFields.ContainsKey(fieldKey))
			{
				m_appointmentFields.Add(fieldKey, fieldValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the indicated appointment field.
		/// </summary>
		public object AppointmentField(object fieldKey)
		{
			// A key that was never added gives null, the same result as a field stored with a null
			// value.
			return m_appointmentFields[fieldKey];
		}
		
		/// <summary>
		/// Sets / gets the reminder list.
		/// </summary>
		public ArrayList Reminders
		{
			get
			{
				return m_reminders;
			}
			set
			{
				// Assigning null replaces the list the constructor created, so readers of
				// Reminders must then handle null.
				m_reminders = value;
			}
		}
		
		/// <summary>
		/// Sets / gets the recurring definition.
		/// </summary>
		public Recurrence Recurrence
		{
			get
			{
				return m_recurrence;
			}
			set
			{
				m_recurrence = value;
			}
		}
	}
}
