#region Using
using System;
using System.Web;
using System.Web.UI;
using Pridavex;
using Pridavex.Model;
using Pridavex.Model.Interaction;
#endregion

namespace Pridavex.Web
{
    /// <summary>
    /// Interface to represent an object that controls the
    /// presentation management for a web site -- this interface
    /// class encapsulates the management of the presentation
    /// layer (including saveing state, removing stale state,
    /// themes for GUI controls, etc) for a web site.
    /// </summary>
    public interface IPresentationManager
    {

        string ThemeName { get; set; }
        string CurrentCultureCode { get; }
        string WebWindowId { get; }
        /// <summary>
        /// Window state is kept per web window, so the same name can hold different objects in
        /// different browser windows.
        /// </summary>
        object RetrieveWindowState(string _name);
        void StoreWindowState(string _name, object _object);
        void RemoveWindowState(string _name);

        /// <summary>
        /// Session state is shared by every window in the session.
        /// </summary>
        object RetrieveSessionState(string _name);
        void RemoveSessionState(string _name);
        void StoreSessionState(string _name, object _object);

        void Destroy();


        /// <summary>
        /// Critical errors are pushed and popped; check HasCriticalError before popping.
        /// </summary>
        void PushCriticalError( Exception _exception );
        MESSAGES PopCriticalError();
        bool HasCriticalError();
    }
}
