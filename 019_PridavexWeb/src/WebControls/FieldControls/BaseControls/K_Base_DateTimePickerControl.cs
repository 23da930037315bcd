/*
 * A Telerik date-time picker preset with a date range and skin, whose selection can be set from a
 * string and which can add itself to a container as a template.
 */
using System;
using System.Web.UI;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_DateTimePickerControl : RadDateTimePicker, ITemplate
    {
        private string m_fieldName;

        public K_Base_DateTimePickerControl()
            : base()
        {
            // "1/1/1800" and "1/1/2100" read as 1 January whether the current culture puts month
            // or day first, since both parts are 1.
            this.MinDate = System.DateTime.Parse("1/1/1800");
            this.MaxDate = System.DateTime.Parse("1/1/2100");
            this.SkinID = "Office2007";
            this.Calendar.Skin = "Office2007";
            this.TimeView.Skin = "Office2007";  
            this.EnableTheming = false;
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

            set
            {
                // Parsing uses the current culture; text that is not a date throws FormatException
                // and null throws ArgumentNullException.
                DateTime dt = DateTime.Parse(value);
                this.SelectedDate = dt;
            }

        }




        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new EventHandler(K_Base_DateTimePickerControl_DataBinding);
            container.Controls.Add(this);
        }


        private void K_Base_DateTimePickerControl_DataBinding(object sender, EventArgs e)
        {
        }

    }

}
