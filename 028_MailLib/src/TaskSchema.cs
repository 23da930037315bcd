/*
 * Gives the XML element and attribute names for tasks as string constants in one place. The class
 * is sealed and has a private constructor, so it cannot be instantiated, and the names are only
 * reached as TaskSchema members.
 */
namespace MailLib
{
	/// <summary>
	/// Summary description for TaskSchema.
	/// </summary>
	public sealed class TaskSchema
	{
		#region General Constants...
		/// <summary>
		/// The task element name uses the same _item suffix as Filters_item in MsgFilter.
		/// </summary>
		public const string TaskElement = "Task_item";
		public const string NameAttribute = "Name";

		public const string Type = "Type";
		public const string Subject = "Subject";
		public const string Body = "Body";
		public const string DueDate = "DueDate";	
		public const string StartDate = "StartDate";
		public const string Status = "Status";
		public const string Priority = "Priority";
		public const string PercentComplete = "PercentComplete";
		public const string Private = "Private";
		public const string Categories = "Categories";

		public const string DateCompleted = "DateCompleted";
		public const string TotalWork = "TotalWork";
		public const string ActualWork = "ActualWork";
		public const string Milage = "Milage";
		public const string BillingInformation = "BillingInformation";

		public const string Companies = "Companies";
		/// <summary>
		/// Plural constants name the container and singular ones the entry: Attachments holds
		/// Attachment and Attachment holds Attachment_item, so swapping the two changes the XML
		/// layout.
		/// </summary>
		public const string Attachments = "Attachment";
		public const string Attachment = "Attachment_item";

		public const string Contacts = "Contacts";
		public const string Contact = "Contact";

		public const string Recurrence = "Recurrence";
		/// <summary>
		/// These strings match property names on Recurrence and its subclasses: MaxOccurrences,
		/// EndDate, Interval, Date, Month and Number.
		/// </summary>
		public const string MaxOccurrences = "MaxOccurrences";		
		public const string EndDate = "EndDate";		
		public const string Interval = "Interval";
		public const string Date = "Date";		
		public const string Month = "Month";		
		public const string Number = "Number";		
		
		/// <summary>
		/// These match the member names of Recurrence.Day.
		/// </summary>
		public const string Sunday = "Sunday";
		public const string Monday = "Monday";
		public const string Tuesday = "Tuesday";
		public const string Wednesday = "Wednesday";
		public const string Thursday = "Thursday";
		public const string Friday = "Friday";
		public const string Saturday = "Saturday";

		/// <summary>
		/// Same pattern as attachments: Reminders is the container name Reminder, and Reminder is
		/// the entry name Reminder_item.
		/// </summary>
		public const string Reminders = "Reminder";
		public const string Reminder = "Reminder_item";
		/// <summary>
		/// Each name carries a Reminder prefix and corresponds to a reminder property, for example
		/// ReminderCustomSound to SoundReminder.CustomSound.
		/// </summary>
		public const string ReminderDate = "ReminderDate";
		public const string ReminderMinutes = "ReminderMinutes";
		public const string ReminderRelativeToBeginTime = "ReminderRelativeToBeginTime";
		public const string ReminderRepeatNumber = "ReminderRepeatNumber";
		public const string ReminderRepeatMinutes = "ReminderRepeatMinutes";
		public const string ReminderCustomMessage = "ReminderCustomMessage";
		public const string ReminderCustomSound = "ReminderCustomSound";
		public const string ReminderProgram = "ReminderProgram";
		public const string ReminderArguments = "ReminderArguments";
		#endregion

		private TaskSchema()
		{
		}
	}
}
