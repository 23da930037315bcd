/*
 * Reads every task item from the Outlook stores and converts each one into a MailLib.Task, with
 * its fields, recurrence, reminders and attachment paths. The constructor does all the work at
 * once: ExtractTasks picks which top-level stores to scan, and RecurseExtractTasks walks their
 * folder trees and converts items in task folders. Sound files and attachment paths found on the
 * way are registered with the shared package through AddSettingFile. Callers then read the results
 * through the Tasks enumerator. A failing item or folder is logged and skipped, so one bad entry
 * does not stop the rest.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

using Outlook;

using Tortaza;

namespace OutlookPlugin
{
	/// <summary>
	/// OutlookTasks is a container class to retrieve all Outlook Tasks
	/// </summary>
	public class OutlookTasks
	{
		/// <summary>
		/// Holds the converted MailLib.Task objects. It is filled only during construction.
		/// </summary>
		private ArrayList m_tasks = null;
		/// <summary>
		/// Receives every reminder sound file and attachment path found on a task.
		/// </summary>
		private Progression.PlatformNeutralPackage m_pnp = null;
		private bool m_includeExchange;

		/// <summary>
		/// The object is fully populated when the constructor returns, so constructing it can take
		/// as long as a full walk of the selected stores.
		/// </summary>
		public OutlookTasks(Progression.PlatformNeutralPackage pnp, bool includeExchange) 
		{
			m_pnp = pnp;
			m_includeExchange = includeExchange;

			m_tasks = new ArrayList();

			ExtractTasks();
		}

		/// <summary>
		/// Each read returns a new enumerator over the tasks gathered during construction.
		/// </summary>
		public IEnumerator Tasks
		{
			get
			{
				return m_tasks.GetEnumerator();
			}
		}

		private void ExtractTasks()
		{
			Folders folders = OutlookAccounts.OutlookNameSpace.Folders;

			// GetFirst and GetNext must be called on the same Folders object, because that object
			// keeps the position of the walk.
			MAPIFolder mapiFolder = folders.GetFirst();
			while (mapiFolder != null)
			{
				try
				{
					// POP stores are always scanned, and Exchange stores only when includeExchange
					// was true; any other store type is skipped. A COMException on one store is
					// swallowed, and GetNext sits outside the try, so the walk still moves on to
					// the next store.
					if (OutlookAccounts.DetermineMAPIFolderType(mapiFolder.EntryID)
						      == OutlookAccounts.MAPIFolderType.POP || 
					    (m_includeExchange && OutlookAccounts.DetermineMAPIFolderType(mapiFolder.EntryID)
					      == OutlookAccounts.MAPIFolderType.Exchange))
					{
						RecurseExtractTasks(mapiFolder, mapiFolder.Name);
					}
				}
				catch (COMException)
				{
				}
				mapiFolder = folders.GetNext();
			}
		}

		private void RecurseExtractTasks(MAPIFolder mapiFolder, string parentFolderStructure)
		{
			// The path grows one level per call. For example, "Mailbox" becomes "Mailbox/" and
			// then "Mailbox/Tasks" for the child.
			if (parentFolderStructure.Length != 0)
			{
				parentFolderStructure += "/";
			}

			// Recurse through sub folders
			Folders folders = mapiFolder.Folders;
			// Items are read only from child folders, so the folder passed in is walked for its
			// children but its own items are not read here.
			if (folders.Count > 0)
			{
				MAPIFolder childFolder = folders.GetFirst();
				while (childFolder != null)
				{
					// First check if the folder is the correct type, only then get first object
					try
					{
						// Only folders whose default item type is task have their items read.
						// Subfolders are still visited below whatever the folder's type.
						if (childFolder.DefaultItemType == OlItemType.olTaskItem)
						{
							Items items = childFolder.Items;
							object item = items.GetFirst();
							
							while (item != null)
							{
								try
								{
									// Has to use reflection to get access to Class
									Type type = item.GetType();

									// The item is held as object, so Class is read by late
									// binding. An item is converted only if Class is olTask and
									// the cast to TaskItem also succeeds; anything else is passed
									// over without a log entry.
									OlObjectClass olObjectClass = (OlObjectClass)type.InvokeMember("Class", BindingFlags.Public|BindingFlags.Instance|BindingFlags.GetField|BindingFlags.GetProperty, null, item, null);
									
									TaskItem outlookTask = item as TaskItem;

									if (olObjectClass == OlObjectClass.olTask && outlookTask != null)
									{
										// Body, Contacts and Attachments are read through this
										// wrapper around the same Outlook item, not directly from
										// the TaskItem.
										Redemption.SafeTaskItem redemptionTask = new Redemption.SafeTaskItemClass();
										redemptionTask.Item = outlookTask;

										// create task
										MailLib.Task task = new MailLib.Task();
										task.AddField("Subject", outlookTask.Subject);
										
										// A date is added only if its year is before 4501; later
										// dates are left out, and the task then has no StartDate
										// field.
										if (outlookTask.StartDate.Year < 4501)
										{
											task.AddField("StartDate", outlookTask.StartDate);
										}

										if (outlookTask.DueDate.Year < 4501)
										{
											task.AddField("DueDate", outlookTask.DueDate);
										}

										task.AddField("Body", redemptionTask.Body);
										task.AddField("PercentComplete", outlookTask.PercentComplete);

										// The field is added only when the array is not empty.
										// Blank names are dropped, so if every name is blank the
										// list can still end up empty.
										Array contacts = (Array)redemptionTask.Contacts;
										if (contacts.Length > 0) 
										{
											ArrayList contactList = new ArrayList();
											foreach (string contact in contacts)
											{
												if (contact.Length > 0)
												{
													contactList.Add(contact);
												}
											}
											task.AddField("Contacts", contactList);
										}

										task.AddField("Categories", outlookTask.Categories);
										
										if (outlookTask.DateCompleted.Year < 4501)
										{
											task.AddField("DateCompleted", outlookTask.DateCompleted);
										}

										task.AddField("TotalWork", outlookTask.TotalWork);
										task.AddField("ActualWork", outlookTask.ActualWork);
										task.AddField("Milage", outlookTask.Mileage);
										task.AddField("BillingInformation", outlookTask.BillingInformation);
										task.AddField("Companies", outlookTask.Companies);

										// No default branch: a status outside these five cases
										// adds no Status field.
										switch (outlookTask.Status)
										{
											case OlTaskStatus.olTaskComplete:
												task.AddField("Status", MailLib.Task.Status.Completed);
												break;
											case OlTaskStatus.olTaskDeferred:
												task.AddField("Status", MailLib.Task.Status.Deferred);
												break;
											case OlTaskStatus.olTaskInProgress:
												task.AddField("Status", MailLib.Task.Status.InProgress);
												break;
											case OlTaskStatus.olTaskNotStarted:
												task.AddField("Status", MailLib.Task.Status.NotStarted);
												break;
											case OlTaskStatus.olTaskWaiting:
												task.AddField("Status", MailLib.Task.Status.Waiting);
												break;
										}

										// Only private and normal sensitivity set Private; any
										// other sensitivity adds no Private field.
										switch (outlookTask.Sensitivity)
										{
											case OlSensitivity.olPrivate:
												task.AddField("Private", true);
												break;
											case OlSensitivity.olNormal:
												task.AddField("Private", false);
												break;
										}

										// An unmatched importance falls back to Normal, so
										// Priority is always set.
										switch (outlookTask.Importance)
										{
											case OlImportance.olImportanceHigh:
												task.AddField("Priority", MailLib.Task.Priority.High);
												break;
											case OlImportance.olImportanceNormal:
												task.AddField("Priority", MailLib.Task.Priority.Normal);
												break;
											case OlImportance.olImportanceLow:
												task.AddField("Priority", MailLib.Task.Priority.Low);
												break;
											default:
												task.AddField("Priority", MailLib.Task.Priority.Normal);
												break;
										}

										if (outlookTask.IsRecurring)
										{
											RecurrencePattern pattern = outlookTask.GetRecurrencePattern();

											MailLib.Recurrence recurrence = null;

											// A recurrence type not matched below leaves
											// recurrence null, and the task then gets a null
											// Recurrence.
											switch (pattern.RecurrenceType)
											{
												case OlRecurrenceType.olRecursDaily:
													if (pattern.Regenerate)
													{
														recurrence = new MailLib.DailyRegenerateRecurrence();
														recurrence.Interval = pattern.Interval;
													}
													else
													{
														if (pattern.Interval == 0)
														{
															// Daily recurrence and interval == 0 => weekly every weekday
															recurrence = new MailLib.WeeklyRecurrence();
															recurrence.Interval = 1;
															(recurrence as MailLib.WeeklyRecurrence).DaysOfWeek = 
																new bool[] {false, true, true, true, true, true, false};
														}
														else
														{
															recurrence = new MailLib.DailyRecurrence();
															recurrence.Interval = pattern.Interval;
														}
													}
													break;
												case OlRecurrenceType.olRecursWeekly:
													if (pattern.Regenerate)
													{
														recurrence = new MailLib.WeeklyRegenerateRecurrence();
														recurrence.Interval = pattern.Interval;
													}
													else
													{
														// Index 0 is Sunday and index 6 is Saturday. For
														// example, a mask with only the Monday and Friday
														// bits gives
														// {false,true,false,false,false,true,false}. An
														// Interval of 0 is raised to 1.
														recurrence = new MailLib.WeeklyRecurrence();
														recurrence.Interval = pattern.Interval;
														if (recurrence.Interval == 0)
														{
															recurrence.Interval = 1;
														}
														(recurrence as MailLib.WeeklyRecurrence).DaysOfWeek = new bool[7] 
															{((pattern.DayOfWeekMask & OlDaysOfWeek.olSunday) > 0), 
															((pattern.DayOfWeekMask & OlDaysOfWeek.olMonday) > 0),
															((pattern.DayOfWeekMask & OlDaysOfWeek.olTuesday) > 0),
															((pattern.DayOfWeekMask & OlDaysOfWeek.olWednesday) > 0),
															((pattern.DayOfWeekMask & OlDaysOfWeek.olThursday) > 0),
															((pattern.DayOfWeekMask & OlDaysOfWeek.olFriday) > 0),
															((pattern.DayOfWeekMask & OlDaysOfWeek.olSaturday) > 0)};
													}
													break;
												case OlRecurrenceType.olRecursMonthly:
													if (pattern.Regenerate)
													{
														recurrence = new MailLib.MonthlyRegenerateRecurrence();
														recurrence.Interval = pattern.Interval;
													}
													else
													{
														// The day of the month is stored as the Date, cast
														// to short.
														recurrence = new MailLib.MonthlyByDateRecurrence();
														recurrence.Interval = pattern.Interval;
														(recurrence as MailLib.MonthlyByDateRecurrence).Date = (short)pattern.DayOfMonth;
													}
													break;
												// The weekday array is built from the mask in the
												// same way as the weekly case; Instance is cast
												// straight to WeekNumber.
												case OlRecurrenceType.olRecursMonthNth:
													recurrence = new MailLib.MonthlyRecurrence();
													recurrence.Interval = pattern.Interval;
													(recurrence as MailLib.MonthlyRecurrence).DaysOfWeek = 
														new bool[7] {((pattern.DayOfWeekMask & OlDaysOfWeek.olSunday) > 0), 
														((pattern.DayOfWeekMask & OlDaysOfWeek.olMonday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olTuesday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olWednesday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olThursday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olFriday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olSaturday) > 0)};
													(recurrence as MailLib.MonthlyRecurrence).Number = (MailLib.Recurrence.WeekNumber)pattern.Instance;
													break;
												case OlRecurrenceType.olRecursYearly:
													if (pattern.Regenerate)
													{
														recurrence = new MailLib.YearlyRegenerateRecurrence();
														recurrence.Interval = pattern.Interval;
													}
													else
													{
														recurrence = new MailLib.YearlyByDateRecurrence();
														recurrence.Interval = pattern.Interval;
														(recurrence as MailLib.YearlyByDateRecurrence).Date = (short)pattern.DayOfMonth;
														(recurrence as MailLib.YearlyByDateRecurrence).Month = (short)pattern.MonthOfYear;
													}
													break;
												// This is the monthly Nth case with a Month added
												// from MonthOfYear.
												case OlRecurrenceType.olRecursYearNth:
													recurrence = new MailLib.YearlyRecurrence();
													recurrence.Interval = pattern.Interval;
													(recurrence as MailLib.YearlyRecurrence).DaysOfWeek = 
														new bool[7] {((pattern.DayOfWeekMask & OlDaysOfWeek.olSunday) > 0), 
														((pattern.DayOfWeekMask & OlDaysOfWeek.olMonday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olTuesday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olWednesday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olThursday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olFriday) > 0),
														((pattern.DayOfWeekMask & OlDaysOfWeek.olSaturday) > 0)};
													(recurrence as MailLib.YearlyRecurrence).Number = (MailLib.Recurrence.WeekNumber)pattern.Instance;
													(recurrence as MailLib.YearlyRecurrence).Month = (short)pattern.MonthOfYear;
													break;
											}

											if (recurrence != null)
											{
												recurrence.StartDate = pattern.PatternStartDate;

												// EndDate and MaxOccurrences are set together, and
												// only when the pattern has an end.
												if (!pattern.NoEndDate)
												{
													recurrence.EndDate = pattern.PatternEndDate;
													recurrence.MaxOccurrences = pattern.Occurrences;
												}

											}

											task.Recurrence = recurrence;
										}

										// Reminder times are converted to UTC. Each reminder is
										// given an absolute time, with RelativeToBeginTime set to
										// false.
										if (outlookTask.ReminderSet)
										{
											MailLib.AlertReminder alertReminder = new MailLib.AlertReminder();
											alertReminder.Date = outlookTask.ReminderTime.ToUniversalTime();
											alertReminder.RelativeToBeginTime = false;
											task.Reminders.Add(alertReminder);

											// task.ReminderSoundFile specified?
											if (outlookTask.ReminderPlaySound && outlookTask.ReminderSoundFile == null)
											{
												// new add a default reminder
												MailLib.SoundReminder soundReminder = new MailLib.SoundReminder();
												soundReminder.Date = outlookTask.ReminderTime.ToUniversalTime();
												soundReminder.RelativeToBeginTime = false;
												soundReminder.HasCustomSound = false;

												task.Reminders.Add(soundReminder);
											}
											// task.ReminderPlaySound
											else if (outlookTask.ReminderPlaySound)
											{
												MailLib.SoundReminder soundReminder = new MailLib.SoundReminder();
												soundReminder.Date = outlookTask.ReminderTime.ToUniversalTime();
												soundReminder.RelativeToBeginTime = false;
												soundReminder.HasCustomSound = true;

												// The case-corrected path is written back onto the
												// Outlook item's ReminderSoundFile before it is
												// registered and stored on the reminder.
												outlookTask.ReminderSoundFile = PathEx.GetCorrectCaseForPath(outlookTask.ReminderSoundFile);
												m_pnp.AddSettingFile(outlookTask.ReminderSoundFile);
												soundReminder.CustomSound = outlookTask.ReminderSoundFile;

												task.Reminders.Add(soundReminder);
											}
										}

										// Attachments
										ArrayList attachmentPaths = new ArrayList();
										// An attachment that already has a PathName uses that path
										// as it is. Otherwise it is saved to the temp folder under
										// its FileName, or under a new temp file name, and marked
										// for deletion.
										foreach (Redemption.Attachment attachment in redemptionTask.Attachments)
										{
											bool deleteTempFile = false;
											string attachmentPath;
											if (attachment.PathName != null)
											{
												attachmentPath = attachment.PathName;
											}
											else
											{
												if (attachment.FileName != null)
												{
													attachmentPath = 
														PathEx.Combine(PathEx.GetTempPath(), attachment.FileName);
												}
												else
												{
													attachmentPath = PathEx.GetTempFileName();
												}
												deleteTempFile = true;
												attachment.SaveAsFile(attachmentPath);
											}
											// A path is registered and listed only if a file
											// exists there, so an attachment whose save produced
											// no file is silently left out.
											if (FileEx.Exists(attachmentPath))
											{
												attachmentPath = PathEx.GetCorrectCaseForPath(attachmentPath);
												m_pnp.AddSettingFile(attachmentPath);
												attachmentPaths.Add(attachmentPath);
												if (deleteTempFile)
												{
													// The temporary copy is deleted after its path has
													// been registered and added to the list; files from
													// PathName are never deleted.
													FileEx.Delete(attachmentPath);
												}
											}
										}
										// Attachment is added only when at least one path
										// survived, so a task with no usable attachments has no
										// Attachment field.
										if (attachmentPaths.Count > 0)
										{
											task.AddField("Attachment", attachmentPaths);
										}

										// A task is stored only after every step above has
										// succeeded; an exception anywhere drops the whole item.
										m_tasks.Add(task);
									}
								}
								catch (System.Threading.ThreadAbortException)
								{
									throw;
								}
								catch (Exception exc)
								{
									// The subject is fetched again by late binding for the log
									// message. If that also fails, the title stays empty and the
									// error is still logged. ThreadAbortException is always
									// rethrown, never logged.
									string title = string.Empty;
									try
									{
										// Has to use reflection to get access to Subject
										Type type = item.GetType();
	
										title = (string)type.InvokeMember("Subject", BindingFlags.Public|BindingFlags.Instance|BindingFlags.GetField|BindingFlags.GetProperty, null, item, null);
									}
									catch (System.Threading.ThreadAbortException)
									{
										throw;
									}
									catch
									{
									}
									// The message format is taken from the ErrorStoringTask
									// resource and filled with the title, the folder name and the
									// exception text.
									Resources resources = new Resources("OutlookPlugin.MyResources", this.GetType().Assembly);
									string message = String.Format(resources.GetString("ErrorStoringTask"), 
										title, childFolder.Name, exc.Message);
									Log.Instance.LogItem(message, Log.LogLevel.Error);
								}
								// GetNext is called outside the per-item try, so the walk moves on
								// even after a failed item.
								item = items.GetNext();
							}
						}

						// Recursion only happens when the child has subfolders. The path passed
						// down is this level's prefix plus the child's name.
						if (childFolder.Folders.Count > 0)
						{
							RecurseExtractTasks(childFolder, parentFolderStructure + childFolder.Name);
						}
					}
					catch (System.Threading.ThreadAbortException)
					{
						throw;
					}
					catch (Exception exc)
					{
						// An error anywhere in a folder, including in its recursion, ends work on
						// that folder and is logged under the folder's name, or under an empty
						// name if even the name cannot be read.
						string name = string.Empty;
						try
						{
							name = childFolder.Name;
						}
						catch (System.Threading.ThreadAbortException)
						{
							throw;
						}
						catch
						{
						}
						Resources resources = new Resources("OutlookPlugin.MyResources", this.GetType().Assembly);
						string message = String.Format(resources.GetString("ErrorStoringFolder"), 
							name, exc.Message);
						Log.Instance.LogItem(message, Log.LogLevel.Error);
					}
					// GetNext is called outside the folder try, so the remaining sibling folders
					// are still visited after a failure.
					childFolder = folders.GetNext();
				}
			}
		}
	}
}
