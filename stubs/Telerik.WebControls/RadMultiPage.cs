// Stands in for Telerik RadControls' RadMultiPage and PageView (Telerik.WebControls, commercial): the page views
// are child controls rendered as divs, only the selected one shown, and a client object named by the multipage's
// ClientID whose SelectPageById(id) shows the page view with that server ID.
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public class PageView : WebControl
    {
        public PageView() : base(HtmlTextWriterTag.Div)
        {
        }

        public bool Selected { get; set; }
    }

    public class PageViewCollection
    {
        private readonly Control m_owner;
        private readonly List<PageView> m_pageViews = new List<PageView>();

        public PageViewCollection(Control _owner)
        {
            m_owner = _owner;
        }

        public int Count { get { return m_pageViews.Count; } }
        public PageView this[int _index] { get { return m_pageViews[_index]; } }

        public void Add(PageView _pageView)
        {
            m_pageViews.Add(_pageView);
            m_owner.Controls.Add(_pageView);
        }
    }

    public class RadMultiPage : WebControl
    {
        private readonly PageViewCollection m_pageViews;

        public RadMultiPage() : base(HtmlTextWriterTag.Div)
        {
            m_pageViews = new PageViewCollection(this);
            SelectedIndex = -1;
        }

        public PageViewCollection PageViews { get { return m_pageViews; } }

        /// <summary>The page view shown; when not set (-1), the first page view marked Selected.</summary>
        public int SelectedIndex { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int selected = SelectedIndex;
            for (int i = 0; selected < 0 && i < m_pageViews.Count; i++)
                if (m_pageViews[i].Selected)
                    selected = i;

            StringBuilder pages = new StringBuilder();
            for (int i = 0; i < m_pageViews.Count; i++)
            {
                PageView pv = m_pageViews[i];
                if (i == selected)
                    pv.Style.Remove(HtmlTextWriterStyle.Display);
                else
                    pv.Style[HtmlTextWriterStyle.Display] = "none";
                pv.RenderControl(writer);
                pages.Append(i == 0 ? "" : ",").Append("'").Append(pv.ID).Append("':'").Append(pv.ClientID).Append("'");
            }
            writer.Write("<script type=\"text/javascript\">window['" + ClientID + "'] = { pages: {" + pages + "}, "
                + "SelectPageById: function (id) { for (var k in this.pages) { var e = document.getElementById(this.pages[k]); "
                + "if (e) e.style.display = (k == id) ? '' : 'none'; } } };</script>");
        }
    }
}
