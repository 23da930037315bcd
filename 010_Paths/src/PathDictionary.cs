using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

using Tortaza;

namespace Paths
{
	/// <summary>
	/// This class actualy contains the dictionary of path mappings
	/// </summary>
	[Serializable]
	public class PathDictionary
	{
		/// <summary>
		/// All three members are read and written directly by AddPaths on other instances.
		/// </summary>
		protected FilePathDictionary m_filePaths;
		protected FolderPathDictionary m_folderPaths;
		protected string m_globalDestination;

		public PathDictionary()
		{
			m_filePaths = new FilePathDictionary();
			m_folderPaths = new FolderPathDictionary();
			// The placeholder means no global destination is set.
			m_globalDestination = PlaceholderDestination;
		}

		public PathDictionary( StringDictionary filePaths, StringDictionary folderPaths, string globalDestination )
		{
			m_filePaths = new FilePathDictionary( filePaths );
			m_folderPaths = new FolderPathDictionary( folderPaths );
			m_globalDestination = globalDestination == null ? PlaceholderDestination : globalDestination;
		}

		/// <summary>
		/// Copies the given dictionary entirely
		/// </summary>
		/// <param name="copyMe">The dictionary to copy</param>
		public PathDictionary( PathDictionary copyMe )
		{
			// Copies entry by entry through the indexers, so keys are normalized again in the new
			// instance.
			m_filePaths = new FilePathDictionary();
			m_folderPaths = new FolderPathDictionary();

			foreach( string key in copyMe.FilePaths.Keys )
			{
				m_filePaths[key] = copyMe.FilePaths[key];
			}

			foreach( string key in copyMe.FolderPaths.Keys )
			{
				m_folderPaths[key] = copyMe.FolderPaths[key];
			}

			m_globalDestination = copyMe.GlobalDestination;
		}

		public FilePathDictionary FilePaths
		{
			set{ m_filePaths = value; }
			get{ return m_filePaths; }
		}

		public FolderPathDictionary FolderPaths
		{
			set{ m_folderPaths = value; }
			get{ return m_folderPaths; }
		}

		public string GlobalDestination
		{
			set
			{
				m_globalDestination = value == null ? PlaceholderDestination : value;
			}
			get
			{
				return m_globalDestination;
			}
		}

		public virtual string TranslateEmbeddedPath( string path )
		{
			string translatedPath = path;
			TranslateEmbeddedPath( ref translatedPath );
			return translatedPath;
		}

