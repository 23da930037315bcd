// Stands in for ChartDirector's WebChartViewer (a commercial charting control): an empty control, as 018 KPage
// only tests controls against this type.
using System.Web.UI.WebControls;

namespace ChartDirector
{
    public class WebChartViewer : WebControl { }
}
