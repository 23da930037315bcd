using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using PridavexWebHost;
using Xunit;

namespace BackEnd.Tests.PridavexWeb
{
    /// <summary>The example's page served in-process once, and its first (GET) rendering.</summary>
    public sealed class ControlsPageHost
    {
        /// <summary>
        /// WebHost.Start fills this root with the example's files, the control catalogue among
        /// them.
        /// </summary>
        public readonly string WebRoot = Path.Combine(Path.GetTempPath(), "PridavexWeb" + Guid.NewGuid().ToString("N"));
        public readonly WebHost Host;
        public readonly string Html;

        public ControlsPageHost()
        {
            // The host is made once per test class through IClassFixture and shared by its tests.
            // Html is the GET rendering that every Post starts from.
            Host = WebHost.Start(WebRoot);
            // A null form makes this request a GET.
            Html = Host.Request(WebHost.PageName, null);
        }
    }

    public class ControlsPageTests : IClassFixture<ControlsPageHost>
    {
        readonly ControlsPageHost m_page;

        public ControlsPageTests(ControlsPageHost _page)
        {
            m_page = _page;
        }

        // Posts the page's form as a browser would, after the given edits, and returns the page's result block.
        string Post(Action<NameValueCollection> _edit)
        {
            // Each post starts from the first rendering's fields, so one test's edits never reach
            // another.
            NameValueCollection form = WebHost.ReadForm(m_page.Html);
            _edit(form);
            string page = m_page.Host.Request(WebHost.PageName, form);
            // The result is HTML-encoded in a pre block spanning several lines, hence Singleline
            // and the decode.
            return HttpUtility.HtmlDecode(Regex.Match(page, "<pre id=\"result\">(.*)</pre>", RegexOptions.Singleline).Groups[1].Value);
        }

        static XElement Model(string _result, string _element)
        {
            // "MODEL " is six characters long, and the model's XML runs from there to the end of
            // the result.
            string xml = _result.Substring(_result.IndexOf("MODEL ") + 6);
            return XDocument.Parse(xml).Descendants(_element).Single();
        }

        [Fact]
        public void DateCheckboxIntegerAndSchedulerRenderFromTheModel()
        {
            NameValueCollection form = WebHost.ReadForm(m_page.Html);
            Assert.Equal("5/1/2024", form["start$start_base"]);
            // Null here: the checkbox renders unchecked, and an unchecked box is not posted.
            Assert.Null(form["enabled$enabled_base"]);
            Assert.Equal("3", form["copies$copies_base"]);
            Assert.Equal("DAILY", form["when$brpt"]);
            Assert.Equal("2:30 AM", form["when$bst$bst_base"]);
            Assert.Equal("FRIDAY", form["when$bwdow$5"]);
            Assert.Equal("15", form["when$bedi$bedi_base"]);
            Assert.Contains("*</td>", m_page.Html);
        }

        [Fact]
        public void PostedValuesAreBoundIntoTheModelWithTheirUpdatedFields()
        {
            // "on" is what a browser posts for a checked box, and it is bound as Y.
            string result = Post(f => { f["start$start_base"] = "6/15/2024"; f["enabled$enabled_base"] = "on"; f["copies$copies_base"] = "5"; });

            // The date is typed as 6/15/2024 and kept as 2024-06-15 00:00:00.
            Assert.Contains("UPDATED start: 2024-05-01 -> 2024-06-15 00:00:00", result);
            Assert.Contains("UPDATED enabled: N -> Y", result);
            Assert.Contains("UPDATED copies: 3 -> 5", result);
            Assert.DoesNotContain("MESSAGE", result);
            Assert.Equal("2024-06-15 00:00:00", Model(result, "DATE_").Element("Value").Value);
            Assert.Equal("Y", Model(result, "CHECKBOX_").Element("Value").Value);
            Assert.Equal("5", Model(result, "INTEGER_").Element("Value").Value);
        }

