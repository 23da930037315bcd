/*
 * Plain holder for a profile's name, its location and whether it is the default profile. Name and
 * location start empty and the default flag starts false.
 */
using System;
using Microsoft.Win32;
using Tortaza;
using Paths;

namespace MozillaPlugin
{
	public class Profile
	{
		private string m_name;
		private string m_location;
		private bool m_currentlySelected;

		#region Construction

		public Profile()
		{
			m_currentlySelected = false;
			m_name = String.Empty;
			m_location = String.Empty;
		}

		#endregion

		#region Properties

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public string Location
		{
			get
			{
				return m_location;
			}
			set
			{
				m_location = value;
			}
		}

		/// <summary>
		/// Backed by m_currentlySelected; ProfileFinder.DefaultProfile returns the first profile
		/// with this set.
		/// </summary>
		public bool IsDefaultProfile
		{
			get
			{
				return m_currentlySelected;
			}
			set
			{
				m_currentlySelected = value;
			}
		}

		#endregion
	}
}
