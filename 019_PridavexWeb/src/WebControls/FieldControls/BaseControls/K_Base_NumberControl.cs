using System;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    /// <summary>
    /// Numeric input that is its own template; InstantiateIn adds this instance to the container.
    /// </summary>
    public class K_Base_NumberControl : RadNumericTextBox, System.Web.UI.ITemplate
    {
        public string FieldName { get; set; }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            container.Controls.Add(this);
        }
    }
}
