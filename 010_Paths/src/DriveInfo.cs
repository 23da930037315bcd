/*
 * Records a set of drives (root name, display name and type) and, given another drive set, builds
 * a PathDictionary whose folder entries remap each old drive root to a new one. Merge sorts both
 * sets into per-type buckets with SortDisks and pairs the buckets by position with
 * MatchDriveCategory. It then handles network drives by display name and gives any leftovers a
 * free letter from C to Z. All results go into the FolderPaths of one new PathDictionary, where a
 * later write for the same key replaces an earlier one.
 */
using System;
using Tortaza;

namespace Paths
{
	[Serializable]
	public class DriveDictionary
	{
		public DriveDictionary()
		{
			// Fills m_drives by querying the drives present on this machine.
			Initialize();
		}

		public DriveDictionary(DriveInfo[] drives)
		{
			m_drives = drives;
		}

		public DriveInfo[] Drives
		{
			set
			{
				m_drives = value;
			}
			get
			{
				return m_drives;
			}
		}

		/// <summary>
		/// Determines all of the possible merge operations that
		//  need to be done based on the current drive configuration
		//  compared to the other drive configuration
		/// </summary>
		/// <param name="newDriveDictionary">The drive configuration to compare the current configuration to</param>
		/// <returns>The longest list of merge path operations that can be applied to the current configuration to yield the given configuration</returns>
		public PathDictionary Merge( DriveDictionary newDriveDictionary )
		{
			// Each entry added below maps an old drive name (key) to the drive name it should
			// become (value).
			PathDictionary pathSrcDictionary = new PathDictionary();

			System.Collections.ArrayList unknownDisks = new System.Collections.ArrayList();
			System.Collections.ArrayList removableDisks = new System.Collections.ArrayList();
			System.Collections.ArrayList localDisks = new System.Collections.ArrayList();
			System.Collections.ArrayList networkDisks = new System.Collections.ArrayList();
			System.Collections.ArrayList cdDisks = new System.Collections.ArrayList();
			System.Collections.ArrayList ramDisks = new System.Collections.ArrayList();

			SortDisks
			(
				Drives,
				unknownDisks,
				removableDisks,
				localDisks,
				networkDisks,
				cdDisks,
				ramDisks
			);

			System.Collections.ArrayList unknownDisksNew = new System.Collections.ArrayList();
			System.Collections.ArrayList removableDisksNew = new System.Collections.ArrayList();
			System.Collections.ArrayList localDisksNew = new System.Collections.ArrayList();
			System.Collections.ArrayList networkDisksNew = new System.Collections.ArrayList();
			System.Collections.ArrayList cdDisksNew = new System.Collections.ArrayList();
			System.Collections.ArrayList ramDisksNew = new System.Collections.ArrayList();

			SortDisks
			(
				newDriveDictionary.Drives,
				unknownDisksNew,
				removableDisksNew,
				localDisksNew,
				networkDisksNew,
				cdDisksNew,
				ramDisksNew
			);

			// Each type is paired only with the same type on the other side; network drives are
			// not passed here and are handled by the loop below.
			MatchDriveCategory( pathSrcDictionary, unknownDisks, unknownDisksNew );
			MatchDriveCategory( pathSrcDictionary, removableDisks, removableDisksNew );
			MatchDriveCategory( pathSrcDictionary, localDisks, localDisksNew );
			MatchDriveCategory( pathSrcDictionary, cdDisks, cdDisksNew );
			MatchDriveCategory( pathSrcDictionary, ramDisks, ramDisksNew );

			System.Collections.ArrayList unknownDisksLeft = new System.Collections.ArrayList();
			System.Collections.ArrayList keptDiskNames = new System.Collections.ArrayList();

			// Each old network drive is compared against every new drive of any type. If a new
			// drive has the same display name, the old one maps to that drive's name, and the last
			// such drive in the array wins. If no new drive uses the same name, the drive keeps
			// its name and its letter is reserved. Otherwise it is set aside for letter
			// allocation. For example, an old network Z:\ whose new Z:\ is a local disk with a
			// different display name is set aside.
			foreach( DriveInfo unknownDisk in networkDisks )
			{
				// Check if anything unknown exists
				bool bSameNameFound = false;
				DriveInfo sameNameDisplayFound = null;

				foreach( DriveInfo newUnknownDisk in newDriveDictionary.Drives )
				{
					if( newUnknownDisk.Name == unknownDisk.Name ) bSameNameFound = true;
					if( newUnknownDisk.DisplayName == unknownDisk.DisplayName) sameNameDisplayFound = newUnknownDisk;
				}

				if( sameNameDisplayFound != null )
				{
					pathSrcDictionary.FolderPaths[unknownDisk.Name] = sameNameDisplayFound.Name;
				}
				else
				{
					if( !bSameNameFound )
					{
						pathSrcDictionary.FolderPaths[unknownDisk.Name] = unknownDisk.Name;
						keptDiskNames.Add( unknownDisk.Name );
					}
					else
					{
						unknownDisksLeft.Add( unknownDisk );
					}
				}
			}

			// Maps each upper-case root "X:\" to whether that letter is still free; A and B are
			// never offered.
			System.Collections.Hashtable unusedDrives = new System.Collections.Hashtable();

			// Drives are case insensitive, and some of these are unknown drives

			for( char letter = 'C'; letter <= 'Z'; ++letter )
			{
				unusedDrives[letter + ":\\"] = true;
			}

			foreach( DriveInfo newDrive in newDriveDictionary.Drives )
			{
				// Upper-casing makes a new drive named "d:\" occupy the same key as "D:\".
				unusedDrives[newDrive.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture)] = false;
			}

