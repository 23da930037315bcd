/*
 * A Telerik single-line text box that acts as its own ASP.NET template. The constructor sets focus
 * selection, width and skin, and FieldName holds the name of the field it shows. InstantiateIn
 * adds this very instance, not a new control, to the container it is given.
 */
using System;
using System.Web.UI.WebControls;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.EventArguments;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_SingleLineString : RadTextBox, System.Web.UI.ITemplate
    {

        public K_Base_SingleLineString()
        {
            // Focusing the box selects all of its text, so typing replaces the current value
            // instead of adding to it.
            this.SelectionOnFocus = Telerik.WebControls.SelectionOnFocus.SelectAll;

            this.Width = GUITools.Instance.DefaultFieldInputWidth;
            this.SkinID = "Office2007";
            this.EnableTheming = false;
        }

        public string FieldName
        {
            get { return this.m_fieldName; }
            set { this.m_fieldName = value; }
        }

        #region ITemplate Members

        private string m_fieldName = null;

        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new System.EventHandler(this.K_Base_SingleLineString_DataBinding);

            container.Controls.Add(this);
        }

        private void K_Base_SingleLineString_DataBinding(object sender, System.EventArgs e)
        {

        }
        #endregion
    }
}
