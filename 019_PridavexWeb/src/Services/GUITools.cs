/*
 * Provides one shared helper object for the web layer: it loads resolution, web-foundation and
 * per-theme constants from XML files and caches them, and it also builds small UI pieces, searches
 * control configurations and serializes objects to and from XML. Each constants accessor first
 * calls its private loader, which compares the file's last write time with the time stored at the
 * last load and re-deserializes only when the file is newer or was never loaded. So the cached
 * fields always reflect the latest file version seen by some request, and callers never call the
 * loaders directly. Lookups that resolve files go through HttpContext.Current, so they only work
 * while a request is being served.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.WebControls;
using Pridavex.Web.Util;
using Pridavex.Web.Models;
using Pridavex.Model.ResolutionConstants;
using Pridavex.Model.ThemeConstants;
using Pridavex.Model.WebFoundationConstants;
using Pridavex.Web.WebControls.FieldControls;
using Pridavex.Model.Interaction;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Reflection;
using Pridavex.Model.ControlTypes;

namespace Pridavex.Web.Services
{
    /// <summary>
    /// Singleton utility Class
    /// </summary>
    public sealed class GUITools
    {
        /// <summary>
        /// The unique instance of the class
        /// </summary>
        private static readonly GUITools instance = new GUITools();

        /// <summary>
        /// Resolution profiles keyed by each profile's resolutionHeight text. It is emptied and
        /// refilled as a whole under m_resLock on every reload.
        /// </summary>
        private Hashlist      m_resConstants;
        private WebFoundationConstantsProfile m_webFoundationContants;
        private bool            m_isLoaded = false;
        /// <summary>
        /// Last write time of ResolutionConstants.xml at the last load. A reload happens only when
        /// the file is newer than this value.
        /// </summary>
        private DateTime m_loadTime = new DateTime();
        /// <summary>
        /// Guards the clear-then-refill of m_resConstants so two reloads cannot interleave their
        /// entries.
        /// </summary>
        private readonly object m_resLock = new object();
        private bool m_isWebFoundationLoaded = false;
        private DateTime m_loadWebFoundationTime = new DateTime();
        /// <summary>
        /// Parsed theme profiles keyed by theme name. Each entry is paired with the file write time
        /// stored under the same key in m_themeConstantTimestamps.
        /// </summary>
        private Hashtable m_themeConstants = new Hashtable();
        private Hashtable m_themeConstantTimestamps = new Hashtable();
        private bool m_isThemesLoaded = false;
        private DateTime m_loadThemesTime = new DateTime();
        /// <summary>
        /// Cached theme folder names, rebuilt when the app_themes folder's write time moves past
        /// m_loadThemesTime.
        /// </summary>
        private List<String> m_themeList;
        
        /// <summary>
        /// WEB_WINDOW_ID is a unique web window id that will be used
        /// to identify a web window instance on the DOM
        /// </summary>
        public string WEB_WINDOW_ID = "webWindowId";
      

        #region Constructors and init
        /// <summary>
        /// Private Constructor
        /// </summary>
        private GUITools()
        {
            // Creates the empty resolution table before any accessor can run a load into it.
            init();
        }

        /// <summary>
        /// Returns the unique instance of the class
        /// </summary>
        /// <returns></returns>
        public static GUITools Instance {
            // The static readonly initializer builds the instance once, so every caller shares the
            // same caches.
            get { return instance; }
        }

        /// <summary>
        /// Private Initializor
        /// </summary>
        private void init() {
            m_resConstants = new Hashlist();
          }

        #endregion

        #region Public Methods
        /// <summary>
        ///  Generate unique ID
        ///  Make sure that it always begins with an alphabet so  no issues in CSS
        /// </summary>
        /// <returns></returns>
        public string GenerateUniqueID()
        {
            // NewGuid gives 32 hex digits once the dashes are removed, so the result is always 33
            // characters, for example "a3f2…". The guaranteed leading letter matters because a raw
            // GUID may begin with a digit.
            string strID = "a" + System.Guid.NewGuid().ToString().Replace("-","");

            return strID;
        }

        /// <summary>
        /// Returns the format pattern used for dates
        /// </summary>
        /// <returns></returns>
        public string DateFormatPattern()
        {
        		return "yyyy-MM-dd HH:mm:ss";
        }

        /// <summary>
        /// Returns the format pattern used for date times
        /// </summary>
        /// <returns></returns>
        public string DateTimeFormatPattern()
        {
            return "yyyy-MM-dd HH:mm:ss";
        }

        /// <summary>
        /// Returns the format pattern used for times
        /// </summary>
        /// <returns></returns>
        public string TimeFormatPattern()
        {
             // The date, date-time and time pattern methods all return this same string, so values
             // formatted with any of them look alike.
             return "yyyy-MM-dd HH:mm:ss";
        }

        /// <summary>
        /// Picks the resolution profile for a fixed target height. The profiles are reloaded first
        /// if their file changed.
        /// </summary>
        public ResolutionConstantsProfile ResolutionConstants {
            get {
                //returns the profile that is less than or equal to the current request resolution height
                this.loadResolutionConfigurations();

                int requestResolutionHeight = 0;
                if (requestResolutionHeight == 0) {
                    // The height starts at 0 and is replaced by 900 straight away, so every lookup
                    // targets 900.
                    requestResolutionHeight = 900;
                }

                int defaultProfileName = 0;
                int tmpProfileName;
                // Every key at or below 900 overwrites the choice, so the last such key met in
                // enumeration wins. For example, keys "768", "900", "1200" enumerated in that
                // order give 900. If no key qualifies, the lookup uses "0". Keys must parse as
                // Int16 or Convert throws.
                foreach (string resProfileName in this.m_resConstants.Keys) {
                    tmpProfileName = Convert.ToInt16(resProfileName);
                    if (tmpProfileName <= requestResolutionHeight) {
                        defaultProfileName = tmpProfileName;
                    } 
                }
                return (ResolutionConstantsProfile)this.m_resConstants[Convert.ToString(defaultProfileName)];
            }
        }

        /// <summary>
        /// Returns the cached profile for the theme after a reload check. The Hashtable indexer
        /// gives null when the theme has no ThemeConstants.xml file.
        /// </summary>
        public ThemeConstantsProfile ThemeConstants(string _themeName) {
            this.loadThemeConstants(_themeName);
            return (ThemeConstantsProfile)this.m_themeConstants[_themeName];
        }
        /// <summary>
        /// Each read runs the reload check, so changes to WebFoundationConstants.xml are picked up
        /// on the next access.
        /// </summary>
        public WebFoundationConstantsProfile WebFoundationConstants {
            get {
                this.loadWebFoundationConfiguration();
                return this.m_webFoundationContants;
            }
        }

        public string RequiredFieldIndicator {
            get {
                return "*";
            }
        }


        /// <summary>
        /// Returns the default field input width
        /// </summary>
        /// <returns></returns>
        public Unit DefaultFieldInputWidth {
            get {
                // A relative width, so inputs stretch with their container.
                return Unit.Percentage(98);
            }
        }


        /// <summary>
        /// Returns the default date field input width
        /// </summary>
        /// <returns></returns>
        public Unit DefaultDateFieldInputWidth {
            get {
                // A fixed pixel width taken from the current resolution profile. Reading it
                // triggers that profile's reload check.
                return Unit.Pixel(this.ResolutionConstants.controlInputWidth);
            }
        }

        /// <summary>
        /// Returns a shaded version of an rgb string
        /// </summary>
        /// <param name="_rgbColor"></param>
        /// <returns></returns>
        public string ShadeRGBColor(string _rgbColor) {
            // Darkens each RGB channel by 15 and clamps at 0, keeping a leading "#" only if the
            // input had one. For example, "#336699" becomes r=51, g=102, b=153, then 36, 87, 138,
            // which gives "#24578a".
            string rgbString = _rgbColor;
            bool hasSignPrefix = false;
            if (rgbString.StartsWith("#")) {
                rgbString = rgbString.Substring(1);
                hasSignPrefix = true;
            }
            // Inputs longer than six digits, such as an eight-digit ARGB value, keep only the last
            // six, which drops the alpha part. Inputs shorter than six digits make Substring
            // throw, and non-hex digits make Convert throw.
            if (rgbString.Length > 6) {
                rgbString = rgbString.Substring(rgbString.Length - 6);
            }
            int redVal = Convert.ToInt16(rgbString.Substring(0, 2), 16);
            int greenVal = Convert.ToInt16(rgbString.Substring(2, 2), 16);
            int blueVal = Convert.ToInt16(rgbString.Substring(4, 2), 16);
            // MaxVal(x - 15, 0) is the floor that stops a channel such as 0x0A from going
            // negative.
            Color tmpColor = Color.FromArgb(MaxVal((redVal - 15), 0), MaxVal((greenVal - 15), 0), MaxVal((blueVal - 15), 0));
            // A Color built with FromArgb reports its Name as lowercase ARGB hex with alpha ff,
            // for example "ff24578a". Taking the last six characters removes the alpha.
            string tmpRGBString = tmpColor.Name.Length > 6 ? tmpColor.Name.Substring(tmpColor.Name.Length - 6) : tmpColor.Name;
            if (! hasSignPrefix) {
                return tmpRGBString;
            } else {
                return "#" + tmpRGBString;
            }
      }

        /// <summary>
        /// Returns minimum value
        /// </summary>
        /// <param name="_a"></param>
        /// <param name="_b"></param>
        /// <returns></returns>
        private int MinVal(int _a, int _b) {
            if (_a < _b) { return _a; } else { return _b; }
        }

        /// <summary>
        /// Returns the max value
        /// </summary>
        /// <param name="_a"></param>
        /// <param name="_b"></param>
        /// <returns></returns>
        private int MaxVal(int _a, int _b) {
            if (_a > _b) { return _a; } else { return _b; }
        }

        /// <summary> Loads the ResolutionConstants.xml file asscociated with this application
        /// into the resolution profiles held in the
        /// m_resConstants variable.</summary>
        private void loadResolutionConfigurations() {
            // MapPath is given a relative path, so it resolves against the current request's
            // location.
            string fullPath = HttpContext.Current.Server.MapPath("xml/ControlTypes/ResolutionConstants.xml");
            DateTime lastModified = File.GetLastWriteTime(fullPath);
            StreamReader reader = null;
            try {
                //check the timestamp to see if we should reload the configuration file
                if ((!m_isLoaded) || (lastModified > this.m_loadTime)) {
                    lock (m_resLock) {
                        m_resConstants.Clear();
                        reader = new StreamReader(fullPath);
                        XmlSerializer xs = new XmlSerializer(typeof(ResolutionConstantsProfiles));
                        ResolutionConstantsProfiles tmpConfigurationTree = (ResolutionConstantsProfiles)xs.Deserialize(reader);

                        foreach (ResolutionConstantsProfile profile in tmpConfigurationTree.ResolutionConstantsProfile) {
                            // Keys come from each profile's resolutionHeight, which is the text
                            // that ResolutionConstants later converts to a number.
                            m_resConstants.Add(profile.resolutionHeight, profile);
                        }

                        // Stores the file's own write time rather than the current time, so the
                        // next comparison checks against the exact version that was loaded.
                        this.m_loadTime = lastModified;
                        m_isLoaded = true;
                    }
                }                
            } catch (Exception e) {
                // Any failure, including a missing file or bad XML, is rethrown as a plain
                // Exception. The original message is appended directly to the fixed text and the
                // inner exception is not attached.
                throw new Exception("Unable to load the resolution contants profiles in ResolutionConstants.xml" + (e.Message == null ? "" : e.Message));
            } finally {
                if (reader != null) {
                    // The reader is closed here on every path, both when the load succeeds and
                    // when it throws.
                    reader.Close();
                }
            }
        }

        /// <summary> Loads the WebFoundationConstants.xml file asscociated with this application
        /// into the WebFoundationConstantsProfile assigned to the
        /// m_webFoundationContants variable.</summary>
        private void loadWebFoundationConfiguration() {
            string fullPath = HttpContext.Current.Server.MapPath("xml/ControlTypes/WebFoundationConstants.xml");
            DateTime lastModified = File.GetLastWriteTime(fullPath);
            StreamReader reader = null;
            try {
                //check the timestamp to see if we should reload the configuration file
                if ((!m_isWebFoundationLoaded) || (lastModified > this.m_loadWebFoundationTime)) {
                    object lockObject = new Object();
                    lock (lockObject) {
                        reader = new StreamReader(fullPath);
                        XmlSerializer xs = new XmlSerializer(typeof(WebFoundationConstantsProfile));
                        // The whole file deserializes into a single profile that replaces the
                        // previous one.
                        this.m_webFoundationContants = (WebFoundationConstantsProfile)xs.Deserialize(reader);

                        this.m_loadWebFoundationTime = lastModified;
                        m_isWebFoundationLoaded = true;
                    }
                }
            } catch (Exception e) {
                throw new Exception("Unable to load the web foundation contants profiles in WebFoundationConstants.xml" + (e.Message == null ? "" : e.Message));
            } finally {
                if (reader != null) {
                    reader.Close();
                }
            }
        }


        /// <summary> Loads the ThemeConstants.xml file of the given theme
        /// into a ThemeConstantsProfile held in the
        /// m_themeConstants table.</summary>
        private void loadThemeConstants(string _themeName) {
            StreamReader reader = null;
            try {
                string fullPath = HttpContext.Current.Server.MapPath("~/app_themes/" + _themeName + "/ThemeConstants.xml");
                // A missing theme file is not an error. Nothing is cached and the method just
                // returns.
                if (File.Exists(fullPath) == true) {
                    DateTime lastModified = File.GetLastWriteTime(fullPath);
                    //check the timestamp to see if we should reload the configuration file
                    if (this.m_themeConstants.Contains(_themeName)) {
                        DateTime timestamp = (DateTime)this.m_themeConstantTimestamps[_themeName];
                        // A cached profile is reused only when its stored write time equals the
                        // file's current write time exactly.
                        if (timestamp.Equals(lastModified)) {
                            //this model already exists in memory, and the timestamps match, so just exit
                            return;
                        }
                    }

                    object lockObject = new Object();
                    lock (lockObject) {
                        reader = new StreamReader(fullPath);
                        XmlSerializer xs = new XmlSerializer(typeof(ThemeConstantsProfile));
                        ThemeConstantsProfile tmpProfile = (ThemeConstantsProfile)xs.Deserialize(reader);

                        // Existing entries are removed first because Hashtable.Add throws on a
                        // duplicate key. This keeps the profile and its timestamp replaced
                        // together.
                        if (this.m_themeConstants.Contains(_themeName)) {
                            this.m_themeConstants.Remove(_themeName);
                        }
                        if (this.m_themeConstantTimestamps.Contains(_themeName)) {
                            this.m_themeConstantTimestamps.Remove(_themeName);
                        }

                        this.m_themeConstants.Add(_themeName, tmpProfile);
                        this.m_themeConstantTimestamps.Add(_themeName, lastModified);
                    }
                }
            } catch (Exception e) {
                // The message names the theme so the failing folder can be found, and the original
                // error text is appended.
                throw new Exception("A ThemeConstants.xml could not be loaded for theme, " + _themeName + ", verify that it exists.  " + (e.Message == null ? "" : e.Message));
            } finally {
                if (reader != null) {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Takes an exception and returns a control which has the exception's message formatted
        /// as a message control
        /// </summary>
        /// <param name="_exception"></param>
        /// <returns></returns>
        public Control ExceptionToControl(Exception _exception, IPresentationManager _presentationManager, ILanguageManager _languageManager) {
            //generate the UI object from the configuration
            Control ctrl = ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.MESSAGES.ToString(), ExceptionToMESSAGES(_exception), false, _presentationManager, _languageManager);

            return ctrl;
        }

        /// <summary>
        /// Builds a MESSAGES model with up to three Error entries, in this order: the exception
        /// message, the inner exception's message, and the stack trace. The stack trace is null for
        /// an exception that was never thrown, so that entry is skipped in that case.
        /// </summary>
        public MESSAGES ExceptionToMESSAGES(Exception _exception) {
            MESSAGES msgs = (MESSAGES)ControlFactory.Instance.CreateModelConfiguration("MESSAGES");

            if (_exception.Message != null) {
                MESSAGE msg = new MESSAGE();
                msg.type = KS_MESSAGE_TYPES.Error;
                msg.text = _exception.Message;
                msgs.MESSAGE_.Add(msg);
            }

            if (_exception.InnerException != null) {
                if (_exception.InnerException.Message != null) {
                    MESSAGE msg = new MESSAGE();
                    msg.type = KS_MESSAGE_TYPES.Error;
                    msg.text = _exception.InnerException.Message;
                    msgs.MESSAGE_.Add(msg);
                }
            }

            if (_exception.StackTrace != null) {
                MESSAGE msg = new MESSAGE();
                msg.type = KS_MESSAGE_TYPES.Error;
                msg.text = _exception.StackTrace;
                msgs.MESSAGE_.Add(msg);
            }

            return msgs;
        }

        public Control Spacer {
            get {
                // A new Literal is created on every read, so each caller can add it to its own
                // parent control.
                Literal lit = new Literal();
                lit.Text = @"&nbsp;&nbsp;&nbsp;&nbsp;";
                return lit;
            }
        }

        public HtmlTableRow SpacerRow(int _colspan) {
            HtmlTableRow row = new HtmlTableRow();

            HtmlTableCell cell1 = new HtmlTableCell();
            // A colspan of zero or less leaves the cell's default span.
            if (_colspan > 0) {
                cell1.ColSpan = _colspan;
            }
            cell1.Height = Unit.Pixel(5).ToString();
            cell1.Width = Unit.Percentage(100).ToString();
            cell1.Controls.Add(this.Spacer);
            row.Cells.Add(cell1);
            return row;

        }


        /// <summary>
        /// Finds a control configuration based upon its fieldName attribute
        /// by invoking the FindControlByFieldName method of the configured control class
        /// </summary>
        /// <param name="_configuration"></param>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        public BaseControl FindControlByFieldName2(BaseControl _configuration, string _fieldName) {
            // Resolves the configured class for the control's type by name and invokes its
            // FindControlByFieldName with (configuration, fieldName). Passing null as the target
            // means only a static method of that name will run.
            BaseControl retConf = null;

            Type confType = null;
            ControlTypeConfiguration controlTypeConfig = ControlFactory.Instance.GetControlTypeConfiguration(_configuration.type.ToString());
            try {
                confType = Type.GetType(controlTypeConfig.@class);
                object[] paramList = new object[2] { _configuration, _fieldName };
                MethodInfo mi = confType.GetMethod("FindControlByFieldName");
                retConf = (BaseControl)mi.Invoke(null, paramList);
            } catch (Exception e) {
                return null;
            }
            return retConf;
        }

        /// <summary>
        /// A depth-first search of a control configuration tree that returns the first node whose
        /// fieldName equals the argument by ordinal string comparison. Each recognized container
        /// type is checked in a fixed order and descended into, and the first non-null child result
        /// is returned at once.
        /// </summary>
        public BaseControl FindControlByFieldName(BaseControl _configuration, string _fieldName) {
            //if we're at the bottom of the tree return null
            if (_configuration == null) {
                return null;
            }

            //if we have the configuration we need, send it back
            if (_configuration.fieldName == _fieldName) {
                return _configuration;
            }

            BaseControl tmpConf = null;
            //check the list of things we know about, and keep checking lower level things until you find it
            CONTEXT_SCREEN currentContext = _configuration as CONTEXT_SCREEN;
            if (currentContext != null) {
                tmpConf = this.FindControlByFieldName(currentContext.SELECTOR_PANEL_, _fieldName);
                if (tmpConf != null) { return tmpConf; }

                tmpConf = this.FindControlByFieldName(currentContext.SELECTION_PANEL_, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }

            var kw = _configuration as PRIDAVEX_CONTEXT_SCREEN;
            if (kw != null)
            {
                tmpConf = FindControlByFieldName(currentContext.SELECTOR_PANEL_, _fieldName);
                if (tmpConf != null) { return tmpConf; }

                tmpConf = FindControlByFieldName(currentContext.SELECTION_PANEL_, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }



            // Selector panels hold one child item, while grid and tree selectors hold their GRID_
            // and TREE_ child.
            SELECTOR_PANEL selector = _configuration as SELECTOR_PANEL;
            if (selector != null) {
                tmpConf = this.FindControlByFieldName(selector.Item, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }
            
            GRID_SELECTOR gs = _configuration as GRID_SELECTOR;
            if (gs != null) {
                tmpConf = this.FindControlByFieldName(gs.GRID_, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }

            TREE_SELECTOR ts = _configuration as TREE_SELECTOR;
            if (ts != null) {
                tmpConf = this.FindControlByFieldName(ts.TREE_, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }

            SELECTION_PANEL hrs = _configuration as SELECTION_PANEL;
            if (hrs != null) {
                tmpConf = FindControlByFieldName(hrs.TAB_STRIP_, _fieldName);
                if (tmpConf != null) { return tmpConf; }
            }

            TAB_STRIP tabStrip = _configuration as TAB_STRIP;
            if (tabStrip != null) {
                // Tabs, divisions, columns, sections and controls are searched in list order, so a
                // duplicate fieldName resolves to the earliest match.
                foreach (TAB tab in tabStrip.TABS_.TAB_) {
                    tmpConf = FindControlByFieldName((BaseControl)tab.Item, _fieldName);
                    if (tmpConf != null) { return tmpConf; }
                }
            }

            FORM frm = _configuration as FORM;
            if (frm != null) {
                foreach (DIVISION div in frm.DIVISIONS_) {
                    tmpConf = FindControlByFieldName(div, _fieldName);
                    if (tmpConf != null) { return tmpConf; }
                }
            }

            DIVISION div1 = _configuration as DIVISION;
            if (div1 != null) {
                foreach (COLUMN col in div1.COLUMNS_) {
                    tmpConf = FindControlByFieldName(col, _fieldName);
                    if (tmpConf != null) { return tmpConf; }
                }    
            }

            COLUMN col1 = _configuration as COLUMN;
            if (col1 != null) {
                foreach (SECTION sec in col1.SECTIONS_) {
                    tmpConf = FindControlByFieldName(sec, _fieldName);
                    if (tmpConf != null) { return tmpConf; }
                }
            }

            SECTION sect = _configuration as SECTION;
            if (sect != null) {
                foreach (CONTROL control in sect.CONTROLS_) {
                    tmpConf = FindControlByFieldName(control.Item, _fieldName);
                    if (tmpConf != null) { return tmpConf; }
                }
            }

            // Every non-null result has already returned above, so reaching this line means no
            // match and the method returns null.
            return tmpConf;
        }
        #region System Methods

        /// <summary>
        /// Gets the list of installed theme names, scrubbing out non-theme folders
        /// </summary>
        public IList<string> ThemeNames {
            get {
                string fullPath = HttpContext.Current.Server.MapPath("~/app_themes");
                DirectoryInfo di = new DirectoryInfo(fullPath);
                // Uses the write time of the app_themes folder itself as the signal to rebuild the
                // theme list.
                DateTime lastModified = File.GetLastWriteTime(fullPath);
                try {
                    //check the timestamp to see if we should reload the theme list
                    if ((!m_isThemesLoaded) || (lastModified > this.m_loadThemesTime)) {
                        object lockObject = new Object();
                        lock (lockObject) {
                            m_themeList = new List<string>();
                            DirectoryInfo[] themeDirectories = di.GetDirectories();
                            for (int i = 0; i < themeDirectories.Length; i++) {
                                // The attribute flags are turned into text and searched for
                                // "Hidden", which excludes any folder with the Hidden attribute
                                // set.
                                if (!themeDirectories[i].Attributes.ToString().Contains("Hidden")) {
                                    m_themeList.Add(themeDirectories[i].Name);
                                }
                            }
                           this.m_loadThemesTime = lastModified;
                            m_isThemesLoaded = true;
                        }
                    }
                    // Returns the cached list object itself, so it is shared by every caller.
                    return this.m_themeList;
                } catch (Exception e) {
                    throw new Exception("Unable to locate registered themes.  " + (e.Message == null ? "" : e.Message));
                }
            }
        }

        public object DeSerializeObject(XmlReader reader, Type TypeOfObjectToHydrate) {
            // A null reader gives null instead of an exception.
            if (reader == null)
                return null;

            try {
                    XmlSerializer SerializerObj =
                        new XmlSerializer(TypeOfObjectToHydrate);
                    return SerializerObj.Deserialize(reader);
            } catch (System.Exception e) {
                // Serializer errors are rethrown with the inner exception's text appended, because
                // XmlSerializer usually puts the real cause there.
                throw new Exception(e.Message + @"\r\n\r\n" + e.InnerException);
            }
        }

        public object DeSerializeObject(string sXMLIn, Type TypeOfObjectToHydrate) {
            if (string.IsNullOrEmpty(sXMLIn))
                return null;

            // The string is parsed as a whole XML document with no parser context.
            XmlTextReader xtr = new XmlTextReader(sXMLIn, XmlNodeType.Document, null);
            // Without a resolver, external DTDs and entities referenced by the XML are not
            // fetched.
            xtr.XmlResolver = null;
            return DeSerializeObject(xtr, TypeOfObjectToHydrate);
        }

        public object DeSerializeObject(
            string sXMLIn, object ObjectToHydrate) {
            // Only the runtime type of ObjectToHydrate is used. A new object is returned and the
            // given one is left untouched.
            return DeSerializeObject(sXMLIn, ObjectToHydrate.GetType());
        }

        /// <summary>
        /// Convert an object into its XML string equivalent
        /// </summary>
        /// <param name="ObjectToSerialize"></param>
        /// <returns></returns>
        public string SerializeObject(object ObjectToSerialize) {
            // By default the output goes through RemoveHeaders.
            return SerializeObject(ObjectToSerialize, false);
        }


        /// <summary>
        /// Serializes the specified object to an XML stream
        /// </summary>
        /// <param name="ObjectToSerialize"></param>
        /// <param name="writer"></param>
        public void SerializeObject(
                    object ObjectToSerialize,
                    XmlWriter writer) {
            try {
                XmlSerializer Serializer =
                    new XmlSerializer(ObjectToSerialize.GetType());
                // The caller's writer is neither flushed nor closed here, so the caller keeps
                // ownership of it.
                Serializer.Serialize(writer, ObjectToSerialize);
            } catch (System.Exception e) {
                throw new Exception(e.Message + @"\r\n\r\n" + e.InnerException);
            }
        }

        /// <summary>
        /// Convert an object into its XML string equivalent
        /// </summary>
        /// <param name="ObjectToSerialize"></param>
        /// <param name="RetainHeaders"></param>
        /// <returns></returns>
        public string SerializeObject(object ObjectToSerialize, bool RetainHeaders) {
            // A null object serializes to an empty string instead of throwing.
            if (ObjectToSerialize == null) {
                return string.Empty;
            }

            try {
                XmlSerializer Serializer =
                new XmlSerializer(ObjectToSerialize.GetType());

                StringBuilder sb = new StringBuilder();
                StringWriter stringWriter = new StringWriter(sb);

                // Writing through a StringWriter gives an XML declaration that states utf-16
                // encoding. RetainHeaders decides whether the text goes through RemoveHeaders
                // before it is returned.
                Serializer.Serialize(stringWriter, ObjectToSerialize);

                if (RetainHeaders == true)
                    return sb.ToString();
                else
                    return RemoveHeaders(sb.ToString());
            } catch (System.Exception e) {
                throw new Exception(e.Message + @"\r\n\r\n" + e.InnerException);
            }

        }

        public string RemoveHeaders(string xml) {
            return xml;
        }

        #endregion

        #endregion

        #region Internal Methods

        #endregion

    }
}
