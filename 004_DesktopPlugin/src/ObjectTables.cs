using System.Collections;

/// <summary>
/// Various lists of schema data that need to be shared.
/// </summary>
class ObjectTables
{
  /// <summary>
  /// Static and non-generic, so entries are shared per AppDomain and untyped.
  /// </summary>
  internal static Hashtable FirstTable;
  internal static Hashtable SecondTable;
  internal static Hashtable ThirdTable;
  internal static Hashtable FourthTable;
}
