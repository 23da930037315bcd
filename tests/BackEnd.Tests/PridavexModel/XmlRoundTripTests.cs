using System;
using System.Linq;
using System.Xml.Linq;
using Pridavex.Model.Interaction;
using Xunit;

namespace BackEnd.Tests.PridavexModel
{
    /// <summary>
    /// Each root type is read from XML and written back, and nothing of the input may be lost.
    /// </summary>
    public class XmlRoundTripTests
    {
        // A form with a section holding a date, a checkbox and a scheduler (the README example).
        const string Dialog = @"<InteractionDialog><RootControl><TAB_STRIP_ id=""main""><TABS_><TAB_ id=""t1"" caption=""Backup"">
<FORM_ id=""form"" title=""Nightly backup""><DIVISIONS_><DIVISION_><COLUMNS_><COLUMN_><SECTIONS_>
<SECTION_ captionPosition=""TOP"" title=""When""><CONTROLS_>
<CONTROL_><DATE_ id=""start"" caption=""Start on"" type=""DATE""><Value>2024-05-01</Value></DATE_></CONTROL_>
<CONTROL_><CHECKBOX_ id=""enabled"" caption=""Enabled"" type=""CHECKBOX""><Value>true</Value></CHECKBOX_></CONTROL_>
<CONTROL_><SCHEDULER_ id=""when"" type=""SCHEDULER"" patternType=""WEEKLY"" configureTimezone=""true"" /></CONTROL_>
</CONTROLS_></SECTION_></SECTIONS_></COLUMN_></COLUMNS_></DIVISION_></DIVISIONS_>
<Actions_><Action_ id=""run"" type=""INTERACTION_DIALOG"" /></Actions_></FORM_></TAB_></TABS_></TAB_STRIP_></RootControl></InteractionDialog>";

        [Theory]
        [InlineData(typeof(InteractionDialog), Dialog)]
        [InlineData(typeof(Request), @"<Request_ activeAction=""save"" activeControlId=""enabled""><UpdatedFields><UpdatedField fieldName=""enabled"" oldValue=""false"" newValue=""true"" /></UpdatedFields></Request_>")]
        [InlineData(typeof(Response), @"<Response_ id=""r1"" activeAction=""save"" responseCode=""NONE"" responseMessage=""saved""><InteractiveInterface_ effectiveDate=""2024-05-01"" /></Response_>")]
        [InlineData(typeof(Pridavex.Model.DataDocuments.DataDocumentRequest), @"<DataDocumentRequest_ dataDocumentName=""Machines"" sortField=""name"" sortOrder=""DESCENDING""><SelectedRecords_><SelectedRecord_ isSelected=""true"" /></SelectedRecords_></DataDocumentRequest_>")]
        [InlineData(typeof(Pridavex.Model.DataDocuments.DataDoc), @"<DataDoc_ RowCount=""2""><RowSet_><Row_><Col_ name=""id"">7</Col_><Col_ name=""name"">web01</Col_></Row_><Row_><Col_ name=""id"">8</Col_></Row_></RowSet_><Name>Machines</Name><PageSummary_><Page_ Pagenum=""1"" /></PageSummary_></DataDoc_>")]
        [InlineData(typeof(Pridavex.Model.NodeTypes.NodeTypes), @"<NodeTypes_><NodeType_ type=""machine"" description=""Machine"" isRoot=""true""><Actions_><Action_ id=""open"" type=""URL"" /></Actions_></NodeType_><NodeType_ type=""group"" /></NodeTypes_>")]
        [InlineData(typeof(Pridavex.Model.Application.Applications), @"<Applications_><Application_ name=""Agent"" id=""1""><Modules_><Module_ name=""Monitor""><Folders_><Folder_ name=""Alarms""><Items_><Item_ name=""Alarm list"" type=""URL_SCREEN"" screenName=""alarms.aspx""><Actions_><Action_ id=""help"" type=""HELP"" /></Actions_></Item_></Items_></Folder_></Folders_></Module_></Modules_></Application_></Applications_>")]
        public void RootTypeGoesToXmlAndBack(Type type, string xml)
        {
            // Found by reflection: every root type has a static FromXml(string) and an Xml
            // property that writes it back.
            object read = type.GetMethod("FromXml").Invoke(null, new object[] { xml });
            string written = (string)type.GetProperty("Xml").GetValue(read);
            // Compared as trees rather than strings, so spacing and quoting do not count.
            AssertHolds(XElement.Parse(xml), XDocument.Parse(written).Root);
        }

        [Fact]
        public void KsEnumGoesThroughAnAttribute()
        {
            InteractionDialog dialog = InteractionDialog.FromXml(Dialog);
            // The path runs through the TAB_STRIP and the first tab's FORM, then the first
            // division, column and section.
            FORM form = (FORM)((TAB_STRIP)dialog.RootControl.Item).TABS_.TAB_[0].Item;
            SECTION section = form.DIVISIONS_[0].COLUMNS_[0].SECTIONS_[0];
            // Set because the input carries the attribute.
            Assert.True(section.captionPositionSpecified);
            Assert.Equal(KS_CAPTION_POSITION.TOP, section.captionPosition);

            section.captionPosition = KS_CAPTION_POSITION.RIGHT;
            // The enum value is written by its name.
            Assert.Equal("RIGHT", (string)XDocument.Parse(dialog.Xml).Descendants("SECTION_").Single().Attribute("captionPosition"));
            // A name the enum does not hold is refused, not read as the default.
            Assert.Throws<InvalidOperationException>(() => InteractionDialog.FromXml(Dialog.Replace(@"""TOP""", @"""MIDDLE""")));
        }

        // Every attribute, text and child element of the input comes back, in order; the writer may add defaults.
        static void AssertHolds(XElement expected, XElement actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            // A missing attribute reads as null and fails the check.
            foreach (XAttribute a in expected.Attributes())
                Assert.Equal(a.Value, (string)actual.Attribute(a.Name));
            // Text is compared only on leaves that have some, since a container's Value joins all
            // its descendants' text.
            if (!expected.HasElements && expected.Value != "")
                Assert.Equal(expected.Value, actual.Value);
            var children = actual.Elements().ToList();
            int j = 0;
            foreach (XElement child in expected.Elements())
            {
                while (j < children.Count && children[j].Name != child.Name) j++;
                Assert.True(j < children.Count, "missing " + child.Name + " in " + actual.Name);
                AssertHolds(child, children[j++]);
            }
        }
    }
}
