/*
 * Reads the saved Writer window state of a fixed set of toolbars and turns it into neutral values
 * for visibility, floating, position, alignment and style. It also maps neutral button and toolbar
 * names to the names OpenOffice uses. Each state query builds a configuration path from the
 * toolbar's name and reads one property from WriterWindowState.xcu through a single shared
 * accessor. When nothing is stored, it falls back to a built-in default. The position queries call
 * the floating check first, to pick which property to read. Button names come from a table that is
 * built on first access and cached, and a reverse lookup scans that same table.
 */
using System;
using System.Collections;
using SettingsPackageLib;
using System.Xml;
using System.IO;
using System.Globalization;
using Progression;
using Tortaza;

namespace OpenOfficePlugin
{
	/// <summary>
	/// Supplies the OpenOffice-specific answers that ToolbarNeutralizerBase asks for through its
	/// overrides. Its only state is the accessor made in the constructor and the button table,
	/// which stays null until NameToButtonMap is first read.
	/// </summary>
	public class ToolbarNeutralizer20 : ToolbarNeutralizerBase
	{
		#region Constants

        /// <summary>
        /// Each value is a lower-case toolbar name. It is used both as a Toolbar's Name and as the
        /// last path segment built by BuildToolbarName. Declaring them const is what lets
        /// ToolbarIsFloating use them as case labels. Changing a value changes which stored node is
        /// read and whether the built-in defaults still match.
        /// </summary>
        protected const string AlignmentBar = "alignmentbar";
        protected const string ArrowShapes = "arrowshapes";
        protected const string BasicShapes = "basicshapes";
        protected const string BezierObjectBar = "bezierobjectbar";
        protected const string CalloutShapes = "calloutshapes";
        protected const string ColorBar = "colorbar";
        protected const string DatabaseControls = "databasecontrols";
        protected const string DrawBar = "drawbar";
        protected const string DrawingObjectBar = "drawingobjectbar";
        protected const string DrawTextObjectBar = "drawtextobjectbar";
        protected const string ExtrusionObjectBar = "extrusionobjectbar";
        protected const string FlowChartShapes = "flowchartshapes";
        protected const string FontWorkObjectBar = "fontworkobjectbar";
        protected const string FontWorkShapeTypes = "fontworkshapetypes";
        protected const string FormControls = "formcontrols";
        protected const string FormDesign = "formdesign";
        protected const string FormsFilterBar = "formsfilterbar";
        protected const string FormsNavigationBar = "formsnavigationbar";
        protected const string FrameObjectBar = "frameobjectbar";
        protected const string FullScreenBar = "fullscreenbar";
        protected const string GrafFilterBar = "graffilterbar";
        protected const string GraphicObjectBar = "graphicobjectbar";
        protected const string InsertBar = "insertbar";
        protected const string InsertObjectBar = "insertobjectbar";
        protected const string MediaObjectBar = "mediaobjectbar";
        protected const string MoreDatabaseControls = "moredatabasecontrols";
        protected const string MoreFormControls = "moreformcontrols";
        protected const string MoreXFormControls = "morexformcontrols";
        protected const string NumObjectBar = "numobjectbar";
        protected const string OLEObjectBar = "oleobjectbar";
        protected const string OptimizeTableBar = "optimizetablebar";
        protected const string PreviewObjectBar = "previewobjectbar";
        protected const string StandardBar = "standardbar";
        protected const string StarShapes = "starshapes";
        protected const string SymbolShapes = "symbolshapes";
        protected const string TableObjectBar = "tableobjectbar";
        protected const string TextObjectBar = "textobjectbar";
        protected const string ToolBar = "toolbar";
        protected const string ViewerBar = "viewerbar";
        protected const string XFormControls = "xformcontrols";
        protected const string XFormDesign = "xformdesign";


		#endregion

        #region Member variables

        /// <summary>
        /// This single accessor is created once in the constructor and reused by every read below.
        /// Each read passes it a new PackageLocation, so no read depends on a location object kept
        /// from an earlier call.
        /// </summary>
        private OORAccessor m_oorAccessor;

        #endregion

        #region Constructors

        /// <summary>
        /// Creating the accessor here means every state-reading override can use it as soon as the
        /// object exists. No other setup is needed before the base class calls in.
        /// </summary>
        public ToolbarNeutralizer20()
		{
            m_oorAccessor = new OORAccessor();
		}

		#endregion

        #region ToolbarNeutralizerBase Overrides

