namespace IXLAREN.ProgressionDesktop
{
    public class IXLARENPaths
    {
        /// <summary>
        /// Virtual path under the site root; only the HttpServerUtility constructor maps it, the
        /// string constructor ignores it.
        /// </summary>
        private static string ixlarenBasePath = "/ManagedFiles/VSAHiddenFiles/IXLAREN";

        //important here: explicitly look for the .NET namespace HttpServerUtility -- compile problems result
        //when only using the name Server. Happens due to type resolution problems. Happens in VS too.
        public IXLARENPaths(System.Web.HttpServerUtility server)
        {
            // MapPath turns the virtual path into a physical folder; every profile path below is
            // combined onto this result.
            basePath = server.MapPath(ixlarenBasePath);
        }

        /// <summary>
        /// Takes an already physical folder as given, so the profile paths can be built without an
        /// HTTP server object.
        /// </summary>
        public IXLARENPaths(string basePath)
        {
            this.basePath = basePath;
        }

        public static string GetBasePath(System.Web.HttpServerUtility server)
        {
            IXLARENPaths paths = new IXLARENPaths(server);
            return paths.BasePath;
        }

        string basePath = string.Empty;
		public string BasePath
		{
			get { return basePath; }
		}

		public string TemplatesPath
		{
			get { return System.IO.Path.Combine(basePath, "Templates"); }
		}

		public string PowerProfilesPath
		{
            get { return System.IO.Path.Combine(basePath, "PowerProfiles"); }
		}

		public string MappedDriveProfilesPath
		{
            get { return System.IO.Path.Combine(basePath, "MappedDriveProfiles"); }
		}

		public string PrinterProfilesPath
		{
            get { return System.IO.Path.Combine(basePath, "PrinterProfiles"); }
		}

		public string DesktopProfilesPath
		{
            get { return System.IO.Path.Combine(basePath, "DesktopProfiles");  }
		}
    }
}
