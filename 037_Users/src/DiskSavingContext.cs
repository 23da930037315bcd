using System;
using System.CodeDom;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

using Tortaza;
using Tortaza.PInvoke;

namespace Users
{
	/// <summary>
	/// Base for contexts that move data aside on disk while another user's settings are in place.
	/// Unload must undo Load.
	/// </summary>
	public abstract class DiskSavingContext
	{
		/// <summary>
		/// Performs any setup necessary to prepare for switching the registry context.
		/// This method must return true if it is safe for Unload to be called later,
		/// or false if Load failed.
		/// </summary>
		public abstract bool Load();

		/// <summary>
		/// Resets the context to the state it was at before Load was called. If Load was
		/// not called, Unload should do nothing. 
		/// </summary>
		public abstract bool Unload();

		#region Protected Region

		/// <summary>
		/// Gets the local path where temp storage for this application is stored.
		/// This method also ensures that this directory already exists before
		/// returning.
		/// </summary>
		protected string GetBaseSavedPath()
		{
			// The folder is the current user's application data plus the entry assembly's name, so
			// separate programs keep separate copies. It is created if it is missing.
			string savedPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			savedPath = PathEx.Combine(savedPath, "Tortaza");
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			savedPath = PathEx.Combine(savedPath, entryAssembly.GetName().Name);
			Directory.CreateDirectory(savedPath);

			return savedPath;
		}

		#endregion
	}
}
