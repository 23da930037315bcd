using System;
using System.Collections;
using Tortaza;
using SettingsPackageLib;
using System.Drawing.Design;

namespace AIMPlugin
{
	/// <summary>
	/// A place to perform advanced storage options such as converting options to function parameters or functions calls.
	/// </summary>
	public class AIMTransform : ITransform
	{
		#region Constants
		private const string AIMSoundEnvironmentVariable = "$APPSOUNDSDIR$";
		#endregion
		/// <summary>
		/// Constructor
		/// </summary>
		public AIMTransform()
		{
		}

		#region Away Messages
		/// <summary>
		/// Performs away message organizer extraction
		/// </summary>
		/// <returns>The AwayMessageOrganizer object for the away message.</returns>
		public object AwayMessageValueNameExtract(TransformOptions options)
		{
			KeyTree awayMessageBoard = options.theValue as KeyTree;
			KeyTree organizer = null;
			bool foundMessage = false;

			if(awayMessageBoard != null)
			{
				organizer = new KeyTree("key");

				CaseInsensitiveString defaultAwayMessage = (CaseInsensitiveString)"Default Away Message";
				CaseInsensitiveString playingGameMessage = (CaseInsensitiveString)"Playing Game";

				foreach(KeyTree.Value awayMessage in awayMessageBoard.Values)
				{
					string theMessage = SettingsConverter.ConvertToString(awayMessage.Data);
					// IndexOf returns -1 when "<title>" is absent, so start becomes 6 and
					// Substring reads from the wrong place or throws if the message is shorter.
					// Every value is assumed to contain both tags.
					int start = theMessage.IndexOf("<title>") + 7;
					int stop = theMessage.IndexOf("</title>");
					int length = stop - start;
					string title = theMessage.Substring(start, length);

					// The two built-in messages are left out of the organizer, so a board holding
					// only those yields null rather than an empty tree.
					if((CaseInsensitiveString)title != defaultAwayMessage && (CaseInsensitiveString)title != playingGameMessage)
					{
						organizer.AddValue(title, awayMessage.Name);
						foundMessage = true;
					}
				}
			}

			if(foundMessage)
			{
				return organizer;
			}

			return null;
		}

		/// <summary>
		/// Performs away message organizer insertion
		/// </summary>
		/// <returns> The away message board object.</returns>
		public object AwayMessageValueNameInsert(TransformOptions options)
		{
			KeyTree organizer = options.theValue as KeyTree;
			KeyTree awayMessageBoard = null;

			if(organizer != null)
			{
				awayMessageBoard = new KeyTree(organizer.Key);

				foreach(KeyTree subKey in organizer.SubKeys)
				{
					// Subkey names are used as both the value name and the data.
					awayMessageBoard.AddValue(subKey.Key, subKey.Key);
				}

				foreach(KeyTree.Value value in organizer.Values)
				{
					// Here the data text becomes the value name, so the name and data pairs are
					// swapped back from how extraction stored them.
					awayMessageBoard.AddValue(SettingsConverter.ConvertToString(value.Data), value.Data);
				}
			}

			return awayMessageBoard;
		}

		/// <summary>
		/// Performs away message title extraction
		/// </summary>
		/// <returns> The title of the away message</returns>
		public object AwayMessageTitleExtract(TransformOptions options)
		{
			string awayMessage = SettingsConverter.ConvertToString(options.theValue);
			int start = awayMessage.IndexOf("<title>") + 7;
			int stop = awayMessage.IndexOf("</title>");
			int length = stop - start;

			string title = awayMessage.Substring(start, length);

			return title;
		}

		/// <summary>
		/// Performs away message title insertion (returns null as the title is restored together with the away message itself)
		/// </summary>
		/// <returns> null always </returns>
		public object AwayMessageTitleInsert(TransformOptions options)
		{
			return null;
		}
		#endregion

		#region Sounds
		/// <summary>
		/// Performs sound file directory extraction
		/// </summary>
		/// <returns>The sound file directory</returns>
		public object AIMSoundFileDirectoryExtract(TransformOptions options)
		{
			string sameSoundDirectory = SettingsConverter.ConvertToString(options.theValue);