        /// <summary>
        /// Because this returns null, the toolbarClasses argument that later reaches
        /// InitializeToolbars and ExtractLayout is null for this class. Both of those overrides
        /// ignore that argument.
        /// </summary>
        protected override Hashtable InitializeToolbarsClasses()
        {
			/* We don't use toolbar classes in OpenOffice, return a null value. */
            return null;
        }

        /// <summary>
        /// The toolbarClasses parameter is not read. The list holds one Toolbar for each of the 41
        /// name constants, each added once and in the same alphabetical order as the constants
        /// above. A new constant only takes part in the state queries if it is also added here.
        /// </summary>
        protected override ArrayList InitializeToolbars(Hashtable toolbarClasses)
        {
            // The initial capacity of 21 only sizes the first backing array. ArrayList grows as
            // the 41 Add calls go past it, so the capacity has no effect on which toolbars are in
            // the list.
            ArrayList toolbars = new ArrayList(21);
            toolbars.Add(new Toolbar(AlignmentBar));
            toolbars.Add(new Toolbar(ArrowShapes));
            toolbars.Add(new Toolbar(BasicShapes));
            toolbars.Add(new Toolbar(BezierObjectBar));
            toolbars.Add(new Toolbar(CalloutShapes));
            toolbars.Add(new Toolbar(ColorBar));
            toolbars.Add(new Toolbar(DatabaseControls));
            toolbars.Add(new Toolbar(DrawBar));
            toolbars.Add(new Toolbar(DrawingObjectBar));
            toolbars.Add(new Toolbar(DrawTextObjectBar));
            toolbars.Add(new Toolbar(ExtrusionObjectBar));
            toolbars.Add(new Toolbar(FlowChartShapes));
            toolbars.Add(new Toolbar(FontWorkObjectBar));
            toolbars.Add(new Toolbar(FontWorkShapeTypes));
            toolbars.Add(new Toolbar(FormControls));
            toolbars.Add(new Toolbar(FormDesign));
            toolbars.Add(new Toolbar(FormsFilterBar));
            toolbars.Add(new Toolbar(FormsNavigationBar));
            toolbars.Add(new Toolbar(FrameObjectBar));
            toolbars.Add(new Toolbar(FullScreenBar));
            toolbars.Add(new Toolbar(GrafFilterBar));
            toolbars.Add(new Toolbar(GraphicObjectBar));
            toolbars.Add(new Toolbar(InsertBar));
            toolbars.Add(new Toolbar(InsertObjectBar));
            toolbars.Add(new Toolbar(MediaObjectBar));
            toolbars.Add(new Toolbar(MoreDatabaseControls));
            toolbars.Add(new Toolbar(MoreFormControls));
            toolbars.Add(new Toolbar(MoreXFormControls));
            toolbars.Add(new Toolbar(NumObjectBar));
            toolbars.Add(new Toolbar(OLEObjectBar));
            toolbars.Add(new Toolbar(OptimizeTableBar));
            toolbars.Add(new Toolbar(PreviewObjectBar));
            toolbars.Add(new Toolbar(StandardBar));
            toolbars.Add(new Toolbar(StarShapes));
            toolbars.Add(new Toolbar(SymbolShapes));
            toolbars.Add(new Toolbar(TableObjectBar));
            toolbars.Add(new Toolbar(TextObjectBar));
            toolbars.Add(new Toolbar(ToolBar));
            toolbars.Add(new Toolbar(ViewerBar));
            toolbars.Add(new Toolbar(XFormControls));
            toolbars.Add(new Toolbar(XFormDesign));
            return toolbars;
        }
        /// <summary>
        /// Gives the configuration node for one toolbar, with no trailing slash, so callers append
        /// "/" and a property name. For example, "standardbar" becomes
        /// "/UIElements/States/private:resource/toolbar/standardbar", and ToolbarIsVisible then
        /// reads ".../standardbar/Visible".
        /// </summary>
        private string BuildToolbarName(Toolbar toolbar)
        {
            return "/UIElements/States/private:resource/toolbar/" + toolbar.Name;
        }

        /// <summary>
        /// Reads the Visible property as a string from WriterWindowState.xcu. A null result means
        /// no stored value, and then a default is used instead.
        /// </summary>
        protected override bool ToolbarIsVisible(Toolbar toolbar)
        {
            string visible = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/Visible", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            // With nothing stored, only standardbar and textobjectbar count as visible. Every
            // other toolbar in the list is treated as hidden.
            if (visible == null)
                return toolbar.Name == StandardBar || toolbar.Name == TextObjectBar;
            // The comparison is exact and case-sensitive. Only the text "true" gives true, so
            // "True", "1" or an empty string all give false.
            return visible == "true";
        }

