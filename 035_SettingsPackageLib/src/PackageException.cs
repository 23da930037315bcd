using System;

namespace SettingsPackageLib
{
	/// <summary>
	/// A package or one of its settings could not be read or applied.
	/// </summary>
	[Serializable]
	public class PackageException : ApplicationException
	{
		public PackageException(string message) : base(message) {}
		public PackageException(string message, Exception inner) : base(message, inner) {}
	}

	/// <summary>
	/// A setting had no value and no default; logged as a warning only.
	/// </summary>
	[Serializable]
	public class DebugPackageException : PackageException
	{
		public DebugPackageException(string message) : base(message) {}
	}

	/// <summary>
	/// Stops the migration of the current package for the current user.
	/// </summary>
	[Serializable]
	public class AbortPackageMigrationForUserException : PackageException
	{
		public AbortPackageMigrationForUserException(string message) : base(message) {}
	}
}
