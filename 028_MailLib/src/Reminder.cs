/*
 * Models reminders with an abstract base that holds the timing: minutes, whether they count from
 * the begin time, a repeat count and interval, and a date. Three subclasses each add their own
 * fields: a custom message and flag, a custom sound and flag, or program and argument strings.
 * Each subclass constructor runs after the base constructor has set the timing defaults, then sets
 * its own ReminderType.
 */
using System;

namespace MailLib
{
	#region Reminder

	/// <summary>
	/// Summary description for Reminder.
	/// </summary>
	public abstract class Reminder
	{
		#region General Properties...

		/// <summary>
		/// Not set in the base constructor, so it reads Alert (0) until a subclass assigns it; each
		/// of the three subclasses here does so.
		/// </summary>
		private ReminderType m_type;
		private long m_minutes;
		private bool m_relativeToBeginTime;
		private long m_repeatNumber;
		private long m_repeatMinutes;
		private DateTime m_date;

		#endregion

		#region Constructors...

		public Reminder()
		{
			// Defaults are zero minutes counted from the begin time, no repeats, and
			// DateTime.MinValue as the date until a date is set.
			this.Minutes = 0;
			this.RelativeToBeginTime = true;
			this.RepeatNumber = 0;
			this.RepeatMinutes = 0;
			this.Date = DateTime.MinValue;
		}

		#endregion

		#region Properties...

		public ReminderType Type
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

		public long Minutes
		{
			get
			{
				return m_minutes;
			}
			set
			{
				m_minutes = value;
			}
		}

		public bool RelativeToBeginTime
		{
			get
			{
				return m_relativeToBeginTime;
			}
			set
			{
				m_relativeToBeginTime = value;
			}
		}

		public long RepeatNumber
		{
			get
			{
				return m_repeatNumber;
			}
			set
			{
				m_repeatNumber = value;
			}
		}

		public long RepeatMinutes
		{
			get
			{
				return m_repeatMinutes;
			}
			set
			{
				m_repeatMinutes = value;
			}
		}

		public DateTime Date
		{
			get
			{
				return m_date;
			}
			set
			{
				m_date = value;
			}
		}
		#endregion	

		#region Enumerations...
		/// <summary>
		/// Alert is 0, Sound is 1 and RunAProgram is 2.
		/// </summary>
		public enum ReminderType
		{
			Alert,
			Sound,
			RunAProgram
		}
		#endregion
	}

	#endregion

	#region Alert

	/// <summary>
	/// Summary description for Alert.
	/// </summary>
	public class AlertReminder : Reminder
	{
		#region General Properties...
		private bool m_hasCustomMessage;
		private string m_customMessage;
		#endregion

		#region Constructors...

		public AlertReminder()
		{
			this.Type = ReminderType.Alert;
			// HasCustomMessage is a separate flag; nothing here ties it to whether CustomMessage
			// is empty.
			this.HasCustomMessage = false;
			this.CustomMessage = string.Empty;
		}

		#endregion

		#region Properties...		

		public bool HasCustomMessage
		{
			get
			{
				return m_hasCustomMessage;
			}
			set
			{
				m_hasCustomMessage = value;
			}
		}

		public string CustomMessage
		{
			get
			{
				return m_customMessage;
			}
			set
			{
				m_customMessage = value;
			}
		}
		#endregion			
	}

	#endregion

	#region SoundReminder

	/// <summary>
	/// Summary description for SoundReminder.
	/// </summary>
	public class SoundReminder : Reminder
	{
		#region General Properties...
		private bool m_hasCustomSound;
		private string m_customSound;
		#endregion


		#region Constructors...

		public SoundReminder()
		{
			this.Type = ReminderType.Sound;
			// As with AlertReminder, the flag and the string are set independently of each other.
			this.HasCustomSound = false;
			this.CustomSound = string.Empty;
		}

		#endregion

		#region Properties...

		public bool HasCustomSound
		{
			get
			{
				return m_hasCustomSound;
			}
			set
			{
				m_hasCustomSound = value;
			}
		}

		public string CustomSound
		{
			get
			{
				return m_customSound;
			}
			set
			{
				m_customSound = value;
			}
		}
		#endregion		
	}

	#endregion

	#region ProgramReminder

	/// <summary>
	/// Summary description for ProgramReminder.
	/// </summary>
	public class ProgramReminder : Reminder
	{
		#region General Properties...
		private string m_program;
		private string m_arguments;
		#endregion

		#region Constructors...

		public ProgramReminder()
		{
			// Program and Arguments start as empty strings; the setters accept any value,
			// including null.
			this.Type = ReminderType.RunAProgram;
			this.Program = string.Empty;
			this.Arguments = string.Empty;
		}

		#endregion

		#region Properties...

		public string Program
		{
			get
			{
				return m_program;
			}
			set
			{
				m_program = value;
			}
		}

		public string Arguments
		{
			get
			{
				return m_arguments;
			}
			set
			{
				m_arguments = value;
			}
		}
		#endregion

	}
	#endregion
}
