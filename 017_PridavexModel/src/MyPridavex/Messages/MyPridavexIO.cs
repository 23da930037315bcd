using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System;

namespace Pridavex.Model.MyPridavex.Messages
{
	[Serializable()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
	[DebuggerStepThrough()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	public class MessageRequest
	{
		private Message __Message;
		private string __folderName;
		private MYKASEYA_MAILBOX_REQUEST_TYPES __requestOperation;
		private string __whereClause;
		private int __recordsPerPage;
		private bool __recordsPerPageSpecified;
		private int __pageNumber;
		private bool __pageNumberSpecified;
		[System.Xml.Serialization.XmlElement("Message")]
		public Message _Message
		{
			get
			{
				return this.__Message;
			}
			set
			{
				this.__Message = value;
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public Message Message
		{
			get
			{
				if ((this.__Message == null))
				{
					this.__Message = new Message();
				}
				return this.__Message;
			}
			set
			{
				this.__Message = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string folderName
		{
			get
			{
				return this.__folderName;
			}
			set
			{
				this.__folderName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public MYKASEYA_MAILBOX_REQUEST_TYPES requestOperation
		{
			get
			{
				return this.__requestOperation;
			}
			set
			{
				this.__requestOperation = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string whereClause
		{
			get
			{
				return this.__whereClause;
			}
			set
			{
				this.__whereClause = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public int recordsPerPage
		{
			get
			{
				return this.__recordsPerPage;
			}
			set
			{
				this.__recordsPerPage = value;
				this.recordsPerPageSpecified = true;
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public bool recordsPerPageSpecified
		{
			get
			{
				return this.__recordsPerPageSpecified;
			}
			set
			{
				this.__recordsPerPageSpecified = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public int pageNumber
		{
			get
			{
				return this.__pageNumber;
			}
			set
			{
				this.__pageNumber = value;
				this.pageNumberSpecified = true;
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public bool pageNumberSpecified
		{
			get
			{
				return this.__pageNumberSpecified;
			}
			set
			{
				this.__pageNumberSpecified = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static MessageRequest FromXml(string Xml)
		{
			return ((MessageRequest)(Serializer.FromXml(Xml, typeof(MessageRequest))));
		}
		[System.Xml.Serialization.XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\BackOffice_1.0\Source\Contracts\Models\CoreModels\\MyPridavex\MyPridavex-Mailbox.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	public class MessageResponse
	{
		private MessageCollection __Messages;
		private string __responseMessage;
		private int __recordsPerPage;
		private int __numberOfPages;
		private int __pageNumber;
		[System.Xml.Serialization.XmlArray("Messages")]
		[System.Xml.Serialization.XmlArrayItem(IsNullable=false)]
		public Message[] _Messages
		{
			get
			{
				return MessageCollection.ToArray(this.__Messages);
			}
			set
			{
				this.__Messages = MessageCollection.FromArray(value);
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public MessageCollection Messages
		{
			get
			{
				if ((this.__Messages == null))
				{
					this.__Messages = new MessageCollection();
				}
				return this.__Messages;
			}
			set
			{
				this.__Messages = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string responseMessage
		{
			get
			{
				return this.__responseMessage;
			}
			set
			{
				this.__responseMessage = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public int recordsPerPage
		{
			get
			{
				return this.__recordsPerPage;
			}
			set
			{
				this.__recordsPerPage = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public int numberOfPages
		{
			get
			{
				return this.__numberOfPages;
			}
			set
			{
				this.__numberOfPages = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public int pageNumber
		{
			get
			{
				return this.__pageNumber;
			}
			set
			{
				this.__pageNumber = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static MessageResponse FromXml(string Xml)
		{
			return ((MessageResponse)(Serializer.FromXml(Xml, typeof(MessageResponse))));
		}
		[System.Xml.Serialization.XmlAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\BackOffice_1.0\Source\Contracts\Models\CoreModels\\MyPridavex\MyPridavex-Mailbox.xsd";
			}
			set { }
		}
	}

	[Serializable()]
	[DebuggerStepThrough()]
	[System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DesignerCategory("code")]
	public class Messages
	{
		private MessageCollection __Message;
		[System.Xml.Serialization.XmlElement("Message")]
		public Message[] _Message
		{
			get
			{
				return MessageCollection.ToArray(this.__Message);
			}
			set
			{
				this.__Message = MessageCollection.FromArray(value);
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public MessageCollection Message
		{
			get
			{
				if ((this.__Message == null))
				{
					this.__Message = new MessageCollection();
				}
				return this.__Message;
			}
			set
			{
				this.__Message = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static Messages FromXml(string Xml)
		{
			return ((Messages)(Serializer.FromXml(Xml, typeof(Messages))));
		}
		[System.Xml.Serialization.XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\BackOffice_1.0\Source\Contracts\Models\CoreModels\\MyPridavex\MyPridavex-Mailbox.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	public class Message
	{
		private AttachmentCollection __Attachments;
		private string __CurrState;
		private string __FromName;
		private string __Id;
		private bool __IsUnread;
		private string __MessageBody;
		private string __ReceivedDateTime;
		private string __SentDateTime;
		private string __Subject;
		private string __ToName;
		[System.Xml.Serialization.XmlArray("Attachments")]
		[System.Xml.Serialization.XmlArrayItem(IsNullable=false)]
		public Attachment[] _Attachments
		{
			get
			{
				return AttachmentCollection.ToArray(this.__Attachments);
			}
			set
			{
				this.__Attachments = AttachmentCollection.FromArray(value);
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public AttachmentCollection Attachments
		{
			get
			{
				if ((this.__Attachments == null))
				{
					this.__Attachments = new AttachmentCollection();
				}
				return this.__Attachments;
			}
			set
			{
				this.__Attachments = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string CurrState
		{
			get
			{
				return this.__CurrState;
			}
			set
			{
				this.__CurrState = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string FromName
		{
			get
			{
				return this.__FromName;
			}
			set
			{
				this.__FromName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string Id
		{
			get
			{
				return this.__Id;
			}
			set
			{
				this.__Id = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public bool IsUnread
		{
			get
			{
				return this.__IsUnread;
			}
			set
			{
				this.__IsUnread = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string MessageBody
		{
			get
			{
				return this.__MessageBody;
			}
			set
			{
				this.__MessageBody = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string ReceivedDateTime
		{
			get
			{
				return this.__ReceivedDateTime;
			}
			set
			{
				this.__ReceivedDateTime = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string SentDateTime
		{
			get
			{
				return this.__SentDateTime;
			}
			set
			{
				this.__SentDateTime = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string Subject
		{
			get
			{
				return this.__Subject;
			}
			set
			{
				this.__Subject = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string ToName
		{
			get
			{
				return this.__ToName;
			}
			set
			{
				this.__ToName = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static Message FromXml(string Xml)
		{
			return ((Message)(Serializer.FromXml(Xml, typeof(Message))));
		}
	}

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
	[DebuggerStepThrough()]
	public class Attachments
	{
		private AttachmentCollection __Attachment;
		[System.Xml.Serialization.XmlElement("Attachment")]
		public Attachment[] _Attachment
		{
			get
			{
				return AttachmentCollection.ToArray(this.__Attachment);
			}
			set
			{
				this.__Attachment = AttachmentCollection.FromArray(value);
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public AttachmentCollection Attachment
		{
			get
			{
				if ((this.__Attachment == null))
				{
					this.__Attachment = new AttachmentCollection();
				}
				return this.__Attachment;
			}
			set
			{
				this.__Attachment = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static Attachments FromXml(string Xml)
		{
			return ((Attachments)(Serializer.FromXml(Xml, typeof(Attachments))));
		}
		[System.Xml.Serialization.XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\BackOffice_1.0\Source\Contracts\Models\CoreModels\\MyPridavex\MyPridavex-Mailbox.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
	[GeneratedCode("cxsc", "0.57.0.0")]
	public class Attachment
	{
		private string __AttachmentType;
		private string __ContentType;
		private string __DisplayName;
		private string __FileName;
		private string __Id;
		private string __ImageFileName;
		[System.Xml.Serialization.XmlAttribute()]
		public string AttachmentType
		{
			get
			{
				return this.__AttachmentType;
			}
			set
			{
				this.__AttachmentType = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string ContentType
		{
			get
			{
				return this.__ContentType;
			}
			set
			{
				this.__ContentType = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string DisplayName
		{
			get
			{
				return this.__DisplayName;
			}
			set
			{
				this.__DisplayName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string FileName
		{
			get
			{
				return this.__FileName;
			}
			set
			{
				this.__FileName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string Id
		{
			get
			{
				return this.__Id;
			}
			set
			{
				this.__Id = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute()]
		public string ImageFileName
		{
			get
			{
				return this.__ImageFileName;
			}
			set
			{
				this.__ImageFileName = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static Attachment FromXml(string Xml)
		{
			return ((Attachment)(Serializer.FromXml(Xml, typeof(Attachment))));
		}
	}

	[Serializable]
	public class AttachmentCollection : System.Collections.CollectionBase
	{
		public virtual Attachment this[int index]
		{
			get
			{
				return (Attachment)List[index];
			}
			set
			{
				List[index] = (object)value;
			}
		}
		public static Attachment[] ToArray(AttachmentCollection AttachmentCollection)
		{
			if ((AttachmentCollection == null))
			{
				return null;
			}
			return ((Attachment[])(AttachmentCollection.InnerList.ToArray(typeof(Attachment))));
		}
		public static AttachmentCollection FromArray(Attachment[] Array)
		{
			AttachmentCollection Collection = new AttachmentCollection();
			if ((Array == null))
			{
				return Collection;
			}
			for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
			{
				Collection.Add(Array[i]);
			}
			return Collection;
		}
		public virtual int Add(Attachment Attachment)
		{
			return List.Add(Attachment);
		}
		public virtual void AddRange(AttachmentCollection AttachmentCollection)
		{
			foreach (Attachment Attachment in AttachmentCollection)
			{
				List.Add(Attachment);
			}
		}
		public virtual bool Contains(Attachment Attachment)
		{
			return List.Contains(Attachment);
		}
		public virtual void Remove(Attachment Attachment)
		{
			List.Remove(Attachment);
		}
		public virtual void Insert(int index, Attachment Attachment)
		{
			List.Insert(index, Attachment);
		}
		public virtual int IndexOf(Attachment Attachment)
		{
			return List.IndexOf(Attachment);
		}
		public virtual Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static AttachmentCollection FromXml(string Xml)
		{
			return ((AttachmentCollection)(Serializer.FromXml(Xml, typeof(AttachmentCollection))));
		}
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			public Enumerator(AttachmentCollection Collection)
			{
				this._enumerator = ((System.Collections.CollectionBase)Collection).GetEnumerator();
			}
			public virtual Attachment Current
			{
				get
				{
					return ((Attachment)(this._enumerator.Current));
				}
			}
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}
			public virtual void Reset()
			{
				_enumerator.Reset();
			}
			public virtual bool MoveNext()
			{
				return _enumerator.MoveNext();
			}
		}
	}

	[Serializable]
	public class MessageCollection : System.Collections.CollectionBase
	{
		public virtual Message this[int index]
		{
			get
			{
				return (Message)List[index];
			}
			set
			{
				List[index] = (object)value;
			}
		}
		public static Message[] ToArray(MessageCollection MessageCollection)
		{
			if ((MessageCollection == null))
			{
				return null;
			}
			return ((Message[])(MessageCollection.InnerList.ToArray(typeof(Message))));
		}
		public static MessageCollection FromArray(Message[] Array)
		{
			MessageCollection Collection = new MessageCollection();
			if ((Array == null))
			{
				return Collection;
			}
			for (int i = 0; (i < Array.GetLength(0)); i = (i + 1))
			{
				Collection.Add(Array[i]);
			}
			return Collection;
		}
		public virtual int Add(Message Message)
		{
			return List.Add(Message);
		}
		public virtual void AddRange(MessageCollection MessageCollection)
		{
			foreach (Message Message in MessageCollection)
			{
				List.Add(Message);
			}
		}
		public virtual bool Contains(Message Message)
		{
			return List.Contains(Message);
		}
		public virtual void Remove(Message Message)
		{
			List.Remove(Message);
		}
		public virtual void Insert(int index, Message Message)
		{
			List.Insert(index, Message);
		}
		public virtual int IndexOf(Message Message)
		{
			return List.IndexOf(Message);
		}
		public virtual Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static MessageCollection FromXml(string Xml)
		{
			return ((MessageCollection)(Serializer.FromXml(Xml, typeof(MessageCollection))));
		}
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			public Enumerator(MessageCollection Collection)
			{
				this._enumerator = ((System.Collections.CollectionBase)Collection).GetEnumerator();
			}
			public virtual Message Current
			{
				get
				{
					return ((Message)(this._enumerator.Current));
				}
			}
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}
			public virtual void Reset()
			{
				_enumerator.Reset();
			}
			public virtual bool MoveNext()
			{
				return _enumerator.MoveNext();
			}
		}
	}

	// No code names a member; XmlSerializer cannot reflect an enum without one, so it holds NONE.
	[System.SerializableAttribute()]
	public enum MYKASEYA_MAILBOX_REQUEST_TYPES { NONE }
}
