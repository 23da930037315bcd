// Stands in for the Windows account database (SAM and the well-known accounts) behind netapi32.dll and advapi32.dll:
// local users and groups are kept in Mono's registry under HKLM\Software\TortazaPInvokeStandIn\Accounts, so another process sees them
// (machine-wide, and out of reach of an HKEY_CURRENT_USER override). The profile list Windows keeps (HKLM\...\ProfileList) names
// a Profiles folder beside Mono's machine registry, holding the Default profile with an empty hive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace Tortaza.PInvoke
{
	internal static class Accounts
	{
		internal const string RootPath = StandInRegistry.RootPath + @"\Accounts";
		internal const string BuiltinDomain = "BUILTIN";
		internal const string NtAuthority = "NT AUTHORITY";

		/// <summary>SID, domain, name, SID_NAME_USE of the accounts every Windows machine has.</summary>
		internal static readonly string[][] WellKnown =
		{
			new[] { "S-1-1-0", "", "Everyone", "5" },
			new[] { "S-1-3-0", "", "CREATOR OWNER", "5" },
			new[] { "S-1-3-1", "", "CREATOR GROUP", "5" },
			new[] { "S-1-5-2", NtAuthority, "NETWORK", "5" },
			new[] { "S-1-5-12", NtAuthority, "RESTRICTED", "5" },
			new[] { "S-1-5-18", NtAuthority, "SYSTEM", "5" },
			new[] { "S-1-5-19", NtAuthority, "LOCAL SERVICE", "5" },
			new[] { "S-1-5-20", NtAuthority, "NETWORK SERVICE", "5" },
		};

		/// <summary>Builtin local groups: name, SID.</summary>
		static readonly string[][] BuiltinGroups =
		{
			new[] { "Administrators", "S-1-5-32-544" },
			new[] { "Users", "S-1-5-32-545" },
			new[] { "Guests", "S-1-5-32-546" },
			new[] { "Power Users", "S-1-5-32-547" },
		};

		const string ProfileListPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";

		static readonly object s_lock = new object();
		static bool s_profilesLaidDown;

		internal static string ComputerName
		{
			get { return Environment.MachineName; }
		}

		/// <summary>Opens "Users" or "Groups" for writing; the first use lays down the builtin groups
		/// and the account this process runs as, as Windows setup does.</summary>
		internal static RegistryKey Open(string kind)
		{
			lock (s_lock)
			{
				RegistryKey root = Registry.LocalMachine.CreateSubKey(RootPath);
				if (root.GetValue("MachineSid") == null)
				{
					Random random = new Random();
					root.SetValue("MachineSid", string.Format("S-1-5-21-{0}-{1}-{2}", random.Next(), random.Next(), random.Next()));
					root.SetValue("NextRid", 1000);
					foreach (string[] group in BuiltinGroups)
					{
						AddAccount(root, "Groups", group[0], group[1]);
					}
					string self = Environment.UserName;
					string selfSid = NewSid(root);
					AddAccount(root, "Users", self, selfSid);
					AddMember("Users", selfSid, root);
					if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
					{
						AddMember("Administrators", selfSid, root);
					}
				}
				RegistryKey key = root.CreateSubKey(kind);
				root.Close();
				if (!s_profilesLaidDown)
				{
					LayDownProfiles();
				}
				return key;
			}
		}

		/// <summary>Makes the profile list and the Default profile (its folder and an empty hive) when they
		/// are absent, as Windows setup does; the Profiles folder lies beside Mono's machine registry.</summary>
		static void LayDownProfiles()
		{
			using (RegistryKey list = Registry.LocalMachine.CreateSubKey(ProfileListPath))
			{
				if (list.GetValue("ProfilesDirectory") == null || list.GetValue("Default") == null)
				{
					string machineStore = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")
						?? Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(RuntimeEnvironment.SystemConfigurationFile)), "registry");
					list.SetValue("ProfilesDirectory", Path.Combine(Path.GetFullPath(machineStore), "Profiles"));
					list.SetValue("Default", "Default");
				}
				string hive = Path.Combine(Path.Combine((string)list.GetValue("ProfilesDirectory"), (string)list.GetValue("Default")), "ntuser.dat");
				if (!File.Exists(hive))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(hive));
					File.WriteAllText(hive, "<Key />");
				}
			}
			s_profilesLaidDown = true;
		}

		static string NewSid(RegistryKey root)
		{
			int rid = (int)root.GetValue("NextRid");
			root.SetValue("NextRid", rid + 1);
			return root.GetValue("MachineSid") + "-" + rid;
		}

		static RegistryKey AddAccount(RegistryKey root, string kind, string name, string sid)
		{
			RegistryKey key = root.CreateSubKey(kind + @"\" + name);
			key.SetValue("Name", name);
			key.SetValue("Sid", sid);
			return key;
		}

		/// <summary>Creates a local user or group with a new SID; returns null if the name is taken.</summary>
		internal static RegistryKey Create(string kind, string name)
		{
			lock (s_lock)
			{
				if (Find("Users", name) != null || Find("Groups", name) != null)
				{
					return null;
				}
				RegistryKey root = Registry.LocalMachine.CreateSubKey(RootPath);
				RegistryKey key = AddAccount(root, kind, name, NewSid(root));
				root.Close();
				return key;
			}
		}

		/// <summary>The account key of a user or group by name (any case), or null.</summary>
		internal static RegistryKey Find(string kind, string name)
		{
			if (string.IsNullOrEmpty(name) || name.IndexOf('\\') >= 0)
			{
				return null;
			}
			using (RegistryKey accounts = Open(kind))
			{
				return accounts.OpenSubKey(name, true);
			}
		}

		/// <summary>Names of all users or groups, in the case they were created with.</summary>
		internal static List<string> Names(string kind)
		{
			List<string> names = new List<string>();
			using (RegistryKey accounts = Open(kind))
			{
				foreach (string sub in accounts.GetSubKeyNames())
				{
					using (RegistryKey key = accounts.OpenSubKey(sub))
					{
						names.Add((string)key.GetValue("Name", sub));
					}
				}
			}
			return names;
		}

		internal static List<string> Members(RegistryKey group)
		{
			return new List<string>((string[])group.GetValue("Members", new string[0]));
		}

		static void AddMember(string groupName, string sid, RegistryKey root)
		{
			using (RegistryKey group = root.CreateSubKey(@"Groups\" + groupName))
			{
				List<string> members = Members(group);
				members.Add(sid);
				group.SetValue("Members", members.ToArray());
			}
		}

		internal static string HashPassword(string password)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return password == null ? null : Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
			}
		}

		/// <summary>Resolves [domain\]name to SID, domain and SID_NAME_USE (1 user, 4 alias, 5 well-known).</summary>
		internal static bool LookupName(string accountName, out string sid, out string domain, out int use)
		{
			sid = null; domain = null; use = 0;
			string name = accountName, wantDomain = null;
			int slash = accountName.IndexOf('\\');
			if (slash >= 0)
			{
				wantDomain = accountName.Substring(0, slash);
				name = accountName.Substring(slash + 1);
			}
			foreach (string[] wk in WellKnown)
			{
				if (string.Equals(wk[2].Replace(" ", ""), name.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)
				    && (wantDomain == null || string.Equals(wantDomain, wk[1], StringComparison.OrdinalIgnoreCase)))
				{
					sid = wk[0]; domain = wk[1]; use = 5;
					return true;
				}
			}
			foreach (string kind in new[] { "Groups", "Users" })
			{
				using (RegistryKey key = Find(kind, name))
				{
					if (key == null)
					{
						continue;
					}
					sid = (string)key.GetValue("Sid");
					domain = sid.StartsWith("S-1-5-32-") ? BuiltinDomain : ComputerName;
					use = kind == "Users" ? 1 : 4;
					if (wantDomain == null || string.Equals(wantDomain, domain, StringComparison.OrdinalIgnoreCase)
					    || string.Equals(wantDomain, ComputerName, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>Resolves a SID string to name, domain and SID_NAME_USE.</summary>
		internal static bool LookupSid(string sid, out string name, out string domain, out int use)
		{
			foreach (string[] wk in WellKnown)
			{
				if (wk[0] == sid)
				{
					name = wk[2]; domain = wk[1]; use = 5;
					return true;
				}
			}
			foreach (string kind in new[] { "Groups", "Users" })
			{
				using (RegistryKey accounts = Open(kind))
				{
					foreach (string sub in accounts.GetSubKeyNames())
					{
						using (RegistryKey key = accounts.OpenSubKey(sub))
						{
							if ((string)key.GetValue("Sid") == sid)
							{
								name = (string)key.GetValue("Name", sub);
								domain = sid.StartsWith("S-1-5-32-") ? BuiltinDomain : ComputerName;
								use = kind == "Users" ? 1 : 4;
								return true;
							}
						}
					}
				}
			}
			name = null; domain = null; use = 0;
			return false;
		}
	}
}
