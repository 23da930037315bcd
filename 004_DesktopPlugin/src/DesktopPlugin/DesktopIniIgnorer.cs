/*
 * Matches files named desktop.ini and handles them as a converter that stores nothing and changes
 * nothing on apply, since StoreFile reports false with a null path.
 */
using Progression;
using Tortaza;

namespace DesktopPlugin
{
    public class DesktopIniIgnorer : IFileConverter
    {
        public DesktopIniIgnorer()
        {            
        }

        public void CloseApply()
        {            
        }

        public void CloseStore()
        {            
        }

        public bool StoreFile(string fileToConvert, out string filePathToStore, out bool deleteFileWhenStored)
        {
            filePathToStore = null;
            deleteFileWhenStored = false;
            return false;
        }

        public void ApplyFile(ref string filePath, string tempPathToWorkIn)
        {
            
        }

        public bool Matches(string filePath)
        {
            // Only the file-name part of the path is compared, so a desktop.ini in any folder
            // matches.
            return PathEx.GetFileName(filePath) == c_desktopIni;
        }

        static readonly CaseInsensitiveString c_desktopIni = "desktop.ini";
    }
}