			// The placeholder means the sounds live in the application folder, so it is resolved
			// to that folder's "Sounds" subdirectory.
			if(sameSoundDirectory == AIMSoundEnvironmentVariable)
			{
				sameSoundDirectory = PathEx.Combine(options.variables.GetSymbol("application"), "Sounds");
			}
			else
			{
				// A trailing separator is dropped so "C:\Sounds\" and "C:\Sounds" extract to the
				// same path. An empty string has index -1 and is left unchanged.
				int lastCharIndex = sameSoundDirectory.Length - 1;

				if(lastCharIndex >= 0 && sameSoundDirectory[lastCharIndex] == PathEx.DirectorySeparatorChar)
				{
					sameSoundDirectory = sameSoundDirectory.Remove(lastCharIndex, 1);
				}
			}

			return sameSoundDirectory;
		}

		/// <summary>
		/// Performs sound file directory insertion
		/// </summary>
		/// <returns>The sound file directory</returns>
		public object AIMSoundFileDirectoryInsert(TransformOptions options)
		{
			return options.theValue;
		}
		#endregion

		#region Split Comma List
		/// <summary>
		/// Performs a split comma list extraction
		/// </summary>
		/// <returns>A <see cref="KeyTree"/> of strings extracted from the comma seperated list.</returns>
		public object SplitCommaListExtract(TransformOptions options)
		{
			string commaString = SettingsConverter.ConvertToString(options.theValue);
			// The stored list ends with a comma, so it is trimmed first to avoid an empty final
			// entry. For "a,b," the result is subkeys "a" and "b". An empty string still yields
			// one subkey with an empty name.
			string commaDeString = commaString.TrimEnd(',');
			string[] values = commaDeString.Split(',');
			KeyTree commaList = new KeyTree("Accounts");

			foreach(string value in values)
			{
				commaList.AddSubKey(value);
			}

			return commaList;
		}

		/// <summary>
		/// Performs a split comma list insert.
		/// </summary>
		/// <returns>A comma seperated string of the <see cref="KeyTree"/> Subkeys</returns>
		public object SplitCommaListInsert(TransformOptions options)
		{
			KeyTree parent = options.theValue as KeyTree;
			if(parent != null)
			{
				RegistryKeyEx aimKey = RegistryEx.CurrentUser.CreateSubKey(@"Software\America Online\AIM6");
				string userList = (string)aimKey.GetValue("UserList", string.Empty);
				// An empty or missing UserList splits into a single empty entry, which is harmless
				// for the search.
				ArrayList accountList = new ArrayList(userList.Split(','));
				accountList.Sort();

				foreach(KeyTree account in parent.SubKeys)
				{
					// BinarySearch is only valid because accountList was sorted above. A negative
					// result means the account is not yet in the stored list.
					if(accountList.BinarySearch(account.Key) < 0)
					{
						// Each new name is appended with a trailing comma, e.g. "a,b," plus
						// account "c" gives "a,b,c,". The sorted copy is not updated, so a
						// duplicate subkey in parent is appended twice.
						userList += account.Key + ',';
					}
				}

				aimKey.SetValue("UserList", userList);
				aimKey.Close();
			}
			return options.theValue;
		}
		#endregion

		#region AppStartsDisconnected
		/// <summary>
		/// Performs the start disconnected extraction
		/// </summary>
		/// <returns>A <see cref="bool"/> that is true when triton is to start disconnected appended with /HIDEBL.</returns>
		public object AppStartsDisconnectedTritonExtract(TransformOptions options)
		{
			string arguments = SettingsConverter.ConvertToString(options.theValue);

			// The match is case-sensitive, so "/hidebl" is not detected.
			return arguments.IndexOf("/HIDEBL") >= 0;
		}

		/// <summary>
		/// Performs the start disconnected insertion
		/// </summary>
		/// <returns>null always</returns>
		public object AppStartsDisconnectedTritonInsert(TransformOptions options)
		{
			return null;
		}
		#endregion
	}
}
