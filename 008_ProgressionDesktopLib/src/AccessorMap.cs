/*
 * Routes reads and writes of package settings to plugin accessors chosen by a location's type and
 * sub-type. The constructor asks the plugin manager for every IAccessor plugin and keeps each one
 * in a list. It also registers each plugin under every type and sub-type pair the plugin reports,
 * with all keys lowercased. Extract and Insert look up the pair and hand the location to that
 * accessor. An unknown pair makes Extract return null and makes Insert do nothing.
 * InitializeSymbolTable and Close go through the list, so they reach every plugin even if a later
 * registration replaced it in the lookup table.
 */
using System;
using System.Globalization;
using System.Collections;
using Tortaza;
using SettingsPackageLib;

namespace ProgressionDesktopLib
{
	public class AccessorMap
	{
		public AccessorMap()
		{
			PluginManager plugMgr = PluginManager.Instance;
			object[] plugs = plugMgr.GetPlugins("SettingsPackageLib.IAccessor");

			foreach (IAccessor plug in plugs)
			{
				// Each plugin is kept here once, however many pairs it registers, so Close and
				// InitializeSymbolTable call it exactly once.
				m_accessorList.Add(plug);

				foreach (string supportedType in plug.SupportedTypes())
				{
					foreach (string supportedSubType in plug.SupportedSubTypes(supportedType))
						Register(supportedType, supportedSubType, plug);
				}
			}
		}

		public void InitializeSymbolTable(SymbolTable paths)
		{
			foreach (IAccessor accessor in m_accessorList)
				accessor.InitializeSymbolTable(paths);
		}

		public void Close()
		{
			foreach (IAccessor accessor in m_accessorList)
				accessor.Close();
		}

		public object Extract(PackageLocation location)
		{
			IAccessor accessor = LookupAccessor(location.Type, location.SubType);
			if (accessor == null)
				return null;

			// Only the three exception types below are rethrown. Any other failure is swallowed
			// and gives null, the same result as an unregistered type.
			try
			{
				return accessor.Extract(location);
			}
		
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}

			catch (Progression.PlatformNeutralPackageOutOfDiskSpaceException)
			{
				throw;
			}

			catch (AbortPackageMigrationForUserException)
			{
				throw;
			}

			catch (System.Exception e)
			{
				e = ExceptionHelper.GetInnermostException(e);
				return null;
			}
		}

		public void Insert(PackageLocation location, object theValue)
		{
			IAccessor accessor = LookupAccessor(location.Type, location.SubType);
			if (accessor != null)
			{
				// Only these two exception types are let through here. Any other exception is
				// reduced to its innermost cause and logged at Normal level, and the call returns
				// as if it had succeeded.
				try
				{
					accessor.Insert(location, theValue);
				}

                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }

                catch (AbortPackageMigrationForUserException)
                {
                    throw;
                }

				catch (System.Exception e)
				{
					e = ExceptionHelper.GetInnermostException(e);
					Log.Instance.LogItem(e.Message.TrimEnd(), Log.LogLevel.Normal);
				}
			}
		}

		/// <summary>
		/// Keys are lowercased with the invariant culture so that differently cased names match at
		/// lookup. Registering the same pair again replaces the earlier accessor.
		/// </summary>
		public void Register(string type, string subType, IAccessor accessor)
		{ 
			type = type.ToLower(CultureInfo.InvariantCulture);
			subType = subType.ToLower(CultureInfo.InvariantCulture);

			if (!m_accessors.ContainsKey(type)) // create a sub-table
				m_accessors[type] = new Hashtable();

			Hashtable accessors = (Hashtable) m_accessors[type];
			accessors[subType] = accessor;
		}

		protected IAccessor LookupAccessor(string type, string subType)
		{
			type = type.ToLower(CultureInfo.InvariantCulture);
			subType = subType.ToLower(CultureInfo.InvariantCulture);

			IAccessor theAccessor = null;

			// Returns null if either the type, or the sub-type under that type, has no entry.
			if (m_accessors.ContainsKey(type))
			{
				Hashtable accessors = (Hashtable) m_accessors[type];
				if (accessors.ContainsKey(subType))
				{
					theAccessor = (IAccessor) accessors[subType];
				}
			}

			return theAccessor;
		}

		// Lookup is a two tiered hash table. Firstly it indexes by type. The sub hash table then indexes by sub-type.
		// The return value is then that accessor
		private Hashtable m_accessors = new Hashtable();

		// IAccessors need to be closed when we're finished
		private ArrayList m_accessorList = new ArrayList();
	}

}
