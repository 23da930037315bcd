/*
 * Reads and writes Word or Excel settings by walking dotted member paths through the Office object
 * model, using reflection over COM interop types. OfficeAccessor is the IAccessor front end for
 * the "office" type. It checks a feature flag in the symbol table, starts an OfficeAccessorWorker
 * on first use and turns COM failures into AbortPackageMigrationForUserException. On its first
 * Extract or Insert the worker picks the application from the "findblockname" symbol, loads
 * interop assemblies from a folder named by "shortversion", starts the application and adds a
 * blank document. FunctionParameter values are queued until the next FunctionCall location
 * consumes them. Closing the accessor closes the worker, which restores Word's view type, saves a
 * changed Normal template and quits the application, before the host is stopped.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using SettingsPackageLib;
using Tortaza;
using ProgressionDesktopLib;
using KeyTree = SettingsPackageLib.KeyTree;

namespace OfficePlugin
{
	/// <summary>
	/// This class gives and takes settings from Microsoft Office programs.  The Office
	/// programs are driven by OfficeAccessorWorker, which is closed down in .Close.
	///
	/// Locations are dotted paths to objects in the Office object model.
	/// Available documentation on these classes can be found on msdn.microsoft.com.
	/// If you open up a VBA editor in Microsoft Office (tools, macros, visual basic editor
	/// from the Word menu bar and the Visual Basic Editor) and hit F2, it will bring up a
	/// hierarchial view of all the different classes (let you do an object browser).
	/// This is probably the most important piece of information to use this class (if you
	/// know Visual Basic for Applications.)
	/// </summary>
	public class OfficeAccessor : IAccessor
	{
		/// <summary>
		/// Created lazily by Initialize on the first Extract or Insert that passes the feature
		/// check; set back to null by Close, so a later call starts a fresh worker.
		/// </summary>
		OfficeAccessorWorker	m_worker = null;
		/// <summary>
		/// Extract and Insert read the feature flag from this table before anything else, so
		/// InitializeSymbolTable has to be called before either of them.
		/// </summary>
		SymbolTable				m_symbolTable = null;
		
		public OfficeAccessor()
		{}

		#region IAccessor Members
		
		/// <summary>
		/// Only the single type "office" is handled.
		/// </summary>
		public string[] SupportedTypes()
		{
			return new string[]{"office"};
		}
		/// <summary>
		/// Any other type gets an empty array rather than null.
		/// </summary>
		public string[] SupportedSubTypes(string type)
		{
			switch(type)
			{
				case "office":
					return new string[]{"value", "subkey"};
				default:
					return new string[]{};
			}
		}
		
		// Starts up the Office worker, in a separate process on newer Windows versions.
        ObjectHostClient m_hostClient = null;
		/// <summary>
		/// Up to Windows 2000 the worker runs in this process. On later versions ObjectHostClient
		/// activates it, and m_worker then holds whatever that activation returns, so the worker's
		/// calls go to the hosted object. The symbol table is handed on only if one was set before
		/// this call.
		/// </summary>
		protected void Initialize()
		{
            if(WindowsVersion.GetVersion() <= WindowsVersion.Windows2000)
            {
                m_worker = new OfficeAccessorWorker();
            }
            else
            {
                m_hostClient = new ObjectHostClient(typeof(OfficeAccessorWorker));
                m_worker = (OfficeAccessorWorker)m_hostClient.ActivateObject(typeof(OfficeAccessorWorker));
            }
			
			if (m_symbolTable != null)
			{
				m_worker.InitializeSymbolTable(m_symbolTable);
			}
		}
		public void InitializeSymbolTable(SymbolTable paths)
		{
			m_symbolTable = paths;
		}

		public object Extract(PackageLocation location)
		{
			// When the feature flag converts to false, nothing is read and the worker is never
			// started.
			if (!SettingsConverter.ConvertToBool(m_symbolTable[PackageFeature.FeaturePrefix + "Neutralize"]))
				return null;

            // Only spawn the office AccessorWorker if it is cleared to do so.
            if (m_worker == null)
			    Initialize();

			// Stays null when the worker finds nothing or cannot initialize.
			object retval = null;

			// Only COM failures are translated. The innermost exception is checked because
			// reflection and remoting wrap the real failure.
			try
			{
				retval = m_worker.Extract(location);
			}
			catch (Exception ex)
			{
				ex = ExceptionHelper.GetInnermostException(ex);
				// Any COM error code leads to the same localized "GenericOfficeProblem" message,
				// which is logged and then raised so migration stops for this user.
				if (ex is System.Runtime.InteropServices.COMException)
				{
					COMException ex2 = ex as COMException;
					int errorCode = ex2.ErrorCode;
					Resources res = new Resources("OfficePlugin.MyResources", this.GetType().Assembly);
					string message = res.GetString("GenericOfficeProblem");
					Log.Instance.LogItem(message, Log.LogLevel.Error);
					throw new AbortPackageMigrationForUserException(message);
				}
				else
				{
					// This rethrows the exception that was caught, not the innermost one found
					// above.
					throw;
				}
			}

			return retval;
		}
		
		/// <summary>
		/// Follows the same feature check, lazy start and COM error translation as Extract.
		/// </summary>
		public void Insert(PackageLocation location, object theValue)
		{
			if (!SettingsConverter.ConvertToBool(m_symbolTable[PackageFeature.FeaturePrefix + "Neutralize"]))
				return;

            // Only spawn the office AccessorWorker if it is cleared to do so.
            if (m_worker == null)
			    Initialize();
			
			try
			{
				m_worker.Insert(location, theValue);
			}
			catch (Exception ex)
			{
				ex = ExceptionHelper.GetInnermostException(ex);
				if (ex is System.Runtime.InteropServices.COMException)
				{
					COMException ex2 = ex as COMException;
					int errorCode = ex2.ErrorCode;
					Resources res = new Resources("OfficePlugin.MyResources", this.GetType().Assembly);
					string message = res.GetString("GenericOfficeProblem");
					Log.Instance.LogItem(message, Log.LogLevel.Error);
					throw new AbortPackageMigrationForUserException(message);
				}
				else
				{
					throw;
				}
			}
		}
		
		/// <summary>
		/// The worker is closed before the host is stopped, because in the hosted case m_worker
		/// belongs to the process the host client runs. Both fields are nulled, so calling Close
		/// twice is harmless.
		/// </summary>
		public void Close()
		{
            // Close down the AccessorWorker if it is open.
			if(m_worker != null)
			{
				m_worker.Close();
				m_worker = null;
			}
			if(m_hostClient != null)
			{
				m_hostClient.Stop();
				m_hostClient = null;
			}
		}
		
		#endregion
	}

	/// <summary>
	/// Holds one running Word or Excel instance, together with the interop assemblies needed to
	/// reach it by reflection. It derives from MarshalByRefObject so that ObjectHostClient can
	/// activate it in another process.
	/// </summary>
	public class OfficeAccessorWorker : MarshalByRefObject
	{
		/// <summary>
		/// No application is started here; Initialize does that on the first Extract or Insert.
		/// </summary>
		public OfficeAccessorWorker()
		{
			m_initialized = false;
			m_normalTemplateChanged = false;
			m_appWasRunningAlready = false;

			m_officeType = null;
			m_officeApp = null;
			m_appAssembly = null;
			m_commonAssembly = null;
			m_symbolTable = null;
            m_dialogKiller = null;
		}

		public void InitializeSymbolTable(SymbolTable paths)
		{
			m_symbolTable = paths;
		}

		/// <summary>
		/// Stops the dialog killer first. If an application was started, it then restores the view
		/// type, saves the Normal template when any Insert ran, closes the blank document and quits
		/// the application.
		/// </summary>
		public void Close()
		{
			if(m_dialogKiller != null)
				m_dialogKiller.Stop();

			if (m_officeApp != null)
			{
				// Reset the ViewType
				if (m_viewType != -1)
				{
					ResetWordViewType();
				}

				// We need to save the normal template!
				if (m_appName == Word && m_normalTemplateChanged)
				{
					// m_normalTemplateChanged is set by every Insert that gets past Initialize, so
					// any insert into Word leads to this save.
					object normalTemplate = m_officeType.InvokeMember("NormalTemplate", BindingFlags.GetProperty,
						null, m_officeApp, null);
					if (normalTemplate != null)
					{
						try
						{
							normalTemplate.GetType().InvokeMember("Save", BindingFlags.InvokeMethod,
								null, normalTemplate, null);
						}
						catch (TargetInvocationException)
						{
							// If Save fails, the template is marked as saved instead, so that Quit
							// does not stop to ask about it.
							normalTemplate.GetType().InvokeMember("Saved", BindingFlags.SetProperty,
								null, normalTemplate, new object[]{true});
						}
					}
				}
				if (m_documentObject != null)
				{
					// Close is called on the blank document created in Initialize, with 0 as the
					// first argument and the two optional arguments left out.
					object[] parameters = new object[]{0, missing, missing};
					m_documentObject.GetType().InvokeMember("Close", BindingFlags.InvokeMethod,
						null, m_documentObject, parameters);
				}

				// Try to gently kill the application.
				if (m_appName == Word)
				{
					// Word's Quit takes three optional arguments, all passed as Missing.
					object[] parameters = new object[]{missing, missing, missing};
					m_officeType.InvokeMember("Quit", BindingFlags.InvokeMethod,
						null, m_officeApp, parameters);

					// Word has a trick where it sticks around after quit is called.
					// Need to wait a bit here otherwise it will print a dialog asking
					// if we want to save the document anyway (even though we already
					// called doc::save and doc::saved=true.)
					// This will not wait if the app was running already.
					if (!m_appWasRunningAlready)
					{
						// Waits two seconds and then kills winword.exe by name, but only when Word
						// was not running before Initialize, so a user's own Word session is left
						// alone.
						Thread.Sleep(2000);
						ProcessManipulation pm = new ProcessManipulation();
						pm.KillProcess("winword.exe", ProcessManipulation.KillProcessOptions.None);
					}
				}
				else if (m_appName == Excel)
				{
					// Excel's Quit is invoked with no arguments; after it, excel.exe is killed on
					// the same terms as for Word.
					m_officeType.InvokeMember("Quit", BindingFlags.InvokeMethod,
						null, m_officeApp, null);

					// Stick around if our app was already running
					if (!m_appWasRunningAlready)
					{
						Thread.Sleep(2000);
						ProcessManipulation pm = new ProcessManipulation();
						pm.KillProcess("excel.exe", ProcessManipulation.KillProcessOptions.None);
					}
				}

				// Clearing the flag means the next Extract or Insert runs Initialize again.
				m_initialized = false;
			}
		}

		/// <summary>
		/// Runs once per worker. Until it succeeds, every Extract or Insert calls it again. It
		/// returns false for an unknown application, an unsupported version, or a COM failure while
		/// creating the application. The location argument is not read.
		/// </summary>
		public bool Initialize(PackageLocation location)
		{
			// After a successful run this returns at once, so the application, the document and
			// the remembered view type are set up only once.
			if (m_initialized == true)
				return true;

			// What app are we getting stuff for?
			if ((CaseInsensitiveString)m_symbolTable["findblockname"] == new CaseInsensitiveString("WINWORD.EXE"))
			{
				// The comparison is case-insensitive, so "winword.exe" matches too. Only Word gets
				// a DialogKiller, which runs for as long as the worker holds the application.
				m_appName = Word;
				m_dialogKiller = new DialogKiller("winword.exe");
			}
			else if ((CaseInsensitiveString)m_symbolTable["findblockname"] == new CaseInsensitiveString("EXCEL.EXE"))
			{
				m_appName = Excel;
			}
			else
			{
				m_appName = "";
			}

			// This is recorded before the application is started, so Close can tell whether it
			// owns the process it would kill.
			ProcessManipulation pm = new ProcessManipulation();
			if (m_appName == Word)
			{
				m_appWasRunningAlready = pm.IsProcessRunning("winword.exe");
			}
			else if (m_appName == Excel)
			{
				m_appWasRunningAlready = pm.IsProcessRunning("excel.exe");
			}

			// Get the version of Office I want to load.
			string version = m_symbolTable["shortversion"];
			// Interop assemblies are loaded from a subfolder next to this assembly named by the
			// version, for example "<assembly dir>\11.0\office.dll".
			string versionDir = PathEx.Combine(PathEx.GetDirectoryName(this.GetType().Assembly.Location), version);
			string commonAssemblyPath = null;
			// The version also sets the namespace that replaces "{office}" in data types: "Office"
			// for 8.0 and 9.0, "Microsoft.Office.Core" for the later versions.
			switch(version)
			{
				case "8.0":
				case "9.0":
					commonAssemblyPath = PathEx.Combine(versionDir, "Interop.Office.dll");
					m_officeObjectPath = "Office";
					break;
				case "10.0":
					commonAssemblyPath = PathEx.Combine(versionDir, "Interop.Microsoft.Office.Core.dll");
					m_officeObjectPath = "Microsoft.Office.Core";
					break;
				case "11.0":
				case "12.0":
					commonAssemblyPath = PathEx.Combine(versionDir, "office.dll");
					m_officeObjectPath = "Microsoft.Office.Core";
					break;
				default:
					// Any other version fails before any assembly is loaded or any application is
					// started.
					return false;
			}
			// The common assembly is loaded even when the application turns out to be unknown; the
			// switch below returns false in that case.
			m_commonAssembly = Assembly.LoadFile(commonAssemblyPath);

			// Load the Assemblies we need for Word and Excel (seperate).
			string assemblyPath = null;
			string appTypeName = null, documentCollectionType = null, collectionType = null;
			// Only version 12.0 uses the Microsoft.Office.Interop namespaces. Older versions use
			// "Word" or "Excel", and these also fill the {word} and {excel} placeholders.
			switch(m_appName)
			{
				case Word:
					if (version == "12.0")
					{
						assemblyPath = PathEx.Combine(versionDir, "Microsoft.Office.Interop.Word.dll");
						m_wordObjectPath = "Microsoft.Office.Interop.Word";
						appTypeName = "Microsoft.Office.Interop.Word.ApplicationClass";
						documentCollectionType = "Microsoft.Office.Interop.Word.Documents";

					}
					else
					{
						assemblyPath = PathEx.Combine(versionDir, "Interop.Word.dll");
						m_wordObjectPath = Word;
						appTypeName = "Word.ApplicationClass";
						documentCollectionType = "Word.Documents";

					}
					collectionType = "Documents";
					break;
				case Excel:
					if (version == "12.0")
					{
						assemblyPath = PathEx.Combine(versionDir, "Microsoft.Office.Interop.Excel.dll");
						m_excelObjectPath = "Microsoft.Office.Interop.Excel";
						appTypeName = "Microsoft.Office.Interop.Excel.ApplicationClass";
						documentCollectionType = "Microsoft.Office.Interop.Excel.Workbooks";
					}
					else
					{
						assemblyPath = PathEx.Combine(versionDir, "Interop.Excel.dll");
						m_excelObjectPath = Excel;
						appTypeName = "Excel.ApplicationClass";
						documentCollectionType = "Excel.Workbooks";
					}
					collectionType = "Workbooks";
					break;
				default:
					return false;
			}
			m_appAssembly = Assembly.LoadFile(assemblyPath);
			// The type lookup is case-insensitive and returns null instead of throwing when the
			// name is missing.
			m_officeType = m_appAssembly.GetType(appTypeName, false, true);

			// Start the app up
			try
			{
                // The dialog killer is started before the application exists, so it covers any
                // dialog the application shows while it starts.
                if(m_dialogKiller != null)
                    m_dialogKiller.Start();
				m_officeApp = Activator.CreateInstance(m_officeType);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
                if (m_dialogKiller != null)
                    m_dialogKiller.Stop();
				// m_initialized stays false, so the next call tries to start the application
				// again.
				return false;
			}

			// This is the Documents or Workbooks collection of the new application. It is read as
			// a property and then used to add the blank document.
			Type docsObjType = m_appAssembly.GetType(documentCollectionType, false, true);
			object docsObj = m_officeType.InvokeMember(collectionType, BindingFlags.GetProperty, null,
				m_officeApp, null);
			// Create a blank template document.
			object[] args = null;
			// The Add argument count depends on the version: 8.0 Word gets two Missing values and
			// later Word versions get four. For Excel, Add takes one optional template argument.
			switch(m_appName)
			{
				case Word:
					// For Word, the overloads are different for different versions
					switch(version)
					{
						case "8.0":
							// Version 8.0 only uses 2
							args = new object[]{missing, missing};
							break;
						case "9.0":
						case "10.0":
						case "11.0":
						case "12.0":
							args = new object[]{missing, missing, missing, missing};
							break;
					}
					break;
				case Excel:
					args = new object[]{missing};
					break;
			}
			try
			{
				// The new document is kept so that Close can close it. Exceptions are rethrown, so
				// a failed Add leaves m_initialized false.
				m_documentObject = docsObjType.InvokeMember("Add", BindingFlags.InvokeMethod,
					null, docsObj, args);
			}
			catch(Exception)
			{
				throw;
			}

			// Need to set the ViewType in Word
			if (m_appName == Word)
			{
				// The original view type has to be stored before it is changed, so Close can put
				// it back.
				ChangeAndRememberWordViewType();
			}

			m_initialized = true;
			return true;
		}
		/// <summary>
		/// Stores the current view type of the active window in m_viewType and then sets it to 3.
		/// If there is no active window or view, nothing changes and m_viewType stays -1.
		/// </summary>
		protected void ChangeAndRememberWordViewType()
		{
			object activeWindow = m_officeType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, 
				null, m_officeApp, null);
			if (activeWindow != null)
			{
				Type activeWindowType = activeWindow.GetType();
				object activeView = activeWindowType.InvokeMember("View", BindingFlags.GetProperty,
					null, activeWindow, null);
				if (activeView != null)
				{
					Type activeViewType = activeView.GetType();
					m_viewType = (int)activeViewType.InvokeMember("Type", BindingFlags.GetProperty, null, activeView, null);
					activeViewType.InvokeMember("Type", BindingFlags.SetProperty, null, activeView, new object[]{3});
				}
			}
		}
		/// <summary>
		/// Writes m_viewType back to the active window's view. An Insert of
		/// "ActiveWindow.View.Type" changes m_viewType, and that value is then what gets written
		/// here.
		/// </summary>
		protected void ResetWordViewType()
		{
			if (m_viewType != -1)
			{
				object activeWindow = m_officeType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, 
					null, m_officeApp, null);
				if (activeWindow != null)
				{
					Type activeWindowType = activeWindow.GetType();
					object activeView = activeWindowType.InvokeMember("View", BindingFlags.GetProperty,
						null, activeWindow, null);
					if (activeView != null)
					{
						Type activeViewType = activeView.GetType();
						activeViewType.InvokeMember("Type", BindingFlags.SetProperty, null, activeView, new object[]{m_viewType});
					}
				}
			}
		}

		/// <summary>
		/// Resolves a dotted path starting from the application object, one segment at a time. It
		/// returns null when any step throws or when a step yields null. Example:
		/// "Documents[1].Name" gives the segments "Documents[1]" and "Name". The first reads
		/// Documents indexed by the string "1", and the second reads Name from the result.
		/// </summary>
		protected object GetObject(string pathToObject)
		{
			// The path is always resolved from the application object, so a leading segment such
			// as "Application" is read as a property of the application itself.
			object currentObject = m_officeApp;
			Type currentObjectType = m_officeType;

			try
			{
				// This will match every single object in the path - including
				// parameters.
				Regex objectRx = new Regex(@"(?<object>[^.\[\(]+(\([^\)]*\))?(\[[^\]]*\])?)(\.|$)");
				// This will take a object name and break out the name from the
				// parameters.
				Regex objectParamsRx = new Regex(@"^(?<memberName>[^\(]+)\s*\((?<arguments>[^\)]*)\)$");
				// This will take a object name and break out the name from the
				// index.
				Regex objectIndexRx = new Regex(@"^(?<memberName>[^\[]+)\s*\[(?<index>[^\]]*)\]$");
				// A segment runs up to the next '.' and may carry one "(args)" part and one
				// "[index]" part. A dot inside brackets or parentheses ends the segment there.
				foreach(Match match in objectRx.Matches(pathToObject))
				{
					string objectPath = match.Groups["object"].Value;
					// If the object has a parameter
					Match matchWithParams = objectParamsRx.Match(objectPath);
					if (matchWithParams.Success == true)
					{
						// An empty argument list is passed as no arguments.
						string[] arguments = null;
						// Arguments stay strings and are split on commas without trimming, so
						// "Foo(1, 2)" passes "1" and " 2". "Foo()" calls Foo with no arguments.
						if (matchWithParams.Groups["arguments"].Value.Length > 0)
						{
							arguments = matchWithParams.Groups["arguments"].Value.Split(',');
						}
						currentObject = currentObjectType.InvokeMember(matchWithParams.Groups["memberName"].Value,
							BindingFlags.InvokeMethod, null, currentObject, arguments);
					}
					else
					{
						// If the object has an index
						Match matchWithIndex = objectIndexRx.Match(objectPath);
						if (matchWithIndex.Success == true)
						{
							string objectName = matchWithIndex.Groups["memberName"].Value;
							// The index is passed as a string, so "[1]" gives "1", not an integer.
							string[] index = new string[]{matchWithIndex.Groups["index"].Value};
							object currentObjectCollection = currentObjectType.InvokeMember(objectName,
								BindingFlags.GetProperty, null, currentObject, null);
							Type currentObjectCollectionType = currentObjectCollection.GetType();
							try
							{
								// The first attempt is a parameterised property read. If that
								// throws, Item is tried on the collection, first as a method and
								// then as a property.
								currentObject = currentObjectType.InvokeMember(objectName, BindingFlags.GetProperty,
									null, currentObject, index);
							}
							catch
							{
								// If it is an exception, it may not have been a property.
								// Try to index it.
								try
								{
									currentObject = currentObjectCollectionType.InvokeMember("Item",
										BindingFlags.InvokeMethod, null, currentObjectCollection, index);
								}
								catch
								{
									currentObject = currentObjectCollectionType.InvokeMember("Item",
										BindingFlags.GetProperty, null, currentObjectCollection, index);
								}
							}
						}
						else
						{
							// A plain segment is read as a property with no arguments.
							currentObject = currentObjectType.InvokeMember(objectPath,
								BindingFlags.GetProperty, null, currentObject, null);
						}
					}
					// If the currentObject is null, then we're done.
					if (currentObject == null)
						break;
					// The next segment is resolved against the runtime type of this result.
					currentObjectType = currentObject.GetType();
				}
			}
			catch(Exception)
			{
				// Any failure along the path, including a member that does not exist, returns null
				// to the caller.
				return null;
			}

			return currentObject;
		}
		/// <summary>
		/// Works out the collection type and the item type from location.DataType. The collection
		/// name is made plural by turning a trailing "y" into "ies" and otherwise adding "s".
		/// Example: "{word}.Dictionary" before 12.0 gives "Word.Dictionaries" and
		/// "Word.Dictionary".
		/// </summary>
		protected void GetDataTypes(PackageLocation location, ref	Type collectionType,
			ref Type itemType)
		{
			string dataType = location.DataType;
			// TrimEnd removes every trailing 'y', not just the last one.
			if (dataType.EndsWith("y"))
			{
				dataType = dataType.TrimEnd('y');
				dataType += "ies";
			}
			else
			{
				dataType += "s";
			}
			// Replace the placeholders with the namespaces of the loaded assemblies.
			dataType = dataType.Replace(OfficePlaceholderString, m_officeObjectPath);
			dataType = dataType.Replace(WordPlaceholderString, m_wordObjectPath);
			dataType = dataType.Replace(ExcelPlaceholderString, m_excelObjectPath);
			string itemDataType = location.DataType;
			itemDataType = itemDataType.Replace(OfficePlaceholderString, m_officeObjectPath);
			itemDataType = itemDataType.Replace(WordPlaceholderString, m_wordObjectPath);
			itemDataType = itemDataType.Replace(ExcelPlaceholderString, m_excelObjectPath);
			// Both lookups are case-insensitive and give null instead of throwing.
			collectionType = m_appAssembly.GetType(dataType, false, true);
			itemType = m_appAssembly.GetType(itemDataType, false, true);
			// The common assembly is tried only when neither type was found in the application
			// assembly. If just one was found, the other stays null.
			if (collectionType == null && itemType == null)
			{
				// App assembly doesn't have it, try the common assembly.
				collectionType = m_commonAssembly.GetType(dataType, false, true);
				itemType = m_commonAssembly.GetType(itemDataType, false, true);
			}
		}

		/// <summary>
		/// "ActiveWindow.View.Type" is handled before the subtype is checked. It returns the view
		/// type remembered before Initialize changed it, or null if none was stored. An unknown
		/// subtype also returns null.
		/// </summary>
		public object Extract(PackageLocation location)
		{
			if (Initialize(location) == false)
				return null;
            
            object retValue = null;

            // Special Case for Word - View Type.
            if (location.Location == "ActiveWindow.View.Type")
            {
                if (m_viewType != -1)
                    retValue = m_viewType;
            }
			// If a value
            else if (location.SubType == "value")
            {
                retValue = ExtractValue(location);
            }
            // Subkey
            else if (location.SubType == "subkey")
            {
                retValue = ExtractKeyTree(location);
            }

            return retValue;
		}
		/// <summary>
		/// FunctionCall data types are meant only for Insert, so extracting one gives null.
		/// </summary>
		public object ExtractValue(PackageLocation location)
		{
			if (new CaseInsensitiveString(location.DataType).StartsWith((CaseInsensitiveString)FunctionCall))
				return null;
			
            object value = GetObject(location.Location);
            
            return value;
        }
		/// <summary>
		/// Returns a KeyTree built from an Office collection, or null when the types or the
		/// collection cannot be resolved. Excel's replacement list is a special case and is read
		/// entry by entry.
		/// </summary>
		public KeyTree ExtractKeyTree(PackageLocation location)
		{
			KeyTree treeToReturn = null;

			// This is a special case for Excel replacement list.
			if (location.DataType == "Excel.ReplacementList")
			{
				treeToReturn = new KeyTree("replacementlist");
				try
				{
					object autoCorrect = GetObject("Application.AutoCorrect");
					Type autoCorrectType = m_appAssembly.GetType(m_excelObjectPath + ".AutoCorrect", false, true);
					MethodInfo replacementFunc = autoCorrectType.GetMethod("get_ReplacementList");
					// Indices from 1 upward are read until a call throws. The empty catch ends the
					// loop there, so the tree keeps every entry read before that point.
					for (int i = 1; i < int.MaxValue; i++)
					{
						// Each entry comes back as an array; its elements at index 1 and 2 become
						// the name and the data.
						Array replacement = (Array)replacementFunc.Invoke(autoCorrect, new object[]{i});
						treeToReturn.AddValue(SettingsConverter.ConvertToString(replacement.GetValue(1)), replacement.GetValue(2));
					}
				}
				catch
				{}
			}
			else
			{
				Type collectionType = null;
				Type itemType = null;
				GetDataTypes(location, ref collectionType, ref itemType);

				// A tree is built only when both types resolved; otherwise the method returns
				// null.
				if (collectionType != null && itemType != null)
				{
					string nameVar = null;
					// The first of these members found on the item type gives each entry's name.
					// If none exists, no tree is built.
					foreach(string name in new string[]{"Name", "Caption", "KeyString", "_Default"})
					{
						MemberInfo[] member = itemType.GetMember(name);
						if (member != null && member.Length > 0)
						{
							nameVar = name;
							break;
						}
					}
					string valueVar = null;
					// The first of these members found gives each entry's value. If none exists,
					// items become subkeys or numbered bindings instead.
					foreach(string name in new string[]{"Value", "Path", "FullName"})
					{
						MemberInfo[] member = itemType.GetMember(name);
						if (member != null && member.Length > 0)
						{
							valueVar = name;
							break;
						}
					}

					object itemCollection = GetObject(location.Location);
					if (nameVar != null && itemCollection != null)
					{
						// The tree is named after the string conversion of the collection object.
						treeToReturn = new KeyTree(SettingsConverter.ConvertToString(itemCollection));
						// Numbers key bindings in enumeration order, 1, 2, 3 and so on, counting
						// only items that have a name.
						int bindingKey = 1;
						IEnumerator enumerator = null;
						try
						{
							enumerator = (IEnumerator)collectionType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod,
								null, itemCollection, null);
						}
						catch(ThreadAbortException)
						{
							throw;
						}
						catch(Exception)
						{}
						if (enumerator != null)
						{
							// If the enumerator could not be obtained, the tree is returned with
							// no entries. Items whose name or value read throws are skipped, while
							// a ThreadAbortException still gets through.
							while(enumerator.MoveNext() == true)
							{
								object item = enumerator.Current;
								string name = null;
								try
								{
									name = SettingsConverter.ConvertToString(itemType.InvokeMember(nameVar, BindingFlags.GetProperty, null, item, null));
								}
								catch(ThreadAbortException)
								{
									throw;
								}
								catch(Exception)
								{}
								if (name != null)
								{
									if (valueVar != null)
									{
										try
										{
											string value = SettingsConverter.ConvertToString(itemType.InvokeMember(valueVar, BindingFlags.GetProperty, null, item, null));
											treeToReturn.AddValue(name, value);
										}
										catch(ThreadAbortException)
										{
											throw;
										}
										catch(Exception)
										{}
									}
									else
									{
										// Without a value member, items under "KeyBindings" get
										// numbers as values, and items in other collections become
										// empty subkeys.
										if (location.Location == "KeyBindings")
										{
											treeToReturn.AddValue(name, bindingKey++);
										}
										else
										{
											treeToReturn.AddSubKey(name);
										}
									}
								}
							}
						}
					}
				}
			}

			return treeToReturn;
		}
		/// <summary>
		/// Passed wherever an optional COM argument is to be left out.
		/// </summary>
		static readonly object missing = Missing.Value;
		/// <summary>
		/// Starts the application if needed. Any Insert after that marks the Normal template as
		/// changed, so Close saves it.
		/// </summary>
		public void Insert(PackageLocation location, object theValue)
		{
			if (Initialize(location) == false)
				return;

			m_normalTemplateChanged = true;
			
			// Special Case for Word!
			if (location.Location == "ActiveWindow.View.Type")
			{
				// Only the stored value changes here; Close later applies it through
				// ResetWordViewType.
				m_viewType = (int)SettingsConverter.ConvertToNumber(theValue);
			}
			// If a value
			else if (location.SubType == "value")
			{
                InsertValue(location, theValue);
			}
			// Subkey
			else if (location.SubType == "subkey")
			{
				InsertKeyTree(location, theValue as KeyTree);
			}
		}
        /// <summary>
        /// A FunctionParameter value is queued and not applied. A FunctionCall location calls a
        /// method with the queued arguments. Any other data type sets the property at the end of
        /// the location path, after converting the value to the current property's type.
        /// </summary>
        public void InsertValue(PackageLocation location, object theValue)
        {
			// A function parameter?
			if (location.DataType == FunctionParameter)
			{
				// A null value is queued as Missing, so that argument is left out when the call is
				// made.
				if (theValue == null)
				{
					m_storedParameters.Add(missing);
				}
				else
				{
					m_storedParameters.Add(theValue);
				}
				return;
			}

			// Without a dot in the location, these defaults stay in place and the whole location
			// is a member of the application itself.
			object currentObject = m_officeApp;
			Type currentObjectType = m_officeType;
			string objectName = null;

			// Get object one path above, rest is used for call.
			Regex rx = new Regex(@"^(?<parentPath>.*)\.(?<childName>[^\.\(\[\)\]]+(\([^\)]*\))?(\[[^\]]*\])?)$");
			// Splits at the last '.' outside a trailing "(args)" or "[index]". Example:
			// "Options.SaveInterval" gives the parent "Options" and the child "SaveInterval".
			Match match = rx.Match(location.Location);

			if (match.Success == true)
			{
				string parentPath = match.Groups["parentPath"].Value;
				currentObject = GetObject(match.Groups["parentPath"].Value);
                if (currentObject != null)
                {
				    currentObjectType = currentObject.GetType();
				    objectName = match.Groups["childName"].Value;
                }
			}
			else
			{
				objectName = location.Location;
			}

			// When the parent path does not resolve, objectName stays null and nothing is done.
			if (currentObject != null && objectName != null)
			{
				if (new CaseInsensitiveString(location.DataType).StartsWith((CaseInsensitiveString)FunctionCall))
				{
					if (m_shouldCallNextFunction == true)
					{
						// An explicit count such as "FunctionCall(3)" sets the number of
						// arguments. With two queued parameters the call gets [p0, p1, Missing].
						// Without a count, exactly the queued parameters are passed.
						Regex argRx = new Regex(FunctionCall + @"\((\d*)\)");
						Match argMatch = argRx.Match(location.DataType);
						int numArgs = m_storedParameters.Count;
						if (argMatch.Success == true)
						{
							numArgs = int.Parse(argMatch.Groups[1].Value);
						}
						object[] parameters = new object[numArgs];
						// Fill in the stored parameters, the rest are optional
						for (int i = 0; i < m_storedParameters.Count; i++)
						{
							parameters[i] = m_storedParameters[i];
						}
						for (int i = m_storedParameters.Count; i < numArgs; i++)
						{
							parameters[i] = missing;
						}
						try
						{
							// Failures of the call are swallowed, but the queue is still emptied
							// below, so parameters never carry over to a later call.
							currentObjectType.InvokeMember(objectName, BindingFlags.InvokeMethod, null,
								currentObject, parameters);
						}
						catch (ThreadAbortException)
						{
							throw;
						}
						catch (Exception)
						{
						}
					}
					// The stored parameters are cleared after each call.
					m_storedParameters = new ArrayList();
					m_shouldCallNextFunction = true;
				}
				else
				{
					object currentObjectChild = null;

					try
					{
						// The current value is read first, only to learn its runtime type. If it
						// is null or cannot be read, nothing is set.
						currentObjectChild = currentObjectType.InvokeMember(objectName,
							BindingFlags.GetProperty, null, currentObject, null);
					}
					catch (ThreadAbortException)
					{
						throw;
					}
					catch (Exception)
					{}
					if (currentObjectChild != null)
					{
						Type currentObjectChildType = currentObjectChild.GetType();
						// Only bool, float, double and int targets are converted. Any other type
						// receives the value as it came in.
						if (currentObjectChildType == typeof(bool))
						{
							theValue = SettingsConverter.ConvertToBool(theValue);
						}
						else if (currentObjectChildType == typeof(float))
						{
							theValue = (float)SettingsConverter.ConvertToDecimal(theValue);
						}
						else if (currentObjectChildType == typeof(double))
						{
							theValue = (double)SettingsConverter.ConvertToDecimal(theValue);
						}
						else if (currentObjectChildType == typeof(int))
						{
							theValue = (int)SettingsConverter.ConvertToNumber(theValue);
						}
						// This exception is a hack, but I know of no general
						// way to catch.
						try
						{
							// Any failure to set the property is caught and ignored, except a
							// ThreadAbortException.
							currentObjectType.InvokeMember(
								objectName, BindingFlags.SetProperty, null, currentObject,
								new object[]{theValue});
						}
						catch (ThreadAbortException)
						{
							throw;
						}
						catch(Exception ex2)
						{
							ex2 = ExceptionHelper.GetInnermostException(ex2);
						}
					}
				}
			}
		}
		/// <summary>
		/// Adds the tree's entries to an existing Office collection through its Add method, or to
		/// Excel's replacement list through AddReplacement. Entries are added in reverse order of
		/// the tree.
		/// </summary>
		public void InsertKeyTree(PackageLocation location, KeyTree theTree)
		{
			// This is a special case for Excel replacement list.
			if (location.DataType == "Excel.ReplacementList")
			{
				object autoCorrect = GetObject("Application.AutoCorrect");
				MethodInfo addReplacement = autoCorrect.GetType().GetMethod("AddReplacement");
				ArrayList valuesToStore = new ArrayList(theTree.Values);
				// Entries are added from last to first; each call passes the entry's name and data
				// to AddReplacement.
				valuesToStore.Reverse();
				foreach(KeyTree.Value value in valuesToStore)
				{
					addReplacement.Invoke(autoCorrect, new object[]{value.Name, value.Data});
				}
			}
			else
			{
				Type collectionType = null;
				Type itemType = null;
				GetDataTypes(location, ref collectionType, ref itemType);
				// A collection type that has no public method named Add leaves nothing to insert
				// into, so the tree is ignored.
				MethodInfo addToCollection = collectionType != null ? collectionType.GetMethod("Add") : null;

				// Ok, if we have a list of substuff, then drop that stuff into it.
				if (collectionType != null && itemType != null && addToCollection != null)
				{
					object collectionObject = GetObject(location.Location);
					if (collectionObject != null)
					{
						try
						{
							// Drop subkeys into the tree first (reverse order) (we can't have both).
							if (theTree.SubKeys.Length > 0)
							{
								// When the tree has subkeys, only they are added and its values
								// are ignored. Each key goes in as the first Add argument and the
								// remaining arguments are Missing.
								ArrayList valuesToStore = new ArrayList(theTree.SubKeys);
								valuesToStore.Reverse();
								foreach(KeyTree keyToUse in valuesToStore)
								{
									object[] parameters = new object[(addToCollection.GetParameters()).Length];
									parameters[0] = SettingsConverter.ConvertToString(keyToUse.Key);
									for (int i = 1; i < parameters.Length; i++)
									{
										parameters[i] = missing;
									}
									addToCollection.Invoke(collectionObject, parameters);
								}
							}
							else
							{
								// A value tree passes the name and the data converted to a string
								// as the first two Add arguments, with Missing for the rest.
								ArrayList valuesToStore = new ArrayList(theTree.Values);
								valuesToStore.Reverse();
								foreach(KeyTree.Value value in valuesToStore)
								{
									object[] parameters = new object[(addToCollection.GetParameters()).Length];
									parameters[0] = value.Name;
									parameters[1] = SettingsConverter.ConvertToString(value.Data);
									for (int i = 2; i < parameters.Length; i++)
									{
										parameters[i] = missing;
									}
									addToCollection.Invoke(collectionObject, parameters);
								}
							}
						}
						catch(ThreadAbortException)
						{
							throw;
						}
						catch(Exception ex2)
						{
							ex2 = ExceptionHelper.GetInnermostException(ex2);
						}
					}
				}
			}
		}


		/// <summary>
		/// Set by a successful Initialize and cleared by Close; while it is true, Initialize
		/// returns at once.
		/// </summary>
		private bool m_initialized;
		private bool m_normalTemplateChanged;
		private bool m_appWasRunningAlready;


		/// <summary>
		/// Runtime type of the application class, used for every member call on m_officeApp and as
		/// the starting type for path lookups.
		/// </summary>
		private Type		m_officeType;
		private object		m_officeApp;
		private Assembly	m_appAssembly, m_commonAssembly;
		private object		m_documentObject;
		private DialogKiller m_dialogKiller;
		private string		m_appName;
		private string		m_officeObjectPath = string.Empty;
		private string		m_wordObjectPath	= string.Empty;
		private string		m_excelObjectPath	= string.Empty;
		/// <summary>
		/// -1 means no view type was remembered, which makes Close skip resetting it and makes
		/// Extract of the view type return null.
		/// </summary>
		private int			m_viewType = -1;
		/// <summary>
		/// FunctionParameter inserts add to this list; each FunctionCall uses it and then replaces
		/// it with an empty list.
		/// </summary>
		private ArrayList	m_storedParameters = new ArrayList();
		private bool		m_shouldCallNextFunction = true;
		private string		FunctionCall = "FunctionCall";
		private string		FunctionParameter = "FunctionParameter";
		private const string Word = "Word";
		private const string Excel = "Excel";

		private SymbolTable m_symbolTable;

		/// <summary>
		/// Placeholders in data types, replaced in GetDataTypes by the namespaces chosen in
		/// Initialize.
		/// </summary>
		const string OfficePlaceholderString = "{office}";
		const string WordPlaceholderString = "{word}";
		const string ExcelPlaceholderString = "{excel}";
	}
}
