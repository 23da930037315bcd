namespace Tortaza
{
	/// <summary>
	/// Summary description for TortazaTempDirectory.
	/// </summary>
	public class TortazaTempDirectory
	{
		private TortazaTempDirectory()
		{
		}

		//p: the shared temp directory of the program
		public static string SharedTempDirectory
		{
			get
			{
				// The folder is named under the system temp path, so every process of the program
				// shares it; nothing here creates it.
				return PathEx.Combine(PathEx.GetTempPath(), "Tortaza");	
			}
		}
	}
}
