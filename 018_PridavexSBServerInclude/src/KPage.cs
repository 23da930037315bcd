/*
 * Base page for the module's web pages. On load it checks the module licence; when the licence has
 * lapsed, it either overlays the page with an expiry notice or replaces the response with that
 * notice. Before the first render, it walks the control tree and passes user-visible text through
 * Xlate.Translate. The licence state comes from tempData rows read through ConnectionFactory, and
 * the resulting expiry date is cached per page instance. Derived pages supply three things:
 * Module, which selects the branch of every module switch; the ScriptManager used for script
 * registration and async error text; and the IDs of controls whose subtrees stay untranslated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Pridavex.Utility.ConnectionString;
using Pridavex.Utility.Globalization;
using Pridavex.SB.Controls;

namespace Pridavex.SB.ServerInclude
{
    public abstract class KPage : System.Web.UI.Page
    {
        /// <summary>
        /// Only IXLAREN is defined, so each switch below has one real case and any other value
        /// falls through to its fallback.
        /// </summary>
        public enum KModule
        {
            IXLAREN,
        }

        // NOTE: Deriving classes MUST override these abstracts properties.
        protected abstract KModule Module { get; }
        /// <summary>
        /// Read by AddScript and by ScriptManager_AsyncPostBackError.
        /// </summary>
        protected abstract ScriptManager ScriptManager { get; }
        /// <summary>
        /// Read at every level of TranslatedEmbeddedStrings. It must not return null, because the
        /// List constructor throws on a null collection.
        /// </summary>
        protected abstract string[] ControlIdsToNotTranslate { get; }
        
        /// <summary>
        /// Filled on the first read of AdminInfo and reused for the rest of this page instance.
        /// </summary>
        AdminInfo m_adminInfo = null;

        /// <summary>
        /// The session is identified only by the sessionId cookie. The method is static and takes
        /// the request explicitly.
        /// </summary>
        public static string GetSessionId(HttpRequest Request)
        {
            return CookieUtilities.GetCookieValue(Request, "sessionId");
        }

        public string SessionId
        {
            get { return GetSessionId(Request); }
        }

        public AdminInfo AdminInfo
        {
            get
            {
                // Looked up once per page instance; later reads return the cached object, even if
                // it came back null.
                if (m_adminInfo == null)
                {
                    m_adminInfo = DatabaseUtilities.GetLoggedInAdminInfo(SessionId);
                }

                return m_adminInfo;
            }
        }

        protected string ModuleShortName
        {
            get
            {
                switch (Module)
                {
                    // Only IXLAREN gets a translated name; the fallback text below is returned
                    // untranslated.
                    case KModule.IXLAREN: return Xlate.Format( "User State Management", new object[] { } );
                }

                return "Unknown Module";
            }
        }

        protected string ModuleLongName
        {
            get
            {
                switch (Module)
                {
                    case KModule.IXLAREN: return Xlate.Format( "Pridavex User State Management", new object[] { } );
                }

                return "Unknown Module";
            }
        }

        /// <summary>
        /// Backing cache for ExpirationDate; null means not yet computed.
        /// </summary>
        protected DateTime? m_expirationDate = null;

        /// <summary>
        /// Computed once per page instance, since the IXLAREN lookup opens a connection and may write.
        /// A module with no case gets the current time, so IsLicensed reports it as expired.
        /// </summary>
        protected DateTime ExpirationDate
        {
            get
            {
                // IXLARENExpirationDate always returns a value, because the installed date is
                // filled on first load. So once this block has run, .Value below does not throw.
                if (m_expirationDate == null)
                {
                    switch (Module)
                    {
                        case KModule.IXLAREN:
                            m_expirationDate = IXLARENExpirationDate();
                        break;

                        default:
                            m_expirationDate = DateTime.Now;
                        break;
                    }
                }

                return m_expirationDate.Value;
            }
        }

        /// <summary>
        /// Reads up to three tempData rows over one connection: the installed date for IXLAREN, the
        /// zzvals14 date and the zzvals17 licence count. It then picks the later date and applies
        /// the zero-licence check.
        /// </summary>
        protected DateTime? IXLARENExpirationDate()
        {
            DateTime? toUse = null;
            DateTime? ixlarenActualValue = null;
            int numberOfLicenses = 0;

            using (IDbConnection conn = ConnectionFactory.OpenDbConnection())
            {
                // Find out if expiration date of IXLAREN.  There is no license number entry storage in this strange custom module.
                string queryString = "SELECT CONVERT(DATETIME, tempValue) AS expirationDate " +
                                     "FROM tempData WHERE tempName = 'IXLAREN-Installed-1.0'";
                SqlCommand dbCommand = new SqlCommand(queryString, conn as SqlConnection);
                SqlDataReader dbReader = dbCommand.ExecuteReader();

                // Only the first row is used; the break stops after it.
                while (dbReader.Read())
                {
                    ixlarenActualValue = (DateTime)dbReader["expirationDate"];
                    break;
                }

                dbReader.Close();

                // If this is the first time the page is loaded, setup the expire date
                if (ixlarenActualValue == null)
                {
                    // No row yet, so the trial end is set to 30 days from now and stored. Later
                    // loads then read that row instead of writing again.
                    DateTime newdt = DateTime.Now;
                    newdt = newdt.AddDays( 30 );
                    
                    // The third argument is the same fixed date that the zero-licence check at the
                    // end of this method compares against.
                    DatabaseUtilities.InsertOrUpdateTempData( "IXLAREN-Installed-1.0"
                                                            , newdt.ToString( "yyyyMMdd 23:59:59:fff" )
                                                            , new DateTime( 2033, 1, 1, 0, 0, 0 )
                                                            );
                    ixlarenActualValue = newdt;
                }

                // A missing zzvals14 row leaves toUse null; it is then replaced by the installed
                // date below.
                string strMasterMask = "zzvals14";
                queryString = "SELECT CONVERT(DATETIME, tempValue) AS expirationDate " +
                              "FROM tempData WHERE tempName = '" + strMasterMask + "'";
                dbCommand = new SqlCommand(queryString, conn as SqlConnection);
                dbReader = dbCommand.ExecuteReader();

                while (dbReader.Read())
                {
                    toUse = (DateTime) dbReader["expirationDate"];
                    break;
                }

                dbReader.Close();

                // ISNULL turns a NULL value into the text 'null', which int.TryParse rejects,
                // leaving numberOfLicenses at 0. A missing row also leaves it at 0.
                dbCommand = new SqlCommand("SELECT ISNULL(tempValue, 'null') AS licenseCount FROM tempData WHERE tempName = 'zzvals17'", conn as SqlConnection);
                dbReader = dbCommand.ExecuteReader();

                while (dbReader.Read())
                {
                    int.TryParse( (string)dbReader["licenseCount"], out numberOfLicenses );
                    break;
                }
            }

            // Use later date
            if (toUse == null || (ixlarenActualValue != null && toUse < ixlarenActualValue))
            {
                // Keeps the later of the two dates. For example, an installed date 10 days ahead
                // and a zzvals14 date 5 days ahead give 10 days ahead; a missing zzvals14 row
                // gives the installed date.
                toUse = ixlarenActualValue;
            }

            // Handle case when is connected to own datbase (and not yet registered with a license under MVM)
            // Forcing licenses to expire early in a manual er manner doesn't work because auto MVM registration
            // overrides the various time table entries. Instead when, and if, the date is 01/01/2033 a license
            // count of 0 causes the license to expire immediately.
            if (ixlarenActualValue < DateTime.Now &&
                toUse.Value.Year == 2033 && toUse.Value.Month == 1 &&
                toUse.Value.Day == 1 && numberOfLicenses == 0)
            {
                // Returning the current moment means the date has already passed, or at best
                // equals now, by the time IsLicensed compares it.
                toUse = DateTime.Now;
            }

            return toUse;
        }

        /// <summary>
        /// Evaluating this can trigger the database read and first-time insert in
        /// IXLARENExpirationDate.
        /// </summary>
        protected bool IsLicensed
        {
            get
            {
                switch (Module)
                {
                    case KModule.IXLAREN:
                        // The comparison is strict, so an expiry equal to the moment of the check
                        // counts as unlicensed.
                        return ExpirationDate > DateTime.Now;
                }

                // Any module without a case is reported unlicensed.
                return false;
            }
        }

        /// <summary>
        /// Counts the rows in ixlarenScriptAssignment on a fresh connection at each read. OnLoad
        /// reads it only for master admins on an unlicensed page.
        /// </summary>
        protected bool HasScriptsScheduled
        {
            get
            {
                switch (Module)
                {
                    case KModule.IXLAREN:
                        {
                            using (IDbConnection conn = ConnectionFactory.OpenDbConnection())
                            {
                                string queryString = "SELECT COUNT(*) AS scriptCount FROM ixlarenScriptAssignment";
                                SqlCommand dbCommand = new SqlCommand(queryString, conn as SqlConnection);
                                int count = 0;
                                SqlDataReader dbReader = dbCommand.ExecuteReader();

                                while (dbReader.Read())
                                {
                                    // COUNT(*) comes back from SQL Server as an int, so the direct
                                    // cast matches the column type.
                                    count = (int) dbReader["scriptCount"];
                                    break;
                                }

                                dbReader.Close();

                                return count > 0;
                            }
                        }
                }

                return false;
            }
        }

        /// <summary>
        /// Same pattern as HasScriptsScheduled, counting rows in ixlarenParams to decide whether
        /// the uninstall link is offered.
        /// </summary>
        protected bool HasClientsInstalled
        {
            get
            {
                switch (Module)
                {
                    case KModule.IXLAREN:
                        {
                            using (IDbConnection conn = ConnectionFactory.OpenDbConnection())
                            {
                                string queryString = "SELECT COUNT(*) AS installCount FROM ixlarenParams";
                                SqlCommand dbCommand = new SqlCommand(queryString, conn as SqlConnection);
                                int count = 0;
                                SqlDataReader dbReader = dbCommand.ExecuteReader();

                                while (dbReader.Read())
                                {
                                    count = (int)dbReader["installCount"];
                                    break;
                                }

                                dbReader.Close();

                                return count > 0;
                            }
                        }
                }

                return false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event first, so handlers such as Page_Load run before
            // the licence check below.
            base.OnLoad(e);

            // Setup page to handle keypresses at form level
            Form.Attributes.Add("onkeypress", "if (document.formConsumeEnterKey) return document.formConsumeEnterKey(event); else return true;");

            // Ensure title and meta tag contents are rendered *before* translating page!!!!!!!
            // Developers have been caught putting things in these from the code behind!
            Page.Header.DataBind();

            // When unlicensed, the notice is built once. It is then either layered over the page
            // or written as the whole response, depending on the browser test below.
            if (!IsLicensed)
            {
                StringBuilder expirationHtml = new StringBuilder();
                // Box size in pixels. Each admin link adds 35 to the height, so 50 becomes 85 with
                // one link and 120 with both.
                int expirationHeight = 50;
                int expirationWidth = 370;

                expirationHtml.Append( Xlate.Format( "{0} expired on {1}.", ModuleShortName, Xlate.DateTimeFormat( ExpirationDate ) ) );
                expirationHtml.Append("<br />");
                expirationHtml.Append( Xlate.Format( "To enable this page, contact your sales representative and order {0}.", ModuleShortName ) );
                expirationHtml.Append("<br />");

                // The clean-up links are offered only to master admins. Each link passes this
                // page's URL-encoded path as caller.
                if (AdminInfo.IsMaster)
                {
                    if (HasScriptsScheduled)
                    {
                        expirationHeight += 35;
                        expirationHtml.Append("<br />");
                        expirationHtml.Append(string.Format("<a href=\"../ASP/removeAllActions.asp?caller={0}\">", HttpUtility.UrlEncode(Request.Url.AbsolutePath)));
                        expirationHtml.Append( Xlate.Format( "Remove all pending {0} scheduled actions.", ModuleShortName ) );
                        expirationHtml.Append("</a>");
                        expirationHtml.Append("<br />");
                    }

                    if (HasClientsInstalled)
                    {
                        expirationHeight += 35;
                        expirationHtml.Append("<br />");
                        expirationHtml.Append(string.Format("<a href=\"../ASP/uninstallAllClients.asp?caller={0}\">", HttpUtility.UrlEncode(Request.Url.AbsolutePath)));
                        expirationHtml.Append( Xlate.Format( "Uninstall the {0} client from all machines.", ModuleShortName ) );
                        expirationHtml.Append("</a>");
                        expirationHtml.Append("<br />");
                    }
                }

                // IE 7 doesn't display message properly (bug?).
                bool isIESeven = false;
                // isIESeven ends up true for IE 7 or later and for user agents containing Gecko,
                // KHTML or Opera. Only other browsers get the plain written response.
                if (Request.Browser.Browser == "IE")
                {
                    if (Request.Browser.MajorVersion >= 7)
                    {
                        isIESeven = true;
                    }
                }
                else if (Request.UserAgent.IndexOf("Gecko") >= 0 || Request.UserAgent.IndexOf("KHTML") >= 0 || Request.UserAgent.IndexOf("Opera") >= 0)
                {
                    isIESeven = true;
                }

                if (isIESeven)
                {
                    // Only direct children of the page are searched for the ID disablePlaceholder.
                    // If none matches, nothing is added and the page renders without the notice.
                    foreach (Control control in this.Controls)
                    {
                        if (control.ID == "disablePlaceholder")
                        {
                            StringBuilder renderHtml = new StringBuilder();

                            // Layers from bottom to top: a gray half-transparent full-window
                            // overlay at z-index 10000, then a black shadow box 15 pixels larger
                            // than the notice (385 by 65 at the base size), then the white
                            // bordered notice at 100003.
                            renderHtml.Append("<div style=\"position: absolute; z-index: 100002; left: 30%; top: 20%; \">");
                            renderHtml.Append(string.Format("<div style=\"position: relative; z-index: 100003; background-color: White; padding: 6px; border-width: 3px; border-style:solid; border-color: Blue; width: {0}px; height: {1}px;\">", expirationWidth, expirationHeight));
                            renderHtml.Append(expirationHtml);
                            renderHtml.Append("</div>");

                            renderHtml.Append(string.Format("<div style=\"background-color: black; position: absolute; left: 5px; top: 5px; width: {0}px; height: {1}px; visibility: visible; z-index: 100001;\"/>", expirationWidth + 15, expirationHeight + 15));

                            renderHtml.Append("</div>");

                            renderHtml.Append("<div style=\"position: fixed; left: 0px; top: 0px; z-index: 10000; width: 100%; height: 100%; background-color: Gray; filter: alpha(opacity=50); opacity: 0.5;\"/>");

                            LiteralControl literalControl = new LiteralControl(renderHtml.ToString());

                            control.Controls.Add(literalControl);
                            break;
                        }
                    }
                }
                else
                {
                    // Response.End stops request processing here, so nothing of the page itself is
                    // sent after the notice.
                    Response.Write(expirationHtml);
                    Response.End();
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Translation runs only on the initial request. It runs at PreRender, after Load
            // handlers and control events, so text set from code-behind during those steps is
            // translated too.
            if (!IsPostBack)
            {
                TranslatedEmbeddedStrings(this);
            }
        }

        public void AddScript(string scriptToAdd)
        {
            // For a page, this.Page is the page itself, so this reads the derived page's
            // ScriptManager. A reference is added only when the collection's Contains reports it
            // absent.
            ScriptManager sm = ((KPage)this.Page).ScriptManager;
            ScriptReference currentJavaScript = new ScriptReference(scriptToAdd);

            if (!sm.Scripts.Contains(currentJavaScript))
            {
                sm.Scripts.Add(currentJavaScript);
            }
        }

        protected void ScriptManager_AsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            // Prefers the KException messages in the chain; only when there are none does the
            // client see every nested message. For example, an Exception wrapping a KException
            // with message X shows X followed by a newline.
            string message = KException.GetIxlarenMessages(e.Exception);

            if (message == string.Empty)
            {
                message = KException.GetNestedMessages(e.Exception);
            }

            ScriptManager.AsyncPostBackErrorMessage = message;
        }

        /// <summary>
        /// Reads and writes the named string property by reflection, so one helper serves unrelated
        /// control types. Blank text is left alone, and with checkForNbsp a value such as
        /// '&amp;nbsp; ' also counts as blank. Any exception, such as a missing property or a null
        /// value, is swallowed and leaves the control unchanged.
        /// </summary>
        void TranslateControl(Control control, Type typeOfControl, string propertyNameToTranslate, bool checkForNbsp)
        {
            try
            {
                string value = (string)typeOfControl.InvokeMember(propertyNameToTranslate, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, control, new object[] { });
                bool shouldTranslate;

                if (checkForNbsp)
                {
                    shouldTranslate = value.Replace("&nbsp;", "").Trim() != string.Empty;
                }
                else
                {
                    shouldTranslate = value.Trim() != string.Empty;
                }

                if (shouldTranslate)
                {
                    typeOfControl.InvokeMember(propertyNameToTranslate, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, control, new object[] { Xlate.Translate(value) });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Translates each column's header, footer and accessible header text. CommandField columns
        /// also get their seven button captions translated.
        /// </summary>
        void TranslateGridView(GridView gridView)
        {
            foreach (DataControlField field in gridView.Columns)
            {
                field.AccessibleHeaderText = Xlate.Translate(field.AccessibleHeaderText);
                field.HeaderText = Xlate.Translate(field.HeaderText);
                field.FooterText = Xlate.Translate(field.FooterText);

                if (field is CommandField)
                {
                    CommandField commField = (CommandField)field;

                    commField.NewText = Xlate.Translate(commField.NewText);
                    commField.InsertText = Xlate.Translate(commField.InsertText);
                    commField.EditText = Xlate.Translate(commField.EditText);
                    commField.SelectText = Xlate.Translate(commField.SelectText);
                    commField.DeleteText = Xlate.Translate(commField.DeleteText);
                    commField.UpdateText = Xlate.Translate(commField.UpdateText);
                    commField.CancelText = Xlate.Translate(commField.CancelText);
                }
            }
        }

        /// <summary>
        /// Recursive walk over the control tree. A control whose ID is listed is skipped together
        /// with its whole subtree. Every other control is recursed into, even when its own type is
        /// excluded from text translation below.
        /// </summary>
        protected void TranslatedEmbeddedStrings(Control parent)
        {
            // Rebuilt from ControlIdsToNotTranslate at every recursion level.
            List<String> controlsToNotTranslate = new List<String>(ControlIdsToNotTranslate);
            foreach (Control control in parent.Controls)
            {
                if (! controlsToNotTranslate.Contains(control.ID))
                {
                    Type typeOfControl = control.GetType();

                    // This is a hack that's necessary because BaseValidators (esp CustomValidator) do not
                    // expose their ToolTip property (see Bug 10775 for more details).
                    MemberInfo[] mi = typeOfControl.GetMember("ToolTip", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
                    // Any control exposing a public ToolTip gets it translated here, before and
                    // regardless of the type filter below; null or empty tooltips are left alone.
                    if (mi != null && mi.Length > 0)
                    {
                        string toolTip = (string)typeOfControl.InvokeMember("ToolTip", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, control, new object[] { });
                        if (toolTip != null && toolTip != string.Empty)
                        {
                            typeOfControl.InvokeMember("ToolTip", BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, control, new object[] { Xlate.Translate(toolTip) });
                        }
                    }

                    // Controls of these types, plain Control, HtmlGenericControl, and types whose
                    // name ends in ascx or starts with DataControl get no text translated here,
                    // though their children still are.
                    if (!(control is HtmlLink) &&
                        !(control is HtmlForm) &&
                        !(control is DataBoundLiteralControl) &&
                        !(control is ScriptManager) &&
                        !(control is UpdatePanel) &&
                        !(control is FormView) &&
                        !(control is FormViewRow) &&
                        !(control is ObjectDataSource) &&
                        !(control is TextBox) &&
                        !(control is HiddenField) &&
                        !(control is Table) &&
                        !(control is ValidationSummary) &&
                        !(control is GridViewRow) &&
                        !(control is AjaxControlToolkit.ListSearchExtender) &&
                        !(control is AjaxControlToolkit.ModalPopupExtender) &&
                        !(control is AjaxControlToolkit.TabContainer) &&
                        !(control is AjaxControlToolkit.CollapsiblePanelExtender) &&
                        !(control is LiteralControl) &&
                        !(control is HtmlHead) &&
                        !(control is DataList) &&
                        !(control is DataListItem) &&
                        !(control is HtmlAnchor) &&
                        !(control is TableRow) &&
                        !(control is TreeView) &&
                        !(control is PlaceHolder) &&
                        !(control is ChartDirector.WebChartViewer) &&
                        typeOfControl != typeof(Control) &&
                        typeOfControl != typeof(System.Web.UI.HtmlControls.HtmlGenericControl) &&
                        !typeOfControl.Name.EndsWith("ascx") &&
                        !typeOfControl.Name.StartsWith("DataControl"))
                    {
                        // Branch order matters because the first matching type wins. KGridView is
                        // tested before GridView so it gets EmptyTableRowText rather than
                        // EmptyDataText, and the cast below requires it to be a GridView.
                        if (control is BaseValidator)
                        {
                            TranslateControl(control, typeOfControl, "ErrorMessage", false);
                            TranslateControl(control, typeOfControl, "Text", false);
                        }
                        else if (control is KGridView)
                        {
                            TranslateControl(control, typeOfControl, "EmptyTableRowText", true);

                            TranslateGridView((GridView)control);
                        }
                        else if (control is GridView)
                        {
                            TranslateControl(control, typeOfControl, "EmptyDataText", true);

                            TranslateGridView((GridView)control);
                        }
                        else if (control is Label)
                        {
                            TranslateControl(control, typeOfControl, "Text", true);
                        }
                        else if (control is Button || control is CheckBox 
                            || control is HtmlTitle || control is TableCell || control is HyperLink)
                        {
                            TranslateControl(control, typeOfControl, "Text", false);
                        }
                        else if (control is HtmlInputButton)
                        {
                            TranslateControl(control, typeOfControl, "Value", false);
                        }
                        else if (control is Panel)
                        {
                            TranslateControl(control, typeOfControl, "GroupingText", true);
                        }
                        else if (control is AjaxControlToolkit.TabPanel)
                        {
                            TranslateControl(control, typeOfControl, "HeaderText", true);
                        }
                        else if (control is DropDownList)
                        {
                            // List items are translated directly, without the blank check that
                            // TranslateControl applies.
                            foreach (ListItem li in ((DropDownList)control).Items)
                            {
                                li.Text = Xlate.Translate(li.Text);
                            }
                        }
                        else if (control is CheckBoxList)
                        {
                            foreach (ListItem li in ((CheckBoxList)control).Items)
                            {
                                li.Text = Xlate.Translate(li.Text);
                            }
                        }
                    }

                    TranslatedEmbeddedStrings(control);
                }
            }
        }
    }
}
