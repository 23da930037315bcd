/*
 * Stores a task as a table of keyed fields, plus a list of reminders and an optional recurrence. A
 * field can be added once but never replaced.
 */
using System.Collections;

namespace MailLib
{
	/// <summary>
	/// Summary description for Task.
	/// </summary>
	public class Task
	{
		#region Enumerations...

		public enum Priority
		{
			High,
			Normal,
			Low
		}

		public enum Status
		{
			NotStarted,
			InProgress,
			Completed,
			WaitingForSomeoneElse,
			Deferred,
			Waiting = WaitingForSomeoneElse
		}
		#endregion

		#region General Properties...

		Hashtable m_taskFields = new Hashtable();
		ArrayList m_reminders = new ArrayList();
		/// <summary>
		/// Null until assigned.
		/// </summary>
		Recurrence m_recurrence = null;

		#endregion		

		#region Constructors...

		//Default constructor
		public Task()
		{			
		}

		#endregion

		#region Public Methods...
		/// <summary>
		/// Returns false and keeps the old value when the key already exists.
		/// </summary>
		public bool AddField(object fieldKey, object fieldValue)
		{
			if(!m_taskFields.ContainsKey(fieldKey))
			{
				m_taskFields.Add(fieldKey, fieldValue);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// A Hashtable lookup returns null for a missing key.
		/// </summary>
		public object TaskField(object fieldKey)
		{
			return m_taskFields[fieldKey];
		}
		#endregion

		#region Properties...


		/// <summary>
		/// The getter returns the live list, so callers add reminders to it directly.
		/// </summary>
		public ArrayList Reminders
		{
			get
			{
				return m_reminders;
			}
			set
			{
				m_reminders = value;
			}
		}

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

		#endregion		
	}
}
