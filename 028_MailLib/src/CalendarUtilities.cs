/*
 * Converts calendar appointments to and from an XML tree so they can be kept as a package setting.
 * GenerateCalendarXML reads an enumerator of appointments. Under one element named after the
 * setting, it appends one Appointment element per item, holding its scalar fields, a Reminder
 * group, an optional Recurrence and optional Attachment and Contacts lists. ParseCalendarXML
 * reverses this: it builds a new Appointment for each child element and returns them as an array.
 * Values go out as text from Tortaza.SettingsConverter.ConvertToString and come back as element
 * text, and the reminder and recurrence subclasses are chosen by matching stored Type text against
 * converted enum members.
 */
using System;
using System.Xml;
using System.Collections;
using SettingsPackageLib;

namespace MailLib
{
    /// <summary>
    /// Contains utilities for working with calendar in XML format.
    /// </summary>
    public sealed class CalendarUtilities
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated. Every member is static
        /// and no state is shared between calls, so generating and parsing can run in any order and
        /// any number of times.
        /// </summary>
        private CalendarUtilities()
        {
        }

        /// <summary>
        /// Writes one container element for the setting and fills it from the enumerator. The
        /// container and the Reminder and Attachment groups carry a Type attribute set to the name
        /// of the KeyTree type, while leaf values carry the runtime type name of their own value.
        /// The enumerator is advanced with MoveNext and never reset, so only items not yet consumed
        /// are written. A second call with the same enumerator finds nothing unless the caller
        /// resets it.
        /// </summary>
        public  static void GenerateCalendarXML(IPackageSetting setting, System.Collections.IEnumerator appointments,
            XmlElement parentElement)
        
