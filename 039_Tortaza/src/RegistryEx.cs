/*
 * Hands out one RegistryKeyEx per registry hive, each wrapping the matching
 * Microsoft.Win32.Registry root key. A wrapper is built the first time its property is read, and
 * the same instance is returned afterwards.
 */
using Microsoft.Win32;

namespace Tortaza
{
	/// <summary>
	/// Provides the registry root keys wrapped in RegistryKeyEx.
	/// </summary>
	public class RegistryEx
	{
		/// <summary>
		/// Each cache field stays null until its property is first read.
		/// </summary>
		private static RegistryKeyEx s_classesRoot = null;
		private static RegistryKeyEx s_currentConfig = null;
		private static RegistryKeyEx s_currentUser = null;
		private static RegistryKeyEx s_dynData = null;
		private static RegistryKeyEx s_localMachine = null;
		private static RegistryKeyEx s_performanceData = null;
		private static RegistryKeyEx s_users = null;

		/// <summary>
		/// Has only static members, so it is never instantiated.
		/// </summary>
		private RegistryEx()
		{
		}

		public static RegistryKeyEx ClassesRoot
		{
			get
			{
				if(s_classesRoot == null)
					s_classesRoot = new RegistryKeyEx(Registry.ClassesRoot);
				return s_classesRoot;
			}
		}

		public static RegistryKeyEx CurrentConfig
		{
			get
			{
				if(s_currentConfig == null)
					s_currentConfig = new RegistryKeyEx(Registry.CurrentConfig);
				return s_currentConfig;
			}
		}

		public static RegistryKeyEx CurrentUser
		{
			get
			{
				if(s_currentUser == null)
					s_currentUser = new RegistryKeyEx(Registry.CurrentUser);
				return s_currentUser;
			}
		}

		public static RegistryKeyEx DynData
		{
			get
			{
				if(s_dynData == null)
					s_dynData = new RegistryKeyEx(Registry.DynData);
				return s_dynData;
			}
		}

		public static RegistryKeyEx LocalMachine
		{
			get
			{
				if(s_localMachine == null)
					s_localMachine = new RegistryKeyEx(Registry.LocalMachine);
				return s_localMachine;
			}
		}

		public static RegistryKeyEx PerformanceData
		{
			get
			{
				if(s_performanceData == null)
					s_performanceData = new RegistryKeyEx(Registry.PerformanceData);
				return s_performanceData;
			}
		}

		public static RegistryKeyEx Users
		{
			get
			{
				if(s_users == null)
					s_users = new RegistryKeyEx(Registry.Users);
				return s_users;
			}
		}
	}
}
