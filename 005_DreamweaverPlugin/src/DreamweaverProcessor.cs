using Tortaza;

using SettingsPackageLib;
using VersionFinder;

namespace DreamweaverPlugin
{
	/// <summary>
	/// Processors does preprocessing if needed. For example it can reorger te package, grab some info from
	/// folders or files.
	/// Processor will be run before PCA Scanner and transforms.
	/// </summary>
	public class DreamweaverProcessor : IProcessor
	{
	}
}