        /// <summary>
        /// Reads the Docked property. The result is the opposite of docked: true means the toolbar
        /// floats. ToolbarTop and ToolbarLeft both call this to decide which position property to
        /// read.
        /// </summary>
        protected override bool ToolbarIsFloating(Toolbar toolbar)
        {
            string docked = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/Docked", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            // A missing Docked value falls back to a fixed list of toolbars treated as docked.
            // Every toolbar not named in the switch is treated as floating.
            if (docked == null)
            {
                // Eleven names return false here, meaning docked: standardbar, textobjectbar,
                // drawingobjectbar, drawbar, formsnavigationbar, frameobjectbar, mediaobjectbar,
                // oleobjectbar, previewobjectbar, viewerbar and drawtextobjectbar. Other names,
                // such as tableobjectbar, reach the default and return true.
                switch(toolbar.Name)
                {
                    case StandardBar:
                    case TextObjectBar:
                    case DrawingObjectBar:
                    case DrawBar:
                    case FormsNavigationBar:
                    case FrameObjectBar:
                    case MediaObjectBar:
                    case OLEObjectBar:
                    case PreviewObjectBar:
                    case ViewerBar:
                    case DrawTextObjectBar:
                        return false;
                    default:
                        return true;
                }
            }
            // Any stored value other than exactly "true" counts as not docked. For example,
            // "false", "TRUE" or "" all make the toolbar floating.
            return docked != "true";
        }

