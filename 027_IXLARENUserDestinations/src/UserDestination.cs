/*
 * Holds one user's name, password and new-user flag as a serializable value, ordered by Name so
 * that sorting a collection of them, such as with ArrayList.Sort, arranges them by name.
 */
using System;

namespace IXLAREN.UserDestinations
{
	[Serializable]
	public class UserDestination : IComparable
	{
		// member variables
		private string name;
		private string password;
		private bool newUser;

		// constructors
		public UserDestination()
		{
			name = "";
			password = "";
			newUser = false; // by default, save off the userdestinations info for existing users
		}

		public UserDestination(string name, string password, bool newUser)
		{
			this.name = name;
			this.password = password;
			this.newUser = newUser;
		}

		/// <summary>
		/// Leaves the password empty and NewUser false.
		/// </summary>
		public UserDestination(string name)
		{
			this.name = name;
			newUser = false;
			password = "";
		}

		// properties
		// Name
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		// Password
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		// NewUser
		public bool NewUser
		{
			get { return newUser; }
			set { newUser = value; }
		}

		// interface methods
		int IComparable.CompareTo(object obj)
		{
			// Null or any other type fails this test and throws ArgumentException.
			if (obj is UserDestination)
			{
				UserDestination other = (UserDestination)obj;
				// Uses culture-sensitive string comparison; a null Name on this instance throws
				// NullReferenceException.
				return Name.CompareTo(other.Name);
			}
			else
				throw new ArgumentException("object is not a UserDestination");
		}
	}
}
