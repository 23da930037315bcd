/*
 * A mail message holds its headers as a string, its body as bytes and a Flags object, and it can
 * be stored in two ways: through runtime serialization with named entries, or in a shared data
 * stream described by attributes on an XML element. For the stream form, ReferenceOrCreateStream
 * must run before SerializeToFile, which appends headers, body and flags to the static
 * s_currentMailStream and records where each part starts and how long it is. The XML-reading
 * constructor reopens that stream only when the stored identifier changes, then reads the three
 * parts one after another from the current position. Messages must therefore be read back in the
 * order they were written, and CloseMailStream resets the shared state between runs.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Progression;
using Tortaza;

namespace MailLib
{
	/// <summary>
	/// Encompasses all data needed to represent an e-mail message on disk.
	/// </summary>
	[Serializable]
	public class MailMessage : PNPSerializable, ISerializable
	{
    /// <summary>
    /// Left out of runtime serialization. It starts true and is set to false only by the XML
    /// constructor when the named data file is missing.
    /// </summary>
    [NonSerialized]
    private bool m_isValid = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="MailMessage"/> class.
		/// </summary>
		public MailMessage()
		{}

		/// <summary>
		/// The values run from 0 (Lowest) to 4 (Highest). The binary flag layout stores them as a
		/// uint, and runtime serialization stores them as an int.
		/// </summary>
		public enum MessagePriority : uint
		{
			Lowest,
			Low,
			Normal,
			High,
			Highest
		}

		/// <summary>
		/// Per-message status flags. They are serialized under fixed entry names, and those names
		/// must stay identical in GetObjectData and in the deserializing constructor.
		/// </summary>
		[Serializable]
		public class Flags : ISerializable
		{
			public Flags()
			{}

			/// <summary>
			/// Every name read here must have been written by GetObjectData.
			/// SerializationInfo.GetValue throws on a missing name, so adding a flag breaks reading
			/// of data saved before the change.
			/// </summary>
			public Flags( SerializationInfo info, StreamingContext context )
			{
				m_read = false;
				m_repliedTo = false;
				m_flagged = false;
				m_nestedThread = false;
				m_ignoredThread = false;
				m_offline = false;
				m_watched = false;
				m_partial = false;
				m_forwarded = false;
				m_priority = MailMessage.MessagePriority.Normal;
				m_label = 0;
				m_readReceiptRequested = false;
				m_readReceiptSent = false;
				m_hasAttachment = false;

				m_read = ( bool )info.GetValue( "Read", typeof( bool ) );
				m_repliedTo = ( bool )info.GetValue( "RepliedTo", typeof( bool ) );
				m_flagged = ( bool )info.GetValue( "Flagged", typeof( bool ) );
				m_nestedThread = ( bool )info.GetValue( "NestedThread", typeof( bool ) );
				m_ignoredThread = ( bool )info.GetValue( "IgnoredThread", typeof( bool ) );
				m_offline = ( bool )info.GetValue( "Offline", typeof( bool ) );
				m_watched = ( bool )info.GetValue( "Watched", typeof( bool ) );
				m_partial = ( bool )info.GetValue( "Partial", typeof( bool ) );
				m_forwarded = ( bool )info.GetValue( "Forwarded", typeof( bool ) );
				// The value is stored as an int and cast back through uint. For example, a stored
				// 3 becomes High. Out-of-range numbers are kept unchanged because enum casts do
				// not validate.
				m_priority = ( MailMessage.MessagePriority )( uint )( int )info.GetValue( "Priority", typeof( int ) );
				m_label = ( uint )info.GetValue( "Label", typeof( uint ) );
				m_readReceiptRequested = ( bool )info.GetValue( "ReadReceiptRequested", typeof( bool ) );
				m_readReceiptSent = ( bool )info.GetValue( "ReadReceiptSent", typeof( bool ) );
				m_hasAttachment = ( bool )info.GetValue( "HasAttachment", typeof( bool ) );
			}

			/// <summary>
			/// Writes fourteen entries in total. Priority is the only one whose stored type differs
			/// from its field type.
			/// </summary>
			public void GetObjectData( SerializationInfo info, StreamingContext context )
			{
				info.AddValue( "Read", m_read );
				info.AddValue( "RepliedTo", m_repliedTo );
				info.AddValue( "Flagged", m_flagged );
				info.AddValue( "NestedThread", m_nestedThread );
				info.AddValue( "IgnoredThread", m_ignoredThread );
				info.AddValue( "Offline", m_offline );
				info.AddValue( "Watched", m_watched );
				info.AddValue( "Partial", m_partial );
				info.AddValue( "Forwarded", m_forwarded );
				// Converts through uint to int, so Highest is stored as 4.
				info.AddValue( "Priority", ( int )( uint )m_priority );
				info.AddValue( "Label", m_label );
				info.AddValue( "ReadReceiptRequested", m_readReceiptRequested );
				info.AddValue( "ReadReceiptSent", m_readReceiptSent );
				info.AddValue( "HasAttachment", m_hasAttachment );
			}

			public bool Read { get { return m_read; } set { m_read = value; } }
			public bool RepliedTo { get { return m_repliedTo; } set { m_repliedTo = value; } }
			public bool Flagged { get { return m_flagged; } set { m_flagged = value; } }
			public bool NestedThread { get { return m_nestedThread; } set { m_nestedThread = value; } }
			public bool IgnoredThread { get { return m_ignoredThread; } set { m_ignoredThread = value; } }
			public bool Offline { get { return m_offline; } set { m_offline = value; } }
			public bool Watched { get { return m_watched; } set { m_watched = value; } }
			public bool Partial { get { return m_partial; } set { m_partial = value; } }
			public bool Forwarded { get { return m_forwarded; } set { m_forwarded = value; } }
			public MailMessage.MessagePriority Priority { get { return m_priority; } set { m_priority = value; } }
			public uint Label { get { return m_label; } set { m_label = value; } }

			public bool ReadReceiptRequested { get { return m_readReceiptRequested; } set { m_readReceiptRequested = value; } }
			public bool ReadReceiptSent { get { return m_readReceiptSent; } set { m_readReceiptSent = value; } }

			public bool HasAttachment { get { return m_hasAttachment; } set { m_hasAttachment = value; } }

			private bool m_read = false;
			private bool m_repliedTo = false;
			private bool m_flagged = false;
			private bool m_nestedThread = false;
			private bool m_ignoredThread = false;
			private bool m_offline = false;
			private bool m_watched = false;
			private bool m_partial = false;
			private bool m_forwarded = false;

			/// <summary>
			/// New and runtime-deserialized flags default to Normal priority.
			/// </summary>
			private MessagePriority m_priority = MailMessage.MessagePriority.Normal;
			private uint m_label = 0;

			private bool m_readReceiptRequested = false;
			private bool m_readReceiptSent = false;
			private bool m_hasAttachment = false;
		}

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MailMessage"/> is valid.
    /// </summary>
    /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
    public bool IsValid
    {
      get
      {
        return m_isValid;
      }
      set
      {
        m_isValid = value;
      }
    }

    /// <summary>
    /// SerializeToFile UTF-8 encodes this value, so it must be non-null before the message is
    /// written.
    /// </summary>
    public string Headers
		{
			get
			{
				return m_headers;
			}
			set
			{
				m_headers = value;
			}
		}

		/// <summary>
		/// ReferenceOrCreateStream and SerializeToFile both read Body.Length, so the body must be
		/// non-null before a message is written.
		/// </summary>
		public byte[] Body
		{
			get
			{
				return m_body;
			}
			set
			{
				m_body = value;
			}
		}

		/// <summary>
		/// SaveFlagsToBytes and LoadFlagsFromBytes dereference this object, so it must be non-null
		/// when either is called.
		/// </summary>
		public Flags MessageFlags
		{
			get
			{
				return m_flags;
			}
			set
			{
				m_flags = value;
			}
		}

    /// <summary>
    /// Packs the flags into a fixed layout. BinaryWriter writes each bool as 1 byte and each uint
    /// as 4 bytes, so 9 bools, Priority, Label and 3 bools give 9 + 4 + 4 + 3 = 20 bytes. The 32 is
    /// only the initial capacity.
    /// </summary>
    protected byte[] SaveFlagsToBytes()
    {
      MemoryStream memoryStream = new MemoryStream( 32 );
      using ( BinaryWriter binaryWriter = new BinaryWriter( memoryStream ) )
      {
        binaryWriter.Write( MessageFlags.Read );
        binaryWriter.Write( MessageFlags.RepliedTo );
        binaryWriter.Write( MessageFlags.Flagged );
        binaryWriter.Write( MessageFlags.NestedThread );
        binaryWriter.Write( MessageFlags.IgnoredThread );
        binaryWriter.Write( MessageFlags.Offline );
        binaryWriter.Write( MessageFlags.Watched );
        binaryWriter.Write( MessageFlags.Partial );
        binaryWriter.Write( MessageFlags.Forwarded );
        binaryWriter.Write( ( uint )MessageFlags.Priority );
        binaryWriter.Write( MessageFlags.Label );
        binaryWriter.Write( MessageFlags.ReadReceiptRequested );
        binaryWriter.Write( MessageFlags.ReadReceiptSent );
        binaryWriter.Write( MessageFlags.HasAttachment );

        return memoryStream.ToArray();
      }
    }

    /// <summary>
    /// Must read exactly the order and widths written by SaveFlagsToBytes. An array shorter than 20
    /// bytes makes BinaryReader throw EndOfStreamException partway through, leaving the flags
    /// before that point already set.
    /// </summary>
    protected void LoadFlagsFromBytes( byte[] bytes )
    {
      MemoryStream memoryStream = new MemoryStream( bytes );
      using ( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
      {
        MessageFlags.Read = binaryReader.ReadBoolean();
        MessageFlags.RepliedTo = binaryReader.ReadBoolean();
        MessageFlags.Flagged = binaryReader.ReadBoolean();
        MessageFlags.NestedThread = binaryReader.ReadBoolean();
        MessageFlags.IgnoredThread = binaryReader.ReadBoolean();
        MessageFlags.Offline = binaryReader.ReadBoolean();
        MessageFlags.Watched = binaryReader.ReadBoolean();
        MessageFlags.Partial = binaryReader.ReadBoolean();
        MessageFlags.Forwarded = binaryReader.ReadBoolean();
        MessageFlags.Priority = ( MessagePriority )binaryReader.ReadUInt32();
        MessageFlags.Label = binaryReader.ReadUInt32();
        MessageFlags.ReadReceiptRequested = binaryReader.ReadBoolean();
        MessageFlags.ReadReceiptSent = binaryReader.ReadBoolean();
        MessageFlags.HasAttachment = binaryReader.ReadBoolean();
      }
    }

    // ACCESS //////

    protected static Stream s_currentMailStream = null;
    /// <summary>
    /// Shared by every instance. It names the data file that s_currentMailStream currently refers
    /// to, whether that stream is open for writing or for reading.
    /// </summary>
    protected static string s_currentMailStreamIdentifier = null;

    /// <summary>
    /// The static stream and identifier are cleared after closing, so a later read on the same
    /// identifier reopens the data file.
    /// </summary>
    public static void CloseMailStream()
    {
      if ( s_currentMailStream != null )
      {
        s_currentMailStream.Close();
      }
      s_currentMailStream = null;
      s_currentMailStreamIdentifier = null;
    }

    /// <summary>
    /// The caller owns the ref variables and keeps them across a folder's messages, so consecutive
    /// messages go into the same data file. This method then mirrors them into the static fields
    /// that SerializeToFile writes through.
    /// </summary>
    public void ReferenceOrCreateStream( PlatformNeutralPackage pnp, ref Stream currentMailStream, ref string currentStreamIdentifier )
    {
      // A new file is started when none is open yet, or when this body would push the position
      // past 1073741824 bytes (1 GiB). For example, position 1,073,700,000 plus a 100,000-byte
      // body gives 1,073,800,000, which exceeds the limit and rolls over to a new file. Only the
      // body length is counted here, not the headers or flags.
      if ( currentMailStream == null || currentStreamIdentifier == null || ( currentMailStream.Position + Body.Length ) > 1073741824L )
      {
        if ( currentMailStream != null )
        {
          currentMailStream.Close();
        }

        // The new identifier also ends up in each message element's text, which is how the reader
        // finds the file again.
        currentStreamIdentifier = PathEx.NextFileName();
        currentMailStream = pnp.OpenWriteSettingStream( currentStreamIdentifier );
      }

      s_currentMailStream = currentMailStream;
      s_currentMailStreamIdentifier = currentStreamIdentifier;
    }

    /// <summary>
    /// Rebuilds a message from an element written by SerializeToFile. When the named data file is
    /// absent, IsValid becomes false and Headers, Body and flags keep their defaults: an empty
    /// string, an empty array and a default Flags object.
    /// </summary>
    public MailMessage( XmlElement mailMessageElement, PlatformNeutralPackage pnp )
    {
      long headersLength = SettingsConverter.ConvertToNumber( mailMessageElement.GetAttribute( MailSchema.HeadersLength ) );
      long bodyLength = SettingsConverter.ConvertToNumber( mailMessageElement.GetAttribute( MailSchema.BodyLength ) );
      long flagsLength = SettingsConverter.ConvertToNumber( mailMessageElement.GetAttribute( MailSchema.FlagsLength ) );

      string mailStreamIdentifier = mailMessageElement.InnerText;

      if ( !pnp.HasSettingFile( mailStreamIdentifier ) )
      {
        IsValid = false;
      }
      else
      {
        // If the identifier matches the stream already open, reading continues from that stream's
        // current position instead of seeking to the recorded start attributes.
        if ( s_currentMailStreamIdentifier != mailStreamIdentifier )
        {
          if ( s_currentMailStream != null )
          {
            s_currentMailStream.Close();
          }

          s_currentMailStream = pnp.OpenReadSettingStream( mailStreamIdentifier );
          s_currentMailStreamIdentifier = mailStreamIdentifier;
        }

        // A part whose length is zero or negative is not read at all and keeps its default value.
        if ( headersLength > 0 )
        {
          int headersCount = CheckedLength( headersLength, s_currentMailStream );
          byte[] headerBytes = new byte[ headersCount ];
          // Reads are repeated until the requested count arrives or the stream ends.
          ReadFully( s_currentMailStream, headerBytes, headersCount );
          Headers = Encoding.UTF8.GetString( headerBytes );
        }

        if ( bodyLength > 0 )
        {
          int bodyCount = CheckedLength( bodyLength, s_currentMailStream );
          Body = new byte[ bodyCount ];
          ReadFully( s_currentMailStream, Body, bodyCount );
        }

        if ( flagsLength > 0 )
        {
          int flagsCount = CheckedLength( flagsLength, s_currentMailStream );
          byte[] flagBytes = new byte[ flagsCount ];
          ReadFully( s_currentMailStream, flagBytes, flagsCount );
          LoadFlagsFromBytes( flagBytes );
        }
      }
    }

    /// <summary>
    /// Rejects a length larger than int.MaxValue, or on a seekable stream larger than the bytes
    /// remaining. For example, Length 1000, Position 900 and a request of 150 leave only 100
    /// available, so it throws InvalidDataException. A non-seekable stream is checked only against
    /// int.MaxValue.
    /// </summary>
    private static int CheckedLength( long length, Stream stream )
    {
      long available = stream.CanSeek ? stream.Length - stream.Position : int.MaxValue;
      if ( length > int.MaxValue || length > available )
      {
        throw new InvalidDataException( "Message length exceeds the data available in the mail stream." );
      }

      return ( int )length;
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked, so it loops. If the stream ends early, the
    /// rest of the buffer stays zero-filled.
    /// </summary>
    private static void ReadFully( Stream stream, byte[] buffer, int count )
    {
      int offset = 0;
      while ( offset < count )
      {
        int read = stream.Read( buffer, offset, count - offset );
        if ( read <= 0 )
        {
          break;
        }
        offset += read;
      }
    }

    /// <summary>
    /// Requires an earlier ReferenceOrCreateStream call, because it writes only through the static
    /// stream. It writes headers, body and flags in that order, recording each start from Position
    /// before the write. For example, position 500 with 120 header bytes, a 2000-byte body and 20
    /// flag bytes gives HeadersStart 500, BodyStart 620 and FlagsStart 2620, ending at 2640.
    /// </summary>
    public void SerializeToFile( XmlElement mailMessageElement, PlatformNeutralPackage pnp )
    {
      // The XML constructor reads this text back as the identifier of the file to open.
      mailMessageElement.InnerText = s_currentMailStreamIdentifier;

      s_currentMailStream.Flush();

      // The recorded length is in UTF-8 bytes, not characters, which matches the UTF-8 decode on
      // load.
      byte[] headerBytes = Encoding.UTF8.GetBytes( Headers );
      mailMessageElement.SetAttribute( MailSchema.HeadersStart, SettingsConverter.ConvertToString( s_currentMailStream.Position ) );
      mailMessageElement.SetAttribute( MailSchema.HeadersLength, SettingsConverter.ConvertToString( headerBytes.Length ) );

      s_currentMailStream.Write( headerBytes, 0, headerBytes.Length );
      s_currentMailStream.Flush();

      mailMessageElement.SetAttribute( MailSchema.BodyStart, SettingsConverter.ConvertToString( s_currentMailStream.Position ) );
      mailMessageElement.SetAttribute( MailSchema.BodyLength, SettingsConverter.ConvertToString( Body.Length ) );

      s_currentMailStream.Write( Body, 0, Body.Length );
      s_currentMailStream.Flush();

      byte[] flagBytes = SaveFlagsToBytes();
      mailMessageElement.SetAttribute( MailSchema.FlagsStart, SettingsConverter.ConvertToString( s_currentMailStream.Position ) );
      mailMessageElement.SetAttribute( MailSchema.FlagsLength, SettingsConverter.ConvertToString( flagBytes.Length ) );

      s_currentMailStream.Write( flagBytes, 0, flagBytes.Length );
      s_currentMailStream.Flush();
    }

    /// <summary>
    /// Restores only headers, body and flags. The m_isValid initializer still runs here, so a
    /// runtime-deserialized message reports IsValid as true.
    /// </summary>
    public MailMessage( SerializationInfo info, StreamingContext context )
    {
      m_headers = ( string )info.GetValue( "Headers", typeof( string ) );
      m_body = ( byte[] )info.GetValue( "Body", typeof( byte[] ) );

      m_flags = ( Flags )info.GetValue( "MessageFlags", typeof( Flags ) );
    }

    /// <summary>
    /// These entry names must match the ones read in the deserializing constructor.
    /// </summary>
    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Headers", m_headers );
      info.AddValue( "Body", m_body );

      info.AddValue( "MessageFlags", m_flags );
    }

    // FIELDS /////////////////////////////////////////////////////////////////

    private string m_headers = string.Empty;
		private byte[] m_body = new byte[ 0 ];

		/// <summary>
		/// Each message starts with its own default Flags object, so MessageFlags is non-null
		/// unless a caller assigns null.
		/// </summary>
		private Flags m_flags = new Flags();
	}
}