        /// <summary>
        /// The result depends on ToolbarIsFloating, which reads the Docked value again. The
        /// position is taken from Pos when the toolbar floats and from DockPos when it is docked.
        /// </summary>
        protected override string ToolbarTop(Toolbar toolbar)
        {
            string posString;

            // Calling ToolbarIsFloating here reads the Docked property once more. Its null
            // defaults therefore also decide which position property is read for toolbars with no
            // stored Docked value.
            if (ToolbarIsFloating(toolbar))
            {
                posString = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/Pos", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            }
            else
            {
                posString = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/DockPos", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            }

            // A missing position gives the text "-1", not a number. Callers get strings from every
            // branch of this method.
            if (posString == null)
                return "-1";
            // The stored value is an "x,y" pair, and this method returns its second field.
            // For example, "120,45" gives "45". The field is returned as text, exactly as stored,
            // with no trimming or number parsing.
            string[] pos = posString.Split(',');
            return pos[1];
        }

        /// <summary>
        /// This method uses the same choice between Pos and DockPos as ToolbarTop, and the same
        /// "-1" result when the value is missing.
        /// </summary>
        protected override string ToolbarLeft(Toolbar toolbar)
        {
            string posString;

            // The branch choice is identical to the one in ToolbarTop. A toolbar's top and left
            // therefore always come from the same stored pair.
            if (ToolbarIsFloating(toolbar))
            {
                posString = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/Pos", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            }
            else
            {
                posString = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/DockPos", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
            }

            if (posString == null)
                return "-1";
            // This returns the first field of the pair, so "120,45" gives "120".
            string[] pos = posString.Split(',');
            return pos[0];
        }

        /// <summary>
        /// Turns the stored DockingArea code into a lower-case alignment name. The name comes from
        /// converting a ToolbarClass.Alignment value through SettingsConverter and lowering it with
        /// the invariant culture, so the result does not depend on the current locale.
        /// </summary>
        protected override string ToolbarAlignment(Toolbar toolbar)
        {
            string toolbarDockingArea = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/DockingArea", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
           	// A C# switch on a null string goes to the default branch. So a missing DockingArea,
           	// "0", or any unlisted value such as "4" all give the top alignment, and only "1", "2"
           	// and "3" choose bottom, left and right.
           	switch(toolbarDockingArea)
            {
                case "1":
                    return SettingsConverter.ConvertToString(ToolbarClass.Alignment.Bottom).ToLower(CultureInfo.InvariantCulture);
                case "2":
                    return SettingsConverter.ConvertToString(ToolbarClass.Alignment.Left).ToLower(CultureInfo.InvariantCulture);
                case "3":
                    return SettingsConverter.ConvertToString(ToolbarClass.Alignment.Right).ToLower(CultureInfo.InvariantCulture);
                default:
                    return SettingsConverter.ConvertToString(ToolbarClass.Alignment.Top).ToLower(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Turns the stored Style code into a lower-case style name in the same way
        /// ToolbarAlignment does, converting a ToolbarClass.ToolbarStyle value and lowering it with
        /// the invariant culture.
        /// </summary>
        protected override string ToolbarStyle(Toolbar toolbar)
        {
            string toolbarStyle = (string)m_oorAccessor.Extract(new PackageLocation(BuildToolbarName(toolbar) + "/Style", "oor", "value", OverwriteOption.Overwrite, "string", "/Office/UI/WriterWindowState.xcu"));
           	// "1" maps to Text and "2" to TextAndSymbol. A null value or any other text falls to
           	// the default, Symbol.
           	switch(toolbarStyle)
            {
                case "1":
                    return SettingsConverter.ConvertToString(ToolbarClass.ToolbarStyle.Text).ToLower(CultureInfo.InvariantCulture);
                case "2":
                    return SettingsConverter.ConvertToString(ToolbarClass.ToolbarStyle.TextAndSymbol).ToLower(CultureInfo.InvariantCulture);
                default:
                    return SettingsConverter.ConvertToString(ToolbarClass.ToolbarStyle.Symbol).ToLower(CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region IToolbarNeutralizer Overrides

        /// <summary>
        /// This should contain a map between neutral button names and the
        /// name that OpenOffice uses for them. Only unique names should be
        /// specified here.
        /// </summary>
        protected override Hashtable NameToButtonMap
        {
            // The table is built once, on the first read, and kept in m_buttonMap. Later reads
            // return the same Hashtable, so any changes a caller makes to it stay visible to
            // LookupNeutralName.
            get
            {
                // The null check is the only guard. Two threads reading this property for the
                // first time at once could each build a table, and the last assignment to
                // m_buttonMap would be the one kept.
                if (m_buttonMap == null)
                {
                    // Keys are neutral button names and values are ToolbarButton objects holding
                    // the OpenOffice name. The single-argument form passes only that name. The
                    // three-argument form also passes a number and a ButtonType, DropDown or
                    // Default, as written in each entry.
                    m_buttonMap = new Hashtable();
                    
                    // File
                    m_buttonMap["New"] = new ToolbarButton("NewDoc", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["Open"] = new ToolbarButton("Open");
                    m_buttonMap["Close"] = new ToolbarButton("CloseDoc");
                    m_buttonMap["Save"] = new ToolbarButton("Save");
                    m_buttonMap["SaveAs"] = new ToolbarButton("SaveAs");
                    m_buttonMap["SaveAll"] = new ToolbarButton("SaveAll");
                    m_buttonMap["Find"] = new ToolbarButton("SearchDialog");
                    m_buttonMap["PrintSetup"] = new ToolbarButton("PrinterSetup");
                    m_buttonMap["PrintPreview"] = new ToolbarButton("PrintPreview");
                    m_buttonMap["Print"] = new ToolbarButton("Print");
                    m_buttonMap["PrintNow"] = new ToolbarButton("PrintDefault");
                    m_buttonMap["Versions"] = new ToolbarButton("VersionDialog");
                    m_buttonMap["Properties"] = new ToolbarButton("Properties");
                    m_buttonMap["Exit"] = new ToolbarButton("Quit");

                    // Edit
                    m_buttonMap["Undo"] = new ToolbarButton("Undo", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["Redo"] = new ToolbarButton("Redo", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["Repeat"] = new ToolbarButton("Repeat");
                    m_buttonMap["Cut"] = new ToolbarButton("Cut");
                    m_buttonMap["Copy"] = new ToolbarButton("Copy");
                    m_buttonMap["Paste"] = new ToolbarButton("Paste", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["PasteSpecial"] = new ToolbarButton("PasteSpecial");
                    m_buttonMap["SelectAll"] = new ToolbarButton("SelectAll");
                    // The Hashtable indexer replaces any existing value for a key. GotoNextObject
                    // and GotoPrevObject are assigned again a few lines below, so the
                    // GotoNextObject and GotoPrevObject values set later are the ones that remain
                    // in the table.
                    m_buttonMap["GotoNextObject"] = new ToolbarButton("GoToNextPara");
                    m_buttonMap["GotoPrevObject"] = new ToolbarButton("GoToPrevPara");
                    m_buttonMap["GotoNextPage"] = new ToolbarButton("GoToStartOfNextPage");
                    m_buttonMap["GotoPrevPage"] = new ToolbarButton("GoToStartOfPrevPage");
                    m_buttonMap["GotoNextField"] = new ToolbarButton("GotoNextInputField");
                    m_buttonMap["GotoPrevField"] = new ToolbarButton("GotoPrevInputField");
                    // These assignments replace the GoToNextPara and GoToPrevPara values stored
                    // under the same two keys above. After the table is built, neither of those
                    // two names is held in it.
                    m_buttonMap["GotoNextObject"] = new ToolbarButton("GotoNextObject");
                    m_buttonMap["GotoPrevObject"] = new ToolbarButton("GotoPrevObject");

                    // View
                    m_buttonMap["Zoom"] = new ToolbarButton("Zoom");
                    m_buttonMap["Ruler"] = new ToolbarButton("ShowRuler");
                    m_buttonMap["ShowAll"] = new ToolbarButton("ControlCodes");
                    m_buttonMap["RevealFormatting"] = new ToolbarButton("DesignerDialog");
                    m_buttonMap["DocumentMap"] = new ToolbarButton("Navigator");
                    m_buttonMap["FullScreen"] = new ToolbarButton("FullScreen");
                    m_buttonMap["Layout"] = new ToolbarButton("BrowseView");
                    m_buttonMap["RecordChanges"] = new ToolbarButton("ActivateRedlining");
                    m_buttonMap["ShowChanges"] = new ToolbarButton("ShowRedlining");
                    m_buttonMap["AcceptOrRejectChanges"] = new ToolbarButton("AcceptRedlining");
                    m_buttonMap["ShowStatusBar"] = new ToolbarButton("StatusBarVisible");

                    // Insert
                    m_buttonMap["Table"] = new ToolbarButton("InsertTable", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["PageBreak"] = new ToolbarButton("InsertPagebreak");
                    m_buttonMap["ColumnBreak"] = new ToolbarButton("InsertColumnBreak");
                    m_buttonMap["SectionBreak"] = new ToolbarButton("InsertLinebreak");
                    m_buttonMap["PageNumber"] = new ToolbarButton("InsertPageNumberField");
                    m_buttonMap["Date"] = new ToolbarButton("InsertDateField");
                    m_buttonMap["Time"] = new ToolbarButton("InsertTimeField");
                    m_buttonMap["PageCount"] = new ToolbarButton("InsertPageCountField");
                    m_buttonMap["AutoText"] = new ToolbarButton("EditGlossary");
                    m_buttonMap["Field"] = new ToolbarButton("InsertField");
                    m_buttonMap["Symbol"] = new ToolbarButton("InsertSymbol");
                    m_buttonMap["Footnote"] = new ToolbarButton("InsertFootnoteDirect");
                    m_buttonMap["Endnote"] = new ToolbarButton("InsertEndnoteDirect");
                    m_buttonMap["CrossReference"] = new ToolbarButton("InsertReferenzField");
                    m_buttonMap["Bookmark"] = new ToolbarButton("InsertBookmark");
                    m_buttonMap["Hyperlink"] = new ToolbarButton("HyperlinkDialog");
                    m_buttonMap["Index"] = new ToolbarButton("InsertMultiIndex");
                    m_buttonMap["IndexMarker"] = new ToolbarButton("InsertIndexesEntry");
                    m_buttonMap["Picture"] = new ToolbarButton("InsertGraphic");
                    m_buttonMap["Frame"] = new ToolbarButton("InsertFrame");
                    m_buttonMap["File"] = new ToolbarButton("InsertFile");
                    m_buttonMap["Chart"] = new ToolbarButton("InsertObjectStarChart");
                    // This first WordArt value, InsertFrame, is later replaced by the WordArt
                    // entry in the Drawing group, which stores FontWork.
                    m_buttonMap["WordArt"] = new ToolbarButton("InsertFrame");
                    m_buttonMap["Formula"] = new ToolbarButton("InsertFormula");
                    m_buttonMap["FromScanner"] = new ToolbarButton("TwainTransfer");
                    m_buttonMap["ClipArt"] = new ToolbarButton("InsertGraphic");
                    m_buttonMap["Database"] = new ToolbarButton("InsertObject");
                    m_buttonMap["AddressBook"] = new ToolbarButton("InsertObject");
                    m_buttonMap["Object"] = new ToolbarButton("InsertObject");
                    
                    // Format
                    m_buttonMap["Style"] = new ToolbarButton("DesignerDialog", 0x89, ToolbarButton.ButtonType.Default);
                    m_buttonMap["Font"] = new ToolbarButton("CharFontName", 0x71, ToolbarButton.ButtonType.Default);
                    m_buttonMap["FontSize"] = new ToolbarButton("FontHeight", 41, ToolbarButton.ButtonType.Default);
                    m_buttonMap["Bold"] = new ToolbarButton("Bold");
                    m_buttonMap["Italic"] = new ToolbarButton("Italic");
                    m_buttonMap["Underline"] = new ToolbarButton("Underline");
                    m_buttonMap["FormatFiller"] = new ToolbarButton("FormatPaintbrush");
                    m_buttonMap["FontColor"] = new ToolbarButton("FontColor", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["HighlightColor"] = new ToolbarButton("BackColor", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["GrowFont"] = new ToolbarButton("Grow");
                    m_buttonMap["ShrinkFont"] = new ToolbarButton("Shrink");
                    m_buttonMap["LeftToRight"] = new ToolbarButton("ParaLeftToRight");
                    m_buttonMap["RightToLeft"] = new ToolbarButton("ParaRightToLeft");
                    m_buttonMap["DoubleUnderline"] = new ToolbarButton("UnderlineDouble");
                    // Several neutral keys share one OpenOffice name. For example, WordUnderline
                    // and Underline both store "Underline", and Strikethrough and
                    // DoubleStrikethrough both store "Strikeout". Looking such a name up in
                    // reverse cannot tell those keys apart.
                    m_buttonMap["WordUnderline"] = new ToolbarButton("Underline");
                    m_buttonMap["DottedUnderline"] = new ToolbarButton("UnderlineDotted");
                    m_buttonMap["Strikethrough"] = new ToolbarButton("Strikeout");
                    m_buttonMap["DoubleStrikethrough"] = new ToolbarButton("Strikeout");
                    m_buttonMap["AllCaps"] = new ToolbarButton("ChangeCaseToUpper");
                    m_buttonMap["Superscript"] = new ToolbarButton("SuperScript");
                    m_buttonMap["Subscript"] = new ToolbarButton("SubScript");
                    m_buttonMap["Hidden"] = new ToolbarButton("Hide");
                    m_buttonMap["DecreaseIndent"] = new ToolbarButton("DecrementIndent");
                    m_buttonMap["IncreaseIndent"] = new ToolbarButton("IncrementIndent");
                    m_buttonMap["Numbering"] = new ToolbarButton("DefaultNumbering");
                    m_buttonMap["Bullets"] = new ToolbarButton("DefaultBullet");
                    m_buttonMap["AlignLeft"] = new ToolbarButton("LeftPara");
                    m_buttonMap["AlignCenter"] = new ToolbarButton("CenterPara");
                    m_buttonMap["AlignRight"] = new ToolbarButton("RightPara");
                    m_buttonMap["Justify"] = new ToolbarButton("JustifyPara");
                    m_buttonMap["ResetParagraph"] = new ToolbarButton("SetDefault");
                    m_buttonMap["NormalStyle"] = new ToolbarButton("SetDefault");
                    m_buttonMap["SingleSpacing"] = new ToolbarButton("SpacePara1");
                    m_buttonMap["OneAndAHalfSpacing"] = new ToolbarButton("SpacePara15");
                    m_buttonMap["DoubleSpacing"] = new ToolbarButton("SpacePara2");
                    m_buttonMap["Columns"] = new ToolbarButton("FormatColumns");
                    m_buttonMap["AutoFormat"] = new ToolbarButton("AutoFormat");
                    m_buttonMap["Paragraph"] = new ToolbarButton("ParagraphDialog");
                    m_buttonMap["BulletsAndNumbering"] = new ToolbarButton("BulletsAndNumberingDialog");
                    m_buttonMap["DropCap"] = new ToolbarButton("FormatDropcap");
                    m_buttonMap["Tabs"] = new ToolbarButton("Tabstops");
                    m_buttonMap["ParaKeepLinesTogether"] = new ToolbarButton("ParaKeepTogether");
                    m_buttonMap["ParaKeepWithNext"] = new ToolbarButton("ParaKeepTogether");
                    m_buttonMap["ParaPageBreakBefore"] = new ToolbarButton("InsertPara");
                    m_buttonMap["ParaWidowOrphanControl"] = new ToolbarButton("Orphan");

                    // Tools
                    m_buttonMap["SpellingAndGrammar"] = new ToolbarButton("SpellDialog");
                    m_buttonMap["HideSpellingErrors"] = new ToolbarButton("SpellOnline");
                    m_buttonMap["Spelling"] = new ToolbarButton("SpellDialog");
                    m_buttonMap["Thesaurus"] = new ToolbarButton("ThesaurusDialog");
                    m_buttonMap["WordCount"] = new ToolbarButton("Properties");
                    m_buttonMap["AcceptChange"] = new ToolbarButton("AcceptChanges");
                    // All seven accept and reject keys in this block store AcceptChanges.
                    // LookupNeutralName("AcceptChanges") returns whichever of them the Hashtable
                    // lists first.
                    m_buttonMap["RejectChange"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["AcceptAllChangesInDocument"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["AcceptAllChangesShown"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["RejectChangeDeleteComment"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["RejectAllChangesInDocument"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["RejectAllChangesShown"] = new ToolbarButton("AcceptChanges");
                    m_buttonMap["MergeDocuments"] = new ToolbarButton("MergeDocuments");
                    m_buttonMap["ProtectDocument"] = new ToolbarButton("ToolProtectionDocument");
                    m_buttonMap["EnvelopesAndLabels"] = new ToolbarButton("InsertEnvelope");
                    m_buttonMap["LetterWizard"] = new ToolbarButton("AutoPilotLetter");
                    m_buttonMap["Macros"] = new ToolbarButton("MacroDialog");
                    m_buttonMap["RecordNewMacro"] = new ToolbarButton("Recording");
                    m_buttonMap["VisualBasicEditor"] = new ToolbarButton("ToolsMacroEdit");
                    m_buttonMap["ScriptEditor"] = new ToolbarButton("ToolsMacroEdit");
                    m_buttonMap["StopRecording"] = new ToolbarButton("Recording");
                    m_buttonMap["TemplatesAndAddIns"] = new ToolbarButton("ConfigureDialog");
                    m_buttonMap["Options"] = new ToolbarButton("GeneralOptions");
                    m_buttonMap["WebOptions"] = new ToolbarButton("GeneralOptions");
                    m_buttonMap["Customize"] = new ToolbarButton("Fieldnames");

                    // Table
                    m_buttonMap["UpdateField"] = new ToolbarButton("UpdateFields");
                    m_buttonMap["EditField"] = new ToolbarButton("FieldDialog");
                    m_buttonMap["Repaginate"] = new ToolbarButton("Repaginate");
                    m_buttonMap["ShrinkOnePage"] = new ToolbarButton("Repaginate");
                    m_buttonMap["InsertCells"] = new ToolbarButton("InsertCell");
                    m_buttonMap["InsertRows"] = new ToolbarButton("InsertRowDialog");
                    m_buttonMap["InsertColumnsToTheLeft"] = new ToolbarButton("InsertColumnDialog");
                    m_buttonMap["DeleteRows"] = new ToolbarButton("DeleteRows");
                    m_buttonMap["DeleteColumns"] = new ToolbarButton("DeleteColumns");
                    m_buttonMap["ShowGridlines"] = new ToolbarButton("GridVisible");
                    m_buttonMap["AutoSum"] = new ToolbarButton("AutoSum");
                    m_buttonMap["SortAscending"] = new ToolbarButton("Sortup");
                    m_buttonMap["SortDescending"] = new ToolbarButton("SortDown");
                    m_buttonMap["MergeCells"] = new ToolbarButton("MergeCells");
                    m_buttonMap["SplitCells"] = new ToolbarButton("SplitCell");
                    m_buttonMap["AlignTop"] = new ToolbarButton("CellVertTop");
                    m_buttonMap["CenterVertically"] = new ToolbarButton("CellVertCenter");
                    m_buttonMap["AlignBottom"] = new ToolbarButton("CellVertBottom");
                    m_buttonMap["DistributeRowsEvenly"] = new ToolbarButton("DistributeRows");
                    m_buttonMap["DistributeColumnsEvenly"] = new ToolbarButton("DistributeColumns");

                    // Help
                    m_buttonMap["Help"] = new ToolbarButton("HelpIndex");

                    // Drawing
                    m_buttonMap["Drawing"] = new ToolbarButton("InsertDraw");
                    m_buttonMap["SelectObjects"] = new ToolbarButton("SelectObject");
                    m_buttonMap["Autoshapes"] = new ToolbarButton("BasicShapes");
                    m_buttonMap["Line"] = new ToolbarButton("Line");
                    m_buttonMap["Arrow"] = new ToolbarButton("Line");
                    m_buttonMap["Rectangle"] = new ToolbarButton("Rect");
                    m_buttonMap["Oval"] = new ToolbarButton("Ellipse");
                    m_buttonMap["TextBox"] = new ToolbarButton("DrawText");
                    m_buttonMap["VerticalTextBox"] = new ToolbarButton("VerticalText");
                    // This replaces the earlier WordArt entry from the Insert group. After the
                    // table is built, WordArt stores FontWork.
                    m_buttonMap["WordArt"] = new ToolbarButton("FontWork");
                    m_buttonMap["FillColor"] = new ToolbarButton("FillStyle");
                    m_buttonMap["LineColor"] = new ToolbarButton("XLineColor");
                    m_buttonMap["LineStyle"] = new ToolbarButton("XLineStyle");
                    m_buttonMap["DashStyle"] = new ToolbarButton("XLineColor");
                    m_buttonMap["ArrowStyle"] = new ToolbarButton("LineEndStyle");
                    m_buttonMap["ShadowStyle"] = new ToolbarButton("Shadowed");
                    m_buttonMap["3DStyle"] = new ToolbarButton("ExtrusionToggle");

                    // Picture
                    m_buttonMap["TopBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["BottomBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["LeftBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["RightBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["DiagonalDownBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["DiagonalUpBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["InsideBorders"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["OutsideBorders"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["NoBorder"] = new ToolbarButton("SetBorderStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["BorderStyle"] = new ToolbarButton("LineStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["BorderWidth"] = new ToolbarButton("LineStyle", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["BorderColor"] = new ToolbarButton("FrameLineColor", -1, ToolbarButton.ButtonType.DropDown);
                    m_buttonMap["BordersAndShading"] = new ToolbarButton("BorderDialog");

                    // Email
                    m_buttonMap["SendAsEmail"] = new ToolbarButton("SendMail");
                }
                // Only the first read fills the table. Every later read skips the block above and
                // returns this cached instance.
                return m_buttonMap;
            }
        }

        /// <summary>
        /// Reverse lookup: finds a neutral key whose stored button has the same UnoName as the
        /// given button. The first read of NameToButtonMap here also builds the table.
        /// </summary>
        protected override string LookupNeutralName(ToolbarButton button)
        {
            // Hashtable key order is not defined. When several keys share an UnoName, such as
            // Database, AddressBook and Object for "InsertObject", which key is returned depends
            // on enumeration order and not on the order of the entries above.
            foreach (string key in NameToButtonMap.Keys)
            {
                // Only UnoName is compared. The number and ButtonType passed to the constructor
                // take no part in matching. The comparison is the ordinal, case-sensitive string
                // equality, so "sortup" would not match "Sortup".
                if (((ToolbarButton)NameToButtonMap[key]).UnoName == button.UnoName)
                    return key;
            }
            // No match gives an empty string, not null. Callers can tell "not found" by checking
            // for String.Empty.
            return string.Empty;
        }

        /// <summary>
        /// Returns a fixed resource-name prefix that ends with a period. The value is the same on
        /// every call and does not depend on any state.
        /// </summary>
        protected override string ResourceNamespace
        {
            get
            {
                return "OpenOfficePlugin._2._0.";
            }
        }

        #endregion

        #region IToolbarNeutralizer Overrides

        /// <summary>
        /// The body is empty. Calling it reads nothing from pathToToolbars or ooResolver and leaves
        /// toolbarsDoc and toolbarClasses unchanged.
        /// </summary>
        protected override void ExtractLayout(string pathToToolbars, System.Xml.XmlResolver ooResolver, XmlDocument toolbarsDoc, XmlNamespaceManager ooNamespaceManager, Hashtable toolbarClasses)    
        {
        }

        #endregion

        #region C# Rules

        /// <summary>
        /// Maps a neutral toolbar title to the XML file name of the matching OpenOffice toolbar.
        /// For example, "Tables and Borders" is lowered to "tables and borders" and gives
        /// "tableobjectbar.xml".
        /// </summary>
        protected override string MapToolbarName(string toolbarName)
        {
            string bName = String.Empty;
            // Lowering with the invariant culture makes the match case-insensitive and the same in
            // every locale. A null toolbarName throws a NullReferenceException on this call,
            // before any case is tried.
            switch(toolbarName.ToLower(CultureInfo.InvariantCulture))
            {
                case "standard":
                    bName = "standardbar.xml";
                    break;
                case "formatting":
                    bName = "textobjectbar.xml";
                    break;
                case "tables and borders":
                    bName = "tableobjectbar.xml";
                    break;
                case "drawing":
                    bName = "drawbar.xml";
                    break;
                case "forms":
                    bName = "formdesign.xml";
                    break;
                case "frames":
                    bName = "frameobjectbar.xml";
                    break;
                case "3-d settings":
                    bName = "extrusionobjectbar.xml";
                    break;
                case "control toolbar":
                    bName = "formcontrols.xml";
                    break;
                case "database":
                    bName = "databasecontrols.xml";
                    break;
                case "picture":
                    bName = "graphicobjectbar.xml";
                    break;
            }
            // Any title not among the ten cases, including extra spaces such as "standard ",
            // returns String.Empty. Callers can tell an unmapped name by that empty result.
            return bName;
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Filled by the NameToButtonMap getter on its first read and never reset by this class.
        /// Until then it stays null, and the getter treats null as "not yet built".
        /// </summary>
        private Hashtable m_buttonMap = null;

        #endregion

    }
}
