using MailLib;
using SettingsPackageLib;

namespace EudoraPlugin
{
	/// <summary>
	/// The processor Eudora's settings package names: mailboxes through EudoraMailbox and MailLib,
	/// address books through ContactUtilities and EudoraContacts (which only reads). The Eudora
	/// folder is the package's EudoraDirectory variable.
	/// </summary>
	public class EudoraProcessor : IProcessor
	{
		const string DirectorySymbol = "EudoraDirectory";

		public void MailboxesExtract(ProcessorExtractOptions options)
		{
			EudoraMailbox mailbox = new EudoraMailbox();
			mailbox.FindMailboxes(options.variables[DirectorySymbol]);
			mailbox.ExtractMailboxes(options.pnp, options.outputParent);
			mailbox.Close();
		}

		public object[] MailboxesInsert(ProcessorInsertOptions options)
		{
			Mailbox.InsertMailboxes(options.pnp, options.theValues, typeof(EudoraMailbox), options.variables[DirectorySymbol]);
			return null;
		}

		public void ContactsExtract(ProcessorExtractOptions options)
		{
			ContactUtilities.GenerateContactXML(options.setting, new EudoraContacts(options.variables[DirectorySymbol]), options.outputParent);
		}

		public object[] ContactsInsert(ProcessorInsertOptions options)
		{
			ContactUtilities.ParseContactXML(options.setting, options.theValues, new EudoraContacts(options.variables[DirectorySymbol]));
			return null;
		}
	}
}
