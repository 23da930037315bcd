/*
 * Keeps an ordered list of Target objects on CollectionBase, offering typed indexing, add, insert,
 * search and removal, array conversion, and XML text through Serializer. Each typed member hands
 * off to the base List view. The nested Enumerator walks the base enumerator, casting each item to
 * Target.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{
		[System.Serializable()]
	public  class TargetCollection : CollectionBase 
	{
        
	    public virtual Target this[int index] 
		{
			get 
			{
				return ((Target)List[index]);
			}
			set 
			{
				// The base List view throws ArgumentOutOfRangeException for an index outside 0 to
				// Count - 1 and rejects null.
				List[index] = value;
			}

		}
        
		public static Target[] ToArray(TargetCollection TargetCollection)
		{ 
			if (TargetCollection == null) return null; 
			return (Target[])TargetCollection.InnerList.ToArray(typeof(Target)); 
		} 

		
		public static TargetCollection FromArray(Target[] Array)
		{ 
			TargetCollection col = new TargetCollection(); 
			if (Array == null) return col; 
			for (int i = 0; i < Array.GetLength(0); i++) 
				col.Add(Array[i]); 
			return col; 
		} 
        
		
		public virtual int Add(Target Target)
		{ 
			// Returns the new item's index, which equals Count before the call; for example,
			// adding to a two-item collection returns 2.
			return List.Add(Target); 
		} 

		
		public virtual void AddRange(TargetCollection TargetCollection) 
		{ 
			System.Collections.IEnumerator enumerator = TargetCollection.GetEnumerator(); 
			while (enumerator.MoveNext()) 
			{ 
				Target item = (Target)enumerator.Current; 
				List.Add(item); 
			} 
		} 

		
		public virtual bool Contains(Target Target) 
		{ 
			return List.Contains(Target); 
		} 

		
		public virtual void Remove(Target Target) 
		{ 
			List.Remove(Target);
		} 

		
		public virtual void Insert(int index, Target Target)
		{ 
			// Index may range from 0 to Count, where Count appends at the end.
			List.Insert(index, Target); 
		} 
    
		
		public virtual int IndexOf(Target Target) 
		{ 
			return List.IndexOf(Target); 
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
	    
		
		public static TargetCollection FromXml(string Xml) 
		{
			
	        // The cast throws InvalidCastException if Serializer returns another type.
	        return (TargetCollection) Serializer.FromXml(Xml, typeof(TargetCollection));
		}
        
		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator _enumerator;
			
			public Enumerator(TargetCollection Collection) 
			{ 
				this._enumerator = ((CollectionBase)Collection).GetEnumerator();  
			}

			
			public virtual Target Current
			{ 
				get
				{
					// Reading before the first MoveNext, or after it returns false, throws, as the
					// base enumerator does.
					return  ((Target)(this._enumerator.Current));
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
