using System;
using System.IO;
using System.Xml;
using SettingsPackageLib;
using System.Text;
using Tortaza;

namespace GaimPlugin
{
    public class GaimTransform : ITransform
    {
        protected void GetReaderAndNodeList(PackageLocation location, out XmlTextReader xtr, out XmlNodeList nodeList)
        {
            xtr = null;
            nodeList = null;

            string fileName = location.File;
            // An empty file name leaves both outputs null, and so does a missing file.
            if (fileName.Length > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();
                if (FileEx.Exists(fileName))
                {
                    NameTable xmlNameTable = new NameTable();

                    xtr = new XmlTextReader(fileName, xmlNameTable);
                    // Clearing the resolver stops external entities and DTDs from being fetched
                    // while the profile is parsed.
                    xtr.XmlResolver = null;
                    xmlDoc = new XmlDocument();
                    try
                    {
                        // A malformed file still gets its node list from the empty document, so
                        // callers see zero matches rather than a failure.
                        xmlDoc.Load(xtr);
                    }
                    catch (XmlException)
                    {
                        // treted as empty file or at least one we want to overwrite and add to
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // Thread aborts are passed on rather than caught by the general handler
                        // below.
                        throw;
                    }
                    catch (Exception) // probably file won't open
                    {
                        // Other load failures return with xtr still open and nodeList null;
                        // callers close xtr when it is not null.
                        return;
                    }
                    nodeList = xmlDoc.SelectNodes(location.Location);
                }
            }
        }

 
        public object EnumXMLNumberExtract(TransformOptions options)
        {
            return options.theValue;
        }

        /// <summary>
        ///  In generic cases where it is valid for a setting value to have dupcliate 
        ///  key names, each key name in the XML Path is enumerated, prepending the
        ///  original key name, so the resulting value is a comma separated list of 
        ///  'keynames'.
        ///  /group/subgroup/key1[] -> group.subgroup.1,group.subgroup.2,group.subgroup.key1
        /// or
        ///  /path/gaim/accounts[] -> downloads,accounts,remote
        /// </summary>
        public object EnumXMLNumberInsert(TransformOptions options)
        {
            // get the current collection of elements and deterimine the first
            // nested key count
            XmlTextReader xtr;
            XmlNodeList nodeList;
            GetReaderAndNodeList(options.setting.Locations[0], out xtr, out nodeList);

            // set first index
            int prefCounter = 1;
            if (nodeList != null)
                prefCounter += nodeList.Count;

            if (xtr != null)
                xtr.Close();

            KeyTree master = options.theValue as KeyTree;
            KeyTree keyTreeToInsert = new KeyTree(master.Key);

            int realValuesCounter = 1;

            // determine if it has a list of subkeys or values
            if (master.SubKeys.Length > 0)
            {
                // insert a new sub preferences with order nubmberd names for sorting
                for (; master.SubKeys.Length >= realValuesCounter; realValuesCounter++)
                    keyTreeToInsert.AddSubKey((prefCounter++).ToString());
            }
            else if (master.Values.Length > 0)
            {
                for (; master.Values.Length >= realValuesCounter; realValuesCounter++)
                    keyTreeToInsert.AddSubKey((prefCounter++).ToString());
            }

            return keyTreeToInsert;
        }

        /// <summary>
        ///  This extract the Away message names from the XML, but restricts the settings names
        ///  without showing the raw message names by enumerating the names. For example,
        ///  /prefs/away/message[name='Be Back soon'] becomes 'awayMessageSet1'
        /// </summary>
        public object EnumAwayMessageExtract(TransformOptions options)
        {
            XmlTextReader xtr;
            XmlNodeList nodeList;
            GetReaderAndNodeList(options.setting.Locations[0], out xtr, out nodeList);

            KeyTree kt = new KeyTree(options.setting.Name);
            if (nodeList != null)
            {
                // The counter also advances over transient messages, so numbers keep the file
                // position: the third message is "3" even if the second was skipped.
                int nodeCounter = 1;
                foreach (XmlElement messageElement in nodeList)
                {
                    bool isTransientMessage = SettingsConverter.ConvertToBool(messageElement.GetAttribute("transient"));
                    if (isTransientMessage == false)
                    {
                        string key = messageElement.GetAttribute("name");
                        // GetAttribute returns an empty string, not null, for a missing name, so
                        // unnamed messages are added under an empty key.
                        if (key != null)
                            kt.AddValue(key, SettingsConverter.ConvertToString(nodeCounter));
                    }
                    nodeCounter++;
                }
            }

