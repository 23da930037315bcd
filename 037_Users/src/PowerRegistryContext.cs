/*
 * Swaps only the Control Panel PowerCfg subkey between the logged-in and migrating users.
 */
namespace Users
{
	public class PowerRegistryContext : SwappableRegistryContext
	{
		private const string PowerCfgPath = @"Control Panel\PowerCfg";
		public PowerRegistryContext()
		{
		}

		protected override string[] KeysToSwap
		{
			get
			{
				string[] keys = {PowerCfgPath};
				return keys;
			}
		}
	}
}
