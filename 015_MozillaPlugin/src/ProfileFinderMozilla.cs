/*
 * Reads a binary profile registry file and turns its entries into `Profile` objects, and creates
 * new profiles by launching the browser executable. `FindProfilesWorker` locates the file, reads
 * the root node offset and hands it to `ProcessNode`. `ProcessNode` walks sibling chains and
 * recurses into entries and subkeys, passing each key's name down. The default profile name is
 * kept in a field between nodes, so it must be read before the matching directory entry.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Threading;
using BrowserLib;
using Tortaza;

namespace MozillaPlugin
{
	/// <summary>
	/// This class finds all the Netscape and Mozillla profiles
	/// </summary>
	public class ProfileFinderMozilla : ProfileFinder
	{
		private const string c_appPathWindows = "Mozilla";
		private const string c_appPathLinux = ".mozilla";
		private const string c_profileInfoWindows = "registry.dat";
		private const string c_profileInfoLinux = "appreg";
		private const string c_currentProfile = "CurrentProfile";
		private const string c_directory = "directory";
		/// <summary>
		/// Offsets used when reading the file: the root offset is from the start of the file, and
		/// the others are added to a node's offset.
		/// </summary>
		private const int c_rootNodeOffset = 12;
		private const int c_keyType = 1;
		private const int c_stringType = 17;
		private const int c_deletedType = 128;
		private const int c_nameOffset = 4;
		private const int c_typeOffset = 10;
		private const int c_siblingOffset = 12;
		private const int c_subKeyOffset = 16;
		private const int c_entryOffset = 20;
		private const int c_valueOffset = 20;

		private string m_executablePath = null;
		/// <summary>
		/// Filled in when a `CurrentProfile` string is read and never cleared, so it carries over
		/// to later searches on the same instance.
		/// </summary>
		private string m_defaultProfileName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileFinderMozilla"/> class.
		/// </summary>
		/// <param name="executablePath">The executable path.</param>
		public ProfileFinderMozilla(string executablePath)
		{
			m_executablePath = executablePath;
		}

		/// <summary>
		/// Gets the application path from the existing environment.
		/// </summary>
		/// <value>The application path.</value>
		public override string ApplicationPath
		{
			get
			{
				string path;

				// windows
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.ApplicationData), c_appPathWindows);
				if (Directory.Exists(path))
				{
					return path;
				}

				// linux
				path = PathEx.Combine(EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolder.MyDocuments), c_appPathLinux);
				if (Directory.Exists(path))
				{
					return path;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Finds the Profiles.
		/// </summary>
		protected override void FindProfilesWorker()
		{
			try
			{
				string fileName = PathEx.Combine(ApplicationPath, c_profileInfoWindows);
				if (!FileEx.Exists(fileName))
				{
					// Uses the second file name only when the first is missing under
					// `ApplicationPath`.
					fileName = PathEx.Combine(ApplicationPath, c_profileInfoLinux);
				}
				if (!FileEx.Exists(fileName))
				{
					// If neither file exists, no profiles are added.
					return;
				}

				using (BinaryReader reader = new BinaryReader(new FileStreamEx(fileName, FileMode.Open)))
				{
					reader.BaseStream.Seek(c_rootNodeOffset, SeekOrigin.Begin);
					int nodeOffset = reader.ReadInt32();
					ProcessNode(reader, nodeOffset, string.Empty);
				}
			}
			catch (ThreadAbortException)
			{
				// let cancel clean this up
				throw;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Follows one sibling chain from `nodeOffset`, and recurses for entries and subkeys.
		/// `parentOrSiblingName` becomes the profile name of a `directory` value. For example, key
		/// `Work` with entry `directory` = `/p/w` adds profile `Work` at `/p/w`.
		/// </summary>
		private void ProcessNode(BinaryReader br, int nodeOffset, string parentOrSiblingName)
		{
			while (nodeOffset != 0)
			{
				// type - is this for us?
				br.BaseStream.Seek(nodeOffset + c_typeOffset, SeekOrigin.Begin);
				int type = br.ReadInt16();
				// A deleted node is skipped, but its sibling link is still followed below.
				if (type != c_deletedType)
				{
					// name - get name of node
					br.BaseStream.Seek(nodeOffset + c_nameOffset, SeekOrigin.Begin);
					int nameOffset = br.ReadInt32();
					int nameLength = br.ReadInt16();
					br.BaseStream.Seek(nameOffset, SeekOrigin.Begin);
					// Reads one character fewer than the stored length, so the last stored
					// character is dropped.
					string name = new string(br.ReadChars(nameLength - 1));

					// load node

					switch (type) 
					{
					case c_keyType:
						{
							// add entry stuff
							br.BaseStream.Seek(nodeOffset + c_entryOffset, SeekOrigin.Begin);
							int entryOffset = br.ReadInt32();
							if (entryOffset > 0)
							{
								ProcessNode(br, entryOffset, name);
							}

							// add subkey stuff
							br.BaseStream.Seek(nodeOffset + c_subKeyOffset, SeekOrigin.Begin);
							int subKeyOffset = br.ReadInt32();
							if (subKeyOffset > 0)
							{
								ProcessNode(br, subKeyOffset, name);
							}
							break;
						}
					case c_stringType:
						{
							// get data
							br.BaseStream.Seek(nodeOffset + c_valueOffset, SeekOrigin.Begin);
							int valueOffset = br.ReadInt32();
							int valueLength = br.ReadInt32();

							// A length of 0 or 1 would leave no characters once the last one is
							// dropped, so such values are ignored.
							if (valueLength > 1)
							{
								br.BaseStream.Seek(valueOffset, SeekOrigin.Begin);
								string value = new string(br.ReadChars(valueLength - 1));

								if (name == c_currentProfile)
								{
									m_defaultProfileName = value;
								}
								else if (name == c_directory)
								{
									Profile profile = new Profile();
									profile.Name = parentOrSiblingName;
									profile.Location = value;
									// This is true only if `CurrentProfile` was met earlier in the
									// walk.
									profile.IsDefaultProfile = (m_defaultProfileName == profile.Name);

									AddProfile(profile);
								}
							}

							break;
						}
					}
				}

				// move to next
				br.BaseStream.Seek(nodeOffset + c_siblingOffset, SeekOrigin.Begin);
				// A sibling offset of zero ends the loop.
				nodeOffset = br.ReadInt32();
			}
		}

		/// <summary>
		/// Adds the profile.
		/// </summary>
		/// <param name="profileName">Name of the profile.</param>
		public override void AddProfile(string profileName)
		{
			// remove spaces
			profileName = profileName.Replace(" ", string.Empty);

			// finally, launch a process to create a profile
			ExternalProcessLauncher runner = new ExternalProcessLauncher();
			runner.Executable = m_executablePath;
			// For example, `My Profile` becomes the arguments `-CreateProfile MyProfile
			// -NoSplash`.
			runner.Arguments = string.Format("-CreateProfile {0} -NoSplash", profileName);

			try
			{
				runner.LaunchProcess();
			}
			catch (ThreadAbortException)
			{
				// The thread abort is raised again by the runtime after this block ends.
				runner.Cancel();
			}
			catch (ExternalProcessException)
			{
			}
		}
	}
}