		/// <summary>
		/// Only the first drive-style path found in the string is considered. If it is quoted, only
		/// the text up to the closing quote is translated and the rest of the string is kept.
		/// Returns false when no "X:\" appears.
		/// </summary>
		public virtual bool TranslateEmbeddedPath( ref string path )
		{
			// This checks if any Embedded path can be reached for this path

			Regex reg = new Regex( @"[A-Za-z]:\\" );
			Match match = reg.Match( path );

			if( match.Success )
			{
				// Check if there are quotes before this path
				if( match.Index > 0 && path[match.Index - 1] == '"' )
				{
					// OK, lets see if there is another quote after the path
					int otherQuotePos = path.IndexOf( "\"", match.Index );

					if( otherQuotePos == -1 )
					{
						// None found, just pass the remainder of the string
						string remainder = path.Substring( match.Index );

						bool bTranslated = TranslateUnknownFilePathItem( ref remainder );

						if( bTranslated )
						{
							path = path.Substring( 0, match.Index ) + remainder;
						}

						return bTranslated;
					}
					else
					{
						// Other quote found
						string remainder = path.Substring
						(
							match.Index,
							otherQuotePos - match.Index
						);

						bool bTranslated = TranslateUnknownFilePathItem( ref remainder );

						if( bTranslated )
						{
							path = path.Substring( 0, match.Index ) + remainder +
								path.Substring( otherQuotePos );
						}

						return bTranslated;
					}
				}
				else
				{
					// No quotes, just pass the whole string as a potential file
					return TranslateUnknownFilePathItem
					(
						ref path
					);
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// An exact file entry wins. Otherwise the text is treated as a folder, which may also fall
		/// back to the global destination.
		/// </summary>
		protected virtual bool TranslateUnknownFilePathItem( ref string path )
		{
			// FilePaths, check if explicitly listed
			if
			(
				m_filePaths.ContainsKey( path ) &&
				!((string)m_filePaths[path]).StartsWith( PlaceholderDestination )
			)
			{
				path = (string)m_filePaths[path];

				return true;
			}
			else
			{
				// Might be part of some folder
				return TranslateFolder
				(
					ref path
				);
			}
		}

		public virtual string TranslateFile( string path )
		{
			string translatedPath = path;
			TranslateFile( ref translatedPath );
			return translatedPath;
		}

		/// <summary>
		/// Translates a given file using this path dictionary, replacing old
		/// drives and paths by new ones.
		/// </summary>
		/// <param name="path">Input path</param>
		/// <returns>True if a match was found, false otherwise</returns>
		public virtual bool TranslateFile( ref string path )
		{
			// FilePaths, check if explicitly listed
			if
			(
				m_filePaths.ContainsKey( path ) &&
				!((string)m_filePaths[path]).StartsWith( PlaceholderDestination )
			)
			{
				path = (string)m_filePaths[path];

				// All right, we're done
				return true;
			}
			else
			{
				// The file name is kept and only its directory is remapped, including any
				// global-destination fallback.
				string directory = PathEx.GetDirectoryName( path );

				// Check if the file's directory can be translated
				if( TranslateFolder( ref directory ) )
				{
					// Drive was found, remap file
					string fileName = PathEx.GetFileName( path );
					path = PathEx.Combine( directory, fileName );
					return true;
				}
			}

			return false;
		}

		public virtual string TranslateFolder( string path )
		{
			string translatedPath = path;
			TranslateFolder( ref translatedPath );
			return translatedPath;
		}

		/// <summary>
		/// Translates a given folder using this path dictionary, replacing old
		/// drives and paths by new ones.
		/// </summary>
		/// <param name="path">Input path</param>
		/// <returns>True if a match was found, false otherwise</returns>
		public virtual bool TranslateFolder( ref string path )
		{
			if( path == null )
			{
				return false;
			}

			// Empty remaps to global destination
			if( path == string.Empty )
			{
				// Avoid the assignment if possible
				if( m_globalDestination == PlaceholderDestination )
				{
					return false;
				}

				// Blank folder
				path = m_globalDestination;

				return true;
			}

			// Everything starts out case insensitive
			string lowerCasePath = path.ToLower( CultureInfo.InvariantCulture );
			bool bAppendSlash = false;

			// Add extra slash if it doesn't exist already
			if( lowerCasePath[lowerCasePath.Length-1] != PathEx.DirectorySeparatorChar )
			{
				bAppendSlash = true;

				lowerCasePath += PathEx.DirectorySeparatorChar;
			}

			// Look for the largest matching line in the dictionary, and modify it
			int bestIndexMatch = -1;
			int longestPathFound = 0;
			string matchedKey = null;

			foreach( string potentialMatchingKey in m_folderPaths.LowerKeys )
			{
				// Paths with a star destination should NEVER appear in the lookup table
				// but let's check it anyway
				if( !((string)m_folderPaths[potentialMatchingKey]).StartsWith( PlaceholderDestination ) )
				{
					// Found one, see how long it is
					int startIndex = lowerCasePath.IndexOf( potentialMatchingKey );

					// Check if anything was found
					if( startIndex != -1 )
					{
						int curLength = potentialMatchingKey.Length;

						// Check if this is the longest path so far
						if( curLength > longestPathFound )
						{
							longestPathFound = curLength;
							bestIndexMatch = startIndex;
							matchedKey = potentialMatchingKey;
						}

						// If we have found a path that is equal to the string we are
						// matching against, then no other possible keys can replace it,
						// so we have found the largest possible match.
						if( curLength == path.Length )
						{
							break;
						}
					}
				}
			}

			if( matchedKey != null )
			{
				// Matched against a physical path in the dictionary

				// Get replacement path
				string replacementPath = m_folderPaths[matchedKey] as string;

				// If name is equal length to pattern, only show directory name,
				// if we didn't do this we'd get double slashes
				string pathAfterMatch;

				// True only when the key consumed the appended slash, meaning the whole input
				// matched. The replacement's trailing separator is then dropped so the caller's
				// missing slash is preserved. For example, "C:\a" with key "c:\a\" mapped to
				// "D:\b\" gives "D:\b".
				if( bestIndexMatch + longestPathFound > path.Length )
				{
					replacementPath = replacementPath.Substring
					(
						0,
						replacementPath.Length - 1
					);
					pathAfterMatch = string.Empty;
				}
				else
				{
					// We got more
					pathAfterMatch = path.Substring
					(
						bestIndexMatch + longestPathFound
					);

					// Could be more that needs to be remapped
					Regex re = new Regex( @"[A-Za-z]:\\" );

					// Text after the match may hold further drive paths, for example in lists;
					// each is translated recursively.
					if( re.IsMatch( pathAfterMatch ) )
					{
						TranslateFolder( ref pathAfterMatch );
					}
				}

				path = path.Substring( 0, bestIndexMatch ) +
					replacementPath + pathAfterMatch;

				// A bare "D:" is turned into the root "D:\".
				if( path.Length == 2 && path[1] == PathEx.VolumeSeparatorChar )
				{
					// drive designation, add the directory separator
					path += PathEx.DirectorySeparatorChar;
				}

				return true;
			}
			else if( m_globalDestination != PlaceholderDestination )
			{
				// Path wasn't found in dictionary, but we have a global map
				// destination, so we remap it onto that

				if( path.Length >= 2 && path[1] == ':' )
				{
					// Remove the ':' from the whole path and then join it
					path = path.Remove( 1, 1 );
				}

				path = PathEx.Combine( m_globalDestination, path );

				return true;
			}

			// No modification was done
			return false;
		}

		/// <summary>
		/// How many paths is contained in this dictionary. This includes file, folder, and global.
		/// </summary>
		public int Count
		{
			get
			{
				// The global destination counts as one entry only when it is set.
				return m_filePaths.Count + m_folderPaths.Count +
					( m_globalDestination == PlaceholderDestination ? 0 : 1 );
			}
		}

		/// <summary>
		/// Checks if the given string is a name in the file paths
		/// dictionary.
		/// </summary>
		/// <param name="key">The name of the file</param>
		/// <returns>True if it is, false if not</returns>
		public bool ContainsFile( string key )
		{
			return m_filePaths.ContainsKey( key );
		}

		/// <summary>
		/// Checks if the given string is a name in the folder paths
		/// dictionary.
		/// </summary>
		/// <param name="key">The name of the folder</param>
		/// <returns>True if it is, false if not</returns>
		public bool ContainsFolder( string key )
		{
			return m_folderPaths.ContainsKey( key );
		}

		/// <summary>
		/// Adds all of the paths from the given dictionary to the path manager,
		/// entries with the same name are replaced.
		/// </summary>
		/// <param name="dictionary">Dictionary to add paths from</param>
		public void AddPaths( PathDictionary dictionary )
		{
			// Incoming entries overwrite same-key entries, but an existing global destination is
			// never replaced.
			if( dictionary == null ) return;

			// Add file and folder paths
			foreach( string key in dictionary.m_filePaths.Keys )
			{
				m_filePaths[key] = dictionary.m_filePaths[key];
			}
			foreach( string key in dictionary.m_folderPaths.Keys )
			{
				m_folderPaths[key] = dictionary.m_folderPaths[key];
			}

			// Set global destination as well, if any was set
			if( m_globalDestination == PlaceholderDestination &&
				dictionary.GlobalDestination != PlaceholderDestination )
			{
				m_globalDestination = dictionary.GlobalDestination;
			}
		}

		public void DebugDump()
		{
		}

		#region Persistence

		/// <summary>
		/// A destination starting with this marks a mapping with no destination. Such entries are
		/// never applied and can be dropped when saving.
		/// </summary>
		public const string PlaceholderDestination = "*";

		const string PathElement = "Path";
		const string SourceElement = "Source";
		const string DestinationElement = "Destination";
		const string PathTypeElement = "PathType";
		const string FileValue = "File";
		const string FolderValue = "Folder";
		const string GlobalValue = "Global";

		/// <summary>
		/// The global destination is not written here, only file and folder entries.
		/// </summary>
		public void Serialize
		(
			XmlElement pathsElement,
			bool dropUnimportantItems
		)
		{
			SerializePaths( pathsElement, FilePaths, true, dropUnimportantItems );
			SerializePaths( pathsElement, FolderPaths, false, dropUnimportantItems );
		}

		protected void SerializePaths
		(
			XmlElement pathsElement,
			StringDictionary fileOrFolderPathDictionary,
			bool filePathDictionary,
			bool dropUnimportantItems
		)
		{
			XmlDocument doc = pathsElement.OwnerDocument;

			// Add all path names
			foreach( string key in fileOrFolderPathDictionary.Keys )
			{
				string destPath = fileOrFolderPathDictionary[key];

				// Add these only if creating local user file, since settings are
				// only relevant for this installation
				if( dropUnimportantItems && destPath.StartsWith( PlaceholderDestination ) )
				{
					continue;
				}

				// The element is appended to the document before its children are filled in; the
				// resulting XML is the same.
				XmlElement pathElement = doc.CreateElement( PathElement );

				// Add the singleton element onto the path node
				pathsElement.AppendChild( pathElement );

				// We got source path
				XmlElement sourceElement = doc.CreateElement( SourceElement );
				sourceElement.InnerText = key;

				pathElement.AppendChild( sourceElement );

				// We got a destination path
				XmlElement destElement = doc.CreateElement( DestinationElement );
				destElement.InnerText = destPath;

				pathElement.AppendChild( destElement );

				// Add a path type indication, e.g. {File} or {Folder} as a
				// mark of the PathDictionary files to distinguish from the
				// other contexts of PathElements in the data files
				XmlElement pathTypeElement = doc.CreateElement( PathTypeElement );
				pathTypeElement.InnerText = filePathDictionary ? FileValue : FolderValue;

				pathElement.AppendChild( pathTypeElement );
			}
		}

		/// <summary>
		/// Adds to the existing entries rather than clearing them first. Each Path element needs a
		/// Destination child, and a Source child too unless it is global, or reading it throws.
		/// </summary>
		public void Deserialize( XmlNode pathsElement )
		{
			// Read path dictionary
			XmlNodeList pathNodes = pathsElement.SelectNodes( PathElement );

			// Go through the paths
			foreach( XmlElement path in pathNodes )
			{
				// Read source node
				XmlNode sourceNode = path.SelectSingleNode( SourceElement );

				// Read destination node
				XmlNode destinationNode = path.SelectSingleNode( DestinationElement );

				// Read path type element, this allows for better zip feature, since
				// old zips had a different format
				XmlNode pathTypeNode = path.SelectSingleNode( PathTypeElement );

				bool bGlobalPath = false;
				bool bFilePath = false;

				// If the path type element is null, we have an element from
				// an older format version
				if( pathTypeNode == null )
				{
					// Check if empty source element and no data
					if
					(
						sourceNode == null ||
						sourceNode.InnerText == string.Empty
					)
					{
						// Old style global path
						bGlobalPath = true;
					}
					else
					{
						// Old style division between files and folders was
						// to check for the trailing '\'/'/' character in the
						// source element.
						bFilePath = !
						(
							sourceNode.InnerText.EndsWith( "/" ) ||
							sourceNode.InnerText.EndsWith( @"\" )
						);
					}
				}
				else
				{
					// New style format, check the type
					bGlobalPath = pathTypeNode.InnerText == GlobalValue;
					// Any unrecognized type value falls through to the folder table.
					bFilePath = pathTypeNode.InnerText == FileValue;
				}

				if( bGlobalPath )
				{
					GlobalDestination = destinationNode.InnerText;
				}
				else if( bFilePath )
				{
					FilePaths[sourceNode.InnerText] = destinationNode.InnerText;
				}
				else
				{
					FolderPaths[sourceNode.InnerText] = destinationNode.InnerText;
				}
			}
		}

		#endregion

		/// <summary>
		/// Keys are stored lower-cased for case-insensitive lookup, while a side table keeps the
		/// last casing set for each key so Keys can show it. Setting an empty key or empty value is
		/// silently ignored.
		/// </summary>
		[Serializable]
		public class FilePathDictionary : Tortaza.SerializableStringDictionary, ISerializable
		{
			private SerializableStringDictionary lowerCaseKeyToCorrectCase = new SerializableStringDictionary();

			public FilePathDictionary()
			{
			}

			public FilePathDictionary( StringDictionary copyMe )
			{
				if( copyMe != null )
				{
					foreach( string key in copyMe.Keys )
					{
						this[key] = copyMe[key];
					}
				}
			}

			public FilePathDictionary( SerializationInfo info, StreamingContext context ) : base (info, context)
			{
				// The side table is restored separately because the base class knows nothing about
				// it.
				this.lowerCaseKeyToCorrectCase = (SerializableStringDictionary)info.GetValue( "lowerCaseKeyToCorrectCase", typeof(SerializableStringDictionary) );
			}

			public override void GetObjectData( SerializationInfo info, StreamingContext context )
			{
				base.GetObjectData (info, context);
				info.AddValue( "lowerCaseKeyToCorrectCase", this.lowerCaseKeyToCorrectCase );
			}

			public override string this[string key]
			{
				get
				{
					return (string)(base[key.ToLower( System.Globalization.CultureInfo.InvariantCulture )]);
				}
				set
				{
					// A null key or value throws here, while an empty one is skipped.
					if( key.Length > 0 && value.Length > 0 )
					{
						// Every key is case insensitive, so we standardize always to lowercase
						string lowerCaseKey = key.ToLower( CultureInfo.InvariantCulture );

						base[lowerCaseKey] = value;

						// So we can extract the case version of every key later when displaying
						this.lowerCaseKeyToCorrectCase[lowerCaseKey] = key;
					}
				}
			}

			public override void Add( string key, string value )
			{
				// ContainsKey is case-insensitive, so adding "C:\A" after "c:\a" throws.
				if( this.ContainsKey( key ) )
				{
					throw new ArgumentException(string.Format("The key {0} already exists in this dictionary", key));
				}

				// use indexer to set lowercase key and correct case
				this[key] = value;
			}

			public override void Clear()
			{
				this.lowerCaseKeyToCorrectCase.Clear();
				base.Clear ();
			}

			public override void Remove( string key )
			{
				string lowerCaseKey = key.ToLower( CultureInfo.InvariantCulture );

				// remove both the lowercase key and the correct case key
				this.lowerCaseKeyToCorrectCase.Remove(lowerCaseKey);
				base.Remove(lowerCaseKey);
			}

			public override bool ContainsKey( string key )
			{
				return base.ContainsKey( key.ToLower( CultureInfo.InvariantCulture ) );
			}

			/// <summary>
			/// Returns a list of the keys in the dictionary in correct case
			/// </summary>
			public override ICollection Keys
			{
				get
				{
					// Retrieve the list of keys from the lookup dictionary, which contains
					// correct case keys
					return this.lowerCaseKeyToCorrectCase.Values;
				}
			}

			/// <summary>
			/// Returns a list of the keys in the dictionary in lower case
			/// </summary>
			public ICollection LowerKeys
			{
				get
				{
					// Retrieve the list of keys from the dictionary object itself, which is lowercase
					return base.Keys;
				}
			}

			public string GetCorrectCaseForKey( string key )
			{
				return this.lowerCaseKeyToCorrectCase[key];
			}
		}

		/// <summary>
		/// Adds a trailing separator to every key and value so prefix matching works on whole
		/// folder names. A second table maps each slash-appended key back to the form it was
		/// entered in.
		/// </summary>
		[Serializable]
		public class FolderPathDictionary : FilePathDictionary
		{
			private SerializableStringDictionary newSlashToOriginalSlash = new SerializableStringDictionary();

			public FolderPathDictionary()
			{
			}

			public FolderPathDictionary( SerializationInfo info, StreamingContext context ) : base (info, context)
			{
				this.newSlashToOriginalSlash = (SerializableStringDictionary)info.GetValue( "newSlashToOriginalSlash", typeof(SerializableStringDictionary) );
			}

			public override void GetObjectData( SerializationInfo info, StreamingContext context )
			{
				base.GetObjectData (info, context);
				info.AddValue( "newSlashToOriginalSlash", this.newSlashToOriginalSlash );
			}

			public FolderPathDictionary( StringDictionary copyMe ) : base( copyMe )
			{
			}

			public override string this[string key]
			{
				get
				{
					// Reads normalize the key the same way writes do, so "c:\a" and "c:\a\" find
					// the same entry.
					if( key.Length > 0 && key[key.Length - 1] != PathEx.DirectorySeparatorChar )
					{
						key += PathEx.DirectorySeparatorChar;
					}

					return base[key];
				}
				set
				{
					if( key.Length > 0 && value.Length > 0 )
					{
						string newKey = key;

						// Always append slash onto directories if not already done
						if( newKey.Length > 0 && newKey[newKey.Length - 1] != PathEx.DirectorySeparatorChar )
						{
							newKey += PathEx.DirectorySeparatorChar;
						}

						// The old trick
						if( value.Length > 0 && value[value.Length - 1] != PathEx.DirectorySeparatorChar )
						{
							value += PathEx.DirectorySeparatorChar;
						}

						base[newKey] = value;

						// So we can extract the non-appended key later when displaying
						this.newSlashToOriginalSlash[newKey] = key;
					}
				}
			}

			public override bool ContainsKey( string key )
			{
				if( key.Length > 0 && key[key.Length - 1] != PathEx.DirectorySeparatorChar )
				{
					key += PathEx.DirectorySeparatorChar;
				}

				return base.ContainsKey ( key );
			}

			public override bool ContainsValue( string value )
			{
				if( value.Length > 0 && value[value.Length - 1] != PathEx.DirectorySeparatorChar )
				{
					value += PathEx.DirectorySeparatorChar;
				}

				return base.ContainsValue ( value );
			}

			#region SerializableStringDictionary overrides

			public override void Clear()
			{
				this.newSlashToOriginalSlash.Clear();
				base.Clear ();
			}

			public override void Remove( string key )
			{
				string newKey = key;

				if( newKey.Length > 0 && newKey[newKey.Length - 1] != PathEx.DirectorySeparatorChar )
				{
					newKey += PathEx.DirectorySeparatorChar;
				}

				// Looks up the casing that was last set for the key, because the display table is
				// keyed by that form.
				string originalKey = this.GetCorrectCaseForKey(newKey.ToLower( CultureInfo.InvariantCulture ));

				// remove from lookup dictionary using the original key
				this.newSlashToOriginalSlash.Remove(originalKey);
				// remove from dictionary using the new key (appended with a slash)
				base.Remove( newKey );
			}

			/// <summary>
			/// Returns a list of the keys in the dictionary in the form that
			/// users expect them entered as
			/// </summary>
			public override ICollection Keys
			{
				get
				{
					// Retrieve the list of keys from the lookup dictionary, which contains
					// just the words the user expected to enter
					return this.newSlashToOriginalSlash.Values;
				}
			}
			#endregion
		}
	}
}
