// Stands in for Xceed.Compression (Xceed's commercial compression library): the CompressionLevel
// values FileBasedPNP sets on a ZipArchive; Xceed.Zip maps them onto DotNetZip's levels.
namespace Xceed.Compression
{
	public enum CompressionLevel
	{
		None = 0,
		Lowest = 1
	}
}
