namespace ProgressionDesktopCore
{
	/// <summary>
	/// The other half of NetworkDestinationProcess: the queued task kinds that carry no data.
	/// </summary>
	public partial class NetworkDestinationProcess
	{
		private interface InsertionTask { }
		private struct MetadataLoadTask : InsertionTask { }
		private struct FileInsertionTask : InsertionTask { }
		private struct MigrateFileTypesTask : InsertionTask { }
		private struct FinishedMigratingFilesTask : InsertionTask { }
		private struct StoreCompletedTask : InsertionTask { }
	}
}
