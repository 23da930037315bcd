/*
 * Supplies the version-specific toolbar data for overrides of ToolbarNeutralizerBase members: a
 * table of toolbar class entries keyed by class id, a list of named toolbars bound to those
 * entries, and a map from neutral button names to ToolbarButton slot ids that is built on first
 * use. ExtractLayout reads toolboxlayout.xml, from the given folder or else from an embedded
 * resource, and writes floating state, position, alignment, visibility and style onto the matching
 * class entries. ToolbarIsVisible, ToolbarTop and the other accessors read those values back
 * through each toolbar's Class, so what they report depends on what ExtractLayout has written.
 * LookupNeutralName and MapToolbarName translate the other way: a slot id back to a neutral name,
 * and a neutral toolbar name to a toolbar resource file name.
 */
#region Imports

using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Web;
using System.Xml;
using System.IO;
using ProgressionDesktopLib;
using Utilities;
using Tortaza;
using SettingsConverter = Tortaza.SettingsConverter;

#endregion

namespace OpenOfficePlugin
{
	public class ToolbarNeutralizer10 : ToolbarNeutralizerBase
	{

		#region Private Constants

		/// <summary>
		/// ExtractLayout uses this one name twice: as a file name joined to the toolbar folder, and
		/// as the suffix of the embedded resource name after ResourceNamespace.
		/// </summary>
		protected const string c_toolboxlayoutFile = "toolboxlayout.xml";
		#endregion // Private Constants

		#region Private Constants -- class id's

		/// <summary>
		/// These strings must match the toolbar:id attribute values in the layout file, because
		/// ExtractLayout looks each id up in the class table by exact, case-sensitive key; an id
		/// that matches none of them is skipped.
		/// </summary>
		protected const string FunctionBarClass = "functionbar";
		protected const string ObjectBarClass = "objectbar";
		protected const string ToolBarClass = "toolbar";
		protected const string MacroBarClass = "macrobar";
		protected const string FullScreenBarClass = "fullscreenbar";
		protected const string CommonTaskBarClass = "commontaskbar";
		protected const string OptionBarClass = "optionbar";
		protected const string UserDefinedBar1Class = "userdefbar1";
		protected const string UserDefinedBar2Class = "userdefbar2";
		protected const string UserDefinedBar3Class = "userdefbar3";
		protected const string UserDefinedBar4Class = "userdefbar4";
		protected const string NavigationBarClass = "navigationbar";
		protected const string StatusBarClass = "statusbar";

	
		#endregion // Private Constants

		#region Private Constants -- toolbar Name

		/// <summary>
		/// Toolbar names: MapToolbarName appends ".xml" to these to form resource file names. Some
		/// equal their class id ("functionbar"), while the user-defined ones differ from it
		/// ("userdeftoolbox1" against the class "userdefbar1").
		/// </summary>
		protected const string FunctionBar = "functionbar";
		protected const string UserDefinedBar1 = "userdeftoolbox1";
		protected const string UserDefinedBar2 = "userdeftoolbox2";
		protected const string UserDefinedBar3 = "userdeftoolbox3";
		protected const string UserDefinedBar4 = "userdeftoolbox4";
		protected const string FormsFilterBar = "formsfilterbar";
		protected const string FormsNavigationBar = "formsnavigationbar";
		protected const string WebFrameObjectBar = "webframeobjectbar";
		protected const string WebGraphicObjectBar = "webgraphicobjectbar";
		protected const string WebOLEObjectBar = "weboleobjectbar";
		protected const string WebSourceViewToolBar = "websourceviewtoolbar";
		protected const string WebTextObjectBar = "webtextobjectbar";
		protected const string WriterBezierObjectBar = "writerbezierobjectbar";
		protected const string WriterDrawingObjectBar = "writerdrawingobjectbar";
		protected const string WriterDrawTextObjectBar = "writerdrawtextobjectbar";
		protected const string WriterFormsObjectBar = "writerformsobjectbar";
		protected const string WriterFrameObjectBar = "writerframeobjectbar";
		protected const string WriterGraphicObjectBar = "writergraphicobjectbar";
		protected const string WriterNumberObjectBar = "writernumobjectbar";
		protected const string WriterOLEObjectBar = "writeroleobjectbar";
		protected const string WriterPreviewObjectBar = "writerpreviewobjectbar";
		protected const string WriterTableObjectBar = "writertableobjectbar";
		protected const string WriterTextObjectBar = "writertextobjectbar";
		protected const string WriterToolBar = "writertoolbar";
		protected const string WriterViewerBar = "writerviewerbar";
		#endregion // Private Constants

