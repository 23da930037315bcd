using System;
using System.Web.UI.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    /// <summary>
    /// Radio button list that is its own template; InstantiateIn adds this instance to the container.
    /// </summary>
    public class K_Base_RadioButtonGroupControl : RadioButtonList, System.Web.UI.ITemplate
    {
        public string FieldName { get; set; }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            container.Controls.Add(this);
        }
    }
}
