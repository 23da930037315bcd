/*
 * Holds an ordered list of strings on CollectionBase, with typed access, array conversion and XML
 * text through Serializer. Changes pass through the base List view rather than InnerList, so the
 * base checks run on each change. FromArray and ToArray convert from and to plain arrays, and the
 * nested Enumerator yields each item cast to string.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{

		[System.Serializable()]
	public  class StringCollection : CollectionBase 
	{
        
	    public virtual string this[int index] 
		{
			get 
			{
				return ((string)List[index]);
			}
			set 
			{
				List[index] = value;
			}

		}
        
		public static string[] ToArray(StringCollection StringCollection)
		{ 
			if (StringCollection == null) return null; 
			return (string[])StringCollection.InnerList.ToArray(typeof(string)); 
		} 

		
		public static StringCollection FromArray(string[] Array)
		{ 
			StringCollection col = new StringCollection(); 
			if (Array == null) return col; 
			for (int i = 0; i < Array.GetLength(0); i++) 
				col.Add(Array[i]); 
			return col; 
		} 
        
		
		public virtual int Add(string String)
		{ 
			return List.Add(String); 
		} 

		
		public virtual void AddRange(StringCollection StringCollection) 
		{ 
			System.Collections.IEnumerator enumerator = StringCollection.GetEnumerator(); 
			// Passing this same collection makes MoveNext throw after the first Add, since the
			// base enumerator fails once its list changes.
			while (enumerator.MoveNext()) 
			{ 
				string item = (string)enumerator.Current; 
				List.Add(item); 
			} 
		} 

		
		public virtual bool Contains(string String) 
		{ 
			return List.Contains(String); 
		} 

		
		public virtual void Remove(string String) 
		{ 
			// The base List view rejects a null argument and throws ArgumentException when the
			// string is not in the list.
			List.Remove(String);
		} 

		
		public virtual void Insert(int index, string String)
		{ 
			List.Insert(index, String); 
		} 
    
		
		public virtual int IndexOf(string String) 
		{ 
			// Matching uses Equals, so equal text held in a different string instance is still
			// found. The result is -1 when the string is absent.
			return List.IndexOf(String); 
		} 

     
		
		public virtual Enumerator GetEnumerator() 
		{
			return new Enumerator(this);
		} 

	    
		public virtual string Xml
		{
	        get 
			{
	            // Passes the runtime type, so a subclass is written as itself.
	            return Serializer.ToXml(this, this.GetType());
	        }
	    }
	    
		
		public static StringCollection FromXml(string Xml) 
		{
			
	        return (StringCollection) Serializer.FromXml(Xml, typeof(StringCollection));
		}
        
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			
			public Enumerator(StringCollection Collection) 
			{ 
				this._enumerator = ((CollectionBase)Collection).GetEnumerator();  
			}

			
			public virtual string Current
			{ 
				get
				{
					return  ((string)(this._enumerator.Current));
				}
			} 
		    
			object IEnumerator.Current
			{
				get { return Current; }
			}
			
			public virtual void Reset()
			{ 
				this._enumerator.Reset(); 
			}

			
			public virtual bool MoveNext()
			{ 
				return this._enumerator.MoveNext(); 
			} 
		}
	}
}
