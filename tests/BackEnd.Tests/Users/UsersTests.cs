using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using Tortaza;
using Users;
using Xunit;

namespace BackEnd.Tests.Users
{
	/// <summary>
	/// Tests change the current directory, the machine's ProfileList values and process environment
	/// variables, so they must not run side by side.
	/// </summary>
	[CollectionDefinition("Users", DisableParallelization = true)]
	public class UsersCollection
	{
	}

	/// <summary>
	/// The machine the tests stand on: a profiles folder with a Default profile whose hive holds a shell folder,
	/// an environment value and a test key. EnvironmentEx gives no Profiles folder off Windows, so profiles are
	/// made in the working folder, which the tests point at their own profiles folder.
	/// </summary>
	[Collection("Users")]
	public class UsersTests : IDisposable
	{
		const string ProfileList = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
		/// <summary>
		/// Eight hex characters per test instance keep folders, registry keys and user names apart
		/// between tests and leftover runs.
		/// </summary>
		readonly string m_id = Guid.NewGuid().ToString("N").Substring(0, 8);
		readonly string m_profiles;
		readonly string m_testKey;
		readonly string m_oldDirectory = Environment.CurrentDirectory;

		public UsersTests()
		{
			m_profiles = Path.Combine(Path.GetTempPath(), "BackEndTestsUsers" + m_id);
			string defaultProfile = Path.Combine(m_profiles, "Default");
			Directory.CreateDirectory(Path.Combine(defaultProfile, "Desktop"));
			using (RegistryKey list = Registry.LocalMachine.CreateSubKey(ProfileList))
			{
				list.SetValue("ProfilesDirectory", m_profiles);
				list.SetValue("Default", "Default");
			}
			m_testKey = @"Software\BackEndTestsUsers" + m_id;
			using (RegistryKey hive = Registry.CurrentUser.CreateSubKey(m_testKey + @"\Default"))
			{
				hive.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders").SetValue("Desktop", Path.Combine(defaultProfile, "Desktop"));
				hive.CreateSubKey("Environment").SetValue("BT_VAR", "fromhive");
				hive.CreateSubKey(@"Software\BackEndTestsUsers").SetValue("Value", "default");
			}
			// This hive becomes the Default profile's ntuser.dat, so new profiles start with the
			// shell folder, BT_VAR and the test key written above.
			Assert.True(new global::Users.RegistryHive(@"HKCU\" + m_testKey + @"\Default").Save(Path.Combine(defaultProfile, "ntuser.dat")));
			// Off Windows, profiles are made in the working folder, so this points that folder at
			// the test's profiles folder.
			Environment.CurrentDirectory = m_profiles;
		}

		public void Dispose()
		{
			// Restored before the delete, since Windows will not delete a folder that is the
			// current directory.
			Environment.CurrentDirectory = m_oldDirectory;
			Registry.CurrentUser.DeleteSubKeyTree(m_testKey, false);
			Directory.Delete(m_profiles, true);
		}

		User NewUserWithProfile(string password)
		{
			// The name is "bt" plus 8 and 4 hex characters, 14 in all, and unique within the run.
			User user = User.CreateUser((CaseInsensitiveString)("bt" + m_id + Guid.NewGuid().ToString("N").Substring(0, 4)), password);
			Assert.NotNull(user);
			user.CreateProfile();
			return user;
		}

		[Fact]
		public void CurrentUserIsFoundWithItsGroups()
		{
			User user = new User(User.GetCurrentUserName());

			Assert.True(user.IsValidSid);
			Assert.True(User.IsCurrentUser(user));
			Assert.Equal(Environment.UserName, user.FullyQualifiedName.ToString());
			// S-1-5-32-545 is the built-in Users group.
			Assert.Contains(user.GetGroupMembership(), g => g.Sid.SidString == "S-1-5-32-545");
		}

		[Fact]
		public void CreatedUserWithGroupsAndProfileIsFoundAgain()
		{
			User created = NewUserWithProfile("Secret1!");
			// The "grp" group is new to this run, and the membership check below expects it.
			created.AddToGroups(new[] { (CaseInsensitiveString)"Power Users", (CaseInsensitiveString)("grp" + m_id) }, true);

			User found = new User(created.UserName);
			Assert.True(found == created);
			// "Users" is expected though never added, and ordering ignores case: grp…, Power
			// Users, Users.
			Assert.Equal(new[] { "grp" + m_id, "Power Users", "Users" },
			             found.GetGroupMembership().Select(g => g.GroupName.ToString()).OrderBy(n => n, StringComparer.OrdinalIgnoreCase));
			string profile = UserProfile.GetProfilePath(found);
			Assert.True(File.Exists(UserProfile.GetProfileFilePath(found)));
			Assert.True(UserProfile.GetUserFromProfile(profile) == found);
			Assert.Contains(User.GetLocalUsers(), u => u == found);
			// Dispose does not touch ProfileList, so each test removes the entry for its own SID.
			Registry.LocalMachine.DeleteSubKeyTree(ProfileList + @"\" + found.Sid.SidString);
		}

		[Fact]
		public void CreatingAnExistingUserGivesNull()
		{
			User user = User.CreateUser((CaseInsensitiveString)("bt" + m_id), null);

			Assert.NotNull(user);
			Assert.Null(User.CreateUser((CaseInsensitiveString)("bt" + m_id), "other"));
			Assert.False(new User((CaseInsensitiveString)("none" + m_id)).IsValidSid);
		}

		[Fact]
		public void InfoOfOneUserIsAppliedToAnother()
		{
			User source = User.CreateUser((CaseInsensitiveString)("bts" + m_id), "pw");
			User target = User.CreateUser((CaseInsensitiveString)("btt" + m_id), "pw");
			User.UserInfo details = source.GetInfo();
			details.FullName = "Ann Example";
			details.Description = "front desk";
			details.AccountDisabled = true;
			source.SetInfo(details);

			XmlSerializer serializer = new XmlSerializer(typeof(User.UserInfo));
			StringWriter stream = new StringWriter();
			serializer.Serialize(stream, source.GetInfo());
			// The XML round trip carries the details from one user to the other.
			target.SetInfo((User.UserInfo)serializer.Deserialize(new StringReader(stream.ToString())));

			User.UserInfo applied = new User(target.UserName).GetInfo();
			Assert.Equal("Ann Example", applied.FullName);
			Assert.Equal("front desk", applied.Description);
			Assert.True(applied.AccountDisabled);
		}

		[Fact]
		public void ReplacingAKeyFromAMissingBackupLeavesItsData()
		{
			global::Users.RegistryHive hive = new global::Users.RegistryHive(@"HKCU\" + m_testKey + @"\Default");
			Assert.ThrowsAny<IOException>(() => hive.Replace(Path.Combine(m_profiles, "missing.dat")));
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_testKey + @"\Default\Environment"))
			{
				Assert.Equal("fromhive", key.GetValue("BT_VAR"));
			}
		}

		[Fact]
		public void UserContextPutsTheUsersHiveAndEnvironmentInPlaceUntilUnload()
		{
			User user = NewUserWithProfile("pw");
			string profile = UserProfile.GetProfilePath(user);
			string oldUserName = Environment.GetEnvironmentVariable("USERNAME");
			UserContext context = new UserContext(user);

			Assert.True(context.Load());
			Assert.Equal(user.UserName.ToString(), Environment.GetEnvironmentVariable("USERNAME"));
			Assert.Equal(profile, Environment.GetEnvironmentVariable("UserProfile"));
			Assert.Equal("fromhive", Environment.GetEnvironmentVariable("BT_VAR"));
			// While loaded, this opens the user's hive, which started as a copy of the Default
			// hive.
			using (RegistryKeyEx key = RegistryEx.CurrentUser.CreateSubKey(@"Software\BackEndTestsUsers"))
			{
				Assert.Equal("default", key.GetValue("Value"));
				key.SetValue("Written", "while loaded");
			}
			Assert.True(context.Unload());

			Assert.Equal(oldUserName, Environment.GetEnvironmentVariable("USERNAME"));
			Assert.Null(RegistryEx.Users.OpenSubKey(user.Sid.SidString));
			// The write went to the user's hive, not to the real HKCU.
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\BackEndTestsUsers"));
			RegistryContext hive = new RegistryContext(user);
			Assert.True(hive.LoadUserHiveOnly());
			using (RegistryKeyEx key = RegistryEx.Users.OpenSubKey(user.Sid.SidString + @"\Software\BackEndTestsUsers"))
			{
				Assert.Equal("while loaded", key.GetValue("Written"));
			}
			using (RegistryKeyEx key = RegistryEx.Users.OpenSubKey(user.Sid.SidString + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"))
			{
				// The Default hive held the Default profile's Desktop, so this path was changed to
				// the user's own profile.
				Assert.Equal(Path.Combine(profile, "Desktop"), key.GetValue("Desktop"));
			}
			Assert.True(hive.UnloadUserHiveOnly());
			Registry.LocalMachine.DeleteSubKeyTree(ProfileList + @"\" + user.Sid.SidString);
		}
	}
}
