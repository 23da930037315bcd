using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Specialized;
using System.IO;
using System.Globalization;
using Tortaza;

namespace ProgressionDesktopLib
{
	/// <summary>
	/// TemplatePackageBlock is used to expose a single package in the Template
	/// that we will use to migrate with.
	/// </summary>
	[Serializable]
	public class TemplatePackageBlock
	{
		/// <summary>
		/// TemplatePackageBlock class constructor that takes a string that is the
		/// name of the package.
		/// </summary>
		/// <param name="name">Name of the package, must be unique.</param>
		public TemplatePackageBlock( string name )
		{
			// The constructor starts a block that is shown but not migrated, with no destination,
			// icon, category or description. It also starts with empty destination, feature and
			// child lists and no parent.
			Name = name;
			m_show = true;
			m_migrate = false;
			m_destination = string.Empty;
			m_availableDestinations = new ArrayList();
			m_icon = null;
			m_displayCategory = string.Empty;
			m_description = string.Empty;
			m_neutralizerInformation = new NeutralizerInformation();
			m_features = new Progression.FeatureList();
			m_children = new CaseInsensitiveHashtable();
			m_parent = null;
		}
		/// <summary>
		/// TemplatePackageBlock copy constructor.
		/// </summary>
		/// <param name="copyMe">Original object to base the new copy on.</param>
		public TemplatePackageBlock( TemplatePackageBlock copyMe )
		{
			// This is a deep copy: the destination list, neutralizer information, features and the
			// whole child tree are duplicated. The copy itself gets no parent, so its CompletePath
			// starts at its own Name.
			Name = copyMe.Name;
			m_show = copyMe.Show;
			m_migrate = copyMe.Migrate;
			m_destination = copyMe.Destination;
			this.m_availableDestinations = copyMe.AvailableDestinations == null ? null : new ArrayList( copyMe.AvailableDestinations );
			m_icon = copyMe.Icon;
			m_displayCategory = copyMe.DisplayCategory;
			m_description = copyMe.Description;
			m_neutralizerInformation = copyMe.NeutralizerInformation == null ? null : new NeutralizerInformation( copyMe.NeutralizerInformation );
			m_features = copyMe.Features == null ? null : new Progression.FeatureList( copyMe.Features );

			// Each child is copied recursively and stored through the indexer, so the copied
			// children point back to this copy and not to the original block.
			m_children = new CaseInsensitiveHashtable( copyMe.m_children.Count );
			foreach ( string key in copyMe.m_children.Keys )
				this[key] = new TemplatePackageBlock( copyMe[key] );

			m_parent = null;
		}

		/// <summary>
		/// TemplatePackageBlock indexer that takes a string key and can be used to set new
		/// children or retrieve existing ones.
		/// </summary>
		public TemplatePackageBlock this[ string key ]
		{
			[DebuggerStepThrough]
			get { return ( TemplatePackageBlock ) m_children[ key ]; }
			set
			{
				// The indexer setter is the place that ties a child to this block as its parent. A
				// null value fails here, before anything is stored.
				value.m_parent = this;
				m_children[ key ] = value;
			}
		}

		/// <summary>
		/// Parent of this TemplatePackageBlock.
		/// </summary>
		public TemplatePackageBlock Parent
		{
			[DebuggerStepThrough]
			get { return m_parent; }
		}

		/// <summary>
		/// Complete path of the TemplatePackageBlock.  The complete path is
		/// a full path in the hierarchy from the root.  Package names are separated
		/// with a semicolon.
		/// </summary>
		public string CompletePath
		{
			// The path is built by walking m_parent up to the root. For example, a root "Apps"
			// with child "Office" and grandchild "Word" gives "Apps;Office;Word".
			get
			{
				// Check for root.
				if ( m_parent == null )
				{
					// At the root?
					// Just return out name.
					return Name;
				}
				else
				{
					// This path is composed of parents names back up to the
					// root of the hierarchy.
					return $"{ m_parent.CompletePath };{ Name }";
				}
			}
		}

		/// <summary>
		/// The list of child TemplatePackageBlocks for this TemplatePackageBlock.
		/// </summary>
		public ICollection Children { get { return m_children.Values; } }

		/// <summary>
		/// GetPackage retrieves the child package with the name specified if found.
		/// </summary>
		/// <param name="name">The name of the package to return.</param>
		/// <returns>The package object with the name specified or null if not found.</returns>
		public TemplatePackageBlock GetPackage( string name )
		{
			// If the name is not found, the "as" cast turns the missing entry into null rather
			// than throwing.
			return ( m_children[name] as TemplatePackageBlock );
		}

		/// <summary>
		/// GetOrAddPackage retrieves the child package with the name specified if found.
		/// If not found, a new package is created and added as a child before being returned.
		/// </summary>
		/// <param name="name">The name of the package to return.</param>
		/// <returns>The package object with the name specified.</returns>
		public TemplatePackageBlock GetOrAddPackage( string name )
		{
			TemplatePackageBlock package = ( m_children[name] as TemplatePackageBlock );
			if ( package == null )
			{
				// No existing package, so create a new one.
				package = new TemplatePackageBlock( name );
				package.m_parent = this;
				AddPackage( package );
			}

			return package;
		}

		/// <summary>
		/// AddPackage adds the supplied package as a child to this package.
		/// </summary>
		/// <param name="newChild">The package to add as a child.</param>
		public void AddPackage( TemplatePackageBlock newChild )
		{
			// A child with the same key as an existing one replaces it.
			m_children[newChild.Name] = newChild;
		}

		/// <summary>
		/// RemovePackage removes the supplied package as a child from this package.
		/// </summary>
		/// <param name="removeChild">The package to remove as a child.</param>
		public void RemovePackage( TemplatePackageBlock removeChild )
		{
			// Only the key is used. Any block with the same Name is removed, and a missing name
			// changes nothing.
			m_children.Remove( removeChild.Name );
		}

		/// <summary>
		/// Show property determines whether this compenent will be shown in the client user interface or not.
		/// </summary>
		public bool Show
		{
			[DebuggerStepThrough]
			get { return m_show; }
			set { m_show = value; }
		}

		/// <summary>
		/// AvailableDestinations property gets the array of available destinations.
		/// </summary>
		public TemplatePackageBlock[] AvailableDestinations
		{
			[DebuggerStepThrough]
			get { return ( TemplatePackageBlock[] ) m_availableDestinations.ToArray( typeof( TemplatePackageBlock ) ); }
		}

		/// <summary>
		/// ClearDestinations deletes all current available destinations for
		/// this package.
		/// </summary>
		public void ClearDestinations()
		{
			m_availableDestinations.Clear();
		}

		/// <summary>
		/// AddDestinations adds the destinations specified in the supplied array
		/// to the current available destinations.
		/// </summary>
		/// <param name="destinations">An array of destinations to add.</param>
		public void AddDestinations( TemplatePackageBlock[] destinations )
		{
			m_availableDestinations.AddRange( destinations );
		}

		/// <summary>
		/// AddDestination adds the specified destination to the current available
		/// destinations.
		/// </summary>
		/// <param name="destination">Destination to add.</param>
		public void AddDestination( TemplatePackageBlock destination )
		{
			m_availableDestinations.Add( destination );
		}

