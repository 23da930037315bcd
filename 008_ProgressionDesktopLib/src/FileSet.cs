/*
 * Describes one user selection for migration: a single file, a whole folder, or files with chosen
 * extensions either in one folder or in every folder. Each selection is flagged as an include or
 * an exclude. Its kind follows from the fields alone. A non-empty file name with no extensions is
 * a file, no file and no extensions is a folder, and any set with extensions is a file type.
 * IncludesFile, IncludesFolder and SubfilesAndFoldersMayBeIncluded decide coverage with prefix
 * tests on folders that end in a separator. Display names come from resource strings and a
 * document type list that is loaded once from beside the executable and shared.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Text;
using System.Diagnostics;
using Tortaza;
using Paths;

namespace ProgressionDesktopLib
{
    [Serializable]
    public class FileSet
    {
        // Used to form the display string
        const string c_extensionListOpen = "(";
        const string c_extensionListClose = ")";
        const string c_extensionSeparator = ";";
        const string c_star = "*";
        /// <summary>
        /// File name of the document type list, looked for in the same folder as the running
        /// executable.
        /// </summary>
        const string c_defaultDocumentTypeList = "DocumentTypes.xml";

        /// <summary>
        /// The default set has an empty file, an empty folder and no extensions, so it counts as a
        /// folder set for which IsAllFolders is true.
        /// </summary>
        public FileSet()
        {
            m_file = (CaseInsensitiveString)string.Empty;
            m_folder = (CaseInsensitiveString)string.Empty;
            m_exclude = false;
            m_show = true;
            m_migrate = true;
            m_extensions = null;
            m_pathDictionary = new PathDictionary();
        }

        public FileSet(string fullPath)
            : this(fullPath, false)
        {
        }

        public FileSet(string folder, string file)
            : this(folder, file, false)
        {
        }

        public FileSet(string fullPath, bool exclude)
        {
            string file;
            string folder;

            // A bare drive such as "C:" becomes the folder "C:\" with no file, so it stands for
            // the whole drive rather than a relative path on it.
            if (fullPath.Length == 2
              && fullPath[1] == PathEx.VolumeSeparatorChar)
            {
                file = String.Empty;
                folder = fullPath + PathEx.DirectorySeparatorChar;
            }

            else if (fullPath.Length == 3
              && fullPath[1] == PathEx.VolumeSeparatorChar)
            {
                // A root such as "C:\" is already a folder and is kept whole.
                file = String.Empty;
                folder = fullPath;
            }

            else
            {
                // Any other path is split into file name and directory. An empty file part means
                // the path named a folder, so a separator is appended. Without it, a prefix test
                // on "C:\Docs" would also match "C:\Docs2".
                file = PathEx.GetFileName(fullPath);
                folder = PathEx.GetDirectoryName(fullPath);
                if (file.Length == 0 && folder != null
                  && !folder.EndsWith(PathEx.DirectorySeparatorChar.ToString()))
                    folder += PathEx.DirectorySeparatorChar;
            }

            m_file = (CaseInsensitiveString)file;
            m_folder = (CaseInsensitiveString)folder;
            m_exclude = exclude;
            m_show = true;
            m_migrate = true;
            m_extensions = null;
            m_pathDictionary = new PathDictionary();
        }


        public FileSet(string folder, string file, bool exclude)
        {
            // The folder always gets a trailing separator here, so an empty folder becomes a lone
            // separator instead of staying empty.
            m_folder = (CaseInsensitiveString)folder;
            if (!m_folder.EndsWith(PathEx.DirectorySeparatorChar))
                m_folder += PathEx.DirectorySeparatorChar;
            m_file = (CaseInsensitiveString)file;
            m_exclude = exclude;
            m_show = true;
            m_migrate = true;
            m_extensions = null;
            m_pathDictionary = new PathDictionary();
        }

        public FileSet(FileExtension[] extensions)
            : this(extensions, false)
        {
        }

        /// <summary>
        /// With an empty folder and file, the extensions make an all-folders file-type set, for
        /// example every ".doc" file on any drive.
        /// </summary>
        public FileSet(FileExtension[] extensions, bool exclude)
        {
            m_folder = (CaseInsensitiveString)string.Empty;
            m_file = (CaseInsensitiveString)string.Empty;
            m_exclude = exclude;
            m_show = true;
            m_migrate = true;
            m_extensions = extensions;
            m_pathDictionary = new PathDictionary();
        }

        public FileSet(FileExtension[] extensions, string folder)
            : this(extensions, folder, false)
        {
        }

        public FileSet(FileExtension[] extensions, string folder, bool exclude)
        {
            m_file = (CaseInsensitiveString)string.Empty;
            m_folder = (CaseInsensitiveString)folder;
            if (!m_folder.EndsWith(PathEx.DirectorySeparatorChar))
                m_folder += PathEx.DirectorySeparatorChar;
            m_exclude = exclude;
            m_show = true;
            m_migrate = true;
            m_extensions = extensions;
            m_pathDictionary = new PathDictionary();
        }

        /// <summary>
        /// The copy refers to the source's extensions array and path dictionary instead of cloning
        /// them. Changes to their contents through either FileSet affect both.
        /// </summary>
        public FileSet(FileSet copyMe)
        {
            m_file = copyMe.File;
            m_folder = copyMe.Folder;
            m_exclude = copyMe.Exclude;
            m_show = copyMe.Show;
            m_migrate = copyMe.Migrate;
            m_extensions = copyMe.Extensions;
            m_pathDictionary = copyMe.PathDictionary;
        }

        /// <summary>
        /// Reads the localized label for the default folder choice each time it is requested.
        /// </summary>
        public static string FolderDefault
        {
            get
            {
                Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", typeof(FileSet).Assembly);
                string theResult = res.GetString("LocalHardDrives");
                return theResult;
            }
        }

        public static string DisplayFolderDefault
        {
            get
            {
                // The label is built once and cached in a static field, so drives attached later
                // are not listed while the process runs. Each fixed drive such as "C:\" loses its
                // last character and gains ";", giving a label ending in "(C:;D:)".
                if (m_displayFolderDefault == null)
                {
                    StringBuilder result = new StringBuilder(FolderDefault);
                    result.Append(" (");

                    // put a list of available local drives in parentheses
                    string[] drives = Drive.GetDrives();
                    foreach (string drive in drives)
                    {
                        if (Drive.GetDriveType(drive) == Drive.EDriveType.DRIVE_FIXED)
                        {
                            result.Append(drive);
                            result.Remove(result.Length - 1, 1);
                            result.Append(";");
                        }
                    }

                    // remove trailing semi-colon
                    result.Remove(result.Length - 1, 1);
                    result.Append(")");
                    m_displayFolderDefault = result.ToString();
                }

                return m_displayFolderDefault;
            }
        }

        public bool IsFile
        {
            get
            {
                // A set is a file only when it names a file and has no extension filter. A set
                // with extensions is never a file, even if m_file is set.
                if ((m_file == null) || (m_file == string.Empty)
                        || m_extensions != null)
                    return false;
                else
                    return true;
            }
        }

        public bool IsFolder
        {
            get
            {
                if (((m_file == null) || (m_file == string.Empty))
                        && m_extensions == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Same types of documents (ie: All Word documents)
        /// in a specific folder.
        /// </summary>
        public bool IsFileType
        {
            get
            {
                // With extensions null, exactly one of IsFolder and IsFile is true. This property
                // is therefore true exactly when m_extensions is non-null.
                return !IsFolder && !IsFile;
            }
        }

        /// <summary>
        /// You can have the same extensions in all folders.
        /// </summary>
        public bool IsAllFolders
        {
            get
            {
                // An empty folder means the set is not limited to one folder. Only the file-type
                // branches of the coverage checks use this.
                if ((m_folder == null) || (m_folder == string.Empty))
                    return true;
                else
                    return false;
            }
        }

        public CaseInsensitiveString Folder
        {
            get
            {
                return m_folder;
            }

            set
            {
                // An empty value is stored as given, so the set stays all-folders. A non-empty
                // path without a trailing slash gets one. It is a backslash on Windows or when the
                // second character is a colon, otherwise a forward slash, so "/home/docs" becomes
                // "/home/docs/" off Windows.
                m_folder = value;
                if (m_folder.Length > 0 && !m_folder.EndsWith('/') && !m_folder.EndsWith('\\'))
                {
                    if (WindowsVersion.IsWindows() || (m_folder.Length > 1 && m_folder[1] == ':'))
                        m_folder += '\\'; // because C: == C:\ on Win
                    else
                        m_folder += '/';
                }
            }
        }

        public CaseInsensitiveString File
        {
            get
            {
                return m_file;
            }

            set
            {
                m_file = value;
            }
        }

        public FileExtension[] Extensions
        {
            get
            {
                return m_extensions;
            }

            set
            {
                m_extensions = value;
            }
        }

        public bool Exclude
        {
            get
            {
                return m_exclude;
            }

            set
            {
                m_exclude = value;
            }
        }

        public bool Migrate
        {
            get
            {
                return m_migrate;
            }

            set
            {
                m_migrate = value;
            }
        }

        public bool Show
        {
            get
            {
                return m_show;
            }

            set
            {
                m_show = value;
            }
        }

        public PathDictionary PathDictionary
        {
            get
            {
                return m_pathDictionary;
            }

            set
            {
                m_pathDictionary = value;
            }
        }

        public CaseInsensitiveString FullPath
        {
            get
            {
                // For a file set, this joins folder and file, adding a backslash only when the
                // folder lacks one: "C:\Docs\" and "a.txt" give "C:\Docs\a.txt". Folder and
                // file-type sets return just the folder, and the extensions are not part of the
                // result.
                if (IsFile)
                {
                    return (CaseInsensitiveString)string.Format("{0}{1}{2}", m_folder,
                        m_folder.EndsWith('\\') ? String.Empty : "\\",
                        m_file);
                }
				
                return m_folder;
            }
        }

        /// <summary>
        /// Necessary for sorting discovered fileset items.  The assumed (correct) behavior is that shorter, 
        /// more terminal paths should have precedence over longer, more general ones.  For example, a concrete
        /// file picked by the user would have higher precedence than its outer directory which contains 
        /// many other files (most likely).  This method accommodates that, giving concrete files the highest 
        /// precedence.
        /// </summary>
        public int PathPrecedence
        {  // let length suffice as precedence value. unless it's a purely wild-carded FileSet item...
            get
            {
                // Examples: the folder set "C:\Docs\" gives 8, the file set "C:\Docs\a.txt" gives
                // 13, and a file-type set on "C:\Docs\" gives 9, one more than the folder set with
                // the same path. An all-folders file-type set gives 1.
                if (IsFolder || IsFile)
                    return FullPath.Length;
                else // no choice but to "root" the wildcards as lowest priority...
                    return FullPath.Length + 1; // lowest priority
            }
        }

        public bool SubfilesAndFoldersMayBeIncluded(CaseInsensitiveString folderPath)
        {
            // Answers whether walking into folderPath could still reach something this set covers.
            // A single-file set always returns false here.
            if (IsFile)
                return false;
            
			
            bool result = false;

            // Appends a separator so that "C:\Docs" and "C:\Docs\" compare alike.
            if (folderPath.Length > 0 && folderPath[folderPath.Length - 1] != PathEx.DirectorySeparatorChar)
                folderPath = folderPath + PathEx.DirectorySeparatorChar;

            if (IsFolder)
            {
                // True when folderPath lies inside this folder or contains it. For example, the
                // set "C:\Docs\Work\" with folderPath "C:\Docs", normalized to "C:\Docs\", is true
                // because the set sits below it.
                if (m_folder.StartsWith(folderPath) || folderPath.StartsWith(m_folder))
                    result = true;
            }

            else if (IsFileType)
            {
                // An all-folders file-type set may match files under any folder.
                if (IsAllFolders
                        || m_folder.StartsWith(folderPath)
                        || folderPath.StartsWith(m_folder))
                    result = true;
            }
            return result;
        }

        public bool IncludesFolder(CaseInsensitiveString folderPath)
        {
            // Only folder sets include whole folders; file sets and file-type sets always return
            // false.
            if (!IsFolder)
                return false;

            if (folderPath.Length > 0 && folderPath[folderPath.Length - 1] != PathEx.DirectorySeparatorChar)
                folderPath = folderPath + PathEx.DirectorySeparatorChar;

            // True when folderPath is this folder or lies beneath it: the set "C:\Docs\" includes
            // "C:\Docs\Work" but not "C:\".
            return folderPath.StartsWith(m_folder);
        }

        public bool IncludesFile(CaseInsensitiveString filePath)
        {
            bool result = false;

            // A folder set matches any path that starts with its folder.
            if (IsFolder)
            {
                if (filePath.StartsWith(m_folder))
                    result = true;
            }

            else if (IsFileType)
            {
                // A file-type set matches when the file is in scope and its extension equals one
                // of the filters, such as "C:\Docs\a.doc" against a ".doc" filter on "C:\Docs\".
                // Files in nested folders match too, since only the prefix is tested.
                if (IsAllFolders || filePath.StartsWith(m_folder))
                {
                    foreach (FileExtension fileExtension in m_extensions)
                    {
                        if (PathEx.GetExtension(filePath) == fileExtension.Extension)
                            result = true;
                    }
                }
            }

            else
            {
                // A file set matches only its own full path.
                if (FullPath == filePath)
                    result = true;
            }


            return result;
        }

        public override bool Equals(object other)
        {
            FileSet fileSet = (FileSet)other;

            // Show, Migrate and the path dictionary are ignored, so sets that differ only in those
            // compare equal.
            if (m_file == fileSet.m_file && m_folder == fileSet.m_folder && m_exclude == fileSet.m_exclude)
            {
                // Both sets must either lack extensions or hold the same extensions.
                if ((m_extensions == null && fileSet.m_extensions == null)
                        || (m_extensions != null && fileSet.m_extensions != null && SameExtensions(m_extensions, fileSet.m_extensions)))
                    return true;
            }

            return false;
        }

        private static bool SameExtensions(FileExtension[] a, FileExtension[] b)
        {
            if (a.Length != b.Length)
                return false;
            // Order matters: [".doc", ".rtf"] and [".rtf", ".doc"] are not the same.
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].Extension != b[i].Extension)
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Concatenates the file, the folder, the exclude flag's hash ("1" for true, "0" for
            // false) and each extension. For example, file "a.txt", folder "C:\" and include give
            // "a.txtC:\0". Show and Migrate are left out, matching Equals.
            StringBuilder builder = new StringBuilder(m_file);
            builder.Append(m_folder);
            // Mixes the same fields Equals uses, ignoring case, so equal sets hash alike.
            builder.Append(m_exclude.GetHashCode());
            if (m_extensions != null)
            {
                foreach (FileExtension fileExtension in m_extensions)
                    builder.Append(fileExtension.Extension);
            }

            int result = builder.ToString().ToUpperInvariant().GetHashCode();

            return result;
        }

        /// <summary>
        /// Builds the label shown for a file-type set. The extension list comes out as "*.doc;
        /// *.rtf": each entry adds a star, the extension, a separator and a space, and the final ";
        /// " is cut. The resource format depends on whether a folder is set and whether a document
        /// type was found. When a type is known, the extension list is wrapped in parentheses after
        /// it.
        /// </summary>
        public static string GetDisplayName(FileSet fileSet)
        {
            Tortaza.Resources res = new Tortaza.Resources("ProgressionDesktopLib.MyResources", typeof(FileSet).Assembly);
            // This is null when no loaded document type lists the first extension, and an empty
            // string when the set has no extensions.
            string documentType = GetDocumentType(fileSet);
            string folder = fileSet.Folder;
            StringBuilder fileExtensions = new StringBuilder();

            // build the file extension filter string
            foreach (FileExtension extension in fileSet.Extensions)
            {
                fileExtensions.Append(c_star);
                fileExtensions.Append(extension.Extension);
                fileExtensions.Append(c_extensionSeparator);
                fileExtensions.Append(" ");
            }

            // remove the final extension separator and space
            fileExtensions.Remove(fileExtensions.Length - c_extensionSeparator.Length - 1, c_extensionSeparator.Length + 1);

            StringBuilder result = new StringBuilder();

            if (folder == string.Empty)
            {
                if (documentType == null) // hasn't been defined yet
                {
                    string formatString = res.GetString("AllFilesFormatString");
                    result.AppendFormat(formatString, fileExtensions.ToString());
                }
                else
                {
                    string formatString = res.GetString("AllFilesFormatString");
                    result.AppendFormat(formatString, documentType);
                    result.Append(" ");
                    fileExtensions.Insert(0, c_extensionListOpen);
                    fileExtensions.Append(c_extensionListClose);
                    result.Append(fileExtensions.ToString());
                }
            }

            else
            {
                if (documentType == null) // hasn't been defined yet
                {
                    string formatString = res.GetString("AllFilesInFormatString");
                    // The "in folder" format takes the extension list and the folder, while the
                    // typed variant below takes the type, the bracketed list and the folder.
                    result.AppendFormat(formatString, fileExtensions.ToString(), folder);
                }

                else
                {
                    string formatString = res.GetString("TypeFilesInFormatString");
                    fileExtensions.Insert(0, c_extensionListOpen);
                    fileExtensions.Append(c_extensionListClose);
                    result.AppendFormat(formatString, documentType, fileExtensions.ToString(), folder);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Given a FileSet, determines the document type to which it belongs.
        /// </summary>
        public static string GetDocumentType(FileSet fileSet)
        {
            // Only the first extension decides the type; the rest are not consulted.
            if (fileSet.Extensions == null || fileSet.Extensions.Length == 0)
                return string.Empty;

            return GetDocumentTypeList().GetDocumentType(fileSet.Extensions[0]);
        }

        /// <summary>
        /// Returns the DocumentTypeList object, and if it doesn't exist, 
        /// loads it from disk.
        /// </summary>
        public static DocumentTypeList GetDocumentTypeList()
        {
            // The list is loaded once and cached in a static field shared by all FileSets. Its
            // path is the executable's full name with the file name swapped, so "C:\App\prog.exe"
            // gives "C:\App\DocumentTypes.xml". The Load result is not checked, so a missing or
            // unreadable file leaves a list holding whatever was read, and that list is kept.
            if (m_docTypeList == null)
            {
                // Sure, this is a real hack. Unfortunately it saves us from
                // having to store paths in an xml configuration file.
                ProcessModule thisModule = Process.GetCurrentProcess().MainModule;
                string docTypes = thisModule.FileName.Replace(thisModule.ModuleName, c_defaultDocumentTypeList);
                m_docTypeList = new DocumentTypeList();
                m_docTypeList.Load(docTypes);
            }

            return m_docTypeList;
        }

        /// <summary>
        /// Cache for DisplayFolderDefault, filled on the first read.
        /// </summary>
        private static string m_displayFolderDefault = null;
        private static DocumentTypeList m_docTypeList = null;
        /// <summary>
        /// Element names used when a FileSet is written to or read from XML.
        /// </summary>
        [XmlElement(ElementName = "File")]
        private CaseInsensitiveString m_file;
        [XmlElement(ElementName = "Folder")]
        private CaseInsensitiveString m_folder;
        [XmlElement(ElementName = "Show")]
        private bool m_show;
        [XmlElement(ElementName = "Exclude")]
        private bool m_exclude;
        [XmlElement(ElementName = "Migrate")]
        private bool m_migrate;
        // exclude from serialization
        [XmlIgnore]
        private PathDictionary m_pathDictionary;
        /// <summary>
        /// The extension filter is stored under the Filter element; null means the set is not a
        /// file-type set.
        /// </summary>
        [XmlElement(ElementName = "Filter")]
        private FileExtension[] m_extensions = null;

        /// <summary>
        /// Orders sets with includes first and excludes after them.
        /// </summary>
        public class Comparer : IComparer
        {
            public int Compare(object x, object y)
            {
                FileSet a = (FileSet)x;
                FileSet b = (FileSet)y;

                // excludes go at the end, which will cause no overrides, as most specific come last
                if (a.Exclude && !b.Exclude)
                    return 1;
                if (!a.Exclude && b.Exclude)
                    return -1;

                // Within the same group, sets are ordered by FullPath, so a folder sorts before
                // paths that start with it: "C:\Docs\" comes before "C:\Docs\a.txt".
                return a.FullPath.CompareTo(b.FullPath);
            }
        }
    }
}
