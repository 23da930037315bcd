using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Progression;
using SettingsPackageLib;
using Tortaza;

namespace MailLib
{
  /// <summary>
  /// Provides an abstract class for inheriting
  /// classes that implement methods for extracting and applying
  /// mailboxes to the database. Each mail client plug-in may retrieve
  /// mailboxes from a different system in different ways. However, all
  /// clients must store the same set of minimal information about
  /// mailboxes.
  /// </summary>
  public abstract class Mailbox
	{
    // PUBLIC TYPES ///////////////////////////////////////////////////////////

    /// <summary>
    /// Contains basic information about mailboxes.
    /// </summary>
    public struct Folder
    {
      public Folder( string name, string displayName, object appSpecificData )
      {
        Name = name;
        DisplayName = displayName;
        AppSpecificData = appSpecificData;
      }

      public string Name;
      public string DisplayName;
      public object AppSpecificData;
    }

    // PUBLIC METHODS /////////////////////////////////////////////////////////

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Mailbox()
		{
      // Folders are queued here by EnqueueMailbox during FindMailboxes and read back in insertion
      // order by ExtractMailboxes.
      m_mailboxes = new ArrayList();
    }

    /// <summary>
    /// Add unambiguous name of a mailbox to the list of folders to extract.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="displayName">Displayed name.</param>
    /// <param name="appSpecificData">Additional information.</param>
    public void EnqueueMailbox( string name, string displayName, object appSpecificData )
    {
      // Duplicates are not rejected; call HasMailbox first if the same folder name may be found
      // twice, or it will be extracted twice.
      m_mailboxes.Add( new Folder( name, displayName, appSpecificData ) );
    }

