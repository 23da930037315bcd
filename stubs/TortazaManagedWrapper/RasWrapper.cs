// Stands in for TortazaManagedWrapper's RasWrapper and Initializer (a native wrapper over rasapi32.dll's
// RasEnumEntries, RasGetEntryProperties and RasSetEntryProperties). It reads and writes the phonebook file
// itself: a rasphone.pbk INI file with one [section] per entry, through Tortaza's Ini classes. Keys are
// rasphone.pbk's where it has one for the field, else the field's name; the first PhoneNumber line is the
// local number and further PhoneNumber lines are the alternates. A null phonebook is the system one.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Tortaza;

namespace TortazaManagedWrapper
{
	public sealed class Initializer
	{
		static int s_count;

		private Initializer()
		{
		}

		public static void Initialize()
		{
			s_count++;
		}

		public static void Uninitialize()
		{
			if(s_count > 0)
				s_count--;
		}

		internal static void Check()
		{
			if(s_count == 0)
				throw new InvalidOperationException("TortazaManagedWrapper is not initialized");
		}
	}

	public class RasWrapper
	{
		const string PhoneNumber = "PhoneNumber";
		const int ERROR_CANNOT_FIND_PHONEBOOK_ENTRY = 623;

		// field, key
		static readonly string[] Keys = {
			"dwfOptions", "Options", "dwCountryID", "CountryID", "dwCountryCode", "CountryCode", "szAreaCode", "AreaCode",
			"ipaddr", "IpAddress", "ipaddrDns", "IpDnsAddress", "ipaddrDnsAlt", "IpDns2Address",
			"ipaddrWins", "IpWinsAddress", "ipaddrWinsAlt", "IpWins2Address", "dwFrameSize", "IpFrameSize",
			"dwfNetProtocols", "NetProtocols", "dwFramingProtocol", "FramingProtocol", "szScript", "Script",
			"szAutodialDll", "AutodialDll", "szAutodialFunc", "AutodialFunc", "szDeviceType", "DeviceType",
			"szDeviceName", "Device", "szX25PadType", "X25Pad", "szX25Address", "X25Address",
			"szX25Facilities", "X25Facilities", "szX25UserData", "X25UserData", "dwChannels", "Channels",
			"dwSubEntries", "SubEntries", "dwDialMode", "DialMode", "dwDialExtraPercent", "DialPercent",
			"dwDialExtraSampleSeconds", "DialSeconds", "dwHangUpExtraPercent", "HangUpPercent",
			"dwHangUpExtraSampleSeconds", "HangUpSeconds", "dwIdleDisconnectSeconds", "IdleDisconnectSeconds",
			"dwType", "Type", "dwEncryptionType", "EncryptionType", "dwCustomAuthKey", "CustomAuthKey", "guidId", "Guid",
			"szCustomDialDll", "CustomDialDll", "dwVpnStrategy", "VpnStrategy", "dwfOptions2", "Options2",
			"dwfOptions3", "Options3", "szDnsSuffix", "IpDnsSuffix", "dwTcpWindowSize", "TcpWindowSize",
			"szPrerequisitePbk", "PrerequisitePbk", "szPrerequisiteEntry", "PrerequisiteEntry",
			"dwRedialCount", "RedialAttempts", "dwRedialPause", "RedialSeconds" };

