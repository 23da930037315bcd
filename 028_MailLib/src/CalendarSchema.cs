/*
 * Holds the fixed text names that calendar data uses for its elements and attribute, as public
 * string constants reached through the class name. Because they are constants, C# copies each
 * value into any code compiled against them, so changing a value means rebuilding that code as
 * well.
 */
using System;
using Progression;

namespace MailLib
{
	/// <summary>
	/// Element and attribute names used for calendar data.
	/// </summary>
	public sealed class CalendarSchema
	{
		/// <summary>
		/// The value follows the same _item suffix pattern as the reminder and attachment item
		/// names below.
		/// </summary>
		public const string AppointmentPathElement				=	"Calendar_item";

		// elements
		public const string AppointmentElement					=	"Appointment";
		/// <summary>
		/// Unlike its neighbours, this value names an attribute rather than an element.
		/// </summary>
		public const string NameAttribute						=	"Name";
		public const string Subject								=	"Subject";
		public const string Importance							=	"Importance";
		public const string Type								=	"Type";
		public const string Body								=	"Body";
		public const string AllDayEvent							=	"AllDayEvent";
		public const string BillingInfo							=	"BillingInformation";
		public const string BusyStatus							=	"BusyStatus";
		public const string Location							=	"Location";
		public const string OnlineMeeting						=	"OnlineMeeting";
		public const string OnlineMeetingType					=	"OnlineMeetingType";
		public const string OnlineLocation						=	"OnlineLocation";
		public const string OnlineDocument						=	"OnlineDocument";
		public const string OnlineOrganizer						=	"OnlineOrganizer";
		public const string OnlineAutoStart						=	"OnlineAutoStart";
		public const string OnlineAllowAll						=	"OnlineAllowAll";
		public const string OnlinePassword						=	"OnlinePassword";
		public const string Label								=	"Label";
		public const string StartTime							=	"StartTime";
		public const string EndTime								=	"EndTime";
		public const string LocalStartTime						=	"LocalStartTime";
		public const string LocalEndTime						=	"LocalEndTime";
		/// <summary>
		/// The plural constant holds the singular text, and the singular constant adds the _item
		/// suffix. This gives the list container and each entry distinct names, so swapping the two
		/// would mix up container and item.
		/// </summary>
		public const string Reminders							=	"Reminder";
		public const string Reminder							=	"Reminder_item";
		/// <summary>
		/// Attachments use the same container and item pairing as reminders.
		/// </summary>
		public const string Attachments							=	"Attachment";
		public const string Attachment							=	"Attachment_item";
		public const string ReminderMinutes						=	"ReminderMinutes";
		public const string ReminderRelativeToBeginTime			=	"ReminderRelativeToBeginTime";
		public const string ReminderRepeatNumber					=	"ReminderRepeatNumber";
		public const string ReminderRepeatMinutes					=	"ReminderRepeatMinutes";
		public const string ReminderCustomMessage					=	"ReminderCustomMessage";
		public const string ReminderCustomSound						=	"ReminderCustomSound";
		public const string ReminderProgram						=	"ReminderProgram";
		public const string ReminderArguments						=	"ReminderArguments";
		public const string Recurrence							=	"Recurrence";
		public const string MaxOccurrences						=	"MaxOccurrences";
		public const string EndDate								=	"EndDate";
		public const string Interval							=	"Interval";
		public const string Date								=	"Date";
		public const string Month								=	"Month";
		public const string Number								=	"Number";
		/// <summary>
		/// Weekday names are spelled out in full, starting with Sunday.
		/// </summary>
		public const string Sunday								=	"Sunday";
		public const string Monday								=	"Monday";
		public const string Tuesday								=	"Tuesday";
		public const string Wednesday							=	"Wednesday";
		public const string Thursday							=	"Thursday";
		public const string Friday								=	"Friday";
		public const string Saturday							=	"Saturday";
		public const string Contacts							=	"Contacts";
		public const string Contact								=	"Contact";
		public const string Categories							=	"Categories";
		public const string Private								=	"Private";

		/// <summary>
		/// The private constructor, together with the sealed modifier, keeps the class from being
		/// created or derived. It serves only as a holder of constants.
		/// </summary>
		private CalendarSchema() {}
	}
}
