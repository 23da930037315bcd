/// <summary>
/// Holds two static Hashtable fields, shared across the program and null until assigned.
/// </summary>
internal class SchemaTables
{
    internal static System.Collections.Hashtable TypeTable;
    internal static System.Collections.Hashtable ValueTable;
}
