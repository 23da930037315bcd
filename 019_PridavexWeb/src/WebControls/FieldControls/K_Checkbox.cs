/*
 * A checkbox field that binds a CHECKBOX model configuration to a lazily built
 * K_Base_CheckBoxControl and keeps its value as the configured true or false string.
 * InitializeConfiguration fills in "Y" and "N" when those strings are missing, GetBaseControl
 * creates the checkbox once from the configuration, and SingleValue moves values between the
 * stored base value and the live checkbox. Client script can be attached either as a dependency
 * body or as a named handler that receives both strings.
 */
using System;
using System.Collections;



using Pridavex.Model.Interaction;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Pridavex.Model.ControlTypes;

namespace Pridavex.Web.WebControls.FieldControls
{
	public class K_CHECKBOX : ConcreteSingleValueControl, IWebControl, INamingContainer
	{
		/// <summary>
		/// Null until GetBaseControl first runs; the SingleValue setter only pushes values into the
		/// checkbox once it exists.
		/// </summary>
		private System.Web.UI.Control m_baseControl;

		public K_CHECKBOX()
		{

			this.ControlType = Model.Interaction.KS_CONTROL_TYPES.CHECKBOX.ToString();
		}

        public string SelectedValue
        {
            get
            {
                return this.BooleanConfiguration.trueValue;
            }
        }

        public string UnSelectedValue
        {
            get
            {
               return this.BooleanConfiguration.falseValue;
            }
        }

		public override string SingleValue
		{
			set
			{
				// The value is stored in the base first, so a value that is not the true string,
				// the false string or empty is saved before the checkbox setter throws on it.
				base.SingleValue = value;
				if (m_baseControl != null)
				{
                    (this.GetBaseControl() as K_Base_CheckBoxControl).Value = value;

				}
			}
            get
            {
				// In editable mode the answer comes from the checkbox, built on demand if needed,
				// so it reflects the user's change; otherwise the stored value is returned.
				if (this.EditMode && !this.Protected)
				{
                    return (this.GetBaseControl() as K_Base_CheckBoxControl).Value;
				}
				else
				{
					return base.SingleValue;
				}
            }
		}


        public override System.Web.UI.Control GetBaseControl()
        {
            if (m_baseControl == null)
            {
              
               K_Base_CheckBoxControl chkBooleanControl = new K_Base_CheckBoxControl();
               chkBooleanControl.ID = this.BooleanConfiguration.id + "_base";
               chkBooleanControl.TrueValue = this.SelectedValue;
               chkBooleanControl.FalseValue = this.UnSelectedValue;
               // A missing value starts the box unchecked by using the false string.
               chkBooleanControl.Value = this.BooleanConfiguration.Value == null ? this.UnSelectedValue : this.BooleanConfiguration.Value;

                chkBooleanControl.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
                chkBooleanControl.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
                chkBooleanControl.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
               // Automatic postback only happens when the flag is both specified and true.
               if (this.BooleanConfiguration.postbackOnChangeSpecified ? this.BooleanConfiguration.postbackOnChange : false)
                {
                    chkBooleanControl.AutoPostBack = true;
                    chkBooleanControl.CheckedChanged += new System.EventHandler(this.K_BOOLEAN_CheckedChanged);
                }
                if (this.BooleanConfiguration.isDisabledSpecified)
                {
                    chkBooleanControl.Enabled = !this.BooleanConfiguration.isDisabled;
                }
                // Read-only or protected state is applied after isDisabled, so it overrides a
                // configuration that enables the box.
                if (!this.EditMode || this.Protected)
                {
                    chkBooleanControl.Enabled = false;
                }
               m_baseControl = chkBooleanControl;
            }

            return m_baseControl;
        }


        public override void RegisterDependencies(string _js)
        {
            K_Base_CheckBoxControl chkBoolean = this.GetBaseControl() as K_Base_CheckBoxControl;
            if (chkBoolean != null)
            {
                chkBoolean.Attributes.Add("onClick", _js);
            }

        }

        private void K_BOOLEAN_CheckedChanged(object sender, System.EventArgs e)
        {
           
        }

        public override void RegisterOnClickHandler(ControlTypeActionScript _aScript)
        {
            // Only acts when the checkbox already exists, since it does not build it. With "Y",
            // "N" and a script named f, the attribute becomes a call to f with the active element
            // and an array holding those two strings.
            if ((null != _aScript) && (m_baseControl is K_Base_CheckBoxControl))
            {
                // Register Click Event Handler
                ArrayList args = new ArrayList(2);
                args.Add(SelectedValue);
                args.Add(UnSelectedValue);
                K_Base_CheckBoxControl chkBoxControl = (K_Base_CheckBoxControl)m_baseControl;
                chkBoxControl.Attributes.Add("onClick", "var args = new Array(); args[0] = '" + SelectedValue + "'; args[1] = '" + UnSelectedValue + "'; " + _aScript.name + "(  document.activeElement, args)");
            }
        }

        /// <summary>
        /// This function will provide basic initialization of the configuration object and should be called before binding
        /// </summary>
        public new static object InitializeConfiguration(object _modelConfiguration)
        {

            CHECKBOX modelBoolean = _modelConfiguration as CHECKBOX;
            //if the model configuration is not loaded then call initialization
            if (!modelBoolean.Initialized)
            {
                // The Initialized flag makes later calls return the same object without redoing
                // defaults; the input must be a CHECKBOX, since the cast result is dereferenced.
                modelBoolean = ConcreteSingleValueControl.InitializeConfiguration(modelBoolean) as CHECKBOX;
                if (modelBoolean.falseValue == null || modelBoolean.falseValue.Length == 0)
                {
                    modelBoolean.falseValue = "N";
                }

                if (modelBoolean.trueValue == null || modelBoolean.trueValue.Length == 0)
                {
                    modelBoolean.trueValue = "Y";
                }

                modelBoolean.Initialized = true;
            }

            return modelBoolean;
        }


        public CHECKBOX BooleanConfiguration
        {
            get
            {
                return this.ModelConfiguration as CHECKBOX;
            }
        }

        public override object Bind(object _modelConfiguration)
        {

            return this.Bind(_modelConfiguration, null);
        }

        public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
        {
            // A new CHECKBOX is passed as the type to bind against; the one-argument overload
            // passes no updated-field collection.
            return this.BindByType(_modelConfiguration, new CHECKBOX(), _updatedFieldCollection);
        }

        /// <summary>
        /// This function will validate the configuration object
        /// </summary>
        public static new object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
        {
            return ConcreteSingleValueControl.ValidateByType(_modelConfiguration, new CHECKBOX(), _validateMessages);

        }

        public override void BuildControl()
        {
 
        }

    }
}