		#region Private Members

		/// <summary>
		/// Stays null until the NameToButtonMap getter first runs; that getter then fills it and
		/// returns it from then on.
		/// </summary>
		private Hashtable m_buttonMap = null;

		#endregion // Private Members

		#region Constructors

		public ToolbarNeutralizer10()
		{
			// empty...
		}

		// initialize the toolbars with their infos
		protected override Hashtable InitializeToolbarsClasses()
		{
			// Each class id maps to its own new ToolbarClass. InitializeToolbars looks entries up
			// by these keys, and ExtractLayout later writes layout values into them.
			Hashtable htToolbarClasses = new Hashtable(12);

			htToolbarClasses[FunctionBarClass] = new ToolbarClass(FunctionBarClass);
			htToolbarClasses[ObjectBarClass] = new ToolbarClass(ObjectBarClass);
			htToolbarClasses[ToolBarClass] = new ToolbarClass(ToolBarClass);
			htToolbarClasses[MacroBarClass] = new ToolbarClass(MacroBarClass);
			htToolbarClasses[FullScreenBarClass] = new ToolbarClass(FullScreenBarClass);
			htToolbarClasses[CommonTaskBarClass] = new ToolbarClass(CommonTaskBarClass);
			htToolbarClasses[OptionBarClass] = new ToolbarClass(OptionBarClass);
			htToolbarClasses[UserDefinedBar1Class] = new ToolbarClass(UserDefinedBar1Class);
			htToolbarClasses[UserDefinedBar2Class] = new ToolbarClass(UserDefinedBar2Class);
			htToolbarClasses[UserDefinedBar3Class] = new ToolbarClass(UserDefinedBar3Class);
			htToolbarClasses[UserDefinedBar4Class] = new ToolbarClass(UserDefinedBar4Class);
			htToolbarClasses[NavigationBarClass] = new ToolbarClass(NavigationBarClass);
			htToolbarClasses[StatusBarClass] = new ToolbarClass(StatusBarClass);

			return htToolbarClasses;
		}

