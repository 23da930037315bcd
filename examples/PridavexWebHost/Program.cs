using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace PridavexWebHost
{
    /// <summary>
    /// Serves the controls page in-process, prints its HTML, posts it back with new values (start date,
    /// checkbox, copies, a weekly schedule staggered by 30 minutes) and prints the result: the bound model.
    /// Usage: mono PridavexWebHost.exe [web root folder]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string webRoot = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "PridavexWebHost");
            WebHost host = WebHost.Start(webRoot);
            string html = host.Request(WebHost.PageName, null);
            Console.WriteLine(html);

            NameValueCollection form = WebHost.ReadForm(html);
            form["start$start_base"] = "6/15/2024";
            form["enabled$enabled_base"] = "on";
            form["copies$copies_base"] = "5";
            form["when$brpt"] = "WEEKLY";
            form["when$bwi"] = "2";
            form.Add("when$bwdow$1", "MONDAY");
            form["when$bedi$bedi_base"] = "30";
            string posted = host.Request(WebHost.PageName, form);
            Console.WriteLine(HttpUtility.HtmlDecode(Regex.Match(posted, "<pre id=\"result\">(.*)</pre>", RegexOptions.Singleline).Groups[1].Value));
            return 0;
        }
    }
}