			foreach( string keptDiskName in keptDiskNames )
			{
				unusedDrives[keptDiskName.ToUpper(System.Globalization.CultureInfo.InvariantCulture)] = false;
			}

			foreach( DriveInfo unavailableDrive in unknownDisksLeft )
			{
				string chosenDrive = null;

				for( char letter = 'C'; letter <= 'Z'; ++letter )
				{
					// The cast is valid because every key from C to Z was set to a bool above.
					if( (bool)unusedDrives[letter + ":\\"] )
					{
						chosenDrive = letter + ":\\";
						unusedDrives[chosenDrive] = false;
						break;
					}
				}

				// Once all 24 letters are taken, the drive gets no mapping at all and is only
				// logged.
				if( chosenDrive == null )
				{
					Resources resources = new Tortaza.Resources
					(
						"Paths.MyResources",
						GetType().Assembly
					);

					Log.Instance.LogItem
					(
						string.Format( resources.GetString( "NoMoreDrives" ), unavailableDrive.Name ),
						Log.LogLevel.Full
					);
				}
				else
				{
					pathSrcDictionary.FolderPaths[unavailableDrive.Name] = chosenDrive;
				}
			}

			return pathSrcDictionary;
		}

		private void Initialize()
		{
			// m_drives ends up with one DriveInfo per returned drive, in the same order.
			string[] choices = Drive.GetDrives();

			m_drives = new DriveInfo[choices.Length];

			for( int i = 0 ; i < choices.Length ; ++i )
			{
				string choice = choices[i];

				m_drives[i] = new DriveInfo
				(
					choice,
					Drive.GetDisplayName( choice ),
					Drive.GetDriveType( choice )
				);
			}
		}

		private void SortDisks
		(
			DriveInfo[] drives,
			System.Collections.ArrayList unknownDisks,
			System.Collections.ArrayList removableDisks,
			System.Collections.ArrayList localDisks,
			System.Collections.ArrayList networkDisks,
			System.Collections.ArrayList cdDisks,
			System.Collections.ArrayList ramDisks
		)
		{
			foreach( DriveInfo info in drives )
			{
				// Types outside these six cases land in no bucket, so Merge never maps them.
				switch( info.Type )
				{
				case Tortaza.Drive.EDriveType.UnknownDiskType:
					unknownDisks.Add( info );
					break;
				case Tortaza.Drive.EDriveType.RemovableDiskType:
					removableDisks.Add( info );
					break;
				case Tortaza.Drive.EDriveType.LocalDiskType:
					localDisks.Add( info );
					break;
				case Tortaza.Drive.EDriveType.NetworkDiskType:
					networkDisks.Add( info );
					break;
				case Tortaza.Drive.EDriveType.CdDiskType:
					cdDisks.Add( info );
					break;
				case Tortaza.Drive.EDriveType.RamDiskType:
					ramDisks.Add( info );
					break;
				}
			}
		}

		private void MatchDriveCategory
		(
			PathDictionary pathSrcDictionary,
			System.Collections.ArrayList sourceDrives,
			System.Collections.ArrayList destDrives
		)
		{
			// Source drives are paired with destination drives by index. Surplus source drives map
			// to the last destination drive, and with no destination drives every source drive
			// maps to itself. For example, local sources C:, D:, E: and destinations C:, F: give
			// C→C, D→F and E→F.
			for( int i = 0 ; i < sourceDrives.Count ; ++i )
			{
				DriveInfo sourceDrive = (DriveInfo)sourceDrives[i];

				// No drives of this kind on the other side, keep the same name
				if( destDrives.Count == 0 )
				{
					pathSrcDictionary.FolderPaths[sourceDrive.Name] = sourceDrive.Name;
				}
				else if( i + 1 > destDrives.Count )
				{
					DriveInfo destDrive = (DriveInfo)destDrives[destDrives.Count - 1];
					// Last drive found of this kind is still lacking
					pathSrcDictionary.FolderPaths[sourceDrive.Name] = destDrive.Name;
				}
				else
				{
					DriveInfo destDrive = (DriveInfo)destDrives[i];

					pathSrcDictionary.FolderPaths[sourceDrive.Name] = destDrive.Name;
				}
			}
		}

		DriveInfo[] m_drives = null;

		/// <summary>
		/// Merge compares Name and DisplayName with ==, so matching here is case-sensitive.
		/// </summary>
		[Serializable]
		public class DriveInfo
		{
			public DriveInfo()
			{}

			public DriveInfo( string name, string displayName, Tortaza.Drive.EDriveType type )
			{
				m_name = name;
				m_displayName = displayName;
				m_type = type;
			}

			public string Name
			{
				set{ m_name = value; }
				get{ return m_name; }
			}

			public string DisplayName
			{
				set{ m_displayName = value; }
				get{ return m_displayName; }
			}

			public Tortaza.Drive.EDriveType Type
			{
				set{ m_type = value; }
				get{ return m_type; }
			}

			string m_name = string.Empty;
			string m_displayName = string.Empty;
			/// <summary>
			/// With the parameterless constructor, the type stays UnknownDiskType, so SortDisks
			/// places the drive in the unknown bucket.
			/// </summary>
			Tortaza.Drive.EDriveType m_type = Tortaza.Drive.EDriveType.UnknownDiskType;
		}
	}
}
