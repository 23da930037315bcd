/*
 * An integer field that shows a zero-decimal Telerik number input when editable and unprotected,
 * and otherwise a panel holding a literal with the number formatted for the field's culture.
 * GetBaseControl builds whichever of the two applies once and caches it in m_baseControl, so its
 * type depends on the mode at the first call. SingleValue writes values to the stored base value
 * and then to the input or the literal, and reads from the input only in editable mode.
 */
using System;

using Pridavex.Model.Interaction;
using Pridavex.Web.WebControls.FieldControls.BaseControls;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Pridavex.Model.ControlTypes;

namespace Pridavex.Web.WebControls.FieldControls
{
    public class K_INTEGER : ConcreteNumberFieldControl, IWebControl, INamingContainer
    {

        private System.Web.UI.Control m_baseControl;
        public K_INTEGER()
        {
            this.ControlType = Model.Interaction.KS_CONTROL_TYPES.INTEGER.ToString();
            DefaultRegexFilter = "([^0-9.-]+)";
        }


        public override string SingleValue
        {
            set
            {
                base.SingleValue = value;
                if (m_baseControl != null)
                {
                    // Editable mode writes the raw text straight into the input.
                    if (this.EditMode && !this.Protected)
                    {
                        (this.GetBaseControl() as K_Base_NumberControl).Text = value;
                    }
                    else
                    {
                        // Read-only mode: a throwaway number control, built with the field's
                        // culture and alignment, parses the text so it can be formatted; for
                        // 1234567 under en-US the literal and tooltip show "1,234,567".
                        Panel panel = this.GetBaseControl() as Panel;
                        Literal txtReadOnly = panel.Controls[0] as Literal;
                        K_Base_NumberControl txtIntegerControl = this.BaseNumberControl;
                        txtIntegerControl.Type = Telerik.WebControls.NumericType.Number;
                        txtIntegerControl.Culture.NumberFormat.NumberDecimalDigits = 0;
                        txtIntegerControl.Text = value;
                        // When the new text is empty the literal keeps its previous text, and the
                        // tooltip is set to that.
                        if (!string.IsNullOrEmpty(txtIntegerControl.Text))
                        {
                            txtReadOnly.Text = txtIntegerControl.Value.Value.ToString("n", txtIntegerControl.Culture);
                        }
                        panel.ToolTip = txtReadOnly.Text;
                    }
                }
            }
            get
            {

                if (this.EditMode && !this.Protected)
                {
                    return (this.GetBaseControl() as K_Base_NumberControl).Text;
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
                K_Base_NumberControl  txtIntegerControl = this.BaseNumberControl;
                txtIntegerControl.Type = Telerik.WebControls.NumericType.Number;
                txtIntegerControl.Culture.NumberFormat.NumberDecimalDigits = 0;
                // The input is cached before RegisterEvents runs, so any call back into
                // GetBaseControl from there gets this input rather than building another.
                m_baseControl = txtIntegerControl;
                txtIntegerControl.ID = this.IntegerConfiguration.id + "_base";
                txtIntegerControl.Text = this.IntegerConfiguration.Value;
                this.RegisterEvents();

                if (this.EditMode && !this.Protected)
                {
                    txtIntegerControl.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
                    txtIntegerControl.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
                    txtIntegerControl.Style.Add(HtmlTextWriterStyle.FontSize, "11px");

                    // Postback on change is wired only when the flag is both specified and true,
                    // and only in editable mode.
                    if (IntegerConfiguration.postbackOnChangeSpecified ? this.IntegerConfiguration.postbackOnChange : false)
                    {
                        txtIntegerControl.AutoPostBack = true;
                        txtIntegerControl.TextChanged += new System.EventHandler(this.K_INTEGER_TextChanged);
                    }
                    if (this.IntegerConfiguration.isDisabledSpecified)
                    {
                        txtIntegerControl.Enabled = !this.IntegerConfiguration.isDisabled;
                    }
                }
                else
                {
                    // In read-only mode the panel replaces the cached input, and the literal is
                    // its first child, which the SingleValue setter relies on.
                    Panel panelReadOnly = new Panel();
                    panelReadOnly.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
                    panelReadOnly.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
                    panelReadOnly.Style.Add(HtmlTextWriterStyle.FontSize, "11px");

                    Literal txtReadOnly = new Literal();
                    // No parsed value shows a plain "0"; otherwise the "n" format with zero
                    // decimals gives grouped digits such as "1,234,567" for en-US.
                    txtReadOnly.Text = txtIntegerControl.Value == null? Convert.ToString(0): txtIntegerControl.Value.Value.ToString("n", txtIntegerControl.Culture);
                    panelReadOnly.Controls.Add(txtReadOnly);
                    m_baseControl = panelReadOnly;
                }
            }
            return m_baseControl;
        }


        private void K_INTEGER_TextChanged(object sender, System.EventArgs e)
        {

        }

        public new static object InitializeConfiguration(object _modelConfiguration)
        {

            INTEGER modelInteger = _modelConfiguration as INTEGER;
            //if the model configuration is not loaded then call initialization
            if (!modelInteger.Initialized)
            {
                // Only the shared single-value initialization runs, once; unlike the checkbox
                // there are no field-specific defaults.
                modelInteger = ConcreteSingleValueControl.InitializeConfiguration(modelInteger) as INTEGER;
                modelInteger.Initialized = true;
            }

            return modelInteger;
        }

        public INTEGER IntegerConfiguration
        {
            get
            {
                return this.ModelConfiguration as INTEGER;
            }
        }

        public override object Bind(object _modelConfiguration)
        {

            return this.Bind(_modelConfiguration, null);
        }

        public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
        {
            // Binding and validation both use a new INTEGER as the type to work against.
            return this.BindByType(_modelConfiguration, new INTEGER(), _updatedFieldCollection);
        }

        public static new object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
        {
            return ConcreteSingleValueControl.ValidateByType(_modelConfiguration, new INTEGER(), _validateMessages);

        }

        public void BuildControl()
        {

        }
    }
}
