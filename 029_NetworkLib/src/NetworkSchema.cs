/*
 * Holds three string constants, each equal to its own name; the private constructor prevents
 * instances.
 */
using System.Diagnostics.CodeAnalysis;

namespace NetworkLib
{
	public class NetworkSchema
	{
		public const string ProgressionDesktopUI = "ProgressionDesktopUI";

		public const string ProgressionDesktopCore = "ProgressionDesktopCore";

		public const string ProgressionChannel = "ProgressionChannel";

		private NetworkSchema()
		{

		}
	}
}
