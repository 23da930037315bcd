using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.ConnectionString;

namespace BackEnd.Tests.ServerInclude
{
    /// <summary>ASP.NET in its own app domain (System.Web.Hosting) over a temp folder with web.config and bin/.</summary>
    public class AspNetHost : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// connectionStrings is raw XML placed inside &lt;connectionStrings&gt;. "{dir}" becomes
        /// the app folder, and an empty string configures none.
        /// </summary>
        public static AspNetHost Create(string connectionStrings)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ServerInclude" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            // The hosted app domain loads assemblies from bin/, so it needs every dll beside this
            // test assembly, including this one for AspNetHost and the handler types.
            foreach (string dll in Directory.GetFiles(Path.GetDirectoryName(new Uri(typeof(AspNetHost).Assembly.CodeBase).LocalPath), "*.dll"))
            {
                File.Copy(dll, Path.Combine(dir, "bin", Path.GetFileName(dll)));
            }
            // Handler type names must match this namespace and the assembly name "BackEnd.Tests".
            File.WriteAllText(Path.Combine(dir, "web.config"), "<configuration><connectionStrings>" + connectionStrings.Replace("{dir}", dir) +
                "</connectionStrings><system.web><httpHandlers>" +
                "<add verb=\"*\" path=\"serializer.page\" type=\"BackEnd.Tests.ServerInclude.SerializerPage, BackEnd.Tests\" />" +
                "<add verb=\"*\" path=\"session.page\" type=\"BackEnd.Tests.ServerInclude.SessionIdHandler, BackEnd.Tests\" />" +
                "<add verb=\"*\" path=\"licensed.page\" type=\"BackEnd.Tests.ServerInclude.LicensedPage, BackEnd.Tests\" />" +
                "</httpHandlers></system.web></configuration>");
            // Returns a proxy; the instance lives in the new app domain, and its calls cross over
            // by remoting.
            return (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", dir);
        }

        /// <summary>
        /// A null lease keeps the remote object alive for as long as a fixture holds it across many
        /// tests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// This runs inside the hosted domain, where AppDomainAppPath is the temp folder made by
        /// Create.
        /// </summary>
        public void Dispose() { Directory.Delete(HttpRuntime.AppDomainAppPath, true); }

        public string Get(string page, string cookie) { return Send(page, null, cookie); }

        public string Send(string page, string postData, string cookie)
        {
            StringWriter output = new StringWriter();
            HttpRuntime.ProcessRequest(new Request(page, postData, cookie, output));
            return output.ToString();
        }

        /// <summary>
        /// This runs in the hosted domain, so ConnectionFactory reads that domain's web.config.
        /// Creating a table shows the connection really works.
        /// </summary>
        public string OpenDatabase()
        {
            using (IDbConnection connection = ConnectionFactory.OpenDbConnection())
            {
                IDbCommand command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE opened (id int)";
                command.ExecuteNonQuery();
                return connection.GetType().FullName + " " + connection.State;
            }
        }

        class Request : SimpleWorkerRequest
        {
            readonly byte[] body;
            readonly string cookie;

            public Request(string page, string postData, string cookie, TextWriter output) : base(page, "", output)
            {
                // A null postData means a GET with no body. The body is ASCII, so post data must
                // already be URL-encoded.
                body = postData == null ? null : Encoding.ASCII.GetBytes(postData);
                this.cookie = cookie;
            }

            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            /// <summary>
            /// The whole body is handed over up front, so ASP.NET never asks to read more.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderCookie) return cookie;
                // Without this content type ASP.NET does not parse the body into Request.Form.
                if (index == HeaderContentType && body != null) return "application/x-www-form-urlencoded";
                if (index == HeaderContentLength && body != null) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }
    }

    public class Printer
    {
        public string Name { get; set; }
        public int ID { get; set; }
        public bool Default { get; set; }
    }

    /// <summary>A page keeping printers in hidden fields and a list, as the module's pages do.</summary>
    public class SerializerPage : Page
    {
        readonly HtmlForm form = new HtmlForm { ID = "form1" };
        readonly DropDownList list = new DropDownList { ID = "printers" };

        protected override void OnInit(EventArgs e)
        {
            form.Controls.Add(list);
            Controls.Add(form);
            // On a post back the hidden fields written by the first GET are rebuilt from
            // Request.Form, so they are in the form again when it renders.
            if (Request.HttpMethod == "POST")
            {
                Serializer.ReAddHiddenFields(form, Request.Form, null);
            }
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // The first GET lists two printers, with Name as the text and ID as the value.
                Serializer.SerializeListToForm(new List<Printer> { new Printer { Name = "Hall", ID = 3 }, new Printer { Name = "Lab", ID = 7, Default = true } },
                                               form, list, "Name", "ID", false, null);
            }
            else
            {
                // Fields prefixed "edit" are read into a Printer, which is written back over the
                // entry with the same ID.
                Printer edited = (Printer)Serializer.LoadObjectFromForm(typeof(Printer), Request.Form, "edit");
                Serializer.SerializeObjectToForm(edited, form, Request.Form, list, "Name", "ID", true, null);
            }
        }
    }

    public class SessionIdHandler : IHttpHandler
    {
        public bool IsReusable { get { return false; } }
        /// <summary>
        /// Prints the session id in brackets, or "none" when the request has none.
        /// </summary>
        public void ProcessRequest(HttpContext context) { context.Response.Write("[" + (KPage.GetSessionId(context.Request) ?? "none") + "]"); }
    }

    /// <summary>A module page: its content shows only when KPage's licence check passes.</summary>
    public class LicensedPage : KPage
    {
        protected override KModule Module { get { return KModule.IXLAREN; } }
        protected override ScriptManager ScriptManager { get { return null; } }
        protected override string[] ControlIdsToNotTranslate { get { return new string[0]; } }

        protected override void OnInit(EventArgs e)
        {
            Controls.Add(new HtmlHead());
            HtmlForm form = new HtmlForm { ID = "form1" };
            form.Controls.Add(new Literal { Text = "module content" });
            Controls.Add(form);
            base.OnInit(e);
        }
    }
}
