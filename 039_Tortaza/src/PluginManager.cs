using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Tortaza
{
	/// <summary>
	/// Finds plug-in classes by the full name of an interface they implement, in the DLLs of the
	/// program's folder (the application base) and of its Plugins folder. One instance is made per class.
	/// </summary>
	public class PluginManager
	{
		private static PluginManager s_instance = null;
		private Hashtable m_instances = new Hashtable();
		private ArrayList m_assemblies = null;

		private PluginManager()
		{
		}

		public static PluginManager Instance
		{
			get
			{
				lock(typeof(PluginManager))
				{
					if(s_instance == null)
						s_instance = new PluginManager();
					return s_instance;
				}
			}
		}

		private static string[] Folders
		{
			get
			{
				string home = AppDomain.CurrentDomain.BaseDirectory;
				return new string[] { home, Path.Combine(home, "Plugins") };
			}
		}

		private ArrayList Assemblies
		{
			get
			{
				if(m_assemblies == null)
				{
					m_assemblies = new ArrayList();
					foreach(string folder in Folders)
					{
						if(!Directory.Exists(folder))
							continue;
						foreach(string file in Directory.GetFiles(folder, "*.dll"))
						{
							Assembly assembly = Load(file);
							if(assembly != null)
								m_assemblies.Add(assembly);
						}
					}
				}
				return m_assemblies;
			}
		}

		private static Assembly Load(string file)
		{
			try
			{
				return Assembly.LoadFrom(file);
			}
			catch(BadImageFormatException)
			{
			}
			catch(FileLoadException)
			{
			}
			return null;
		}

		/// <summary>
		/// One instance of every class in the plug-in DLLs that implements the interface.
		/// </summary>
		public object[] GetPlugins(string interfaceName)
		{
			lock(this)
			{
				ArrayList plugins = new ArrayList();
				foreach(Assembly assembly in Assemblies)
					AddPlugins(assembly, interfaceName, plugins);
				return plugins.ToArray();
			}
		}

		/// <summary>
		/// The first class in the named DLL (with or without ".dll", or a full path) that
		/// implements the interface; null when the DLL is missing or has none.
		/// </summary>
		public object GetPlugin(string dllName, string interfaceName)
		{
			lock(this)
			{
				Assembly assembly = FindAssembly(dllName);
				if(assembly == null)
					return null;
				ArrayList plugins = new ArrayList();
				AddPlugins(assembly, interfaceName, plugins);
				return plugins.Count == 0 ? null : plugins[0];
			}
		}

		/// <summary>
		/// Calls a public method by name on the DLL's plug-in for the interface and returns its result.
		/// </summary>
		public object InvokePluginMethod(string dllName, string interfaceName, string methodName, params object[] args)
		{
			object plugin = GetPlugin(dllName, interfaceName);
			if(plugin == null)
				throw new ArgumentException(string.Format("No {0} in {1}", interfaceName, dllName));
			MethodInfo method = plugin.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase);
			if(method == null)
				throw new MissingMethodException(plugin.GetType().FullName, methodName);
			return method.Invoke(plugin, args);
		}

		private Assembly FindAssembly(string dllName)
		{
			if(dllName == null || dllName.Length == 0)
				return null;
			string fileName = dllName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? dllName : dllName + ".dll";
			if(Path.IsPathRooted(fileName))
				return File.Exists(fileName) ? Load(fileName) : null;
			foreach(Assembly assembly in Assemblies)
				if(string.Compare(Path.GetFileName(assembly.Location), fileName, StringComparison.OrdinalIgnoreCase) == 0)
					return assembly;
			foreach(string folder in Folders)
			{
				string path = Path.Combine(folder, fileName);
				if(File.Exists(path))
					return Load(path);
			}
			return null;
		}

		private void AddPlugins(Assembly assembly, string interfaceName, ArrayList plugins)
		{
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch(ReflectionTypeLoadException e)
			{
				types = e.Types;
			}
			foreach(Type type in types)
			{
				if(type == null || !type.IsClass || type.IsAbstract || type.GetInterface(interfaceName) == null)
					continue;
				object plugin = m_instances[type];
				if(plugin == null)
				{
					plugin = Activator.CreateInstance(type, true);
					m_instances[type] = plugin;
				}
				plugins.Add(plugin);
			}
		}
	}
}
