using System.IO;

using Progression;
using SettingsPackageLib;
using Tortaza;

namespace Accessor
{
	/// <summary>
	/// The FileAccessor operates with the domain "FIL::".
	/// The FileAccessor is a special accessor. The Extract method of FileAccessor can't extract a specific
	/// value and thus it returns a set of tokens for the file/folder. The Insert method of FileAccessor only
	/// understands file tokens and folder tokens -- one of those must be entered as the theValue parameter.
	/// </summary>
	public class FileAccessor : IAccessor
	{
		/// <summary>
		/// Declared but not read by any member of this class; file contents are not read here.
		/// </summary>
		const long c_fileReadSize = 1048576;

		public FileAccessor() {}

		public void InitializeSymbolTable(SymbolTable paths)
		{
		}

		public void Close()
		{
		}

		public object Extract(PackageLocation location)
		{
			object result = null;
			
			// "subkey" yields a one-level listing (KeyTree) of the path; any other subtype yields
			// a single token for the file or folder, or null when neither exists.
			if (location.SubType == "subkey")
				result = GetFilesAndFolders(location.File);
			else
			{
				// Directories are tested first, so a path that is a folder always becomes a
				// DirectoryToken.
				if (Directory.Exists(location.File))
					result = new DirectoryToken(location.File);
				else if (FileEx.Exists(location.File))
					result = new FileToken(location.File);
			}

			return result;
		}

		private KeyTree GetFilesAndFolders(string filePath)
		{
			KeyTree keyTree = null;

			if (FileEx.Exists(filePath))
			{
				keyTree = new KeyTree(filePath);
				// A plain file is returned as a tree holding one value named after the file
				// itself.
				keyTree.AddValue(PathEx.GetFileName(filePath), PathEx.GetFileName(filePath));
			}
			else if (Directory.Exists(filePath))
			{
				keyTree = new KeyTree(filePath);
				// Only the immediate children are listed; subfolders are added as empty subkeys
				// and are not walked.
				foreach (string path in Directory.GetDirectories(filePath))
					keyTree.AddSubKey(PathEx.GetFileName(path));

				foreach (string path in Directory.GetFiles(filePath))
				{
					string fileName = PathEx.GetFileName(path);
					keyTree.AddValue(fileName, fileName);
				}
			}

			return keyTree;
		}

		public void Insert(PackageLocation location, object theValue)
		{
			// Any value that is not a FileToken or DirectoryToken is ignored without error.
			if (theValue is FileToken)
			{
				FileToken fileToken = (FileToken)theValue;
				// The copy is done by the token's owner, from its stored path to the target file,
				// honouring the location's overwrite flag.
				fileToken.OwnerPNP.GetSettingFile(fileToken.FilePath, location.File, location.FileOverwrite);
			}
			else if (theValue is DirectoryToken)
			{
				DirectoryToken directoryToken = (DirectoryToken)theValue;
				directoryToken.OwnerPNP.GetSettingDirectory(directoryToken.Directory, location.File, location.FileOverwrite);
			}
		}

		public string[] SupportedTypes()
		{
			return new string [1] { "file" };
		}
		
		public string[] SupportedSubTypes(string type)
		{
			if (type == "file")
				return new string[2] { PackageSchema.LocationSubTypeDefault, "subkey" };

			return new string[0];
		}
	}
}
