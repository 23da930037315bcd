using System.Collections;

namespace Tortaza
{
	/// <summary>
	/// Deep Copy Interface that allows deep copies between different instances of a class
	/// </summary>
	public interface IDeepCopy
	{
		/// <summary>
		/// The copy shares no mutable state with the source.
		/// </summary>
		object CreateDeepCopy();
	}

	/// <summary>
	/// Defines an interface for an item logging values
	/// </summary>
	public interface ILogItem
	{
		string Name {get;}
		/// <summary>
		/// The level at which this item is logged.
		/// </summary>
		Log.LogLevel Level {get;}
    }

	/// <summary>
	/// Defines an interface for objects storing a collection of name/value pairs, like Request or List.
	/// </summary>
	public interface IValuesCollection : ICollection
	{
		/// <summary>
		/// Gives the values alone, apart from the names.
		/// </summary>
		ICollection Values {get;}
	}
}
