using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using Pridavex.Model.Interaction;
using Pridavex.Model.ControlTypes;
using Pridavex.Model.Preference;
using Pridavex.Web.Constants;
using Pridavex.Web.ModelUtilities;
using Pridavex.Model.DataTypes;
using Pridavex.Web.Services;
using Pridavex.Web.Util;
using Pridavex.Web.WebControls;

namespace Pridavex.Web.Services
{
    /// <summary>
    /// Process-wide singleton that caches the control type catalogue and reloads it when the XML
    /// file's last write time moves forward; every lookup goes through load() first.
    /// </summary>
    public sealed class ControlFactory
    {
        /// <summary>
        /// Singleton instance.        
        /// </summary>
        private static readonly ControlFactory instance = new ControlFactory();
        /// <summary>
        /// Maintains the hashlist cache of ControlTypeConfigurations.
        /// </summary>        
        private Hashlist m_controlTypes;
        /// <summary>
        /// Relates to whether controlTypes have been loaded.
        /// </summary>
        private bool m_isLoaded;
        /// <summary>
        /// Stores the ControlTypeConfigurations.xml file's load time.
        /// </summary>
        private DateTime m_loadTime;
        /// <summary>
        /// Guards the loading of the control types.
        /// </summary>
        private readonly object m_gatekeeper = new object();

        /// <summary>
        /// Relates to whether gbToolbarActions have been loaded.
        /// </summary>
        private bool m_gptbIsLoaded;
        /// <summary>
        /// Stores the gbToolbarActions.xml file's load time.
        /// </summary>
        private DateTime m_gptbLoadTime;
        /// <summary>
        /// Stores the Actions defined in gbToolBarActions.xml.
        /// </summary>
        private Actions m_gbToolbarActions;        
                
        /// <summary>
        /// Default qualified constructor.
        /// </summary>
        private ControlFactory()
        {
            // The cache starts empty and m_isLoaded false, so the first lookup that calls load()
            // reads the file.
            init();
        }
        
        /// <summary>
        /// Singleton.
        /// </summary>
        public static ControlFactory Instance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// Returns the control type configuration seleted by the passed in parameter.
        /// </summary>
        /// <param name="_controlType">Name of the control type</param>
        /// <returns>Control Type Configuration likeness that matches the control type</returns>
        public ControlTypeConfiguration GetControlTypeConfiguration(string _controlType)
        {
            // load() needs HttpContext.Current, so this only works inside a request; an unknown
            // name returns null rather than throwing.
            load();            

            return (ControlTypeConfiguration)m_controlTypes[_controlType];
        }

        /// <summary>
        /// Returns a collection of all available control types configured on the server.
        /// </summary>
        public ICollection GetControlTypes()
        {
            load();
            return m_controlTypes.Keys;
        }
        
        /// <summary>
        /// Initializes a control type's configuration.
        /// </summary>
        /// <param name="_type">Type of the control type (as determined by the name of configeration xml)</param>
        /// <param name="_modelObject">Either a Configuration object or a serialized Configuration object</param>
        /// <returns>A new type with defaults initialized</returns>
        public object InitializeConfiguration(string _type, object _modelObject)
        {
            object returnVal = null;

            Type type = null;
            ControlTypeConfiguration ctc = GetControlTypeConfiguration(_type);

            try
            {
                object config = null;
                // A string is taken to be a serialized configuration: it is deserialized into
                // modelConfigurationClass, and the result is serialized back before returning, so
                // callers get back the same form they passed in.
                if(_modelObject.GetType() == typeof(string))
                {
                    // serialized config object.
                    Type configType = Type.GetType(ctc.modelConfigurationClass);
                    config = GUITools.Instance.DeSerializeObject(_modelObject as string, configType);
                }
                else
                {
                    config = _modelObject;
                }                

                // The control class is found by name and must expose a static
                // InitializeConfiguration(object); Invoke is passed null as the target, so an
                // instance method would fail here.
                type = Type.GetType(ctc.@class);
                Object[] pCreateNewSelect = { config };
                MethodInfo methInfo = type.GetMethod("InitializeConfiguration");
                returnVal = methInfo.Invoke(null, pCreateNewSelect);
                
                // The type of the argument is checked again here, so a string in gives a string
                // out and an object in gives an object out.
                return _modelObject.GetType() == typeof(string) ? GUITools.Instance.SerializeObject(returnVal) : returnVal;
            }
            catch (Exception ex)
            {
                // Any failure, including a null ctc for an unknown type name, surfaces as this
                // wrapper with the cause kept as the inner exception.
                throw new Exception("Exception Occurred while Initializing the configuration", ex);
            }
        }
        
