/*
 * Holds the fixed element, attribute and value names used in the mail settings XML, so the writing
 * and reading sides agree on the spelling. Several constants share one string, for example Name
 * and FilterNameElement both being "Name", and Type, FilterTypeElement and ActionTypeElement all
 * being "Type". A change to any shared value therefore affects every use of it.
 */
using System;
using Progression;

namespace MailLib
{
  /// <summary>
  /// Provides the XML schema (tags and attributes) for mail accounts, messages, folders, and so forth.
  /// </summary>
  public sealed class MailSchema
  {
    /// <summary>
    /// These are display names for standard folders, such as "Sent Items", not element names.
    /// </summary>
    public const string InboxFolder = "Inbox";
    public const string OutboxFolder = "Outbox";
    public const string DraftsFolder = "Drafts";
    public const string SentItemsFolder = "Sent Items";
    public const string DeletedItemsFolder = "Deleted Items";
    public const string TemplatesFolder = "Templates";
    public const string JunkFolder = "Junk";

    public const string AccountName = "AccountName";

    public const string MailSettingsElement = "MailSettings";

    public const string DefaultMailAccountElement = "DefaultAccount";

    /// <summary>
    /// The parent element and its repeated children use a base name and the same name with "_item"
    /// appended, a pattern the other list constants also follow.
    /// </summary>
    public const string MailAccountRootElement = "MailAccount";
    public const string MailAccountElement = "MailAccount_item";
    public const string ExchangeAccount = "ExchangeAccount";

    /// <summary>
    /// Mailbox.ExtractMailboxes writes one "Mailbox" element holding "Mailbox_item" children, and
    /// InsertMailboxes selects those children by this name.
    /// </summary>
    public const string MailboxesElement = "Mailbox";
    public const string MailboxElement = "Mailbox_item";

    /// <summary>
    /// Each mailbox item holds one "Message" element with one "Message_item" per stored message.
    /// </summary>
    public const string MessagesElement = "Message";
    public const string MessageElement = "Message_item";

    /// <summary>
    /// MailMessage.SerializeToFile writes all six of these attributes. The XML-reading MailMessage
    /// constructor uses only the three Length attributes and reads the parts in sequence.
    /// </summary>
    public const string BodyStart = "BodyStart";
    public const string BodyLength = "BodyLength";
    public const string HeadersStart = "HeadersStart";
    public const string HeadersLength = "HeadersLength";
    public const string FlagsStart = "FlagsStart";
    public const string FlagsLength = "FlagsLength";

    public const string Name = "Name";
    public const string HostName = "HostName";
    public const string DisplayName = "DisplayName";
    public const string UserName = "UserName";
    public const string Type = "Type";
    public const string RememberPassword = "RememberPassword";
    public const string Password = "Password";

    /// <summary>
    /// Names for account settings read by code that is not part of this document's visible usages,
    /// so nothing here ties them to a specific element.
    /// </summary>
    public const string PopSettingsParent = "PopSettings";
    public const string LeaveOnServer = "LeaveOnServer";
    public const string IMAPDirectory = "IMAPDirectory";

    /// <summary>
    /// Filter list constants follow the same parent and "_item" pattern, and their child names
    /// reuse the shared "Name" and "Type" strings.
    /// </summary>
    public const string FiltersElement = "Filters";
    public const string FilterElement = "Filters_item";
    public const string FilterNameElement = "Name";
    public const string FilterEnabledElement = "Enabled";
    public const string FilterTypeElement = "Type";
    public const string FilterActionElement = "Action";

    public const string ActionTypeElement = "Type";
    public const string ActionValueElement = "Value";

    public const string FilterConditionTypeElement = "ConditionType";
    public const string FilterConditionElement = "Condition";
    public const string ConditionItemElement = "Item";
    public const string ConditionCustomHeaderItemElement = "CustomHeaderItem";
    public const string ConditionConditionalElement = "Conditional";
    public const string ConditionObjectElement = "Object";

    public const string DefaultSmtpServerElement = "DefaultSmtpServer";
    public const string SmtpServerReferenceElement = "SMTP";
    public const string SmtpServerElement = "SmtpServers_item";
    public const string Port = "Port";

    /// <summary>
    /// Identity items store the addresses under "EMailAddress" and "ReplyToAddress".
    /// </summary>
    public const string AccountIdentitiesElement = "Identity";
    public const string AccountIdentityElement = "Identity_item";
    public const string Organization = "Organization";
    public const string EMail = "EMailAddress";
    public const string ReplyToEMail = "ReplyToAddress";

    public const string Signatures = "Signatures";

    public const string PlainSignatures = "PlainSignatures";
    public const string PlainSignatureItems = "PlainSignatures_item";

    public const string HTMLSignatures = "HTMLSignatures";
    public const string HTMLSignatureItems = "HTMLSignatures_item";

    public const string SignaturePlain = "SignaturePlain";
    public const string SignatureHTML = "SignatureHTML";
    public const string SignatureName = "SignatureName";

    public const string VCardElement = "VCard";
    public const string AttachVCard = "AttachVCard";

    public const string SecureConnectionElement = "SecureConnection";
    public const string SSLValue = "SSL";

    /// <summary>
    /// The values below are the accepted strings for the authentication type. PasswordValue equals
    /// the Password attribute name, so the context decides which one is meant.
    /// </summary>
    public const string SecureAuthenticationElement = "AuthenticationType";
    public const string NoneValue = "None";
    public const string PasswordValue = "Password";
    public const string SPAValue = "SPA";
    public const string APOPValue = "APOP";
    public const string LoginValue = "Login";
    public const string DigestMD5Value = "Digest-MD5";
    public const string CramMD5Value = "Cram-MD5";
    public const string POPBeforeSMTPValue = "POPBeforeSMTP";

    /// <summary>
    /// XMinutes is stored under the name "CheckMessagesMinutes".
    /// </summary>
    public const string XMinutes = "CheckMessagesMinutes";
    public const string CheckForMessagesPeriodically = "CheckForMessagesPeriodically";
    public const string ShowOnlySubscribedFoldersElement = "ShowOnlySubscribedFolders";
  }
}
