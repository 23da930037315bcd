using System;
using System.Collections;
using Progression;

namespace BrowserLib
{
	/// <summary>
	/// One bookmark: where it points and how it is shown; Folder is the path of the folder holding it.
	/// </summary>
	public class Bookmark
	{
		public string URL = string.Empty, FilePath = string.Empty, Description = string.Empty, Folder = "/";
		public string RssFeedURL = string.Empty, ShortcutUrl = string.Empty, Icon = string.Empty, IconURL = string.Empty;
		public string ExtraDescription = string.Empty;
		public bool LoadInSidebar;
	}

	/// <summary>
	/// One bookmark folder by its path ("/" is the root, "/A/B" a folder B inside A).
	/// </summary>
	public class BookmarkFolder
	{
		public string FolderPath = "/", ExtraDescription = string.Empty;
		public bool ToolbarFolder;
	}

	/// <summary>
	/// Gathers a browser's bookmarks and folders; an item handed in again is kept once.
	/// </summary>
	public abstract class BookmarkFinder
	{
		private ArrayList m_paths = new ArrayList(), m_folders = new ArrayList(), m_bookmarks = new ArrayList();

		protected BookmarkFinder(PlatformNeutralPackage pnp)
		{
		}

		public abstract void FindBookmarks();

		public string[] BookmarkFolderPaths { get { return (string[])m_paths.ToArray(typeof(string)); } }
		public BookmarkFolder[] BookmarkFolders { get { return (BookmarkFolder[])m_folders.ToArray(typeof(BookmarkFolder)); } }
		public Bookmark[] Bookmarks { get { return (Bookmark[])m_bookmarks.ToArray(typeof(Bookmark)); } }

		protected void AddBookmarkFolderPath(string path) { m_paths.Add(path); }
		protected void AddBookmarkFolder(BookmarkFolder folder) { if (!m_folders.Contains(folder)) m_folders.Add(folder); }
		protected void AddBookmark(Bookmark bookmark) { if (!m_bookmarks.Contains(bookmark)) m_bookmarks.Add(bookmark); }
	}

	/// <summary>
	/// One cookie of a site.
	/// </summary>
	public class Cookie
	{
		public string Site = string.Empty, Path = string.Empty, VariableName = string.Empty, VariableValue = string.Empty;
		public bool Secure, DomainWide;
		public DateTime Expiration = DateTime.MaxValue;
	}

	/// <summary>
	/// Gathers a browser's cookies.
	/// </summary>
	public abstract class CookieFinder
	{
		private ArrayList m_cookies = new ArrayList();

		public abstract void FindCookies();

		public Cookie[] Cookies { get { return (Cookie[])m_cookies.ToArray(typeof(Cookie)); } }

		protected void AddCookie(Cookie cookie) { m_cookies.Add(cookie); }
	}
}
