/*
 * Holds the fields of one folder row from a mork folder summary file as mutable properties, with
 * strings defaulting to empty and numbers to zero. MozillaFolderSummaryFile.Read fills an instance
 * from a table row, parsing numeric columns from hex text. Its Write turns each property back into
 * an atom and formats numbers as uppercase hex.
 */
using System;

namespace MozillaPlugin
{
	/// <summary>
	/// Summary class for mozilla folderfiles
	/// </summary>
	public class MozillaFolderSummary
	{
		string charSet = String.Empty;
		public string CharSet
		{
			get 
			{
				return charSet;
			}
			set 
			{
				charSet = value;
			}
		}

		string folderName = String.Empty;
		public string FolderName
		{
			get 
			{
				return folderName;
			}
			set 
			{
				folderName = value;
			}
		}

		int boxFlags = 0;
		public int BoxFlags
		{
			get 
			{
				return boxFlags;
			}
			set 
			{
				boxFlags = value;
			}
		}

		string hierDelim = String.Empty;
		public string HierDelim
		{
			get 
			{
				return hierDelim;
			}
			set 
			{
				hierDelim = value;
			}
		}

		string onlineName = String.Empty;
		public string OnlineName
		{
			get 
			{
				return onlineName;
			}
			set 
			{
				onlineName = value;
			}
		}

		int aclFlags = 0;
		public int AclFlags
		{
			get 
			{
				return aclFlags;
			}
			set 
			{
				aclFlags = value;
			}
		}

		string filePath = String.Empty;
		public string FilePath
		{
			get 
			{
				return filePath;
			}
			set 
			{
				filePath = value;
			}
		}

		/// <summary>
		/// Read narrows the parsed number to int with a cast, unlike the long counters below, and
		/// Write formats it as uppercase hex, so 255 becomes "FF".
		/// </summary>
		int flags = 0;
		public int Flags
		{
			get 
			{
				return flags;
			}
			set 
			{
				flags = value;
			}
		}

		/// <summary>
		/// A count of 0 is written as "0", which matches a preset atom in the writer and so reuses
		/// its key instead of taking a new one.
		/// </summary>
		long totalMsgs = 0;
		public long TotalMsgs
		{
			get 
			{
				return totalMsgs;
			}
			set 
			{
				totalMsgs = value;
			}
		}

		long totalUnreadMsgs = 0;
		public long TotalUnreadMsgs
		{
			get 
			{
				return totalUnreadMsgs;
			}
			set 
			{
				totalUnreadMsgs = value;
			}
		}

		long pendingUnreadMsgs = 0;
		public long PendingUnreadMsgs
		{
			get 
			{
				return pendingUnreadMsgs;
			}
			set 
			{
				pendingUnreadMsgs = value;
			}
		}

		long pendingMsgs = 0;
		public long PendingMsgs
		{
			get 
			{
				return pendingMsgs;
			}
			set 
			{
				pendingMsgs = value;
			}
		}

		long expungedBytes = 0;
		public long ExpungedBytes
		{
			get 
			{
				return expungedBytes;
			}
			set 
			{
				expungedBytes = value;
			}
		}

		long folderSize = 0;
		public long FolderSize
		{
			get 
			{
				return folderSize;
			}
			set 
			{
				folderSize = value;
			}
		}
	}
}
