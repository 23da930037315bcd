using System;
using System.Collections;

namespace Progression
{
	/// <summary>
	/// Reference to a directory path, optionally tied to the
	/// PlatformNeutralPackage that owns it.
	/// </summary>
	[Serializable]
	public class DirectoryToken
	{
		private string m_path;

		// Back pointer to owner PlatformNeutralPackage
		// that owns Path
		[NonSerialized] PlatformNeutralPackage m_ownerPNP;

		public DirectoryToken(string directory)
		{
			m_path = directory;
			m_ownerPNP = null;
		}

		public string Directory
		{
			get
			{
				return m_path;
			}

			set
			{
				m_path = value;
			}
		}

		public PlatformNeutralPackage OwnerPNP
		{
			get
			{
				return m_ownerPNP;
			}

			set
			{
				m_ownerPNP = value;
			}
		}

		/// <summary>
		/// Returns referenced path as a string.
		/// In practice, used a replacement string value.
		/// </summary>
		/// <returns>Referenced path</returns>
		public override string ToString()
		{
			// Returns null when the token was built with a null directory.
			return m_path;
		}
	}

	/// <summary>
	/// Declaration of a custom feature that is generated as the
	/// result of a block that performs component files modification.
	/// Conceptually, just a tool for relaying back block's data
	/// </summary>
	[Serializable]
	public abstract class Feature
	{
		private string m_name;

		protected Feature( string name )
		{
			m_name = name;
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public abstract object Value
		{
			get;
			set;
		}

		public abstract Feature Clone();
	}

	/// <summary>
	/// Implementations of the Feature abstraction for Boolean value.
	/// </summary>
	[Serializable]
	public class BooleanFeature : Feature
	{
		private bool m_value;

		public BooleanFeature( string name, bool value ) : base( name )
		{
			m_value = value;
		}

		public override object Value
		{
			get
			{
				return m_value;
			}

			set
			{
				// Throws InvalidCastException unless value is a boxed bool; null also throws.
				m_value = (bool)value;
			}
		}

		public bool BooleanValue
		{
			get
			{
				return m_value;
			}

			set
			{
				m_value = value;
			}
		}

		public override Feature Clone()
		{
			// Shares only the name and value, so the clone is independent of this instance.
			return new BooleanFeature( this.Name, m_value );
		}
	}

	/// <summary>
	/// List of features.
	/// </summary>
	[Serializable]
	public class FeatureList : ICollection
	{
		// Actual feature list.
		private ArrayList m_features;

		/// <summary>
		/// Initialize an empty FeatureList object.
		/// </summary>
		public FeatureList()
		{
			m_features = new ArrayList();
		}

		/// <summary>
		/// Copy a FeatureList into a new object.
		/// </summary>
		/// <param name="copyMe"></param>
		public FeatureList(FeatureList copyMe)
		{
			m_features = new ArrayList();

			// Each feature is cloned, so changing a value in the copy leaves the source list
			// untouched. copyMe must not be null.
			foreach(Feature feature in copyMe.m_features)
				m_features.Add(feature.Clone());
		}

		/// <summary>
		/// Add a feature to the list.
		/// </summary>
		/// <param name="feature">New feature.</param>
		public void AddFeature(Feature feature)
		{
			// Duplicate names are not rejected; GetFeature and HasFeature then see only the first
			// one added. Null would be stored and break the name lookups.
			m_features.Add(feature);
		}

		/// <summary>
		/// Has a feature with given name in this FeatureList.
		/// </summary>
		/// <param name="name">Name of the feature requested.</param>
		/// <returns>True, if feature exists. False, otherwise.</returns>
		public bool HasFeature(string name)
		{
			foreach(Feature feature in m_features)
				if (feature.Name == name)
					return true;

			return false;
		}

		/// <summary>
		/// Get the Feature object by its name in this FeatureList.
		/// </summary>
		/// <param name="name">Name of the feature to get.</param>
		/// <returns>Feature object if the requested feature exists,
		/// null otherwise.</returns>
		public Feature GetFeature(string name)
		{
			// Linear scan with exact, case-sensitive string comparison; returns the first match in
			// insertion order.
			foreach(Feature feature in m_features)
				if (feature.Name == name)
					return feature;

			return null;
		}
	
		// ICollection implementation

		/// <summary>
		/// Returns enumerator object that iterates over the 
		/// objects in the list.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_features.GetEnumerator();
		}
	
		/// <summary>
		/// Reports the inner ArrayList, which is never wrapped as synchronized here, so callers
		/// must lock SyncRoot themselves.
		/// </summary>
		public bool IsSynchronized
		{
			get { return m_features.IsSynchronized; }
		}

		public int Count
		{
			get { return m_features.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			m_features.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return m_features.SyncRoot; }
		}
	}
}
