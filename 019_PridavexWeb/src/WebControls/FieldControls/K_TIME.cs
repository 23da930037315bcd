using Pridavex.Model.Interaction;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using Telerik.WebControls;

namespace Pridavex.Web.WebControls.FieldControls
{
	/// <summary>
	/// The time field control: K_DATETIME with a time picker, the TIME configuration and time formats
	/// (editable fields render the picker, read-only fields a panel holding the time as text).
	/// </summary>
	public class K_TIME : K_DATETIME
	{
		public K_TIME()
		{
			this.ControlType = KS_CONTROL_TYPES.TIME.ToString();
		}

		protected override SingleValueBaseControl PickerConfiguration
		{
			get { return TimeConfiguration; }
		}

		protected override RadDateTimePicker NewPicker()
		{
			return new K_Base_TimePickerControl();
		}

		protected override string ValuePattern
		{
			get { return GUITools.Instance.TimeFormatPattern(); }
		}

		protected override string ShownFormat
		{
			get { return "t"; }
		}

		public static new object InitializeConfiguration(object _modelConfiguration)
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

		public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			return this.BindByType(_modelConfiguration, new TIME(), _updatedFieldCollection);
		}

		public static new object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
		{
			return ValidateByType(_modelConfiguration, new TIME(), _validateMessages);
		}
	}
}
