/*
 * Holds a fixed set of string keys, each wrapped in a CaseInsensitiveString, as static readonly
 * fields that other code can compare against instead of spelling out literals.
 */
using Tortaza;

namespace ProgressionDesktopCore
{
	public class CommandLineSchema
	{
		/// <summary>
		/// Protected, so the class cannot be created from outside, only derived from; every member
		/// is static.
		/// </summary>
		protected CommandLineSchema()
		{
			// Do nothing here.
		}

		public static readonly CaseInsensitiveString Store = new CaseInsensitiveString("store");
		public static readonly CaseInsensitiveString Apply = new CaseInsensitiveString("apply");
		/// <summary>
		/// NetworkSource and NetworkDestination hold the plain words "source" and "destination",
		/// with no network prefix in the text.
		/// </summary>
		public static readonly CaseInsensitiveString NetworkSource = new CaseInsensitiveString("source");
		public static readonly CaseInsensitiveString NetworkDestination = new CaseInsensitiveString("destination");
		public static readonly CaseInsensitiveString Detect = new CaseInsensitiveString("detect");
		/// <summary>
		/// Field names do not always match their text: LoadPnp is "load", PNP is "file" and
		/// OptionsFile is "with-options", so search by the field name when looking for uses of a
		/// key.
		/// </summary>
		public static readonly CaseInsensitiveString LoadPnp = new CaseInsensitiveString("load");
		public static readonly CaseInsensitiveString ApplicationWarn = new CaseInsensitiveString("application-warn");
		public static readonly CaseInsensitiveString CreateUsers = new CaseInsensitiveString("create-users");
		public static readonly CaseInsensitiveString HostObject = new CaseInsensitiveString("host-object");
		public static readonly CaseInsensitiveString PNP = new CaseInsensitiveString("file");
		public static readonly CaseInsensitiveString Template = new CaseInsensitiveString("template");
		public static readonly CaseInsensitiveString DetectionResults = new CaseInsensitiveString("detect-results");
		public static readonly CaseInsensitiveString RunningApplications = new CaseInsensitiveString("running-applications");
		public static readonly CaseInsensitiveString FileContentsResults = new CaseInsensitiveString("file-contents");
		public static readonly CaseInsensitiveString TempFolder = new CaseInsensitiveString("temp-folder");
		public static readonly CaseInsensitiveString LogFile = new CaseInsensitiveString("log");
		public static readonly CaseInsensitiveString OptionsFile = new CaseInsensitiveString("with-options");
		public static readonly CaseInsensitiveString NoSpan = new CaseInsensitiveString("no-span");
		public static readonly CaseInsensitiveString SpanSize = new CaseInsensitiveString("span-size");
		public static readonly CaseInsensitiveString Password = new CaseInsensitiveString("password");

		public static readonly CaseInsensitiveString StoredSettings = new CaseInsensitiveString("stored-settings");

		/// <summary>
		/// ObjectDll, ObjectName, ServerPort and ClientPort are plain keys like the rest; nothing
		/// here parses or checks their values, such as a port number.
		/// </summary>
		public static readonly CaseInsensitiveString ObjectDll = new CaseInsensitiveString("object-dll");
		public static readonly CaseInsensitiveString ObjectName = new CaseInsensitiveString("object-name");
		public static readonly CaseInsensitiveString ServerPort = new CaseInsensitiveString("server-port");
		public static readonly CaseInsensitiveString ClientPort = new CaseInsensitiveString("client-port");

	}
}
