using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls
{
	/// <summary>
	/// The date and time field control: editable fields render a date-time picker, read-only fields render a panel
	/// holding the date and time as text. K_TIME builds on it with its own picker, configuration and formats.
	/// </summary>
	public class K_DATETIME : ConcreteDateFieldControl, IWebControl, INamingContainer
	{
		private Control m_baseControl;

		public K_DATETIME()
		{
			this.ControlType = KS_CONTROL_TYPES.DATETIME.ToString();
		}

		protected virtual SingleValueBaseControl PickerConfiguration
		{
			get { return DateTimeConfiguration; }
		}

		protected virtual RadDateTimePicker NewPicker()
		{
			return new K_Base_DateTimePickerControl();
		}

		/// <summary>The pattern the editable value is written with.</summary>
		protected virtual string ValuePattern
		{
			get { return GUITools.Instance.DateTimeFormatPattern(); }
		}

		/// <summary>The standard format of the read-only text.</summary>
		protected virtual string ShownFormat
		{
			get { return "g"; }
		}

		public override string SingleValue
		{
			get
			{
				RadDateTimePicker picker = this.EditMode && !this.Protected ? this.GetBaseControl() as RadDateTimePicker : null;
				if (picker == null)
					return base.SingleValue;
				return picker.SelectedDate != null ? picker.SelectedDate.Value.ToString(ValuePattern) : "";
			}
			set
			{
				base.SingleValue = value;
				RadDateTimePicker picker = m_baseControl as RadDateTimePicker;
				if (picker != null)
					picker.SelectedDate = IsDateTime(value) ? (DateTime?)(DateTime)(new DateTimeConverter()).ConvertFrom(value) : null;
			}
		}

		public override Control GetBaseControl()
		{
			if (m_baseControl == null)
			{
				SingleValueBaseControl config = PickerConfiguration;
				RadDateTimePicker picker = NewPicker();
				picker.ID = config.id + "_base";
				picker.Culture = CultureInfo.CreateSpecificCulture(config.cultureCode);
				picker.Width = config.inputWidthSpecified ? Unit.Pixel(config.inputWidth) : GUITools.Instance.DefaultDateFieldInputWidth;
				if (IsDateTime(config.Value))
					picker.SelectedDate = (DateTime)(new DateTimeConverter()).ConvertFrom(config.Value);

				if (this.EditMode && !this.Protected)
				{
					if (config.isDisabledSpecified)
						picker.Enabled = !config.isDisabled;
					m_baseControl = picker;
				}
				else
				{
					Panel p = new Panel();
					Literal l = new Literal();
					if (picker.SelectedDate != null)
						l.Text = picker.SelectedDate.Value.ToString(ShownFormat, picker.Culture);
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
