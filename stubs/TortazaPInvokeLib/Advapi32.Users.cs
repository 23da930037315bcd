// Stands in for advapi32.dll's registry functions (RegOpenKeyEx ... RegLoadKey, RegOverridePredefKey) over Mono's registry,
// and for LookupAccountName/LookupAccountSid over the account database in Accounts.Users.cs.
// A handle names a key by its full path; a loaded hive lives under HKEY_USERS while loaded, and which file it came from is
// kept under HKLM\Software\TortazaPInvokeStandIn\Hives, so another process can unload it.
// Hive files hold <Key Name><Value Name Type>base64 data</Value></Key> (the layout Users' RegistryHive.Save writes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Tortaza.PInvoke
{
	public static partial class Advapi32
	{
		const int ERROR_SUCCESS = 0;
		const int ERROR_FILE_NOT_FOUND = 2;
		const int ERROR_INVALID_HANDLE = 6;
		const int ERROR_SHARING_VIOLATION = 32;
		const int ERROR_MORE_DATA = 234;
		const int ERROR_BADDB = 1009;
		const int ERROR_INSUFFICIENT_BUFFER = 122;
		const uint HKEY_FIRST = 0x80000000;
		const string HivesPath = StandInRegistry.RootPath + @"\Hives";

		static readonly string[] s_rootNames = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS",
		                                          "HKEY_PERFORMANCE_DATA", "HKEY_CURRENT_CONFIG", "HKEY_DYN_DATA" };
		static readonly Dictionary<uint, string> s_handles = new Dictionary<uint, string>();
		static readonly Dictionary<uint, object> s_overridden = new Dictionary<uint, object>();
		static uint s_nextHandle = 0x1000;

		static RegistryKey Root(int index)
		{
			switch (index)
			{
				case 0: return Registry.ClassesRoot;
				case 1: return Registry.CurrentUser;
				case 2: return Registry.LocalMachine;
				case 3: return Registry.Users;
				case 4: return Registry.PerformanceData;
				case 5: return Registry.CurrentConfig;
				default: return Registry.DynData;
			}
		}

		static string NameOf(uint hKey)
		{
			if (hKey >= HKEY_FIRST && hKey - HKEY_FIRST < s_rootNames.Length)
			{
				return s_rootNames[hKey - HKEY_FIRST];
			}
			lock (s_handles)
			{
				string name;
				return s_handles.TryGetValue(hKey, out name) ? name : null;
			}
		}

		/// <summary>Opens (or creates) a key by full name; the caller closes it unless it is a root.</summary>
		static RegistryKey OpenByName(string fullName, bool create, out bool isRoot)
		{
			string[] parts = fullName.Split(new[] { '\\' }, 2);
			int index = Array.FindIndex(s_rootNames, n => string.Equals(n, parts[0], StringComparison.OrdinalIgnoreCase));
			isRoot = parts.Length == 1 || parts[1].Trim('\\').Length == 0;
			if (index < 0)
			{
				return null;
			}
			RegistryKey root = Root(index);
			if (isRoot)
			{
				return root;
			}
			return create ? root.CreateSubKey(parts[1]) : root.OpenSubKey(parts[1], true);
		}

		static int WithKey(uint hKey, Func<RegistryKey, int> action)
		{
			string name = NameOf(hKey);
			bool isRoot = false;
			RegistryKey key = name == null ? null : OpenByName(name, false, out isRoot);
			if (key == null)
			{
				return ERROR_INVALID_HANDLE;
			}
			try
			{
				return action(key);
			}
			finally
			{
				// Flushed, not closed: closing a key on Mono invalidates every other open RegistryKey of the same path.
				key.Flush();
			}
		}

		/// <summary>hKey 0 takes lpSubKey as a full name from the root (how the RegistryKeyEx handle of an open key is had).</summary>
		public static int RegOpenKeyEx(uint hKey, string lpSubKey, uint ulOptions, uint samDesired, ref uint phkResult)
		{
			// ulOptions and samDesired are ignored and every key opens writable, where Windows
			// grants only the access asked for.
			return OpenHandle(hKey, lpSubKey, false, out phkResult);
		}

		public static int RegCreateKeyEx(uint hKey, string lpSubKey, uint Reserved, IntPtr lpClass, uint dwOptions, uint samDesired,
		                                 IntPtr lpSecurityAttributes, out uint phkResult, out uint lpdwDisposition)
		{
			// This always reports a newly created key, even when the key already existed; Windows
			// reports an opened existing key then.
			lpdwDisposition = 1;
			return OpenHandle(hKey, lpSubKey, true, out phkResult);
		}

		static int OpenHandle(uint hKey, string subKey, bool create, out uint result)
		{
			result = 0;
			string name = hKey == 0 ? subKey : NameOf(hKey);
			if (name == null)
			{
				return ERROR_INVALID_HANDLE;
			}
			if (hKey != 0 && !string.IsNullOrEmpty(subKey))
			{
				name = name + "\\" + subKey.Trim('\\');
			}
			bool isRoot;
			RegistryKey key = OpenByName(name, create, out isRoot);
			if (key == null)
			{
				return ERROR_FILE_NOT_FOUND;
			}
			if (isRoot)
			{
				result = HKEY_FIRST + (uint)Array.FindIndex(s_rootNames, n => key.Name == n);
				return ERROR_SUCCESS;
			}
			name = key.Name;
			key.Flush();
			lock (s_handles)
			{
				result = s_nextHandle++;
				s_handles[result] = name;
			}
			return ERROR_SUCCESS;
		}

		public static int RegCloseKey(uint hKey)
		{
			// An unknown handle still gives success here, where Windows returns
			// ERROR_INVALID_HANDLE.
			lock (s_handles)
			{
				s_handles.Remove(hKey);
			}
			return ERROR_SUCCESS;
		}

		public static int RegFlushKey(uint hKey)
		{
			return WithKey(hKey, key => { key.Flush(); return ERROR_SUCCESS; });
		}

		public static int RegQueryValueEx(uint hKey, string lpValueName, IntPtr lpReserved, ref uint lpType, IntPtr lpData, ref uint lpcbData)
		{
			uint type = 0, size = lpcbData;
			int result = WithKey(hKey, key =>
			{
				byte[] raw = ToRaw(key, lpValueName, out type);
				if (raw == null)
				{
					return ERROR_FILE_NOT_FOUND;
				}
				bool fits = lpData == IntPtr.Zero || size >= raw.Length;
				if (lpData != IntPtr.Zero && fits)
				{
					Marshal.Copy(raw, 0, lpData, raw.Length);
				}
				size = (uint)raw.Length;
				return fits ? ERROR_SUCCESS : ERROR_MORE_DATA;
			});
			lpType = type;
			lpcbData = size;
			return result;
		}

		public static int RegSetValueEx(uint hKey, string lpValueName, uint Reserved, uint dwType, IntPtr lpData, uint cbData)
		{
			byte[] data = new byte[cbData];
			if (lpData != IntPtr.Zero)
			{
				Marshal.Copy(lpData, data, 0, (int)cbData);
			}
			return WithKey(hKey, key => { SetRaw(key, lpValueName, dwType, data); return ERROR_SUCCESS; });
		}

		public static int RegSetValueEx(uint hKey, string lpValueName, uint Reserved, uint dwType, string lpData, uint cbData)
		{
			byte[] text = Encoding.Unicode.GetBytes((lpData ?? string.Empty) + "\0");
			byte[] data = new byte[Math.Min(cbData, (uint)text.Length)];
			Array.Copy(text, data, data.Length);
			return WithKey(hKey, key => { SetRaw(key, lpValueName, dwType, data); return ERROR_SUCCESS; });
		}

		/// <summary>A value's data as Windows stores it (REG_SZ as UTF-16 with its null, REG_DWORD as 4 bytes...).</summary>
		static byte[] ToRaw(RegistryKey key, string name, out uint type)
		{
			type = 3;
			object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			if (value == null)
			{
				return null;
			}
			switch (key.GetValueKind(name))
			{
				case RegistryValueKind.String: type = 1; return Encoding.Unicode.GetBytes(value + "\0");
				case RegistryValueKind.ExpandString: type = 2; return Encoding.Unicode.GetBytes(value + "\0");
				case RegistryValueKind.DWord: type = 4; return BitConverter.GetBytes((int)value);
				case RegistryValueKind.QWord: type = 11; return BitConverter.GetBytes((long)value);
				case RegistryValueKind.MultiString: type = 7; return Encoding.Unicode.GetBytes(string.Join("\0", (string[])value) + "\0\0");
				default: return value as byte[] ?? Encoding.Unicode.GetBytes(value + "\0");
			}
		}

		static void SetRaw(RegistryKey key, string name, uint type, byte[] data)
		{
			string text = Encoding.Unicode.GetString(data);
			switch (type)
			{
				case 1:
				case 2:
					int end = text.IndexOf('\0');
					key.SetValue(name, end < 0 ? text : text.Substring(0, end), type == 1 ? RegistryValueKind.String : RegistryValueKind.ExpandString);
					break;
				case 4:
					key.SetValue(name, data.Length >= 4 ? BitConverter.ToInt32(data, 0) : 0, RegistryValueKind.DWord);
					break;
				case 11:
					key.SetValue(name, data.Length >= 8 ? BitConverter.ToInt64(data, 0) : 0L, RegistryValueKind.QWord);
					break;
				case 7:
					key.SetValue(name, text.TrimEnd('\0').Split('\0'), RegistryValueKind.MultiString);
					break;
				default:
					key.SetValue(name, data, RegistryValueKind.Binary);
					break;
			}
		}

		/// <summary>Mounts a hive file under HKEY_USERS or HKEY_LOCAL_MACHINE as lpSubKey.</summary>
		public static int RegLoadKey(uint hKey, string lpSubKey, string lpFile)
		{
			string name = NameOf(hKey) + "\\" + lpSubKey;
			bool isRoot;
			RegistryKey existing = OpenByName(name, false, out isRoot);
			if (existing != null)
			{
				existing.Close();
				return ERROR_SHARING_VIOLATION;
			}
			if (!File.Exists(lpFile))
			{
				return ERROR_FILE_NOT_FOUND;
			}
			XmlDocument hive = new XmlDocument();
			try
			{
				hive.Load(lpFile);
			}
			catch (XmlException)
			{
				return ERROR_BADDB;
			}
			using (RegistryKey key = OpenByName(name, true, out isRoot))
			{
				ReadHive(key, hive.DocumentElement);
			}
			using (RegistryKey record = Registry.LocalMachine.CreateSubKey(HivesPath + "\\" + name))
			{
				record.SetValue("File", Path.GetFullPath(lpFile));
			}
			return ERROR_SUCCESS;
		}

		/// <summary>Writes the hive back to its file and takes it down.</summary>
		public static int RegUnLoadKey(uint hKey, string lpSubKey)
		{
			string name = NameOf(hKey) + "\\" + lpSubKey;
			string file;
			using (RegistryKey record = Registry.LocalMachine.OpenSubKey(HivesPath + "\\" + name))
			{
				file = record == null ? null : (string)record.GetValue("File");
			}
			bool isRoot;
			RegistryKey key = file == null ? null : OpenByName(name, false, out isRoot);
			if (key == null)
			{
				return ERROR_INVALID_HANDLE;
			}
			XmlDocument hive = new XmlDocument();
			hive.AppendChild(hive.CreateElement("Key"));
			WriteHive(key, hive.DocumentElement);
			key.Close();
			hive.Save(file);
			string[] parts = name.Split(new[] { '\\' }, 2);
			Root(Array.IndexOf(s_rootNames, parts[0])).DeleteSubKeyTree(parts[1]);
			Registry.LocalMachine.DeleteSubKeyTree(HivesPath + "\\" + name);
			return ERROR_SUCCESS;
		}

		static void ReadHive(RegistryKey key, XmlElement element)
		{
			foreach (XmlElement child in element.SelectNodes("Key"))
			{
				using (RegistryKey sub = key.CreateSubKey(child.GetAttribute("Name")))
				{
					ReadHive(sub, child);
				}
			}
			foreach (XmlElement value in element.SelectNodes("Value"))
			{
				uint type;
				SetRaw(key, value.GetAttribute("Name"), uint.TryParse(value.GetAttribute("Type"), out type) ? type : 3,
				       Convert.FromBase64String(value.InnerText));
			}
		}

		static void WriteHive(RegistryKey key, XmlElement element)
		{
			foreach (string name in key.GetSubKeyNames())
			{
				XmlElement child = element.OwnerDocument.CreateElement("Key");
				child.SetAttribute("Name", name);
				element.AppendChild(child);
				using (RegistryKey sub = key.OpenSubKey(name))
				{
					WriteHive(sub, child);
				}
			}
			foreach (string name in key.GetValueNames())
			{
				uint type;
				byte[] raw = ToRaw(key, name, out type);
				XmlElement value = element.OwnerDocument.CreateElement("Value");
				value.SetAttribute("Name", name);
				value.SetAttribute("Type", type.ToString());
				value.InnerText = Convert.ToBase64String(raw);
				element.AppendChild(value);
			}
		}

		/// <summary>Points a predefined key (HKEY_CURRENT_USER ...) of this process at another key; hNewHKey 0 undoes it.
		/// Mono resolves a root key through its KeyHandler table, so the root's entry there is swapped.</summary>
		public static int RegOverridePredefKey(uint hKey, uint hNewHKey)
		{
			if (hKey < HKEY_FIRST || hKey - HKEY_FIRST >= s_rootNames.Length)
			{
				return ERROR_INVALID_HANDLE;
			}
			RegistryKey root = Root((int)(hKey - HKEY_FIRST));
			Type handlerType = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
			Hashtable handlers = (Hashtable)handlerType.GetField("key_to_handler", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			MethodInfo lookup = handlerType.GetMethod("Lookup", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
			lock (s_overridden)
			{
				object original;
				if (!s_overridden.TryGetValue(hKey, out original))
				{
					original = lookup.Invoke(null, new object[] { root, true });
				}
				if (hNewHKey == 0)
				{
					s_overridden.Remove(hKey);
					lock (handlerType)
					{
						handlers[root] = original;
					}
					return ERROR_SUCCESS;
				}
				string name = NameOf(hNewHKey);
				bool isRoot;
				RegistryKey target = name == null ? null : OpenByName(name, false, out isRoot);
				if (target == null)
				{
					return ERROR_INVALID_HANDLE;
				}
				object handler = lookup.Invoke(null, new object[] { target, true });
				s_overridden[hKey] = original;
				lock (handlerType)
				{
					handlers[root] = handler;
				}
				return ERROR_SUCCESS;
			}
		}

		public static bool LookupAccountName(string lpSystemName, string lpAccountName, byte[] Sid, ref uint cbSid,
		                                     StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out int peUse)
		{
			string sid, domain;
			// lpSystemName is ignored and the lookup is always local, where Windows asks the named
			// system.
			if (lpAccountName == null || !Accounts.LookupName(lpAccountName, out sid, out domain, out peUse))
			{
				peUse = 0;
				return false;
			}
			SecurityIdentifier identifier = new SecurityIdentifier(sid);
			// This returns false without setting the last error; Windows sets
			// ERROR_INSUFFICIENT_BUFFER here, so GetLastWin32Error cannot tell this case apart.
			if (Sid == null || cbSid < identifier.BinaryLength || cchReferencedDomainName <= domain.Length)
			{
				cbSid = (uint)identifier.BinaryLength;
				cchReferencedDomainName = (uint)domain.Length + 1;
				return false;
			}
			identifier.GetBinaryForm(Sid, 0);
			cbSid = (uint)identifier.BinaryLength;
			ReferencedDomainName.Length = 0;
			ReferencedDomainName.Append(domain);
			cchReferencedDomainName = (uint)domain.Length;
			return true;
		}

		public static bool LookupAccountSid(string lpSystemName, byte[] Sid, StringBuilder lpName, ref uint cchName,
		                                    StringBuilder ReferencedDomainName, ref uint cchReferencedDomainName, out int peUse)
		{
			string name, domain;
			if (Sid == null || !Accounts.LookupSid(new SecurityIdentifier(Sid, 0).Value, out name, out domain, out peUse))
			{
				peUse = 0;
				return false;
			}
			// As in LookupAccountName, a short buffer leaves the last error unset, unlike Windows.
			if (cchName <= name.Length || cchReferencedDomainName <= domain.Length)
			{
				cchName = (uint)name.Length + 1;
				cchReferencedDomainName = (uint)domain.Length + 1;
				return false;
			}
			lpName.Length = 0;
			lpName.Append(name);
			ReferencedDomainName.Length = 0;
			ReferencedDomainName.Append(domain);
			cchName = (uint)name.Length;
			cchReferencedDomainName = (uint)domain.Length;
			return true;
		}
	}
}
