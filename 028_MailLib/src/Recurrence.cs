using System;

namespace MailLib
{
	#region Recurrence

	/// <summary>
	/// Base class for recurrences
	/// </summary>
	public abstract class Recurrence
	{
		#region General Properties...

		private RecurrenceType m_type;
		private long m_maxOccurrences;
		private DateTime m_startDate;
		private DateTime m_endDate;
		private long m_interval;
		#endregion

		#region Constructors...

		/// <summary>
		/// Defaults: -1 occurrences and an EndDate of MinValue, both set by the base class;
		/// Interval is 1.
		/// </summary>
		public Recurrence()
		{
			this.MaxOccurrences = -1;
			this.EndDate = DateTime.MinValue;
			this.Interval = 1;
		}

		#endregion

		#region Properties...

		public RecurrenceType Type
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


		public long MaxOccurrences
		{
			get
			{
				return m_maxOccurrences;
			}
			set
			{
				m_maxOccurrences = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return m_startDate;
			}
			set
			{
				m_startDate = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return m_endDate;
			}
			set
			{
				m_endDate = value;
			}
		}

		public long Interval
		{
			get
			{
				return m_interval;
			}
			set
			{
				m_interval = value;
			}
		}

		#endregion

		#region Enumerations...

		/// <summary>
		/// Day enumeration gives the day of the week
		/// </summary>
		public enum Day
		{
			/// <summary>
			/// These values match System.DayOfWeek numbering and are used as indexes into the
			/// seven-element DaysOfWeek arrays.
			/// </summary>
			Sunday = 0,
			Monday = 1,
			Tuesday = 2,
			Wednesday = 3,
			Thursday = 4,
			Friday = 5,
			Saturday = 6
		}

		/// <summary>
		/// Different types of recurrences
		/// </summary>
		public enum RecurrenceType
		{
			Daily = 0,
			DailyRegenerate = 1,
			Weekly = 2,
			WeeklyRegenerate = 3,
			Monthly = 4,
			MonthlyByDate = 5,
			MonthlyRegenerate = 6,
			Yearly = 7, 
			YearlyByDate = 8,
			YearlyRegenerate = 9
		}

		public enum WeekNumber
		{
			/// <summary>
			/// Last is 5, so First to Fourth keep their ordinal numbers.
			/// </summary>
			First = 1,
			Second = 2,
			Third = 3,
			Fourth = 4,
			Last = 5
		}
		#endregion

	}
	#endregion

	#region DailyRecurrence

	/// <summary>
	/// Summary description for DailyRecurrence.
	/// </summary>
	public class DailyRecurrence : Recurrence
	{
		#region Constructors...

		public DailyRecurrence()
		{
			this.Type = RecurrenceType.Daily;
		}

		#endregion
	}

	#endregion

	#region DailyRegenerateRecurrence

	/// <summary>
	/// Summary description for DailyRegenerateRecurrence.
	/// </summary>
	public class DailyRegenerateRecurrence : Recurrence
	{
		#region Constructors...

		public DailyRegenerateRecurrence()
		{
			this.Type = RecurrenceType.DailyRegenerate;
		}

		#endregion
	}

	#endregion

	#region WeeklyRecurrence

	/// <summary>
	/// Summary description for WeeklyRecurrence.
	/// </summary>
	public class WeeklyRecurrence : Recurrence
	{
		#region General Properties...

		bool[] m_daysOfWeek;

		#endregion

		#region Constructors...

		public WeeklyRecurrence()
		{
			this.Type = RecurrenceType.Weekly;
			// Starts with all seven days false; SetRunsOnDay only sets days to true, never back to
			// false.
			this.DaysOfWeek = new bool[7];
		}

		#endregion

		#region Properties...

		public bool[] DaysOfWeek
		{
			get
			{
				return m_daysOfWeek;
			}
			set
			{
				// An array of any length other than 7 is silently ignored and the old array kept;
				// null throws.
				if (value.Length == 7)
				{
					m_daysOfWeek = value;
				}
			}
		}
		#endregion		

		/// <summary>
		/// Set whether that Day of the Week is true or false
		/// </summary>
		public void SetRunsOnDay(Day day)
		{
			// Day is cast to an index from 0 for Sunday to 6 for Saturday, so Day.Wednesday sets
			// element 3.
			this.DaysOfWeek[(int)day] = true;
		}										

		/// <summary>
		/// Get whether that Day of the Week is true or false
		/// </summary>
		public bool GetRunsOnDay(Day day)
		{
			return this.DaysOfWeek[(int)day];
		}										
	}

	#endregion

	#region WeeklyRegenerateRecurrence

	/// <summary>
	/// Summary description for WeeklyRegenerateRecurrence.
	/// </summary>
	public class WeeklyRegenerateRecurrence : Recurrence
	{
		#region Constructors...

		public WeeklyRegenerateRecurrence()
		{
			this.Type = RecurrenceType.WeeklyRegenerate;		
		}

		#endregion

	}

