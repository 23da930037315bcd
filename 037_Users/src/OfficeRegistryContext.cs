/*
 * Names the subkeys that the swappable base context saves, swaps in from the migrating user and
 * restores: Office settings and the Windows Messaging Subsystem key.
 */
using System.Security.Cryptography;

using Microsoft.Win32;

using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	public class OfficeRegistryContext : SwappableRegistryContext
	{
		private const string OfficePath = @"Software\Microsoft\Office";
		private const string WindowsMessagingSubsystemPath = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem";
		public OfficeRegistryContext()
		{
		}

		protected override string[] KeysToSwap
		{
			get
			{
				string[] keys = {OfficePath, WindowsMessagingSubsystemPath};
				return keys;
			}
		}
	}
}