		/// <summary>
		/// SortDestinations sorts the available destinations by name.
		/// </summary>
		public void SortDestinations()
		{
			// This sorts with the Comparer below, which compares Name values in the current
			// culture.
			m_availableDestinations.Sort( new Comparer() );
		}

		/// <summary>
		/// Destination property gets or sets the current destination for this
		/// component.
		/// </summary>
		public string Destination
		{
			[DebuggerStepThrough]
			get { return m_destination; }
			set
			{
				// Null is stored as an empty string, so Destination never returns null.
				if ( value == null )
				{
					// Set to empty string.
					m_destination = string.Empty;
				}
				else
				{
					// Set to new value.
					m_destination = value;
				}
			}
		}

		/// <summary>
		/// Name property gets or sets the name of our block.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Migrate property gets or sets whether this package will be migrated or not.
		/// </summary>
		public bool Migrate
		{
			[DebuggerStepThrough]
			get { return m_migrate; }
			set { m_migrate = value; }
		}

		/// <summary>
		/// MigrateRecurse determines whether this package will be migrated or not, taking
		/// into account all child packages.
		/// </summary>
		public bool MigrateRecurse
		{
			// This search is depth-first and stops at the first block marked to migrate. A block
			// with no migrating descendants, including a leaf, returns its own Migrate value.
			get
			{
				// Is this package to be migrated?
				if ( m_migrate == true )
				{
					// Yes, return immediately.
					return true;
				}
				else
				{
					// This component may be marked false, but
					// if any child component is true, then we
					// want to return true.
					foreach ( TemplatePackageBlock child in m_children.Values )
					{
						// Does the childcomponent return true.
						if ( child.MigrateRecurse == true )
						{
							// Yes, so return true immediately.
							return true;
						}
					}

					// No migratable child found.
					return false;
				}
			}
		}

		/// <summary>
		/// NeutralizerInformation property gets or sets the current neutralizer
		/// information for this package.  If a package is neutralized, it does
		/// not directly store the data to migrate.  Instead, it stores information
		/// telling the migration wizard how to display it to the user and how
		/// to instruct the operating system to retrieve and setup the data
		/// with the supplied values.
		/// </summary>
		public NeutralizerInformation NeutralizerInformation
		{
			[DebuggerStepThrough]
			get { return m_neutralizerInformation; }
			set { m_neutralizerInformation = value; }
		}

		/// <summary>
		/// Feature property gets or sets the current features list for this
		/// package.  A feature is a customized setting for a given package that
		/// either the template author has set explicitly or a neutralizer
		/// has set for him.
		/// </summary>
		public Progression.FeatureList Features
		{
			[DebuggerStepThrough]
			get { return m_features; }
			set { m_features = value; }
		}

		/// <summary>
		/// Icon property gets or sets the icon for this package.  If the icon
		/// name is not empty, then it is retrieved from the defined projects
		/// image listing.
		/// </summary>
		public string Icon
		{
			[DebuggerStepThrough]
			get { return m_icon; }
			set { m_icon = value; }
		}

		/// <summary>
		/// DisplayCategory property gets or sets the display category for this
		/// package.  As we build our user interface from top to bottom,
		/// this string indicates where in the listing of options this
		/// particular package will fall.
		/// </summary>
		public string DisplayCategory
		{
			[DebuggerStepThrough]
			get { return m_displayCategory; }
			set { m_displayCategory = value; }
		}

		/// <summary>
		/// Description property gets or sets the description for this package.
		/// This Description allows a template to be self explanatory in terms
		/// of figuring out why certain packages were chosen for migration or
		/// not.
		/// </summary>
		public string Description
		{
			[DebuggerStepThrough]
			get { return m_description; }
			set { m_description = value; }
		}

		/// <summary>
		/// RetrieveValue retrieves the specified value from our document with
		/// the name specified.  If not found then the default value is
		/// returned.
		/// </summary>
		/// <param name="packageBlockRoot">Root element of the current package.</param>
		/// <param name="elementName">Name of the element we're looking for.</param>
		/// <param name="defaultValue">Default value for this element.</param>
		/// <returns>String containing element's value or the default value if not found.</returns>
		protected static string RetrieveValue( System.Xml.XmlElement packageBlockRoot, string elementName, string defaultValue )
		{
			// Retrieve inner text of specified element.
			System.Xml.XmlNode elementNode = packageBlockRoot.SelectSingleNode( elementName );
			// A missing element gives the default. An element that is present but empty gives an
			// empty string, not the default.
			if ( elementNode == null )
			{
				// Element not found, return default value.
				return defaultValue;
			}
			else
			{
				// Element found, return found value.
				return elementNode.InnerText;
			}
		}

		/// <summary>
		/// SetValue sets the value to our document with the name specified.  If
		/// the value is the same as the default value, we do not want to write
		/// it out.  If the newValue is null, then we do not set that element at
		/// all.
		/// </summary>
		/// <param name="packageBlockRoot">Root element of our current package.</param>
		/// <param name="elementName">Name of the element to set.</param>
		/// <param name="newValue">New value for this element.</param>
		/// <param name="defaultValue">Default value for this element.</param>
		protected static void SetValue( System.Xml.XmlElement packageBlockRoot, string elementName, string newValue, string defaultValue )
		{
			// Retrieve inner text of specified element.
			System.Xml.XmlNode elementNode = packageBlockRoot.SelectSingleNode( elementName );
			// A value equal to the default is left out of the file, and any existing element is
			// removed, which keeps templates small. For example, Show=true with default "true"
			// writes nothing.
			if ( newValue == defaultValue )
			{
				// Values are similar, check for element.
				if ( elementNode != null )
				{
					// Remove element from template file.
					packageBlockRoot.RemoveChild( elementNode );
				}
			}
			else if ( newValue != null )
			{
				// Element found, check for element.
				if ( elementNode == null )
				{
					// Create new element.
					elementNode = packageBlockRoot.OwnerDocument.CreateElement( elementName );

					// Add element to tree.
					packageBlockRoot.AppendChild( elementNode );
				}

				// Set new value.
				elementNode.InnerText = newValue;
			}
		}

