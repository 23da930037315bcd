using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.FieldControls.BaseControls;

namespace Pridavex.Web.WebControls.FieldControls
{
	/// <summary>
	/// The date and time field control: editable fields render a date-time picker, read-only fields render a panel
	/// holding the date and time as text.
	/// </summary>
	public class K_DATETIME : ConcreteDateFieldControl, IWebControl, INamingContainer
	{
		private Control m_baseControl;

		public K_DATETIME()
		{
			this.ControlType = KS_CONTROL_TYPES.DATETIME.ToString();
		}

		public override string SingleValue
		{
			get
			{
				K_Base_DateTimePickerControl picker = this.EditMode && !this.Protected ? this.GetBaseControl() as K_Base_DateTimePickerControl : null;
				if (picker == null)
					return base.SingleValue;
				return picker.SelectedDate != null ? picker.SelectedDate.Value.ToString(GUITools.Instance.DateTimeFormatPattern()) : "";
			}
			set
			{
				base.SingleValue = value;
				K_Base_DateTimePickerControl picker = m_baseControl as K_Base_DateTimePickerControl;
				if (picker != null)
					picker.SelectedDate = IsDateTime(value) ? (DateTime?)(DateTime)(new DateTimeConverter()).ConvertFrom(value) : null;
			}
		}

		public override Control GetBaseControl()
		{
			if (m_baseControl == null)
			{
				K_Base_DateTimePickerControl picker = new K_Base_DateTimePickerControl();
				picker.ID = DateTimeConfiguration.id + "_base";
				picker.Culture = CultureInfo.CreateSpecificCulture(DateTimeConfiguration.cultureCode);
				picker.Width = DateTimeConfiguration.inputWidthSpecified ? Unit.Pixel(DateTimeConfiguration.inputWidth) : GUITools.Instance.DefaultDateFieldInputWidth;
				if (IsDateTime(DateTimeConfiguration.Value))
					picker.SelectedDate = (DateTime)(new DateTimeConverter()).ConvertFrom(DateTimeConfiguration.Value);

				if (this.EditMode && !this.Protected)
				{
					if (DateTimeConfiguration.isDisabledSpecified)
						picker.Enabled = !DateTimeConfiguration.isDisabled;
					m_baseControl = picker;
				}
				else
				{
					Panel p = new Panel();
					Literal l = new Literal();
					if (picker.SelectedDate != null)
						l.Text = picker.SelectedDate.Value.ToString("g", picker.Culture);
					p.Controls.Add(l);
					m_baseControl = p;
				}
			}
			return m_baseControl;
		}

		public static object InitializeConfiguration(object _modelConfiguration)
		{
			DATETIME _aConfig = _modelConfiguration as DATETIME;
			if (!_aConfig.Initialized)
			{
				_aConfig = ConcreteFieldControl.InitializeConfiguration(_aConfig) as DATETIME;
				_aConfig.Initialized = true;
			}
			return _aConfig;
		}

		public DATETIME DateTimeConfiguration
		{
			get { return this.ModelConfiguration as DATETIME; }
		}

		public override object Bind(object _modelConfiguration)
		{
			return Bind(_modelConfiguration, null);
		}

		public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			return this.BindByType(_modelConfiguration, new DATETIME(), _updatedFieldCollection);
		}

		public static object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
		{
			return ValidateByType(_modelConfiguration, new DATETIME(), _validateMessages);
		}

		public override void BuildControl()
		{
		}
	}
}
