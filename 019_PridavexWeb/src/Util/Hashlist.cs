using System.Collections.Specialized;

namespace Pridavex.Web.Util
{
    /// <summary>
    /// A hashtable that keeps its keys in the order they were added: a missing key reads as null and adding
    /// a key twice throws.
    /// </summary>
    public class Hashlist : OrderedDictionary
    {
    }
}
