/*
 * Loads Eudora address books from a settings directory into memory while the object is being
 * constructed, then serves them as AddressBook keys, each with a list of Contact objects.
 * ExtractContacts first reads a name list from RCPdbase.txt. It then parses the main nickname file
 * and every .txt or .nnt file in the Nickname folder, line by line. An "alias" line creates a
 * contact with its email addresses, and a following "note" line with the same name fills in
 * fields, phones, addresses and notes. ReadWord, ReadEntity and ReadKeyValue each consume the same
 * StringReader in turn, so their call order decides how a line is split.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Tortaza;
using MailLib;
using Progression;


namespace EudoraPlugin
{

	public class EudoraContacts : IAddressBookAccessor
	{
		#region V A R I A B L E S 
		private string m_eudoraSettingsDirectory;
		/// <summary>
		/// Maps each AddressBook to the ArrayList of Contact objects parsed from its file; filled
		/// only by ExtractContacts.
		/// </summary>
		private Hashtable m_addressBooks;

		#endregion


		#region C O N S T R U C T O R S 
		public EudoraContacts(string eudoraSettingsDirectory)
		{
			this.m_eudoraSettingsDirectory = eudoraSettingsDirectory;
			this.m_addressBooks = new Hashtable();

			// All file parsing happens here, so the object is fully populated when construction
			// returns and nothing re-reads the files later.
			ExtractContacts();
		}
		#endregion

		#region P R O P E R T I E S 
		public IEnumerator AddressBooks
		{
			get
			{
				// Enumerates the AddressBook keys in Hashtable order, which need not match the
				// order the files were read.
				return m_addressBooks.Keys.GetEnumerator();
			}
		}
		#endregion

		#region P U B L I C    M E T H O D S 
		public IEnumerator Contacts(AddressBook addressBook)
		{
			// An unknown address book yields an empty enumerator rather than null or an exception.
			if (!m_addressBooks.Contains(addressBook))
			{
				return new object[0].GetEnumerator();
			}

			return ((ArrayList) m_addressBooks[addressBook]).GetEnumerator();

		}

		private void ExtractContacts() {

			// is there any address book to parse?
			if(!Directory.Exists(m_eudoraSettingsDirectory)){
				return;
			}

			// The .txt name is preferred over .nnt; if neither exists nnFile keeps the .nnt path,
			// which is harmless because it is later only tested for existence and compared by
			// string.
			string nnFile = PathEx.Combine(m_eudoraSettingsDirectory, "NNdbase.txt");
			if(!FileEx.Exists(nnFile)){
				nnFile = PathEx.Combine(m_eudoraSettingsDirectory, "NNdbase.nnt");
			}
			string nickNameDirectory = PathEx.Combine(m_eudoraSettingsDirectory, "Nickname");

			// With neither the main file nor the Nickname folder present, this returns quietly and
			// m_addressBooks stays empty.
			if(!FileEx.Exists(nnFile) && !Directory.Exists(nickNameDirectory)){
				return;
			}

			// extract the list of contacts only composed of personnal name
			// and not nickname
			string rcpFile = PathEx.Combine(m_eudoraSettingsDirectory, "RCPdbase.txt");
			// Each line of RCPdbase.txt is taken as one name; alias names found here become PERSON
			// contacts and all others COMPANY, matching whole lines exactly through
			// ArrayList.Contains.
			ArrayList rcpContacts = new ArrayList();

			if(FileEx.Exists(rcpFile)){
				StreamReader rcpReader = new StreamReaderEx(rcpFile);
				string rcpLine;

				while((rcpLine = rcpReader.ReadLine()) != null){
					rcpContacts.Add(rcpLine);
				}

				rcpReader.Close();
				rcpContacts.Sort();

				// now, contacts in rcpContacts are sorted
			}

			Resources res = new Resources("EudoraPlugin.MyResources", GetType().Assembly);

			ArrayList addressBooksPaths = new ArrayList();

			if(FileEx.Exists(nnFile)){
				addressBooksPaths.Add(nnFile);
			}

			if(Directory.Exists(nickNameDirectory)){
				// Both extensions are collected, and each file becomes its own address book
				// described by its file name.
				addressBooksPaths.AddRange(Directory.GetFiles(nickNameDirectory, "*.txt"));
				addressBooksPaths.AddRange(Directory.GetFiles(nickNameDirectory, "*.nnt"));
			}

			foreach(string currentAddressBookPath in addressBooksPaths){

				ArrayList currentContacts = new ArrayList();

				AddressBook currentAddressBook = new AddressBook();
				// Only the main nickname file gets the resource-based description and is marked as
				// the default book; the match is by full path string.
				if (currentAddressBookPath == nnFile){
					currentAddressBook.Description = res.GetString("EudoraContacts");
					currentAddressBook.DefaultAddressBook = true;
				} else {
					currentAddressBook.Description = PathEx.GetFileNameWithoutExtension(currentAddressBookPath);
					currentAddressBook.DefaultAddressBook = false;
				}
				currentAddressBook.FileName = PathEx.GetFileName(currentAddressBookPath);

				// The list is registered before parsing, so a file without any alias line still
				// appears as an empty address book.
				m_addressBooks[currentAddressBook] = currentContacts;

				StreamReader currentAddressBookReader = new StreamReaderEx(currentAddressBookPath);
				string currentLine;

				// Carried across lines so that a note line can attach to the contact from the most
				// recent alias line.
				Contact currentContact = null;

				while((currentLine = currentAddressBookReader.ReadLine()) != null){

					StringReader lineReader = new StringReader(currentLine);

					string lineTitle = ReadWord(lineReader);

					if (lineTitle == "alias"){
						// current contact
						currentContact = new Contact();	
						string name = ReadWord(lineReader);
						if (rcpContacts.Contains(name)){
							currentContact.AddField("Name", name);
							currentContact.Type = Contact.ContactType.PERSON;
						} else {
							currentContact.AddField("Name", name);
							currentContact.AddField("NickName", name);
							currentContact.Type = Contact.ContactType.COMPANY;
						}
						currentContacts.Add(currentContact);

						// email addresses
						while(lineReader.Peek() != -1){
							currentContact.AddEMailAddress(new EMailAddress(ReadEntity(lineReader, ','), EMailAddress.AddressType.OTHER, String.Empty));
						}

					} else if (lineTitle == "note"){	
						string name = ReadWord(lineReader);
						// A note is applied only when its name equals the Name of the latest
						// alias; a note for another name, or one that comes before any alias, is
						// skipped.
						if (currentContact != null && currentContact.ContactField("Name") == name){

							MailingAddress workAddress = null;
							MailingAddress personnalAddress = null;
							string key, val;

							StringBuilder notesBuilder = new StringBuilder();
							// Free text before the first '<' is kept as the start of the notes.
							while(lineReader.Peek() != '<' && lineReader.Peek() != -1){
								notesBuilder.Append((char) lineReader.Read());
							}

							string notes = notesBuilder.ToString();

							// Pairs are read one after another until the next character is not
							// '<'; keys are matched case-sensitively and unknown keys are ignored
							// because the switch has no default.
							while(ReadKeyValue(lineReader, out key, out val)){

								switch(key) 
								{
									case "name":
										currentContact.AddField("FullName", val);
										break;
									case "first":
										currentContact.AddField("First", val);
										break;
									case "last":
										currentContact.AddField("Last", val);
										break;
									
									// phone numbers
									case "phone":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.HOME, val));
										break;
									case "phone2":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.BUSINESS, val));
										break;
									case "otherphone":
										// Several values can share one key here, separated by the
										// newline that ReadKeyValue produces from character 3.
										foreach(string currentPhoneNumber in val.Split('\n')){
											currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.UNKNOWN, currentPhoneNumber));
										}
										break;
									case "mobile":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.CELLULAR, val));
										break;
									case "mobile2":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.CELLULAR, val));
										break;
									case "fax":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.FAX, val));
										break;
									case "fax2":
										currentContact.AddPhoneNumber(new PhoneNumber(PhoneNumber.DescriptionType.BUSINESS_FAX, val));
										break;

									// email addresses
									case "email":
										currentContact.AddEMailAddress(new EMailAddress(val, EMailAddress.AddressType.HOME, String.Empty));
										break;
									case "email2":
										currentContact.AddEMailAddress(new EMailAddress(val, EMailAddress.AddressType.BUSINESS, String.Empty));
										break;
									case "otheremail":
										foreach(string currentEMail in val.Split('\n')){
											currentContact.AddEMailAddress(new EMailAddress(currentEMail, EMailAddress.AddressType.OTHER, String.Empty));
										}
										break;

									case "web":
										currentContact.AddField("WebPage", val);
										break;


									// personnal address
									case "address":
										// Address parts accumulate into one object created on the
										// first part seen, so a contact gets a personal or work
										// address only when at least one of its keys appears.
										if(personnalAddress == null){
											personnalAddress = new MailingAddress();
										}
										personnalAddress.Street = val;
										break;
									case "city":
										if(personnalAddress == null){
											personnalAddress = new MailingAddress();
										}
										personnalAddress.City = val;
										break;
									case "state":
										if(personnalAddress == null){
											personnalAddress = new MailingAddress();
										}
										personnalAddress.State = val;
										break;
									case "country":
										if(personnalAddress == null){
											personnalAddress = new MailingAddress();
										}
										personnalAddress.Country = val;
										break;
									case "zip":
										if(personnalAddress == null){
											personnalAddress = new MailingAddress();
										}
										personnalAddress.PostalCode = val;
										break;

									// work address
									case "address2":
										if(workAddress == null){
											workAddress = new MailingAddress();
										}
										workAddress.Street = val;
										break;
									case "city2":
										if(workAddress == null){
											workAddress = new MailingAddress();
										}
										workAddress.City = val;
										break;
									case "state2":
										if(workAddress == null){
											workAddress = new MailingAddress();
										}
										workAddress.State = val;
										break;
									case "country2":
										if(workAddress == null){
											workAddress = new MailingAddress();
										}
										workAddress.Country = val;
										break;

									case "zip2":
										if(workAddress == null){
											workAddress = new MailingAddress();
										}
										workAddress.PostalCode = val;
										break;

									case "company":
										currentContact.AddField("Company", val);
										break;

									case "title":
										currentContact.AddField("Profession", val);
										break;
									
									case "primary":
										// don't know what to do with this!!!
										break;

								}
							}

							// Added after all pairs are read, so each address is added once with
							// every part filled in.
							if(personnalAddress != null){
								personnalAddress.Type = MailingAddress.AddressType.PERSONNAL;
								currentContact.AddAddress(personnalAddress);
							}

							if(workAddress != null){
								workAddress.Type = MailingAddress.AddressType.BUSINESS;
								currentContact.AddAddress(workAddress);
							}

							// Whatever remains after the last pair is appended; e.g. "note bob hi
							// <name:Bob Smith> bye" yields FullName "Bob Smith" and Notes "hi
							// bye". Notes is added even when empty.
							notes += lineReader.ReadToEnd();
							currentContact.AddField("Notes", notes);

						}
					}
				}

				currentAddressBookReader.Close();
			}
		}

		public void AddAddressBook(AddressBook addressBookName){
		}

		public void CloseCurrentAddressBook(){
		}

		public void AddContactToCurrentAddressBook(Contact contact){
		}

		#endregion

		#region P R I V A T E M E T H O D S 
		/// <summary>
		/// A word ends at a space, or for a quoted word at the closing quote, and a single space
		/// after that quote is dropped; e.g. "\"Bob Smith\" x" returns "Bob Smith" and leaves the
		/// reader at 'x'.
		/// </summary>
		protected string ReadWord(StringReader lineReader){
			
			string word = String.Empty;
			int currentChar = lineReader.Read();

			int separator = ' ';
			if(currentChar == '"'){
				separator = '"';
			} else {
				word += (char) currentChar;
			}

			while((currentChar = lineReader.Read()) != separator && currentChar != -1){
				word += (char) currentChar;
			}

			if(separator == '"' && lineReader.Peek() == ' '){
				lineReader.Read();
			}

			return word;
		}

		/// <summary>
		/// Consumes the separator without including it; at end of line it returns whatever was
		/// read, possibly an empty string.
		/// </summary>
		protected string ReadEntity(StringReader lineReader, char separator){
			string entity = String.Empty;
			int currentChar;

			while((currentChar = lineReader.Read()) != separator && currentChar != -1){
				entity += (char) currentChar;
			}

			return entity;
		}

		/// <summary>
		/// When the next character is not '&lt;', this returns false and consumes nothing.
		/// Otherwise brackets are counted, so nested pairs stay inside the value:
		/// "&lt;k:a&lt;b&gt;c&gt;" gives key "k" and value "a&lt;b&gt;c". The final '&gt;' is
		/// consumed but not stored, and reaching the end of the line ends the value early.
		/// </summary>
		protected bool ReadKeyValue(StringReader lineReader, out string currentKey, out string currentValue){
		
			// skip the '<' char
			if(lineReader.Peek() != '<'){
				currentKey = String.Empty;
				currentValue = String.Empty;
				return false;
			}

			lineReader.Read();


			currentKey = ReadEntity(lineReader, ':');

			int bracketCount = 1;

			currentValue = String.Empty;

			int currentChar = lineReader.Read();

			while(bracketCount >= 1) {

				switch (currentChar){
					case '>':
						bracketCount--;
						break;
					case '<':
						bracketCount++;
						break;
					// Replaced before being appended, so the value holds '\n' wherever the line
					// held character 3.
					case 3:
						// eudora represents \n with a ascii END OF TEXT AND MODE CHANGE
						currentChar = '\n';
						break;
					case -1:
						// end of file
						bracketCount = 0;
						break;
				}

				if(bracketCount >= 1){
					currentValue += (char) currentChar;
					currentChar = lineReader.Read();
				}

			}

			return true;
		}

		#endregion
	}
}
