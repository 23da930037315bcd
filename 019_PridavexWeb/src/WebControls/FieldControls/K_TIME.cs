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
	/// The time field control: editable fields render a time picker, read-only fields render a panel
	/// holding the time as text.
	/// </summary>
	public class K_TIME : ConcreteDateFieldControl, IWebControl, INamingContainer
	{
		private Control m_baseControl;

		public K_TIME()
		{
			this.ControlType = KS_CONTROL_TYPES.TIME.ToString();
		}

		public override string SingleValue
		{
			get
			{
				K_Base_TimePickerControl picker = this.EditMode && !this.Protected ? this.GetBaseControl() as K_Base_TimePickerControl : null;
				if (picker == null)
					return base.SingleValue;
				return picker.SelectedDate != null ? picker.SelectedDate.Value.ToString(GUITools.Instance.TimeFormatPattern()) : "";
			}
			set
			{
				base.SingleValue = value;
				K_Base_TimePickerControl picker = m_baseControl as K_Base_TimePickerControl;
				if (picker != null)
					picker.SelectedDate = IsDateTime(value) ? (DateTime?)(DateTime)(new DateTimeConverter()).ConvertFrom(value) : null;
			}
		}

		public override Control GetBaseControl()
		{
			if (m_baseControl == null)
			{
				K_Base_TimePickerControl picker = new K_Base_TimePickerControl();
				picker.ID = TimeConfiguration.id + "_base";
				picker.Culture = CultureInfo.CreateSpecificCulture(TimeConfiguration.cultureCode);
				picker.Width = TimeConfiguration.inputWidthSpecified ? Unit.Pixel(TimeConfiguration.inputWidth) : GUITools.Instance.DefaultDateFieldInputWidth;
				if (IsDateTime(TimeConfiguration.Value))
					picker.SelectedDate = (DateTime)(new DateTimeConverter()).ConvertFrom(TimeConfiguration.Value);

				if (this.EditMode && !this.Protected)
				{
					if (TimeConfiguration.isDisabledSpecified)
						picker.Enabled = !TimeConfiguration.isDisabled;
					m_baseControl = picker;
				}
				else
				{
					Panel p = new Panel();
					Literal l = new Literal();
					if (picker.SelectedDate != null)
						l.Text = picker.SelectedDate.Value.ToString("t", picker.Culture);
					p.Controls.Add(l);
					m_baseControl = p;
				}
			}
			return m_baseControl;
		}

		public static object InitializeConfiguration(object _modelConfiguration)
		{
			TIME _aConfig = _modelConfiguration as TIME;
			if (!_aConfig.Initialized)
			{
				_aConfig = ConcreteFieldControl.InitializeConfiguration(_aConfig) as TIME;
				_aConfig.Initialized = true;
			}
			return _aConfig;
		}

		public TIME TimeConfiguration
		{
			get { return this.ModelConfiguration as TIME; }
		}

		public override object Bind(object _modelConfiguration)
		{
			return Bind(_modelConfiguration, null);
		}

		public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			return this.BindByType(_modelConfiguration, new TIME(), _updatedFieldCollection);
		}

		public static object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
		{
			return ValidateByType(_modelConfiguration, new TIME(), _validateMessages);
		}

		public override void BuildControl()
		{
		}
	}
}