        /// <summary>
        /// Validates the passed in model object based on the passed in control type.
        /// </summary>
        /// <param name="_type">The control type of the configuration object being validated.</param>
        /// <param name="_modelObject">The model configuration object that is to be validated.</param>
        /// <param name="_validateMessages">If valid, this collection will be empty.  Otherwise, messages pertaining
        /// to the model object's invalid states will be populated.</param>
        /// <returns>Updated configuration object</returns>
        public object Validate(string _type, Object _modelObject, MESSAGECollection _validateMessages)
        {
            object returnVal = null;
            Type type = null;
            try
            {                                
                ControlTypeConfiguration ctc = GetControlTypeConfiguration(_type);
                type = Type.GetType(ctc.@class);                               

                // The control class must expose a static Validate(object, MESSAGECollection); the
                // messages collection is filled in by that method, not by this one.
                Object[] pCreateNewSelect = { _modelObject, _validateMessages };
                MethodInfo methInfo = type.GetMethod("Validate");
                returnVal = methInfo.Invoke(null, pCreateNewSelect);
               
                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception("Exception occurred trying to Validate", ex);
            }
        }
        /// <summary>
        /// Create an instance of a control based on the control type name.                
        /// </summary>        
        /// <param name="_controlType">The name of the control type to create</param>
        /// <param name="_modelObject">The Interaction.Control object (provided by developer or a 
        /// child instance).  The Interaction.Control object represents the pertinent information
        /// that is used to dictate how the control will be rendered.</param>        
        /// <param name="_verboseUpdates">Indicates whether updates are to be sent in Value+Description (true) or
        /// only Value form (false).</param>
        /// <param name="_presentationManager">The container that will be referenced for the
        /// new control's rendering needs.</param>
        /// <param name="_languageManager">Language context.</param>
        /// <returns>Instance of System.Web.UI.WebControls.</returns>
        public Control CreateControl(String _controlType, object _modelObject, bool _verboseUpdates, IPresentationManager _presentationManager, ILanguageManager _languageManager)
        {
            Type type = null;
            try
            {
                ControlTypeConfiguration ctc = GetControlTypeConfiguration(_controlType);

                IWebControl retCtrl = null;
                type = Type.GetType(ctc.@class);
                // The configured class must have a parameterless constructor and implement
                // IWebControl, or the cast throws and the catch below builds an error control
                // instead.
                retCtrl = (IWebControl)Activator.CreateInstance(type);                
                retCtrl.ModelConfiguration = _modelObject;
                retCtrl.VerboseUpdates = _verboseUpdates;
                retCtrl.LanguageManager = _languageManager;
                retCtrl.PresentationManager = _presentationManager;                
                return retCtrl as Control;
            }
            catch (Exception e)
            {
                MULTI_LINE_STRING et = new MULTI_LINE_STRING();
                et.type = KS_CONTROL_TYPES.ERROR;

                // A null type means the lookup or Type.GetType failed, so the message points at
                // the XML catalogue; otherwise the failure came later and the exception text is
                // shown.
                if (type == null)
                {
                    et.Value = "An error has occurred attempting to render the control.  " +
                        "A control could not be obtained with a type of, " + _controlType +
                        ".  Verify that it is configured properly in xml\\ControlTypes\\ControlTypeConfigurations.xml";
                }
                else
                {
                    et.Value = "An error has occurred attempting to render the control.  ";
                    if (!String.IsNullOrEmpty(e.Message))
                    {
                        et.Value += "Exception:  " + e.Message;
                    }
                }

                // Recurses to render an ERROR control in place of the failed one; if the ERROR
                // type itself cannot be created, the failure is thrown.
                if (_controlType == KS_CONTROL_TYPES.ERROR.ToString()) throw;
                return Instance.CreateControl(KS_CONTROL_TYPES.ERROR.ToString(), et, false, _presentationManager,_languageManager);
            }            
        }
        /// <summary>
        /// Create an instance of a model configuration based on the control type name.                
        /// </summary>        
        /// <param name="_controlType">The name of the control type to create</param>        
        /// <returns>Object instance of control's configuration</returns>
        public object CreateModelConfiguration(String _controlType) 
        {
            Type type = null;
            try
            {
                ControlTypeConfiguration ctc = GetControlTypeConfiguration(_controlType);

                BaseControl retCtrl = null;
                type = Type.GetType(ctc.modelConfigurationClass);
                retCtrl = (BaseControl)Activator.CreateInstance(type);
                // The new configuration is passed through InitializeConfiguration as an object,
                // not a string, so it comes back as an object and can be cast.
                retCtrl = (BaseControl)this.InitializeConfiguration(_controlType, retCtrl);
                // The control type name must match a KS_CONTROL_TYPES member, ignoring case, or
                // Enum.Parse throws and an error configuration is returned.
                retCtrl.type = (KS_CONTROL_TYPES)Enum.Parse(typeof(KS_CONTROL_TYPES), _controlType, true);
                return retCtrl;
            }
            catch (Exception e)
            {
                MULTI_LINE_STRING et = new MULTI_LINE_STRING();
                et.type = KS_CONTROL_TYPES.ERROR;

                if (type == null)
                {
                    et.Value = "An error has occurred attempting to create a model configuration.  " +
                        "A model configuration could not be obtained with a type of, " + _controlType +
                        ".  Verify that it is configured properly in xml\\ControlTypes\\ControlTypeConfigurations.xml";
                }
                else
                {
                    et.Value = "An error has occurred attempting to create a model configuration.  ";
                    if (!String.IsNullOrEmpty(e.Message))
                    {
                        et.Value += "Exception:  " + e.Message;
                    }
                }

                // Failures are returned as a MULTI_LINE_STRING error configuration rather than
                // thrown, so callers must check the returned type.
                return et;
            }            
        }

