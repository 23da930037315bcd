/*
 * Base class for profile discovery. A subclass implements FindProfilesWorker and reports each
 * profile through the protected AddProfile(Profile), which fills the shared list. Count and
 * DefaultProfile run the search once on first use. Profiles does not, so it returns an empty array
 * before any search.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using Tortaza;
using Paths;

namespace MozillaPlugin
{
	public abstract class ProfileFinder
	{
		#region Construction

		protected ProfileFinder()
		{
		}

		#endregion

		#region Properties ( public )

		public Profile[] Profiles
		{
			get
			{
				return m_profiles.ToArray( typeof( Profile ) ) as Profile[];
			}
		}

		/// <summary>
		/// Throws NullReferenceException when no profile was found. Otherwise it returns the first
		/// profile flagged as default, or the first one found.
		/// </summary>
		public Profile DefaultProfile
		{
			get
			{
				if( !m_triedFinding )
				{
					FindProfiles();
				}

				if( m_profiles.Count == 0 )
				{
					throw new NullReferenceException( "No profiles in list" );
				}

				foreach( Profile p in m_profiles )
				{
					if( p.IsDefaultProfile )
					{
						return p;
					}
				}

				return m_profiles[ 0 ] as Profile;
			}
		}

		public int Count
		{
			get
			{
				if( !m_triedFinding )
				{
					FindProfiles();
				}

				return m_profiles.Count;
			}
		}

		#endregion

		#region Members ( abstract )

		public abstract string ApplicationPath
		{
			get;
		}

		protected abstract void FindProfilesWorker();

		#endregion

		#region Methods ( public )

		/// <summary>
		/// Clears earlier results and sets the flag before the worker runs, so a repeat call
		/// searches again and a failing worker is not retried by lazy access.
		/// </summary>
		public void FindProfiles()
		{
			m_profiles.Clear();
			m_triedFinding = true;
			FindProfilesWorker();
		}

		public abstract void AddProfile( string profileName );

		#endregion

		#region Methods ( protected )

		protected void AddProfile( Profile profile )
		{
			m_profiles.Add( profile );
		}

		#endregion

		#region Private members data

		// Protected methods also need some data
		private ArrayList m_profiles = new ArrayList();
		private bool m_triedFinding = false;

		#endregion
	}
}