		protected override ArrayList InitializeToolbars(Hashtable toolbarClasses)
		{
			// Each toolbar is built from its name and the class entry looked up by a class id.
			// Most Writer and Web object bars share the objectbar entry, and writertoolbar and
			// websourceviewtoolbar share the toolbar entry.
			ArrayList alToolbars = new ArrayList(21);

			alToolbars.Add(new Toolbar(FunctionBar, (ToolbarClass)toolbarClasses[FunctionBarClass]));
			alToolbars.Add(new Toolbar(UserDefinedBar1, (ToolbarClass)toolbarClasses[UserDefinedBar1Class]));
			alToolbars.Add(new Toolbar(UserDefinedBar2, (ToolbarClass)toolbarClasses[UserDefinedBar2Class]));
			alToolbars.Add(new Toolbar(UserDefinedBar3, (ToolbarClass)toolbarClasses[UserDefinedBar3Class]));
			alToolbars.Add(new Toolbar(UserDefinedBar4, (ToolbarClass)toolbarClasses[UserDefinedBar4Class]));
			// Every entry from here on except the two toolbar-class ones is bound to the objectbar
			// class, so any layout written for objectbar applies to all of them.
			alToolbars.Add(new Toolbar(FormsFilterBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(FormsNavigationBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WebFrameObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WebGraphicObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WebOLEObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WebSourceViewToolBar, (ToolbarClass)toolbarClasses[ToolBarClass]));
			alToolbars.Add(new Toolbar(WebTextObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterBezierObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterDrawingObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterDrawTextObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterFormsObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterFrameObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterGraphicObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterNumberObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterOLEObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterPreviewObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterTableObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterTextObjectBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));
			alToolbars.Add(new Toolbar(WriterToolBar, (ToolbarClass)toolbarClasses[ToolBarClass]));
			alToolbars.Add(new Toolbar(WriterViewerBar, (ToolbarClass)toolbarClasses[ObjectBarClass]));

			return alToolbars;
		}

		/// <summary>
		/// These two return the class-level flags rather than anything stored per toolbar. They
		/// hold whatever ExtractLayout last wrote for the class id, or the ToolbarClass defaults if
		/// the layout file had no element for it.
		/// </summary>
		protected override bool ToolbarIsVisible(Toolbar toolbar)
		{
			return toolbar.Class.Visible;
		}
		protected override bool ToolbarIsFloating(Toolbar toolbar)
		{
			return toolbar.Class.Floating;
		}

		/// <summary>
		/// Top and Left are set only for classes the layout file marks as floating; for docked
		/// classes the converter receives whatever value the class already held.
		/// </summary>
		protected override string ToolbarTop(Toolbar toolbar)
		{
			return SettingsConverter.ConvertToString(toolbar.Class.Top);
		}
		protected override string ToolbarLeft(Toolbar toolbar)
		{
			return SettingsConverter.ConvertToString(toolbar.Class.Left);
		}

		/// <summary>
		/// The converter's text is lowercased with the invariant culture, so the result does not
		/// change with the user's culture; for example, a converted "Bottom" becomes "bottom".
		/// </summary>
		protected override string ToolbarAlignment(Toolbar toolbar)
		{
			return SettingsConverter.ConvertToString(toolbar.Class.Align).ToLower(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Same lowercasing as the alignment: only Text or Symbol can have been stored by
		/// ExtractLayout, and either comes out in lower case.
		/// </summary>
		protected override string ToolbarStyle(Toolbar toolbar)
		{
			return SettingsConverter.ConvertToString(toolbar.Class.Style).ToLower(CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// This is the button name map needed to lookup neutral names for
		/// Openoffice buttons.
		/// </summary>
		/// <returns>The default button name map for the current version</returns>

		protected override Hashtable NameToButtonMap
		{
			get
			{
				// The map is built once on the first get and cached in m_buttonMap; each later get
				// returns the same Hashtable instance, so a change a caller makes to it is seen by
				// every later lookup.
				if (m_buttonMap == null)
				{
					m_buttonMap = new Hashtable();

					// FUNCTIONBAR
					m_buttonMap["New"] = new ToolbarButton(5537, -1, ToolbarButton.ButtonType.DropDown);
					// Each entry maps a neutral button name to a ToolbarButton built from a slot
					// id. The one-argument form is used for plain buttons; the DropDown entries
					// pass -1 as the second argument.
					m_buttonMap["Open"] = new ToolbarButton(5501);
					m_buttonMap["Close"] = new ToolbarButton(5621);
					m_buttonMap["Save"] = new ToolbarButton(5505);
					m_buttonMap["SaveAs"] = new ToolbarButton(5502);
					m_buttonMap["SaveAll"] = new ToolbarButton(5309);
					m_buttonMap["Find"] = new ToolbarButton(5961);
					m_buttonMap["PrintSetup"] = new ToolbarButton(5302);
					m_buttonMap["PrintPreview"] = new ToolbarButton(5325);
					m_buttonMap["Print"] = new ToolbarButton(5504);
					m_buttonMap["PrintNow"] = new ToolbarButton(5509);
					m_buttonMap["Versions"] = new ToolbarButton(6583);
					m_buttonMap["Properties"] = new ToolbarButton(6350);
					m_buttonMap["Exit"] = new ToolbarButton(5300);
					m_buttonMap["Undo"] = new ToolbarButton(5701, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["Redo"] = new ToolbarButton(5700, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["Repeat"] = new ToolbarButton(5702);
					m_buttonMap["Cut"] = new ToolbarButton(5710);
					m_buttonMap["Copy"] = new ToolbarButton(5711);
					m_buttonMap["Paste"] = new ToolbarButton(5712, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["PasteSpecial"] = new ToolbarButton(20114);
					m_buttonMap["SelectAll"] = new ToolbarButton(5723);

					// GENERAL
					m_buttonMap["GotoNextObject"] = new ToolbarButton(20975);
					m_buttonMap["GotoPrevObject"] = new ToolbarButton(20974);
					m_buttonMap["GotoNextPage"] = new ToolbarButton(20909);
					m_buttonMap["GotoPrevPage"] = new ToolbarButton(20911);


					m_buttonMap["GotoNextField"] = new ToolbarButton(20147);
					m_buttonMap["GotoPrevField"] = new ToolbarButton(20148);
					// These two keys were already assigned above. The Hashtable indexer replaces
					// the value, so GotoNextObject ends as slot 20944 and GotoPrevObject as 20945,
					// and slots 20975 and 20974 are no longer in the map.
					m_buttonMap["GotoNextObject"] = new ToolbarButton(20944);
					m_buttonMap["GotoPrevObject"] = new ToolbarButton(20945);
					m_buttonMap["Zoom"] = new ToolbarButton(10000);
					m_buttonMap["Ruler"] = new ToolbarButton(27040);
					m_buttonMap["ShowAll"] = new ToolbarButton(20224);
					m_buttonMap["RevealFormatting"] = new ToolbarButton(5539);
					m_buttonMap["DocumentMap"] = new ToolbarButton(10366);
					m_buttonMap["FullScreen"] = new ToolbarButton(5627);
					m_buttonMap["Layout"] = new ToolbarButton(6313);

					// CHANGES
					m_buttonMap["RecordChanges"] = new ToolbarButton(21825);
					m_buttonMap["ShowChanges"] = new ToolbarButton(21826);
					m_buttonMap["AcceptOrRejectChanges"] = new ToolbarButton(21829);
					m_buttonMap["ShowStatusBar"] = new ToolbarButton(5920);

					// INSERT
					m_buttonMap["Table"] = new ToolbarButton(20330, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["PageBreak"] = new ToolbarButton(20323);
					m_buttonMap["ColumnBreak"] = new ToolbarButton(26262);
					m_buttonMap["SectionBreak"] = new ToolbarButton(20318);
					m_buttonMap["PageNumber"] = new ToolbarButton(20394);
					m_buttonMap["Date"] = new ToolbarButton(20392);
					m_buttonMap["Time"] = new ToolbarButton(20393);
					m_buttonMap["PageCount"] = new ToolbarButton(20395);
					m_buttonMap["AutoText"] = new ToolbarButton(20620);
					m_buttonMap["Field"] = new ToolbarButton(20308);
					m_buttonMap["Symbol"] = new ToolbarButton(20328);
					m_buttonMap["Footnote"] = new ToolbarButton(20399);
					m_buttonMap["Endnote"] = new ToolbarButton(21418);
					m_buttonMap["CrossReference"] = new ToolbarButton(20313);
					m_buttonMap["Bookmark"] = new ToolbarButton(20302);
					m_buttonMap["Hyperlink"] = new ToolbarButton(5678);
					m_buttonMap["Index"] = new ToolbarButton(21420);
					m_buttonMap["IndexMarker"] = new ToolbarButton(20335);
					m_buttonMap["Picture"] = new ToolbarButton(26626);
					// Frame, TextBox and WordArt all map to slot 20334. A reverse lookup of that
					// slot can therefore return any one of the three names.
					m_buttonMap["Frame"] = new ToolbarButton(20334);
					m_buttonMap["TextBox"] = new ToolbarButton(20334);
					m_buttonMap["File"] = new ToolbarButton(26624);
					m_buttonMap["Chart"] = new ToolbarButton(10140);
					m_buttonMap["WordArt"] = new ToolbarButton(20334);
					m_buttonMap["Formula"] = new ToolbarButton(20128);
					m_buttonMap["FromScanner"] = new ToolbarButton(10332);
					m_buttonMap["ClipArt"] = new ToolbarButton(26626);
					m_buttonMap["Database"] = new ToolbarButton(5561);
					m_buttonMap["AddressBook"] = new ToolbarButton(5561);
					m_buttonMap["Object"] = new ToolbarButton(5561);
					// Only these three entries pass a positive second argument, and they use
					// ButtonType.Default rather than DropDown.
					m_buttonMap["Style"] = new ToolbarButton(5552, 137, ToolbarButton.ButtonType.Default);  // this is the LIST BOX
					m_buttonMap["Font"] = new ToolbarButton(10007, 113, ToolbarButton.ButtonType.Default);   // this is LIST BOX
					m_buttonMap["FontSize"] = new ToolbarButton(10015, 41, ToolbarButton.ButtonType.Default);   // this is LIST BOX

					m_buttonMap["Bold"] = new ToolbarButton(10009);
					m_buttonMap["Italic"] = new ToolbarButton(10008);
					m_buttonMap["Underline"] = new ToolbarButton(10014);
					m_buttonMap["FontColor"] = new ToolbarButton(10537, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["HighlightColor"] = new ToolbarButton(10489, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["GrowFont"] = new ToolbarButton(20403);
					m_buttonMap["ShrinkFont"] = new ToolbarButton(20404);
					m_buttonMap["LeftToRight"] = new ToolbarButton(10950);
					m_buttonMap["RightToLeft"] = new ToolbarButton(10951);
					m_buttonMap["DoubleUnderline"] = new ToolbarButton(20405);

					// WordUnderline reuses Underline's slot 10014, and both strikethrough names
					// share 10013. Several neutral names below likewise collapse onto one slot.
					m_buttonMap["WordUnderline"] = new ToolbarButton(10014);
					m_buttonMap["DottedUnderline"] = new ToolbarButton(26649);
					m_buttonMap["Strikethrough"] = new ToolbarButton(10013);
					m_buttonMap["DoubleStrikethrough"] = new ToolbarButton(10013);
					m_buttonMap["AllCaps"] = new ToolbarButton(10912);
					m_buttonMap["Superscript"] = new ToolbarButton(20411);
					m_buttonMap["Subscript"] = new ToolbarButton(20412);
					m_buttonMap["Hidden"] = new ToolbarButton(26289);
					m_buttonMap["DecreaseIndent"] = new ToolbarButton(10461);
					m_buttonMap["IncreaseIndent"] = new ToolbarButton(10462);
					m_buttonMap["Numbering"] = new ToolbarButton(20144);
					m_buttonMap["Bullets"] = new ToolbarButton(20138);
					m_buttonMap["AlignLeft"] = new ToolbarButton(10028);
					m_buttonMap["AlignCenter"] = new ToolbarButton(10030);
					m_buttonMap["AlignRight"] = new ToolbarButton(10029);
					m_buttonMap["Justify"] = new ToolbarButton(10031);

					m_buttonMap["ResetParagraph"] = new ToolbarButton(10456);
					// ResetParagraph and NormalStyle share slot 10456, and ParaKeepLinesTogether
					// and ParaKeepWithNext below share 10066.
					m_buttonMap["NormalStyle"] = new ToolbarButton(10456);
					m_buttonMap["SingleSpacing"] = new ToolbarButton(10034);
					m_buttonMap["DoubleSpacing"] = new ToolbarButton(10036);
					m_buttonMap["OneAndAHalfSpacing"] = new ToolbarButton(10035);
					m_buttonMap["Columns"] = new ToolbarButton(20453);
					m_buttonMap["AutoFormat"] = new ToolbarButton(10242);
					m_buttonMap["Paragraph"] = new ToolbarButton(10297);
					m_buttonMap["BulletsAndNumbering"] = new ToolbarButton(20121);
					m_buttonMap["DropCap"] = new ToolbarButton(20454);
					m_buttonMap["Tabs"] = new ToolbarButton(10002);

					m_buttonMap["ParaKeepLinesTogether"] = new ToolbarButton(10066);
					m_buttonMap["ParaKeepWithNext"] = new ToolbarButton(10066);
					m_buttonMap["ParaPageBreakBefore"] = new ToolbarButton(20303);
					m_buttonMap["ParaWidowOrphanControl"] = new ToolbarButton(10040);

					// TOOLS
					m_buttonMap["SpellingAndGrammar"] = new ToolbarButton(20622);
					m_buttonMap["HideSpellingErrors"] = new ToolbarButton(12021);
					// Spelling and SpellingAndGrammar share slot 20622. WordCount uses 6350, the
					// same slot as Properties in the function bar group.
					m_buttonMap["Spelling"] = new ToolbarButton(20622);
					m_buttonMap["Thesaurus"] = new ToolbarButton(20603);
					m_buttonMap["WordCount"] = new ToolbarButton(6350);

					// Changes
					m_buttonMap["AcceptChange"] = new ToolbarButton(26258);
					// All seven accept and reject names map to slot 26258. A reverse lookup of
					// 26258 returns one of the seven, and the code does not fix which.
					m_buttonMap["RejectChange"] = new ToolbarButton(26258);
					m_buttonMap["AcceptAllChangesInDocument"] = new ToolbarButton(26258);
					m_buttonMap["AcceptAllChangesShown"] = new ToolbarButton(26258);
					m_buttonMap["RejectChangeDeleteComment"] = new ToolbarButton(26258);
					m_buttonMap["RejectAllChangesInDocument"] = new ToolbarButton(26258);
					m_buttonMap["RejectAllChangesShown"] = new ToolbarButton(26258);
					m_buttonMap["MergeDocuments"] = new ToolbarButton(6587);

					m_buttonMap["ProtectDocument"] = new ToolbarButton(26307);
					m_buttonMap["EnvelopesAndLabels"] = new ToolbarButton(21050);
					m_buttonMap["LetterWizard"] = new ToolbarButton(10428);
					m_buttonMap["Macros"] = new ToolbarButton(5959);
					m_buttonMap["RecordNewMacro"] = new ToolbarButton(5800);
					m_buttonMap["VisualBasicEditor"] = new ToolbarButton(5802);
					// ScriptEditor reuses VisualBasicEditor's slot 5802, and StopRecording reuses
					// RecordNewMacro's 5800.
					m_buttonMap["ScriptEditor"] = new ToolbarButton(5802);
					m_buttonMap["StopRecording"] = new ToolbarButton(5800);
					m_buttonMap["TemplatesAndAddIns"] = new ToolbarButton(5904);

					m_buttonMap["Options"] = new ToolbarButton(10432);
					m_buttonMap["WebOptions"] = new ToolbarButton(10432);

					m_buttonMap["Customize"] = new ToolbarButton(5908);
					m_buttonMap["UpdateField"] = new ToolbarButton(20126);
					m_buttonMap["EditField"] = new ToolbarButton(20104);
					m_buttonMap["Repaginate"] = new ToolbarButton(20161);
					m_buttonMap["ShrinkOnePage"] = new ToolbarButton(20161);

					// TABLES
					m_buttonMap["InsertCells"] = new ToolbarButton(26266);
					m_buttonMap["InsertRows"] = new ToolbarButton(20543);
					m_buttonMap["InsertColumnsToTheLeft"] = new ToolbarButton(20542);
					m_buttonMap["DeleteRows"] = new ToolbarButton(20503);
					m_buttonMap["DeleteColumns"] = new ToolbarButton(20504);

					m_buttonMap["ShowGridlines"] = new ToolbarButton(27322);
					m_buttonMap["AutoSum"] = new ToolbarButton(20595);

					m_buttonMap["SortAscending"] = new ToolbarButton(10712);
					m_buttonMap["SortDescending"] = new ToolbarButton(10713);
					m_buttonMap["MergeCells"] = new ToolbarButton(20506);
					m_buttonMap["SplitCells"] = new ToolbarButton(20505);
					m_buttonMap["AlignTop"] = new ToolbarButton(20585);
					m_buttonMap["CenterVertically"] = new ToolbarButton(20586);
					m_buttonMap["AlignBottom"] = new ToolbarButton(20587);
					m_buttonMap["DistributeRowsEvenly"] = new ToolbarButton(20583);
					m_buttonMap["DistributeColumnsEvenly"] = new ToolbarButton(20582);

					// HELP
					m_buttonMap["Help"] = new ToolbarButton(5401);

					// All ten border names share slot 10187 as a DropDown button. Only
					// BordersAndShading has a distinct slot.
					m_buttonMap["TopBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["BottomBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["LeftBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["RightBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["DiagonalDownBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["DiagonalUpBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["InsideBorders"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["OutsideBorders"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["NoBorder"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["BorderStyle"] = new ToolbarButton(10187, -1, ToolbarButton.ButtonType.DropDown);
					m_buttonMap["BordersAndShading"] = new ToolbarButton(20448);
				}

				// On the first call this returns the map filled above; on every later call it
				// returns the cached instance without rebuilding it.
				return m_buttonMap;
			}
		}

		protected override string LookupNeutralName(ToolbarButton button)
		{
			// The scan is linear over every key and returns the first key whose SlotID matches.
			// Hashtable key order is not insertion order, so when several names share a slot (for
			// example the seven names on 26258), which name is returned is not determined by the
			// order of the assignments above. A slot with no entry, such as 20975 after its key
			// was reassigned, falls through to string.Empty.
			foreach (string key in NameToButtonMap.Keys)
			{
				if (((ToolbarButton)NameToButtonMap[key]).SlotID == button.SlotID)
				{
					return key;
				}
			}

			// the slot ID is not known
			return string.Empty;
		}

		protected override string ResourceNamespace
		{
			get
			{
				// ExtractLayout prepends this prefix to c_toolboxlayoutFile, giving the manifest
				// resource name "OpenOfficePlugin._1._1.toolboxlayout.xml".
				return "OpenOfficePlugin._1._1.";
			}
		}

		protected override string MapToolbarName(string toolbarName)
		{
			string resourceName = String.Empty;
			// The switch is on the lowercased name, so "Tables and Borders" and "tables and
			// borders" both give "writertableobjectbar.xml", and "Standard" gives
			// "functionbar.xml". Any name not listed returns String.Empty, and a null name throws
			// on ToLower.
			switch (toolbarName.ToLower(CultureInfo.InvariantCulture))
			{
				case "standard":
					resourceName = FunctionBar + ".xml";
					break;
				case "formatting":
					resourceName = WriterTextObjectBar + ".xml";
					break;
				case "tables and borders":
					resourceName = WriterTableObjectBar + ".xml";
					break;
				case "drawing":
					resourceName = WriterDrawingObjectBar + ".xml";
					break;
				case "forms":
					resourceName = WriterFormsObjectBar + ".xml";
					break;
				case "frames":
					resourceName = WriterFrameObjectBar + ".xml";
					break;
			}
			return resourceName;
		}

		protected override void ExtractLayout(
			string pathToToolbars,
			XmlResolver ooResolver,
			XmlDocument toolbarsDoc,
			XmlNamespaceManager ooNamespaceManager,
			Hashtable toolbarClasses)
		{
			// translate the ToolboxLayout.xml...
			XmlDocument toolBoxDoc = new XmlDocument();
			// The resolver is set before either Load call, so it governs external references
			// whether the layout comes from disk or from the embedded resource.
			toolBoxDoc.XmlResolver = ooResolver;
			// A toolboxlayout.xml in pathToToolbars takes precedence; only when it is absent is
			// the copy embedded in this assembly loaded.
			if (Tortaza.FileEx.Exists(Tortaza.PathEx.Combine(pathToToolbars, c_toolboxlayoutFile)))
			{
				toolBoxDoc.Load(Tortaza.PathEx.Combine(pathToToolbars, c_toolboxlayoutFile));
			}
			else
			{
				// The resource name is built from ResourceNamespace, so the resource must be
				// embedded under exactly that prefix plus the file name.
				toolBoxDoc.Load(GetType().Assembly.GetManifestResourceStream(ResourceNamespace + c_toolboxlayoutFile));
			}

			// set the right settings for toolbars as they appear in the OO toolbox layout file
			XmlNode nlToolboxLayout = toolBoxDoc.SelectSingleNode("toolbar:toolbarlayouts", ooNamespaceManager);
			// The root element is found by the prefixed name, so ooNamespaceManager must define
			// the "toolbar" prefix. If there is no such root, nothing is changed and every class
			// keeps its current values.
			if (nlToolboxLayout != null && nlToolboxLayout is XmlElement)
			{
				// The foreach casts every child node to XmlElement, so a comment or other
				// non-element child directly under the root would raise InvalidCastException.
				foreach (XmlElement toolboxLayoutToolbarElement in ((XmlElement)nlToolboxLayout).ChildNodes)
				{
					// GetAttribute matches the qualified name literally and returns an empty
					// string when the attribute is missing. An element without toolbar:id
					// therefore finds no class and is skipped.
					string tId = toolboxLayoutToolbarElement.GetAttribute("toolbar:id");

					// Only ids present in the class table are applied; for an id not in the table
					// the loop moves on without error. If the same id appears twice, the later
					// element's values overwrite the earlier ones.
					if (toolbarClasses.ContainsKey(tId))
					{
						ToolbarClass toolbarClass = (ToolbarClass)toolbarClasses[tId];

						//  - position
						toolbarClass.Floating = toolboxLayoutToolbarElement.GetAttribute("toolbar:floating") == "true";
						// Only the exact text "true" makes a toolbar floating. In that case the
						// three attributes below must parse as integers: a missing one yields ""
						// and int.Parse throws FormatException.
						if (toolbarClass.Floating)
						{
							// These are written only on the floating branch, so a docked class
							// keeps whatever Left, Top and Lines it held before, and a floating
							// class keeps its previous Align.
							toolbarClass.Left = int.Parse(toolboxLayoutToolbarElement.GetAttribute("toolbar:floatingposleft"));
							toolbarClass.Top = int.Parse(toolboxLayoutToolbarElement.GetAttribute("toolbar:floatingpostop"));
							toolbarClass.Lines = int.Parse(toolboxLayoutToolbarElement.GetAttribute("toolbar:floatinglines"));
						}
						else
						{
							// Docked alignment is matched case-sensitively. For example, "Left" or
							// a missing attribute does not match "left" and falls to the default
							// case below.
							switch (toolboxLayoutToolbarElement.GetAttribute("toolbar:align"))
							{
								case "left":
									toolbarClass.Align = ToolbarClass.Alignment.Left;
									break;
								case "right":
									toolbarClass.Align = ToolbarClass.Alignment.Right;
									break;
								case "bottom":
									toolbarClass.Align = ToolbarClass.Alignment.Bottom;
									break;
								case "top":
								// Any value not matched above, including an empty string, is
								// treated as top-aligned.
								default:
									toolbarClass.Align = ToolbarClass.Alignment.Top;
									break;
							}
						}
						//  - visibility
						toolbarClass.Visible = toolboxLayoutToolbarElement.GetAttribute("toolbar:visible") == "true";

						//  - style
						switch (toolboxLayoutToolbarElement.GetAttribute("toolbar:style"))
						{
							// Visibility, just above, is also set only by the exact text "true".
							// Style likewise becomes Text only for the exact value "text".
							case "text":
								toolbarClass.Style = ToolbarClass.ToolbarStyle.Text;
								break;
							case "symbol":
							// Every other style value, or a missing attribute, falls back to
							// Symbol.
							default:
								toolbarClass.Style = ToolbarClass.ToolbarStyle.Symbol;
								break;
						}
					}
				}
			}
		}
		#endregion // Constructors
	}
}
