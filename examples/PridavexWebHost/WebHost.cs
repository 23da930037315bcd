using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace PridavexWebHost
{
    /// <summary>
    /// ASP.NET hosted in this process (System.Web.Hosting.ApplicationHost): a web root holding the page's
    /// assemblies, the XML the controls load and the dialog, and requests handed straight to HttpRuntime.
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        /// <summary>
        /// This must match the httpHandlers path written into web.config; the page is reached by
        /// this name, not by a file.
        /// </summary>
        public const string PageName = "controls.page";

        /// <summary>Lays out the web root from the files beside this assembly and starts ASP.NET in it.</summary>
        public static WebHost Start(string _webRoot)
        {
            // CodeBase is a URI; LocalPath turns it into a file path.
            string from = Path.GetDirectoryName(new Uri(typeof(WebHost).Assembly.CodeBase).LocalPath);
            Directory.CreateDirectory(Path.Combine(_webRoot, "bin"));
            // ASP.NET loads assemblies from the web root's bin. The exe is copied too so that
            // ControlsPage resolves there. Overwriting refreshes the files on every start.
            foreach (string name in new[] { "Pridavex.Web.dll", "Pridavex.Model.dll", "Telerik.WebControls.dll", "PridavexWebHost.exe" })
                File.Copy(Path.Combine(from, name), Path.Combine(_webRoot, "bin", name), true);
            foreach (string dir in new[] { "xml", "app_themes" })
                foreach (string file in Directory.GetFiles(Path.Combine(from, dir), "*", SearchOption.AllDirectories))
                {
                    // Cutting from.Length + 1 characters keeps the relative path: from C:\app and
                    // file C:\app\xml\a.xml give xml\a.xml.
                    string to = Path.Combine(_webRoot, file.Substring(from.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to, true);
                }
            // An existing dialog.xml is kept, so edits to it survive a restart.
            if (!File.Exists(Path.Combine(_webRoot, "dialog.xml")))
                File.Copy(Path.Combine(from, "PridavexWebHost", "dialog.xml"), Path.Combine(_webRoot, "dialog.xml"));
            File.WriteAllText(Path.Combine(_webRoot, "web.config"),
                "<configuration><system.web><globalization culture=\"en-US\" uiCulture=\"en-US\" />" +
                "<httpHandlers><add verb=\"*\" path=\"" + PageName + "\" type=\"PridavexWebHost.ControlsPage, PridavexWebHost\" /></httpHandlers>" +
                "</system.web></configuration>");
            // The host is created in a new application domain and reached through a proxy, which
            // is why WebHost derives from MarshalByRefObject.
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", Path.GetFullPath(_webRoot));
        }

        /// <summary>Runs one request for the page: a GET when _form is null, else a POST of the form fields.</summary>
        public string Request(string _page, NameValueCollection _form)
        {
            StringWriter response = new StringWriter();
            // A null form gives a null body, which FormRequest sends as a GET.
            HttpRuntime.ProcessRequest(new FormRequest(_page, response, _form == null ? null : Encoding.UTF8.GetBytes(Encode(_form))));
            return response.ToString();
        }

        /// <summary>
        /// A null lease keeps the remoted host alive however long it sits idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>The fields a browser would post from the page's form: inputs with their values, checked
        /// check boxes and radios, and the selected option of each list.</summary>
        public static NameValueCollection ReadForm(string _html)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (Match m in Regex.Matches(_html, "<input [^>]*>"))
            {
                string type = Attribute(m.Value, "type"), name = Attribute(m.Value, "name");
                // Unnamed and disabled inputs are skipped, as are unchecked check boxes and
                // radios. The matching expects attributes written with double quotes and a leading
                // space.
                if (name == null || m.Value.Contains("disabled=") || ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked=")))
                    continue;
                // A checked box or radio with no value posts "on", as browsers do. Any other input
                // with no value posts an empty string.
                form.Add(name, Attribute(m.Value, "value") ?? (type == "checkbox" || type == "radio" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(_html, "<select [^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Matches only an option whose selected attribute comes before value, written
                // exactly this way. A list with no such option posts nothing.
                Match selected = Regex.Match(m.Groups[1].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (selected.Success)
                    form.Add(Attribute(m.Value, "name"), HttpUtility.HtmlDecode(selected.Groups[1].Value));
            }
            return form;
        }

        static string Attribute(string _tag, string _name)
        {
            // The leading space keeps "name" from matching inside a longer attribute such as
            // data-name. Gives null when the attribute is absent.
            Match m = Regex.Match(_tag, " " + _name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        static string Encode(NameValueCollection _form)
        {
            StringBuilder body = new StringBuilder();
            foreach (string key in _form.AllKeys)
                foreach (string value in _form.GetValues(key))
                    body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(value));
            return body.ToString();
        }

        /// <summary>A request with an optional url-encoded form body.</summary>
        class FormRequest : SimpleWorkerRequest
        {
            readonly byte[] m_body;

            public FormRequest(string _page, TextWriter _output, byte[] _body) : base(_page, "", _output)
            {
                m_body = _body;
            }

            public override string GetHttpVerbName() { return m_body == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return m_body; }
            /// <summary>
            /// The whole body is preloaded, so ReadEntityBody has nothing more to return.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override int ReadEntityBody(byte[] _buffer, int _size) { return 0; }

            public override string GetKnownRequestHeader(int _index)
            {
                // ASP.NET parses the form only with this content type. The length counts the UTF-8
                // bytes.
                if (m_body != null && _index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (m_body != null && _index == HeaderContentLength) return m_body.Length.ToString();
                return base.GetKnownRequestHeader(_index);
            }
        }
    }
}
