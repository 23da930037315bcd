using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System;

namespace Pridavex.Model.Interaction
{
	[Serializable]
	public class TreeNodeCollection : System.Collections.CollectionBase
	{
		public virtual TreeNode this[int index]
		{
			get
			{
				return (TreeNode)List[index];
			}
			set
			{
				List[index] = (object)value;
			}
		}
		public static TreeNode[] ToArray(TreeNodeCollection TreeNodeCollection)
		{
			if ((TreeNodeCollection == null))
			{
				return null;
			}
			return ((TreeNode[])(TreeNodeCollection.InnerList.ToArray(typeof(TreeNode))));
		}
		public static TreeNodeCollection FromArray(TreeNode[] Array)
		{
			TreeNodeCollection Collection = new TreeNodeCollection();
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
		public virtual int Add(TreeNode TreeNode)
		{
			return List.Add(TreeNode);
		}
		public virtual void AddRange(TreeNodeCollection TreeNodeCollection)
		{
			foreach (TreeNode TreeNode in TreeNodeCollection)
			{
				List.Add(TreeNode);
			}
		}
		public virtual bool Contains(TreeNode TreeNode)
		{
			return List.Contains(TreeNode);
		}
		public virtual void Remove(TreeNode TreeNode)
		{
			List.Remove(TreeNode);
		}
		public virtual void Insert(int index, TreeNode TreeNode)
		{
			List.Insert(index, TreeNode);
		}
		public virtual int IndexOf(TreeNode TreeNode)
		{
			return List.IndexOf(TreeNode);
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
		public static TreeNodeCollection FromXml(string Xml)
		{
			return ((TreeNodeCollection)(Serializer.FromXml(Xml, typeof(TreeNodeCollection))));
		}
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			public Enumerator(TreeNodeCollection Collection)
			{
				this._enumerator = ((System.Collections.CollectionBase)Collection).GetEnumerator();
			}
			public virtual TreeNode Current
			{
				get
				{
					return ((TreeNode)(this._enumerator.Current));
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

	[Serializable()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot("UPLOADER_", Namespace = "", IsNullable = false)]
	public class UPLOADER : EventableBaseControl
	{
		private FILECollection __FILE_;
		private string __buttonText;
		private string __buttonImage;
		private string __directory;
		private bool __obscureFiles;
		[System.Xml.Serialization.XmlElement("FILE_")]
		public FILE[] _FILE_
		{
			get
			{
				return FILECollection.ToArray(this.__FILE_);
			}
			set
			{
				this.__FILE_ = FILECollection.FromArray(value);
			}
		}
		[System.Xml.Serialization.XmlIgnore()]
		public FILECollection FILE_
		{
			get
			{
				if ((this.__FILE_ == null))
				{
					this.__FILE_ = new FILECollection();
				}
				return this.__FILE_;
			}
			set
			{
				this.__FILE_ = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string buttonText
		{
			get
			{
				return this.__buttonText;
			}
			set
			{
				this.__buttonText = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string buttonImage
		{
			get
			{
				return this.__buttonImage;
			}
			set
			{
				this.__buttonImage = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string directory
		{
			get
			{
				return this.__directory;
			}
			set
			{
				this.__directory = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public bool obscureFiles
		{
			get
			{
				return this.__obscureFiles;
			}
			set
			{
				this.__obscureFiles = value;
			}
		}
		public override string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static UPLOADER FromXml(string Xml)
		{
			return ((UPLOADER)(Serializer.FromXml(Xml, typeof(UPLOADER))));
		}
		[System.Xml.Serialization.XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
		public virtual string noNamespaceSchemaLocation
		{
			get
			{
				return @"C:\V5.0inf\2004\Contracts\Models\CoreModels\Interaction\InteractionDialog.xsd";
			}
			set
			{
			}
		}
	}

	[Serializable()]
	[DesignerCategory("code")]
	[System.Xml.Serialization.XmlRoot("FILE_", Namespace = "", IsNullable = false)]
	[DebuggerStepThrough()]
	[GeneratedCode("cxsc", "0.57.0.0")]
	public class FILE
	{
		private string __displayName;
		private string __id;
		private string __extension;
		private string __type;
		private string __fileName;
		private string __size;
		[System.Xml.Serialization.XmlAttribute]
		public string displayName
		{
			get
			{
				return this.__displayName;
			}
			set
			{
				this.__displayName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string id
		{
			get
			{
				return this.__id;
			}
			set
			{
				this.__id = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string extension
		{
			get
			{
				return this.__extension;
			}
			set
			{
				this.__extension = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string type
		{
			get
			{
				return this.__type;
			}
			set
			{
				this.__type = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string fileName
		{
			get
			{
				return this.__fileName;
			}
			set
			{
				this.__fileName = value;
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public string size
		{
			get
			{
				return this.__size;
			}
			set
			{
				this.__size = value;
			}
		}
		public virtual string Xml
		{
			get
			{
				return Serializer.ToXml(this, this.GetType());
			}
		}
		public static FILE FromXml(string Xml)
		{
			return ((FILE)(Serializer.FromXml(Xml, typeof(FILE))));
		}
	}

	[Serializable]
	public class FILECollection : System.Collections.CollectionBase
	{
		public virtual FILE this[int index]
		{
			get
			{
				return (FILE)List[index];
			}
			set
			{
				List[index] = (object)value;
			}
		}
		public static FILE[] ToArray(FILECollection FILECollection)
		{
			if ((FILECollection == null))
			{
				return null;
			}
			return ((FILE[])(FILECollection.InnerList.ToArray(typeof(FILE))));
		}
		public static FILECollection FromArray(FILE[] Array)
		{
			FILECollection Collection = new FILECollection();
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
		public virtual int Add(FILE FILE)
		{
			return List.Add(FILE);
		}
		public virtual void AddRange(FILECollection FILECollection)
		{
			foreach (FILE FILE in FILECollection)
			{
				List.Add(FILE);
			}
		}
		public virtual bool Contains(FILE FILE)
		{
			return List.Contains(FILE);
		}
		public virtual void Remove(FILE FILE)
		{
			List.Remove(FILE);
		}
		public virtual void Insert(int index, FILE FILE)
		{
			List.Insert(index, FILE);
		}
		public virtual int IndexOf(FILE FILE)
		{
			return List.IndexOf(FILE);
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
		public static FILECollection FromXml(string Xml)
		{
			return ((FILECollection)(Serializer.FromXml(Xml, typeof(FILECollection))));
		}
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			public Enumerator(FILECollection Collection)
			{
				this._enumerator = ((System.Collections.CollectionBase)Collection).GetEnumerator();
			}
			public virtual FILE Current
			{
				get
				{
					return ((FILE)(this._enumerator.Current));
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
}
