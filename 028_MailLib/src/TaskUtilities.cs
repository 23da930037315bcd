/*
 * Turns task objects into a custom XML layout and back. GenerateTaskXML reads Task objects from an
 * enumerator and writes one Task_item per task under an element named after the setting. Each item
 * holds simple fields, a Reminder list, an optional Recurrence block and optional Attachment and
 * Contacts lists. Two helpers write single elements and skip values that are null or convert to
 * empty text. ParseTaskXML rebuilds Task objects from each child of the given element, using two
 * helpers that read the first child element of a given name. The two sides share only element
 * names, so every name must match on both sides.
 */
namespace MailLib
{
	using System;
	using System.Reflection;
	using System.Xml;
	using System.Collections;
	using SettingsPackageLib;
	using Tortaza;

	/// <summary>
	/// <para>Common Task Utility Methods.</para>
	/// </summary>
	public sealed class TaskUtilities
	{
		/// <summary>Constructor private restricting direct instantiation.</summary>
		private TaskUtilities()
		{
		}

		/// <summary>
		/// <para>Generates custom XML for an task <see cref="Task"/>.</para>
		/// <para>Should be called within the <see cref="IPackageTransport.GenerateXML"/> function.</para>
		/// </summary>
		/// <param name="setting"><see cref="IPackageSetting"/> object used to store the transport XML in PIM.</param>
		/// <param name="tasks">Enumerator over <see cref="Task"/> objects.</param>
		/// <param name="parentElement">Parent <see cref="XmlElement"/> for the custom XML.</param>
		public static void GenerateTaskXML(IPackageSetting setting, IEnumerator tasks, XmlElement parentElement)
		{
			// Every new element must come from the parent's own document, since
			// XmlNode.AppendChild throws when a node belongs to a different XmlDocument.
			XmlDocument parentDocument = parentElement.OwnerDocument;
			// The container is named after the setting, so setting.Name must be a valid XML name
			// or CreateElement throws. Its Type attribute holds the name of KeyTree, the same
			// marker later put on the Reminder and Attachment list elements.
			XmlElement tasksElement = parentDocument.CreateElement(setting.Name);
			tasksElement.SetAttribute("Type", typeof(KeyTree).Name);
			// Appending the container before it is filled works because children added later still
			// appear under it.
			parentElement.AppendChild(tasksElement);
			// The enumerator is read forward from where it stands and is never reset, so a caller
			// passing a partly used enumerator gets only the remaining items; an empty one yields
			// an empty container.
			while( tasks.MoveNext() )
			{
				// Each item must be a Task or this cast throws InvalidCastException, and the XML
				// built so far stays attached to parentElement.
				Task task = (Task) tasks.Current;
				XmlElement taskElement = parentDocument.CreateElement("Task_item"/*MAGIC STRING*/);
				// The Name attribute repeats the Subject field as text; ParseTaskXML never reads
				// it and takes Subject from its own child element instead.
				taskElement.SetAttribute("Name"/*MAGIC STRING*/, SettingsConverter.ConvertToString(task.TaskField("Subject")));

				// The fifteen simple fields go through one helper, each becoming a child named
				// after the field with a Type attribute holding the value's runtime type name; a
				// missing field, or one that converts to empty text, leaves no element.
				// ParseTaskXML reads the same fifteen names back, so the two lists must stay in
				// step.
				CreateTaskElementHelper(taskElement, task, "Subject"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Body"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "DueDate"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "StartDate"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Status"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Priority"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "PercentComplete"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Private"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Categories"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "DateCompleted"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "TotalWork"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "ActualWork"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Milage"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "BillingInformation"/*MAGIC STRING*/);
				CreateTaskElementHelper(taskElement, task, "Companies"/*MAGIC STRING*/);

				// The Reminder list element is always written, even for a task with no reminders,
				// so parsing finds an empty list rather than none.
				XmlElement remindersElement = parentDocument.CreateElement("Reminder"/*MAGIC STRING*/);
				remindersElement.SetAttribute("Type", typeof(KeyTree).Name);
				taskElement.AppendChild(remindersElement);
				// Each reminder becomes a Reminder_item holding the common settings first, then
				// the extras of its subclass.
				foreach(Reminder reminder in task.Reminders)
				{
					XmlElement reminderElement = parentDocument.CreateElement("Reminder_item");
					// Type here is a child element holding the reminder kind, not the Type
					// attribute; ParseTaskXML compares its text with the converted ReminderType
					// values to pick which subclass to build.
					CreateTaskElementFromValueHelper(reminderElement, reminder.Type, "Type");
					CreateTaskElementFromValueHelper(reminderElement, reminder.Date, "ReminderDate");
					CreateTaskElementFromValueHelper(reminderElement, reminder.Minutes, "ReminderMinutes");
					CreateTaskElementFromValueHelper(reminderElement, reminder.RelativeToBeginTime, "ReminderRelativeToBeginTime");
					CreateTaskElementFromValueHelper(reminderElement, reminder.RepeatNumber, "ReminderRepeatNumber");
					CreateTaskElementFromValueHelper(reminderElement, reminder.RepeatMinutes, "ReminderRepeatMinutes");
					// At most one branch runs per reminder; a reminder that is none of the three
					// subclasses keeps only the common fields.
					if(reminder is AlertReminder)
					{
						AlertReminder alert = reminder as AlertReminder;
						// The message is written only when the flag is set; on parse the mere
						// presence of ReminderCustomMessage sets HasCustomMessage back to true.
						if(alert.HasCustomMessage)
						{
							CreateTaskElementFromValueHelper(reminderElement, alert.CustomMessage, "ReminderCustomMessage");						
						}
					}
					else if(reminder is SoundReminder)
					{
						SoundReminder sound = reminder as SoundReminder;
						// Same pattern as the alert message: the sound is written only when
						// HasCustomSound is set, and its presence restores the flag on parse.
						if(sound.HasCustomSound)
						{
							CreateTaskElementFromValueHelper(reminderElement, sound.CustomSound, "ReminderCustomSound");						
						}
					}
					else if(reminder is ProgramReminder)
					{
						ProgramReminder program = reminder as ProgramReminder;
						// Program and Arguments are written without a flag check, though the
						// helper still drops either one if it is null or converts to empty text.
						CreateTaskElementFromValueHelper(reminderElement, program.Program, "ReminderProgram");						
						CreateTaskElementFromValueHelper(reminderElement, program.Arguments, "ReminderArguments");						
					}
					remindersElement.AppendChild(reminderElement);
				}

				// A task without recurrence gets no Recurrence element, and ParseTaskXML then
				// never assigns Recurrence on the rebuilt task.
				if(task.Recurrence != null)
				{
					XmlElement recurrenceElement = parentDocument.CreateElement("Recurrence");
					// Type is required on the way back because ParseTaskXML uses it to choose the
					// recurrence class before reading anything else; without it the whole block is
					// ignored.
					CreateTaskElementFromValueHelper(recurrenceElement, task.Recurrence.Type, "Type");
					// MaxOccurrences is written only when it is 0 or greater: for example 5 is
					// written as a MaxOccurrences element, while -1 leaves none.
					if(task.Recurrence.MaxOccurrences > -1)
					{
						CreateTaskElementFromValueHelper(recurrenceElement, task.Recurrence.MaxOccurrences, "MaxOccurrences");						
					}
					// DateTime.MinValue is treated as having no end date and is left out; any
					// other date is stored.
					if(task.Recurrence.EndDate != DateTime.MinValue)
					{
						CreateTaskElementFromValueHelper(recurrenceElement, task.Recurrence.EndDate, "EndDate");						
					}
					// The type tests run in order and the first match wins, so only that branch's
					// fields are written. Regenerating kinds store just Interval, while weekly,
					// monthly and yearly kinds also write one true or false element per weekday.
					if(task.Recurrence is DailyRecurrence)
					{
						DailyRecurrence recurrence = task.Recurrence as DailyRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
					}
					else if(task.Recurrence is DailyRegenerateRecurrence)
					{
						DailyRegenerateRecurrence recurrence = task.Recurrence as DailyRegenerateRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
					}
					else if(task.Recurrence is WeeklyRecurrence)
					{
						WeeklyRecurrence recurrence = task.Recurrence as WeeklyRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
						// All seven days are written whether true or false, so ParseTaskXML finds
						// an explicit value for each day.
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
					}
					else if(task.Recurrence is WeeklyRegenerateRecurrence)
					{
						WeeklyRegenerateRecurrence recurrence = task.Recurrence as WeeklyRegenerateRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
					}
					else if(task.Recurrence is MonthlyByDateRecurrence)
					{
						// The by-date monthly kind stores a day number in Date instead of a week
						// number and weekday flags.
						MonthlyByDateRecurrence recurrence = task.Recurrence as MonthlyByDateRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Date, "Date");
					}
					else if(task.Recurrence is MonthlyRecurrence)
					{
						MonthlyRecurrence recurrence = task.Recurrence as MonthlyRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
						// Number is the week position, written through the converter as text and
						// matched back on parse against the converted WeekNumber values.
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Number, "Number");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
					}
					else if(task.Recurrence is MonthlyRegenerateRecurrence)
					{
						MonthlyRegenerateRecurrence recurrence = task.Recurrence as MonthlyRegenerateRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
					}
					else if(task.Recurrence is YearlyByDateRecurrence)
					{
						YearlyByDateRecurrence recurrence = task.Recurrence as YearlyByDateRecurrence;
						// Date together with Month fixes one day of the year; this branch writes
						// no Interval.
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Date, "Date");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Month, "Month");
					}
					else if(task.Recurrence is YearlyRecurrence)
					{
						YearlyRecurrence recurrence = task.Recurrence as YearlyRecurrence;
						// The yearly kind writes no Interval; it stores the week Number, the Month
						// and the seven weekday flags.
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Number, "Number");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Month, "Month");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Sunday), "Sunday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Monday), "Monday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Tuesday), "Tuesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Wednesday), "Wednesday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Thursday), "Thursday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Friday), "Friday");
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.GetRunsOnDay(Recurrence.Day.Saturday), "Saturday");
					}
					else if(task.Recurrence is YearlyRegenerateRecurrence)
					{
						YearlyRegenerateRecurrence recurrence = task.Recurrence as YearlyRegenerateRecurrence;
						CreateTaskElementFromValueHelper(recurrenceElement, recurrence.Interval, "Interval");
					}
					// The Recurrence element is appended only after all its children are built.
					taskElement.AppendChild(recurrenceElement);
				}

				// The field is read with as, so a value that is not an ArrayList is skipped as if
				// absent, and an empty list writes no Attachment element.
				ArrayList attachments = task.TaskField("Attachment"/*MAGIC STRING*/) as ArrayList;
				if (attachments != null && attachments.Count > 0)
				{
					XmlElement attachmentElements = parentDocument.CreateElement("Attachment"/*MAGIC STRING*/);
					attachmentElements.SetAttribute("Type"/*MAGIC STRING*/, typeof(KeyTree).Name);
					// Every item must be a string or the foreach cast throws; each becomes an
					// Attachment_item whose text ParseTaskXML reads back unchanged.
					foreach (string attachment in attachments)
					{
						CreateTaskElementFromValueHelper(attachmentElements, attachment, "Attachment_item");
					}
					taskElement.AppendChild(attachmentElements);
				}

				// Contacts is cast directly, so a non-null value that is not an ArrayList throws
				// InvalidCastException here.
				object obj = task.TaskField("Contacts"/*MAGIC STRING*/);
				if (obj != null)
				{
					ArrayList contacts = (ArrayList)obj;
					if (contacts.Count > 0)
					{
						// Unlike the other list elements, Contacts gets no Type attribute, and its
						// children are built by hand rather than through the helpers.
						XmlElement contactsElement = parentDocument.CreateElement("Contacts"/*MAGIC STRING*/);
					
						foreach (string contact in contacts)
						{
							// Empty contact strings are skipped, so a list holding only empty
							// strings still yields a Contacts element with no children, which
							// ParseTaskXML then treats as no contacts.
							if (contact.Length > 0)
							{
								XmlElement contactElement = parentDocument.CreateElement("Contact"/*MAGIC STRING*/);
								contactElement.SetAttribute("Type"/*MAGIC STRING*/, typeof(string).Name);
								// InnerText escapes markup characters, so a contact containing
								// angle brackets or ampersands is stored as text and read back as
								// the same string.
								contactElement.InnerText = contact;
								contactsElement.AppendChild(contactElement);
							}
						}
						taskElement.AppendChild(contactsElement);
					}
				}

				// The finished Task_item is appended last, once all its parts are in place.
				tasksElement.AppendChild(taskElement);
			}
		}

		/// <summary>Helper function to create a simple element from an TaskEditor's TaskField</summary>
		/// <param name="parent">Pointer to the parent XmlElement.</param>
		/// <param name="task">Pointer to the task to be converted.</param>
		/// <param name="elementName">Element name.</param>
		/// <returns>The newly created XmlElement.</returns>
		private static XmlElement CreateTaskElementHelper(XmlElement parent, Task task, string elementName)
		{
			// Returns the appended element, or null when nothing was written; the callers in this
			// class ignore the return value.
			object obj = task.TaskField(elementName);
			if (obj != null)
			{
				XmlElement element = parent.OwnerDocument.CreateElement(elementName);
				// The Type attribute records the runtime class name of the value, so an int gives
				// Int32; ParseTaskXML reads only the element text and never this attribute.
				element.SetAttribute("Type", obj.GetType().Name);
				string value = SettingsConverter.ConvertToString(obj);
				// An element whose value converts to empty text is created but never appended, so
				// it is simply dropped.
				if (value.Length > 0)
				{
					element.InnerText = value;
					parent.AppendChild(element);
					return element;
				}
			}
			return null;
		}

		/// <summary>Helper function to create a simple element from an object value</summary>
		/// <param name="parent">Pointer to the parent XmlElement.</param>
		/// <param name="theValue">Value to be added.</param>
		/// <param name="elementName">Element name.</param>
		/// <returns>The newly created XmlElement.</returns>
		private static XmlElement CreateTaskElementFromValueHelper(XmlElement parent, object theValue, string elementName)
		{
			// Same rules as CreateTaskElementHelper, but for a value already in hand instead of a
			// task field lookup; value types such as bool or int arrive boxed and so are never
			// null here, meaning a false flag is still written.
			if (theValue != null)
			{
				XmlElement element = parent.OwnerDocument.CreateElement(elementName);
				element.SetAttribute("Type", theValue.GetType().Name);
				string value = SettingsConverter.ConvertToString(theValue);
				if (value.Length > 0)
				{
					element.InnerText = value;
					parent.AppendChild(element);
					return element;
				}
			}
			return null;
		}

		/// <summary>
		/// <para>Parses custom XML in order to get an array of task <see cref="Task"/> objects.</para>
		/// <para>Should be called within the <see cref="IPackageTransport.ReceiveData"/> function.</para>
		/// </summary>
		/// <param name="setting"><see cref="IPackageSetting"/> object used to store the transport XML in PIM.</param>
		/// <param name="tasksElement">XmlElement containing the tasks.</param>
		/// <returns><see cref="Task"/> Array.</returns>
		public static Task[] ParseTaskXML(IPackageSetting setting, XmlElement tasksElement)
		{
			// Tasks are gathered in an untyped list and turned into a typed array at the end.
			ArrayList tempList = new ArrayList();
			// Every child node of tasksElement must be an element, since a text or comment child
			// makes the foreach cast throw InvalidCastException. The Name and Type attributes
			// written by GenerateTaskXML are never consulted.
			foreach (XmlElement taskElement in tasksElement.ChildNodes)
			{
				Task task = new Task();
				// Each simple field is copied as the raw element text, so values such as DueDate
				// come back as strings rather than the types they had when written; a missing
				// element adds no field.
				RetrieveTaskElementHelper(taskElement, task, "Subject"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Body"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "DueDate"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "StartDate"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Status"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Priority"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "PercentComplete"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Private"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Categories"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "DateCompleted"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "TotalWork"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "ActualWork"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Milage"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "BillingInformation"/*MAGIC STRING*/);
				RetrieveTaskElementHelper(taskElement, task, "Companies"/*MAGIC STRING*/);
				
				// SelectSingleNode with a bare name is an XPath child step, so only a direct child
				// named Reminder is found, and only the first if there are several.
				XmlElement remindersElement = taskElement.SelectSingleNode("Reminder"/*MAGIC STRING*/) as XmlElement;
				if(remindersElement != null)
				{
					// Only Reminder_item children are read, in document order; any other children
					// of the list are ignored.
					foreach(XmlElement reminderElement in remindersElement.SelectNodes("Reminder_item"))
					{
						Reminder reminder = null;
						// The Type text decides the subclass; text that matches none of the three
						// converted ReminderType values falls back to an AlertReminder.
						string type = SettingsConverter.ConvertToString(RetrieveTaskElementFromValueHelper(reminderElement, "Type"));
						if(type == SettingsConverter.ConvertToString(Reminder.ReminderType.Alert))
						{
							reminder = new AlertReminder();
						}
						else if(type == SettingsConverter.ConvertToString(Reminder.ReminderType.Sound))
						{
							reminder = new SoundReminder();
						}
						else if(type == SettingsConverter.ConvertToString(Reminder.ReminderType.RunAProgram))
						{
							reminder = new ProgramReminder();
						}
						else
						{
							reminder = new AlertReminder();
						}
						// Unlike the subclass extras below, these common fields go to the
						// converters with no presence check, so a missing element hands the
						// converter null.
						reminder.Date = SettingsConverter.ConvertToDateTime(RetrieveTaskElementFromValueHelper(reminderElement, "ReminderDate"));
						reminder.Minutes = SettingsConverter.ConvertToNumber(RetrieveTaskElementFromValueHelper(reminderElement, "ReminderMinutes"));
						reminder.RelativeToBeginTime = SettingsConverter.ConvertToBool(RetrieveTaskElementFromValueHelper(reminderElement, "ReminderRelativeToBeginTime"));
						reminder.RepeatNumber = SettingsConverter.ConvertToNumber(RetrieveTaskElementFromValueHelper(reminderElement, "ReminderRepeatNumber"));
						reminder.RepeatMinutes = SettingsConverter.ConvertToNumber(RetrieveTaskElementFromValueHelper(reminderElement, "ReminderRepeatMinutes"));
						// Subclass extras are read only when their element exists, so a reminder
						// without them keeps the values its constructor gave.
						if(reminder is AlertReminder)
						{
							AlertReminder alert = reminder as AlertReminder;
							object value = RetrieveTaskElementFromValueHelper(reminderElement, "ReminderCustomMessage");
							if(value != null)
							{
								// The element's presence alone sets the flag, matching
								// GenerateTaskXML, which writes the message only when the flag is
								// set.
								alert.HasCustomMessage = true;
								alert.CustomMessage = SettingsConverter.ConvertToString(value);								
							}
						}
						else if(reminder is SoundReminder)
						{
							SoundReminder sound = reminder as SoundReminder;
							object value = RetrieveTaskElementFromValueHelper(reminderElement, "ReminderCustomSound");
							if(value != null)
							{
								sound.HasCustomSound = true;
								sound.CustomSound = SettingsConverter.ConvertToString(value);								
							}
						}
						else if(reminder is ProgramReminder)
						{
							ProgramReminder program = reminder as ProgramReminder;
							object value = RetrieveTaskElementFromValueHelper(reminderElement, "ReminderProgram");
							if(value != null)
							{
								program.Program = SettingsConverter.ConvertToString(value);								
							}
							value = RetrieveTaskElementFromValueHelper(reminderElement, "ReminderArguments");
							if(value != null)
							{
								program.Arguments = SettingsConverter.ConvertToString(value);								
							}
						}
						// Reminders are added in document order, so they keep the order in which
						// they were written.
						task.Reminders.Add(reminder);
					}
				}

				// Recurrence is optional; when it is absent, or when its Type is missing or
				// unrecognised, task.Recurrence is never assigned.
				XmlElement recurrenceElement = taskElement.SelectSingleNode("Recurrence"/*MAGIC STRING*/) as XmlElement;
				if(recurrenceElement != null)
				{
					object value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Type");
					if(value != null)
					{
						string type = SettingsConverter.ConvertToString(value);
						Recurrence recurrence = null;
						// Each kind is matched by comparing the stored text with the converted
						// enum value, so the converter must turn a RecurrenceType into the same
						// text when reading as it did when writing.
						if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Daily))
						{
							recurrence = new DailyRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.DailyRegenerate))
						{
							recurrence = new DailyRegenerateRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Weekly))
						{
							recurrence = new WeeklyRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.WeeklyRegenerate))
						{
							recurrence = new WeeklyRegenerateRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Monthly))
						{
							recurrence = new MonthlyRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.MonthlyByDate))
						{
							recurrence = new MonthlyByDateRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.MonthlyRegenerate))
						{
							recurrence = new MonthlyRegenerateRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.Yearly))
						{
							recurrence = new YearlyRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.YearlyByDate))
						{
							recurrence = new YearlyByDateRecurrence();
						}
						else if(type == SettingsConverter.ConvertToString(Recurrence.RecurrenceType.YearlyRegenerate))
						{
							recurrence = new YearlyRegenerateRecurrence();
						}
						// An unrecognised type leaves recurrence null and the rest of the block is
						// skipped.
						if(recurrence != null)
						{
							// MaxOccurrences and EndDate are set only when present, mirroring the
							// writer, which omits -1 and DateTime.MinValue; in those cases the new
							// object's own defaults stand.
							value = RetrieveTaskElementFromValueHelper(recurrenceElement, "MaxOccurrences");
							if(value != null)
							{
								recurrence.MaxOccurrences = SettingsConverter.ConvertToNumber(value);
							}
							value = RetrieveTaskElementFromValueHelper(recurrenceElement, "EndDate");
							if(value != null)
							{
								recurrence.EndDate = SettingsConverter.ConvertToDateTime(value);
							}
							// The first matching type test wins, in the same order as in
							// GenerateTaskXML.
							if(recurrence is DailyRecurrence)
							{
								DailyRecurrence recurrenceType = recurrence as DailyRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is DailyRegenerateRecurrence)
							{
								DailyRegenerateRecurrence recurrenceType = recurrence as DailyRegenerateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is WeeklyRecurrence)
							{
								WeeklyRecurrence recurrenceType = recurrence as WeeklyRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
								// A day is switched on only when its element exists and converts
								// to true; a false or missing day never calls SetRunsOnDay, so the
								// day stays as the new object has it.
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Sunday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Sunday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Monday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Monday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Tuesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Tuesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Wednesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Wednesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Thursday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Thursday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Friday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Friday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Saturday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Saturday);
								}
							}
							else if(recurrence is WeeklyRegenerateRecurrence)
							{
								WeeklyRegenerateRecurrence recurrenceType = recurrence as WeeklyRegenerateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is MonthlyByDateRecurrence)
							{
								MonthlyByDateRecurrence recurrenceType = recurrence as MonthlyByDateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Date");
								if(value != null)
								{
									// The converted number is narrowed to short by an explicit
									// cast before it is assigned to Date.
									recurrenceType.Date = (short) SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is MonthlyRecurrence)
							{
								MonthlyRecurrence recurrenceType = recurrence as MonthlyRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Number");
								if(value != null)
								{
									// The week Number is matched as text against each converted
									// WeekNumber value; text that matches none of them falls back
									// to First, while a missing element leaves Number untouched.
									string number = SettingsConverter.ConvertToString(value);
									if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.First))
									{
										recurrenceType.Number = Recurrence.WeekNumber.First;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Second))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Second;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Third))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Third;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Fourth))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Fourth;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Last))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Last;
									}
									else
									{
										recurrenceType.Number = Recurrence.WeekNumber.First;
									}
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Sunday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Sunday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Monday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Monday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Tuesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Tuesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Wednesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Wednesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Thursday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Thursday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Friday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Friday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Saturday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Saturday);
								}
							}
							else if(recurrence is MonthlyRegenerateRecurrence)
							{
								MonthlyRegenerateRecurrence recurrenceType = recurrence as MonthlyRegenerateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is YearlyByDateRecurrence)
							{
								YearlyByDateRecurrence recurrenceType = recurrence as YearlyByDateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Date");
								if(value != null)
								{
									recurrenceType.Date = (short) SettingsConverter.ConvertToNumber(value);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Month");
								if(value != null)
								{
									// Month is narrowed to short the same way as Date.
									recurrenceType.Month = (short) SettingsConverter.ConvertToNumber(value);
								}
							}
							else if(recurrence is YearlyRecurrence)
							{
								YearlyRecurrence recurrenceType = recurrence as YearlyRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Number");
								if(value != null)
								{
									string number = SettingsConverter.ConvertToString(value);
									if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.First))
									{
										recurrenceType.Number = Recurrence.WeekNumber.First;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Second))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Second;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Third))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Third;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Fourth))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Fourth;
									}
									else if(number == SettingsConverter.ConvertToString(Recurrence.WeekNumber.Last))
									{
										recurrenceType.Number = Recurrence.WeekNumber.Last;
									}
									else
									{
										recurrenceType.Number = Recurrence.WeekNumber.First;
									}
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Month");
								if(value != null)
								{
									recurrenceType.Month = (short) SettingsConverter.ConvertToNumber(value);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Sunday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Sunday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Monday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Monday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Tuesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Tuesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Wednesday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Wednesday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Thursday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Thursday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Friday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Friday);
								}
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Saturday");
								if(value != null && SettingsConverter.ConvertToBool(value))
								{
									recurrenceType.SetRunsOnDay(Recurrence.Day.Saturday);
								}
							}
							else if(recurrence is YearlyRegenerateRecurrence)
							{
								YearlyRegenerateRecurrence recurrenceType = recurrence as YearlyRegenerateRecurrence;
								value = RetrieveTaskElementFromValueHelper(recurrenceElement, "Interval");
								if(value != null)
								{
									recurrenceType.Interval = SettingsConverter.ConvertToNumber(value);
								}
							}

							// The recurrence is attached only after all its fields are filled in.
							task.Recurrence = recurrence;
						}
					}
				}

				// Attachment_item texts are collected in order; an Attachment element with no
				// items adds no field, matching GenerateTaskXML, which writes no element for an
				// empty list.
				XmlElement attachmentElements = taskElement.SelectSingleNode("Attachment"/*MAGIC STRING*/) as XmlElement;
				if (attachmentElements != null)
				{
					ArrayList attachments = new ArrayList();
					foreach (XmlElement attachmentElement in attachmentElements.SelectNodes("Attachment_item"/*MAGIC STRING*/))
					{
						attachments.Add(attachmentElement.InnerText);
					}
					if (attachments.Count > 0)
					{
						// The list is stored as an ArrayList of strings, the same shape
						// GenerateTaskXML expects when it reads the field with as ArrayList.
						task.AddField("Attachment"/*MAGIC STRING*/, attachments);
					}
				}

				// Contacts are read the same way; a Contacts element left without children on
				// writing adds no field here.
				XmlElement contactsElement = taskElement.SelectSingleNode("Contacts"/*MAGIC STRING*/) as XmlElement;
				if (contactsElement != null)
				{
					ArrayList contacts = new ArrayList();
					foreach (XmlElement contactElement in contactsElement.SelectNodes("Contact"/*MAGIC STRING*/))
					{
						contacts.Add(contactElement.InnerText);
					}
					if (contacts.Count > 0)
					{
						task.AddField("Contacts"/*MAGIC STRING*/, contacts);
					}
				}

				tempList.Add(task);
			}
			// ToArray with typeof(Task) builds a Task[] rather than an object[]; an element with
			// no children returns an empty array.
			return (Task[]) tempList.ToArray(typeof(Task));
		}

		/// <summary>Helper function to retrieve a simple element and assign its value to an <see cref="Task"/>.</summary>
		/// <param name="parent">Parent XmlElement.</param>
		/// <param name="task"><see cref="Task"/> to be created.</param>
		/// <param name="elementName">Element in the parent <see cref="XmlElement"/> that contains a value.</param>
		private static void RetrieveTaskElementHelper(XmlElement parent, Task task, string elementName)
		{
			// Only the first direct child with this name is read; its text is stored as a string
			// field even if the writer recorded another type in its Type attribute.
			XmlElement element = parent.SelectSingleNode(elementName) as XmlElement;
			if (element != null)
			{
				task.AddField(elementName, element.InnerText);
			}
		}

		/// <summary>Helper function to retrieve a specific element from a parent element.</summary>
		/// <param name="parent">Parent XmlElement.</param>
		/// <param name="elementName">Element in the parent <see cref="XmlElement"/> that contains a value.</param>
		private static object RetrieveTaskElementFromValueHelper(XmlElement parent, string elementName)
		{
			// Returns the element's text as a string, or null when there is no such child; callers
			// use null to mean the value was not stored.
			XmlElement element = parent.SelectSingleNode(elementName) as XmlElement;
			if (element != null)
			{
				return element.InnerText;
			}
			return null;
		}

	}
}
