/*
 * Saves Palm Desktop user settings into XML and restores them from it. The extract method reads
 * the "varSettingsDirectory" symbol and writes a UserFile element for users.dat and a UserFolder
 * element for each qualifying user folder. It also registers each of these paths with options.pnp.
 * The insert method reads those same element names back and asks options.pnp to copy each file or
 * folder into the directory named by that symbol.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;  // Dictionary<k,v>
using global::Tortaza;
using Progression;
using SettingsPackageLib;

namespace PDAPlugin {
    public class PDAProcessor : ITransform, IProcessor {
        public PDAProcessor() {
        }

        public void PalmUserSettingsExtract( ProcessorExtractOptions options) {
            XmlDocument theDocument = options.outputParent.OwnerDocument;
            XmlElement nextLevel = theDocument.CreateElement(options.setting.Name);
            // The setting element is appended even when the directory is missing, so the output
            // may hold an empty element.
            options.outputParent.AppendChild(nextLevel);
        
            //only need to use the path once
            string palmDesktopPath = options.variables.GetSymbol("varSettingsDirectory");
            if (null != palmDesktopPath && Directory.Exists(palmDesktopPath)) {
                string pathToUserFile = PathEx.Combine(palmDesktopPath, "users.dat");
            
                if (FileEx.Exists(pathToUserFile)) {
                    XmlElement nodeForFileInstance = theDocument.CreateElement("UserFile");
                    nodeForFileInstance.InnerText = pathToUserFile;
                    nextLevel.AppendChild(nodeForFileInstance);
                    // The XML keeps the path as built, while options.pnp receives the
                    // case-corrected form.
                    options.pnp.AddSettingFile( PathEx.GetCorrectCaseForPath(pathToUserFile) );
                }
            
                // A folder qualifies only when one of its direct subfolders holds at least one
                // .dat file. For example, Smith\Address\address.dat qualifies Smith, but a .dat
                // file directly inside Smith does not.
                foreach (string folder in Directory.GetDirectories(palmDesktopPath)) {
                    bool containsUserData = false;
                    foreach (string userFolder in Directory.GetDirectories(folder)) {
                        if (Directory.GetFiles(userFolder, "*.dat").Length > 0) {
                            containsUserData = true;
                            break;
                        }
                    }
                    
                    if (containsUserData) {
                        XmlElement newInstanceForFolder = theDocument.CreateElement("UserFolder");
                        newInstanceForFolder.InnerText = folder;
                        nextLevel.AppendChild(newInstanceForFolder);
                        options.pnp.AddSettingDirectory( PathEx.GetCorrectCaseForPath(folder) );
                    }
                
                }
            }
        }
    
        public object[] PalmUserSettingsInsert( ProcessorInsertOptions options) {
            string thePathToUse = options.variables.GetSymbol("varSettingsDirectory");
            // Without the symbol there is nowhere to restore to. The method returns null on every
            // path.
            if (null == thePathToUse) {
                return null;
            }
            if (!Directory.Exists(thePathToUse)) {
                Directory.CreateDirectory(thePathToUse);
            }
        
            XmlElement settingValues = options.theValues;
            string path_to_users_dat = PathEx.Combine(thePathToUse, "users.dat");
            {
                XmlNode userFile = settingValues.SelectSingleNode("UserFile");
                if (null != userFile) {
                    // The destination is always users.dat under the target directory, whatever the
                    // stored file was named.
                    options.pnp.GetSettingFile(userFile.InnerText, path_to_users_dat, default(OverwriteOption));
                }
            }
            foreach (XmlElement userFolder in settingValues.SelectNodes("UserFolder")) {
                string thepath = userFolder.InnerText;
                // Only the last segment of the stored path is kept, so C:\Old\Smith is restored to
                // the target directory's Smith folder.
                string thename = PathEx.Combine(thePathToUse, PathEx.GetFileName(thepath));
                options.pnp.GetSettingDirectory(thepath, thename, default(OverwriteOption));
            }
            return null;
        }
    }
}
