/*
 * Telerik date picker limited to dates from 1800 through 2100, with the Office2007 skin fixed and
 * theming turned off; as an ITemplate it adds itself to whatever container it is instantiated in.
 */
using System;
using System.ComponentModel;
using Telerik.WebControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls;
using Pridavex.Model.Interaction;
using Pridavex.Model.ControlTypes;
using System.Web;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
	public class K_Base_DatePickerControl : RadDatePicker, ITemplate
	{
		string m_fieldName;

		public K_Base_DatePickerControl()
		{
			this.MinDate = DateTime.Parse("1/1/1800");
			this.MaxDate = DateTime.Parse("1/1/2100");
			this.SkinID = "Office2007";
			this.Calendar.Skin = "Office2007";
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
				TypeConverter converter = new DateTimeConverter();
				// Parsed with the current culture's rules, so text that does not parse throws
				// FormatException and null throws ArgumentNullException.
				DateTime dt = DateTime.Parse(value);
				this.SelectedDate = dt;
			}
		}

		public void InstantiateIn(Control container)
		{
			this.DataBinding += new EventHandler(K_Base_DatePickerControl_DataBinding);
			container.Controls.Add(this);
		}

		private void K_Base_DatePickerControl_DataBinding(object sender, EventArgs e)
		{
		}
	}
}
