namespace Pridavex.Web
{
    /// <summary>
    /// Provides a common interface for all top level web windows
    /// These are the windows that the web window hierarchy is rooted at
    /// </summary>
    public interface IWebWindow
    {
        /// <summary>
        /// Identifier that window-scoped presentation state is kept under.
        /// </summary>
        string WebWindowId { get; }
    }
}
