using System;
using System.Drawing;
using System.IO;
using BrowserLib;
using Paths;
using Progression;
using SettingsPackageLib;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// Reads a profile's bookmarks.html line by line into Bookmark and BookmarkFolder objects, and
	/// writes a KeyTree of them back out in the same tag format.
	/// </summary>
	public class BookmarkFinderMozilla : BookmarkFinder
	{
		private string m_profilePath;

		private const string   c_bookmarkFile               = "bookmarks.html";
		private const string   c_beginSubMenuGroup          = "<DL><P>";
		private const string   c_beginSubMenuItem           = "<DT><H3";
		private const string   c_endSubMenuItem             = "</H3>";
		private const string   c_endSubMenuGroup            = "</DL><P>";
		private const string   c_beginURL                   = "<DT><A HREF=";
		private const string   c_beginFile                  = "file:///";
		private const string   c_beginBookmark              = "<DT><A ";
		private const string   c_endURL                     = "</A>";
		private const string   c_extraDescription           = "<DD>";
		private const string   c_rssFeed                    = "FEEDURL=\"";
		private const string   c_shortcut                   = "SHORTCUTURL=\"";
		private const string   c_xIcon                      = "ICON=\"DATA:IMAGE/X-ICON;BASE64,";
		private const string   c_xIconOriginal              = "ICON=\"data:image/x-icon;base64,";
		private const string   c_bmpIcon                    = "ICON=\"DATA:IMAGE/BMP;BASE64,";
		private const string   c_iconURL                    = "ICON=\"";
		private const string   c_loadInSidebar              = "WEB_PANEL=\"";

		/// <summary>
		/// Creates a new instance of BookmarkFinderMozilla.
		/// </summary>
		/// <param name="pnp">An instance of a Progression.PlatformNeutralPackage object.</param>
		/// <param name="profilePath">The path to the profile containing the bookmarks file.</param>
		public BookmarkFinderMozilla(PlatformNeutralPackage pnp, string profilePath) : base(pnp)	
		{
			m_profilePath = profilePath;
		}

		/// <summary>
		/// Locates bookmarks in the Mozilla bookmark file (bookmarks.html) and creates
		/// the corresponding BookmarkLib.Bookmark and BookmarkLib.BookmarkFolder objects.
		/// </summary>
		public override void FindBookmarks()
		{
			string bookmarkFileFullPath = PathEx.Combine(m_profilePath, c_bookmarkFile);
			try
			{
				using(StreamReader inputStreamReader = new StreamReaderEx(bookmarkFileFullPath))
				{
					string bookmarkFolderPath = String.Empty;
					object previousItem = null;
					base.AddBookmarkFolderPath("/");  // always add the root folder
					BookmarkFolder toolbarFolder = new BookmarkFolder();
					toolbarFolder.FolderPath = "/";
					base.AddBookmarkFolder(toolbarFolder);

					string currentLineString;
					while((currentLineString = inputStreamReader.ReadLine()) != null)
					{
						try
						{
							currentLineString = currentLineString.Trim();
							string currentLine             = currentLineString;
							CaseInsensitiveString csString = currentLineString;

							// A closing "</DL><P>" pops one folder level by cutting the path at its
							// last '/'. At the root the path is empty and is left alone, so extra
							// closing tags do nothing.
							if (csString == c_endSubMenuGroup && bookmarkFolderPath != String.Empty)
							{
								// Example: "/Work/Tools" becomes "/Work". At a top-level folder,
								// "/Work" becomes "", which is the root.
								bookmarkFolderPath = bookmarkFolderPath.Substring(0, bookmarkFolderPath.LastIndexOf('/'));
							}

							if (csString.StartsWith(c_beginSubMenuItem))
							{
								// The search for '>' starts at index 5, past "<DT><", so the tag's own
								// '>' is skipped. The name starts after the first '>' of the H3 tag's
								// attributes.
								int beginIndex = csString.IndexOf('>', 5) + 1;
								int endIndex = csString.IndexOf(c_endSubMenuItem);
								string folder = currentLine.Substring(beginIndex, endIndex - beginIndex);

								folder = XmlEncoder.DecodeValue(folder);
								// Backslashes are doubled first so that a '/' in a folder name can
								// then become '\' without being taken for a path separator.
								// RecursivelyWriteBookmarks reverses this when writing.
								folder = folder.Replace("\\", "\\\\");
								folder = folder.Replace("/", "\\");
							
								bookmarkFolderPath += "/" + folder;
								// A folder path that was already seen is not added again. previousItem
								// then keeps pointing at the earlier item, so a following <DD> goes to
								// that item.
								if (Array.IndexOf(base.BookmarkFolderPaths, bookmarkFolderPath) == -1 && bookmarkFolderPath != string.Empty)
								{							
									base.AddBookmarkFolderPath(bookmarkFolderPath);
							
									BookmarkFolder bookmarkFolder = new BookmarkFolder();
									bookmarkFolder.FolderPath = bookmarkFolderPath;

									if (csString.IndexOf("PERSONAL_TOOLBAR_FOLDER=\"TRUE\"") != -1)
									{
										bookmarkFolder.ToolbarFolder = true;
									}

									base.AddBookmarkFolder(bookmarkFolder);
									previousItem = bookmarkFolder;
								}
							}

							if (csString.StartsWith(c_beginBookmark))
							{
								// URL
								string url = "";
								string filePath = "";
								if (csString.StartsWith(c_beginURL))
								{
									// The +1 skips the opening quote after HREF=. This assumes the
									// attribute value is quoted.
									int beginIndex = c_beginURL.Length + 1;
									int endIndex = csString.IndexOf('"', c_beginURL.Length + 1);
									url = currentLine.Substring(beginIndex, endIndex - beginIndex);

									if (url.StartsWith(c_beginFile))
									{
										filePath = SettingsConverter.ConvertToFilePath(url);
									}
								}
								
								// RSS Feed URL
								string rssUrl = String.Empty;
								int urlIndex = csString.IndexOf(c_rssFeed);
								if (urlIndex != -1)
								{
									urlIndex = urlIndex + c_rssFeed.Length;
									int endIndex = csString.IndexOf('"', urlIndex);
									rssUrl = currentLine.Substring(urlIndex, endIndex - urlIndex);

									// A live-bookmark entry with no HREF still gets a URL from its
									// feed address. Otherwise it would be dropped by the empty-URL
									// check further down.
									if (url == string.Empty)
									{
										url = rssUrl;
									}
								}

								// Shortcut
								string shortcut = String.Empty;
								int shortcutIndex = csString.IndexOf(c_shortcut);
								if (shortcutIndex != -1)
								{
									shortcutIndex = shortcutIndex + c_shortcut.Length;
									int endIndex = csString.IndexOf('"', shortcutIndex);
									shortcut = currentLine.Substring(shortcutIndex, endIndex - shortcutIndex);
								}
							
								// Icons
								string base64Icon = String.Empty;
								int bmpStartIndex = csString.IndexOf(c_bmpIcon);
								string icon = String.Empty;
								int xStartIndex = csString.IndexOf(c_xIcon);
								string iconUrl = string.Empty;
								int iconUrlIndex = csString.IndexOf(c_iconURL);

								// Checks go in order: an x-icon data URI is taken as it is, a BMP data
								// URI is converted to an icon, and anything else in ICON="..." is kept
								// as a URL. c_iconURL also matches the data-URI forms, so this order
								// matters.
								if (xStartIndex != -1)
								{
									xStartIndex = xStartIndex + c_xIcon.Length;
									int endIndex = csString.IndexOf('"', xStartIndex);
									icon = currentLine.Substring(xStartIndex, endIndex - xStartIndex);
								}
								else if (bmpStartIndex != -1)
								{
									bmpStartIndex = bmpStartIndex + c_bmpIcon.Length;
									int endIndex = csString.IndexOf('"', bmpStartIndex);
									base64Icon = currentLine.Substring(bmpStartIndex, endIndex - bmpStartIndex);
									// Convert image to new icon
									if (base64Icon.Length > 0)
									{
										// Base64 BMP data is decoded, turned into an icon, and encoded
										// as base64 again, so that it is always written back under the
										// x-icon data-URI prefix.
										byte[] imageBytes = Convert.FromBase64String(base64Icon);
										MemoryStream inImage = new MemoryStream(imageBytes);
										Bitmap bitmap = new Bitmap(inImage);
										Icon iconImage = Icon.FromHandle(bitmap.GetHicon());
										MemoryStream outStream = new MemoryStream();
										iconImage.Save(outStream);
										outStream.Seek(0, SeekOrigin.Begin);
										byte[] imageBytesOut = new byte[outStream.Length];
										outStream.Read(imageBytesOut, 0, (int)outStream.Length);
										icon = Convert.ToBase64String(imageBytesOut);
									}
								}
								else if (iconUrlIndex != -1)
								{
									iconUrlIndex = iconUrlIndex + c_iconURL.Length;
									int endIndex = csString.IndexOf('"', iconUrlIndex);
									iconUrl = currentLine.Substring(iconUrlIndex, endIndex - iconUrlIndex);
								}

								// Open in sidebar
								string loadInSidebarStr = String.Empty;
								int loadInSidebarIndex = csString.IndexOf(c_loadInSidebar);
								if (loadInSidebarIndex != -1)
								{
									loadInSidebarIndex = loadInSidebarIndex + c_loadInSidebar.Length;
									int endIndex = csString.IndexOf('"', loadInSidebarIndex);
									loadInSidebarStr = currentLine.Substring(loadInSidebarIndex, endIndex - loadInSidebarIndex);
								}

								// Description
								int startIndex = csString.IndexOf('>', c_beginURL.Length) + 1;
								int index = csString.IndexOf(c_endURL);
								string description = currentLine.Substring(startIndex, index - startIndex);
								description = XmlEncoder.DecodeValue(description);

								// Folder
								string bookmarkFolder = bookmarkFolderPath == String.Empty ? "/" : bookmarkFolderPath;
							
								// Entries with no HREF and no feed URL are skipped. previousItem still
								// points at the item before them.
								if (url != String.Empty)
								{
									Bookmark bookmark = new Bookmark();

									bookmark.URL = url;
									bookmark.FilePath = filePath; 
									bookmark.Description = description;
									bookmark.Folder = bookmarkFolder;
									bookmark.RssFeedURL = rssUrl;
									bookmark.ShortcutUrl = shortcut;
									bookmark.Icon = icon;
									bookmark.IconURL = iconUrl;

									bookmark.LoadInSidebar = SettingsConverter.ConvertToBool(loadInSidebarStr);

									base.AddBookmark(bookmark);
									previousItem = bookmark;
								}
							}

							// Extra description
							string extraDescription = String.Empty;
							// A <DD> line holds the extra description of the item read just before it.
							// It is stored on that item, which is then handed to the base class again.
							int extraDescriptionIndex = csString.IndexOf(c_extraDescription);
							if (extraDescriptionIndex != -1)
							{
								extraDescriptionIndex = extraDescriptionIndex + c_extraDescription.Length;
								extraDescription = currentLine.Substring(extraDescriptionIndex);
						
								// previousItem holds either the last Bookmark or the last
								// BookmarkFolder added. It is null before the first one, and then the
								// description is dropped.
								if (previousItem is Bookmark)
								{
									Bookmark bookmark = (Bookmark) previousItem;
									bookmark.ExtraDescription = extraDescription;
									base.AddBookmark(bookmark);
								}						
								else if (previousItem is BookmarkFolder)
								{
									BookmarkFolder bookmarkFolder = (BookmarkFolder) previousItem;
									bookmarkFolder.ExtraDescription = extraDescription;
									base.AddBookmarkFolder(bookmarkFolder);
								}
							}						
						}
						catch(System.Threading.ThreadAbortException)
						{
							throw;
						}
						catch(Exception)
						{
							// A line that cannot be read is skipped, and the lines after it are still read.
						}
					}
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception)
			{}			
		}
		
		/// <summary>
		/// Inserts the objects in the KeyTree into the bookmark.html file.
		/// </summary>
		/// <param name="tree">A KeyTree containing the bookmarks/bookmark folders.</param>
		/// <param name="pathDictionary">Contains paths to certain files and folders on this
		/// computer. These files and folders may have been stored on another computer, in which
		/// case we need to show the user where these files and folders are on this computer.</param>
		public void InsertBookmarks(KeyTree tree, PathDictionary pathDictionary)
		{
			string bookmarkFileFullPath = PathEx.Combine(m_profilePath, c_bookmarkFile);

			// When the static append flag is false, which is its value here, the file is
			// overwritten. When it is true, the new entries are appended after the existing
			// content.
			using (StreamWriter sw = new StreamWriterEx(bookmarkFileFullPath, s_shouldAppendToBookmarks))
			{
				sw.WriteLine(@"<META HTTP-EQUIV=""Content-Type"" CONTENT=""text/html; charset=UTF-8"">");
				sw.WriteLine(c_beginSubMenuGroup);
				RecursivelyWriteBookmarks(sw, tree, pathDictionary);
				sw.WriteLine(c_endSubMenuGroup);				
			}
		}

		/// <summary>
		/// Writes sub-folders first, each with its own nested list, and then this level's bookmarks
		/// inside a new "&lt;DL&gt;&lt;P&gt;" … "&lt;/DL&gt;&lt;P&gt;" block.
		/// </summary>
		protected void RecursivelyWriteBookmarks(StreamWriter sw, KeyTree keyTree, PathDictionary pathDictionary)
		{
			// first, write the key trees
			foreach (KeyTree kt in keyTree.SubKeys)
			{
				string folder = kt.Key.ToString();
				string toolbarFolder = String.Empty;
				string extraDescription = String.Empty;
						
				// Reverses the escaping done when reading: '\' becomes '/' again before the name
				// is XML-encoded.
				folder = folder.Replace("\\", "/");
				folder = folder.Replace("\\\\", "\\");
				folder = XmlEncoder.EncodeValue(folder);					
						
				foreach (KeyTree.Value value in kt.Values)
				{
					if (value.Name == "toolbarFolder" && SettingsConverter.ConvertToBool(value.Data))
					{
						toolbarFolder = " PERSONAL_TOOLBAR_FOLDER=\"true\" ID=\"NC:PersonalToolbarFolder\"";
					}
					if (value.Name == "extraDescription")
					{
						extraDescription = SettingsConverter.ConvertToString(value.Data);
					}
				}

				sw.WriteLine(String.Format("<DT><H3{0}>{1}</H3>", toolbarFolder, folder));
				if (extraDescription != null && extraDescription != string.Empty)
				{
					sw.WriteLine(c_extraDescription + extraDescription);
				}
						
				RecursivelyWriteBookmarks(sw, kt, pathDictionary);
			}
					
			sw.WriteLine(c_beginSubMenuGroup);

			// now write any bookmarks that may exist in the current keytree				
			foreach (KeyTree.Value value in keyTree.Values)
			{
				if (value.Name == "bookmark")
				{
					Bookmark bookmark = value.Data as Bookmark;
					String icon = string.Empty;
					if (bookmark.ShortcutUrl != null && bookmark.ShortcutUrl.Length > 0)
					{
						icon += " SHORTCUTURL=\"" + bookmark.ShortcutUrl + "\"";
					}
					if (bookmark.Icon != null && bookmark.Icon.Length > 0)
					{							
						icon += " ICON=\"data:image/x-icon;base64," + bookmark.Icon + "\"";
					}
					else if (bookmark.IconURL != null && bookmark.IconURL.Length > 0)
					{
						icon += " ICON=\"" + bookmark.IconURL + "\"";
					}
					if (bookmark.RssFeedURL != null && bookmark.RssFeedURL.Length > 0)
					{
						icon += " FEEDURL=\"" + bookmark.RssFeedURL + "\"";
					}
					if (bookmark.LoadInSidebar)
					{
						icon += " WEB_PANEL=\"true\"";
					}
					
					if (bookmark.FilePath.Length > 0)
					{
						// If the FilePath != String.Empty, the bookmark has a local file
						// path. We don't necessarily know, though, that the local file path
						// is the same one that we serialized earlier. If, for example, the
						// settings we serialized were on a different computer, the file
						// paths could be different on this computer.
							
						// Therefore, just get the actual local file path that exists on this
						// computer. pathDictionary will automatically find the new
						// path.

						string localFilePath = bookmark.FilePath;
						if (pathDictionary.TranslateFile(ref localFilePath))
						{
							// Convert the new local file path back into a FileUri
							localFilePath = localFilePath.Replace('\\', PathEx.DirectorySeparatorChar);
						}

						// If translation fails, the untranslated stored path is still turned into
						// the URL.
						bookmark.URL = FileUriConverter.ConvertLocalPathToFileUri(localFilePath);
					}
						
					sw.WriteLine(String.Format("<DT><A HREF=\"{0}\"{1}>{2}</A>", 
						bookmark.URL, icon, XmlEncoder.EncodeValue(bookmark.Description)));
						
					if (bookmark.ExtraDescription != null && bookmark.ExtraDescription.Length > 0)
					{
						sw.WriteLine(c_extraDescription +  bookmark.ExtraDescription);
					}	
				}
			}
					
			sw.WriteLine(c_endSubMenuGroup);				
		}

		/// <summary>
		/// A flag to tell whether the bookmarks.html file should be appended to in the event that
		/// Mozilla is open while this program is restoring settings. (If Mozilla is open while we exit,
		/// it will rewrite its settings and will overwrite all the settings that we just changed). Set this
		/// flag to true to tell this program to write settings along with Mozilla. Of course, this could
		/// create duplicate entries in the bookmark file.
		/// </summary>
		private static bool s_shouldAppendToBookmarks = false;
	}
} 
