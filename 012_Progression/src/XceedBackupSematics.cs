namespace Tortaza.Security
{
	/// <summary>
	/// Set once the backup/restore privileges are held, so the zip library's disk files may be
	/// opened with backup semantics.
	/// </summary>
	public static class XceedBackupSematics
	{
		public static bool UseBackupSemantics { get; set; }
	}
}
