using System;
using System.IO;
using System.Globalization;

using Microsoft.Win32;

using Tortaza;
using SettingsPackageLib;

namespace DreamweaverPlugin
{
	/// <summary>
	/// Here is main API listed.
	/// 
	/// General structure for each method as follows:
	///			1 FUNCTION NAME ( VALUE[][] [ PARAMETER[p_name,type[,def]], ... ] ) return [type];
	///			2 REGISTRY [SCOPE] PATH (process registry)
	///				Syntax: <SCOPE>\PATH , where SCOPE = HKCU (current user) or HKLM (local machine) and PATH is registry path.
	///			3 VALUE[VALUE] (process values in registry path)
	///			4 EXAMPLE[
	///				source code
	///				]
	///		
	/// ExcludeSummaryKeyExtract
	///		Removes Path.sites.-Summary and Path.sites.-Recent keys.
	///		
	/// ExcludeSummaryKeyInsert
	///		Adds excluded keys back.
	/// 
	/// MergeSitesNumberExtract
	///		Returns Path.sites.-Summary.Number of Sites value unchanged.
	/// 
	/// MergeSitesNumberInsert
	///		Combinte Number of Sites value and accessibility value.
	/// 
	/// ContainerDeleteExtract
	///		Returns the value unchanged.
	///		
	/// ContainerDeleteInsert
	///		Remove Containers key. To avoide endless cycle for nabox3ds (because nabox3ds changes registry after every settings
	///		import) key containers will be removed after every import.
	/// </summary>
	public class DreamweaverTransform : ITransform
	{
		#region function ExcludeSummaryKeyExtract

		/// <summary>
		/// Removes Path.sites.-Summary and Path.sites.-Recent keys.
		/// </summary>
		/// <param name="options">Transforms source settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object ExcludeSummaryKeyExtract(TransformOptions options)
		{
			KeyTree local = options.theValue as KeyTree;
			KeyTree exported = new KeyTree("sites");
			
			// The value is assumed to be a KeyTree, and any other type makes local null.
			foreach(KeyTree sites in local.SubKeys)
			{
				if((CaseInsensitiveString)sites.Key != "-Summary" && (CaseInsensitiveString)sites.Key != "-Recent")
				{
					// Only the key names are copied and their values and subkeys are dropped, so
					// the result is a list of site names.
					exported.AddSubKey(sites.Key);
				}
			}
			
			return exported;
		}

		#endregion

		#region function ExcludeSummaryKeyInsert

		/// <summary>
		/// Adds excluded keys back.
		/// </summary>
		/// <param name="options">Transforms source settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object ExcludeSummaryKeyInsert(TransformOptions options)
		{
			// First we need to take current Sites key count
			string reg = options.setting.Locations[0].Location;
			// Removes the first five characters, the scope prefix such as "HKCU\", so the path can
			// be opened under CurrentUser.
			reg = reg.Substring(5);

			int siteCount = 0;
			using(RegistryKeyEx key = RegistryEx.CurrentUser.OpenSubKey(reg)) 
			{
				// The count leaves out "-Summary" and "-Recent", as extract does; no key means no
				// sites yet.
				if(key != null)
					siteCount = key.SubKeyCount - Array.FindAll(key.GetSubKeyNames(), n => (CaseInsensitiveString)n == "-Summary" || (CaseInsensitiveString)n == "-Recent").Length;
			}

			// now take our setting tree
			KeyTree local = options.theValue as KeyTree;
			
			// generate last 2 keys of import package, next 2 keys because sites subkey starts from 0
			KeyTree importRecent	= new KeyTree("sites");

			// Appends one "-SiteN" name per imported site, numbered on from the existing count, so
			// imported sites never reuse an index already in the registry. Example: 3 existing
			// sites and 2 imported give -Site3 and -Site4.
			for(int i=(int)local.SubKeys.Length+siteCount;siteCount<i;siteCount++)
			{
				importRecent.AddSubKey(
					string.Format(CultureInfo.InvariantCulture,"-Site{0}",siteCount)
				);
			}

			return importRecent;
		}

		#endregion


		#region function MergeSitesNumberExtract

		/// <summary>
		/// Returns Path.sites.-Summary.Number of Sites value unchanged.
		/// </summary>
		/// <param name="options">Transform settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object MergeSitesNumberExtract(TransformOptions options)
		{
			return options.theValue;
		}

		#endregion

		#region function MergeSitesNumberInsert

		/// <summary>
		/// Combinte Number of Sites value and accessibility value.
		/// </summary>
		/// <param name="options">Transform settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object MergeSitesNumberInsert(TransformOptions options)
		{
			int importNumberOfSites = 0;
			if(options.theValue != null)
			{
				importNumberOfSites = Convert.ToInt32(options.theValue);
			}

			string reg = options.setting.Locations[0].Location;
			// The setting points at the value itself, so its leaf is removed to reach the key that
			// holds it.
			reg = RegistryPath.RemoveLeaf(reg);
			reg = reg.Substring(5);

			using(RegistryKeyEx key = RegistryEx.CurrentUser.OpenSubKey(reg)) 
			{
				int actualNumberOfSites = 0;
				if(key != null)
				{
					// The cast assumes "Number of Sites" exists and holds an integer. A missing
					// value causes an exception.
					actualNumberOfSites = (int)key.GetValue("Number of Sites");
				}

				// Adds the imported count to the count already on the target machine. Example: 4
				// imported plus 2 existing stores 6.
				importNumberOfSites += actualNumberOfSites;
			}

			return importNumberOfSites;
		}

		#endregion


		#region function ContainerDeleteExtract

		/// <summary>
		/// Returns the value unchanged.
		/// </summary>
		/// <param name="options">Transform settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object ContainerDeleteExtract(TransformOptions options) 
		{
			return options.theValue;
		}

		#endregion

		#region function ContainerDeleteInsert

		/// <summary>
		/// Remove Containers key. To avoide endless cycle for nabox3ds (because nabox3ds changes registry after
		/// every settings import) key containers will be removed after every import.
		/// </summary>
		/// <param name="options">Transform settings.</param>
		/// <returns>Returns changed settings.</returns>
		public object ContainerDeleteInsert(TransformOptions options) 
		{
			string reg = options.setting.Locations[0].Location;
			reg = RegistryPath.RemoveLeaf(reg);
			// Here the root is stripped with RemoveRoot, not with a fixed five-character cut.
			reg = RegistryPath.RemoveRoot(reg);

			using(RegistryKeyEx key = RegistryEx.CurrentUser.OpenSubKey(reg,true)) 
			{
				if(key != null && Array.Exists(key.GetSubKeyNames(), n => (CaseInsensitiveString)n == "Containers"))
				{
					// The Containers subtree is deleted on every import, and the value is passed
					// through unchanged.
					key.DeleteSubKeyTree("Containers");
				}
			}

			return options.theValue;
		}

		#endregion
	}
}
