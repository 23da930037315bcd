/*
 * Makes sure a Windows service named "Bonjour Service" is running, installing it from
 * mDNSResponder.exe in this assembly's folder when it is missing or cannot be started.
 * IsBonjourInstalled first looks the service up read-only, and reopens it with write access only
 * when the service must be started. A static flag remembers an install done here, so
 * UninstallBonjourIfNecessary removes only a service this class put in.
 */
using Tortaza;

namespace NetworkLib
{
	public class BonjourInstaller
	{
		private BonjourInstaller() { }

		public static void InstallBonjourIfNecessary()
		{
			if (! IsBonjourInstalled() )
			{
				InstallBonjour();
			}
		}

		public static void UninstallBonjourIfNecessary()
		{
			if (s_installedBonjour)
				UninstallBonjour();
		}

		public static bool IsBonjourInstalled()
		{
			ServiceWrapper bonjourService = new ServiceWrapper("Bonjour Service", false);
			if (bonjourService.Lookup(false))
			{
				// installed
				if (bonjourService.IsRunning())
				{
					return true;
				}
				else
				{
					if (bonjourService.Lookup(true))	// need write access cuz we're going to start the service
					{
						return bonjourService.Start();
					}
				}
			}
			return false;
		}

		protected static void InstallBonjour()
		{
			var bonjourService = new ServiceWrapper("Bonjour Service", true);

			string myPath = PathEx.GetDirectoryName(typeof(BonjourInstaller).Assembly.Location);
			string mDNSPath = PathEx.Combine(myPath, "mDNSResponder.exe");

			bonjourService.Install(mDNSPath);
			bonjourService.Start();
			// Set once Install and Start have returned; UninstallBonjourIfNecessary checks this
			// flag.
			s_installedBonjour = true;
		}

		protected static void UninstallBonjour()
		{
			var bonjourService = new ServiceWrapper("Bonjour Service", true);
			if (bonjourService.Lookup(true))
			{
				if (bonjourService.Stop())
					bonjourService.Uninstall();
			}
			// Cleared even when the lookup or stop fails, so a second uninstall call does nothing.
			s_installedBonjour = false;
		}

		private static bool s_installedBonjour = false;
	}
}