	#endregion

	#region MonthlyRecurrence

	/// <summary>
	/// Summary description for MonthlyRecurrence.
	/// </summary>
	public class MonthlyRecurrence : Recurrence
	{
		#region General Properties...

		WeekNumber m_number;
		bool[] m_daysOfWeek;

		#endregion

		#region Constructors...

		public MonthlyRecurrence()
		{
			this.Type = RecurrenceType.Monthly;
			// A monthly rule with defaults means the first week with no days selected.
			this.Number = WeekNumber.First;
			this.DaysOfWeek = new bool[7];
		}

		#endregion

		#region Properties...

		public WeekNumber Number
		{
			get
			{
				return m_number;
			}
			set
			{
				m_number = value;
			}
		}

		public bool[] DaysOfWeek
		{
			get
			{
				return m_daysOfWeek;
			}
			set
			{
				// Same length-7 rule as the weekly array, so indexing by Day stays within bounds.
				if (value.Length == 7)
				{
				m_daysOfWeek = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Set whether that Day of the Week is true or false
		/// </summary>
		public void SetRunsOnDay(Day day)
		{
			this.DaysOfWeek[(int)day] = true;
		}										

		/// <summary>
		/// Get whether that Day of the Week is true or false
		/// </summary>
		public bool GetRunsOnDay(Day day)
		{
			return this.DaysOfWeek[(int)day];
		}
	}
	#endregion

	#region MonthlyByDateRecurrence

	/// <summary>
	/// Summary description for MonthlyByDateRecurrence.
	/// </summary>
	public class MonthlyByDateRecurrence : Recurrence
	{
		#region General Properties...
		short m_date;
		#endregion

		#region Constructors...

		public MonthlyByDateRecurrence()
		{
			this.Type = RecurrenceType.MonthlyByDate;
			// The day of the month starts at 1; the setter does not check the range.
			this.Date = 1;
		}

		#endregion

		#region Properties...
		public short Date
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


	}

	#endregion

	#region MonthlyRegenerateRecurrence

	/// <summary>
	/// Summary description for MonthlyRegenerateRecurrence.
	/// </summary>
	public class MonthlyRegenerateRecurrence : Recurrence
	{
		#region Constructors...

		public MonthlyRegenerateRecurrence()
		{
			this.Type = RecurrenceType.MonthlyRegenerate;
		}

		#endregion
	}

	#endregion

	#region YearlyRecurrence

	/// <summary>
	/// Summary description for YearlyRecurrence.
	/// </summary>
	public class YearlyRecurrence : Recurrence
	{
		#region General Properties...
		private WeekNumber m_number;
		private bool[] m_daysOfWeek;
		private short m_month;

		#endregion

		#region Constructors...

		public YearlyRecurrence()
		{
			this.Type = RecurrenceType.Yearly;
			this.Number = WeekNumber.First;
			this.DaysOfWeek = new bool[7];
			// Month starts at 1, with no range check in the setter.
			this.Month = 1;
		}

		#endregion

		#region Properties...

		public WeekNumber Number
		{
			get
			{
				return m_number;
			}
			set
			{
				m_number = value;
			}
		}

		public bool[] DaysOfWeek
		{
			get
			{
				return m_daysOfWeek;
			}
			set
			{
				if (value.Length == 7)
				{
					m_daysOfWeek = value;
				}
			}
		}

		public short Month
		{
			get
			{
				return m_month;
			}
			set
			{
				m_month = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Set whether that Day of the Week is true or false
		/// </summary>
		public void SetRunsOnDay(Day day)
		{
			this.DaysOfWeek[(int)day] = true;
		}										

		/// <summary>
		/// Get whether that Day of the Week is true or false
		/// </summary>
		public bool GetRunsOnDay(Day day)
		{
			return this.DaysOfWeek[(int)day];
		}
	}

	#endregion

	#region YearlyByDateRecurrence

	/// <summary>
	/// Summary description for YearlyByDateRecurrence.
	/// </summary>
	public class YearlyByDateRecurrence : Recurrence
	{

		#region General Properties...
		private short m_month;
		private short m_date;
		#endregion

		#region Constructors...

		public YearlyByDateRecurrence()
		{
			this.Type = RecurrenceType.YearlyByDate;
			// Month and Date default to 1, giving the first of the first month; neither setter
			// checks its range.
			this.Month = 1;
			this.Date = 1;
		}

		#endregion

		#region Properties...

		public short Month
		{
			get
			{
				return m_month;
			}
			set
			{
				m_month = value;
			}
		}


		public short Date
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
	}

	#endregion

	#region YearlyRegenerateRecurrence

	/// <summary>
	/// Summary description for YearlyRegenerateRecurrence.
	/// </summary>
	public class YearlyRegenerateRecurrence : Recurrence
	{
		#region Constructors...

		public YearlyRegenerateRecurrence()
		{
			this.Type = RecurrenceType.YearlyRegenerate;		
		}

		#endregion
	}

	#endregion
}
