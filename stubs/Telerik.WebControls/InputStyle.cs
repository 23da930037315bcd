// Stands in for Telerik RadControls' input style (Telerik.WebControls, a commercial library no registry serves):
// a Style that also aligns the text inside the input.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public class InputStyle : Style
    {
        public HorizontalAlign HorizontalAlign { get; set; }

        public override void AddAttributesToRender(HtmlTextWriter writer, WebControl owner)
        {
            base.AddAttributesToRender(writer, owner);
            if (HorizontalAlign != HorizontalAlign.NotSet)
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, HorizontalAlign.ToString().ToLowerInvariant());
        }
    }

    public class InputClientEvents
    {
        public string OnValueChanged { get; set; }
    }
}
