using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using MailLib;
using Xunit;

namespace BackEnd.Tests.Outlook
{
	/// <summary>
	/// The Outlook package through the launcher: Outlook (found through App Paths) keeps its stores in
	/// the Outlook stand-in's file under the home's application data; --store writes the POP store's
	/// tasks as MailLib task XML.
	/// </summary>
	public class OutlookTests : IDisposable
	{
		readonly Engine.EngineTests m_engine = new Engine.EngineTests();

		public void Dispose()
		{
			m_engine.Dispose();
		}

		static void Write(string path, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		[Fact]
		public void StoreKeepsThePopStoresTasks()
		{
			string home = m_engine.Install(m_engine.Dir("home"), "outlook.exe"), output;
			// Two stores are given: the Personal Folders one (mspst.dll) and a mailbox
			// (emsmdb.dll). Only the first one's tasks are expected back, so "On the server" must
			// not appear.
			Write(Path.Combine(home, ".config/Microsoft/Outlook/Outlook.StandIn.xml"), "<Outlook>" +
				"<Store Name=\"Personal Folders\" Provider=\"mspst.dll\"><Folder Name=\"Tasks\" DefaultItemType=\"olTaskItem\">" +
				"<Item Subject=\"Water the plants\" StartDate=\"2024-03-04T00:00:00\" DueDate=\"2024-03-04T00:00:00\" Status=\"olTaskNotStarted\">" +
				"<Recurrence RecurrenceType=\"olRecursWeekly\" Interval=\"2\" DayOfWeekMask=\"olMonday, olThursday\" PatternStartDate=\"2024-03-04T00:00:00\"" +
				" PatternEndDate=\"2024-06-27T00:00:00\" Occurrences=\"8\" /></Item>" +
				"<Item Subject=\"File the report\" StartDate=\"2024-03-01T00:00:00\" DueDate=\"2024-03-08T00:00:00\" Status=\"olTaskInProgress\"" +
				" ReminderSet=\"true\" ReminderTime=\"2024-03-07T09:30:00\" ReminderPlaySound=\"false\" /></Folder></Store>" +
				"<Store Name=\"Mailbox - Ann\" Provider=\"emsmdb.dll\"><Folder Name=\"Tasks\" DefaultItemType=\"olTaskItem\"><Item Subject=\"On the server\" />" +
				"</Folder></Store></Outlook>");

			string template = Path.Combine(m_engine.Dir("t"), "template.xml"), pnp = Path.Combine(m_engine.Dir("t"), "o.pnp");
			File.WriteAllText(template, "<Template><Version>1.0</Version><Users><User Name=\"*\"><Migrate>true</Migrate></User></Users><Packages>" +
				"<Package Name=\"Application\"><Package Name=\"Office\"><Package Name=\"Microsoft Outlook\"><Migrate>true</Migrate></Package></Package></Package></Packages></Template>");
			// The launcher's output is the failure message, so a non-zero exit shows why it
			// failed.
			Assert.True(m_engine.Run(home, out output, "--store", "--file=" + pnp, "--template=" + template) == 0, output);

			XmlDocument doc = new XmlDocument();
			// The stored file is a zip, and the Office package's XML is the entry whose name ends
			// in "/Office.xml".
			using (ZipArchive zip = ZipFile.OpenRead(pnp))
			using (Stream stream = zip.Entries.First(e => e.FullName.EndsWith("/Office.xml")).Open())
				doc.Load(stream);
			Task[] tasks = TaskUtilities.ParseTaskXML(null, (XmlElement)doc.SelectSingleNode("/Office/MicrosoftOutlook/Tasks"));

			Assert.Equal(new[] { "Water the plants", "File the report" }, tasks.Select(t => t.TaskField("Subject")));
			Assert.Equal("2024-03-04T00:00:00", tasks[0].TaskField("DueDate"));
			Assert.Equal("NotStarted", tasks[0].TaskField("Status"));
			WeeklyRecurrence weekly = Assert.IsType<WeeklyRecurrence>(tasks[0].Recurrence);
			Assert.Equal(2, weekly.Interval);
			Assert.Equal(8, weekly.MaxOccurrences);
			// Both limits of the pattern survive: the eight occurrences and the pattern's end
			// date.
			Assert.Equal(new DateTime(2024, 6, 27), weekly.EndDate);
			Assert.True(weekly.GetRunsOnDay(Recurrence.Day.Monday) && weekly.GetRunsOnDay(Recurrence.Day.Thursday));
			Assert.False(weekly.GetRunsOnDay(Recurrence.Day.Sunday) || weekly.GetRunsOnDay(Recurrence.Day.Tuesday));
			// The task has no ReminderSet, so it gets no reminder.
			Assert.Empty(tasks[0].Reminders);

			Assert.Equal("2024-03-01T00:00:00", tasks[1].TaskField("StartDate"));
			Assert.Equal("InProgress", tasks[1].TaskField("Status"));
			Assert.Null(tasks[1].Recurrence);
			// no sound: the reminder plays none
			Reminder reminder = Assert.IsType<AlertReminder>(Assert.Single(tasks[1].Reminders));
			// ReminderTime is read as local time, and the reminder holds it in UTC.
			Assert.Equal(new DateTime(2024, 3, 7, 9, 30, 0).ToUniversalTime(), reminder.Date);
		}
	}
}