        [Fact]
        public void ABlankRequiredFieldFailsValidate()
        {
            string result = Post(f => f["start$start_base"] = "");

            Assert.Contains("MESSAGE Human: The value entered for field 'Start on' cannot be blank.", result);
            Assert.Equal("true", (string)Model(result, "DATE_").Attribute("isMarkedAsError"));
            // Only the changed field is reported.
            Assert.Single(Regex.Matches(result, "^UPDATED", RegexOptions.Multiline).Cast<Match>());
        }

        [Fact]
        public void SchedulerGivesThePostedScheduleAndItsParameters()
        {
            // Monday is added rather than set, because the rendered form already holds Friday's
            // box. Friday stays checked, giving MONDAY|FRIDAY.
            string result = Post(f => { f["when$brpt"] = "WEEKLY"; f["when$bwi"] = "2"; f.Add("when$bwdow$1", "MONDAY"); f["when$bedi$bedi_base"] = "30"; f["when$beso"] = "on"; });

            // This is the text between SETTINGS and the PARAMETERS line, and its first 40
            // characters come before the XML.
            XElement settings = XElement.Parse(Regex.Match(result, "SETTINGS (.*?)\nPARAMETERS", RegexOptions.Singleline).Groups[1].Value.Substring(40));
            Assert.Equal("WEEKLY", (string)settings.Attribute("patternType"));
            XElement weekly = settings.Descendants("WeeklyRecurrencePattern_").Single();
            Assert.Equal("2", (string)weekly.Attribute("weeksInterval"));
            Assert.Equal("MONDAY|FRIDAY", (string)weekly.Attribute("selectedDaysOfWeek"));
            XElement exclusion = settings.Element("ExclusionConfiguration_");
            Assert.Equal("true", (string)exclusion.Attribute("skipIfOffline"));
            // The posted 30 comes back as staggerInterval here and as staggerTime in the
            // parameters.
            Assert.Equal("30", (string)exclusion.Attribute("staggerInterval"));
            Assert.Contains("PARAMETERS powerOn = 0, staggerTime = 30\n", result);

            // Without distributed starting times there is no stagger.
            Assert.Contains("PARAMETERS powerOn = 0\n", Post(f => f.Remove("when$bed")));
        }
    }

    public class ControlFactoryTests
    {
        [Fact]
        public void AControlTypeThatCannotBeCreatedShowsAnErrorAndAMissingErrorTypeFailsOnce()
        {
            // This test has a web root of its own because it rewrites the catalogue, which would
            // break the shared page.
            string webRoot = Path.Combine(Path.GetTempPath(), "PridavexWeb" + Guid.NewGuid().ToString("N"));
            WebHost host = WebHost.Start(webRoot);
            string catalogue = Path.Combine(webRoot, "xml", "ControlTypes", "ControlTypeConfigurations.xml");
            // Points INTEGER at a control type that cannot be created.
            string xml = File.ReadAllText(catalogue).Replace("K_INTEGER, Pridavex.Web", "K_NONE, Pridavex.Web");
            File.WriteAllText(catalogue, xml);

            string page = host.Request(WebHost.PageName, null);
            // The page still renders with an error in place of the INTEGER control, and the date
            // field is still there.
            Assert.Contains("A control could not be obtained with a type of, INTEGER.", page);
            Assert.Contains("name=\"start$start_base\"", page);

            // The catalogue is read again once the file changes; without ERROR the failure is thrown, not retried.
            File.WriteAllText(catalogue, Regex.Replace(xml, "<ControlTypeConfiguration name=\"ERROR\"[^>]*>", ""));
            // Set a minute ahead so the change is seen even when the write keeps the old
            // timestamp.
            File.SetLastWriteTime(catalogue, DateTime.Now.AddMinutes(1));
            page = host.Request(WebHost.PageName, null);
            // With no ERROR type, the whole page fails.
            Assert.DoesNotContain("name=\"start$start_base\"", page);
            Assert.Contains("NullReferenceException", page);
        }
    }
}
