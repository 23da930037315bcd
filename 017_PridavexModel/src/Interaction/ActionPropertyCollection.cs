namespace Pridavex.Model.Interaction
{
	using System.Collections;
	using System;
	
	/// <summary>
	/// A strongly-typed collection of <see cref="ActionProperty"/> objects.
	/// </summary>
    [Serializable]
	public class ActionPropertyCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets the item at the specified index
		/// </summary>
        public virtual ActionProperty this[int index]
		{
			get { return ( ActionProperty ) List[index]; }
			set { List[index] = value; }
		}

        public static ActionProperty[] ToArray(ActionPropertyCollection ActionPropertyCollection)
        {
            // A null collection gives a null array, not an empty one. The serializer then writes
            // no element for it.
            if (ActionPropertyCollection == null)
                return null;
            return ( ActionProperty[] ) ActionPropertyCollection.InnerList.ToArray( typeof(ActionProperty) );
        }

        public static ActionPropertyCollection FromArray(ActionProperty[] Array)
        {
            // Never returns null. A null or empty array gives an empty collection, so a null list
            // read back from XML comes back empty.
            ActionPropertyCollection Collection = new ActionPropertyCollection();

            if (Array != null)
                for(int I = 0; I < Array.GetLength(0); I++)
                    Collection.Add(Array[I]);

            return Collection;
        }
		
		/// <summary>
		/// Adds the specified <see cref="ActionProperty"/> to the collection.
		/// </summary>
		
		/// <param name="ActionProperty">The <see cref="ActionProperty"/> to add.</param>
		public virtual int Add(ActionProperty ActionProperty)
		{
			return List.Add(ActionProperty);
		}

		/// <summary>
		/// Adds elements from a collection to the end of the collection.
		/// </summary>
		/// <param name="ActionPropertyCollection">The collection whose elements should be added to the end of the <see cref="ActionPropertyCollection"/>.
		///     The collection itself cannot be null, but it can contain elements that are null.</param>
		public virtual void AddRange(ActionPropertyCollection ActionPropertyCollection)
		{
            // A null argument throws here. Items go through List.Add, so the same CollectionBase
            // checks apply as for Add.
            foreach (ActionProperty Item in ActionPropertyCollection)
                List.Add(Item);
		}
		
		/// <summary>
		/// Determines whether the specified <see cref="ActionProperty"/> is in the collection.
		/// </summary>
		
		/// <param name="ActionProperty">The <see cref="ActionProperty"/> to check for.</param>
		/// <returns><c>true</c> if the <see cref="ActionProperty"/> is a member of the collection; otherwise, <c>false</c>.</returns>
		public virtual bool Contains(ActionProperty ActionProperty)
		{
			// ActionProperty does not override Equals, so this matches by reference. A separate
			// object with the same name and value is not found.
			return List.Contains(ActionProperty);
		}
		
		/// <summary>
		/// Removes the first occurrence of a specific <see cref="ActionProperty"/> from the collection.
		/// </summary>
		
		/// <param name="ActionProperty">The <see cref="ActionProperty"/> to remove from the collection.</param>
		public virtual void Remove(ActionProperty ActionProperty)
		{
			// Does nothing if the item is absent. Only the first of several equal references is
			// removed.
			List.Remove(ActionProperty);
		}
		
		/// <summary>
		/// Inserts an element into the collection at the specified index
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="ActionProperty">The <see cref="ActionProperty"/> to insert.</param>
		public virtual void Insert(int index, ActionProperty ActionProperty)
		{
			// The index may range from 0 to Count inclusive. At Count the item is appended, and
			// any other value throws ArgumentOutOfRangeException.
			List.Insert(index, ActionProperty);
		}
		
		/// <summary>
		/// Returns the zero-based index of the first occurrence of a value in the collection.
		/// </summary>

		/// <param name="ActionProperty">The <see cref="ActionProperty"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of <i>ActionProperty</i> in the entire collection, if found; otherwise, -1.</returns>
		public virtual int IndexOf(ActionProperty ActionProperty)
		{
			// Matches by reference, as Contains does. Returns -1 when the item is absent.
			return List.IndexOf(ActionProperty);
		}
		
		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An <see cref="Enumerator"/> for the entire <see cref="ActionPropertyCollection"/>.</returns>
		public virtual Enumerator GetEnumerator()
		{
			// This typed overload hides the CollectionBase one, so foreach over an
			// ActionPropertyCollection yields ActionProperty items without a cast.
			return new Enumerator(this);
		}

        public virtual string Xml
        {
            get { return Serializer.ToXml(this, this.GetType()); }
        }

        public static ActionPropertyCollection FromXml(string Xml)
        {
            return (ActionPropertyCollection) Serializer.FromXml(Xml, typeof(ActionPropertyCollection));
        }


        /// <summary>
        /// Enumerator for the <see cref="ActionPropertyCollection"/> class.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            private IEnumerator _enumerator;

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator"/> class.
            /// </summary>
            /// <param name="Collection">The collection.</param>
            public Enumerator(ActionPropertyCollection Collection)
            {
                // The cast to CollectionBase makes this call the base enumerator over the inner
                // list. Calling the collection's own GetEnumerator would build another Enumerator
                // and recurse without end.
                _enumerator = ((CollectionBase) Collection).GetEnumerator();
            }

            /// <summary>
            /// Gets the current object.
            /// </summary>
            public virtual ActionProperty Current
            {
                // Throws before the first MoveNext and after the last item, as the inner
                // enumerator does.
                get { return (ActionProperty) _enumerator.Current; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// Resets to iterate from the start of the collection.
            /// </summary>
            public virtual void Reset()
            {
                _enumerator.Reset();
            }

            /// <summary>
            /// Moves to the next object in the collection.
            /// </summary>
            public virtual bool MoveNext()
            {
                return _enumerator.MoveNext();
            }
        }
    }
}
