using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using Tortaza;
using Paths;
using Progression;
using Users;


namespace ProgressionDesktopLib
{   
	/// <summary>
	/// Represents a Progression installation definition template.
	/// </summary>
	[Serializable]
	public class Template 	
	{
		private Version m_version = null;
		private TemplateUsersBlock m_users = new TemplateUsersBlock();
		private TemplatePackagesBlock m_packages = new TemplatePackagesBlock();
		private FileSetList m_fileSetList = new FileSetList();
		private PathDictionary m_pathDictionary = new PathDictionary();



		/// <summary>
		/// Creates a new Template.
		/// </summary>
		public Template()
		{
		}

		/// <summary>
		/// Creates a duplicate of another Template.
		/// </summary>
		/// <param name="copyMe">The Template to copy.</param>
		public Template(Template copyMe)
		{
			m_version = copyMe.Version;

			m_users = new TemplateUsersBlock(copyMe.Users);
			m_packages = new TemplatePackagesBlock(copyMe.Packages);
			m_fileSetList = new FileSetList(copyMe.FileSetList);
			
			m_pathDictionary = new PathDictionary(copyMe.PathDictionary);
		}

		/// <summary>
		/// Gets or sets the internally-stored version of Progression that created this template.
		/// </summary>
		public Version Version
		{
			get { return m_version; }
			set { m_version = value; }
		}

		/// <summary>
		/// Gets or sets the block containing the users and their data in this template.
		/// </summary>
		public TemplateUsersBlock Users
		{
			get { return m_users; }
			set { m_users = value; }
		}

		/// <summary>
		/// Gets or sets the block containing the installed packages and their data in this template.
		/// </summary>
		public TemplatePackagesBlock Packages
		{
			get { return m_packages; }
			set { m_packages = value; }
		}

