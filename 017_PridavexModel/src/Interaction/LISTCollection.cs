/*
 * Keeps an ordered list of LIST objects on top of CollectionBase, with typed indexing, adding,
 * searching and removal, conversion to and from arrays, and XML text through Serializer. Every
 * typed member goes through the base List view, so the base class checks run on each change. The
 * nested Enumerator wraps the base enumerator and casts each item back to LIST.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{
		[System.Serializable()]
	public  class LISTCollection : CollectionBase 
	{
        
	    public virtual LIST this[int index] 
		{
			get 
			{
				return ((LIST)List[index]);
			}
			set 
			{
				List[index] = value;
			}

		}
        
		public static LIST[] ToArray(LISTCollection LISTCollection)
		{ 
			if (LISTCollection == null) return null; 
			// ToArray(typeof(LIST)) builds a typed array copy of the items. A null collection
			// gives null rather than an empty array, unlike FromArray.
			return (LIST[])LISTCollection.InnerList.ToArray(typeof(LIST)); 
		} 

		
		public static LISTCollection FromArray(LIST[] Array)
		{ 
			LISTCollection col = new LISTCollection(); 
			// A null array yields an empty collection, never null. A null element inside the array
			// makes the base List reject it with ArgumentNullException.
			if (Array == null) return col; 
			for (int i = 0; i < Array.GetLength(0); i++) 
				col.Add(Array[i]); 
			return col; 
		} 
        
		
		public virtual int Add(LIST LIST)
		{ 
			return List.Add(LIST); 
		} 

		
		public virtual void AddRange(LISTCollection LISTCollection) 
		{ 
			System.Collections.IEnumerator enumerator = LISTCollection.GetEnumerator(); 
			while (enumerator.MoveNext()) 
			{ 
				LIST item = (LIST)enumerator.Current; 
				List.Add(item); 
			} 
		} 

		
		public virtual bool Contains(LIST LIST) 
		{ 
			return List.Contains(LIST); 
		} 

		
		public virtual void Remove(LIST LIST) 
		{ 
			List.Remove(LIST);
		} 

		
		public virtual void Insert(int index, LIST LIST)
		{ 
			List.Insert(index, LIST); 
		} 
    
		
		public virtual int IndexOf(LIST LIST) 
		{ 
			return List.IndexOf(LIST); 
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
	    
		
		public static LISTCollection FromXml(string Xml) 
		{
			
	        return (LISTCollection) Serializer.FromXml(Xml, typeof(LISTCollection));
		}
        
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			
			public Enumerator(LISTCollection Collection) 
			{ 
				// The cast calls the base GetEnumerator. Calling the one declared here would build
				// another Enumerator instead of reaching the stored items.
				this._enumerator = ((CollectionBase)Collection).GetEnumerator();  
			}

			
			public virtual LIST Current
			{ 
				get
				{
					return  ((LIST)(this._enumerator.Current));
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
