/*
 * Builds the ASP.NET TreeView checkbox trees that choose which system and application packages,
 * and which of their boolean features, a migration template carries, and pushes checkbox changes
 * back into the template. FillSystemTree and FillApplicationTree filter packages against a static
 * exclusion list, caller-supplied names and a Win2000 support check, then group them by display
 * category. Each shown package is registered in a source hashtable under its CompletePath, and
 * each boolean feature in a feature hashtable under CompletePath plus feature name.
 * templateSettings_TreeNodeCheckChanged reads those tables from session keys
 * "packagePerSourceItem" and "packagePerFeatureItem", so the tables must already be stored there
 * when a checkbox event arrives. The SetMigrateValues overloads reset migrate flags across both
 * package groups, either to one value or by copying from such tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Pridavex.Utility.Globalization;
using Tortaza;
using System.Web.UI.WebControls;
using IXLAREN.Annotations;
using ICSharpCode.SharpZipLib.Zip;
using Progression;
using ProgressionDesktopLib;

namespace IXLAREN.ProgressionDesktop
{
    /// <summary>
    /// Each member has an explicit numeric value, so reordering the members does not change the
    /// stored numbers.
    /// </summary>
    public enum PNPFileType
    {
        PowerProfile = 0,
        DriveMappingProfile = 1,
        NetworkPrinterProfile = 2,
        PrintersProfile = 3
    };

    public class TemplateUtilities
    {
        /// <summary>
        /// Static and shared by every caller; it is filled once by the static constructor and
        /// matched by exact, case-sensitive name in isExcluded against both package names and
        /// feature names.
        /// </summary>
        private static List<string> excludeFromTemplate = new List<string>();
        /// <summary>
        /// Starts empty and is filled on the first read of GoldenDesktopExclusions, not in the
        /// static constructor.
        /// </summary>
        private static List<string> goldenDesktopExclusions = new List<string>();
        static TemplateUtilities()
        {
            // Put any entries in here to exclude them from being included on migration template screens
            excludeFromTemplate.Add("Fonts");
            excludeFromTemplate.Add("PST Files");
            excludeFromTemplate.Add("Mail");
            excludeFromTemplate.Add("Contacts");
            excludeFromTemplate.Add("Calendar");
            excludeFromTemplate.Add("Tasks");
            excludeFromTemplate.Add("Appearance");
            excludeFromTemplate.Add("Desktop Icons");
            excludeFromTemplate.Add("Folder Options");
            excludeFromTemplate.Add("Taskbar");
            excludeFromTemplate.Add("Adobe Illustrator");
            excludeFromTemplate.Add("Adobe ImageReady");
            excludeFromTemplate.Add("Adobe InDesign");
            excludeFromTemplate.Add("Adobe PageMaker");
            excludeFromTemplate.Add("Adobe Photoshop");
            excludeFromTemplate.Add("Corel PaintShop Pro");
            excludeFromTemplate.Add("GAIM");
            excludeFromTemplate.Add("Lotus Notes");
            excludeFromTemplate.Add("Macromedia Dreamweaver");
            excludeFromTemplate.Add("Macromedia Fireworks");
            excludeFromTemplate.Add("Macromedia Flash");
            excludeFromTemplate.Add("Macromedia Freehand");
            excludeFromTemplate.Add("Microsoft Outlook Express");
            excludeFromTemplate.Add("Microsoft Windows Netmeeting");
            excludeFromTemplate.Add("Microsoft Windows Mail");
            excludeFromTemplate.Add("Mozilla");
            excludeFromTemplate.Add("Mozilla Mail");
            excludeFromTemplate.Add("Thunderbird");
            excludeFromTemplate.Add("OpenOffice.org Writer");
            excludeFromTemplate.Add("Eudora");
            excludeFromTemplate.Add("StarOffice Writer");

            //exclude these from any template since they don't make sense with GD - give user a checkbox option for GD templates
            excludeFromTemplate.Add("Power Options");
            excludeFromTemplate.Add("Network Printers");
            excludeFromTemplate.Add("Mapped Drives");
            // "Networking" is also in GoldenDesktopExclusions, so passing that list as additional
            // exclusions adds only "Mouse" and "Microsoft Outlook" to what is already excluded
            // here.
            excludeFromTemplate.Add("Networking");
        }

        public static List<string> GoldenDesktopExclusions
        {
            get
            {
                // The list is returned by reference, so entries a caller adds persist for every
                // later caller, and a caller that empties it causes the three defaults to be added
                // again on the next read.
                if (goldenDesktopExclusions.Count == 0)
                {
                    goldenDesktopExclusions.Add("Networking");
                    goldenDesktopExclusions.Add("Mouse");
                    goldenDesktopExclusions.Add("Microsoft Outlook");
                }
                return goldenDesktopExclusions;
            }
        }

        /// <summary>
        /// Manage exclusions for thr templates.
        /// </summary>
        /// <param name="name">Compare this item</param>
        /// <param name="additionalExclusions">list of items in addition to the existing default list to exclude</param>
        public static bool isExcluded(String name, List<string> additionalExclusions)
        {
            // A null list means only the default names apply, e.g. isExcluded("Mouse", null) is
            // false while isExcluded("Mouse", GoldenDesktopExclusions) is true.
            bool val = false;
            if (additionalExclusions != null)
            {
                val = additionalExclusions.Contains(name);
            }
            // The default list is checked even when the caller's list already matched, so the
            // result is the OR of both lookups.
            return val || excludeFromTemplate.Contains(name);
        }

        /// <summary>
        /// Sets whether to migrate all the packages and all the features within the packages
        /// </summary>
        /// <param name="valueToUse">whether to migrate</param>
        public static void SetMigrateValues(Template template, bool valueToUse)
        {
            // Only the system and application groups are touched; each is walked as group, then
            // category, then package, then the package's features.
            string[] migrationTypes = {
                TemplateSchema.SystemPackagesValue,
                TemplateSchema.ApplicationPackagesValue
            };

            foreach (string type in migrationTypes)
            {
                foreach (TemplatePackageBlock category in template.Packages.GetOrAddPackage(type).Children)
                {
                    foreach (TemplatePackageBlock package in category.Children)
                    {
                        package.Migrate = valueToUse;

                        if (package.Features.Count > 0)
                        {
                            foreach (Feature f in package.Features)
                            {
                                // The "Neutralize" feature keeps whatever value it had, so this
                                // blanket set never changes it.
                                if (f.Name == "Neutralize") continue;

                                // Non-boolean features keep their values, because a bool would not
                                // fit them.
                                if (f is Progression.BooleanFeature)
                                {
                                    f.Value = valueToUse;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Migrate/Dont migrate all packages and features based on what packages were already assigned not to migrate
        /// </summary>
        public static void SetMigrateValues(Template template, Hashtable packagePerSource, Hashtable packagePerFeature)
        {
            // packagePerSource is keyed by CompletePath and packagePerFeature by CompletePath plus
            // feature name, the same keys the tree builders write, with a TemplatePackageBlock as
            // every value.
            string[] migrationTypes = {
                TemplateSchema.SystemPackagesValue,
                TemplateSchema.ApplicationPackagesValue
            };

            foreach (string type in migrationTypes)
            {
                foreach (TemplatePackageBlock category in template.Packages.GetOrAddPackage(type).Children)
                {
                    foreach (TemplatePackageBlock package in category.Children)
                    {
                        // A package absent from the source table, for instance one filtered out of
                        // the tree, is switched off rather than left as it was.
                        if (!packagePerSource.ContainsKey(package.CompletePath))
                        {
                            package.Migrate = false;
                        }
                        else
                        {
                            package.Migrate = ((TemplatePackageBlock)packagePerSource[package.CompletePath]).Migrate;
                        }
                        // When a package has features, the Migrate value just copied is replaced:
                        // the package migrates only if at least one boolean feature ends up true.
                        // With features A (true in the table) and B (missing) the result is A
                        // true, B false, Migrate true. A package whose only feature is
                        // "Neutralize" ends with Migrate false.
                        if (package.Features.Count > 0)
                        {
                            bool set = false;
                            foreach (Feature f in package.Features)
                            {
                                if (f.Name == "Neutralize") continue;

                                if (f is Progression.BooleanFeature)
                                {
                                    // A feature with no entry in the table is turned off.
                                    if (!packagePerFeature.ContainsKey(package.CompletePath + f.Name))
                                    {
                                        f.Value = false;
                                    }
                                    else
                                    {
                                        TemplatePackageBlock parent = (TemplatePackageBlock)packagePerFeature[package.CompletePath + f.Name];
                                        // The value is taken from the same-named feature on the
                                        // block stored in the table, not from this template's own
                                        // feature.
                                        f.Value = parent.Features.GetFeature(f.Name).Value; //.. get from previous so you dont overwrite feature value      
                                        // The cast relies on the type check above: only boolean
                                        // features reach this point.
                                        if ((bool)f.Value)
                                        {
                                            set = true;
                                        }
                                    }
                                }
                            }
                            package.Migrate = set;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles one checkbox toggle. Both tables are reloaded from session, so the handler works
        /// on the hashtables the tree builders filled when the page was built, not on whatever the
        /// caller passed in.
        /// </summary>
        public static void templateSettings_TreeNodeCheckChanged(HttpSessionState session, Hashtable sourceItems, Hashtable featureItems, object sender, TreeNodeEventArgs e, bool modifyingStoredSettings)
        {
            sourceItems = (Hashtable)session["packagePerSourceItem"];
            featureItems = (Hashtable)session["packagePerFeatureItem"];
            TreeNode node = e.Node;
            // Package nodes carry CompletePath as their value, so a hit here means a package
            // checkbox was toggled; a miss falls through to the feature lookup.
            TemplatePackageBlock blk = (TemplatePackageBlock)sourceItems[node.Value];
            if (blk != null)
            {
                blk.Migrate = node.Checked;
                // In this mode the tree builders create no feature nodes, so the package checkbox
                // is cascaded to every boolean feature of the block, "Neutralize" included.
                if (modifyingStoredSettings)
                {
                    foreach (Feature f in blk.Features)
                    {
                        if (f is Progression.BooleanFeature)
                        {
                            f.Value = node.Checked;
                        }

                    }
                }
            }
            else     //It is a feature
            {
                blk = (TemplatePackageBlock)featureItems[node.Value];
                if (blk != null)
                {
                    // Removes the package path from the node value to recover the feature name,
                    // e.g. CompletePath "Apps/Word" and value "Apps/WordSpelling" give "Spelling";
                    // an unknown name leaves everything unchanged.
                    Feature feature = blk.Features.GetFeature(node.Value.Replace(blk.CompletePath, ""));
                    if (feature == null)
                        return;
                    feature.Value = node.Checked;
                }
            }
        }


        /// <summary>
        /// Rebuilds the system tree from scratch. It also fills sourceItems and features, which the
        /// checkbox handler later relies on, and sets Migrate false on every package it hides.
        /// </summary>
        public static void FillSystemTree(TreeView tree, Hashtable sourceItems, Hashtable features, Template template, bool modifyingStoredSettings, List<string> additionalExclusions)
        {
            tree.Target = "_self";
            tree.Nodes.Clear();

            System.Collections.ArrayList categories = new
                System.Collections.ArrayList(template.Packages.GetOrAddPackage(TemplateSchema.SystemPackagesValue).Children);


            // Used as a multi-map from category label to the packages shown under it, so several
            // packages can share one key.
            NonUniqueHashtable sortingList = new NonUniqueHashtable();

            // Sort everything by category:

            foreach (TemplatePackageBlock category in categories)
            {

                foreach (TemplatePackageBlock package in category.Children)
                {

                    // template support on 2000, and package not_supported, then mark as not-installed
                    bool isExcludedPackage = isExcluded(package.Name, additionalExclusions);
                    // A package that is excluded or not supported on Win2000 is never shown and is
                    // also set not to migrate, so a hidden package cannot be migrated.
                    if (!isExcludedPackage && package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                    {
                        // Falls back to the parent category's name when the package gives no
                        // display category of its own.
                        string friendlyName = package.DisplayCategory;
                        if (friendlyName == null || friendlyName == String.Empty)
                        {
                            friendlyName = category.Name;
                        }
                        sortingList.Add(friendlyName, package);
                    }
                    else
                    {
                        package.Migrate = false;
                    }
                }
            }

            System.Collections.ArrayList keys = new System.Collections.ArrayList(sortingList.Keys);
            // Category headings appear in the default string sort order of their labels,
            // independent of template order.
            keys.Sort();
            int i = 0;
            foreach (string key in keys)
            {

                System.Collections.ArrayList packages = new System.Collections.ArrayList(sortingList.GetArrayAt(key));
                // Within a heading, packages are ordered by TemplatePackageBlock.Comparer.
                packages.Sort(new TemplatePackageBlock.Comparer());

                if (packages.Count == 0) continue;

                TreeNode categoryNode = new TreeNode();
                categoryNode.SelectAction = TreeNodeSelectAction.None;
                // The label is wrapped in bold markup and inserted as is, without HTML encoding.
                categoryNode.Text = string.Format("<b>{0}</b>", key);
                categoryNode.Expand();
                SetNavigateURL(tree, categoryNode, ref i);

                tree.Nodes.Add(categoryNode);
                foreach (TemplatePackageBlock package in packages)
                {
                    TreeNode packageNode = new TreeNode(Xlate.Translate(package.Name), package.CompletePath);
                    SetNavigateURL(tree, packageNode, ref i);
                    packageNode.ShowCheckBox = true;
                    packageNode.SelectAction = TreeNodeSelectAction.Select;
                    categoryNode.ChildNodes.Add(packageNode);
                    // Registers the package under its node value so the checkbox handler can find
                    // it after postback.
                    sourceItems[packageNode.Value] = package;
                    // Starts from the package's Migrate flag, but it is cleared below if any shown
                    // feature is unchecked.
                    packageNode.Checked = package.Migrate;
                    packageNode.Expanded = false;
                    Boolean expandNodes = false;
                    foreach (Feature f in package.Features)
                    {
                        // An excluded feature is forced false before it can be skipped, so a
                        // hidden feature is never migrated.
                        bool isExcludedFeature = isExcluded(f.Name, additionalExclusions);
                        if (f.Name == "Neutralize") continue;

                        if (isExcludedFeature)
                        {
                            f.Value = false;
                            continue;
                        }
                        if (!(f is Progression.BooleanFeature)) continue;

                        string completeFeaturePath = package.CompletePath + f.Name;
                        // With stored settings being modified, no feature nodes are built, yet the
                        // feature is still registered in the features table below.
                        if (!modifyingStoredSettings)
                        {
                            TreeNode featureNode = new TreeNode(Xlate.Translate(f.Name), completeFeaturePath);
                            featureNode.Checked = (bool)f.Value;
                            // One unchecked feature unchecks its package, e.g. features A true and
                            // B false leave the package unchecked; A being checked then sets
                            // expandNodes.
                            if (!featureNode.Checked)
                            {

                                if (packageNode != null)
                                    packageNode.Checked = false;
                            }
                            else
                            {
                                expandNodes = true;
                            }
                            featureNode.ShowCheckBox = true;
                            featureNode.SelectAction = TreeNodeSelectAction.Select;

                            SetNavigateURL(tree, featureNode, ref i);
                            packageNode.ChildNodes.Add(featureNode);
                        }

                        features[completeFeaturePath] = package;
                    }

                    // The package is expanded only for a partial selection: it is unchecked and at
                    // least one feature is checked, which makes the mixed state visible.
                    if (packageNode != null && !packageNode.Checked)
                        if (expandNodes)
                        {
                            packageNode.Expanded = true;
                        }
                }


                // A blank, non-selectable node separates each category from the next.
                TreeNode nullNode = new TreeNode("");
                nullNode.SelectAction = TreeNodeSelectAction.None;
                tree.Nodes.Add(nullNode);
                SetNavigateURL(tree, nullNode, ref i);
            }

            // Reached when every package was filtered out, so the user sees a message instead of
            // an empty tree.
            if (tree.Nodes.Count == 0)
            {
                TreeNode nullNode = new TreeNode();
                nullNode.Text = Xlate.Translate("No System Settings Were Stored");
                nullNode.SelectAction = TreeNodeSelectAction.None;
                tree.Nodes.Add(nullNode);
            }
        }


        /// <summary>
        /// Works like FillSystemTree on the application group, and also recomputes each package's
        /// available destinations and chosen Destination before building nodes. Unlike the system
        /// tree, it does not set the tree's Target.
        /// </summary>
        public static void FillApplicationTree(TreeView tree, Hashtable sourceItems, Hashtable features, Template template, bool modifyingStoredSettings, List<string> additionalExclusions)
        {
            tree.Nodes.Clear();

            System.Collections.ArrayList categories = new
                System.Collections.ArrayList(template.Packages.GetOrAddPackage(TemplateSchema.ApplicationPackagesValue).Children);


            NonUniqueHashtable sortingList = new NonUniqueHashtable();

            // Sort everything by category:
            foreach (TemplatePackageBlock category in categories)
            {

                // Collects the packages of this category that apply the shared path rule and
                // support Win2000; excluded packages are collected too, because this check ignores
                // exclusion.
                System.Collections.ArrayList packagesWithCommonPath = new System.Collections.ArrayList();
                foreach (TemplatePackageBlock package in category.Children)
                {

                    // template support on 2000, and package not_supported, then mark as not-installed
                    bool isExcludedPackage = isExcluded(package.Name, additionalExclusions);
                    if (!isExcludedPackage && package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                    {
                        string friendlyName = package.DisplayCategory;
                        if (friendlyName == null || friendlyName == String.Empty)
                        {
                            friendlyName = category.Name;
                        }
                        sortingList.Add(friendlyName, package);
                    }
                    else
                    {
                        package.Migrate = false;
                    }
                    // We only want to allow automated application of the package's own path rule
                    if (package.NeutralizerInformation.ApplyNeutral && package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                    {
                        packagesWithCommonPath.Add(package);
                    }
                }
                // reset the available destinations:
                foreach (TemplatePackageBlock package in category.Children)
                {
                    package.ClearDestinations();

                    // Clients may only store in their own explicit package if the package is overridden
                    if (package.NeutralizerInformation.StoreNeutral)
                    {
                        package.AddDestinations((TemplatePackageBlock[])packagesWithCommonPath.ToArray(typeof(TemplatePackageBlock)));
                        // A package that applies the rule itself is already in
                        // packagesWithCommonPath, so it is added here only when it does not, which
                        // keeps it from appearing twice among its destinations.
                        if (!package.NeutralizerInformation.ApplyNeutral && package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                        {
                            package.AddDestination(package);
                        }
                    }
                    else if (package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                    {
                        package.AddDestination(package);
                    }

                    // If there are any available destinations then set the destination
                    if (package.AvailableDestinations.Length == 0)
                    {
                        // A package with nowhere to store is taken back out of its heading; the
                        // removal uses DisplayCategory as the key.
                        sortingList.Remove(package.DisplayCategory, package);

                    }
                    else
                    {
                        // A supported package targets itself; otherwise the destinations are
                        // sorted and the first one is chosen.
                        if (package.NeutralizerInformation.SupportsPlatform(WindowsVersion.Platform.Win2000))
                        {
                            package.Destination = package.Name;
                        }
                        else
                        {
                            package.SortDestinations();
                            package.Destination = package.AvailableDestinations[0].Name;
                        }
                    }
                    package.SortDestinations();
                }
            }

            // Keys are read only after the removals above, so headings follow the final filtered
            // set.
            System.Collections.ArrayList keys = new System.Collections.ArrayList(sortingList.Keys);
            keys.Sort();
            int i = 0;
            foreach (string key in keys)
            {

                System.Collections.ArrayList packages = new System.Collections.ArrayList(sortingList.GetArrayAt(key));
                packages.Sort(new TemplatePackageBlock.Comparer());

                // A heading whose packages were all removed for lacking destinations is skipped,
                // so no empty category node is drawn.
                if (packages.Count == 0) continue;

                // The label is wrapped in bold markup and inserted without HTML encoding, as in
                // the system tree.
                TreeNode categoryNode = new TreeNode(string.Format("<b>{0}</b>", key));
                categoryNode.SelectAction = TreeNodeSelectAction.None;
                categoryNode.Expand();
                SetNavigateURL(tree, categoryNode, ref i);

                tree.Nodes.Add(categoryNode);
                foreach (TemplatePackageBlock package in packages)
                {
                    TreeNode packageNode = new TreeNode(Xlate.Translate(package.Name), package.CompletePath);
                    packageNode.ShowCheckBox = true;
                    packageNode.Expanded = false;
                    SetNavigateURL(tree, packageNode, ref i);

                    packageNode.SelectAction = TreeNodeSelectAction.Select;
                    categoryNode.ChildNodes.Add(packageNode);
                    // Registers the package under CompletePath for the checkbox handler, the same
                    // key SetMigrateValues looks up.
                    sourceItems[packageNode.Value] = package;
                    packageNode.Checked = package.Migrate;
                    Boolean expandNodes = false;
                    foreach (Feature f in package.Features)
                    {
                        // The exclusion test runs before the "Neutralize" skip, but "Neutralize"
                        // is skipped before any forced-false assignment, so its value is left
                        // alone.
                        bool isExcludedFeature = isExcluded(f.Name, additionalExclusions);
                        if (f.Name == "Neutralize") continue;

                        if (isExcludedFeature)
                        {
                            f.Value = false;
                            continue;
                        }

                        // Only boolean features get checkboxes and table entries; other kinds are
                        // left untouched.
                        if (!(f is Progression.BooleanFeature)) continue;

                        string completeFeaturePath = package.CompletePath + f.Name;
                        // With stored settings being modified, no feature nodes are built, but
                        // each feature is still added to the features table below.
                        if (!modifyingStoredSettings)
                        {

                            TreeNode featureNode = new TreeNode(Xlate.Translate(f.Name), completeFeaturePath);
                            featureNode.Checked = (bool)f.Value;
                            featureNode.ShowCheckBox = true;
                            featureNode.SelectAction = TreeNodeSelectAction.Select;

                            SetNavigateURL(tree, featureNode, ref i);
                            packageNode.ChildNodes.Add(featureNode);
                            // As in the system tree, any unchecked feature unchecks its package,
                            // and a checked one marks the package for expansion.
                            if (!featureNode.Checked)
                            {
                                if (packageNode != null)
                                    packageNode.Checked = false;
                            }
                            else
                            {
                                expandNodes = true;
                            }
                        }
                        // Keyed by CompletePath plus feature name, which is how the checkbox
                        // handler and SetMigrateValues find the owning package.
                        features[completeFeaturePath] = package;
                    }

                    // Expands only a partially selected package, unchecked with at least one
                    // checked feature.
                    if (packageNode != null && !packageNode.Checked)
                        if (expandNodes)
                        {
                            packageNode.Expanded = true;
                        }
                }

                // A blank, non-selectable node separates each category from the next.
                TreeNode nullNode = new TreeNode("");
                nullNode.SelectAction = TreeNodeSelectAction.None;
                SetNavigateURL(tree, nullNode, ref i);
                tree.Nodes.Add(nullNode);
            }
            
            // Reached when no application package survived filtering or destination checks, so the
            // user sees a message instead of an empty tree.
            if (tree.Nodes.Count == 0)
            {
                TreeNode nullNode = new TreeNode();
                nullNode.Text = Xlate.Translate("No Application Settings Were Stored");
                nullNode.SelectAction = TreeNodeSelectAction.None;
                tree.Nodes.Add(nullNode);
            }
        }

        /// <summary>
        /// Once NavigateUrl is set, ASP.NET renders the node text as a link to that URL instead of
        /// a select postback, so clicking a label runs an empty script. The index counts the nodes
        /// the builders have processed.
        /// </summary>
        private static void SetNavigateURL(TreeView tree, TreeNode node, ref int index)
        {
            index++;
            node.NavigateUrl = "javascript: void(0);";
        }
    }
}
