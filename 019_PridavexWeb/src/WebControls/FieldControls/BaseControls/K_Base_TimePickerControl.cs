/*
 * A Telerik time picker that acts as its own template. The constructor sets the skins, the
 * write-only Value property parses text into SelectedDate, and InstantiateIn adds this instance to
 * the container.
 */
#region

using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Pridavex.Web.WebControls.EventArguments;
using Telerik.WebControls;

#endregion

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_TimePickerControl : RadTimePicker, System.Web.UI.ITemplate
    {


        public K_Base_TimePickerControl()
        {

            this.SkinID = "Office2007";
            // The time view popup is skinned on its own, apart from the picker itself.
            this.TimeView.Skin = "Office2007";
            this.EnableTheming = false;
        }



        public string FieldName
        {
            get { return this.m_fieldName; }
            set { this.m_fieldName = value; }
        }

        public string Value
        {
            set
            {
                DateTimeConverter t = new DateTimeConverter();
                // DateTime.Parse uses the current culture, so "14:30" gives today's date at 14:30.
                // Null input throws ArgumentNullException, and text that cannot be parsed throws
                // FormatException.
                DateTime v = DateTime.Parse(value);

                this.SelectedDate = v;
            }
        }



        #region ITemplate Members

        private string m_fieldName = null;

        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new System.EventHandler(this.K_Base_TimePickerControl_DataBinding);

            container.Controls.Add(this);
        }

        private void K_Base_TimePickerControl_DataBinding(object sender, System.EventArgs e)
        {

        }
        #endregion
    }
}
