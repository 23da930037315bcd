/*
 * Adds a single text value to the field control and copies it between the control and a model
 * configuration held as an object or as a serialized string. BindByType writes the control's
 * current value into the passed configuration and can log the change. ValidateByType applies the
 * required rule to a configuration and sets its error mark.
 */
using Pridavex.Model.Interaction;
using Pridavex.Web.Services;

namespace Pridavex.Web.WebControls.FieldControls
{
	public class ConcreteSingleValueControl : ConcreteFieldControl
	{
		public ConcreteSingleValueControl()
		{}

		public virtual string SingleValue
		{
			get
			{
				return (ModelConfiguration as SingleValueBaseControl).Value;
			}
			set
			{
				(this.ModelConfiguration as SingleValueBaseControl).Value = value;
			}
		}

		public override object BindByType(object _modelConfiguration, object _modelType)
		{
			return this.BindByType(_modelConfiguration, _modelType, null);
		}

		public override object BindByType(object _modelConfiguration, object _modelType, UpdatedFieldCollection _updatedFieldCollection)
		{
			SingleValueBaseControl _scb = null;
			// String input is deserialized as _modelType, and the result is serialized again
			// before it is returned, so callers get back the same form they passed in.
			if (_modelConfiguration.GetType() == typeof(string))
			{
				_scb = GUITools.Instance.DeSerializeObject(_modelConfiguration as string, _modelType) as SingleValueBaseControl;
			}
			else
			{
				_scb = _modelConfiguration as SingleValueBaseControl;
			}

			if (_updatedFieldCollection != null)
			{
				// The change is logged when VerboseUpdates is on or the values differ. The old
				// value is the one in the passed configuration and the new value is the control's.
				// For example, stored A and current B record A to B; equal values add nothing
				// unless VerboseUpdates is on.
				if (this.VerboseUpdates || _scb.Value != this.SingleValue)
				{
					UpdatedField _uField = new UpdatedField();
					_uField.fieldName = this.SingleValueControlConfiguration.fieldName;
					_uField.oldValue = _scb.Value;
					_uField.newValue = this.SingleValue;
					_updatedFieldCollection.Add(_uField);
				}
			}

			_scb.Value = this.SingleValue;
			if (_modelConfiguration.GetType() == typeof(string))
			{
				return GUITools.Instance.SerializeObject(_scb);
			}
			return _scb;
		}

		public static object ValidateByType(object _modelConfiguration, object _modelType, MESSAGECollection _validateMessages)
		{
			SingleValueBaseControl _scb = null;
			if (_modelConfiguration.GetType() == typeof(string))
			{
				_scb = GUITools.Instance.DeSerializeObject(_modelConfiguration as string, _modelType) as SingleValueBaseControl;
			}
			else
			{
				_scb = _modelConfiguration as SingleValueBaseControl;
			}

			// A required field with a null or empty value adds a human-readable message and is
			// marked as an error; otherwise any earlier error mark is cleared.
			if (_scb.isRequiredSpecified && _scb.isRequired
				&& (_scb.Value == null || _scb.Value.Length == 0))
			{
				MESSAGE _m = new MESSAGE();
				_m.text = "The value entered for field '" + _scb.caption + "' cannot be blank.";
				_m.type = KS_MESSAGE_TYPES.Human;
				_validateMessages.Add(_m);
				_scb.isMarkedAsError = true;
				_scb.isMarkedAsErrorSpecified = true;
			}
			else
			{
				_scb.isMarkedAsErrorSpecified = true;
				_scb.isMarkedAsError = false;
			}
			if (_modelConfiguration.GetType() == typeof(string))
			{
				return GUITools.Instance.SerializeObject(_scb);
			}
			return _scb;
		}

		private SingleValueBaseControl SingleValueControlConfiguration
		{
			get
			{
				return ((this.ModelConfiguration as SingleValueBaseControl));
			}
		}
	}
}
