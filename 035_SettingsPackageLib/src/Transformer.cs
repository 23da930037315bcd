/*
 * Declares delegate shapes for insert, extract and general transforms, each taking an options
 * object.
 */
namespace SettingsPackageLib
{
	public delegate object[] TransformInsertDelegate(ProcessorInsertOptions options);
	public delegate void TransformExtractDelegate(ProcessorExtractOptions options);
	public delegate object TransformDelegate(TransformOptions options);
}
