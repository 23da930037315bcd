namespace Pridavex.Model.Interaction
{
    using System;
    using System.Collections;
    /// <summary>
    /// Strongly typed collection of ActionCommand objects
    /// </summary>
    [Serializable()]
    public class ActionCommandCollection : CollectionBase {

        #region Default Indexer for the Collection class (int index)

        /// <summary>
        /// Default index property for ActionCommands
        /// </summary>
        public virtual ActionCommand this[int index] {
            // Throws for an index outside 0..Count-1; the cast fails only if a non-ActionCommand
            // reached the inner list.
            get { return((ActionCommand)(List[index])); }
            set { List[index] = value; }
         }
        #endregion

        #region ToArray Method

        /// <summary>
        /// Converts the Collection to a array of ActionCommand objects.
        /// </summary>
        public static ActionCommand[] ToArray(ActionCommandCollection ActionCommandCollection) {
            // The caller passes its raw backing field, which stays null until the lazy property or
            // the setter creates it.
            if ((ActionCommandCollection == null)) {
                return null;
            }
            // Copies the list into a new ActionCommand array; a null collection maps to null so no
            // element is emitted, while an empty collection gives an empty array.
            return ((ActionCommand[])(ActionCommandCollection.InnerList.ToArray(typeof(ActionCommand))));
        }

        #endregion

        #region FromArray Method

        /// <summary>
        /// Converts an array of ActionCommand objects to a collection
        /// </summary> 
        public static ActionCommandCollection FromArray(ActionCommand[] Array) {
            // A null array still yields an empty collection, never null, so the serializer setter
            // always leaves a usable list behind.
            ActionCommandCollection Collection = new ActionCommandCollection();
            if ((Array == null)) {
                return Collection;
            }
            // Elements are added in array order, so document order survives a round trip; null
            // entries and duplicates are kept as they are.
            for (int Count=0; (Count < Array.GetLength(0)); Count = (Count + 1)) {
                Collection.Add(Array[Count]);
            }
            return Collection;
        }
        #endregion

        #region Add Method
            
        /// <summary>
        /// Adds a ActionCommand to the collection
        /// </summary>
        public virtual int Add(ActionCommand ActionCommand) {
            return List.Add(ActionCommand);
        }
        #endregion

        #region AddRange Method
        
        /// <summary>
        /// Copies the elements of a ActionCommandCollection to the end of the collection
        /// </summary>
        public virtual void AddRange(ActionCommandCollection ActionCommandCollection) {
            // Enumerates the argument, so passing null throws; passing this collection itself
            // modifies it while iterating and fails.
            System.Collections.IEnumerator CollectionEnumerator = ActionCommandCollection.GetEnumerator();
            for (; CollectionEnumerator.MoveNext();) {
                ActionCommand TmpActionCommand = ((ActionCommand)(CollectionEnumerator.Current));
                List.Add(TmpActionCommand);
            }
        }
        #endregion

        #region Contains Method

        /// <summary>
        /// Check is an ActionCommand is a member of the ActionCommandCollection
        /// </summary>
        public virtual bool Contains(ActionCommand ActionCommand) {
            return List.Contains(ActionCommand);
        }
        #endregion

        #region Remove Method
        /// <summary>
        /// Remove a ActionCommand from the collection
        /// </summary>
        public virtual void Remove(ActionCommand ActionCommand) {
            List.Remove(ActionCommand);
        }
        #endregion

        #region Insert Method

        /// <summary>
        /// Insert a ActionCommand into the collection 
        /// </summary>
        public virtual void Insert(int index, ActionCommand ActionCommand) {
            List.Insert(index, ActionCommand);
        }
        #endregion

        #region IndexOf Method

        /// <summary>
        /// Get the location of an element in the collection
        /// </summary>
        public virtual int IndexOf(ActionCommand ActionCommand) {
            return List.IndexOf(ActionCommand);
        }
        #endregion

        #region GetEnumerator()
        
        /// <summary>
        /// Returns an strong typed enumerator for the collection
        /// </summary>
        public new virtual ActionCommandCollection.Enumerator GetEnumerator() {
            // Hides the base GetEnumerator so foreach gets typed ActionCommand items; casting to
            // IEnumerable still reaches the untyped one.
            return new ActionCommandCollection.Enumerator(this);
        }
        #endregion

        #region Xml

        /// <summary>
        /// Get the Xml representation of the collection
        /// </summary>
        public virtual string Xml {
            get {
                // Uses the runtime type, so a subclass is serialized with its own members.
                return Serializer.ToXml(this, this.GetType());
            }
        }

        /// <summary>
        /// Deserializes the Xml to a ActionCommandCollection object
        /// </summary>
        public static ActionCommandCollection FromXml(string Xml) {
            return((ActionCommandCollection)(Serializer.FromXml(Xml, typeof(ActionCommandCollection))));
        }
        #endregion

        /// <summary>
        /// Class implementing the IEnumerator interface for the strong typed collection
        /// </summary>
        public class Enumerator : System.Collections.IEnumerator {
            
            private System.Collections.IEnumerator _enumerator;
            
            public Enumerator(ActionCommandCollection Collection) {
                // Wraps the base list enumerator, so adding or removing items during enumeration
                // invalidates it as usual.
                _enumerator = ((System.Collections.IEnumerable)(Collection)).GetEnumerator();
            }

            public virtual ActionCommand Current {
                get { return ((ActionCommand)(_enumerator.Current)); }
            }

            object IEnumerator.Current {
                // Routes the untyped Current through the typed one so both return the same
                // element.
                get { return this.Current; }
            }
            
            public virtual void Reset() {
                _enumerator.Reset();
            }

            public virtual bool MoveNext() {
                return _enumerator.MoveNext();
            }
        }
    }

}
