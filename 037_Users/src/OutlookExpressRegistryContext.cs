/*
 * Swaps only the Identities subkey through the base class's Load and Unload.
 */
namespace Users
{
	public class OutlookExpressRegistryContext : SwappableRegistryContext
	{
		private const string IdentitiesPath = @"Identities";

		public OutlookExpressRegistryContext()
		{
		}

		protected override string[] KeysToSwap
		{
			get
			{
				string[] keys = {IdentitiesPath};
				return keys;
			}
		}
	}
}
