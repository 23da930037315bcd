namespace Pridavex.Web.WebControls.EventArguments
{
    /// <summary>
    /// Kinds of control events. Code may depend on the order of these members, since each name maps
    /// to a number from zero upward, so add new members only at the end.
    /// </summary>
    public enum EventTypesLibrary
    {
        /// <summary>
        /// Event fired when one or more records are selected in a control like ListControl
        /// or TreeControl
        /// </summary>
        RecordsSelection,

        /// <summary>
        /// Event fired when one or more records are sorted in a control like ListControl
        /// in a manner that is driven by something like a mouse click/event
        /// </summary>
        RecordsSorted,

        /// <summary>
        /// Event fired when records are moved in a control like ListControl or TreeControl
        /// </summary>
        RecordMoved,

        /// <summary>
        /// Event fired when a controls screen
        /// is changed -- this case is particular -- all of the data needed for the new screen is included
        /// in the event -- usually this is triggered by some widget -- like a pager
        /// </summary>
        ScreenChanged,

        /// <summary>
        /// Event fired when an action occurs in a control like ListControl/ TreeControl/ DetailsControl/
        /// Leaf control
        /// </summary>
        Action,

        /// <summary>
        /// This event is fired when a specific control is bound -- a control can subscribe to this event
        /// in order to be notified when a control is bound
        /// </summary>
        EventableBaseControl
    }
}
