/*
 * A drop-down list whose selection is read and written as one delimited string with one entry per
 * item, so several selected items fit in a single field value. The getter writes each item's value
 * when selected and an empty entry when not, and the setter splits such a string and selects by
 * position. Both directions use the same delimiter from the shared GUITools constants, so a string
 * from the getter can be fed straight back to the setter.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Web.Services;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_ComboBoxControl : DropDownList, ITemplate
    {
        private string m_fieldName;

        public K_Base_ComboBoxControl()
        {

        }

        protected override void OnPreRender(EventArgs e)
        {

            base.OnPreRender(e);
        }

        public string FieldName
        {

            get
            {
                return m_fieldName;
            }

            set
            {
                m_fieldName = value;

            }

        }



        public string Value
        {
            get
            {
                // Each item gives one entry, its value when selected and "" when not, so the
                // setter can read the result back. For example, "a" and "c" selected from
                // "a","b","c" gives "a", "" and "c", joined by the delimiter.
                string valueToReturn = "";
                foreach (ListItem li in this.Items)
                {
                    if (this.Items.IndexOf(li) > 0)
                    { 
                        valueToReturn += Web.Services.GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter; 
                    }

                    valueToReturn += li.Selected? li.Value : "";
                }

                return valueToReturn;
            }

            set
            {

                // Splitting with StringSplitOptions.None keeps empty entries, which mark
                // unselected items and keep positions aligned with Items.
                string[] bitValueList = value.Split(new string[] { Web.Services.GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter }, StringSplitOptions.None);

                if (bitValueList.Length != this.Items.Count)
                {
                    throw new Exception("The number of combobox values is not equivalent to the number of checkbox controls within the group.");
                }

                for (int i = 0; i < bitValueList.Length; i++)
                {
                    
                    // An item is selected only when the entry at its own position equals its
                    // value, so an entry naming another item's value leaves this item unselected.
                    this.Items[i].Selected = this.Items[i].Value.Equals(bitValueList[i])? true : false;
                }
            }

        }




        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new EventHandler(K_Base_ComboBoxControl_DataBinding);
            container.Controls.Add(this);
        }


        private void K_Base_ComboBoxControl_DataBinding(object sender, EventArgs e)
        {
         
        }
    }
}
