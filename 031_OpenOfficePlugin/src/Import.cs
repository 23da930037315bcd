/*
 * Moves OpenOffice toolbar settings between OpenOffice's XML toolbar files and a neutral settings
 * document. OpenOfficeVersionFinder reads a version or bootstrap ini file and reports either 2.0
 * or 1.1. ToolbarNeutralizerBase.Extract asks a subclass for toolbar classes and layout, parses
 * each toolbar file into Toolbar and ToolbarButton objects through ExtractAToolbar, and writes
 * those it found as Toolbars_item elements. Insert goes the other way: entries tagged with this
 * class's ResourceNamespace rebuild a toolbar file wholesale, while neutral entries are mapped to
 * a file name and merged into an existing or embedded default file. Subclasses supply name tables
 * and layout rules through the abstract members.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Text;

using Tortaza;

using SettingsPackageLib;

namespace OpenOfficePlugin{
	public class OpenOfficeVersionFinder: IVersionFinder{
		
		public OpenOfficeVersionFinder(){
		}

		/// <summary>
		/// Picks the version file in the order version.ini, versionrc, then the path stored under
		/// BootstrapFile; productmajor stays 0 whenever no number can be read, and 0 falls through
		/// to the 1.1 result.
		/// </summary>
		public StringDictionary Find(SettingsPackage package, string executable, PackageLocation[] locations, StringDictionary applicationPaths){
			StringDictionary versionInfo = new StringDictionary();
			string applicationPath = applicationPaths["application"];

			string versionFile = null;
			if (FileEx.Exists(PathEx.Combine(applicationPath, "version.ini"))) {
				// OpenOffice 1.1.4
				versionFile = PathEx.Combine(applicationPath, "version.ini");
			} else if (FileEx.Exists(PathEx.Combine(applicationPath, "versionrc"))) {
				// StarOffice 6.0 and OpenOffice 2.0 (so far)
				versionFile = PathEx.Combine(applicationPath, "versionrc");
			}

			// if still no version file is found, use the bootstrap as the version file
			// this should be the case with the version 2.3 RC
			if(versionFile == null) versionFile = applicationPaths[PathsSchema.BootstrapFile];

			// Returns an empty dictionary when no file can be found.
			if(versionFile == null) return versionInfo;
				

			// Stays 0 if nothing parses, which selects the 1.1 branch at the end.
			int productmajor = 0;

			IniDocument ini = new IniDocument(versionFile);
			// A Version section wins over Bootstrap; when both exist, the Bootstrap section is
			// never read.
			if(ini.Sections.ContainsSection("Version")){
				IniSection versionSection = ini.Sections["Version"];
				try{
					productmajor = Int32.Parse(versionSection.GetValue("ProductMajor"), CultureInfo.InvariantCulture);							
				}
				catch(System.Threading.ThreadAbortException){
					throw;
				}
				catch{
				}
			}
			else if(ini.Sections.ContainsSection("Bootstrap")){
				IniSection bootstrapSection = ini.Sections["Bootstrap"];
				// ProductMajor is preferred over buildid when the Bootstrap section has both.
				if(bootstrapSection.Contains("ProductMajor")){
					// ProductMajor is defined in newer OO versions
					try{
						productmajor = Int32.Parse(bootstrapSection.GetValue("ProductMajor"), CultureInfo.InvariantCulture);							
					}
					catch(System.Threading.ThreadAbortException){
						throw;
					}
					catch{
					}
				}
				else if(bootstrapSection.Contains("buildid")){
					//If the ProductMajor is not given them we look for the buildid.
					//This contains the version info at the start
					//In version 680 it becomes 6,6,0 etc.
					string buildid = bootstrapSection.GetValue("buildid");
					// Example: buildid 680m5 gives index 3, Substring yields 680, so productmajor
					// becomes 680; an m at position 0 or no m at all (index -1) leaves it 0.
					int index = buildid.IndexOf('m');
					if(index > 0){
						try{
							productmajor = Int32.Parse(buildid.Substring(0, index), CultureInfo.InvariantCulture);							
						}
						catch(System.Threading.ThreadAbortException){
							throw;
						}
						catch{
						}
						
					}
				}
			}
			
			if(productmajor >= 680){
				versionInfo["major"] = "2";
				versionInfo["minor"] = "0";
				versionInfo["build"] = "0";
				versionInfo["revision"] = "0";
				versionInfo["shortversion"] = "2.0";
				versionInfo["version"] = "2.0.0.0";
			}
			else{
				versionInfo["major"] = "1";
				versionInfo["minor"] = "1";
				versionInfo["build"] = "0";
				versionInfo["revision"] = "0";
				versionInfo["shortversion"] = "1.1";
				versionInfo["version"] = "1.1.0.0";
			}
			
			return versionInfo;
		}

	}

	/// <summary>
	/// Layout of one toolbar as filled in by subclasses; the constructor sets -1 for Left, Top and
	/// Lines and makes the toolbar docked at the top, visible, with symbol style.
	/// </summary>
	public class ToolbarClass {
		public string Name;
		public bool Floating;
		public int Left;
		public int Top;
		public int Lines;
		public Alignment Align;
		public bool Visible;
		public ToolbarStyle Style;

		public enum Alignment{
			Left,
			Right,
			Top,
			Bottom
		}

		public enum ToolbarStyle{
			Symbol,
			Text,
			TextAndSymbol
		}


		public ToolbarClass(string name){
			Name = name;
			Floating = false;
			Left = -1;
			Top = -1;
			Lines = -1;
			Align = Alignment.Top;
			Visible = true;
			Style = ToolbarStyle.Symbol;
		}
	}

	/// <summary>
	/// Named after its XML file (Name plus .xml); Modified turns true only when ExtractAToolbar
	/// finds and parses that file, and Extract writes only modified toolbars. Buttons holds
	/// ToolbarButton objects, separators included.
	/// </summary>
	public class Toolbar {
		public string Name;
		public bool Modified;
		public ToolbarClass Class;
		public ArrayList Buttons;

		public Toolbar(string name) {
			Name = name;
			Class = null;
			Modified = false;
			Buttons = new ArrayList();
		}

		public Toolbar(string name, ToolbarClass toolbarClass) {
			Name = name;
			Class = toolbarClass;
			Modified = false;
			Buttons = new ArrayList();
		}
	}

	/// <summary>
	/// Each constructor sets either SlotID or UnoName and leaves the other at -1 or empty, which
	/// the writers read as absent. Width -1 means no width is written.
	/// </summary>
	public class ToolbarButton {
		public int SlotID;
		public string UnoName;
		public int Width;
		public ButtonType Type;
		public bool Visible;

		public enum ButtonType {
			Default,
			DropDown,
			Radio,
			Separator
		}

		public ToolbarButton(string unoName, int width, ButtonType type) {
			SlotID = -1;
			UnoName = unoName;
			Width = width;
			Type = type;
			Visible = true;
		}

		public ToolbarButton(string unoName) {
			SlotID = -1;
			UnoName = unoName;
			Width = -1;
			Type = ButtonType.Default;
			Visible = true;
		}

		public ToolbarButton(int slotID, int width, ButtonType type) {
			SlotID = slotID;
			UnoName = string.Empty;
			Width = width;
			Type = type;
			Visible = true;
		}

		public ToolbarButton(int slotID) {
			SlotID = slotID;
			UnoName = string.Empty;
			Width = -1;
			Type = ButtonType.Default;
			Visible = true;
		}
	}

	/// <summary>
	/// Subclasses supply name maps and layout rules; Extract and Insert are the two entry points.
	/// </summary>
	public abstract class ToolbarNeutralizerBase {

		// Main function for this class
		public void Extract(string pathToToolbars, string pathToDTDs, XmlElement toolbarsElement) {
			// New elements are created by the document that already owns toolbarsElement, so they
			// can be appended to it.
			XmlDocument outputDoc = toolbarsElement.OwnerDocument;
			// This resolver is set on every toolbar document loaded or built below.
			XmlResolver ooResolver = new OpenOfficeDTDResolver(pathToDTDs);

			// Order matters: classes are created first, ExtractLayout updates them, and only then
			// does InitializeToolbars build the toolbar list from them.
			Hashtable toolbarClasses = InitializeToolbarsClasses();

			XmlNamespaceManager ooNamespaceManager = new XmlNamespaceManager(new NameTable());
			// The toolbar prefix must be mapped because prefixed ToolbarSchema names such as
			// toolbar:toolbar are used as XPath queries.
			ooNamespaceManager.AddNamespace("toolbar", ToolbarSchema.ToolbarNamespace);
			ExtractLayout(pathToToolbars, ooResolver, outputDoc, ooNamespaceManager, toolbarClasses);
			ArrayList toolbars = InitializeToolbars(toolbarClasses);
			
			foreach(Toolbar toolbarSpec in toolbars) {
				Toolbar toolbar = ExtractAToolbar(toolbarSpec, pathToToolbars, ooResolver, ooNamespaceManager);
				// Toolbars whose XML file is missing or lacks a toolbar root are skipped entirely.
				if(toolbar.Modified) {
					XmlElement toolbarItemElement				= outputDoc.CreateElement(OpenOfficeSchema.ToolbarElement);
                    //toolbar item id required for openoffice 2.0
					toolbarItemElement.SetAttribute(OpenOfficeSchema.NameAttribute, toolbar.Name);

					// The Name constant serves here as an element name as well as the attribute
					// set above.
					XmlElement nameElement						= outputDoc.CreateElement(OpenOfficeSchema.NameAttribute);
					nameElement.InnerText						= toolbar.Name;
					toolbarItemElement.AppendChild(nameElement);

					XmlElement visibleElement					= outputDoc.CreateElement(OpenOfficeSchema.VisibleElement);
					visibleElement.InnerText					= ToolbarIsVisible(toolbar) ? "true" : "false";
					toolbarItemElement.AppendChild(visibleElement);

					// this value is used for modifying OpenOffice, should remain even if inactive
					toolbarItemElement.SetAttribute(OpenOfficeSchema.FromAttribute, this.ResourceNamespace);

					// A floating toolbar gets Position holding floating plus Top and Left; a
					// docked one gets only Position holding its alignment text.
					if(ToolbarIsFloating(toolbar)) {
						XmlElement floatingElement				= outputDoc.CreateElement(OpenOfficeSchema.PositionElement);
						floatingElement.InnerText				= OpenOfficeSchema.FloatingValue;
						toolbarItemElement.AppendChild(floatingElement);

						XmlElement topElement					= outputDoc.CreateElement(OpenOfficeSchema.TopElement);
						topElement.InnerText					= ToolbarTop(toolbar);
						toolbarItemElement.AppendChild(topElement);
						
						XmlElement leftElement					= outputDoc.CreateElement(OpenOfficeSchema.LeftElement);
						leftElement.InnerText					= ToolbarLeft(toolbar);
						toolbarItemElement.AppendChild(leftElement);
					} else {
						XmlElement positionElement				= outputDoc.CreateElement(OpenOfficeSchema.PositionElement);
						positionElement.InnerText				= ToolbarAlignment(toolbar);
						toolbarItemElement.AppendChild(positionElement);
					}
					//in OpenOffice 2.0 Lines is no longer defined in the toolbar's file, so it has been removed
                    //in OpenOffice 2.0 assigning Style to text actually sets it to TextAndSymbol
					XmlElement styleElement					= outputDoc.CreateElement(OpenOfficeSchema.StyleElement);
					styleElement.InnerText					= ToolbarStyle(toolbar);
					toolbarItemElement.AppendChild(styleElement);

					toolbarsElement.AppendChild(toolbarItemElement);

					XmlElement buttonsElement				= outputDoc.CreateElement(OpenOfficeSchema.ButtonsElement);
					toolbarItemElement.AppendChild(buttonsElement);

					foreach(ToolbarButton button in toolbar.Buttons) {
						// Separators become empty Separator elements with no other data.
						if(button.Type == ToolbarButton.ButtonType.Separator) {
							XmlElement separatorElement			= outputDoc.CreateElement(OpenOfficeSchema.SeparatorElement);
							buttonsElement.AppendChild(separatorElement);
						} else {
							XmlElement buttonItemElement		= outputDoc.CreateElement(OpenOfficeSchema.ButtonElement);

							// An empty neutral name means the subclass knows no neutral
							// equivalent, so only the OpenOffice identifiers are written.
							string neutralName = LookupNeutralName(button);
							if(neutralName != string.Empty) {
								XmlElement neutralNameElement	= outputDoc.CreateElement(OpenOfficeSchema.NeutralNameElement);
								neutralNameElement.InnerText	= neutralName;
								buttonItemElement.AppendChild(neutralNameElement);
							}

							// ExtractAToolbar gives each button only one of SlotID or UnoName, so
							// only one of these two blocks runs; if both were set, the later
							// UnoName would hold the Name attribute.
							if(button.SlotID > -1) {
								XmlElement slotElement			= outputDoc.CreateElement(OpenOfficeSchema.OpenOfficeIdElement);
								slotElement.InnerText			= SettingsConverter.ConvertToString(button.SlotID);
								buttonItemElement.AppendChild(slotElement);
                                //The Name attribute is just display information, and not the execution information.
                                //Execution information is what Name was used for in prior versions.
                                //Some people are confused by the OpenOfficeId. Thus I added this info to the name attribute
                                //as well. In Insert this name is ignored, so that only the OpenOfficeId will be used.
                                buttonItemElement.SetAttribute(OpenOfficeSchema.NameAttribute, SettingsConverter.ConvertToString(button.SlotID));
							}
							
							if(button.UnoName != string.Empty) {
								XmlElement unoElement			= outputDoc.CreateElement(OpenOfficeSchema.OpenOfficeUnoNameElement);
								unoElement.InnerText			= button.UnoName;
								buttonItemElement.AppendChild(unoElement);
                                //See comment above for same reason
                                buttonItemElement.SetAttribute(OpenOfficeSchema.NameAttribute, button.UnoName);
							}

							// ExtractAToolbar leaves -1 when the width attribute was empty or 0,
							// so such buttons get no Width element.
							if(button.Width >= 0) {
								XmlElement widthElement			= outputDoc.CreateElement(OpenOfficeSchema.WidthElement);
								widthElement.InnerText			= SettingsConverter.ConvertToString(button.Width);
								buttonItemElement.AppendChild(widthElement);
							}
							
							// The button type is stored under the Style element in lower case;
							// Default is omitted.
							if(button.Type != ToolbarButton.ButtonType.Default) {
								XmlElement typeElement			= outputDoc.CreateElement(OpenOfficeSchema.StyleElement);
								typeElement.InnerText			= SettingsConverter.ConvertToString(button.Type).ToLower(CultureInfo.InvariantCulture);
								buttonItemElement.AppendChild(typeElement);
							}

							// Only hidden buttons get a Visible element, so its absence means
							// visible.
							if(!button.Visible) {
								XmlElement visibleButtonElement	= outputDoc.CreateElement(OpenOfficeSchema.VisibleElement);
								visibleButtonElement.InnerText	= "false";
								buttonItemElement.AppendChild(visibleButtonElement);
							}

							buttonsElement.AppendChild(buttonItemElement);
						}
					}
				}
			}
		}

		// Given a tooblar with a name, return a suitable type of toolbar put together from the
		// OpenOffice settings, a default class (if given) and an additional toolbar class containing changes
		// (if any)
		protected abstract Hashtable InitializeToolbarsClasses();

		// Given a toolbar class initialized as per above, return the list of toolbars we would like to use
		protected abstract ArrayList InitializeToolbars(Hashtable toolbarClasses);

		/// <summary>
		/// Runs between InitializeToolbarsClasses and InitializeToolbars, so it can update the
		/// class table before toolbars are built from it.
		/// </summary>
		protected abstract void ExtractLayout(string pathToToolbars, XmlResolver ooResolver, XmlDocument toolbarsDoc, XmlNamespaceManager ooNamespaceManager, Hashtable toolbarClasses);

		// Given a toolbar object fill in buttons, etc.
		protected Toolbar ExtractAToolbar(Toolbar toolbar, string pathToToolbars, XmlResolver ooResolver, XmlNamespaceManager ooNamespaceManager) {
			// The file is the toolbar name plus .xml in pathToToolbars; when it is missing the
			// toolbar comes back unchanged with Modified still false.
			string pathToToolbarFile = PathEx.Combine(pathToToolbars, toolbar.Name + ".xml");

			if(!FileEx.Exists(pathToToolbarFile)) {
				return toolbar;
			}

			XmlDocument toolbarDoc = new XmlDocument();
			toolbarDoc.XmlResolver = ooResolver;
			toolbarDoc.Load(pathToToolbarFile);

			XmlNode toolbarElement = toolbarDoc.SelectSingleNode(ToolbarSchema.ToolbarElement, ooNamespaceManager);
			// A document without the expected toolbar root also leaves Modified false.
			if(toolbarElement != null && toolbarElement is XmlElement) {
				toolbar.Modified = true;

				foreach(XmlElement childNode in  ((XmlElement)toolbarElement).ChildNodes) {
					if(childNode.Name == ToolbarSchema.ToolbarItemElement) {
						ToolbarButton button = null;

						string slotAttribute = childNode.GetAttribute(ToolbarSchema.SlotAttribute);
						// Example: slot:5502 gives SlotID 5502 and .uno:Bold gives UnoName Bold,
						// both by cutting the five-character prefix; items with any other href are
						// dropped.
						if(slotAttribute.StartsWith("slot:")) {
							int slotID = Int32.Parse(slotAttribute.Substring(5));
							button = new ToolbarButton(slotID);
						} else if(slotAttribute.StartsWith(".uno:")) {
							button = new ToolbarButton(slotAttribute.Substring(5));
						} else {
							continue;
						}

						string widthAttribute = childNode.GetAttribute(ToolbarSchema.WidthAttribute);
						// An empty or 0 width keeps the -1 set by the constructor.
						if(widthAttribute != string.Empty && widthAttribute != "0") {
							button.Width = Int32.Parse(widthAttribute);
						}

						string styleAttribute = childNode.GetAttribute(ToolbarSchema.StyleAttribute);
						if (styleAttribute != string.Empty) {
							
							// Any style other than dropdown or radio resets the type to Default.
							switch (styleAttribute) {
								case "dropdown":
									button.Type = ToolbarButton.ButtonType.DropDown;
									break;
								case "radio":
									button.Type = ToolbarButton.ButtonType.Radio;
									break;
								default:
									button.Type = ToolbarButton.ButtonType.Default;
									break;
							}
						}

						string visibleAttribute = childNode.GetAttribute(ToolbarSchema.VisibleAttribute);
						// Only the exact text false hides the button.
						if(visibleAttribute == "false") {
							button.Visible = false;
						}

						toolbar.Buttons.Add(button);
					} else if(childNode.Name == ToolbarSchema.SeparatorElement) {
						// Separators become buttons of type Separator with no slot, name or width.
						toolbar.Buttons.Add(new ToolbarButton(-1, -1, ToolbarButton.ButtonType.Separator));
					}
				}
			}

			return toolbar;
		}

		// Main function for this class
		public void Insert(string pathToToolbars, string pathToDTDs, XmlElement rootElement) {
			XmlResolver ooResolver							= new OpenOfficeDTDResolver(pathToDTDs);

			// get our list of toolbars from the file
			foreach(XmlElement storedToolbarElement in rootElement.ChildNodes) {
				string from = storedToolbarElement.GetAttribute(OpenOfficeSchema.FromAttribute);
				if(from.StartsWith("OpenOffice")) {
					if(from == this.ResourceNamespace) {
						// it is an OpenOffice toolbar
						string name = storedToolbarElement.GetAttribute(OpenOfficeSchema.NameAttribute);
						string pathToToolbarFile = PathEx.Combine(pathToToolbars, name) + ".xml";
						// Names such as ..\x that resolve outside pathToToolbars are skipped, and
						// no file is written for them.
						if(!IsInsideFolder(pathToToolbars, pathToToolbarFile)) {
							continue;
						}
						this.InsertAToolbarFromOpenOffice(storedToolbarElement, pathToToolbarFile, ooResolver);
					}
				} else {
					// it is a neutralized toolbar, go with the name
					string toolbarFileName = string.Empty;
					XmlNode customElement = storedToolbarElement.SelectSingleNode("Custom");
					// Entries whose Custom element is true get no file name and are skipped, as
					// are names for which MapToolbarName returns empty.
					if(!SettingsConverter.ConvertToBool(customElement.InnerText)) {
						string name = storedToolbarElement.GetAttribute(OpenOfficeSchema.NameAttribute);
						toolbarFileName = MapToolbarName(name);
					}
					if(toolbarFileName != string.Empty) {
						this.InsertAToolbarFromNeutralSetting(storedToolbarElement, PathEx.Combine(pathToToolbars, toolbarFileName), ooResolver);
					}
				}
			}
		}

		/// <summary>
		/// Compares full paths after appending a separator to the folder, so C:\t\ does not match
		/// C:\tb\x.xml; an empty folder means the current directory, and case is ignored.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path) {
			string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The existing file is not read: a fresh document built from the template below replaces
		/// it, holding only the stored buttons and separators in their stored order.
		/// </summary>
		protected void InsertAToolbarFromOpenOffice(XmlElement storedToolbarElement, string pathToToolbarFile, XmlResolver ooResolver) {
			XmlDocument toolbarDoc							= new XmlDocument();
			toolbarDoc.XmlResolver							= ooResolver;
			toolbarDoc.LoadXml(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<!DOCTYPE toolbar:toolbar PUBLIC ""-//OpenOffice.org//DTD OfficeDocument 1.0//EN"" ""toolbar.dtd"">
<toolbar:toolbar xmlns:toolbar=""http://openoffice.org/2001/toolbar"" xmlns:xlink=""http://www.w3.org/1999/xlink""/>");
			XmlNamespaceManager toolbarNamespace			= new XmlNamespaceManager(toolbarDoc.NameTable);
			toolbarNamespace.AddNamespace("toolbar", ToolbarSchema.ToolbarNamespace);
			toolbarNamespace.AddNamespace("xlink", ToolbarSchema.XLinkNamespace);

			XmlNode toolbarElement							= toolbarDoc.SelectSingleNode(ToolbarSchema.ToolbarElement, toolbarNamespace);
			XmlNode buttonsElement							= storedToolbarElement.SelectSingleNode(OpenOfficeSchema.ButtonsElement);
			if(buttonsElement != null) {
				foreach(XmlElement storedButtonElement in buttonsElement.ChildNodes) {
					if(storedButtonElement.Name == OpenOfficeSchema.ButtonElement) {
						string itemHref							= null;
						XmlNode idElement						= storedButtonElement.SelectSingleNode(OpenOfficeSchema.OpenOfficeIdElement);
						if(idElement != null) {
							itemHref							= "slot:" + idElement.InnerText;
						}
						XmlNode unoElement						= storedButtonElement.SelectSingleNode(OpenOfficeSchema.OpenOfficeUnoNameElement);
						// When both identifiers are present the UNO name overrides the slot id; a
						// button with neither is dropped.
						if(unoElement != null) {
							itemHref							= ".uno:" + unoElement.InnerText;
						}
						if(itemHref != null) {
							XmlElement toolbarItemElement		= toolbarDoc.CreateElement(ToolbarSchema.ToolbarItemElement, ToolbarSchema.ToolbarNamespace);
							toolbarItemElement.SetAttribute(ToolbarSchema.SlotAttributeUnqualified, ToolbarSchema.XLinkNamespace, itemHref);
							toolbarElement.AppendChild(toolbarItemElement);

							// Width, Style and Visible texts are copied verbatim when present and
							// omitted otherwise.
							XmlNode widthElement				= storedButtonElement.SelectSingleNode(OpenOfficeSchema.WidthElement);
							if(widthElement != null) {
								toolbarItemElement.SetAttribute(ToolbarSchema.WidthAttributeUnqualified, ToolbarSchema.ToolbarNamespace, widthElement.InnerText);
							}
							XmlNode styleElement				= storedButtonElement.SelectSingleNode(OpenOfficeSchema.StyleElement);
							if(styleElement != null) {
								toolbarItemElement.SetAttribute(ToolbarSchema.StyleAttributeUnqualified, ToolbarSchema.ToolbarNamespace, styleElement.InnerText);
							}
							XmlNode visibleElement				= storedButtonElement.SelectSingleNode(OpenOfficeSchema.VisibleElement);
							if(visibleElement != null) {
								toolbarItemElement.SetAttribute(ToolbarSchema.VisibleAttributeUnqualified, ToolbarSchema.ToolbarNamespace, visibleElement.InnerText);
							}
						}
					} else if(storedButtonElement.Name == OpenOfficeSchema.SeparatorElement) {
						XmlElement toolbarSeparatorElement		= toolbarDoc.CreateElement(ToolbarSchema.SeparatorElement, ToolbarSchema.ToolbarNamespace);
						toolbarElement.AppendChild(toolbarSeparatorElement);
					}
				}
			}

			// Written as UTF-8 without a byte order mark, into a folder made if missing.
			Directory.CreateDirectory(PathEx.GetDirectoryName(pathToToolbarFile));
			StreamWriter sw = new StreamWriterEx(pathToToolbarFile, false, new UTF8Encoding(false, false));
			toolbarDoc.Save(sw);
			sw.Close();
		}

		/// <summary>
		/// Merges into an existing toolbar file rather than replacing it; when the file is missing
		/// it is first seeded from the embedded resource named ResourceNamespace plus the file
		/// name.
		/// </summary>
		protected void InsertAToolbarFromNeutralSetting(XmlElement storedToolbarElement, string pathToToolbarFile, XmlResolver ooResolver) {
			XmlDocument toolbarDoc							= new XmlDocument();
			toolbarDoc.XmlResolver							= ooResolver;

			if(!FileEx.Exists(pathToToolbarFile)) {
				if(!Directory.Exists(PathEx.GetDirectoryName(pathToToolbarFile))) {
					Directory.CreateDirectory(PathEx.GetDirectoryName(pathToToolbarFile));
				}
				string resourceName							= ResourceNamespace + PathEx.GetFileName(pathToToolbarFile);
				StreamReader reader							= new StreamReaderEx(GetType().Assembly.GetManifestResourceStream(resourceName));
				StreamWriter writer							= new StreamWriterEx(pathToToolbarFile, false);
				writer.Write(reader.ReadToEnd());
				reader.Close();
				writer.Close();
			}
			toolbarDoc.Load(pathToToolbarFile);

			XmlNamespaceManager toolbarNamespace			= new XmlNamespaceManager(toolbarDoc.NameTable);
			toolbarNamespace.AddNamespace("toolbar", ToolbarSchema.ToolbarNamespace);
			toolbarNamespace.AddNamespace("xlink", ToolbarSchema.XLinkNamespace);

			XmlNode toolbarElement							= toolbarDoc.SelectSingleNode(ToolbarSchema.ToolbarElement, toolbarNamespace);
			XmlElement lastToolbarItem						= null;
			XmlNode buttonsElement							= storedToolbarElement.SelectSingleNode("Buttons");
			if(buttonsElement != null) {
				
				// Only stored buttons whose NeutralName appears in NameToButtonMap are applied;
				// separators and unknown names are skipped.
				foreach(XmlElement storedButtonElement in buttonsElement.SelectNodes(OpenOfficeSchema.ButtonElement)) {
					
					XmlNode neutralNameNode					= storedButtonElement.SelectSingleNode(OpenOfficeSchema.NeutralNameElement);
					if(neutralNameNode != null && NameToButtonMap.ContainsKey(neutralNameNode.InnerText)) {
						ToolbarButton button				= (ToolbarButton) NameToButtonMap[neutralNameNode.InnerText];

						XmlElement toolbarItem				= null;
						string itemHref						= null;
						// Here SlotID takes precedence over UnoName, the reverse of
						// InsertAToolbarFromOpenOffice.
						if(button.SlotID > -1) {
							itemHref						= string.Format(CultureInfo.InvariantCulture, "slot:{0}", button.SlotID);
						} else if (button.UnoName != string.Empty) {
							itemHref						= string.Format(".uno:{0}", button.UnoName);
						}
						if(itemHref != null) {
							// An item already present with the same href is reused and keeps its
							// place in the file.
							toolbarItem						= toolbarElement.SelectSingleNode(string.Format("toolbar:toolbaritem[@xlink:href=\"{0}\"]", itemHref), toolbarNamespace) as XmlElement;
							if(toolbarItem == null) {
								toolbarItem					= toolbarDoc.CreateElement(ToolbarSchema.ToolbarItemElement, ToolbarSchema.ToolbarNamespace);
								toolbarItem.SetAttribute(ToolbarSchema.SlotAttributeUnqualified, ToolbarSchema.XLinkNamespace, itemHref);
                                // New items go after the last matched item; with none yet, the
                                // null reference makes InsertAfter put the item first. Example:
                                // with stored A then B, where A exists and B is new, B lands right
                                // after A.
                                toolbarElement.InsertAfter(toolbarItem, lastToolbarItem);
							}
						}
						if(toolbarItem != null) {
							// An existing visible attribute is set to true; none is added when it
							// is absent.
							if(toolbarItem.HasAttribute(ToolbarSchema.VisibleAttributeUnqualified, ToolbarSchema.ToolbarNamespace)) {
								toolbarItem.SetAttribute(ToolbarSchema.VisibleAttributeUnqualified, ToolbarSchema.ToolbarNamespace, "true");
							}
							if(button.Width > -1) {
								toolbarItem.SetAttribute(ToolbarSchema.WidthAttributeUnqualified, ToolbarSchema.ToolbarNamespace, SettingsConverter.ConvertToString(button.Width));
							}
							if(button.Type != ToolbarButton.ButtonType.Default) {
								toolbarItem.SetAttribute(ToolbarSchema.StyleAttributeUnqualified, ToolbarSchema.ToolbarNamespace, SettingsConverter.ConvertToString(button.Type).ToLower(CultureInfo.InvariantCulture));
							}
							// Reused and new items alike become the anchor, so the stored order is
							// kept around items already in the file.
							lastToolbarItem					= toolbarItem;
						}
					}
				}
			}

			// Saved as UTF-8 without a byte order mark, overwriting the file.
			StreamWriter sw = new StreamWriterEx(pathToToolbarFile, false, new UTF8Encoding(false, false));
			toolbarDoc.Save(sw);
			sw.Close();
		}

		/// <summary>
		/// Written into From on export, compared with From on import, and used as the prefix of
		/// embedded default resource names.
		/// </summary>
		protected abstract string ResourceNamespace {
			get;
		}

		/// <summary>
		/// Maps neutral names to ToolbarButton objects whose slot or UNO name, width and type are
		/// applied on import.
		/// </summary>
		protected abstract Hashtable NameToButtonMap {
			get;
		}

		/// <summary>
		/// Returns the neutral name for a button, or empty to omit the NeutralName element.
		/// </summary>
		protected abstract string LookupNeutralName(ToolbarButton button);

		protected abstract bool ToolbarIsVisible(Toolbar toolbar);

		protected abstract bool ToolbarIsFloating(Toolbar toolbar);

		/// <summary>
		/// Top, Left, Alignment and Style return the text written as element content.
		/// </summary>
		protected abstract string ToolbarTop(Toolbar toolbar);

		protected abstract string ToolbarLeft(Toolbar toolbar);

		protected abstract string ToolbarAlignment(Toolbar toolbar);

		protected abstract string ToolbarStyle(Toolbar toolbar);

		/// <summary>
		/// Returns the file name for a neutral toolbar name, or empty to skip that toolbar.
		/// </summary>
		protected abstract string MapToolbarName(string toolbarName);
	}
}