		/// <summary>
		/// Load loads a packages block with values from an internal xml representation.
		/// </summary>
		/// <param name="packagesBlockRoot">Packages block to load array from.</param>
		/// <param name="parent">Parent package block of the block we're currently loading.</param>
		/// <returns>CaseInsensitiveHashtable containing a list of loaded package blocks.</returns>
		public static CaseInsensitiveHashtable Load( System.Xml.XmlElement packagesBlockRoot, TemplatePackageBlock parent )
		{
			// Create hashtable to store the new child entries.
			CaseInsensitiveHashtable children = new CaseInsensitiveHashtable();

			// Retrieve all of the package blocks in the xml tree, process them.
			foreach ( System.Xml.XmlElement packageBlockRoot in packagesBlockRoot.SelectNodes( "Package" ) )
			{
				// Load main information.
				string name = packageBlockRoot.GetAttribute( "Name" );
				// Only the exact text "true" counts as true on read. "True" or "1" read as false.
				TemplatePackageBlock packageBlock = new TemplatePackageBlock( name );
				// A missing Show element means the package is shown.
				packageBlock.Show = RetrieveValue( packageBlockRoot, "Show", "true" ) == "true";
				packageBlock.Destination = RetrieveValue( packageBlockRoot, "Destination", string.Empty );
				// Parent's migration setting - if parent is set to migrate (the parent could be a filter that migrates all its files), then the packages underneath it should default to migrates value as well.
				bool defaultMigrateSetting = false;
				// The parent's Migrate is read here, and this block's Migrate is set before its
				// children are loaded. That order lets a child with no Migrate element inherit a
				// migrating parent's setting. For example, under a parent with Migrate=true, a
				// child with no Migrate element loads as true.
				if( parent != null )
					defaultMigrateSetting = parent.Migrate;
				packageBlock.Migrate = RetrieveValue( packageBlockRoot, "Migrate", defaultMigrateSetting ? "true" : "false" ) == "true";
				// Icon defaults to null, not an empty string, which matches the null default Save
				// uses when deciding whether to write Icon.
				packageBlock.Icon = RetrieveValue( packageBlockRoot, "Icon", null );
				packageBlock.DisplayCategory = RetrieveValue( packageBlockRoot, "DisplayCategory", String.Empty );
				packageBlock.Description = RetrieveValue( packageBlockRoot, "Description", String.Empty );
				// The parent is set before recursing, so the nested Load can read
				// packageBlock.Migrate as the default for the children.
				packageBlock.m_parent = parent;

				// Get children of the package.
				packageBlock.m_children = Load( packageBlockRoot, packageBlock );

				// Load any available destinations.
				foreach ( System.Xml.XmlElement availableDestinationRoot in packageBlockRoot.SelectNodes( "AvailableDestinations" ) )
				{
					// An available destination is stored as a bare block holding only a name, an
					// icon and a description. A missing Icon or Description reads as an empty
					// string, so Save leaves it out again.
					TemplatePackageBlock availableDestination = new TemplatePackageBlock( availableDestinationRoot.GetAttribute( "Name" ) );
					System.Xml.XmlNode availableDestinationIcon = availableDestinationRoot.SelectSingleNode( "Icon" );
					availableDestination.Icon = availableDestinationIcon == null ? string.Empty : availableDestinationIcon.InnerText;
					System.Xml.XmlNode availableDestinationDescription = availableDestinationRoot.SelectSingleNode( "Description" );
					availableDestination.Description = availableDestinationDescription == null ? string.Empty : availableDestinationDescription.InnerText;
					// A destination's parent is the package's parent, not the package itself.
					availableDestination.m_parent = parent;
					packageBlock.AddDestination( availableDestination );
				}

				// Retrieve the neutralizer information, if present.
				packageBlock.NeutralizerInformation = NeutralizerInformation.Load( packageBlockRoot );

				// Read the feature list information.
				System.Xml.XmlNode featureListNode = packageBlockRoot.SelectSingleNode( "Features" );
				if ( featureListNode != null )
				{
					// Loop for each feature.
					foreach ( System.Xml.XmlElement featureNode in featureListNode.SelectNodes( "Feature" ) )
					{
						// Get name.
						string name2 = featureNode.GetAttribute( "Name" );

						// Get the type.
						string type = featureNode.GetAttribute( "Type" );
						// A feature with no Type attribute is treated as boolean. A feature with
						// any other type is skipped and is not loaded.
						if ( type == string.Empty )
							type = "boolean";

						// Process the right type of feature node.
						if ( type == "boolean" )
						{
							// Adding boolean feature.
							packageBlock.Features.AddFeature( new Progression.BooleanFeature( name2, SettingsConverter.ConvertToBool( featureNode.InnerText ) ) );
						}
					}
				}

				// Add child to children list.
				children[name] = packageBlock;
			}

			// Return children package blocks.
			return children;
		}

		/// <summary>
		/// Save saves a packages block with values to an internal xml representation.
		/// </summary>
		/// <param name="packagesBlockRoot">Packages block to save children to.</param>
		/// <param name="children">Dictionary containing children to save.</param>
		/// <param name="onlyMigrated">Only save data being migrated?</param>
		/// <param name="dropUnimportantItems">Shall the saved content only have the bare minimum of essential entries?</param>
		public static void Save( System.Xml.XmlElement packagesBlockRoot, System.Collections.Hashtable children, bool onlyMigrated, bool dropUnimportantItems )
		{
			// Save each package block.
			foreach ( string name in children.Keys )
			{
				// Cast to current package block type.
				TemplatePackageBlock packageBlock = children[name] as TemplatePackageBlock;

				// Check for migrating or not.
				if ( onlyMigrated == false || packageBlock.MigrateRecurse == true )
				{
					// Create XML element.
					System.Xml.XmlElement packageBlockRoot = packagesBlockRoot.OwnerDocument.CreateElement( "Package" );
					// The element is attached before values are set, because SetValue creates
					// child elements through OwnerDocument and appends them to this element.
					packagesBlockRoot.AppendChild( packageBlockRoot );

					// Set values.
					packageBlockRoot.SetAttribute( "Name", packageBlock.Name );
					SetValue( packageBlockRoot, "Show", packageBlock.Show ? "true" : "false", "true" );
					SetValue( packageBlockRoot, "Destination", packageBlock.Destination, string.Empty );
					// Migrate is always written, because Load uses the parent's Migrate as the
					// default for a missing element.
					SetValue( packageBlockRoot, "Migrate", packageBlock.Migrate ? "true" : "false", null );
					// Icon, category, description, destinations and neutralizer information are
					// written only in a full save. Show, Destination, Migrate, features and
					// children are always written.
					if ( dropUnimportantItems == false )
					{
						SetValue( packageBlockRoot, "Icon", packageBlock.Icon, null );
						SetValue( packageBlockRoot, "DisplayCategory", packageBlock.DisplayCategory, string.Empty );
						SetValue( packageBlockRoot, "Description", packageBlock.Description, string.Empty );

						// Save each destination.
						foreach ( TemplatePackageBlock availableDestination in packageBlock.AvailableDestinations )
						{
							// Create XML element.
							System.Xml.XmlElement availableDestinationRoot = packagesBlockRoot.OwnerDocument.CreateElement( "AvailableDestinations" );
							availableDestinationRoot.SetAttribute( "Name", availableDestination.Name );
							// Empty icons and descriptions are left out, and Load reads those
							// missing elements back as empty strings.
							if ( availableDestination.Icon != null && availableDestination.Icon != string.Empty )
							{
								System.Xml.XmlNode availableDestinationIcon = packagesBlockRoot.OwnerDocument.CreateElement( "Icon" );
								availableDestinationIcon.InnerText = availableDestination.Icon;
								availableDestinationRoot.AppendChild( availableDestinationIcon );
							}
							if ( availableDestination.Description != null && availableDestination.Description != string.Empty )
							{
								System.Xml.XmlNode availableDestinationDescription = packagesBlockRoot.OwnerDocument.CreateElement( "Description" );
								availableDestinationDescription.InnerText = availableDestination.Description;
								availableDestinationRoot.AppendChild( availableDestinationDescription );
							}
							packageBlockRoot.AppendChild( availableDestinationRoot );
						}

						// Save out neutralizer information.
						if ( packageBlock.NeutralizerInformation != null && packageBlock.NeutralizerInformation.IsValid == true )
							packageBlock.NeutralizerInformation.Save( packageBlockRoot );
					}

					// Save the features list.
					if ( packageBlock.Features != null && packageBlock.Features.Count > 0 )
					{
						// Create new block.
						System.Xml.XmlElement featuresNode = packagesBlockRoot.OwnerDocument.CreateElement( "Features" );
						packageBlockRoot.AppendChild( featuresNode );

						// Save each feature in the list.
						foreach ( Progression.Feature feature in packageBlock.Features )
						{
							// Create feature element.
							System.Xml.XmlElement featureRoot = packagesBlockRoot.OwnerDocument.CreateElement( "Feature" );

							// Set feature name.
							featureRoot.SetAttribute( "Name", feature.Name );

							// Create the feature node.
							if ( feature.GetType() == typeof( Progression.BooleanFeature ) )
							{
								// Setup type, etc.
								featureRoot.SetAttribute( "Type", "boolean" );
							}

							// Set the value of the feature.
							featureRoot.InnerText = SettingsConverter.ConvertToString( feature.Value );

							// Add this feature node.
							featuresNode.AppendChild( featureRoot );
						}
					}

					// Save children.
					Save( packageBlockRoot, packageBlock.m_children, onlyMigrated, dropUnimportantItems );
				}
			}
		}

