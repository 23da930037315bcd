/*
 * Converts settings between a neutral XML form and the application's stored values. ProfilePath
 * picks the profile folder and, as a side effect, stores the plugin folder and library extension
 * in the options variables. AccountsPath picks the accounts XPath from the major version. The
 * Insert and Extract methods work in pairs: Insert turns an XmlElement's text into a positional
 * object array, and Extract reads such an array and appends one child element under outputParent.
 * For that reason the slot order must match within each pair.
 */
using SettingsPackageLib;
using Tortaza;

namespace GaimPlugin
{
    /// <summary>
    /// Summary description for GaimProcessor.
    /// </summary>
    public class GaimProcessor : SettingsPackageLib.IProcessor
    {
        /// <summary>
        /// Variable names that receive the plugin folder and library extension chosen by
        /// ProfilePath.
        /// </summary>
        const string PluginsPath = "pluginsPath";
        const string PluginsExtension = "pluginsExtension";
        const string DotGAIM = ".gaim";
        
        /// <summary>
        /// Protocol ids compared against slot 2 of the extracted array to choose how the host is
        /// derived.
        /// </summary>
        const string JabberProtocolString = "prpl-jabber";
        const string IRCProtocolString = "prpl-irc";
        const string YahooProtocolString = "prpl-yahoo";

        /// <summary>
        /// Host values SaveIMHostInsert recognises: the first two yield no insert, and the third is
        /// rewritten.
        /// </summary>
        const string JabberServerName = "jabber.org";
        const string IRCServerName = "freenode.net";
        const string YahooServerName = "scs.yahoo.com";
        
        #region IProcessor Members

        /// <summary>
        /// Gets the path to the profile the processor should operate from
        /// </summary>
        /// <param name="options">additional options the processor my require</param>
        /// <returns></returns>
        public string ProfilePath(ProcessorVariableOptions options)
        {
            string retVal;
            // On Windows the profile sits under application data, plugins live in a "plugins"
            // folder under the application path with a trailing backslash, and libraries end in
            // .dll.
            if (WindowsVersion.IsWindows())
            {
                retVal = Tortaza.PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), DotGAIM);

