using System;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    /// <summary>
    /// Numeric input that is its own template; InstantiateIn adds this instance to the container.
    /// </summary>
    public class K_Base_NumberControl : RadNumericTextBox, System.Web.UI.ITemplate
    {
        private string m_fieldName = null;

        public string FieldName
        {
            get { return this.m_fieldName; }
            set { this.m_fieldName = value; }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            container.Controls.Add(this);
        }
    }
}
