/*
 * Holds the string names of the folder summary columns, each paired with a short id through a
 * field of the same name plus Id, and the table's row scope and table kind strings with their ids.
 * The class only groups static values.
 */
using System;

namespace MozillaPlugin
{
	public class MorkFolderSummarySchema
	{
		/// <summary>
		/// The constructor is private, so the class is never instantiated and its members are
		/// reached only through the type name.
		/// </summary>
		private MorkFolderSummarySchema()
		{
		}

		public static string CharSet = "charset";
		public static string FolderName = "folderName";
		public static string OnlineName = "onlineName";
		/// <summary>
		/// FilePath is the one name field whose value, "key", does not match its field name.
		/// Lookups by column name must use "key".
		/// </summary>
		public static string FilePath = "key";
		public static string Flags = "flags";
		public static string TotalMsgs = "totalMsgs";
		public static string TotalUnreadMsgs = "totalUnreadMsgs";
		public static string PendingUnreadMsgs = "pendingUnreadMsgs";
		public static string PendingMsgs = "pendingMsgs";
		public static string ExpungedBytes = "expungedBytes";
		public static string FolderSize = "folderSize";

		/// <summary>
		/// The ids are not listed in the same order as the names above. Pair each one by field
		/// name, so FilePathId goes with FilePath, not by position.
		/// </summary>
		public static string CharSetId = "8A";
		public static string FolderNameId = "8B";
		public static string OnlineNameId = "8D";
		public static string FilePathId = "82";
		public static string FlagsId = "83";
		public static string TotalMsgsId = "84";
		public static string TotalUnreadMsgsId = "85";
		public static string PendingUnreadMsgsId = "86";
		public static string PendingMsgsId = "87";
		public static string ExpungedBytesId = "88";
		public static string FolderSizeId = "89";

		public static string FolderSummaryTable = "ns:msg:db:row:scope:folders:all";
		public static string TableKindFolders = "ns:msg:db:table:kind:folders";

		public static string FolderSummaryTableId = "80";
		public static string TableKindFoldersId = "81";
	}
}