                string tempPath = PathEx.Combine(options.variables["application"], "plugins");
                tempPath += "\\";
                options.variables[PluginsPath] = tempPath;
                options.variables[PluginsExtension] = ".dll";
            }
            else
            {
                // Elsewhere the profile sits under the personal folder, plugins are directly in
                // the application path followed by '/', and libraries end in .so.
                retVal = Tortaza.PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.Personal), DotGAIM);

                options.variables[PluginsPath] = options.variables["application"] + '/';
                options.variables[PluginsExtension] = ".so";
            }
            return retVal;
        }

        public string AccountsPath(ProcessorVariableOptions options)
        {
            // Versions 1 and below use "/accounts/account", and 2 onward use "/account/account";
            // "major" is the key GaimVersionFinder fills.
            int majorVersion = (int)SettingsConverter.ConvertToNumber(options.variables["major"]);

            if (majorVersion <= 1)
                return "/accounts/account";

            return "/account/account";
        }

        public object[] SaveIMHostInsert(ProcessorInsertOptions options)
        {
            string value = options.theValues.InnerText;
            // if its jabber or IRC then we just put our servername in the hostname 
            // as its the only way to funnel our requests through to the custom servers
            if (value == JabberServerName || value == IRCServerName)
            {
                // Returning null means nothing is written for this host.
                return null;
            }
            else if (value == YahooServerName)
            {
                // Inserts "msg." after "scs.", which SaveIMHostExtract strips again when it reads
                // the value back.
                string val = options.theValues.InnerText.Replace("scs.", "scs.msg.");
                // Only slot 0, the host, is supplied; the username and protocol slots stay null.
                object[] retObj = {val, null, null};
                return retObj;
            }
            // Otherwise, we'll use the existing values like nothing happned!!
            else
            {
                object[] retValues = { options.theValues.InnerText, null, null };
                return retValues;
            }
        }

        public void SaveIMHostExtract(ProcessorExtractOptions options)
        {
            // Array layout read here: slot 0 is the host, slot 1 the username and slot 2 the
            // protocol id.
            string protocolString = SettingsConverter.ConvertToString(((object[])options.theValues)[2]);
            
            System.Xml.XmlElement element = options.outputParent.OwnerDocument.CreateElement(options.setting.Name);
            options.outputParent.AppendChild(element);

            string host;

            switch (protocolString)
            {
                case JabberProtocolString:
                    string username = SettingsConverter.ConvertToString(((object[])options.theValues)[1]);

                    int atPos = username.IndexOf('@');
                    int slashPos = username.IndexOf('/') - 1;

                    if (slashPos > atPos)
                        host = username.Substring(atPos + 1, slashPos - atPos);
                    else
                        host = username.Substring(atPos + 1, username.Length - 1 - atPos);
                    
                    element.InnerText = host;
                    break;
                case IRCProtocolString:
                    username = SettingsConverter.ConvertToString(((object[])options.theValues)[1]);
                    int dotPos = username.IndexOf('.');
                    int endPos = username.Length - 1;
                    host = username.Substring(dotPos + 1, endPos - dotPos);
                    element.InnerText = host;
                    break;
                case YahooProtocolString:
                    // Reverses the "msg." insertion done by SaveIMHostInsert.
                    element.InnerText = SettingsConverter.ConvertToString(((object[])options.theValues)[0]).Replace("msg.", string.Empty);
                    break;
                default:
                    element.InnerText = SettingsConverter.ConvertToString(((object[])options.theValues)[0]);
                    break;
            }
        }

        public void AppStartOnWindowsStartExtract(ProcessorExtractOptions options)
        {
            System.Xml.XmlElement hostElement = options.outputParent.OwnerDocument.CreateElement(options.setting.Name);
            hostElement.SetAttribute("Type", typeof(bool).Name);  
            // Slot 1 holds the on/off flag, written as bool text with a Type attribute.
            hostElement.InnerText = SettingsConverter.ConvertToString(SettingsConverter.ConvertToBool(((object[])options.theValues)[1]));
            options.outputParent.AppendChild(hostElement);
        }

        public object[] AppStartOnWindowsStartInsert(ProcessorInsertOptions options)
        {
            bool doStartUpOnWindowsStart = SettingsConverter.ConvertToBool(options.theValues.InnerText);
            if (doStartUpOnWindowsStart)
            {
                string exePath = options.variables["executable"];
                // With no executable variable, null is returned and nothing is inserted.
                if (exePath == null)
                    return null;
                exePath = string.Format("\"{0}\"", exePath);
                // Slot 0 is empty, slot 1 is the flag and slot 2 is the quoted executable path.
                object[] retVal = { string.Empty, true, exePath };
                return retVal;
            }
            else
            {
                object[] retVal = { null, false, null };
                return retVal;
            }
        }

        public void EnablePluginIfNecessaryExtract(ProcessorExtractOptions options)
        {
            // A single-slot array carries no flag, so no element is written.
            if (((object[])options.theValues).Length == 1)
                return;

            System.Xml.XmlElement hostElement = options.outputParent.OwnerDocument.CreateElement(options.setting.Name);
            hostElement.SetAttribute("Type", typeof(bool).Name);
            hostElement.InnerText = SettingsConverter.ConvertToString(SettingsConverter.ConvertToBool(((object[])options.theValues)[0]));
            options.outputParent.AppendChild(hostElement);
        }

        public object[] EnablePluginIfNecessaryInsert(ProcessorInsertOptions options)
        {
            bool isPluginEnabled = SettingsConverter.ConvertToBool(options.theValues.InnerText);
            if (isPluginEnabled)
            {
                // The array shape follows the location count. One location gets a single slot,
                // which is empty when on and null when off. More locations get a bool flag first,
                // which is what the extract side reads from slot 0.
                if (options.setting.Locations.Length == 1)
                {
                    object[] retVal = { string.Empty};
                    return retVal;
                }
                else
                {
                    object[] retVal = {true, string.Empty};
                    return retVal;
                }
            }
            else
            {
                if (options.setting.Locations.Length == 1)
                {
                    object[] retVal = { null };
                    return retVal;
                }
                else
                {
                    object[] retVal = { false, null };
                    return retVal;
                }
            }
        }
        #endregion
    }
}
