using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using EudoraPlugin;
using MailLib;
using Progression;
using SettingsPackageLib;
using Xunit;

namespace BackEnd.Tests.MailPlugins
{
	/// <summary>
	/// Each test works in its own folder under the temp path, and Dispose removes it with
	/// everything in it.
	/// </summary>
	public class MailLibTests : IDisposable
	{
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "mailtest" + Guid.NewGuid().ToString("N"));

		public MailLibTests() { Directory.CreateDirectory(m_dir); }

		public void Dispose() { Directory.Delete(m_dir, true); }

		string Write(string relative, string text)
		{
			string path = Path.Combine(m_dir, relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Files are written as ISO-8859-1, so every character below 256 is one byte, matching
			// how bodies are decoded below.
			File.WriteAllText(path, text, Encoding.GetEncoding("iso-8859-1"));
			return path;
		}

		/// <summary>The bytes of the base64 part that follows the Content-Disposition line naming the file.</summary>
		internal static byte[] Attachment(string body, string fileName)
		{
			string[] lines = body.Split('\n');
			// Skips the Content-Disposition line and the one after it. The base64 then runs up to
			// the first empty line.
			int i = Array.FindIndex(lines, l => l.StartsWith("Content-Disposition: attachment; filename=\"" + fileName + "\"")) + 2;
			StringBuilder base64 = new StringBuilder();
			for (; lines[i].Length > 0; i++)
				base64.Append(lines[i]);
			return Convert.FromBase64String(base64.ToString());
		}

		static List<MailMessage> Messages(EudoraMailbox mailbox, Mailbox.Folder folder)
		{
			List<MailMessage> messages = new List<MailMessage>();
			// A null from GetNextMessage ends the walk. The folder's AppSpecificData goes to
			// GetFirstMessage with its name.
			for (MailMessage m = mailbox.GetFirstMessage(folder.Name, folder.AppSpecificData); m != null; m = mailbox.GetNextMessage())
				messages.Add(m);
			return messages;
		}

		[Fact]
		public void EudoraMailboxSplitsMessagesAndTurnsConvertedAttachmentsIntoMime()
		{
			// The cast wraps, so the 300 bytes cover every byte value (256 becomes 0), and a byte
			// altered by any encoding step shows in the comparison.
			byte[] data = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
			string attachment = Path.Combine(m_dir, "pic.bin");
			File.WriteAllBytes(attachment, data);
			// The first header's boundary sits on a tab-indented continuation line, and the second
			// message names a file that is never written.
			Write("In.mbx",
				"From ???@??? Mon Jan 01 10:00:00 2024\nSubject: one\nContent-Type: multipart/mixed;\n\tboundary=\"b1\"\n\n" +
				"<x-html>\nhello\n</x-html>\nAttachment Converted: \"" + attachment + "\"\n\n" +
				"From ???@??? Mon Jan 01 11:00:00 2024\nSubject: two\n\nAttachment Converted: \"" + m_dir + "/gone.bin\"\n");
			Write("Out.mbx", "From ???@??? Mon Jan 01 12:00:00 2024\nSubject: sent\n\nbye\n");
			Write("Work.fol/Out.mbx", "From ???@??? Mon Jan 01 13:00:00 2024\nSubject: kept\n\nnote\n");

			EudoraMailbox mailbox = new EudoraMailbox();
			mailbox.FindMailboxes(m_dir);
			Dictionary<string, Mailbox.Folder> folders = new Dictionary<string, Mailbox.Folder>();
			for (IEnumerator e = mailbox.MailboxEnumerator; e.MoveNext(); )
				folders[((Mailbox.Folder)e.Current).Name] = (Mailbox.Folder)e.Current;
			// In.mbx maps to /Inbox and Out.mbx to /Sent Items, but an Out.mbx inside Work.fol
			// keeps its name as /Work/Out. Ordinal sorting keeps the check independent of
			// dictionary order.
			Assert.Equal(new[] { "/Inbox", "/Sent Items", "/Work/Out" }, folders.Keys.OrderBy(k => k, StringComparer.Ordinal));

			List<MailMessage> inbox = Messages(mailbox, folders["/Inbox"]);
			// The list already holds every message, so closing here does not affect the asserts.
			mailbox.Close();
			Assert.Equal(2, inbox.Count);
			string body = Encoding.GetEncoding("iso-8859-1").GetString(inbox[0].Body);
			// The boundary given on the header's continuation line is used, and no second Content-Type is added.
			Assert.Equal("From ???@??? Mon Jan 01 10:00:00 2024\nSubject: one\nContent-Type: multipart/mixed;\n\tboundary=\"b1\"\n", inbox[0].Headers);
			// The x-html tags are dropped, leaving only the text between boundaries.
			Assert.StartsWith("--b1\n\nhello\n--b1\nContent-Type: ", body);
			Assert.Equal(data, Attachment(body, "pic.bin"));
			// The separating From line ends the first message; an attachment that is no longer there stays a plain line.
			Assert.Equal("Subject: two\n", inbox[1].Headers);
			Assert.Equal("Attachment Converted: \"" + m_dir + "/gone.bin\"\n", Encoding.ASCII.GetString(inbox[1].Body));
		}

		[Fact]
		public void PackagedMailboxesAreWrittenAsEudoraFoldersWithFromLines()
		{
			Write("src/In.mbx", "From ???@??? Mon Jan 01 10:00:00 2024\nSubject: one\n\nfirst\n\nFrom ???@??? Mon Jan 01 11:00:00 2024\nSubject: two\n\nsecond\n");
			// The expected descmap entry shows ',' and '&' both written as '_' in the name and
			// file name. Descmap fields are separated by commas.
			Write("src/A,B&C.mbx", "From ???@??? Mon Jan 01 12:00:00 2024\nSubject: odd\n\nname\n");
			Write("src/Work.fol/Notes.mbx", "From ???@??? Mon Jan 01 13:00:00 2024\nSubject: kept\n\nnote\n");
			// A stale table of contents in the target must be removed by the insert.
			Write("dst/In.toc", "stale");

			string package = Path.Combine(m_dir, "p.zip");
			FileBasedPNP pnp = new FileBasedPNP(package);
			pnp.OpenWrite();
			pnp.SetUser("u");
			EudoraMailbox source = new EudoraMailbox();
			source.FindMailboxes(Path.Combine(m_dir, "src"));
			source.ExtractMailboxes(pnp, pnp.OpenStream("Internet", "Eudora"));
			source.Close();
			pnp.Close();

			pnp = new FileBasedPNP(package);
			pnp.OpenRead();
			pnp.SetUser("u");
			string dst = Path.Combine(m_dir, "dst");
			Mailbox.InsertMailboxes(pnp, (XmlElement)pnp.OpenStream("Internet", "Eudora").SelectSingleNode(MailSchema.MailboxesElement), typeof(EudoraMailbox), dst);
			pnp.Close();

			Assert.False(File.Exists(Path.Combine(dst, "In.toc")));
			// The third field is S for a mailbox file and F for a .fol folder. Lines are sorted
			// because their order is not checked.
			Assert.Equal(new[] { "A_B_C,A_B_C.mbx,S,N", "In,In.mbx,S,N", "Work,Work.fol,F,N" }, File.ReadAllLines(Path.Combine(dst, "descmap.pce")).OrderBy(l => l, StringComparer.Ordinal));
			Assert.Equal("Notes,Notes.mbx,S,N", File.ReadAllText(Path.Combine(dst, "Work.fol", "descmap.pce")).Trim());
			Assert.Equal("From ???@??? Mon Jan 01 13:00:00 2024\nSubject: kept\n\nnote\n", File.ReadAllText(Path.Combine(dst, "Work.fol", "Notes.mbx")));
			string[] inbox = File.ReadAllText(Path.Combine(dst, "In.mbx")).Split('\n');
			Assert.Equal("first", inbox[3]);
			// The second message lost its From line to the split, so a new one is dated now.
			DateTime written = DateTime.ParseExact(inbox[5].Substring("From ???@??? ".Length), "ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
			// Five minutes of leeway covers a slow run, and both sides use local time.
			Assert.True(Math.Abs((DateTime.Now - written).TotalMinutes) < 5);
			Assert.Equal(new[] { "Subject: two", "", "second" }, inbox.Skip(6).Take(3));
		}

		/// <summary>
		/// Keeps what the parse adds. The read members return null.
		/// </summary>
		class Recorder : IAddressBookAccessor
		{
			public readonly List<AddressBook> Books = new List<AddressBook>();
			public readonly List<Contact> Added = new List<Contact>();
			public IEnumerator AddressBooks { get { return null; } }
			public IEnumerator Contacts(AddressBook addressBook) { return null; }
			public void AddAddressBook(AddressBook addressBook) { Books.Add(addressBook); }
			public void CloseCurrentAddressBook() { }
			public void AddContactToCurrentAddressBook(Contact contact) { Added.Add(contact); }
		}

		[Fact]
		public void EudoraNicknamesComeBackFromContactXml()
		{
			Write("NNdbase.txt",
				"note nobody <name:No One>\n" +
				"alias bob bob@home.example,bob@work.example\n" +
				"note bob met at school<name:Bob Smith><first:Bob><phone:555-1><mobile:555-2><fax2:555-3><otherphone:555-4\u0003555-5>" +
				"<email2:b@corp.example><address:1 Main St><city:Town><address2:9 Work Rd><company:Acme <Intl>> likes tea\n" +
				"alias \"Team List\" team@x.example\n");
			Write("RCPdbase.txt", "bob\n");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Eudora><Setting Name=\"Contacts\"/></Eudora>");
			PackageSetting setting = new PackageSetting(doc.DocumentElement.FirstChild, null);

			// Contacts go out to XML and come back through the parse into the recorder.
			ContactUtilities.GenerateContactXML(setting, new EudoraContacts(m_dir), doc.DocumentElement);
			Recorder recorder = new Recorder();
			ContactUtilities.ParseContactXML(setting, (XmlElement)doc.DocumentElement.SelectSingleNode("Contacts"), recorder);

			Assert.Equal("Eudora contacts", recorder.Books.Single().Description);
			Assert.True(recorder.Books[0].DefaultAddressBook);
			Contact bob = recorder.Added.Single(c => c.ContactField("Name") == "bob");
			Contact team = recorder.Added.Single(c => c.ContactField("Name") == "Team List");
			Assert.Equal(Contact.ContactType.Individual, bob.Type);
			Assert.Equal("Team List", team.ContactField("NickName"));
			Assert.Equal("team@x.example", team.EMailAddresses.Single().Address);
			Assert.Equal(new[] { "bob@home.example", "bob@work.example", "b@corp.example" }, bob.EMailAddresses.Select(e => e.Address));
			Assert.Equal(new List<EMailAddress.AddressType> { EMailAddress.AddressType.Other, EMailAddress.AddressType.Other, EMailAddress.AddressType.Business }, bob.EMailAddresses.Select(e => e.Type).ToList());
			Assert.Equal(new[] { "555-1", "555-2", "555-3", "555-4", "555-5" }, bob.PhoneNumbers.Select(p => p.Number));
			Assert.Equal(new List<PhoneNumber.DescriptionType> { PhoneNumber.DescriptionType.Home, PhoneNumber.DescriptionType.Mobile, PhoneNumber.DescriptionType.BusinessFax,
				PhoneNumber.DescriptionType.Other, PhoneNumber.DescriptionType.Other }, bob.PhoneNumbers.Select(p => p.Description).ToList());
			Assert.Equal(new[] { "1 Main St Town", "9 Work Rd " }, bob.Addresses.Select(a => a.Street + " " + a.City));
			Assert.Equal(new List<MailingAddress.AddressType> { MailingAddress.AddressType.Home, MailingAddress.AddressType.Business }, bob.Addresses.Select(a => a.Type).ToList());
			Assert.Equal("Acme <Intl>", bob.ContactField("Company"));
			Assert.Equal("met at school likes tea", bob.ContactField("Notes"));
		}
	}
}
