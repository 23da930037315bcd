using System.Web.UI.WebControls;

namespace Pridavex.SB.Controls
{
    /// <summary>
    /// Grid view whose text for an empty table is EmptyTableRowText.
    /// </summary>
    public class KGridView : GridView
    {
        public string EmptyTableRowText
        {
            get { return EmptyDataText; }
            set { EmptyDataText = value; }
        }
    }
}