		/// <summary>
		/// Sort comparer.
		/// </summary>
		public class Comparer : System.Collections.IComparer
		{
			/// <summary>
			/// Compare method.
			/// </summary>
			/// <param name="x">First item.</param>
			/// <param name="y">Second item.</param>
			/// <returns></returns>
			public int Compare( object x, object y )
			{
				// Both arguments must be TemplatePackageBlock instances with a non-null Name, or
				// the cast or the comparison throws.
				TemplatePackageBlock p1 = ( TemplatePackageBlock ) x;
				TemplatePackageBlock p2 = ( TemplatePackageBlock ) y;
				return p1.Name.CompareTo( p2.Name );
			}
		}

#region Data
		/// <summary>
		/// Dictionary of child TemplatePackageBlocks.
		/// </summary>
		private CaseInsensitiveHashtable m_children = null;

		/// <summary>
		/// Parent TemplatePackageBlock.
		/// </summary>
		public TemplatePackageBlock m_parent = null;

		/// <summary>
		/// Show determines whether this particular package will be shown during
		/// the migration process.
		/// </summary>
		private bool m_show = false;

		/// <summary>
		/// AvailableDestinations is an array of destinations that this package
		/// can be migrated to.
		/// </summary>
		private ArrayList m_availableDestinations = null;

		/// <summary>
		/// Destination captures the place that this package will be migrated to
		/// during the new user setup process.
		/// </summary>
		private string m_destination = null;

		/// <summary>
		/// Name of this package.
		/// </summary>
		private string m_name = null;

		/// <summary>
		/// Determines whether this package should be migrated.
		/// </summary>
		private bool m_migrate = false;

		/// <summary>
		/// NeutralizerInformation is an object holding the required
		/// information to store a setting in an operating system
		/// neutral way.
		/// </summary>
		private NeutralizerInformation m_neutralizerInformation = null;

		/// <summary>
		/// Features indicates which features are supported for this
		/// package.
		/// </summary>
		private Progression.FeatureList m_features = null;

		/// <summary>
		/// Icon is the location of the icon (in the owning project) that is meant
		/// to display next to this package on the user interface list.
		/// </summary>
		private string m_icon = null;

		/// <summary>
		/// DisplayCategory is a string that represents the category of display options to group
		/// this package on the user interface options list.
		/// </summary>
		private string m_displayCategory = null;

		/// <summary>
		/// Description is a string representing a textual explanation of what this
		/// package represents and optionally why this package has been included
		/// in migration or not.
		/// </summary>
		private string m_description = null;
#endregion // Data
	}

	/// <summary>
	/// TemplatePackagesBlock class exposes the list of packages that the
	/// AutoCapturer found to migrate.
	/// </summary>
	[Serializable]
	public class TemplatePackagesBlock
	{
		/// <summary>
		/// Default constructor class for TemplatePackagesBlock.
		/// </summary>
		public TemplatePackagesBlock()
		{
			// Create children hashtable.
			m_children = new Hashtable();
		}

		/// <summary>
		/// Copy Constructor class for TemplatePackagesBlock.
		/// </summary>
		/// <param name="copyMe"></param>
		public TemplatePackagesBlock( TemplatePackagesBlock copyMe )
		{
			// Each top-level package is deep-copied through the TemplatePackageBlock copy
			// constructor, under its original key.
			m_children = new Hashtable( copyMe.m_children.Count );
			foreach ( object key in copyMe.m_children.Keys )
				m_children[key] = new TemplatePackageBlock( (TemplatePackageBlock) copyMe.m_children[key] );
		}

		/// <summary>
		/// Load loads our template from a well formed template element.
		/// </summary>
		/// <param name="templateRootElement">Template document we'll load from.</param>
		public void Load( System.Xml.XmlElement templateRootElement )
		{
			// Look for packages block.
			System.Xml.XmlElement packagesBlockRoot = templateRootElement.SelectSingleNode( "Packages" ) as System.Xml.XmlElement;

			// Check for there being a packages block.
			if ( packagesBlockRoot != null )
			{
				// Load our document.
				m_children = TemplatePackageBlock.Load( packagesBlockRoot, null );
			}
		}

		/// <summary>
		/// Save saves our template to a well formed template element.
		/// </summary>
		/// <param name="templateRootElement">Template document we'll save into.</param>
		/// <param name="onlyMigrated">Only save data being migrated?</param>
		/// <param name="dropUnimportantItems">Shall the saved content only have the bare minimum of essential entries?</param>
		public void Save( System.Xml.XmlElement templateRootElement, bool onlyMigrated, bool dropUnimportantItems )
		{
			// Add packages root.
			System.Xml.XmlElement packagesBlockRoot = templateRootElement.OwnerDocument.CreateElement( "Packages" );
			// The Packages element is always added, even when no package is written into it.
			templateRootElement.AppendChild( packagesBlockRoot );

			// Save children.
			TemplatePackageBlock.Save( packagesBlockRoot, m_children, onlyMigrated, dropUnimportantItems );
		}

		/// <summary>
		/// The list of child TemplatePackageBlocks for this TemplatePackageBlock.
		/// </summary>
		public ICollection Children { get { return m_children.Values; } }

		/// <summary>
		/// GetPackage retrieves the child package with the name specified if found.
		/// </summary>
		/// <param name="name">The name of the package to return.</param>
		/// <returns>The package object with the name specified or null if not found.</returns>
		public TemplatePackageBlock GetPackage( string name ) { return ( m_children[name.ToLower( System.Globalization.CultureInfo.InvariantCulture )] as TemplatePackageBlock ); }