            if (xtr != null)
                xtr.Close();
            return kt;
        }

        /// <summary>
        /// If an new element needs to be inserted into the away message list,
        /// Create one with the key name the same as the attribute and the 
        /// value the same as the key name so the rest of the processing gets matched
        /// correctly
        /// </summary>
        public object EnumAwayMessageInsert(TransformOptions options)
        {
            // Get the existing nodes so we can determine the order
            XmlTextReader xtr;
            XmlNodeList nodeList;
            GetReaderAndNodeList(options.setting.Locations[0], out xtr, out nodeList);

            KeyTree newOrder = options.theValue as KeyTree;
            // if we want to keep the away messages enumerated, it
            // is quicker to enumerate them, push into a new key tree
            // for defaults, and let processing do the rest
            KeyTree retVal = new KeyTree(newOrder.Key);

            int nodeCounter = 1;

            // New messages are numbered after the ones already in the file, e.g. 2 existing
            // messages mean the first new one is "3".
            if (nodeList != null)
                nodeCounter += nodeList.Count;

            // list of away messages will only ever be subkeys, not the other way round
            if (newOrder.SubKeys.Length > 0)
            {
                foreach (KeyTree kt in newOrder.SubKeys)
                {
                    bool messageNameWasntFound = true;
                    CaseInsensitiveString newMessageName = kt.Key;

                    // loop through the away messages that uses the original enumberated names
                    if (nodeList != null)
                    foreach (XmlElement messageElement in nodeList)
                    {
                        string key = messageElement.GetAttribute("name");
                        CaseInsensitiveString originalMessageName = key;
                        // if the's a name match then add the xpath expression to find that name
                        if (originalMessageName == newMessageName)
                        {
                            // The value is an XPath predicate that selects the existing message by
                            // its name.
                            retVal.AddValue(key, string.Format("@name={0}", ToXPathLiteral(key)));
                            messageNameWasntFound = false;
                            break;
                        }
                    }
                    // it is a new message so enumerate it
                    if (messageNameWasntFound)
                    {
                        string txt = SettingsConverter.ConvertToString(nodeCounter++);
                        retVal.AddValue(txt, txt);
                    }
                }
            }
            // A value list (as extract writes it) gives values in the same form.
            else if (newOrder.Values.Length > 0)
            {
                foreach (KeyTree.Value value in newOrder.Values)
                {
                    bool valueNameWasntFound = true;
                    CaseInsensitiveString newValueName = value.Name;
                    if (nodeList != null)
                    foreach(XmlElement messageElement in nodeList)
                    {
                        string oldValue = messageElement.GetAttribute("name");
                        // if the oldvalue is in the new keytree the add it, 
                        // otherwise enumerate it
                        if ((CaseInsensitiveString)oldValue == newValueName)
                        {
                            retVal.AddValue(oldValue, string.Format("@name={0}", ToXPathLiteral(oldValue)));
                            valueNameWasntFound = false;
                            break;
                        }
                    }
                    if (valueNameWasntFound)
                    {
                        string txt = SettingsConverter.ConvertToString(nodeCounter++);
                        retVal.AddValue(txt, txt);
                    }
                }
            }
            if (xtr != null)
                xtr.Close();
            return retVal;
        }

        /// <summary>
        /// The Gaim plugins are loaded using an XML file that has a string list of the loaded
        /// plugins. We have get the file, parse out the stringlist and see if it contains 
        /// our plugin key name. If it does then the plugin is loaded so return the same original
        /// value so it is turned on  here. Otherwise return false.
        /// </summary> 
        public object PluginExtract(TransformOptions options)
        {
            object retVal = null;
            // A missing file or an empty path gives null, which differs from false.
            if (options.setting.Locations[0].File.Length > 0 && FileEx.Exists(options.setting.Locations[0].File))
            {
                XmlDocument xmlDoc;
                NameTable xmlNameTable = new NameTable();

                XmlTextReader xtr = new XmlTextReader(options.setting.Locations[0].File, xmlNameTable);
                xtr.XmlResolver = null;

                xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(xtr);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception) // probably file won't open
                {
                    // Unlike the other loaders, an XmlException here also ends with null.
                    return null;
                }
                finally
                {
                    xtr.Close();
                }

                string pluginName = GetPluginName(options.setting.Name);
                if (pluginName == null)
                    return null;