        {
            // Every new node is created by the document that owns parentElement, because
            // XmlNode.AppendChild throws when given a node created by a different document.
            XmlDocument xmlDocument = parentElement.OwnerDocument;
            // The container's tag is taken from setting.Name, so that name must be a valid XML
            // element name or CreateElement throws.
            XmlElement calendarElement = xmlDocument.CreateElement(setting.Name);
            calendarElement.SetAttribute("Type", typeof(KeyTree).Name);
            // The container is attached before the loop, so it is present even when the enumerator
            // yields nothing; parsing such a container gives an empty array.
            parentElement.AppendChild(calendarElement);

            while(appointments.MoveNext())
            {
                // The cast throws InvalidCastException for any item that is not an Appointment,
                // stopping the write partway with the earlier appointments already appended.
                Appointment appointment = (Appointment) appointments.Current;
                // The parser does not check this tag: it treats every child of the container as an
                // appointment.
                XmlElement appointmentElement = xmlDocument.CreateElement("Appointment");
                object appointmentSubject = appointment.AppointmentField("Subject");
                // The Name attribute holds the subject text, or an empty string when the Subject
                // field is null. ParseCalendarXML never reads it back; the subject is restored
                // from the Subject child written just below.
                appointmentElement.SetAttribute("Name", appointmentSubject == null? string.Empty: appointmentSubject.ToString());

                //Requried Items
                CreateCalendarElementHelper(appointmentElement, appointment, "Subject");
                // The same field names appear in the same order in ParseCalendarXML. A field added
                // to one list but not the other is either written and never restored, or looked
                // for and never found. Each call writes a child only when the field is non-null
                // and its converted text is non-empty, so a field holding an empty string is
                // simply absent from the XML.
                CreateCalendarElementHelper(appointmentElement, appointment, "Body");
                CreateCalendarElementHelper(appointmentElement, appointment, "AllDayEvent");
                CreateCalendarElementHelper(appointmentElement, appointment, "BillingInformation");
                CreateCalendarElementHelper(appointmentElement, appointment, "BusyStatus");
                CreateCalendarElementHelper(appointmentElement, appointment, "Location");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineMeeting");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineMeetingType");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineLocation");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineDocument");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineOrganizer");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineAutoStart");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlineAllowAll");
                CreateCalendarElementHelper(appointmentElement, appointment, "OnlinePassword");
                CreateCalendarElementHelper(appointmentElement, appointment, "Label");
                // StartTime, EndTime and the two Local times are written as four independent
                // fields in the converter's text form, and the parser restores each one separately
                // as text, without relating them to each other.
                CreateCalendarElementHelper(appointmentElement, appointment, "StartTime");
                CreateCalendarElementHelper(appointmentElement, appointment, "EndTime");
                CreateCalendarElementHelper(appointmentElement, appointment, "LocalStartTime");
                CreateCalendarElementHelper(appointmentElement, appointment, "LocalEndTime");
                CreateCalendarElementHelper(appointmentElement, appointment, "Private");
                CreateCalendarElementHelper(appointmentElement, appointment, "Importance");
                CreateCalendarElementHelper(appointmentElement, appointment, "Categories");

                //Reminders
                XmlElement reminders = xmlDocument.CreateElement("Reminder");
                // The Reminder group is appended even when the appointment has no reminders, so
                // output from this method always contains it, although the parser also copes with
                // its absence.
                reminders.SetAttribute("Type", typeof(KeyTree).Name);
                appointmentElement.AppendChild(reminders);

                // Each item gets the five common fields first, then the fields of its subtype. The
                // Type value written here is what ParseCalendarXML compares against the converted
                // ReminderType members to decide which subclass to build.
                foreach(Reminder reminder in appointment.Reminders)
                {
                    // Each reminder becomes one Reminder_item child, and the parser turns every
                    // Reminder_item back into exactly one reminder, so the counts match on a round
                    // trip.
                    XmlElement reminder_item = xmlDocument.CreateElement("Reminder_item");

                    CreateCalendarElementFromValueHelper(reminder_item, reminder.Type, "Type");
                    CreateCalendarElementFromValueHelper(reminder_item, reminder.Minutes, "ReminderMinutes");
                    CreateCalendarElementFromValueHelper(reminder_item, reminder.RelativeToBeginTime, "ReminderRelativeToBeginTime");
                    CreateCalendarElementFromValueHelper(reminder_item, reminder.RepeatNumber, "ReminderRepeatNumber");
                    CreateCalendarElementFromValueHelper(reminder_item, reminder.RepeatMinutes, "ReminderRepeatMinutes");
                    
                    // The is checks also match derived classes and the first matching branch wins,
                    // so a reminder receives at most one set of subtype fields.
                    if(reminder is AlertReminder)
                    {
                        AlertReminder alertReminder = reminder as AlertReminder;
                        // The custom message is written only when the flag is set. On read, the
                        // mere presence of ReminderCustomMessage sets HasCustomMessage to true, so
                        // the flag travels through element presence alone. A set flag with an
                        // empty message writes no element and reads back with the flag as a new
                        // AlertReminder has it.
                        if(alertReminder.HasCustomMessage)
                        {
                            CreateCalendarElementFromValueHelper(reminder_item, alertReminder.CustomMessage, "ReminderCustomMessage");
                        }
                    }
                    else if(reminder is SoundReminder)
                    {
                        SoundReminder soundReminder = reminder as SoundReminder;
                        // The same presence rule as for alert messages applies: a written
                        // ReminderCustomSound element sets HasCustomSound to true on read.
                        if(soundReminder.HasCustomSound)
                        {
                            CreateCalendarElementFromValueHelper(reminder_item, soundReminder.CustomSound, "ReminderCustomSound");
                        }
                    }
                    else if(reminder is ProgramReminder)
                    {
                        ProgramReminder programReminder = reminder as ProgramReminder;
                        // Program and Arguments are written without any flag. A null or empty
                        // value produces no element, and the parser then leaves that property as a
                        // new ProgramReminder has it.
                        CreateCalendarElementFromValueHelper(reminder_item, programReminder.Program, "ReminderProgram");
                        CreateCalendarElementFromValueHelper(reminder_item, programReminder.Arguments, "ReminderArguments");
                    }

                    // The item is appended even when all its values converted to empty text. The
                    // resulting empty Reminder_item still becomes a reminder on read, falling back
                    // to AlertReminder because it has no Type.
                    reminders.AppendChild(reminder_item);
                }

               // No Recurrence element is written when Recurrence is null, and the parser then
               // never assigns Recurrence on the new appointment.
               if(appointment.Recurrence != null)
                {
                    // Type is written first. It is the one child the parser requires: without it,
                    // or with text matching no RecurrenceType member, the whole element is ignored
                    // on read.
                    XmlElement recurrence = xmlDocument.CreateElement("Recurrence");

                    CreateCalendarElementFromValueHelper(recurrence, appointment.Recurrence.Type, "Type");
                    // MaxOccurrences is written only when it is zero or more. For example, -1
                    // produces no element while 0 and 10 are written, and the parser assigns the
                    // property only when the element exists.
                    if(appointment.Recurrence.MaxOccurrences > -1)
                    {
                        CreateCalendarElementFromValueHelper(recurrence, appointment.Recurrence.MaxOccurrences, "MaxOccurrences");
                    }
                    // DateTime.MinValue is treated as an unset end date and left out. Any other
                    // date is written and restored through ConvertToDateTime.
                    if(appointment.Recurrence.EndDate != DateTime.MinValue)
                    {
                        CreateCalendarElementFromValueHelper(recurrence, appointment.Recurrence.EndDate, "EndDate");
                    }
                    
                    // Because is matches derived types, branch order decides which fields are
                    // written. MonthlyByDateRecurrence is tested before MonthlyRecurrence, and
                    // YearlyByDateRecurrence before YearlyRecurrence. The parser tests them in the
                    // same order, and reordering either side could change which fields a
                    // recurrence gets if one of these types derives from another.
                    if(appointment.Recurrence is DailyRecurrence)
                    {
                        DailyRecurrence dailyRecurrence = appointment.Recurrence as DailyRecurrence;
                        CreateCalendarElementFromValueHelper(recurrence, dailyRecurrence.Interval, "Interval");                        
                    }
                    else if(appointment.Recurrence is WeeklyRecurrence)
                    {
                        WeeklyRecurrence weeklyRecurrence = appointment.Recurrence as WeeklyRecurrence;
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.Interval, "Interval");
                        // All seven day flags are written whatever GetRunsOnDay returns for each
                        // day. The parser sets a day only when its text converts to true, so false
                        // flags cost an element each but restore nothing.
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
                        CreateCalendarElementFromValueHelper(recurrence, weeklyRecurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
                    }
                    else if(appointment.Recurrence is MonthlyByDateRecurrence)
                    {
                        MonthlyByDateRecurrence montlyRecurrence = appointment.Recurrence as MonthlyByDateRecurrence;
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.Interval, "Interval");
                        // Date is written as converted text and read back through ConvertToNumber
                        // followed by a cast to short.
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.Date, "Date");
                    }
                    else if(appointment.Recurrence is MonthlyRecurrence)
                    {
                        MonthlyRecurrence montlyRecurrence = appointment.Recurrence as MonthlyRecurrence;
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.Interval, "Interval");
                        // Number holds a WeekNumber member. The parser matches its text against
                        // each converted member and falls back to First when none match.
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.Number, "Number");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
                        CreateCalendarElementFromValueHelper(recurrence, montlyRecurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
                    }
                    else if(appointment.Recurrence is YearlyByDateRecurrence)
                    {
                        YearlyByDateRecurrence yearlyRecurrence = appointment.Recurrence as YearlyByDateRecurrence;
                        // The yearly-by-date form writes no Interval, unlike the daily, weekly and
                        // monthly forms, and the parser reads none for it.
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.Date, "Date");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.Month, "Month");
                    }
                    else if(appointment.Recurrence is YearlyRecurrence)
                    {
                        YearlyRecurrence yearlyRecurrence = appointment.Recurrence as YearlyRecurrence;
                        // The yearly form likewise has no Interval; it writes the week number, the
                        // month and the seven day flags, which the parser reads back in the same
                        // shape as the monthly form.
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.Number, "Number");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.Month, "Month");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
                        CreateCalendarElementFromValueHelper(recurrence, yearlyRecurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
                    }

                    // The Recurrence element is appended only after all its fields are filled, so
                    // a written recurrence is always complete in the tree.
                    appointmentElement.AppendChild(recurrence);
                }

                //Optional Items
                ArrayList attachments = appointment.AppointmentField("Attachment") as ArrayList;
                // The as cast in the line above turns a value of any other type into null. A
                // missing field, a non-ArrayList value and an empty list therefore all produce no
                // Attachment element.
                if(attachments != null && attachments.Count > 0)
                {
                    // Unlike Contacts, the Attachment group carries the KeyTree Type attribute,
                    // and its items are written through the value helper, so each item carries its
                    // own runtime type name.
                    XmlElement attachmentElement = xmlDocument.CreateElement("Attachment");
                    attachmentElement.SetAttribute("Type", typeof(KeyTree).Name);
                    // A foreach with a string loop variable casts each entry, so a non-string
                    // entry throws InvalidCastException. A null or empty entry is skipped by the
                    // helper, so for example three entries where the middle one is empty produce
                    // two Attachment_item elements.
                    foreach (string attachment in attachments)
                    {
                        CreateCalendarElementFromValueHelper(attachmentElement, attachment, "Attachment_item");
                    }
                    appointmentElement.AppendChild(attachmentElement);
                }

                object appointmentContacts = appointment.AppointmentField("Contacts");
                if(appointmentContacts != null)
                {
                    // Unlike attachments, the contacts value is hard-cast here, so a non-ArrayList
                    // value throws. Empty contact strings are skipped. ParseCalendarXML reads the
                    // Contact elements back into the Contacts field.
                    ArrayList contacts = (ArrayList) appointmentContacts;
                    if(contacts.Count > 0)
                    {
                        // Contacts bypass the value helper. The group gets no Type attribute, and
                        // each Contact gets a fixed Type of String rather than a runtime type
                        // name.
                        XmlElement contactsElement = xmlDocument.CreateElement("Contacts");
                        foreach (string contact in contacts)
                        {
                            if(contact.Length > 0)
                            {
                                XmlElement contactElement = xmlDocument.CreateElement("Contact");
                                contactElement.SetAttribute("Type", typeof(string).Name);
                                contactElement.InnerText = contact;
                                contactsElement.AppendChild(contactElement);
                            }
                        }
                        // A list whose entries are all empty still writes an empty Contacts
                        // element. The parser then adds no Contacts field, because it collects no
                        // Contact children.
                        appointmentElement.AppendChild(contactsElement);
                    }
                }                

                // Each appointment is appended only after all its children are added, so it joins
                // the container fully built and in enumerator order.
                calendarElement.AppendChild(appointmentElement);
            }
        }        

        /// <summary>
        /// Reads the named field and, when it is non-null, creates a child of the same name with a
        /// Type attribute set to the value's runtime type name, for example Boolean for a bool. The
        /// child is appended and returned only when the converted text is non-empty; otherwise
        /// nothing is appended and null is returned. The element is created before that check, so
        /// an empty value leaves only a detached node that is never attached.
        /// </summary>
        private static XmlElement CreateCalendarElementHelper(XmlElement parent, Appointment appointment, string elementName)
        {
            object value = appointment.AppointmentField(elementName);

            if (value != null)
            {
                XmlElement element = parent.OwnerDocument.CreateElement(elementName);
                element.SetAttribute("Type", value.GetType().Name);
                string stringValue = Tortaza.SettingsConverter.ConvertToString(value);
                if (stringValue.Length > 0)
                {
                    element.InnerText = stringValue;
                    parent.AppendChild(element);

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same rule as CreateCalendarElementHelper to a value already in hand, such as
        /// a reminder or recurrence property. Value types are boxed into the object parameter and
        /// so are never null; they are written whenever their converted text is non-empty.
        /// </summary>
        private static XmlElement CreateCalendarElementFromValueHelper(XmlElement parent, object theValue, string elementName)
        {
            if (theValue != null)
            {
                XmlElement element = parent.OwnerDocument.CreateElement(elementName);
                element.SetAttribute("Type", theValue.GetType().Name);
                string stringValue = Tortaza.SettingsConverter.ConvertToString(theValue);
                if (stringValue.Length > 0)
                {
                    element.InnerText = stringValue;
                    parent.AppendChild(element);

                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one Appointment for each child of appointmentsElement, in document order, and
        /// returns them as an array; a container with no children yields an empty array. Scalar
        /// fields are stored as plain text, while reminders and recurrences are rebuilt as typed
        /// objects. Fields absent from the XML are not set, so the new instance keeps whatever it
        /// starts with.
        /// </summary>
        public static Appointment[] ParseCalendarXML(IPackageSetting setting, XmlElement appointmentsElement)
        {
            // Appointments are collected in an ArrayList and turned into a typed array only at the
            // end, once the count is known.
            ArrayList appointments = new ArrayList();
            
            // The foreach casts every child node to XmlElement, so the container must hold only
            // element children; their tag names are not checked.
            foreach(XmlElement appointmentElement in appointmentsElement.ChildNodes)
            {
                Appointment appointment = new Appointment();

                //Required Items
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Subject");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Body");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "AllDayEvent");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "BillingInformation");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "BusyStatus");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Location");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineMeeting");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineMeetingType");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineLocation");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineDocument");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineOrganizer");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineAutoStart");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlineAllowAll");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "OnlinePassword");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Label");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "StartTime");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "EndTime");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "LocalStartTime");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "LocalEndTime");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Private");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Importance");
                RetrieveCalendarElementHelper(appointmentElement, appointment, "Categories");

                //Reminders
                XmlElement remindersElement = appointmentElement.SelectSingleNode("Reminder") as XmlElement;
                // SelectSingleNode with a plain name returns the first direct child with that
                // name, so only the first Reminder group is read. A missing group leaves the
                // reminder collection of the new appointment untouched.
                if(remindersElement != null)
                {
                    // SelectNodes returns the matching children in document order, so reminders
                    // are restored in the order they were written.
                    foreach(XmlElement reminderElement in remindersElement.SelectNodes("Reminder_item"))
                    {
                        Reminder reminder = null;

                        // Each candidate enum member is converted with the same converter used
                        // when writing. A match therefore depends only on both sides producing the
                        // same text for the member.
                        string reminderType = Tortaza.SettingsConverter.ConvertToString(RetrieveCalendarElementFromValueHelper(reminderElement, "Type"));
                        
                        if(reminderType == Tortaza.SettingsConverter.ConvertToString(Reminder.ReminderType.Alert))
                        {
                            reminder = new AlertReminder();
                        }
                        else if(reminderType == Tortaza.SettingsConverter.ConvertToString(Reminder.ReminderType.Sound))
                        {
                            reminder = new SoundReminder();
                        }
                        else if(reminderType == Tortaza.SettingsConverter.ConvertToString(Reminder.ReminderType.RunAProgram))
                        {
                            reminder = new ProgramReminder();
                        }
                        else
                        {
                            // Type text that matches none of the three members still yields an
                            // AlertReminder. An unrecognised reminder kind is kept, with only the
                            // common fields and an optional custom message restored.
                            reminder = new AlertReminder();
                        }

                        // Unlike the subtype fields below, these four are converted without a null
                        // check. When an element is missing, the converter receives null and its
                        // own handling decides the resulting value.
                        reminder.Minutes = Tortaza.SettingsConverter.ConvertToNumber(RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderMinutes"));
                        reminder.RelativeToBeginTime = Tortaza.SettingsConverter.ConvertToBool(RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderRelativeToBeginTime"));
                        reminder.RepeatNumber = Tortaza.SettingsConverter.ConvertToNumber(RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderRepeatNumber"));
                        reminder.RepeatMinutes = Tortaza.SettingsConverter.ConvertToNumber(RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderRepeatMinutes"));

                        // The subtype is known from the constructor chosen above, so exactly one
                        // of these branches runs for each reminder.
                        if(reminder is AlertReminder)
                        {
                            AlertReminder alertReminder = reminder as AlertReminder;
                            // Presence of the element alone sets HasCustomMessage to true; an
                            // absent element leaves the flag as a new AlertReminder has it.
                            object reminderCustomMessage = RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderCustomMessage");
                            if(reminderCustomMessage != null)
                            {
                                alertReminder.HasCustomMessage = true;
                                alertReminder.CustomMessage = Tortaza.SettingsConverter.ConvertToString(reminderCustomMessage);
                            }
                        }
                        else if(reminder is SoundReminder)
                        {
                            SoundReminder soundReminder = reminder as SoundReminder;
                            object reminderCustomSound = RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderCustomSound");
                            if(reminderCustomSound != null)
                            {
                                soundReminder.HasCustomSound = true;
                                soundReminder.CustomSound = Tortaza.SettingsConverter.ConvertToString(reminderCustomSound);
                            }
                        }
                        else if(reminder is ProgramReminder)
                        {
                            ProgramReminder programReminder = reminder as ProgramReminder;
                            object reminderProgram = RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderProgram");
                            // Program and Arguments are each assigned only when their element
                            // exists, matching the writer, which omits them when empty.
                            if(reminderProgram != null)
                            {
                                programReminder.Program = Tortaza.SettingsConverter.ConvertToString(reminderProgram);
                            }

                            object reminderArguments = RetrieveCalendarElementFromValueHelper(reminderElement, "ReminderArguments");
                            if(reminderArguments != null)
                            {
                                programReminder.Arguments = Tortaza.SettingsConverter.ConvertToString(reminderArguments);
                            }
                        }

                        // The reminder is added to the new appointment's Reminders collection only
                        // after all its fields are set.
                        appointment.Reminders.Add(reminder);
                    }
                }

                // As with reminders, only the first Recurrence child is read.
                XmlElement recurrenceElement = appointmentElement.SelectSingleNode("Recurrence") as XmlElement;
                if(recurrenceElement != null)
                {
                    // A Recurrence element without a Type child is skipped entirely, and the
                    // appointment's Recurrence is not assigned.
                    object recurrenceType = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Type");
                    if(recurrenceType != null)
                    {
                        string type = Tortaza.SettingsConverter.ConvertToString(recurrenceType);
                        Recurrence recurrence = null;

                        if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Daily))
                        {
                            recurrence = new DailyRecurrence();
                        }
                        else if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Weekly))
                        {
                            recurrence = new WeeklyRecurrence();
                        }
                        else if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Monthly))
                        {
                            recurrence = new MonthlyRecurrence();
                        }
                        else if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.MonthlyByDate))
                        {
                            recurrence = new MonthlyByDateRecurrence();
                        }
                        else if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Yearly))
                        {
                            recurrence= new YearlyRecurrence();
                        }
                        else if(type == Tortaza.SettingsConverter.ConvertToString(Recurrence.RecurrenceType.YearlyByDate))
                        {
                            recurrence = new YearlyByDateRecurrence();
                        }

                        // recurrence stays null when the Type text matches none of the six
                        // members; in that case all its fields are ignored and Recurrence is never
                        // assigned.
                        if(recurrence != null)
                        {
                            // MaxOccurrences and EndDate may be absent because the writer omits
                            // values below zero and DateTime.MinValue. When absent, the new
                            // instance keeps its own values.
                            object maxOccurrences = RetrieveCalendarElementFromValueHelper(recurrenceElement, "MaxOccurrences");
                            if(maxOccurrences != null)
                            {
                                recurrence.MaxOccurrences = Tortaza.SettingsConverter.ConvertToNumber(maxOccurrences);
                            }

                            object endDate = RetrieveCalendarElementFromValueHelper(recurrenceElement, "EndDate");
                            if(endDate != null)
                            {
                                recurrence.EndDate = Tortaza.SettingsConverter.ConvertToDateTime(endDate);
                            }

                            // These branches follow the same order as in GenerateCalendarXML, so
                            // each recurrence reads exactly the fields written for it.
                            if (recurrence is DailyRecurrence)
                            {
                                DailyRecurrence dailyRecurrence = recurrence as DailyRecurrence;

                                object interval = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Interval");
                                if(interval != null)
                                {
                                    dailyRecurrence.Interval = Tortaza.SettingsConverter.ConvertToNumber(interval);
                                }
                            }
                            else if (recurrence is WeeklyRecurrence)
                            {
                                WeeklyRecurrence weeklyRecurrence = recurrence as WeeklyRecurrence;

                                object interval = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Interval");
                                if(interval != null)
                                {
                                    weeklyRecurrence.Interval = Tortaza.SettingsConverter.ConvertToNumber(interval);
                                }

                                object sunday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Sunday");
                                // A day is applied only when its element is present and converts
                                // to true. Nothing here clears a day, so days not set keep the
                                // state the new instance starts with.
                                if(sunday != null && Tortaza.SettingsConverter.ConvertToBool(sunday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Sunday);
                                }

                                object monday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Monday");
                                if(monday != null && Tortaza.SettingsConverter.ConvertToBool(monday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Monday);
                                }

                                object tuesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Tuesday");
                                if(tuesday != null && Tortaza.SettingsConverter.ConvertToBool(tuesday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Tuesday);
                                }

                                object wednesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Wednesday");
                                if(wednesday != null && Tortaza.SettingsConverter.ConvertToBool(wednesday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Wednesday);
                                }

                                object thursday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Thursday");
                                if(thursday != null && Tortaza.SettingsConverter.ConvertToBool(thursday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Thursday);
                                }

                                object friday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Friday");
                                if(friday != null && Tortaza.SettingsConverter.ConvertToBool(friday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Friday);
                                }

                                object saturday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Saturday");
                                if(saturday != null && Tortaza.SettingsConverter.ConvertToBool(saturday))
                                {
                                    weeklyRecurrence.SetRunsOnDay(Recurrence.Day.Saturday);
                                }
                            }
                            else if(recurrence is MonthlyByDateRecurrence)
                            {
                                MonthlyByDateRecurrence monthlyRecurrence = recurrence as MonthlyByDateRecurrence;

                                object interval = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Interval");
                                if(interval != null)
                                {
                                    monthlyRecurrence.Interval = Tortaza.SettingsConverter.ConvertToNumber(interval);
                                }

                                object dateNumber = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Date");
                                if(dateNumber != null)
                                {
                                    // The cast to short narrows the converted number. In C#'s
                                    // default unchecked context, a value outside the short range
                                    // wraps instead of throwing.
                                    monthlyRecurrence.Date = (short) Tortaza.SettingsConverter.ConvertToNumber(dateNumber);
                                }
                            }
                            else if(recurrence is MonthlyRecurrence)
                            {
                                MonthlyRecurrence monthlyRecurrence = recurrence as MonthlyRecurrence;

                                object interval = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Interval");
                                if(interval != null)
                                {
                                    monthlyRecurrence.Interval = Tortaza.SettingsConverter.ConvertToNumber(interval);
                                }

                                object number = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Number");
                                if(number != null)
                                {
                                    // The week number is matched by text. For example, text equal
                                    // to the converted WeekNumber.Third sets Third, and any
                                    // unrecognised text falls back to First. An absent Number
                                    // element leaves the property as the new instance has it.
                                    string weekNumberType = Tortaza.SettingsConverter.ConvertToString(number);

                                    if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.First))
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.First;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Second))
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.Second;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Third))
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.Third;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Fourth))
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.Fourth;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Last))
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.Last;
                                    }
                                    else
                                    {
                                        monthlyRecurrence.Number = Recurrence.WeekNumber.First;
                                    }
                                }

                                object sunday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Sunday");
                                if(sunday != null && Tortaza.SettingsConverter.ConvertToBool(sunday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Sunday);
                                }

                                object monday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Monday");
                                if(monday != null && Tortaza.SettingsConverter.ConvertToBool(monday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Monday);
                                }

                                object tuesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Tuesday");
                                if(tuesday != null && Tortaza.SettingsConverter.ConvertToBool(tuesday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Tuesday);
                                }

                                object wednesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Wednesday");
                                if(wednesday != null && Tortaza.SettingsConverter.ConvertToBool(wednesday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Wednesday);
                                }

                                object thursday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Thursday");
                                if(thursday != null && Tortaza.SettingsConverter.ConvertToBool(thursday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Thursday);
                                }

                                object friday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Friday");
                                if(friday != null && Tortaza.SettingsConverter.ConvertToBool(friday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Friday);
                                }

                                object saturday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Saturday");
                                if(saturday != null && Tortaza.SettingsConverter.ConvertToBool(saturday))
                                {
                                    monthlyRecurrence.SetRunsOnDay(Recurrence.Day.Saturday);
                                }
                            }
                            else if(recurrence is YearlyByDateRecurrence)
                            {
                                YearlyByDateRecurrence yearlyRecurrence = recurrence as YearlyByDateRecurrence;

                                object dateNumber = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Date");
                                if(dateNumber != null)
                                {
                                    // Date and Month are each narrowed to short separately, and
                                    // either may be missing without affecting the other.
                                    yearlyRecurrence.Date = (short) Tortaza.SettingsConverter.ConvertToNumber(dateNumber);
                                }

                                object month = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Month");
                                if(month != null)
                                {
                                    yearlyRecurrence.Month = (short) Tortaza.SettingsConverter.ConvertToNumber(month);
                                }
                            }
                            else if(recurrence is YearlyRecurrence)
                            {
                                YearlyRecurrence yearlyRecurrence = recurrence as YearlyRecurrence;

                                object number = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Number");
                                if(number != null)
                                {
                                    string weekNumberType = Tortaza.SettingsConverter.ConvertToString(number);

                                    if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.First))
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.First;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Second))
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.Second;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Third))
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.Third;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Fourth))
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.Fourth;
                                    }
                                    else if(weekNumberType == Tortaza.SettingsConverter.ConvertToString(Recurrence.WeekNumber.Last))
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.Last;
                                    }
                                    else
                                    {
                                        yearlyRecurrence.Number = Recurrence.WeekNumber.First;
                                    }
                                }

                                object month = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Month");
                                if(month != null)
                                {
                                    // Month is read here between Number and the day flags. The
                                    // order of reads does not matter, because each is looked up by
                                    // name.
                                    yearlyRecurrence.Month = (short) Tortaza.SettingsConverter.ConvertToNumber(month);
                                }

                                object sunday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Sunday");
                                if(sunday != null && Tortaza.SettingsConverter.ConvertToBool(sunday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Sunday);
                                }

                                object monday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Monday");
                                if(monday != null && Tortaza.SettingsConverter.ConvertToBool(monday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Monday);
                                }

                                object tuesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Tuesday");
                                if(tuesday != null && Tortaza.SettingsConverter.ConvertToBool(tuesday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Tuesday);
                                }

                                object wednesday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Wednesday");
                                if(wednesday != null && Tortaza.SettingsConverter.ConvertToBool(wednesday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Wednesday);
                                }

                                object thursday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Thursday");
                                if(thursday != null && Tortaza.SettingsConverter.ConvertToBool(thursday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Thursday);
                                }

                                object friday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Friday");
                                if(friday != null && Tortaza.SettingsConverter.ConvertToBool(friday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Friday);
                                }

                                object saturday = RetrieveCalendarElementFromValueHelper(recurrenceElement, "Saturday");
                                if(saturday != null && Tortaza.SettingsConverter.ConvertToBool(saturday))
                                {
                                    yearlyRecurrence.SetRunsOnDay(Recurrence.Day.Saturday);
                                }
                            }

                            // The recurrence is assigned only after all its fields are set.
                            appointment.Recurrence = recurrence;
                        }
                    }
                }

                //Optional Items
                XmlElement attachmentElement = appointmentElement.SelectSingleNode("Attachment") as XmlElement;
                // Attachment_item texts are gathered in document order. An Attachment element with
                // no items adds no field, mirroring the writer, which omits empty lists.
                if(attachmentElement != null)
                {
                    ArrayList attachments = new ArrayList();
                    foreach(XmlElement field in attachmentElement.SelectNodes("Attachment_item"))
                    {
                        attachments.Add(field.InnerText);
                    }
                    if(attachments.Count > 0)
                    {
                        appointment.AddField("Attachment", attachments);
                    }
                }

                XmlElement contactsElement = appointmentElement.SelectSingleNode("Contacts") as XmlElement;
                if(contactsElement != null)
                {
                    ArrayList contacts = new ArrayList();
                    foreach(XmlElement contact in contactsElement.SelectNodes("Contact"))
                    {
                        // Contact texts are stored as given, and the Type attribute written for
                        // each is not checked. The field is added only when at least one Contact
                        // exists.
                        contacts.Add(contact.InnerText);
                    }
                    if(contacts.Count > 0)
                    {
                        appointment.AddField("Contacts", contacts);
                    }
                }
                
                appointments.Add(appointment);
            }

            // ToArray with typeof(Appointment) creates an Appointment[] rather than object[],
            // which is what makes the cast valid.
            return (Appointment[]) appointments.ToArray(typeof(Appointment));
        }

        /// <summary>
        /// Copies the text of the first child with the given name into the appointment as a field
        /// of that name. When the child is absent, AddField is not called. An element present with
        /// empty text still adds an empty-string field, a case the writer never produces because it
        /// skips empty text.
        /// </summary>
        private static void RetrieveCalendarElementHelper(XmlElement parent, Appointment appointment, string elementName)
        {
            XmlElement field = parent.SelectSingleNode(elementName) as XmlElement;
            if(field != null)
            {
                appointment.AddField(elementName, field.InnerText);
            }
        }

        /// <summary>
        /// Returns the text of the first child with the given name, or null when there is none;
        /// every caller treats null as an absent value. The result is always a string or null,
        /// typed as object so it can be passed straight to the converter methods.
        /// </summary>
        private static object RetrieveCalendarElementFromValueHelper(XmlElement parent, string elementName)
        {
            XmlElement element = parent.SelectSingleNode(elementName) as XmlElement;

            if (element != null)
            {
                return element.InnerText;
            }

            return null;
        }
    }
}