		public string[] GetRasEntryNames(string phonebookPath)
		{
			Initializer.Check();
			ArrayList names = new ArrayList();
			string path = PhonebookFile(phonebookPath);
			if(File.Exists(path))
			{
				foreach(DictionaryEntry section in new IniDocument(path).Sections)
				{
					if(((string)section.Key).Length != 0)
						names.Add(section.Key);
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// The entry as a RasEntryXP; throws when the phonebook has no such entry.
		/// </summary>
		public RasEntry GetRasEntryProperties(string phonebookPath, string entryName)
		{
			Initializer.Check();
			string path = PhonebookFile(phonebookPath);
			IniSection section = File.Exists(path) && entryName.Length != 0 ? new IniDocument(path).Sections[entryName] : null;
			if(section == null)
				throw new Win32Exception(ERROR_CANNOT_FIND_PHONEBOOK_ENTRY, "The phonebook entry " + entryName + " does not exist");
			RasEntryXP entry = new RasEntryXP();
			for(int i = 0; i < section.ItemCount; i++)
			{
				IniItem item = section.GetItem(i);
				if(item.Value == null)
					continue;
				if(string.Compare(item.Name, PhoneNumber, StringComparison.OrdinalIgnoreCase) == 0)
				{
					if(entry.szLocalPhoneNumber == null)
						entry.szLocalPhoneNumber = item.Value;
					else
						entry.alternatePhoneNumbers.Add(item.Value);
					continue;
				}
				int index = KeyIndex(item.Name);
				if(index >= 0)
					SetField(entry, typeof(RasEntryXP).GetField(Keys[index - 1]), item.Value);
			}
			return entry;
		}

		/// <summary>
		/// Writes the entry's fields over those of the entry of that name (created if missing); lines the
		/// fields do not cover are kept.
		/// </summary>
		public void SetRasEntryProperties(string phonebookPath, string entryName, RasEntry entry)
		{
			Initializer.Check();
			if(entryName == null || entryName.Trim().Length == 0 || entryName.IndexOfAny(new char[] { '[', ']', '\r', '\n' }) >= 0)
				throw new ArgumentException("Invalid phonebook entry name: " + entryName);
			string path = PhonebookFile(phonebookPath);
			if(!File.Exists(path))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, string.Empty);
			}
			IniDocument doc = new IniDocument(path);
			IniSection old = doc.Sections[entryName];
			IniSection section = new IniSection(entryName);
			for(int i = 0; old != null && i < old.ItemCount; i++)
			{
				IniItem item = old.GetItem(i);
				if(item.Value == null || (KeyIndex(item.Name) < 0 && string.Compare(item.Name, PhoneNumber, StringComparison.OrdinalIgnoreCase) != 0))
					section.AddItem(item);
			}
			for(int i = 0; i < Keys.Length; i += 2)
			{
				FieldInfo field = entry.GetType().GetField(Keys[i]);
				object value = field == null ? null : field.GetValue(entry);
				if(value != null)
					section.AddItem(new IniItem(Keys[i + 1], value.ToString()));
			}
			RasEntry9x entry9x = entry as RasEntry9x;
			if(entry9x != null && entry9x.szLocalPhoneNumber != null)
			{
				section.AddItem(new IniItem(PhoneNumber, entry9x.szLocalPhoneNumber));
				foreach(string alternate in entry9x.alternatePhoneNumbers)
					section.AddItem(new IniItem(PhoneNumber, alternate));
			}
			doc.Sections.Add(section);
			doc.Save(path);
		}

		static string PhonebookFile(string phonebookPath)
		{
			if(phonebookPath == null)
				phonebookPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					@"Microsoft\Network\Connections\Pbk\rasphone.pbk");
			return Path.DirectorySeparatorChar == '\\' ? phonebookPath : phonebookPath.Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// The position of the key's name in Keys, or -1.
		/// </summary>
		static int KeyIndex(string key)
		{
			for(int i = 1; i < Keys.Length; i += 2)
			{
				if(string.Compare(Keys[i], key, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			}
			return -1;
		}

		static void SetField(RasEntry entry, FieldInfo field, string text)
		{
			if(field.FieldType == typeof(string))
				field.SetValue(entry, text);
			else if(field.FieldType == typeof(uint))
			{
				uint number;
				if(uint.TryParse(text, out number))
					field.SetValue(entry, number);
			}
			else
			{
				string[] parts = text.Split('.');
				byte a, b, c, d;
				if(parts.Length == 4 && byte.TryParse(parts[0], out a) && byte.TryParse(parts[1], out b)
				   && byte.TryParse(parts[2], out c) && byte.TryParse(parts[3], out d))
					field.SetValue(entry, new RasIpAddr(a, b, c, d));
			}
		}
	}
}