		/// <summary>
		/// Gets or sets the collection of files in this template.
		/// </summary>
		public FileSetList FileSetList
		{
			get { return m_fileSetList; }
			set 
			{
				// A null assignment is replaced by an empty list, so readers of FileSetList can
				// rely on a non-null value after any set.
				if (value == null)
				{
					m_fileSetList = new FileSetList();
				}
				else
				{
					m_fileSetList = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the dictionary of common paths used at the file system level.
		/// </summary>
		public PathDictionary PathDictionary
		{
			get { return m_pathDictionary; }
			set 
			{
				// A null assignment is replaced by an empty dictionary, so Save and the merges
				// never see a null path dictionary through this setter.
				if (value == null)
				{
					m_pathDictionary = new PathDictionary();
				}
				else
				{
					m_pathDictionary = value; 
				}
			}
		}
		
		/// <summary>
		/// Saves the Template to an XML file.
		/// </summary>
		/// <param name="pathToSaveTo">The file path to save the template to.</param>
		/// <returns>A value indicating whether or not the save was successful.</returns>
		public bool Save(string pathToSaveTo)
		{
			return Save(pathToSaveTo, false, false);
		}
		
		
		/// <summary>
		/// Saves the Template to an XML file.
		/// </summary>
		/// <param name="pathToSaveTo">The file path to save the template to.</param>
		/// <param name="onlyMigrated">A value indicating whether or not to ignore items in the template that aren't marked to be migrated.</param>
		/// <param name="dropUnimportantItems">A value indicating whether or not to ignore items that would just clutter up the template, such as empty folders or paths.</param>
		/// <returns>A value indicating whether or not the save was successful.</returns>
		public bool Save(string pathToSaveTo, bool onlyMigrated, bool dropUnimportantItems)
		{
			XmlDocument templateDoc = new XmlDocument();
			XmlElement templateRoot = templateDoc.CreateElement("Template");
			templateDoc.AppendChild(templateRoot);

			if (this.Version != null)
			{
				XmlElement versionElement = templateDoc.CreateElement("Version");
				versionElement.InnerText = (this.Version.Build < 0) ? this.Version.ToString() : this.Version.ToString(3);
				templateRoot.AppendChild(versionElement);
			}
				
			// An empty users block is not written; with onlyMigrated, a block is also skipped when
			// no user migrates.
			if (this.Users.Children.Count > 0)
			{
				if (!onlyMigrated || this.AreThereMigratableUsers(this.Users.Children))
				{
					this.Users.Save(templateRoot, onlyMigrated, dropUnimportantItems);
				}
			}

			// Packages are checked with MigrateRecurse, so a package counts when any nested block
			// migrates.
			if (this.Packages.Children.Count > 0)
			{
				if (!onlyMigrated || this.AreThereMigratablePackages(this.Packages.Children))
				{
					this.Packages.Save(templateRoot, onlyMigrated, dropUnimportantItems); 
				}
			}
			
			if (this.FileSetList != null)
			{
				XmlElement lsbElement = templateDoc.CreateElement("Files");
				templateRoot.AppendChild(lsbElement);
				this.FileSetList.Serialize(lsbElement, onlyMigrated, dropUnimportantItems);
			}
				
			if (this.PathDictionary != null)
			{
				XmlElement commonPathsElement = templateDoc.CreateElement("Paths");
				templateRoot.AppendChild(commonPathsElement);
				this.PathDictionary.Serialize(commonPathsElement, dropUnimportantItems);
			}
				
			// The file is overwritten, not appended to, and written as UTF-8.
			StreamWriter xmlWriter = new StreamWriterEx(pathToSaveTo, false, System.Text.Encoding.UTF8);
			templateDoc.Save(xmlWriter);
			xmlWriter.Close();
		
			return true;
		}

		/// <summary>
		/// Loads a Template from an XML file.
		/// </summary>
		/// <param name="pathToLoadFrom">The file path to the template to load.</param>
		/// <returns>A value indicating the success of the load.</returns>
		public bool Load(string pathToLoadFrom)
		{
			// A missing file or malformed XML reports failure instead of throwing.
			if (!Tortaza.FileEx.Exists(pathToLoadFrom))
			{
				return false;
			}

			XmlDocument templateDoc = new XmlDocument();
			try
			{
				templateDoc.Load(pathToLoadFrom);
			}
			catch (XmlException)
			{
				return false;
			}
			
			// Only a top-level "Template" element is accepted; any other root gives a null element
			// and a failed load.
			XmlElement templateRoot = templateDoc.SelectSingleNode("Template") as XmlElement;
			return this.Load(templateRoot);
		}

		/// <summary>
		/// Loads a Template from an XML element.
		/// </summary>
		/// <param name="templateRoot">The element to load the template from.</param>
		/// <returns>A value indicating the success of the load.</returns>
		public bool Load(XmlElement templateRoot)
		{
			if (templateRoot == null)
			{
				return false;
			}

			XmlElement versionElement = templateRoot.SelectSingleNode("Version") as XmlElement;

			if (versionElement != null)
			{
				// An unparsable version leaves Version null instead of failing the load.
				try
				{
					this.Version = new Version(versionElement.InnerText);
				}
				catch (FormatException)
				{
					this.Version = null;
				}
				catch (ArgumentException)
				{
					this.Version = null;
				}
			}
			
			XmlElement usersElement = templateRoot.SelectSingleNode("Users") as XmlElement;

			// Each section is replaced only when its element is present, so absent sections keep
			// their current contents; the blocks read their own element from the root.
			if (usersElement != null)
			{
				this.Users = new TemplateUsersBlock();
				this.Users.Load(templateRoot);
			}

			XmlElement packagesElement = templateRoot.SelectSingleNode("Packages") as XmlElement;

			if (packagesElement != null)
			{
				this.Packages = new TemplatePackagesBlock();
				this.Packages.Load(templateRoot);
			}

			XmlElement filesElement = templateRoot.SelectSingleNode("Files") as XmlElement;
			
			if (filesElement != null)
			{
				this.FileSetList = new FileSetList();
				this.FileSetList.Deserialize(filesElement);
			}

			XmlElement pathsElement = templateRoot.SelectSingleNode("Paths") as XmlElement;

			if (pathsElement != null)
			{
				this.PathDictionary = new PathDictionary();
				this.PathDictionary.Deserialize(pathsElement);
			}

			return true;
		}

		/// <summary>
		/// Merges user and package selections from one Template into another Template with the same topology (e.g., packages and files installed at the same locations on both computers).
		/// </summary>
		/// <param name="selectionTemplate">The Template containing the selections to merge into the other.</param>
		public void MergeSelections(Template selectionTemplate)
		{
			// Determine whether or not to migrate new and unmatched users/domains.
			// Capture user domain information with two goals:
			// 1. Applying the selection template's wildcard setting on the new template user blocks' migration setting.
			// 2. Allow migration of new users of domains that the selection template wants migrated.
			bool migrateByDefault = false;
			// The "*" user block sets the default for users the selection template does not name;
			// an excluded wildcard counts as not migrating.
			TemplateUserBlock wildcardUserBlock = selectionTemplate.Users.GetUser((CaseInsensitiveString)"*");
			if (wildcardUserBlock != null)
			{
				migrateByDefault = (wildcardUserBlock.Migrate && !wildcardUserBlock.Exclude);
			}
			
			CaseInsensitiveHashtable userDomainBehavior = new CaseInsensitiveHashtable();
			
			foreach (TemplateUserBlock userBlock in selectionTemplate.Users.Children)
			{
				// The wildcard itself is skipped here; a "*" user within a domain (domain-level
				// wildcard) sets the default for that domain's users.
				if (userBlock.Name == (CaseInsensitiveString)"*")
				{
					continue;
				}

				CaseInsensitiveString userName;
				CaseInsensitiveString domainName;
				global::Users.User.GetUserAndDomainName(userBlock.Name, out userName, out domainName);

				if (userName == (CaseInsensitiveString)"*")
				{
					userDomainBehavior[domainName] = (userBlock.Migrate && !userBlock.Exclude);
				}
			}

			// For each user block in this template, apply the appropriate setting from the selection template.
			foreach (TemplateUserBlock userBlock in this.Users.Children)
			{
				TemplateUserBlock selectedUserBlock = selectionTemplate.Users.GetUser(userBlock.Name);
				
				// A user absent from the selection template takes its domain's wildcard setting
				// first, then the global default.
				if (selectedUserBlock == null)
				{
					CaseInsensitiveString domainName = global::Users.User.GetDomain(userBlock.Name);
					if (userDomainBehavior.ContainsKey(domainName))
					{
						userBlock.Migrate = (bool)userDomainBehavior[domainName];
					}
					else
					{
						userBlock.Migrate = migrateByDefault;
					}
				}
				else
				{
					userBlock.Migrate = selectedUserBlock.Migrate;
					userBlock.Exclude = selectedUserBlock.Exclude;
					// Passwords are solely for validation against domain destinations, so the password must accompany the user.
					userBlock.Password = selectedUserBlock.Password;
				}
			}

			// For each package block in this template, 
			//   Apply the appropriate setting from the selection template.
			//   Apply any migrated destination options from the selection template (e.g., Qc30 -> Qc30V3)
			//   Apply any custom feature options from the selection template (e.g., Qc30 2005 -> [Locale="Spain"; Defaults="Enabled"]
			foreach (TemplatePackageBlock packageBlock in this.Packages.Children)
			{
				TemplatePackageBlock selectedPackageBlock = selectionTemplate.Packages.GetPackage(packageBlock.Name);

				foreach (TemplatePackageBlock packageSourceBlock in packageBlock.Children)
				{
					TemplatePackageBlock selectedPackageBlockContainer = null;

					if (selectedPackageBlock != null)
					{
						selectedPackageBlockContainer = selectedPackageBlock.GetPackage(packageSourceBlock.Name);
					}
					
					foreach (TemplatePackageBlock packageDestinationBlock in packageSourceBlock.Children)
					{
						TemplatePackageBlock selectedPackageDestinationBlock = null;

						if (selectedPackageBlockContainer != null)
						{
							selectedPackageDestinationBlock = selectedPackageBlockContainer.GetPackage(packageDestinationBlock.Name);
						}
						
						// A destination absent from the selection template is never migrated, even
						// when the package itself was selected.
						if (selectedPackageDestinationBlock == null)
						{
							packageDestinationBlock.Migrate = false;
							// For consistency sake, no wildcard template merging support for user/domains is performed for packages.
						}
						else
						{
							packageDestinationBlock.Migrate = selectedPackageDestinationBlock.Migrate;
							
							// An empty destination in the selection keeps this template's own
							// destination.
							if (selectedPackageDestinationBlock.Destination != null && selectedPackageDestinationBlock.Destination != string.Empty)
							{
								packageDestinationBlock.Destination = selectedPackageDestinationBlock.Destination;
							}

							if (selectedPackageDestinationBlock != null)
							{
								if (selectedPackageDestinationBlock.Features != null && selectedPackageDestinationBlock.Features.Count > 0)
								{
									packageDestinationBlock.Features = new FeatureList( selectedPackageDestinationBlock.Features );
								}
							}
						}
					}
				}
			}

			// Copy over the file collections.
			this.FileSetList = selectionTemplate.FileSetList;
		}

		/// <summary>
		/// Merges user, package, and file destination information from an existing template (indicated user/package/file destinations).
		/// </summary>
		/// <param name="selectionTemplate">The template containing the user that the migration is being performed on and the migration selection information.</param>
		/// <param name="detectTemplate">The template containing information about what user/package/file destinations are available on the destination computer.</param>
		public void MergeSelectionsAndDestinations(Template selectionTemplate, Template detectTemplate)
		{
			// Determine whether or not to migrate new and unmatched users/domains.
			// Capture user domain behaviors with two goals:
			// 1. Applying the selection template's wildcard setting on the new template user blocks' migration setting.
			// 2. Allow migration of new users of domains that the selection template wants migrated.
			bool migrateByDefault = false;
			CaseInsensitiveString allUsersWildcardDestinationUser = null;
			{
				TemplateUserBlock wildcardUserBlock = selectionTemplate.Users.GetUser((CaseInsensitiveString)"*");
				if (wildcardUserBlock != null)
				{
					// Unlike MergeSelections, the Exclude flag of the "*" block is not considered
					// for the global default here.
					migrateByDefault = wildcardUserBlock.Migrate;
				} // else migrateByDefault stays false

				CaseInsensitiveHashtable userDomainBehavior = new CaseInsensitiveHashtable();
			
				foreach (TemplateUserBlock userBlock in selectionTemplate.Users.Children)
				{
					CaseInsensitiveString userName;
					CaseInsensitiveString domainName;
					global::Users.User.GetUserAndDomainName(userBlock.Name, out userName, out domainName);

					if (userName == (CaseInsensitiveString)"*")
					{
						userDomainBehavior[domainName] = (userBlock.Migrate && !userBlock.Exclude);
					}

					// A user whose destination is "*" asks to be migrated into every detected
					// user; only the last such block found is used.
					if (userBlock.Destination == (CaseInsensitiveString)"*")
					{
						allUsersWildcardDestinationUser = userBlock.Name;
					}
				}

				TemplateUserBlock currentDetectedUserBlock = null;
				// The detected current user is the fallback destination for this template's
				// current user; if the detect template flags none, that fallback is null.
				foreach (TemplateUserBlock userBlock in detectTemplate.Users.Children)
				{
					if (userBlock.CurrentUser)
					{
						currentDetectedUserBlock = userBlock;
						break;
					}
				}

				// For the selection template's wildcard setting on users, for both user and domain behaviors.
				// For each user block in this template, apply the appropriate setting from the selection template.
				{
					// Getting the destinations for each identification user is only necessary if we aren't being asked to migrate this user into all available users.
					// However, we need to always identify selected users because we need to know what override passwords the user has provided.
					if (allUsersWildcardDestinationUser == null)
					{
						foreach (TemplateUserBlock userBlock in this.Users.Children)
						{
							TemplateUserBlock selectedUserBlock = selectionTemplate.Users.GetUser(userBlock.Name);
							TemplateUserBlock detectedUserBlock = detectTemplate.Users.GetUser(userBlock.Name);
				
							if (selectedUserBlock == null)
							{
								CaseInsensitiveString domainName = global::Users.User.GetDomain(userBlock.Name);
								if (userDomainBehavior.ContainsKey(domainName))
								{
									userBlock.Migrate = (bool)userDomainBehavior[domainName];
								}
								else
								{
									userBlock.Migrate = migrateByDefault;
								}

								// Unnamed users that end up migrating with no destination go to
								// the detected current user, or to a user of the same name.
								if (userBlock.Migrate && (userBlock.Destination == null || userBlock.Destination == string.Empty))
								{
									if (userBlock.CurrentUser && currentDetectedUserBlock != null)
									{
										userBlock.Destination = currentDetectedUserBlock.Name;
										userBlock.Password = currentDetectedUserBlock.Password;
									}
									else
									{
										userBlock.Destination = userBlock.Name;
									}
								}
							}
							else
							{
								userBlock.Migrate = selectedUserBlock.Migrate;
								userBlock.Exclude = selectedUserBlock.Exclude;
								userBlock.Password = selectedUserBlock.Password;
							
								// Destination preference: the selection's explicit choice, then a
								// detected user of the same name, then the current-user or
								// same-name fallback.
								if (selectedUserBlock.Destination != null && selectedUserBlock.Destination != string.Empty)
								{
									userBlock.Destination = selectedUserBlock.Destination;
								}
								else if (detectedUserBlock != null)
								{
									userBlock.Destination = detectedUserBlock.Name;
								}
								else
								{
									if (userBlock.CurrentUser && currentDetectedUserBlock != null)
									{
										userBlock.Destination = currentDetectedUserBlock.Name;
									}
									else
									{
										userBlock.Destination = userBlock.Name;
									}
								}
							}
						}
					}
					else // allUsersWildcardDestinationUser != null
					{
						// Take every single identified user from the detected template and replicate it,
						// but alter the user's destination to be the indicated wildcard and ensure that
						// their migrate flag is set to true.
						TemplateUsersBlock wildcardDestinationUserBlocks = new TemplateUsersBlock();
						foreach (TemplateUserBlock identifiedUserBlock in detectTemplate.Users.Children)
						{
							// Only detected users with a profile become targets; each copy keeps
							// the wildcard user as its source name and the detected user as its
							// destination.
							if (identifiedUserBlock.HasProfile)
							{
								TemplateUserBlock newUserBlock = new TemplateUserBlock(identifiedUserBlock);
								newUserBlock.Destination = identifiedUserBlock.Name;
								newUserBlock.Name = allUsersWildcardDestinationUser;
								newUserBlock.CreatedFromAllUsersWildcardDestination = true;
								wildcardDestinationUserBlocks.AddUser(newUserBlock);
							}
						}
						
						// The wildcard case replaces this template's users entirely, so earlier
						// user settings in this template are discarded.
						this.Users = wildcardDestinationUserBlocks;
					}

				}
			} // end user/user-domain

			// For each package block in this template, 
			//   Apply the appropriate setting from the selection template.
			//   Given that this template's package topology was arrived at by determining the available destinations on another computer,
			//   Find the best match based upon the data from the selection template.
			{
				foreach (TemplatePackageBlock packageBlock in this.Packages.Children)
				{
					TemplatePackageBlock selectedPackageBlock = selectionTemplate.Packages.GetPackage(packageBlock.Name);
					TemplatePackageBlock detectedPackageBlock = detectTemplate.Packages.GetPackage(packageBlock.Name);

					foreach (TemplatePackageBlock packageSourceBlock in packageBlock.Children)
					{
						TemplatePackageBlock selectedPackageBlockContainer = null;
						if (selectedPackageBlock != null)
						{
							selectedPackageBlockContainer = selectedPackageBlock.GetPackage(packageSourceBlock.Name);
						}

						TemplatePackageBlock detectedPackageBlockContainer = null;
						if (detectedPackageBlock != null)
						{
							detectedPackageBlockContainer = detectedPackageBlock.GetPackage(packageSourceBlock.Name);
						}
						
						foreach (TemplatePackageBlock packageDestinationBlock in packageSourceBlock.Children)
						{
							TemplatePackageBlock selectedPackageDestinationBlock = null;
							if (selectedPackageBlockContainer != null)
							{
								selectedPackageDestinationBlock = selectedPackageBlockContainer.GetPackage(packageDestinationBlock.Name);
							}
						
							// Migration needs both a selection for this destination and a detected
							// container to resolve it against on the target computer.
							if (selectedPackageDestinationBlock == null || detectedPackageBlockContainer == null)
							{
								packageDestinationBlock.Migrate = false;
								// For consistency sake, no wildcard template merging support for user/domains is performed for packages.
							}
							else
							{
								TemplatePackageBlock detectedPackageDestinationBlock = null;
								
								packageDestinationBlock.Migrate = selectedPackageDestinationBlock.Migrate;

								// The selection's destination name is tried first, then this
								// template's own; a name not found among detected destinations
								// turns migration off.
								if (selectedPackageDestinationBlock.Destination != null && selectedPackageDestinationBlock.Destination != string.Empty)
								{
									detectedPackageDestinationBlock = detectedPackageBlockContainer.GetPackage(selectedPackageDestinationBlock.Destination);
								}
								else if (packageDestinationBlock.Destination != null && packageDestinationBlock.Destination != string.Empty)
								{
									detectedPackageDestinationBlock = detectedPackageBlockContainer.GetPackage(packageDestinationBlock.Destination);
								}
								
								if (detectedPackageDestinationBlock == null)
								{
									packageDestinationBlock.Migrate = false;
								}
								else
								{
									// Name, neutralizer data and icon come from the detected block
									// so they describe what exists on the target computer.
									packageDestinationBlock.Destination = detectedPackageDestinationBlock.Name;
									packageDestinationBlock.NeutralizerInformation = detectedPackageDestinationBlock.NeutralizerInformation;
									packageDestinationBlock.Icon = detectedPackageDestinationBlock.Icon;

									if (selectedPackageDestinationBlock != null)
									{
										if (selectedPackageDestinationBlock.Features != null && selectedPackageDestinationBlock.Features.Count > 0)
										{
											packageDestinationBlock.Features = new FeatureList( selectedPackageDestinationBlock.Features );
										}
									}
								}
							}
						}
					}
				}
			} // end package

			// Copy over all of the migrating file templates.
			{
				// Only file sets marked to migrate are kept; with no selection file sets the
				// result is an empty list.
				FileSetList migratingFiles = new FileSetList();
				if (selectionTemplate.FileSetList != null)
				{
					foreach (FileSet fileSet in selectionTemplate.FileSetList)
					{
						if (fileSet.Migrate)
						{
							migratingFiles.Add(fileSet);
						}
					}
				}
				this.FileSetList = migratingFiles;
			} // end file
		}

		/// <summary>
		/// Merges in the information about the locations at which packages exist, and migrates that information into the template that the 
		/// package blocks are based on.
		/// </summary>
		/// <param name="detectTemplate">The template that contains the detected information about the package locations available.</param>
		public void MergeAvailableDestinations(Template detectTemplate)
		{
			this.MergeAvailableDestinations(detectTemplate, null);
		}

		/// <summary>
		/// Merges in the information about the locations at which packages exist, and migrates that information into the template that the 
		/// package blocks are based on.
		/// </summary>
		/// <param name="detectTemplate">The template that contains the detected information about the package locations available.</param>
		/// <param name="pnp">The platform neutral package associated with this template, if available. May be null.</param>
		public void MergeAvailableDestinations(Template detectTemplate, PlatformNeutralPackage pnp)
		{
			CaseInsensitiveString[] userSortedAvailableDestinations = this.GetSortedDestinationUserNames(detectTemplate.Users.Children);
			
			bool currentUserIsAdmin = global::Users.User.CurrentUserIsAdmin();

			// Strategy time!
			// Create a list of destination users that are available.
			System.Collections.ArrayList migratableUsersAvailableAsDestinations = new System.Collections.ArrayList( (System.Collections.ICollection)userSortedAvailableDestinations );
			// This sorted copy exists only for BinarySearch below; userSortedAvailableDestinations
			// keeps the ranked order that is fed to AddDestination.
			migratableUsersAvailableAsDestinations.Sort();
			
			if (currentUserIsAdmin)
			{
				// Feed the list to each of the user blocks in the template.
				// For each user block, ask for the most logical current destination from this destination list. 
				// Assuming that the destination list is sorted from most accurate match to least accurate match, 
				// assigning each user block the first ranking destination gives you the best auto-configured 
				// package installation that's achievable in progression. 
				// Fortunately, it's trivial to ensure this from detected templates.
				foreach (TemplateUserBlock userBlock in this.Users.Children)
				{
					foreach (CaseInsensitiveString name in userSortedAvailableDestinations)
					{
						userBlock.AddDestination(name);
					}

					// BinarySearch needs the list in the same order as the comparer; the list was
					// sorted with its default order, while the search uses a case-insensitive
					// comparer, so the two orders must agree for a match to be found.
					int bestMatchIndex = migratableUsersAvailableAsDestinations.BinarySearch(userBlock.Name, new System.Collections.CaseInsensitiveComparer());
					// A negative index means no available destination has this user's name; the
					// current user then falls back to the logged-on user's name and everyone else
					// gets an empty destination.
					if (bestMatchIndex < 0)
					{
						if (userBlock.CurrentUser)
						{
							userBlock.Destination = User.GetCurrentUserName();
						}
						else
						{
							userBlock.Destination = CaseInsensitiveString.Empty;
						}
					}
					else
					{
						userBlock.Destination = (CaseInsensitiveString)migratableUsersAvailableAsDestinations[bestMatchIndex];
					}
				}
			}
			else // I'm not an administrator
			{
				TemplateUserBlock currentUserBlock = null;
				TemplateUserBlock currentDestUserBlock = null;
				CaseInsensitiveString currentUserName = User.GetCurrentUserName();
			
				// Set the best match, then clear the list of migratable users,
				// then add the best match back as defined above. This is logically
				// consistent with what we're expecting for the migrate flag settings:
				// if this user isn't an administrator, then everything should not be
				// migrateable to anyone else.
				foreach (TemplateUserBlock userBlock in this.Users.Children)
				{
					if (userBlock.Name == currentUserName)
					{
						currentDestUserBlock = userBlock;
					}

					if (userBlock.CurrentUser)
					{
						currentUserBlock = userBlock;
						SymbolTable logTable = new SymbolTable();
						logTable["OldUser"] = userBlock.Name.ToString();
						logTable["NewUser"] = currentUserName.ToString();
						Tortaza.Log.Instance.LogLocalized("ProgressionDesktopLib.MyResources.MigratedFromOldCurrentUser", logTable, Tortaza.Log.LogLevel.Normal);
					}
					

                    // On Windows every block is pointed at the logged-on user and unmarked, so
                    // only the blocks re-marked below migrate; elsewhere destinations are cleared.
                    if (WindowsVersion.IsWindows())
                    {
                        userBlock.AddDestination(currentUserName);
                        userBlock.Destination = currentUserName;
                        userBlock.Migrate = false;
                    }
                    else
                    {
					    userBlock.Destination = CaseInsensitiveString.Empty;
                    }
				}

				// More than one user means some of them cannot be migrated by a user who is not an
				// administrator, so a warning is logged.
				if (this.Users.Children.Count > 1)
				{
					SymbolTable logTable = new SymbolTable();
					logTable["User"] = currentUserName.ToString();
					
					Tortaza.Log.Instance.LogLocalized("ProgressionDesktopLib.MyResources.LimitedUserCantGetOtherUsers", logTable, Tortaza.Log.LogLevel.Warning);
				}

 				// The order of these branches matters: a block already named after the logged-on
 				// user wins over the block flagged as the current user, and the single-user guess
 				// applies only when neither was found.
 				if (currentDestUserBlock != null) // currentDestUserBlock = userBlock with user name == currentUserName.
				{
                    if (WindowsVersion.IsWindows())
                    {
					    // But, we're able to migrate that user to the same name, so
					    // mark it for migration.
					    currentDestUserBlock.Migrate = true;
                    }
                    else // must be linux, so actually migrate the user themselves on an automatic "migrate" action.
                    {
                        currentDestUserBlock.Destination = currentUserName;
                    }
				}
				else if (currentUserBlock != null) 
				{
                    // *only* go to the "Windows add a user guesstimate pattern" if we're on windows. This essentially
                    // means that linux should never "guess" that the user will want to add an account, personalize it,
                    // and then migrate someone to the new account, simply in the interest of making people not mad. :-)
                    // Also, as regards actually catching the current user block from a template that's being used for
                    // selection or something that isn't detect, this is also not valid. Code order on this stuff is important.
                    // Let's not go messing around changing order here without very deep understanding.
                    if (WindowsVersion.IsWindows())
                    {
					    // The user is reasonably expected to add their current user
					    // account if it's not identified by the migrate NTUSER.DAT.
					    // We'll select it for migration for good measure.
					    currentUserBlock.Migrate = true;
                    }
                    else // must be linux, so actually migrate the user themselves on an automatic "migrate" action.
                    {
                        currentUserBlock.Destination = currentUserName;
                    }
				}
                else if (this.Users.Children.Count == 1 && WindowsVersion.IsWindows())
				{
					// If this migration source only has one user, then unlike Windows XP/2003,
					// sysprep/reinstall will preserve the name of the user on the new platform.
					// BUT this is only valid for Windows!
					foreach (TemplateUserBlock userBlock in this.Users.Children)
					{
						userBlock.Migrate = true;
						break;
					}
				}
			}

			// Rank package blocks in terms of their neutralizer mojo, sort the list, and select the best one, when applicable/valid.
			// See description in version 4.0 architecture (x_strat_resources_features_package_blocks_custom_features).
			TemplatePackageBlock systemPackageDetectBlock = detectTemplate.Packages.GetPackage(TemplateSchema.SystemPackagesValue);
			{
				TemplatePackageBlock systemPackageBlock = this.Packages.GetPackage(TemplateSchema.SystemPackagesValue);
			
				if (systemPackageBlock != null && systemPackageDetectBlock != null)
				{
					// Removals are collected and applied after the loop, because removing children
					// while enumerating them would invalidate the enumerator.
					ArrayList invalidInternalSystemPackageBlocks = new ArrayList();
					foreach (TemplatePackageBlock systemPackageNameBlock in systemPackageBlock.Children)
					{
						TemplatePackageBlock systemPackageDetectNameBlock = systemPackageDetectBlock.GetPackage(systemPackageNameBlock.Name);

						if (systemPackageDetectNameBlock == null)
						{
							invalidInternalSystemPackageBlocks.Add(systemPackageNameBlock);
							continue;
						}

						// Source blocks with no detected counterpart are collected here and
						// removed only after this inner loop ends, for the same enumeration
						// reason.
						ArrayList invalidSystemPackageBlocks = new ArrayList();
						foreach (TemplatePackageBlock systemPackageSourceBlock in systemPackageNameBlock.Children)
						{
							TemplatePackageBlock systemPackageDetectSourceBlock = systemPackageDetectNameBlock.GetPackage(systemPackageSourceBlock.Name);

							if (systemPackageDetectSourceBlock == null)
							{
								invalidSystemPackageBlocks.Add(systemPackageSourceBlock);
								continue;
							}

							systemPackageSourceBlock.Destination = systemPackageDetectSourceBlock.Name;
						}

						foreach (TemplatePackageBlock invalidSourceBlock in invalidSystemPackageBlocks)
						{
							systemPackageNameBlock.RemovePackage(invalidSourceBlock);
						}
					}

					foreach (TemplatePackageBlock invalidInternalPackageNameBlock in invalidInternalSystemPackageBlocks)
					{
						systemPackageBlock.RemovePackage(invalidInternalPackageNameBlock);
					}
				}
			
				TemplatePackageBlock applicationPackageDetectBlock = detectTemplate.Packages.GetPackage(TemplateSchema.ApplicationPackagesValue);
			
				{
					TemplatePackageBlock applicationPackageBlock = this.Packages.GetPackage(TemplateSchema.ApplicationPackagesValue);

					if (applicationPackageBlock != null && applicationPackageDetectBlock != null)
					{
						foreach (TemplatePackageBlock applicationPackageNameBlock in applicationPackageBlock.Children)
						{
							TemplatePackageBlock applicationPackageDetectNameBlock = applicationPackageDetectBlock.GetPackage(applicationPackageNameBlock.Name);

							if (applicationPackageDetectNameBlock == null)
							{
								foreach (TemplatePackageBlock applicationPackageSourceBlock in applicationPackageNameBlock.Children)
								{
									applicationPackageSourceBlock.Migrate = false;
								}

								// break to the next name block
								continue;
							}

							foreach (TemplatePackageBlock applicationPackageSourceBlock in applicationPackageNameBlock.Children)
							{
								foreach (TemplatePackageBlock applicationPackageDetectSourceBlock in applicationPackageDetectNameBlock.Children)
								{
									// if the application is the same and neutralizable, or an other option is specified (e.g., Yahoo! Messenger -> Yahoo! Messenger International...) - bug 3315
									if ((applicationPackageSourceBlock.NeutralizerInformation.StoreNeutral &&
										applicationPackageDetectSourceBlock.NeutralizerInformation.ApplyNeutral &&
										(!applicationPackageSourceBlock.Features.HasFeature("Neutralize") || 
										 (bool)applicationPackageSourceBlock.Features.GetFeature("Neutralize").Value))
										 || (applicationPackageSourceBlock.Name == applicationPackageDetectSourceBlock.Name ||
											 (applicationPackageSourceBlock.Name == "Microsoft Outlook Express" && applicationPackageDetectSourceBlock.Name == "Microsoft Windows Mail") ||
											 (applicationPackageSourceBlock.Name == "AOL Instant Messenger Classic" && applicationPackageDetectSourceBlock.Name == "AOL Instant Messenger"))
										 )
									{
										applicationPackageSourceBlock.AddDestination(applicationPackageDetectSourceBlock);
										// Only an empty destination is filled, and only by an
										// exact name or the listed pair, so a neutralizer-only
										// match is offered as a choice but never picked
										// automatically on Windows.
										if (applicationPackageSourceBlock.Destination == string.Empty)
										{
											if (applicationPackageDetectSourceBlock.Name == applicationPackageSourceBlock.Name ||
												// OE Classic -> OE Vista can't even go through OE Neutralizer due to bug 3366 - a product issue.
												applicationPackageSourceBlock.Name == "Microsoft Outlook Express" && applicationPackageDetectSourceBlock.Name == "Microsoft Windows Mail")
											{
												applicationPackageSourceBlock.Destination = applicationPackageDetectSourceBlock.Name;
											}
										}
									}
								}

								// With no candidate destination the source block cannot migrate
								// anywhere.
								if (applicationPackageSourceBlock.AvailableDestinations.Length == 0)
								{
									applicationPackageSourceBlock.Migrate = false;
								}
								else
								{
									// If we're in Windows, if we haven't found a destination, turn off the block for migration.
									// If we're not in Windows, take the first one we've got - because there's no matching magic happening, and
									// because there won't be a selection opportunity when all the action is done unless we do this.
									if (Tortaza.WindowsVersion.IsWindows())
									{
										if (applicationPackageSourceBlock.Destination == string.Empty)
										{
											applicationPackageSourceBlock.Migrate = false;
										}
									}
									else 
									{
										// sort the destinations based on feature support/categorization
										applicationPackageSourceBlock.SortDestinations();

										// take the first one, if we haven't set one yet
										if (applicationPackageSourceBlock.Destination == string.Empty)
										{
											applicationPackageSourceBlock.Destination = applicationPackageSourceBlock.AvailableDestinations[0].Name;
										}
									}
								}

							}
						}
					}
				}
			}


            // Match up file mappings.
			{
				// File destinations need the package contents, so without a pnp the file sets are
				// left untouched.
				if (this.FileSetList != null && pnp != null)
				{
					foreach (FileSet fileSet in this.FileSetList)
					{
						// Only file sets that migrate and are not excluded get their paths filled
						// in.
						if (fileSet.Migrate && !fileSet.Exclude)
						{
							this.LoadFileSetDestinations(fileSet, pnp);
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the names of the given user blocks and returns them ranked by User.SortNames;
		/// an empty collection gives an empty array.
		/// </summary>
		private CaseInsensitiveString[] GetSortedDestinationUserNames(ICollection templateUserBlockCollection)
		{
			ArrayList rawAvailableUserDestinations = new ArrayList();
			
			foreach (TemplateUserBlock userBlock in templateUserBlockCollection)
			{
				rawAvailableUserDestinations.Add(userBlock.Name);
			}

			CaseInsensitiveString[] userSortedAvailableDestinations = User.SortNames((CaseInsensitiveString[])rawAvailableUserDestinations.ToArray(typeof(CaseInsensitiveString)));
			return userSortedAvailableDestinations;
		}

		/// <summary>
		/// Fills the file set's path dictionary with "*" entries for its own path, every matching
		/// file in the package, and the folders between each match and the file set's folder.
		/// </summary>
		private void LoadFileSetDestinations(FileSet fileSet, PlatformNeutralPackage pnp)
		{
			string fullPath = (string)fileSet.FullPath;

			if (fileSet.IsFile)
			{
				fileSet.PathDictionary.FilePaths[fullPath] = "*";
			}
			else
			{
				fileSet.PathDictionary.FolderPaths[fullPath] = "*";
			}

			if (!fileSet.IsFile)
			{
				// "*" matches every file; a file-type set narrows it to a "|"-joined list, e.g.
				// extensions ".doc" and ".txt" give "*.doc|*.txt".
				string fileTypeExtensionList = "*";
				if (fileSet.IsFileType)
				{
					bool first = true;
					foreach(FileExtension fileExtension in fileSet.Extensions)
					{
						if (first)
						{
							fileTypeExtensionList = "*" + fileExtension.Extension;
							first = false;
						}
						else
						{
							fileTypeExtensionList += "|*" + fileExtension.Extension;
						}
					}
				}
				
				IEnumerator matchingFilesEnumerator = pnp.EnumerateFiles((string)fileSet.Folder, fileTypeExtensionList);
				{
					while (matchingFilesEnumerator.MoveNext())
					{
						PlatformNeutralPackage.PnpFileInfo pnpFilePath = (PlatformNeutralPackage.PnpFileInfo)matchingFilesEnumerator.Current;
						
						// Because this may have been created in a previous migration as a selection
						// template that included an exclude expression, we should ask the fileset directly
						// if we should track this particular file.
						if (fileSet.IncludesFile((CaseInsensitiveString)pnpFilePath.Name))
						{
							fileSet.PathDictionary.FilePaths[pnpFilePath.Name] = "*";
						
							if (fileSet.IsFileType)
							{
								// now also add all the folders *between* the root of the fileset and this file, if they don't already exist.
								for(string uniqueParentCheck = Tortaza.PathEx.GetDirectoryNameWindows(pnpFilePath.Name); (CaseInsensitiveString)uniqueParentCheck != fileSet.Folder;
									uniqueParentCheck = Tortaza.PathEx.GetDirectoryNameWindows(uniqueParentCheck))
								{
									if (fileSet.PathDictionary.FolderPaths.ContainsKey(uniqueParentCheck))
									{
										// as soon as we've found a folder matching, we can break:
										// the algorithm will find all paths to the "begin now" list.
										break;
									}
									else
									{
										fileSet.PathDictionary.FolderPaths[uniqueParentCheck] = "*";
									}
								}
							}
						}
					}
				}

				// Folder sets also record every subfolder, so empty folders are kept as well as
				// those holding matching files.
				if (fileSet.IsFolder)
				{
					IEnumerator matchingFoldersEnumerator = pnp.EnumerateFolders((string)fileSet.Folder);
					{
						while (matchingFoldersEnumerator.MoveNext())
						{
							PlatformNeutralPackage.PnpFileInfo pnpFolderPath = (PlatformNeutralPackage.PnpFileInfo)matchingFoldersEnumerator.Current;

							fileSet.PathDictionary.FolderPaths[pnpFolderPath.Name] = "*";
							
							// now also add all the folders *between* the root of the fileset and this file, if they don't already exist.
							for(string uniqueParentCheck = Tortaza.PathEx.GetDirectoryNameWindows(pnpFolderPath.Name); (CaseInsensitiveString)uniqueParentCheck != fileSet.Folder;
								uniqueParentCheck = Tortaza.PathEx.GetDirectoryNameWindows(uniqueParentCheck))
							{
								if (fileSet.PathDictionary.FolderPaths.ContainsKey(uniqueParentCheck))
								{
									// as soon as we've found a folder matching, we can break:
									// the algorithm will find all paths to the "begin now" list.
									break;
								}
								else
								{
									fileSet.PathDictionary.FolderPaths[uniqueParentCheck] = "*";
								}
							}
						}
					}
				}
			}
		}

		private bool AreThereMigratableUsers(ICollection userBlocks)
		{
			bool atLeastOneUserIsMigrating = false;
			foreach (TemplateUserBlock userBlock in userBlocks)
			{
				if (userBlock.Migrate)
				{
					atLeastOneUserIsMigrating = true;
					break;
				}
			}

			return atLeastOneUserIsMigrating;
		}

		private bool AreThereMigratablePackages(ICollection packageBlocks)
		{
			bool atLeastOnePackageIsMigrating = false;
			foreach (TemplatePackageBlock packageBlock in packageBlocks)
			{
				if (packageBlock.MigrateRecurse)
				{
					atLeastOnePackageIsMigrating = true;
					break;
				}
			}

			return atLeastOnePackageIsMigrating;
		}
	}
}