                const string ACTUAL_LOADED_PLUGIN_XPATH =
                    "/pref/pref[@name='gaim']/pref[@name='gtk']/pref[@name='plugins']/" +
                    "pref[@name='loaded'][@type='stringlist']/item/@value";

                XmlNodeList nodeList = xmlDoc.SelectNodes(ACTUAL_LOADED_PLUGIN_XPATH);
                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        // Matching on the end of the path lets any directory prefix count, so
                        // "C:\x\plugins\autorecon.dll" matches "autorecon.dll".
                        if (node.InnerText.EndsWith(pluginName))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                else
                {
                    // SelectNodes returns an empty list rather than null when nothing matches, so
                    // an unloaded plugin still leaves retVal null.
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Insert the plugin into the plugin XML file 
        /// <gaim><gtk><plugins><loaded>StringList of uri values
        /// based of the key name, but only if it is true. If it is false
        /// simply exit out so it gets ignored
        /// </summary>
        public object PluginInsert(TransformOptions options)
        {
            // Disabled plugins write nothing.
            if (!SettingsConverter.ConvertToBool(options.theValue))
                return null;

            string pluginLocationPath = options.setting.Locations[0].Location;
            if (WindowsVersion.IsWindows())
            {
                // On Windows the plugin sits in a "plugins" subfolder of the location; elsewhere
                // the location is already the plugin folder.
                pluginLocationPath = Tortaza.PathEx.Combine(pluginLocationPath, "plugins");
                pluginLocationPath = Tortaza.PathEx.Combine(pluginLocationPath, GetPluginName(options.setting.Name));
            }
            else
            {
                pluginLocationPath = Tortaza.PathEx.Combine(pluginLocationPath, GetPluginName(options.setting.Name));
            }
            XmlDocument xmlDoc = null;
            XmlNamespaceManager xmlNSManager;

            NameTable xmlNameTable = new NameTable();
            xmlNSManager = new XmlNamespaceManager(xmlNameTable);
            if (options.setting.Locations[0].File.Length > 0)
            {
                xmlDoc = new XmlDocument();
                XmlTextReader xtr;
                if (FileEx.Exists(options.setting.Locations[0].File))
                {
                    xtr = new XmlTextReader(options.setting.Locations[0].File, xmlNameTable);
                    xtr.XmlResolver = null;
                    xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.Load(xtr);
                    }
                    catch (XmlException)
                    {
                        // treted as empty file or at least one we want to overwrite and add to
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception) // probably file won't open
                    {
                        return null;
                    }

                    xtr.Close();

                }

                // The plugin path is placed in the XPath as a quoted literal.
                string pluginXmlFilePath = string.Format("/pref/pref[@name='gaim']/pref[@name='gtk']/pref[@name='plugins']/pref[@name='loaded'][@type='stringlist']/item[@value={0}]",
                    ToXPathLiteral(pluginLocationPath));

                XmlNode pluginNode = xmlDoc.SelectSingleNode(pluginXmlFilePath, xmlNSManager);

                // Adding the item only when absent keeps the loaded list free of duplicates.
                if (pluginNode == null)
                    XPathHelper.CreateNodeFromXPath(xmlDoc, xmlNSManager, pluginXmlFilePath, null);

                string dir = PathEx.GetDirectoryName(options.setting.Locations[0].File);
                if (Directory.Exists(dir) == false)
                    Directory.CreateDirectory(dir);

                // UTF-8 without a byte order mark.
                StreamWriter writer = new StreamWriterEx(options.setting.Locations[0].File, false, new UTF8Encoding(false, false));
                xmlDoc.Save(writer);
                writer.Close();
            }
            return null;
        }

        /// <summary>
        /// Get a single plugin file name based on the setting's key name.
        /// Otherwise, we are going to have to put in a XPath extension function
        /// to allow the flexible insertion of plugin paths if this changes.
        /// </summary>
        /// <param name="settingName">Key name</param>
        /// <returns>Plugin filename, or null of it wasn't found (and probably should have been)</returns>
        private string GetPluginName(string settingName)
        {
            string osSpecificExtension = string.Empty;
            string pluginName = string.Empty;
            if (WindowsVersion.IsWindows())
                osSpecificExtension = ".dll";
            else
                osSpecificExtension = ".so";

            switch (settingName)
            {
                case "Autoreconnect":
                    pluginName = "autorecon";
                    break;
                case "ShowPopupNotification":
                    pluginName = "statenotify";
                    break;
                default:
                    return null;
            }
            return string.Format("{0}{1}", pluginName, osSpecificExtension);
        }

