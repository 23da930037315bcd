using System.Collections.Specialized;
using Paths;
using Xunit;

namespace BackEnd.Tests.Paths
{
    public class PathsTests
    {
        [Fact]
        public void MergedSystemPathsTranslateAFileUnderTheOldProfile()
        {
            StringDictionary source = new StringDictionary();
            source["personal"] = "/home/old/Documents";
            source["username"] = "old";
            StringDictionary destination = new StringDictionary();
            destination["personal"] = "/home/new/Docs";
            destination["username"] = "new";

            // The merged map turns each folder of the old profile into the same-named folder of
            // the new one. A path under none of them comes back as given.
            PathDictionary map = new SystemPathDictionary(source).Merge(new SystemPathDictionary(destination));
            Assert.Equal("/home/new/Docs/a/b.txt", map.TranslateFile("/home/old/Documents/a/b.txt"));
            Assert.Equal("/home/other/c.txt", map.TranslateFile("/home/other/c.txt"));
        }
    }
}
