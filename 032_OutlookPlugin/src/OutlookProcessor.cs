using MailLib;
using SettingsPackageLib;

namespace OutlookPlugin
{
	/// <summary>
	/// The processor Outlook's settings package names: the tasks of POP stores, as MailLib task XML.
	/// </summary>
	public class OutlookProcessor : IProcessor
	{
		public void TasksExtract(ProcessorExtractOptions options)
		{
			TaskUtilities.GenerateTaskXML(options.setting, new OutlookTasks(options.pnp, false).Tasks, options.outputParent);
		}
	}
}
