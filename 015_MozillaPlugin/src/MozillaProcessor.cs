using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using BrowserLib;
using MailLib;
using SettingsPackageLib;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// The processor the Mozilla, Firefox and Thunderbird packages name. Each entry point hands the
	/// file of the setting's first location (bookmarks and cookies: its profile folder) to the class
	/// that reads or writes that profile file, and keeps what was read under the setting's element.
	/// </summary>
	public class MozillaProcessor : IProcessor
	{
		const string CardTable = "1:" + MorkMailSchema.AllCardsNamespace;

		static string FileOf(IPackageSetting setting) { return setting.Locations[0].File; }

		static string ProfileOf(IPackageSetting setting) { return PathEx.GetDirectoryName(FileOf(setting)); }

		static XmlElement Add(XmlElement parent, string name, string text)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(name);
			element.InnerText = text;
			return (XmlElement)parent.AppendChild(element);
		}

		static XmlElement Element(ProcessorExtractOptions options) { return Add(options.outputParent, options.setting.Name, null); }

		static void Save(XmlElement parent, object value)
		{
			XmlDocument doc = new XmlDocument();
			using (XmlWriter writer = doc.CreateNavigator().AppendChild())
				new XmlSerializer(value.GetType()).Serialize(writer, value);
			parent.AppendChild(parent.OwnerDocument.ImportNode(doc.DocumentElement, true));
		}

		static object Load(XmlElement parent, Type type, int index)
		{
			return new XmlSerializer(type).Deserialize(new XmlNodeReader(parent.SelectNodes("*")[index]));
		}

		public void BookmarksExtract(ProcessorExtractOptions options)
		{
			BookmarkFinderMozilla finder = new BookmarkFinderMozilla(options.pnp, ProfileOf(options.setting));
			finder.FindBookmarks();
			XmlElement element = Element(options);
			Save(element, finder.BookmarkFolders);
			Save(element, finder.Bookmarks);
		}

		/// <summary>The folders become a key tree by their paths, each holding its bookmarks.</summary>
		public object[] BookmarksInsert(ProcessorInsertOptions options)
		{
			Hashtable trees = new Hashtable();
			KeyTree root = new KeyTree("/");
			trees["/"] = root;
			foreach (BookmarkFolder folder in (BookmarkFolder[])Load(options.theValues, typeof(BookmarkFolder[]), 0))
			{
				KeyTree tree = Folder(trees, folder.FolderPath);
				tree.AddValue("toolbarFolder", folder.ToolbarFolder);
				tree.AddValue("extraDescription", folder.ExtraDescription);
			}
			foreach (Bookmark bookmark in (Bookmark[])Load(options.theValues, typeof(Bookmark[]), 1))
				Folder(trees, bookmark.Folder).AddValue("bookmark", bookmark);
			new BookmarkFinderMozilla(options.pnp, ProfileOf(options.setting)).InsertBookmarks(root, options.pathDictionary);
			return null;
		}

		static KeyTree Folder(Hashtable trees, string path)
		{
			KeyTree tree = (KeyTree)trees[path];
			if (tree == null)
			{
				int cut = path.LastIndexOf('/');
				trees[path] = tree = Folder(trees, cut == 0 ? "/" : path.Substring(0, cut)).AddSubKey(path.Substring(cut + 1));
			}
			return tree;
		}

		public void CookiesExtract(ProcessorExtractOptions options)
		{
			CookieFinderMozilla finder = new CookieFinderMozilla(ProfileOf(options.setting));
			finder.FindCookies();
			XmlElement element = Element(options);
			foreach (Cookie cookie in finder.Cookies)
			{
				XmlElement c = Add(element, "Cookie", null);
				Add(c, "Site", cookie.Site);
				Add(c, "Path", cookie.Path);
				Add(c, "CookieName", HttpUtility.UrlEncode(cookie.VariableName));
				Add(c, "Value", cookie.VariableValue);
				Add(c, "Secure", cookie.Secure ? "true" : "false");
				Add(c, "DomainWide", cookie.DomainWide ? "true" : "false");
				Add(c, "Expiration", cookie.Expiration.ToString("s", CultureInfo.InvariantCulture));
			}
		}

		/// <summary>The target's own cookies are kept beside the stored ones.</summary>
		public object[] CookiesInsert(ProcessorInsertOptions options)
		{
			CookieFinderMozilla finder = new CookieFinderMozilla(ProfileOf(options.setting));
			finder.FindCookies();
			finder.InsertCookies(options.theValues);
			return null;
		}

		public void HistoryExtract(ProcessorExtractOptions options)
		{
			MozillaHistoryFile history = new MozillaHistoryFile(FileOf(options.setting));
			history.OpenRead();
			history.Read();
			Save(Element(options), history.HistoryItems);
		}

		public object[] HistoryInsert(ProcessorInsertOptions options)
		{
			MozillaHistoryFile history = new MozillaHistoryFile(FileOf(options.setting));
			foreach (MozillaHistoryFile.HistoryItem item in (MozillaHistoryFile.HistoryItem[])Load(options.theValues, typeof(MozillaHistoryFile.HistoryItem[]), 0))
				history.AddHistoryItem(item.url, item.addToLocationBar);
			history.OpenWrite();
			history.Write();
			return null;
		}

		public void FolderSummaryExtract(ProcessorExtractOptions options)
		{
			MozillaFolderSummaryFile file = new MozillaFolderSummaryFile(FileOf(options.setting));
			file.Read();
			MozillaFolderSummary[] summaries = new MozillaFolderSummary[file.Summaries.Count];
			file.Summaries.Values.CopyTo(summaries, 0);
			Save(Element(options), summaries);
		}

		/// <summary>Each folder's file path is translated to where its folder lands here.</summary>
		public object[] FolderSummaryInsert(ProcessorInsertOptions options)
		{
			MozillaFolderSummaryFile file = new MozillaFolderSummaryFile(FileOf(options.setting));
			foreach (MozillaFolderSummary summary in (MozillaFolderSummary[])Load(options.theValues, typeof(MozillaFolderSummary[]), 0))
			{
				string path = summary.FilePath;
				options.pathDictionary.TranslateFile(ref path);
				summary.FilePath = path;
				file.Summaries[path] = summary;
			}
			file.Write();
			return null;
		}

		/// <summary>The cards table of a Mork address book, one Row element of named cells a row.</summary>
		public void AddressBookExtract(ProcessorExtractOptions options)
		{
			MorkFile mork = new MorkFile(FileOf(options.setting));
			mork.OpenRead();
			mork.Read();
			mork.ApplyUpdates();
			XmlElement element = Element(options);
			Hashtable rows = (Hashtable)mork.Tables[CardTable];
			if (rows == null)
				return;
			foreach (string id in rows.Keys)
			{
				XmlElement row = Add(element, "Row", null);
				row.SetAttribute("Id", id);
				foreach (DictionaryEntry cell in (Hashtable)rows[id])
					Add(row, "Cell", (string)cell.Value).SetAttribute("Name", (string)cell.Key);
			}
		}

		/// <summary>
		/// Writes the rows back with the address book schema's column ids (other columns get ids
		/// after them); a row id's scope name goes back to its column reference.
		/// </summary>
		public object[] AddressBookInsert(ProcessorInsertOptions options)
		{
			MorkFile mork = new MorkFile(FileOf(options.setting));
			foreach (FieldInfo id in typeof(MorkMailSchema).GetFields())
			{
				string name = id.Name.Substring(0, Math.Max(0, id.Name.Length - 2));
				FieldInfo column = typeof(MorkMailSchema).GetField(name) ?? typeof(MorkMailSchema).GetField(name + "Namespace");
				if (id.Name.EndsWith("Id") && id.FieldType == typeof(string) && column != null)
					mork.ColumnDictionary[(string)id.GetValue(null)] = (string)column.GetValue(null);
			}
			int nextColumn = MorkMailSchema.Address1Id, nextAtom = 0x80;
			Hashtable rows = new Hashtable();
			foreach (XmlElement rowElement in options.theValues.SelectNodes("Row"))
			{
				string[] rowId = rowElement.GetAttribute("Id").Split(new char[] { ':' }, 2);
				Hashtable row = new Hashtable();
				rows[rowId.Length == 1 ? rowId[0] : rowId[0] + ":" + Oid.Lookup(rowId[1], mork.ColumnDictionary)] = row;
				foreach (XmlElement cell in rowElement.SelectNodes("Cell"))
				{
					string column = Oid.Lookup(cell.GetAttribute("Name"), mork.ColumnDictionary);
					if (column == string.Empty)
						mork.ColumnDictionary[(nextColumn++).ToString("X", CultureInfo.InvariantCulture)] = cell.GetAttribute("Name");
					column = Oid.Lookup(cell.GetAttribute("Name"), mork.ColumnDictionary);
					string atom = cell.InnerText == string.Empty ? string.Empty : Oid.Lookup(cell.InnerText, mork.AtomDictionary);
					if (atom == string.Empty && cell.InnerText != string.Empty)
					{
						mork.AtomDictionary[(nextAtom).ToString("X", CultureInfo.InvariantCulture)] = cell.InnerText;
						atom = Oid.GetReferenceString((nextAtom++).ToString("X", CultureInfo.InvariantCulture));
					}
					row[column] = atom;
				}
			}
			string table = "1:" + Oid.GetReferenceString(MorkMailSchema.AllCardsId);
			mork.Tables[table] = rows;
			mork.TableKindScope = MorkMailSchema.PersonalAddressBookNamespace;
			mork.TableKinds[table] = "c";
			mork.RowScopes[table] = "9";
			mork.OpenWrite();
			mork.Write();
			return null;
		}

		public void MessageFiltersExtract(ProcessorExtractOptions options)
		{
			MsgFilter[] filters = new MozillaMessageFilterFile().ReadMessageFilters(FileOf(options.setting));
			if (filters != null)
				MsgFilter.SaveXML(filters, Element(options));
		}

		public object[] MessageFiltersInsert(ProcessorInsertOptions options)
		{
			Directory.CreateDirectory(PathEx.GetDirectoryName(FileOf(options.setting)));
			new MozillaMessageFilterFile().WriteMessageFilters(MsgFilter.LoadXML((XmlElement)options.theValues.SelectSingleNode("Filters")), FileOf(options.setting));
			return null;
		}
	}
}