		/// <summary>
		/// GetPackage retrieves the child package with the name specified if found.
		/// If not found, a new package is created and added as a child before being returned.
		/// </summary>
		/// <param name="name">The name of the package to return.</param>
		/// <returns>The package object with the name specified.</returns>
		public TemplatePackageBlock GetOrAddPackage( string name )
		{
			// Keys are lower-cased with the invariant culture, so "Office" and "OFFICE" find the
			// same entry. The new block keeps the name exactly as given.
			TemplatePackageBlock package = ( m_children[name.ToLower( System.Globalization.CultureInfo.InvariantCulture )] as TemplatePackageBlock );
			if ( package == null )
			{
				// No existing package, so create a new one.
				package = new TemplatePackageBlock( name );
				// Top-level packages get no parent, so their CompletePath is just their Name.
				AddPackage( package );
			}

			return package;
		}

		/// <summary>
		/// AddPackage adds the supplied package as a child to this package.
		/// </summary>
		/// <param name="newChild">The package to add as a child.</param>
		public void AddPackage( TemplatePackageBlock newChild )
		{
			// The key is the invariant lower-case form of the Name, so adding a name that differs
			// only in case replaces the existing entry.
			m_children[newChild.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture )] = newChild;
		}

#region Data
		/// <summary>
		/// Dictionary of child TemplatePackageBlocks.
		/// </summary>
		private System.Collections.Hashtable m_children = null;
#endregion // Data
	}

	#region TemplateSchema
	/// <summary>
	/// Tempalte XML schema class
	/// </summary>
	public class TemplateSchema
	{
		// The root element of the template file.
		public const string TemplateRoot = "Template";

		// The version information in the template file
		public const string VersionElement = "Version";

		// The users block in the template file.
		public const string UsersElement = "Users";

		// Individual items in the users block.
		public const string UserElement = "User";
		public const string CurrentUserElement = "CurrentUser";
		public const string HasProfileElement = "HasProfile";
		public const string PasswordElement = "Password";

		// The packages block in the template file.
		public const string PackagesElement = "Packages";

		// Individual items in the packages block.
		public const string PackageElement = "Package";
		public const string FileSetElement = "FileSet";
		public const string FilesElement = "Files";
		public const string FilterElement = "Filter";
		public const string FileElement = "File";
		public const string FolderElement = "Folder";
		public const string PathsElement = "Paths";
		public const string PathElement = "Path";
		public const string ShowElement = "Show";
		public const string MigrateElement = "Migrate";
		public const string ExcludeElement = "Exclude";
		public const string ExtensionElement = "Extension";
		public const string NeutralizerInformationElement = "NeutralizerInformation";
		public const string IconElement = "Icon";
		public const string AssemblyPathElement = "AssemblyPath";
		public const string ExtractorClassNameElement = "ExtractorClassName";
		public const string InserterClassNameElement = "InserterClassName";
		public const string PackagePathElement = "PackagePath";
		public const string SupportedPlatformsElement = "SupportedPlatforms";
		public const string Key = "Key";

		// Features data.
		public const string FeaturesElement = "Features";
		public const string FeatureElement = "Feature";
		public const string TypeAttribute = "Type"; // Specified in FeatureElement.
		public const string BooleanType = "boolean";

		// Neutralizer Information
		public const string StoreNeutralElement = "StoreNeutral";
		public const string ApplyNeutralElement = "ApplyNeutral";

		//Categories
		public const string DisplayCategoryElement = "DisplayCategory";
		public const string DescriptionElement = "Description";

		// Available destinations
		public const string GroupsElement = "Groups";
		public const string GroupElement = "Group";
		public const string AvailableDestinationsElement = "AvailableDestinations";

		// Source and destination elements.
		public const string SourceElement = "Source";
		public const string DestinationElement = "Destination";
		public const string SourceText = "Source/text()";
		public const string DestinationText = "Destination/text()";
		public const string SystemPathDictionaryElement = "SystemPathDictionary";

		// Name attribute.
		public const string NameAttribute = "Name";

		// Values of boolean items.
		public const string TrueValue = "true";
		public const string FalseValue = "false";

		// Counts of each user block type.
		public static string SystemPackagesValue = "System";
		public static string ApplicationPackagesValue = "Application";
	}
	#endregion // TemplateSchema

	#region TemplateUserBlock
	/// <summary>
	/// TemplateUserBlock is used to expose a single user in the Template
	/// that we will use to migrate with.
	/// </summary>
	[Serializable]
	public class TemplateUserBlock
	{
		/// <summary>
		/// Constant used to define whether we only map a destination for the default user or whether at this we
		/// also map same-named accounts.
		/// </summary>
		public const string AllUsersFilter = "*";

		/// <summary>
		/// Constructor for TemplateUserBlock class.
		/// </summary>
		/// <param name="name">Name of the user.</param>
		public TemplateUserBlock( CaseInsensitiveString name )
		{
			// Every other field keeps the defaults declared in the Data region. The user is shown,
			// has a profile, is not migrated and has an empty destination.
			m_name = name;
		}

		/// <summary>
		/// Copy Constructor for TemplateUserBlock class.
		/// </summary>
		/// <param name="copyMe">The object that we will base our new copy on.</param>
		public TemplateUserBlock( TemplateUserBlock copyMe )
		{
			// Both lists are copied into new ArrayLists. The path dictionary is assigned directly,
			// so the copy and the source refer to the same object.
			m_name = copyMe.m_name;
			m_password = copyMe.m_password;
			m_show = copyMe.m_show;
			m_migrate = copyMe.m_migrate;
			m_exclude = copyMe.m_exclude;
			m_hasProfile = copyMe.m_hasProfile;
			m_currentUser = copyMe.m_currentUser;
			m_destination = copyMe.m_destination;
			m_createdFromAllUsersWildcardDestination = copyMe.m_createdFromAllUsersWildcardDestination;
			this.m_availableDestinations = copyMe.AvailableDestinations == null ? null : new ArrayList( copyMe.AvailableDestinations );
			this.m_groupMembership = copyMe.GroupMembership == null ? null : new ArrayList( copyMe.GroupMembership );
			m_systemPathDictionary = copyMe.SystemPathDictionary;
		}

		/// <summary>
		/// Name property gets or sets the name of our block.
		/// </summary>
		public CaseInsensitiveString Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Password property gets or sets the password of our block.
		/// </summary>
		public string Password
		{
			[DebuggerStepThrough]
			get { return m_password; }
			set { m_password = value; }
		}

		/// <summary>
		/// Migrate property gets or sets the setting whether this user should be migrated.
		/// </summary>
		public bool Migrate
		{
			[DebuggerStepThrough]
			get { return m_migrate; }
			set { m_migrate = value; }
		}

		/// <summary>
		/// Exclude property gets or sets whether this user block should be excluded from the
		/// list of source users upon migration.
		/// </summary>
		public bool Exclude
		{
			[DebuggerStepThrough]
			get { return m_exclude; }
			set { m_exclude = value; }
		}

		/// <summary>
		/// Show property gets or sets whether this user block should be shown in the list
		/// of destination users upon migration.
		/// </summary>
		public bool Show
		{
			[DebuggerStepThrough]
			get { return m_show; }
			set { m_show = value; }
		}

		/// <summary>
		/// HasProfile property gets or sets whether the current user block has a profile.
		/// </summary>
		public bool HasProfile
		{
			[DebuggerStepThrough]
			get { return m_hasProfile; }
			set { m_hasProfile = value; }
		}

		/// <summary>
		/// CurrentUser property gets or sets whether the current user block represents the
		/// current user or not.
		/// </summary>
		public bool CurrentUser
		{
			[DebuggerStepThrough]
			get { return m_currentUser; }
			set { m_currentUser = value; }
		}

		/// <summary>
		/// CreatedFromAllUsersWildcardDestination property gets or sets whether this user block was created from
		/// a * destination wildcard.  This is required so that we can strip "*" destination users to avoid bad
		/// behavior on UI users -- e.g. "User 1" was created from a wildcard destination, so its name is set
		/// to User 1, and then gets displayed in the UI with that destination name if the admin is, for example,
		/// running Windows NT or above -- not supporting automatic username conversions.
		/// </summary>
		public bool CreatedFromAllUsersWildcardDestination
		{
			[DebuggerStepThrough]
			get { return m_createdFromAllUsersWildcardDestination; }
			set { m_createdFromAllUsersWildcardDestination = value; }
		}

		/// <summary>
		/// Destination property gets or sets the current destination for this
		/// component.
		/// </summary>
		public CaseInsensitiveString Destination
		{
			[DebuggerStepThrough]
			get { return m_destination; }
			set
			{
				// Null is stored as an empty CaseInsensitiveString, so Destination never returns
				// null.
				if ( value == null )
				{
					// Set to empty string.
					m_destination = ( CaseInsensitiveString ) string.Empty;
				}
				else
				{
					// Set to new value.
					m_destination = value;
				}
			}
		}

		/// <summary>
		/// AvailableDestinations property gets the array of available destinations.
		/// </summary>
		public CaseInsensitiveString[] AvailableDestinations
		{
			// Each call returns a new array. Every element must be a CaseInsensitiveString, or
			// ToArray throws.
			get { return (CaseInsensitiveString[]) m_availableDestinations.ToArray( typeof( CaseInsensitiveString ) ); }
		}

		/// <summary>
		/// AddDestination adds an additional destination to the available destination list.
		/// </summary>
		/// <param name="availableDestination">Name of the new destination.</param>
		public void AddDestination( CaseInsensitiveString availableDestination )
		{
			m_availableDestinations.Add( availableDestination );
		}

		/// <summary>
		/// HasAvailableDestination checks whether the supplied destination is one of the available destinations
		/// for this user.
		/// </summary>
		/// <param name="possibleDestination">Possible destination to test for being an available destination.</param>
		/// <returns>True if the supplied destination is available, false if it is not.</returns>
		public bool HasAvailableDestination( CaseInsensitiveString possibleDestination )
		{
			// This uses ArrayList.Contains, which relies on CaseInsensitiveString's Equals.
			return m_availableDestinations.Contains( possibleDestination );
		}

		/// <summary>
		/// SystemPathDictionary property gets or sets the system path to user profile directory map.
		/// The dictionary will be used to compose real source and destination paths on Windows NT systems,
		/// in which case the target and source OSes are of the same generation and the directory names
		/// are case sensitive.
		/// </summary>
		public Paths.SystemPathDictionary SystemPathDictionary
		{
			[DebuggerStepThrough]
			get { return m_systemPathDictionary; }
			set { m_systemPathDictionary = value; }
		}

		/// <summary>
		/// GroupMembership property gets the list of groups that this user belongs to on the source side.
		/// </summary>
		public CaseInsensitiveString[] GroupMembership
		{
			// Each call returns a new array of the group names.
			get { return ( CaseInsensitiveString[] ) m_groupMembership.ToArray( typeof( CaseInsensitiveString ) ); }
		}

		/// <summary>
		/// AddGroupMembership adds an additional group to the list of groups the current user is a member of.
		/// </summary>
		/// <param name="group">Name of new group.</param>
		public void AddGroupMembership( CaseInsensitiveString group )
		{
			m_groupMembership.Add( group );
		}

		/// <summary>
		/// Load loads a user block from an internal xml representation.
		/// </summary>
		/// <param name="userBlockRoot">User block element to load data into.</param>
		/// <returns>TemplateUserBlock object containing loaded data.</returns>
		public static TemplateUserBlock Load( System.Xml.XmlElement userBlockRoot )
		{
			// Load main information.
			CaseInsensitiveString name = ( CaseInsensitiveString ) userBlockRoot.GetAttribute( "Name" );
			// A missing Password element leaves Password null, and Save then writes nothing for
			// it.
			string password = RetrieveValue( userBlockRoot, "Password", null );
			// Only the exact text "true" counts as true on read.
			bool migrate = RetrieveValue( userBlockRoot, "Migrate", "false" ) == "true";
			bool exclude = RetrieveValue( userBlockRoot, "Exclude", "false" ) == "true";
			bool show = RetrieveValue( userBlockRoot, "Show", "true" ) == "true";
			// A missing HasProfile element means the user has a profile, and a missing Show
			// element means the user is shown.
			bool hasProfile = RetrieveValue( userBlockRoot, "HasProfile", "true" ) == "true";
			bool currentUser = RetrieveValue( userBlockRoot, "CurrentUser", "false" ) == "true";
			CaseInsensitiveString destination = ( CaseInsensitiveString ) RetrieveValue( userBlockRoot, "Destination", string.Empty );
			TemplateUserBlock newUserBlock = new TemplateUserBlock( name );
			newUserBlock.Password = password;
			newUserBlock.Migrate = migrate;
			newUserBlock.Exclude = exclude;
			newUserBlock.Show = show;
			newUserBlock.HasProfile = hasProfile;
			newUserBlock.CurrentUser = currentUser;
			newUserBlock.Destination = destination;

			// Retrieve groups.
			System.Xml.XmlNode groupsNode = userBlockRoot.SelectSingleNode( TemplateSchema.GroupsElement );
			if ( groupsNode != null )
			{
				// Loop all groups.
				foreach ( System.Xml.XmlElement groupElement in groupsNode.SelectNodes( TemplateSchema.GroupElement ) )
				{
					string group = groupElement.GetAttribute( TemplateSchema.NameAttribute );
					// Groups with an empty or missing Name attribute are skipped.
					if ( group != null && group != string.Empty )
						newUserBlock.AddGroupMembership( ( CaseInsensitiveString ) group );
				}
			}

			// Retrieve destinations.
			foreach ( System.Xml.XmlElement availableDestinationsElement in userBlockRoot.SelectNodes( TemplateSchema.AvailableDestinationsElement ) )
			{
				string destinationValue = availableDestinationsElement.GetAttribute( TemplateSchema.NameAttribute );
				// Destinations with an empty Name attribute are skipped, so they are not stored as
				// available destinations.
				if ( destinationValue != null && destinationValue != string.Empty )
					newUserBlock.AddDestination( ( CaseInsensitiveString ) destinationValue );
			}

			// Retrieve the system path dictionary, if present.
			System.Xml.XmlNode systemPathDictionaryNode = userBlockRoot.SelectSingleNode( TemplateSchema.SystemPathDictionaryElement );
			if ( systemPathDictionaryNode != null )
			{
				// Iterate keys.
				StringDictionary paths = new StringDictionary();
				// If several Key elements share a Name, the last one wins. StringDictionary keys
				// are case-insensitive, so names that differ only in case also collide.
				foreach ( System.Xml.XmlElement keyElement in systemPathDictionaryNode.SelectNodes( TemplateSchema.Key ) )
				{
					// Load key name, set directly into dictionary under the name,
					// which is the main dictionary entry, as well.
					string keyName = keyElement.GetAttribute( TemplateSchema.NameAttribute );
					paths[keyName] = keyElement.InnerText;
				}

				// Set into created object.
				newUserBlock.SystemPathDictionary = new Paths.SystemPathDictionary( paths );
			}

			// Return it.
			return newUserBlock;
		}

		/// <summary>
		/// Save saves a user block as internal xml representation.
		/// </summary>
		/// <param name="usersBlockRoot">Users block to save user block to.</param>
		/// <param name="userBlock">User block to save.</param>
		/// <param name="dropUnimportantItems">Shall the saved content only have the bare minimum of essential entries?</param>
		public static void Save( System.Xml.XmlElement usersBlockRoot, TemplateUserBlock userBlock, bool dropUnimportantItems )
		{
			// Create XML element.
			System.Xml.XmlElement userBlockRoot = usersBlockRoot.OwnerDocument.CreateElement( "User" );
			// The element is attached before SetValue runs, because SetValue creates its child
			// elements through OwnerDocument.
			usersBlockRoot.AppendChild( userBlockRoot );

			// Set values.
			userBlockRoot.SetAttribute( "Name", ( string ) userBlock.Name );
			// A null password writes nothing. Any non-null password, including an empty one, is
			// written as plain element text.
			SetValue( userBlockRoot, "Password", userBlock.Password, null );
			SetValue( userBlockRoot, "Show", userBlock.Show ? "true" : "false", "true" );
			SetValue( userBlockRoot, "Migrate", userBlock.Migrate ? "true" : "false", "false" );
			SetValue( userBlockRoot, "Exclude", userBlock.Exclude ? "true" : "false", "false" );
			SetValue( userBlockRoot, "HasProfile", userBlock.HasProfile ? "true" : "false", "true" );
			SetValue( userBlockRoot, "CurrentUser", userBlock.CurrentUser ? "true" : "false", "false" );
			SetValue( userBlockRoot, "Destination", ( string ) userBlock.Destination, string.Empty );

			// Save groups.
			if ( userBlock.GroupMembership.Length > 0 )
			{
				// Create groups root element.
				System.Xml.XmlElement groupsElement = userBlockRoot.OwnerDocument.CreateElement( TemplateSchema.GroupsElement );
				userBlockRoot.AppendChild( groupsElement );

				// Save each group.
				foreach ( CaseInsensitiveString group in userBlock.GroupMembership )
				{
					// Create the new group element.
					System.Xml.XmlElement groupElement = userBlockRoot.OwnerDocument.CreateElement( TemplateSchema.GroupElement );
					groupElement.SetAttribute( TemplateSchema.NameAttribute, ( string ) group );

					// Add it.
					groupsElement.AppendChild( groupElement );
				}
			}

			// Save some extra information in our tempaltes, and ones
			// used for capturing data.
			if ( dropUnimportantItems == false )
			{

				// Save destinations.
				foreach ( CaseInsensitiveString availableDestination in userBlock.AvailableDestinations )
				{
					// Create XML element.
					System.Xml.XmlElement availableDestinationRoot = usersBlockRoot.OwnerDocument.CreateElement( "AvailableDestinations" );
					availableDestinationRoot.SetAttribute( "Name", ( string ) availableDestination );
					userBlockRoot.AppendChild( availableDestinationRoot );
				}

				// Save out the system path dictionary.
				if ( userBlock.SystemPathDictionary != null )
				{
					// Create elements.
					System.Xml.XmlElement systemPathDictionaryBlock = usersBlockRoot.OwnerDocument.CreateElement( "SystemPathDictionary" );
					userBlockRoot.AppendChild( systemPathDictionaryBlock );

					// Iterate and add.
					foreach ( string key in userBlock.SystemPathDictionary.Keys )
					{
						// Create element.
						System.Xml.XmlElement dictionaryEntry = usersBlockRoot.OwnerDocument.CreateElement( TemplateSchema.Key );
						dictionaryEntry.SetAttribute( TemplateSchema.NameAttribute, key );
						// Values are written under the dictionary's own keys, so Load rebuilds the
						// same key and value pairs.
						dictionaryEntry.InnerText = userBlock.SystemPathDictionary[key];
						systemPathDictionaryBlock.AppendChild( dictionaryEntry );
					}
				}
			}
		}

		/// <summary>
		/// RetrieveValue retrieves the specified value from our document with
		/// the name specified.  If not found then the default value is
		/// returned.
		/// </summary>
		/// <param name="userBlockRoot">User block being processed.</param>
		/// <param name="elementName">Name of the element we're looking for.</param>
		/// <param name="defaultValue">Default value for this element.</param>
		/// <returns>String containing element's value or the default value if not found.</returns>
		protected static string RetrieveValue( System.Xml.XmlElement userBlockRoot, string elementName, string defaultValue )
		{
			// Retrieve inner text of specified element.
			System.Xml.XmlNode elementNode = userBlockRoot.SelectSingleNode( elementName );
			// A missing element gives the default. An element that is present but empty gives an
			// empty string.
			if ( elementNode == null )
			{
				// Element not found, return default value.
				return defaultValue;
			}
			else
			{
				// Element found, return found value.
				return elementNode.InnerText;
			}
		}

		/// <summary>
		/// SetValue sets the value to our document with the name specified.  If
		/// the value is the same as the default value, we do not want to write
		/// it out.  If the newValue is null, then we do not set that element at
		/// all.
		/// </summary>
		/// <param name="userBlockRoot">User block being processed.</param>
		/// <param name="elementName">Name of the element to set.</param>
		/// <param name="newValue">New value for this element.</param>
		/// <param name="defaultValue">Default value for this element.</param>
		protected static void SetValue( System.Xml.XmlElement userBlockRoot, string elementName, string newValue, string defaultValue )
		{
			// Retrieve inner text of specified element.
			System.Xml.XmlNode elementNode = userBlockRoot.SelectSingleNode( elementName );
			// A value equal to the default is removed or left out. For example, HasProfile=true
			// with default "true" writes nothing.
			if ( newValue == defaultValue )
			{
				// Values are similar, check for element.
				if ( elementNode != null )
				{
					// Remove element from template file.
					userBlockRoot.RemoveChild( elementNode );
				}
			}
			else if ( newValue != null )
			{
				// Element found, check for element.
				if ( elementNode == null )
				{
					// Create new element.
					elementNode = userBlockRoot.OwnerDocument.CreateElement( elementName );

					// Add element to tree.
					userBlockRoot.AppendChild( elementNode );
				}

				// Set new value.
				elementNode.InnerText = newValue;
			}
		}

		// Sort comparer
		public class Comparer : System.Collections.IComparer
		{
			// Compare method.
			public int Compare( object x, object y )
			{
				// Both arguments must be TemplateUserBlock instances with a non-null Name.
				TemplateUserBlock u1 = ( TemplateUserBlock ) x;
				TemplateUserBlock u2 = ( TemplateUserBlock ) y;
				return u1.Name.CompareTo( u2.Name );
			}
		}

#region Data
		/// <summary>
		/// Data for holding name of the user.
		/// </summary>
		private CaseInsensitiveString m_name = null;

		/// <summary>
		/// Data for holding password of the user.
		/// </summary>
		private string m_password = null;

		/// <summary>
		/// Data for holding the setting whether this user should be migrated.
		/// </summary>
		private bool m_migrate = false;

		/// <summary>
		/// Data for holding whether this user block should be excluded from the
		/// list of source users upon migration.
		/// </summary>
		private bool m_exclude = false;

		/// <summary>
		/// Data for holding whether this user block should be shown in the list
		/// of destination users upon migration.
		/// </summary>
		private bool m_show = true;

		/// <summary>
		/// Data for holding whether the current user block has a profile.
		/// </summary>
		private bool m_hasProfile = true;

		/// <summary>
		/// Data for holding whether the current user block represents the current user.
		/// </summary>
		private bool m_currentUser = false;

		/// <summary>
		/// Data for holding whether this user block was created from a * destination wildcard.
		/// </summary>
		private bool m_createdFromAllUsersWildcardDestination = false;

		/// <summary>
		/// Destination captures the place that this user will be migrated to
		/// during the new user setup process.
		/// </summary>
		private CaseInsensitiveString m_destination = ( CaseInsensitiveString ) string.Empty;

		/// <summary>
		/// Data for holding the array of available destinations.
		/// </summary>
		private ArrayList m_availableDestinations = new ArrayList();

		/// <summary>
		/// Data for holding a list of all groups that this user belongs to on the source side.
		/// </summary>
		private ArrayList m_groupMembership = new ArrayList();

		/// <summary>
		/// Data for holding the system path dictionary to use when manipulating file
		/// system paths for this user block.
		/// </summary>
		private Paths.SystemPathDictionary m_systemPathDictionary = null;
#endregion // Data
	}
	#endregion TemplateUserBlock

	#region TemplateUsersBlock
	/// <summary>
	/// TemplateUsersCollection class exposes the list of users that the
	/// AutoCapturer found to migrate.
	/// </summary>
	[Serializable]
	public class TemplateUsersBlock
	{
		/// <summary>
		/// Default constructor class for TemplateUsersBlock.
		/// </summary>
		public TemplateUsersBlock()
		{
			// Create children list.
			m_children = new ArrayList();
		}

		/// <summary>
		/// Copy Constructor class for TemplateUsersBlock.
		/// </summary>
		public TemplateUsersBlock( TemplateUsersBlock copyMe )
		{
			// Users are copied one by one, in list order.
			m_children = new ArrayList( copyMe.m_children.Count );
			foreach ( TemplateUserBlock user in copyMe.m_children )
				m_children.Add( new TemplateUserBlock( user ) );
		}

		/// <summary>
		/// Load loads a well formed users block from its xml representation.
		/// </summary>
		/// <param name="templateRootElement">The users block root element in a package template file.</param>
		public void Load( System.Xml.XmlElement templateRootElement )
		{
			// Look for users block.
			System.Xml.XmlElement usersBlockRoot = templateRootElement.SelectSingleNode( "Users" ) as System.Xml.XmlElement;

			// Check for there being a users block.
			if ( usersBlockRoot != null )
			{
				// Retrieve all user entries, process each.
				foreach ( System.Xml.XmlElement userBlockRoot in usersBlockRoot.SelectNodes( "User" ) )
				{
					// Load new user element.
					TemplateUserBlock newUser = TemplateUserBlock.Load( userBlockRoot );

					// Check for success.
					if ( newUser != null )
						AddUser( newUser );
				}
			}
		}

		/// <summary>
		/// Save saves our template to a well formed template element.
		/// </summary>
		/// <param name="templateRootElement">Template document we'll save into.</param>
		/// <param name="onlyMigrated">Only save data being migrated?</param>
		/// <param name="dropUnimportantItems">Shall the saved information only have the bare minimum of essential data?</param>
		public void Save( System.Xml.XmlElement templateRootElement, bool onlyMigrated, bool dropUnimportantItems )
		{
			// Add users root.
			System.Xml.XmlElement usersBlockRoot = templateRootElement.OwnerDocument.CreateElement( "Users" );
			// The Users element is always added, and users are written in list order. With
			// onlyMigrated set, only users whose own Migrate is true are written.
			templateRootElement.AppendChild( usersBlockRoot );

			// Save data.
			foreach ( TemplateUserBlock userBlock in m_children )
			{
				// Check for migrating or not.
				if ( onlyMigrated == false || userBlock.Migrate == true )
					TemplateUserBlock.Save( usersBlockRoot, userBlock, dropUnimportantItems );
			}
		}

		/// <summary>
		/// The list of child TemplateUserBlocks for this TemplateUsersBlock.
		/// </summary>
		public ICollection Children { get { return m_children; } }

		/// <summary>
		/// GetUser retrieves the child user with the name specified if found.
		/// </summary>
		/// <param name="name">The name of the user to return.</param>
		/// <returns>The user object with the name specified or null if not found.</returns>
		public TemplateUserBlock GetUser( CaseInsensitiveString name )
		{
			// This is a linear scan that returns the first user whose name compares equal with the
			// == operator of CaseInsensitiveString.
			foreach ( TemplateUserBlock user in m_children )
			{
				// Check for equality.
				if ( user.Name == name )
				{
					// Found it.
					return user;
				}
			}

			// Not found.
			return null;
		}

		/// <summary>
		/// AddUser adds the specified TemplateUserBlock object to our list of users.
		/// </summary>
		/// <param name="newChild">TemplateUserBlock we are adding to the list.</param>
		public void AddUser( TemplateUserBlock newChild )
		{
			// No duplicate check is made, so the same name can appear more than once. GetUser and
			// RemoveUser act only on the first match.
			m_children.Add( newChild );
		}

		/// <summary>
		/// RemoveUser removes the specified TemplateUserBlock object from our list of users.
		/// </summary>
		/// <param name="oldChild">TemplateUserBlock we want to remove.</param>
		public void RemoveUser( TemplateUserBlock oldChild )
		{
			// The match is by name, not by reference, so passing a different block with the same
			// name removes the stored one.
			TemplateUserBlock removeMe = null;
			foreach ( TemplateUserBlock user in m_children )
			{
				// Check for equality.
				if ( user.Name == oldChild.Name )
				{
					// Found it.
					removeMe = user;
					break;
				}
			}

			// Remove the user, it will be null if we didn't find it.
			m_children.Remove( removeMe );
		}

		/// <summary>
        /// GetOrAddUser retrieves the child user with the name specified if found.
        /// If not found, a new user is created and added as a child to the
        /// user collection before being returned.
		/// </summary>
		/// <param name="name">The name of the user to return.</param>
		/// <returns>The user object with the name specified.</returns>
		public TemplateUserBlock GetOrAddUser( CaseInsensitiveString name )
		{
			// Lookup and add go through GetUser and AddUser, so a name is only added when no
			// existing user's name compares equal to it.
			TemplateUserBlock user = GetUser( name );
			if ( user == null )
			{
				// No existing user, so create a new one.
				user = new TemplateUserBlock( name );
				AddUser( user );
			}

			return user;
		}

#region Data
		/// <summary>
		/// List of child TemplateUserBlocks.
		/// </summary>
		private System.Collections.ArrayList m_children = null;
#endregion // Data
	}
}
#endregion TemplateUsersBlock
