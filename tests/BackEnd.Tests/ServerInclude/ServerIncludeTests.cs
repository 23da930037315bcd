using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Pridavex.SB.ServerInclude;
using Xunit;

namespace BackEnd.Tests.ServerInclude
{
    public class WebHostFixture : IDisposable
    {
        /// <summary>
        /// An empty string gives a web.config with no connection strings; IClassFixture shares this
        /// host across the class.
        /// </summary>
        public readonly AspNetHost Host = AspNetHost.Create("");
        // ASP.NET may already have unloaded its app domain at the end of the run; its temp folder then stays
        public void Dispose() { try { Host.Dispose(); } catch (AppDomainUnloadedException) { } }
    }

    public class ServerIncludeTests : IClassFixture<WebHostFixture>
    {
        readonly AspNetHost host;

        public ServerIncludeTests(WebHostFixture fixture) { host = fixture.Host; }

        /// <summary>
        /// The name may sit anywhere in the input tag. The value is HTML-decoded, and a missing
        /// field fails with the whole page in the message.
        /// </summary>
        static string Field(string html, string name)
        {
            Match input = Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            Assert.True(input.Success, name + " missing in " + html);
            return HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        [Fact]
        public void CookieUtilitiesReadsTheSessionCookieOfARequest()
        {
            // The session id is picked out of a cookie header that holds other cookies too.
            Assert.Equal("[a1b2]", host.Get("session.page", "theme=blue; sessionId=a1b2"));
            Assert.Equal("[none]", host.Get("session.page", "theme=blue"));
        }

        [Fact]
        public void SerializerWritesListToFormAndReadsEditedObjectBackOnPostBack()
        {
            string html = host.Get("serializer.page", null);
            Assert.Equal("2", Field(html, "NumberOfform1Serialized"));
            Assert.Equal("Name|Hall|ID|3|Default|False|", Field(html, "Serialized_form1_Number3"));
            Assert.Equal("Name|Lab|ID|7|Default|True|", Field(html, "Serialized_form1_Number7"));
            // The entry under ID -1 holds a Printer with default values.
            Assert.Equal("Name||ID|0|Default|False|", Field(html, "Serialized_form1_Number-1"));
            Assert.Matches("<option[^>]*value=\"7\"[^>]*>Lab</option>", html);

            // Mimics a browser post: list selection 3, edit fields, and "on" for the ticked
            // Default checkbox.
            string post = "printers=3&editName=Front+desk&editID=3&editDefault=on";
            foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION", "NumberOfform1Serialized", "Serialized_form1_Number3", "Serialized_form1_Number7", "Serialized_form1_Number-1" })
            {
                // Only fields the page actually rendered are sent back.
                if (html.Contains("name=\"" + name + "\"")) post += "&" + name + "=" + HttpUtility.UrlEncode(Field(html, name));
            }
            html = host.Send("serializer.page", post, null);

            Assert.Equal("Name|Front desk|ID|3|Default|True|", Field(html, "Serialized_form1_Number3"));
            Assert.Equal("Name|Lab|ID|7|Default|True|", Field(html, "Serialized_form1_Number7"));
            // The edited entry keeps ID 3, takes the new name and stays selected.
            Assert.Matches("<option selected=\"selected\" value=\"3\">Front desk</option>", html);
            Assert.Matches("<option value=\"7\">Lab</option>", html);
        }

        [Fact]
        public void LoadObjectFromFormFindsNamespacedFieldsAndRejectsBadNumbers()
        {
            Printer printer = (Printer)Serializer.LoadObjectFromForm(typeof(Printer),
                new System.Collections.Specialized.NameValueCollection { { "ctl00$editName", "Hall" }, { "ctl00$editNameOld", "x" }, { "editID", "" } }, "edit");
            Assert.Equal("Hall", printer.Name);
            Assert.Equal(0, printer.ID);
            Assert.False(printer.Default);
            // A non-numeric value throws; it is not turned into 0.
            Assert.Throws<FormatException>(() => Serializer.LoadObjectFromForm(typeof(Printer),
                new System.Collections.Specialized.NameValueCollection { { "editID", "three" } }, "edit"));
        }

        [Fact]
        public void ConnectionFactoryWithoutItsSettingSaysWhichIsMissing()
        {
            // The shared host has no connection strings, so the message has to name the missing
            // one.
            ConfigurationErrorsException error = Assert.Throws<ConfigurationErrorsException>(() => host.OpenDatabase());
            Assert.Contains("'Pridavex'", error.Message);
        }

        [Fact]
        public void ConnectionFactoryOpensTheDatabaseItsSettingNames()
        {
            // "{dir}" puts the database file in this host's temp folder, which Dispose deletes.
            using (AspNetHost withDatabase = AspNetHost.Create("<add name=\"Pridavex\" connectionString=\"Data Source={dir}/pridavex.db\" providerName=\"Mono.Data.Sqlite\" />"))
            {
                Assert.Equal("Mono.Data.Sqlite.SqliteConnection Open", withDatabase.OpenDatabase());
            }
        }

        [Fact]
        public void ModulePageIsNotServedWhenTheLicenceCannotBeChecked()
        {
            // The trial check reads SQL Server; with no such database the page's content is never sent.
            Assert.DoesNotContain("module content", host.Get("licensed.page", "sessionId=a1b2"));
        }

        class ErrorPage : KPage
        {
            readonly ScriptManager scriptManager = new ScriptManager();
            protected override KModule Module { get { return KModule.IXLAREN; } }
            protected override ScriptManager ScriptManager { get { return scriptManager; } }
            protected override string[] ControlIdsToNotTranslate { get { return new string[0]; } }

            public string MessageFor(Exception e)
            {
                // Calls the handler directly, with no page request around it.
                ScriptManager_AsyncPostBackError(this, new AsyncPostBackErrorEventArgs(e));
                return scriptManager.AsyncPostBackErrorMessage;
            }
        }

        [Fact]
        public void AsyncPostBackErrorShowsOnlyKExceptionMessagesWhenThereAreAny()
        {
            ErrorPage page = new ErrorPage();
            // When the chain holds KExceptions only their messages are shown, each ending in "\n",
            // and the message between them is dropped; otherwise every message is shown.
            Assert.Equal("Profile not saved\nName taken\n",
                page.MessageFor(new KException("Profile not saved", new InvalidOperationException("SQL said no", new KException("Name taken")))));
            Assert.Equal("Failed\nTimeout\n", page.MessageFor(new ApplicationException("Failed", new TimeoutException("Timeout"))));
        }
    }
}