        private static string ToXPathLiteral(string value)
        {
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        public object ProxyProtocolDescriptionExtract(TransformOptions options)
        {
            return options.theValue;
        }

        public object ProxyProtocolDescriptionInsert(TransformOptions options)
        {
            // ProxyEnabled is added as variable in other converter, so we can use it here
            if (options.variables.GetSymbol("varCurrentProxyEnabled") == null)
                return options.theValue;

            // is the proxy key setting is true, the current proxy is enabled and we can return
            // whatever proxy was set in the profile
            if (SettingsConverter.ConvertToBool(options.variables["varCurrentProxyEnabled"]))
                return options.theValue;

            // otherwise Gaim will overwrite the 'none' value from the profile with the protocol set in 
            // the Proxy key, so we have to re-insert that out of the profile
            object retVal = "none";
            return retVal;
        }

        public object ProxyProtocolDetailExtract(TransformOptions options)
        {
            return options.theValue;
        }

        public object ProxyProtocolDetailInsert(TransformOptions options)
        {
            string useProxy = string.Empty;
            useProxy = options.variables.GetSymbol("varUseProxy");

            // A missing variable is treated like "true" and passes the value through.
            if (useProxy == "true" || useProxy == null)
                return options.theValue;

            // won't get removed but there is a chance the underlying store will
            return null;
        }

        public object XMLEncodeExtract(TransformOptions options)
        {
            return XmlEncoder.EncodeValue(SettingsConverter.ConvertToString(options.theValue));
        }

        public object XMLEncodeInsert(TransformOptions options)
        {
            return XmlEncoder.DecodeValue(SettingsConverter.ConvertToString(options.theValue));
        }

        /// <summary>
        /// Gaim account user names uniquely identify an account since the server and 
        /// account type are multiple values in the  user name, allowing multiple types
        /// shouldn't be a problem. Jabber servers, however, have single all uniquely 
        /// identifiable user names making it a problem. Gaim uses the 'resource' value to add
        /// the 'nick' name for Jabber users. It would be nice to allow duplicate users 
        /// for IM and Jabber users, but we can't here. Not even useful for administrators
        /// as users can change their resource themselves if everyone is using the same one.
        /// </summary>
        public object NeutralizeAccountIDInsert(TransformOptions options)
        {
            string username = SettingsConverter.ConvertToString(options.theValue);
            
            const string jabberSuffix = "jabber.org";
            const string transformedResource = "/Gaim";

            if (username.IndexOf(jabberSuffix) >= 0)
            {
                username += transformedResource;
            }
            return username;
        }

        public object NeutralizeAccountIDExtract(TransformOptions options)
        {
            string username = SettingsConverter.ConvertToString(options.theValue);

            const string transformedResource = "/Gaim";
            int index= 0;
            if ((index= username.IndexOf(transformedResource)) >= 0)
            {

                username = username.Remove(index, transformedResource.Length);
            }
            return username;
        }


        public object TransformFontSizesExtract(TransformOptions options)
        {
            // gaim reports odd, even sizes and refuses to allow holds font size values because
            // it recalculates them and converts the stored read-only value into ones that it understands.
            // However gaim allows specifing even OR odd font sizes so we can round up one pt and if the 
            // user changes it, Gaim doesn't throw an exception and we can never insert odd point sizes.
            int value = (int)SettingsConverter.ConvertToNumber(options.theValue);

            // Stored sizes 1 to 7 map to 6, 7, 8, 12, 14, 18 and 24 points; zero and negatives
            // count as 1.
            if (value <= 1)
                return 6;

            if (value == 2)
                return 7;

            if (value == 3)
                return 8;

            if (value == 4)
                return 12;

            if (value == 5)
                return 14;

            if (value == 6)
                return 18;

            // default, 7 or anything else
            return 24;
        }

        public object TransformFontSizesInsert(TransformOptions options)
        {
            // because transforming the font sizes to a more acceptable are still not going to
            // have the same values when they are extracted out Tortaza can only guess which
            // one will enter back into the profile

            int value = Math.Abs((int)SettingsConverter.ConvertToNumber(options.theValue));

            if (value <= 6)
                return 1;

            if (value == 7)
                return 2;

            if (value == 8)
                return 3;

            if (value <= 12)
                return 4;

            if (value <= 14)
                return 5;

            if (value <= 18)
                return 6;

            // default, 7 or anything else
            return 7;
        }
    }
}
