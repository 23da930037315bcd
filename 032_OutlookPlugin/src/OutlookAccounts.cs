using Outlook;

namespace OutlookPlugin
{
	/// <summary>
	/// Outlook's MAPI session, and the kind of store a folder lives in, told by the provider DLL named
	/// in the store's wrapped entry id (mspst.dll: personal folders a POP account delivers to;
	/// emsmdb.dll: an Exchange mailbox).
	/// </summary>
	public class OutlookAccounts
	{
		public enum MAPIFolderType { Unknown, POP, Exchange }

		static NameSpace s_nameSpace;

		public static NameSpace OutlookNameSpace
		{
			get
			{
				if (s_nameSpace == null)
				{
					s_nameSpace = new Application().GetNamespace("MAPI");
				}
				return s_nameSpace;
			}
		}

		public static MAPIFolderType DetermineMAPIFolderType(string entryID)
		{
			string storeID = OutlookNameSpace.GetFolderFromID(entryID).StoreID;
			// flags (4 bytes), store wrap MAPIUID (16), version and flag (2), then the DLL name ending in 0
			System.Text.StringBuilder dll = new System.Text.StringBuilder();
			for (int i = 44; i + 1 < storeID.Length && storeID.Substring(i, 2) != "00"; i += 2)
			{
				dll.Append((char)System.Convert.ToByte(storeID.Substring(i, 2), 16));
			}
			switch (dll.ToString().ToLowerInvariant())
			{
				case "mspst.dll":
					return MAPIFolderType.POP;
				case "emsmdb.dll":
					return MAPIFolderType.Exchange;
				default:
					return MAPIFolderType.Unknown;
			}
		}
	}
}
