/*
 * Converts mailboxes stored as .mbx files inside .fol directories to and from MailMessage objects.
 * On the read side, FindMailboxes walks the directory tree and queues each mailbox.
 * GetFirstMessage opens one file, and GetNextMessage then pulls messages one at a time through
 * ParseLine, splitting messages on "From ???@???" lines and rebuilding referenced attachment files
 * into base64 MIME parts. On the write side, InitializeApply sets a base directory, and each
 * AddMailbox call creates the folder chain and records entries in descmap.pce. It then opens the
 * .mbx for appending, and AddMessageToLatestMailbox writes into that open file. One reader, one
 * writer and a single encoding are shared by all of these calls, and Close releases both streams.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MailLib;
using Tortaza;

namespace EudoraPlugin
{
	public class EudoraMailbox : Mailbox
	{
		const string c_tableOfContentsExtension = ".toc";
		const string c_mailboxExtension = ".mbx";
		const string c_mailboxSearchPattern = "*.mbx";
		const string c_mailboxDescriptionLetter = "S";

		const string c_mailboxSubDirectoryExtension = ".fol";
		const string c_mailboxSubDirectorySearchPattern = "*.fol";
		const string c_mailboxSubDirectoryDescriptionLetter = "F";

		const string c_mailboxFolderContentsFile = "descmap.pce";

		private static Regex s_contentIDSearch = null;

		/// <summary>
		/// Starts with no open streams. ISO-8859-1 maps every byte to exactly one char, so decoding
		/// a mailbox and later calling GetBytes on the body gives back the original bytes; the OEM
		/// code page is used only when that encoding is unavailable.
		/// </summary>
		public EudoraMailbox()
		{
			m_eudoraSettingsDirectory = String.Empty;
			m_mailboxStreamReader = null;
			m_mailboxStreamWriter = null;
			m_baseMailboxDirectory = null;

			try
			{
				m_encoding = Encoding.GetEncoding(@"iso-8859-1");
			}
			catch(NotSupportedException)
			{
				m_encoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);
			}
		}

		public override void Close()
		{
			if (m_mailboxStreamReader != null)
			{
				m_mailboxStreamReader.Close();
				m_mailboxStreamReader = null;
			}

			if (m_mailboxStreamWriter != null)
			{
				m_mailboxStreamWriter.Close();
				m_mailboxStreamWriter = null;
			}
		}

		/// <summary>
		/// Reports true for every mailbox; an empty or missing file shows up instead as a null
		/// result from GetFirstMessage.
		/// </summary>
		public override bool MailboxHasMessages(string mailboxName, object mailboxData)
		{
			return true;
		}

		public override MailMessage GetFirstMessage(string mailboxName, object mailboxData)
		{
			MailMessage mailMessage = null;

			if (m_mailboxStreamReader != null)
			{
				m_mailboxStreamReader.Close();
			}

			// Expects the mailbox file path, the value FindMailboxesAndFolders passes as mailbox
			// data.
			string mailboxPath = (string)mailboxData;

			if (FileEx.Exists(mailboxPath))
			{
				m_mailboxStreamReader = new StreamReaderEx(mailboxPath, m_encoding);
				mailMessage = GetNextMessage();
			}

			return mailMessage;
		}

		/// <summary>
		/// Reads lines until ParseLine reports the start of the next message or the file ends, so
		/// each call consumes exactly one message. A result is built only when both the header and
		/// body are non-empty; null therefore signals the end of the mailbox.
		/// </summary>
		public override MailMessage GetNextMessage()
		{
			MailMessage mailMessage = null;
			bool deleted = false;
			bool doneWithHeader = false;

			StringBuilder messageHeader = new StringBuilder();
			StringBuilder messageBody = new StringBuilder();
			MailMessage.Flags messageFlags = new MailMessage.Flags();

			string boundry = String.Empty;

			ArrayList contentIDs = new ArrayList();
			StringDictionary embeddedAttachments = new StringDictionary();

			string line;
			while ((line = m_mailboxStreamReader.ReadLine()) != null)
			{
				if (ParseLine(line, ref doneWithHeader, ref deleted, messageHeader, messageBody, messageFlags, ref boundry, contentIDs, embeddedAttachments))
				{
					break;
				}
			}

			if (!deleted)
			{
				// Content IDs are gathered only after the header, so this runs only when the body
				// referenced at least one cid: value.
				if (contentIDs.Count > 0)
				{
					DealWithEmbeddedAttachments(messageHeader, messageBody, boundry, contentIDs, embeddedAttachments);
				}

				if ((messageHeader.Length > 0) && (messageBody.Length > 0))
				{
					mailMessage = new MailMessage();
					mailMessage.Headers = messageHeader.ToString();
					mailMessage.Body = m_encoding.GetBytes(messageBody.ToString());
					mailMessage.MessageFlags = messageFlags;
				}
			}
			else
			{
				mailMessage = GetNextMessage();
			}

			return mailMessage;
		}

		private static Regex ContentIDSearch
		{
			get
			{
				if (s_contentIDSearch == null)
				{
					// Group 1 captures a quoted "cid:..." value up to the closing quote; group 2
					// captures an unquoted cid: value up to the next '>'.
					s_contentIDSearch = new Regex(@"""cid:([^""]*)""|cid:([^>]*)");
				}
				return s_contentIDSearch;
			}
		}

		/// <summary>
		/// Called once per line with all per-message state passed by reference. It returns true
		/// only on a separator line after the header; that line is consumed, so later messages
		/// start their header at the following line. The first message keeps its separator inside
		/// the header.
		/// </summary>
		private bool ParseLine(string line, ref bool doneWithHeader, ref bool deleted, StringBuilder header, StringBuilder body, MailMessage.Flags flags, ref string boundry, ArrayList contentIDs, StringDictionary embeddedAttachments)
		{
			if (doneWithHeader == false)
			{
				// The first blank line ends the header, and every later line is treated as body.
				if (line.Trim() == String.Empty)
				{
					doneWithHeader = true;
				}
				else
				{
					if (line.StartsWith("Content-Type: multipart/"))
					{
						// For a line such as Content-Type: multipart/mixed; boundary="abc", group
						// 1 yields abc. When the parameter is on the next line, that line is read
						// early and joined so the header keeps both.
						Regex boundryRegex = new Regex(@"boundary=""?([^""]*)""?");
						Match match = boundryRegex.Match(line);
						if (match.Success)
						{
							boundry = match.Groups[1].Value;
						}
						else
						{
							string nextLine = m_mailboxStreamReader.ReadLine();
							match = boundryRegex.Match(nextLine);
							if (match.Success)
							{
								boundry = match.Groups[1].Value;
							}
							line = String.Format(@"{0}{1}{2}", line, "\n", nextLine);
						}
					}

					header.Append(line);
					header.Append("\n");
				}
			}
			else
			{
				if (line.StartsWith("From ???@???"))
				{
					return true;
				}
				else
				{
					Match match = ContentIDSearch.Match(line);
					if (match.Success)
					{
						string contentID = null;
						if (match.Groups[1].Length > 0)
						{
							contentID = match.Groups[1].Value;
						}
						else
						{
							contentID = match.Groups[2].Value;
						}

						// sometimes Eudora will generate two content IDs that are the same.
						// this fixes this bug.
						if (contentIDs.Contains(contentID) == false)
						{
							contentIDs.Add(contentID);
						}
					}

					bool doNotAdd = false;

					// embedded
					if (line.StartsWith("Embedded Content: "))
					{
						doNotAdd = true;
						Regex embeddedRegex = new Regex(@"Embedded Content: ([^:]*): [0-9a-fA-F]*,([0-9a-fA-F]*),");
						match = embeddedRegex.Match(line);
						if (match.Success)
						{
							string embeddedPath = PathEx.Combine(PathEx.Combine(m_eudoraSettingsDirectory, "Embedded"), match.Groups[1].Value);
							embeddedAttachments[match.Groups[2].Value] = embeddedPath;
						}
					}

					// conversions
					if (line.StartsWith("Attachment Converted: "))
					{
						Regex convertedRegex = new Regex(@"Attachment Converted: ""?([^""]*)""?");
						Match m = convertedRegex.Match(line);

						string attachmentPath = null;
						if (m.Success)
						{
							attachmentPath = m.Groups[1].Value;
						}

						// Only an existing file is turned into a MIME part; otherwise the
						// Attachment Converted line stays in the body as plain text.
						if ((attachmentPath != null) && FileEx.Exists(attachmentPath))
						{
							doNotAdd = true;

							// A message with no multipart boundary of its own gets a
							// multipart/mixed Content-Type appended to its header, using a fixed
							// boundary.
							if (boundry == String.Empty)
							{
								boundry = "=-BHP4AJxkO74pYUJNuQH+";
								header.Append(String.Format("Content-Type: multipart/mixed; boundary=\"{0}\"\n", boundry));
							}

							// The opening delimiter goes in front of all text read so far, so the
							// existing body becomes the first part and the attachment follows as a
							// new part.
							body.Insert(0, String.Format("--{0}\n\n", boundry));
							body.Append(String.Format("--{0}\n", boundry));
							string fileName = PathEx.GetFileName(attachmentPath);

							body.Append(String.Format("Content-Type: {0}; name=\"{1}\"\n", LookupMimeType(PathEx.GetExtension(attachmentPath)), fileName));
							body.Append("Content-Transfer-Encoding: base64\n");
							body.Append(String.Format("Content-Disposition: attachment; filename=\"{0}\"\n\n", fileName));

							ReadAttachment(body, attachmentPath);

							body.Append(String.Format("\n--{0}\n\n", boundry));
						}
					}

					if (!doNotAdd)
					{
						// These wrapper tag lines are dropped from the body, and all other body
						// lines are kept with a newline.
						if ((line != "<x-html>") && (line != "</x-html>") && (line != "<x-flowed>") && (line != "</x-flowed>"))
						{
							body.Append(line);
							body.Append("\n");
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Reshapes the body into a related multipart. A preamble and a nested alternative part
		/// declaring text/html are placed before the existing text, and after it each embedded file
		/// is appended as a base64 part carrying a Content-ID.
		/// </summary>
		private void DealWithEmbeddedAttachments(StringBuilder header, StringBuilder body, string boundry, ArrayList contentIDs, StringDictionary embeddedAttachments)
		{
			if (boundry == String.Empty)
			{
				boundry = "=-BHP4AJxkO74pYUJNuQH+";
				header.Append(String.Format("Content-Type: multipart/related; boundary=\"{0}\"\n", boundry));
			}

			string newBoundry = boundry.Substring(boundry.Length - 1) + ((boundry[boundry.Length - 1] == 'z') ? 'z' : 'x');

			body.Insert(0, String.Format("This is a multi-part message in MIME format.\n\n--{0}\nContent-Type: multipart/alternative; boundary=\"{1}\"\n\n\n--{1}\nContent-Type: text/html; charset=\"us-ascii\"\nContent-Transfer-Encoding: quoted-printable\n\n", boundry, newBoundry));

			// Both lists are sorted so that position i in the sorted content IDs is paired with
			// position i in the sorted keys. Pairs beyond the shorter list are dropped, and a
			// missing file skips its pair without shifting the others.
			contentIDs.Sort(new EudoraMailbox.ContentIDSorter());

			ArrayList keys = new ArrayList(embeddedAttachments.Keys);
			keys.Sort(new EudoraMailbox.ContentIDKeySorter());

			body.Append(String.Format("--{0}--\n\n", newBoundry));

			for (int i = 0; ((i < contentIDs.Count) && (i < keys.Count)); ++i)
			{
				string attachmentPath = embeddedAttachments[(string)keys[i]];
				if (FileEx.Exists(attachmentPath))
				{
					body.Append(String.Format("--{0}\n", boundry));
					body.Append(String.Format("Content-Type: {0}; name=\"{1}\"\n", LookupMimeType(PathEx.GetExtension(attachmentPath)), PathEx.GetFileName(attachmentPath)));
					body.Append("Content-Transfer-Encoding: base64\n");
					body.Append(String.Format("Content-ID: <{0}>\n", contentIDs[i]));
					body.Append("\n");
					ReadAttachment(body, attachmentPath);
					body.Append("\n");
				}
			}

			body.Append(String.Format("\n--{0}--\n", boundry));
		}

		/// <summary>
		/// Orders content IDs by their last four characters packed into an int. For "ab1234", the
		/// chars '1','2','3','4' give 0x31323334. IDs shorter than five characters use plain string
		/// comparison, and non-string items compare as equal.
		/// </summary>
		private class ContentIDSorter : IComparer
		{
			public int Compare(object x, object y)
			{
				if ((x.GetType() == typeof(string)) && (y.GetType() == typeof(string)))
				{
					string s1 = (string)x;
					string s2 = (string)y;

					if ((s1.Length < 5) || (s2.Length < 5))
					{
						return s1.CompareTo(s2);
					}

					int i1 = ((int)s1[s1.Length - 1]) | ((int)s1[s1.Length - 2]) << 8 | ((int)s1[s1.Length - 3]) << 16 | ((int)s1[s1.Length - 4]) << 24;
					int i2 = ((int)s2[s2.Length - 1]) | ((int)s2[s2.Length - 2]) << 8 | ((int)s2[s2.Length - 3]) << 16 | ((int)s2[s2.Length - 4]) << 24;
					return i1.CompareTo(i2);
				}

				return 0;
			}
		}

		/// <summary>
		/// Orders keys by their hex value, so "9" (9) sorts before "1A" (26), although string order
		/// would put "1A" first. If either key fails to parse, both fall back to string comparison.
		/// </summary>
		private class ContentIDKeySorter : IComparer
		{
			public int Compare(object x, object y)
			{
				if ((x.GetType() == typeof(string)) && (y.GetType() == typeof(string)))
				{
					string s1 = (string)x;
					string s2 = (string)y;

					uint u1 = 0;
					uint u2 = 0;

					try
					{
						u1 = UInt32.Parse(s1, NumberStyles.HexNumber);
						u2 = UInt32.Parse(s2, NumberStyles.HexNumber);
					}
					catch (OverflowException)
					{
						return s1.CompareTo(s2);
					}
					catch (FormatException)
					{
						return s1.CompareTo(s2);
					}

					return u1.CompareTo(u2);
				}

				return 0;
			}
		}

		/// <summary>
		/// Caches one MIME type per extension for the lifetime of this instance. The default is
		/// stored before the registry lookup, so a missing key, a missing "Content Type" value or
		/// any thrown error leaves application/octet-stream cached.
		/// </summary>
		string LookupMimeType(string fileExtension)
		{
			if (m_cachedMimes == null)
			{
				m_cachedMimes = new StringDictionary();
			}

			if (m_cachedMimes.ContainsKey(fileExtension) == false)
			{
				m_cachedMimes[fileExtension] = "application/octet-stream";

				try
				{
					RegistryKeyEx registryKey = RegistryEx.ClassesRoot.OpenSubKey(fileExtension, false);
					if (registryKey != null)
					{
						string contentType = (string)registryKey.GetValue("Content Type");
						if (contentType != null)
						{
							m_cachedMimes[fileExtension] = contentType;
						}
					}
				}
				catch
				{}
			}

			return m_cachedMimes[fileExtension];
		}
		StringDictionary m_cachedMimes = null;

		void ReadAttachment(StringBuilder body, string attachmentPath)
		{
			Stream stream = new FileStreamEx(attachmentPath, FileMode.Open, FileAccess.Read, FileShare.Read);

			// 57 input bytes encode to 76 base64 characters, so each full chunk becomes one
			// 76-character line.
			int fixedBase64Length = (57 / 3) * 4;
			byte[] rgBuffer = new byte[fixedBase64Length * 3 / 4];

			int length;
			while ((length = stream.Read(rgBuffer, 0, rgBuffer.Length)) > 0)
			{
				body.Append(Convert.ToBase64String(rgBuffer, 0, length));
				body.Append("\n");
			}

			stream.Close();
		}

		/// <summary>
		/// Must run before AddMailbox, which builds every path from this base directory.
		/// </summary>
		public override void InitializeApply(object mailboxData)
		{
			m_baseMailboxDirectory = (string)mailboxData;
		}

		/// <summary>
		/// Treats the last element as the mailbox and the earlier ones as folders. For {"",
		/// "Inbox"}, the base directory is used as-is, "Inbox" becomes "In", no middle folders
		/// exist, and messages are appended to In.mbx after an "In" entry is ensured in the base
		/// descmap.pce. Renaming changes the caller's array.
		/// </summary>
		public override void AddMailbox(string[] subfolders, string[] displaySubfolders)
		{
			if (m_mailboxStreamWriter != null)
			{
				m_mailboxStreamWriter.Close();
				m_mailboxStreamWriter = null;
			}

			string directory = m_baseMailboxDirectory;

			// first folder
			if (subfolders.Length > 1)
			{
				if (subfolders[0] != String.Empty)
				{
					string folder = AddFolderToPCE(directory, subfolders[0], true);
					directory = PathEx.Combine(directory, folder) + c_mailboxSubDirectoryExtension;
				}

				if (Directory.Exists(directory) == false)
				{
					Directory.CreateDirectory(directory);
				}
			}


			// fix some folder names
			if (subfolders.Length > 1)
			{
				if (subfolders[1] == "Inbox")
				{
					subfolders[1] = "In";
				}
				else if (subfolders[1] == "Sent Items")
				{
					subfolders[1] = "Out";
				}
				else if (subfolders[1] == "Outbox")
				{
					subfolders[1] = "Out";
				}
				else if (subfolders[1] == "Deleted Items")
				{
					subfolders[1] = "Trash";
				}
			}

			// other folders
			for (int i = 1; i < (subfolders.Length - 1); ++i)
			{
				string folder = AddFolderToPCE(directory, subfolders[i], true);
				directory = PathEx.Combine(directory, folder) + c_mailboxSubDirectoryExtension;

				if (Directory.Exists(directory) == false)
				{
					Directory.CreateDirectory(directory);
				}
			}

			string mailboxName = AddFolderToPCE(directory, subfolders[subfolders.Length - 1], false);
			mailboxName = PathEx.Combine(directory, mailboxName);

			FileEx.Delete(mailboxName + c_tableOfContentsExtension);

			// Opened in append mode, so messages already in an existing mailbox are kept.
			m_mailboxStreamWriter = new StreamWriterEx(mailboxName + c_mailboxExtension, true);
		}

		/// <summary>
		/// Requires an open writer from AddMailbox. A separator line stamped with the current time
		/// in invariant culture is written only when the headers do not already begin with one,
		/// such as headers read back by GetNextMessage for a first message.
		/// </summary>
		public override void AddMessageToLatestMailbox(MailMessage mailMessage)
		{
			StringReader stringReader = new StringReader(mailMessage.Headers);

			string fromLine = stringReader.ReadLine();
			if (fromLine.StartsWith("From ???@???") == false)
			{
				m_mailboxStreamWriter.WriteLine("From ???@??? " + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture));
			}

			m_mailboxStreamWriter.WriteLine(fromLine);
			m_mailboxStreamWriter.Write(stringReader.ReadToEnd());
			// Headers end with a newline per line, so this extra newline leaves the blank line
			// that ends the header when the file is read again.
			m_mailboxStreamWriter.Write("\n");
			m_mailboxStreamWriter.Write(m_encoding.GetString(mailMessage.Body));
		}

		/// <summary>
		/// Returns the name under which the entry is recorded, which callers use as the file or
		/// directory name. If the name clashes with an entry of the other kind, ".1", ".2" and so
		/// on are tried. For mailbox "Work" with a folder entry "Work,Work.fol,F,N", "Work.1" is
		/// tried; if it is free, "Work.1,Work.1.mbx,S,N" is appended.
		/// </summary>
		string AddFolderToPCE(string basePath, string folderName, bool isAFolder)
		{
			// remove the comma, else the pce file gets really confused.
			folderName = folderName.Replace(@",", @"_");

			// remove the ampersand, else search doesn't work
			folderName = folderName.Replace(@"&", @"_");

			// get the path to the pce
			string pathToPCE = PathEx.Combine(basePath, c_mailboxFolderContentsFile);
			if (FileEx.Exists(pathToPCE))
			{
				// there is a potential conflict, we will just loop until we find one that is available
				int toggle = 0;
				string baseFolderName = folderName;

				// we will rename according to whether we have a mailbox or a directory
				bool containsSameFileType;
				bool containsOtherFileType;

				bool done;
				do
				{
					if (toggle > 0)
					{
						folderName = String.Format("{0}.{1}", baseFolderName, toggle);
					}

					PCEContainsFolder(pathToPCE, folderName, isAFolder, out containsSameFileType, out containsOtherFileType);

					// if we have a file type that isn't the same, we will just rename
					done = !containsOtherFileType;
					++toggle;
				}
				while (done == false);

				// an entry of the same type is already listed
				if (containsSameFileType)
				{
					return folderName;
				}
			}

			// add the directory to pce
			StreamWriter pceFile = new StreamWriterEx(pathToPCE, true);

			pceFile.WriteLine(String.Format("{0},{0}{1},{2},N", folderName, isAFolder ? c_mailboxSubDirectoryExtension : c_mailboxExtension, isAFolder ? c_mailboxSubDirectoryDescriptionLetter : c_mailboxDescriptionLetter));
			pceFile.Close();

			return folderName;
		}

		/// <summary>
		/// Only the first line whose name field equals folderName is checked. A line in the mailbox
		/// form counts as a mailbox, and any other form counts as a folder.
		/// </summary>
		void PCEContainsFolder(string pathToPCE, string folderName, bool isAFolder, out bool containsSameFileType, out bool containsOtherFileType)
		{
			containsSameFileType = false;
			containsOtherFileType = false;

			StreamReader pceFile = new StreamReaderEx(pathToPCE);

			string line;
			while ((line = pceFile.ReadLine()) != null)
			{
				if (line.StartsWith(folderName + ','))
				{
					// check to see if this is a mailbox or a directory
					if (line.StartsWith(String.Format("{0},{0}{1},{2}", folderName, c_mailboxExtension, c_mailboxDescriptionLetter)))
					{
						containsSameFileType = !isAFolder;
						containsOtherFileType = isAFolder;
						break;
					}
					else
					{
						containsSameFileType = isAFolder;
						containsOtherFileType = !isAFolder;
						break;
					}
				}
			}

			pceFile.Close();
		}

		/// <summary>
		/// Stores the directory that is also used for resolving embedded files, then walks it if it
		/// exists.
		/// </summary>
		public override void FindMailboxes(object mailboxData)
		{
			m_eudoraSettingsDirectory = (string)mailboxData;

			if (Directory.Exists(m_eudoraSettingsDirectory))
			{
				FindMailboxesAndFolders(m_eudoraSettingsDirectory, String.Empty);
			}
		}

		/// <summary>
		/// Top-level In and Out are renamed to Inbox and Sent Items, so In.mbx is queued as
		/// "/Inbox" and Work.fol/Projects.mbx as "/Work/Projects". Mailboxes in a directory are
		/// queued before its subdirectories are visited.
		/// </summary>
		void FindMailboxesAndFolders(string mailboxDirectory, string parentName)
		{
			string[] fileNames = Directory.GetFiles(mailboxDirectory, c_mailboxSearchPattern);
			foreach (string mailboxFile in fileNames)
			{
				// figure out the name
				string mailboxName = PathEx.GetFileNameWithoutExtension(mailboxFile);

				if (parentName == String.Empty)
				{
					if (mailboxName == "In")
					{
						mailboxName = "Inbox";
					}
					else if (mailboxName == "Out")
					{
						mailboxName = "Sent Items";
					}
					else if (mailboxName == "Junk")
					{
						mailboxName = "Junk";
					}
				}

				string fullMailboxName = String.Format(@"{0}/{1}", parentName, mailboxName);

				// do stuff with the mailbox
				base.EnqueueMailbox (fullMailboxName, fullMailboxName, mailboxFile);
			}

			string[] directoryNames = Directory.GetDirectories(mailboxDirectory, c_mailboxSubDirectorySearchPattern);
			foreach (string subdirectory in directoryNames)
			{
				// figure out the name
				string directoryName = PathEx.GetFileNameWithoutExtension(subdirectory);
				string fullDirectoryName = String.Format(@"{0}/{1}", parentName, directoryName);

				FindMailboxesAndFolders(PathEx.Combine(mailboxDirectory, subdirectory), fullDirectoryName);
			}
		}

		/// <summary>
		/// Set by FindMailboxes; empty until then.
		/// </summary>
		string m_eudoraSettingsDirectory;
		Encoding m_encoding;

		/// <summary>
		/// A single reader is shared by GetFirstMessage, GetNextMessage and ParseLine, so only one
		/// mailbox can be read at a time.
		/// </summary>
		StreamReader m_mailboxStreamReader;
		/// <summary>
		/// Points at the .mbx opened by the latest AddMailbox call.
		/// </summary>
		StreamWriter m_mailboxStreamWriter;

		string m_baseMailboxDirectory;
	}
}