    /// <summary>
    /// Determines whether folder is present in the list.
    /// </summary>
    public bool HasMailbox( string name )
    {
      foreach ( Folder folder in m_mailboxes )
      {
        // Matching is an exact, case-sensitive string comparison on Name only, not DisplayName.
        if ( folder.Name == name )
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Determines whether the mailbox has messages.
    /// </summary>
    /// <param name="mailboxName">Name of the mailbox.</param>
    /// <param name="mailboxSpecificData">Mailbox specific data.</param>
    public abstract bool MailboxHasMessages( string mailboxName, object mailboxSpecificData );

    /// <summary>
    /// Simply gets the first message from
    /// the passed mailbox to extract.
    /// </summary>
    /// <param name="mailboxName">Name of the mailbox to process.</param>
    /// <param name="mailboxSpecificData">Additional information.</param>
    public abstract MailMessage GetFirstMessage( string mailboxName, object mailboxSpecificData );

    /// <summary>
    /// Gets the next message from the
    /// data store. Call this method after a call
    /// to <see cref="GetFirstMessage"/>.
    /// </summary>
    /// <remarks>This method takes no paramaters because it is assumed that
    /// MailboxHasMessages and GetFirstMessage will be called before a number
    /// of calls to GetNextMessage, which means the context will not
    /// have to be explicit.</remarks>
    public abstract MailMessage GetNextMessage();

    /// <summary>
    /// Called at the beginning of the applying process. It makes sure
    /// that the plug-in is ready for applying mailboxes.
    /// </summary>
    public abstract void InitializeApply( object mailboxData );

    /// <summary>
    /// Register mailbox.
    /// </summary>
    public abstract void AddMailbox( string[] subfolders, string[] displaySubfolders );

    /// <summary>
    /// Adds the message to mailbox.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    public abstract void AddMessageToLatestMailbox( MailMessage mailMessage );

    /// <summary>
    /// Searches all available mailboxes one by one, and calls
    /// EnqueueMailbox for each folder it finds.
    /// </summary>
    public abstract void FindMailboxes( object mailboxData );

    /// <summary>
    /// Must be called after all data has been
    /// applied and after FindMailboxes in extraction.
    /// All outstanding database transactions should be committed,
    /// and all resources held by the plug-in should be released.
    /// </summary>
    public abstract void Close();

    /// <summary>
    /// Serializes all the mailboxes in the list to the passed parent element.
    /// </summary>
    /// <param name="pnp">PlatformNeutralPackage.</param>
    /// <param name="parentElement">XML export file.</param>
    public void ExtractMailboxes( PlatformNeutralPackage pnp, XmlElement parentElement )
    {
      Resources resources = new Resources( "MailLib.MyResources", typeof( Mailbox ).Assembly );
      XmlDocument xmlDocument = parentElement.OwnerDocument;

      XmlElement rootElement = xmlDocument.CreateElement( MailSchema.MailboxesElement );
      rootElement.SetAttribute( MailSchema.Type, typeof( KeyTree ).Name );

      parentElement.AppendChild( rootElement );

      // Each folder gets its own try block, so a failure in one mailbox is logged and the loop
      // moves on to the next folder.
      IEnumerator mailboxEnumerator = MailboxEnumerator;
      while ( mailboxEnumerator.MoveNext() )
      {
        Folder currentFolder = ( Folder )mailboxEnumerator.Current;

        try
        {
          // Folders with no messages are skipped entirely and produce no Mailbox_item element.
          if ( MailboxHasMessages( currentFolder.Name, currentFolder.AppSpecificData ) )
          {
            // Report that we're committing to storage.
            Progress.Instance.Step( string.Format( resources.GetString( "StoringMailbox" ), currentFolder.DisplayName ) );

            // Stream the sub mailbox element...
            XmlElement mailboxElement = xmlDocument.CreateElement( MailSchema.MailboxElement );
            mailboxElement.SetAttribute( MailSchema.Name, currentFolder.Name );
            mailboxElement.SetAttribute( MailSchema.DisplayName, currentFolder.DisplayName );

            rootElement.AppendChild( mailboxElement );

            // Create the mailbox messages element...
            XmlElement messagesElement = xmlDocument.CreateElement( MailSchema.MessagesElement );
            messagesElement.SetAttribute( MailSchema.Type, typeof( KeyTree ).Name );

            mailboxElement.AppendChild( messagesElement );

            int messageCount = 1;
            DateTime beginTime = DateTime.Now;

            // Enumerate through messages...
            ArrayList workingFiles = new ArrayList();
            // The stream and its identifier are local to this folder, so every mailbox that has
            // messages starts a new data file on its first message.
            Stream currentMailStream = null;
            string currentMailStreamIdentifier = null;
            for ( MailMessage mailMessage = GetFirstMessage( currentFolder.Name, currentFolder.AppSpecificData );
              mailMessage != null;
              mailMessage = GetNextMessage() )
            {
              try
              {
                // This counter starts at 1 and is never read afterwards.
                ++messageCount;

                // Create the next element...
                XmlElement messageElement = xmlDocument.CreateElement( MailSchema.MessageElement );
                messagesElement.AppendChild( messageElement );

                // This must run before SerializeToFile, which writes through the static stream
                // that this call sets.
                mailMessage.ReferenceOrCreateStream( pnp, ref currentMailStream, ref currentMailStreamIdentifier );
                mailMessage.SerializeToFile( messageElement, pnp );
              }
              catch ( ThreadAbortException )
              {
                // ThreadAbortException is rethrown so that cancelling the thread is not logged and
                // swallowed as one more failed message.
                throw;
              }
              catch ( Exception exc )
              {
                // Only the innermost exception's message goes into the log, and each failed
                // message gets its own entry while the loop continues.
                exc = ExceptionHelper.GetInnermostException( exc );
                Log.Instance.LogItem(
                  string.Format( resources.GetString( "FailedStoringMessage" ), currentFolder.DisplayName, exc.Message.TrimEnd( new char[]{} ) ),
                  Log.LogLevel.Failure );
              }
            }

            // The last data file of the folder is closed here; earlier ones are closed by
            // ReferenceOrCreateStream when it rolls over to a new file.
            if ( currentMailStream != null )
            {
              currentMailStream.Close();
            }

            TimeSpan timeSpan = new TimeSpan( DateTime.Now.Ticks - beginTime.Ticks );

            // Remove orphaned files...
            foreach ( string fileName in workingFiles )
            {
              try
              {
                FileEx.Delete( fileName );
              }
              catch ( ThreadAbortException )
              {
                throw;
              }
              catch ( Exception )
              {
              }
            }
          }
        }
        catch ( ThreadAbortException )
        {
          throw;
        }
        catch ( Exception exc )
        {
          exc = ExceptionHelper.GetInnermostException( exc );
          Log.Instance.LogItem(
            string.Format( resources.GetString( "FailedStoringMailbox" ), currentFolder.DisplayName, exc.Message.TrimEnd( new char[]{} ) ),
            Log.LogLevel.Failure );
        }
      }
    }

    /// <summary>
    /// Reads the data from the XML file and re-creates the mailboxes.
    /// </summary>
    /// <param name="pnp">Source stream package.</param>
    /// <param name="rootElement">Root in XML file.</param>
    /// <param name="mailboxData">Specific data per implementation.</param>
    public static void InsertMailboxes( PlatformNeutralPackage pnp, XmlElement rootElement, Type typeOfMailbox, object mailboxData )
    {
      Resources resources = new Resources( "MailLib.MyResources", typeof( Mailbox ).Assembly );

      // The given type must derive from Mailbox and have a public parameterless constructor, or
      // this throws before any mailbox is applied.
      Mailbox mailbox = ( Mailbox )Activator.CreateInstance( typeOfMailbox );
      mailbox.InitializeApply( mailboxData );

      foreach ( XmlElement mailboxElement in rootElement.SelectNodes( MailSchema.MailboxElement ) )
      {
        try
        {
          string mailboxName = mailboxElement.GetAttribute( MailSchema.Name );
          string displayName = mailboxElement.GetAttribute( MailSchema.DisplayName );

          // Report that we're applying the mailbox into the database.
          Progress.Instance.Step( string.Format( resources.GetString( "ApplyingMailbox" ), mailboxName ) );

          // Name and display name are split the same way, so the two arrays line up by position
          // when both use the same separators.
          string[] subfolders = SplitMailbox( mailboxName );
          string[] displaySubfolders = SplitMailbox( displayName );

          mailbox.AddMailbox( subfolders, displaySubfolders );

          // If the Message element is missing, this is null and the next line throws; the
          // mailbox-level catch then logs the whole mailbox as failed.
          XmlNode messagesElement = mailboxElement.SelectSingleNode( MailSchema.MessagesElement );
          foreach ( XmlElement messageElement in messagesElement.SelectNodes( MailSchema.MessageElement ) )
          {
            MailMessage mailMessage = new MailMessage( messageElement, pnp );

            // Messages whose data file is missing from the package are skipped without being
            // logged.
            if ( mailMessage.IsValid )
            {
              try
              {
                mailbox.AddMessageToLatestMailbox( mailMessage );
              }
              catch ( ThreadAbortException )
              {
                throw;
              }
              catch ( Exception exc )
              {
                exc = ExceptionHelper.GetInnermostException( exc );
                Log.Instance.LogItem(
                  string.Format( resources.GetString( "FailedApplyingMessage" ), mailboxName, exc.Message.TrimEnd( new char[]{} ) ),
                  Log.LogLevel.Failure );
              }
            }
          }

          // Closes the shared read stream after each mailbox. The static identifier is kept, so a
          // later mailbox pointing at the same file would read from a closed stream.
          MailMessage.CloseMailStream();
        }
        catch ( ThreadAbortException )
        {
          throw;
        }
        catch ( Exception exc )
        {
          exc = ExceptionHelper.GetInnermostException( exc );

          // The display name is read again under its own catch so that logging the failure cannot
          // throw a second time.
          string mailboxName = string.Empty;
          try
          {
            mailboxName = mailboxElement.GetAttribute( MailSchema.DisplayName );
          }
          catch ( ThreadAbortException )
          {
            throw;
          }
          catch
          {
          }

          Log.Instance.LogItem(
            string.Format( resources.GetString( "FailedApplyingMailbox" ), mailboxName, exc.Message.TrimEnd( new char[]{} ) ),
            Log.LogLevel.Failure );
        }
      }

      // Called once after all mailboxes, including when some have failed, but not when an
      // exception escapes this loop.
      mailbox.Close();
    }

    /// <summary>
    /// Takes the passed mailbox name and splits it into an array of names, where
    /// each part represents one subfolder.
    /// </summary>
    /// <example>For instance, Slash is typically
    /// the separator between folders in UNIX-based file systems. Thus, the following folder name:
    ///   "MAIL/INBOX"
    /// would be translated into the following string array:
    ///   "MAIL"
    ///   "INBOX"</example>
    private static string[] SplitMailbox( string mailboxName )
    {
      ArrayList subfolders = new ArrayList();

      // A '/' starts a new part and a backslash takes the next character literally. For example
      // "A\/B/C" gives "A/B" and "C". A trailing backslash is dropped.
      StringReader mailboxReader = new StringReader( mailboxName );
      StringBuilder subfolder = new StringBuilder();

      int current;
      while ( ( current = mailboxReader.Read() ) != -1 )
      {
        if ( current == '/' )
        {
          subfolders.Add( subfolder.ToString() );
          subfolder = new StringBuilder();
        }
        else if ( current == '\\' )
        {
          current = mailboxReader.Read();
          if ( current != -1 )
          {
            subfolder.Append( ( char )current );
          }
        }
        else
        {
          subfolder.Append( ( char )current );
        }
      }

      // The last part is always added, so "" gives one empty name and "a/" gives "a" and "".
      subfolders.Add( subfolder.ToString() );

      return ( string[] )subfolders.ToArray( typeof( string ) );
    }

		/// <summary>
		/// Provides the enumerator for mailboxes.
		/// </summary>
    public IEnumerator MailboxEnumerator
		{
			get
			{
				// The enumerator is invalidated if mailboxes are queued while it is in use.
				return m_mailboxes.GetEnumerator();
			}
		}

    // PROTECTED FIELDS ///////////////////////////////////////////////////////

    protected ArrayList m_mailboxes;
   }
}
