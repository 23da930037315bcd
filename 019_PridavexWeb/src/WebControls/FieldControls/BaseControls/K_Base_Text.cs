/*
 * A panel that holds one literal to display a field's text and acts as its own template. The
 * constructor creates the literal and adds it, Value writes the text and the tooltip, and
 * InstantiateIn adds this instance to the container.
 */
#region

using System;
using System.Web.UI.WebControls;
using Pridavex.Web.WebControls.EventArguments;

#endregion

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_Text : Panel, System.Web.UI.ITemplate
    {

        private string m_fieldName = null;
        private Literal m_lit;

        public K_Base_Text()
        {
            m_lit = new Literal();
            this.Controls.Add(m_lit);
        }

        #region Properties

        public string FieldName
        {
            get { return this.m_fieldName; }
            set { this.m_fieldName = value; }
        }

        public string Value
        {
            get { return m_lit.Text; }
            set
            {
                // Null or empty input shows a non-breaking space so the panel still renders
                // content. After that, the getter returns "&nbsp;" rather than an empty string,
                // and the tooltip keeps whatever it held before.
                if ((value == null) || (value.Length == 0))
                    m_lit.Text = "&nbsp;";
                else
                {
                    m_lit.Text = value;
                    this.ToolTip = value;

                }
            }
        }

        #endregion

        #region ITemplate Members



        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new System.EventHandler(this.K_Base_Text_DataBinding);

            container.Controls.Add(this);
        }

        private void K_Base_Text_DataBinding(object sender, System.EventArgs e)
        {

        }
        #endregion
    }
}
