// Stands in for the ASP.NET AJAX Control Toolkit's ListSearchExtender, ModalPopupExtender, TabContainer,
// CollapsiblePanelExtender and TabPanel: empty controls, as 018 KPage only tests controls against these types.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ListSearchExtender : Control { }
    public class ModalPopupExtender : Control { }
    public class CollapsiblePanelExtender : Control { }
    public class TabContainer : WebControl { }
    public class TabPanel : WebControl { }
}