        /// <summary>
        /// Returns the collection of control configurations within ControlTypeConfiguration
        /// </summary>
        public ICollection GetControlTypeConfigurations()
        {
            load();
            return m_controlTypes.Values;
        }

        /// <summary>
        /// Returns the control type's format configurations
        /// </summary>
        public ICollection<FormatConfiguration> GetFormatConfigurations(string _controlTypeName)
        {
            ControlTypeConfiguration config = this.GetControlTypeConfiguration(_controlTypeName);
            if(config != null)
            {
                return config.FormatConfigurations;
            }

            return null;
        }

        /// <summary>
        /// Registers the client scripts configured for the control type with the page.
        /// </summary>
        /// <param name="_controlTypeName">String name of the control type.</param>        
        /// <param name="_page">The page the scripts are registered with.</param>
        public void RegisterControlTypeActionScripts(string _controlTypeName, System.Web.UI.Page _page)
        {   
            ControlTypeConfiguration config = GetControlTypeConfiguration(_controlTypeName);
            if(config != null)
            {
                ControlTypeActionScript[] scripts = config.ControlTypeActionsScripts;
                if(scripts != null)
                {
                    for(int i= 0; i< scripts.Length ; i ++)
                    {
                        // Script names are registration keys, so a script shared by several
                        // controls on a page is emitted only once.
                        if(!_page.IsClientScriptBlockRegistered(scripts[i].name))
                        {
                            _page.RegisterClientScriptBlock(scripts[i].name, "<script type='text/javascript'>" + scripts[i].script + "</script>");
                        }
                    }                                      
                }                
            }
        }

