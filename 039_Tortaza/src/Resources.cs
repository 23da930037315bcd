/*
 * Reads localized strings through ResourceManager, either from a given base name and assembly or
 * from one dotted identifier. In that identifier, the last part is the key, the second-to-last is
 * the resource name, and the earlier parts form the assembly name.
 */
using System.Reflection;
using System.Resources;

namespace Tortaza
{
	/// <summary>
	/// Loads localized strings from embedded resources.
	/// </summary>
	public class Resources
	{
		private ResourceManager m_resourceManager;

		public static string LocalizeString(string qualifiedResourceID)
		{
			// For example, "Tortaza.MyResources.Title" gives the assembly "Tortaza", the base name
			// "Tortaza.MyResources" and the key "Title". With fewer than three parts, an unknown
			// assembly, missing resources or an empty result, the identifier is returned
			// unchanged.
			string[] parts = qualifiedResourceID.Split(new char[] { '.' });
			if(parts.Length < 3)
				return qualifiedResourceID;

			int baseIndex = parts.Length - 2;
			string assemblyName = string.Join(".", parts, 0, baseIndex);
			Assembly assembly = Assembly.LoadWithPartialName(assemblyName);
			if(assembly == null)
				return qualifiedResourceID;

			Resources resources = new Resources(assemblyName + "." + parts[baseIndex], assembly);
			string result;
			try
			{
				result = resources.GetString(parts[baseIndex + 1]);
			}
			catch(MissingManifestResourceException)
			{
				return qualifiedResourceID;
			}
			if(result != null && result.Length != 0)
				return result;

			return qualifiedResourceID;
		}

		public Resources(string resourceBaseName, Assembly assembly)
		{
			m_resourceManager = new ResourceManager(resourceBaseName, assembly);
		}

		public string GetString(string resourceID)
		{
			string result = string.Empty;
			if(resourceID != null)
			{
				result = m_resourceManager.GetString(resourceID);
				// Literal backslash-n sequences in the resource text become real newlines. A null
				// id gives an empty string, and an unknown id gives null.
				if(result != null)
					result = result.Replace("\\n", "\n");
			}
			return result;
		}
	}
}
