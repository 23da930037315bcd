using System;
using System.Collections.Generic;
using System.Globalization;
using Pridavex.Model.Interaction;
using Pridavex.Web;
using Pridavex.Web.Services;

namespace PridavexWebHost
{
    /// <summary>The host's presentation manager, plainly: state in memory, one theme, the request's culture.</summary>
    public class PresentationManager : IPresentationManager
    {
        readonly Dictionary<string, object> m_window = new Dictionary<string, object>();
        readonly Dictionary<string, object> m_session = new Dictionary<string, object>();
        readonly Stack<Exception> m_criticalErrors = new Stack<Exception>();
        readonly IWebWindow m_webWindow;

        public PresentationManager(IWebWindow _webWindow)
        {
            m_webWindow = _webWindow;
            ThemeName = "Default";
        }

        public string ThemeName { get; set; }
        public string CurrentCultureCode { get { return CultureInfo.CurrentCulture.Name; } }
        public string WebWindowId { get { return m_webWindow.WebWindowId; } }

        /// <summary>
        /// Window keys are prefixed with WebWindowId, so window "main" and name "x" give "mainx".
        /// Session keys are not prefixed. A missing name gives null rather than throwing.
        /// </summary>
        public object RetrieveWindowState(string _name) { object o; return m_window.TryGetValue(WebWindowId + _name, out o) ? o : null; }
        public void StoreWindowState(string _name, object _object) { m_window[WebWindowId + _name] = _object; }
        public void RemoveWindowState(string _name) { m_window.Remove(WebWindowId + _name); }
        public object RetrieveSessionState(string _name) { object o; return m_session.TryGetValue(_name, out o) ? o : null; }
        public void RemoveSessionState(string _name) { m_session.Remove(_name); }
        public void StoreSessionState(string _name, object _object) { m_session[_name] = _object; }

        public void Destroy()
        {
            m_window.Clear();
            m_session.Clear();
        }

        public void PushCriticalError(Exception _exception) { m_criticalErrors.Push(_exception); }
        /// <summary>
        /// Stack.Pop throws on an empty stack, so check HasCriticalError first.
        /// </summary>
        public MESSAGES PopCriticalError() { return GUITools.Instance.ExceptionToMESSAGES(m_criticalErrors.Pop()); }
        public bool HasCriticalError() { return m_criticalErrors.Count > 0; }
    }

    /// <summary>The host's language manager, plainly: strings stay as written (the database culture is en-US).</summary>
    public class LanguageManager : ILanguageManager
    {
        /// <summary>
        /// Every string comes back unchanged, whatever the culture.
        /// </summary>
        public string TranslateString(string _string, string _cultureCode) { return _string; }
        /// <summary>
        /// GetCultureInfo throws for a culture name it does not know.
        /// </summary>
        public CultureInfo GetCulture(string _cultureCode) { return CultureInfo.GetCultureInfo(_cultureCode); }
        /// <summary>
        /// The database culture is the only culture offered.
        /// </summary>
        public IList<CultureInfo> GetCultures() { return new List<CultureInfo> { GetDBCulture() }; }
        public CultureInfo GetDBCulture() { return CultureInfo.GetCultureInfo("en-US"); }
    }
}
