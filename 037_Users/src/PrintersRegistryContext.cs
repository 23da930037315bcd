/*
 * Swaps three subkeys between users through the base class: Printers, the Devices list and the
 * Windows NT CurrentVersion Windows key.
 */
namespace Users
{
	public class PrintersRegistryContext : SwappableRegistryContext
	{
		private const string PrintersPath = @"Printers";
		private const string DevicesPath = @"Software\Microsoft\Windows NT\CurrentVersion\Devices";
		private const string WindowsPathWithDefault = @"Software\Microsoft\Windows NT\CurrentVersion\Windows";

		public PrintersRegistryContext()
		{
		}

		protected override string[] KeysToSwap
		{
			get
			{
				string[] keys = {PrintersPath, DevicesPath, WindowsPathWithDefault};
				return keys;
			}
		}
	}
}