        public ControlTypeActionScript GetControlTypeActionScript(string _controlTypeName, KS_CONTROL_TYPE_EVENT_TYPES _eventType)
        {
            ControlTypeActionScript result = null;

            ControlTypeConfiguration config = GetControlTypeConfiguration(_controlTypeName);
            if (config != null)
            {
                ControlTypeActionScript[] scripts = config.ControlTypeActionsScripts;
                if (scripts != null)
                {
                    for (int i = 0; i < scripts.Length; i++)
                    {
                        // Returns the first script whose event matches; later scripts for the same
                        // event are never returned.
                        if (scripts[i].@event.Equals(_eventType))
                        {
                            result = scripts[i];
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Format names are matched case-sensitively; returns null when the control type or the
        /// format is missing.
        /// </summary>
        public FormatConfiguration GetFormatConfiguration(string _controlTypeName, string _formatName)
        {
            ICollection<FormatConfiguration> fConfigs = this.GetFormatConfigurations(_controlTypeName);
            if(fConfigs != null)
            {
                foreach(FormatConfiguration config in fConfigs)
                {
                    if(config.name.Equals(_formatName))
                    {
                        return config;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lookup order: a culture-specific mask that is not empty, then the format's default mask,
        /// else null; e.g. culture "en-US" with no entry for it falls back to the default mask.
        /// </summary>
        public string GetFormatMask(string _controlTypeName, string _formatName, string _cultureCode)
        {
            string result = null;

            if (!string.IsNullOrEmpty(_controlTypeName) && !string.IsNullOrEmpty(_formatName))
            {
                FormatConfiguration formatConfig = this.GetFormatConfiguration(_controlTypeName, _formatName);

                if(formatConfig != null)
                {
                    // If given a cultureCode, check for a culture specific mask and use it if it's available.
                    if(!string.IsNullOrEmpty(_cultureCode))
                    {
                        CultureFormat[] formats = formatConfig.CultureFormats;
                        if(formats != null)
                        {
                            for(int i=0; i < formats.Length; i ++)
                            {
                                // Culture names must match exactly, so "en-us" does not match
                                // "en-US".
                                if (_cultureCode == formats[i].cultureName && !string.IsNullOrEmpty(formats[i].mask))
                                {
                                    result = formats[i].mask;
                                    break;
                                }
                            }
                        }
                    }

                    if (result == null && !string.IsNullOrEmpty(formatConfig.mask))
                    {
                        // A culture specific mask was not found.
                        result = formatConfig.mask;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The reverse of GetFormatMask: the format's own unmaskRegex wins, and culture-specific
        /// regexes are looked at only when it is null or empty.
        /// </summary>
        public string GetFormatUnmaskRegex(string _controlTypeName, string _formatName, string _cultureCode)
        {
            string result = null;

            FormatConfiguration formatConfig = this.GetFormatConfiguration(_controlTypeName, _formatName);

            if (formatConfig != null)
            {
                result = formatConfig.unmaskRegex;
                if (result == null || result.Length == 0)
                {
                    // If given a cultureCode, check for a culture specific untmaskRegex and use it if it's available.
                    if (!string.IsNullOrEmpty(_cultureCode))
                    {
                        CultureFormat[] formats = formatConfig.CultureFormats;
                        if (formats != null)
                        {
                            for (int i = 0; i < formats.Length; i++)
                            {
                                if (_cultureCode == formats[i].cultureName && !string.IsNullOrEmpty(formats[i].unmaskRegex))
                                {
                                    result = formats[i].unmaskRegex;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Performs a private init function.
        /// </summary>
        private void init()
        {
            //Initialize the properties as necessary.
            m_controlTypes = new Hashlist();                        
        }

        /// <summary>
        /// Loads the XML configuration of control types from the xml\ControlTypes\ControlTypeConfigurations.xml file
        /// into the m_controlTypes hashlist.  Note, if file has not changed since last load, re-loading will NOT occur.
        /// </summary>
        private void load()
        {
            // The path is resolved against the current request's application, so this throws
            // outside a request.
            string fileName = HttpContext.Current.Server.MapPath("xml/ControlTypes/ControlTypeConfigurations.xml");
            DateTime fileLoadTime = System.IO.File.GetLastWriteTime(fileName);

            StreamReader streamReader = null;

            try
            {
                // The file is reloaded whenever its last write time is later than the time stored
                // at the last load.
                if (!m_isLoaded || fileLoadTime > m_loadTime)
                {
                    lock (m_gatekeeper)
                    {
                        // Another request may have loaded the file while this one waited.
                        if (m_isLoaded && fileLoadTime <= m_loadTime)
                            return;

                        // The new catalogue is filled aside and swapped in whole, so lookups
                        // outside the lock never see it cleared or half-filled.
                        Hashlist controlTypesList = new Hashlist();

                        streamReader = new StreamReader(fileName);
                        XmlSerializer x = new XmlSerializer(typeof(ControlTypeConfigurations));
                        ControlTypeConfigurations controlTypes = (ControlTypeConfigurations)x.Deserialize(streamReader);
                        ControlTypeConfiguration[] controlTypesTable = controlTypes.ControlTypeConfiguration;
                        for (int i = 0; i < controlTypesTable.Length; i++)
                        {
                            // Entries are keyed by name; how a duplicate name is handled is up to
                            // Hashlist.Add.
                            controlTypesList.Add(controlTypesTable[i].name.ToString(), controlTypesTable[i]);
                        }
                        m_controlTypes = controlTypesList;

                        // The stored time is the file's write time, not the current time, so any
                        // later edit to the file triggers a reload.
                        m_loadTime = fileLoadTime;
                        m_isLoaded = true;
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception is not kept as InnerException; only its message text is
                // appended, with no separator.
                throw new Exception("Unable to load the control type definitions in ControlTypeConfigurations.xml" + (e.Message == null ? "" : e.Message));
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
            }
        }            
    }
}
