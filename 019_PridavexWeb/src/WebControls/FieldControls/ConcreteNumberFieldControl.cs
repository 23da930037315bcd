/*
 * A base for numeric field controls that strips formatting from submitted text and builds a
 * Telerik-based number input from the field's model configuration. Unmask falls back to a
 * character filter when no format-specific unmask regex exists, and otherwise leaves the work to
 * the base class. BaseNumberControl turns width, alignment, culture and scale settings into a
 * fresh K_Base_NumberControl that subclasses finish off, and RegisterDependencies wires client
 * script to the value-changed event of the current base control.
 */
using System;
using Pridavex.Model.Interaction;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using Pridavex.Model.ControlTypes;
using Pridavex.Web.Services;


namespace Pridavex.Web.WebControls.FieldControls
{
    public class ConcreteNumberFieldControl : ConcreteSingleValueControl
    {
        private string m_defaultFilter;
        public ConcreteNumberFieldControl()
        {
            // By default only digits, the sign and the decimal point are kept, so unmasking
            // "-1,234.50" gives "-1234.50".
            this.DefaultRegexFilter = "([^0-9.-]+)";

        }

        protected override string Unmask(string _value)
        {
            // A null input is treated as empty so the regex never sees null; the fallback to the
            // base class still receives the original argument.
            string valueToSubmit = _value == null ? "" : _value;
            String regexFilter = GetFormatUnmaskRegex();

            if (regexFilter == null)
            {
                // Every character outside the filter's allowed set is removed, so "$ 1,000"
                // becomes "1000" with the default filter.
                System.Text.RegularExpressions.Regex rgxOperator = new System.Text.RegularExpressions.Regex(DefaultRegexFilter);
                valueToSubmit = rgxOperator.Replace(valueToSubmit, "");
                return valueToSubmit;
            }
            else
            {
                return base.Unmask(_value);
            }

        }


        protected string DefaultRegexFilter
        {
            get
            {
                return m_defaultFilter;
            }
            set
            {
                m_defaultFilter = value;
            }
        }

        public SingleValueBaseControl NumberConfiguration
        {
            get
            {
                // Null when the model configuration is not a SingleValueBaseControl.
                return this.ModelConfiguration as SingleValueBaseControl;
            }

        }

        protected virtual K_Base_NumberControl BaseNumberControl
        {
            get
            {
                // Each read builds a new control, so callers that need one instance must keep the
                // returned object themselves.
                K_Base_NumberControl txtNumberControl = new K_Base_NumberControl();

                if (NumberConfiguration.inputWidthSpecified)
                {
                    txtNumberControl.Width = Unit.Pixel(NumberConfiguration.inputWidth);
                }
                // An explicit alignment wins; otherwise the caption position decides, and only a
                // caption on the right aligns the input left, while every other case, including no
                // setting, aligns it right.
                if (NumberConfiguration.inputAlignmentSpecified)
                {
                    if (NumberConfiguration.inputAlignment == KS_GLOBAL_ALIGNMENT.LEFT)
                    {
                        txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    else if (NumberConfiguration.inputAlignment == KS_GLOBAL_ALIGNMENT.CENTER)
                    {
                        txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    else
                    {
                        txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                }
                else
                {
                    if (NumberConfiguration.captionPositionSpecified)
                    {
                        switch (NumberConfiguration.captionPosition)
                        {
                            case KS_CAPTION_POSITION.NONE:
                            case KS_CAPTION_POSITION.TOP:
                                txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                                break;
                            case KS_CAPTION_POSITION.RIGHT:
                                txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Left;
                                break;
                            case KS_CAPTION_POSITION.LEFT:
                            default:
                                txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                                break;
                        }
                    }
                    else
                    {
                        txtNumberControl.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                }
                if (NumberConfiguration.cultureCode != null)
                {
                    // CreateSpecificCulture returns a new writable culture, so its number format
                    // can be changed here without touching a shared culture; scale is applied only
                    // when a culture code is given.
                    txtNumberControl.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(NumberConfiguration.cultureCode);

                    if (NumberConfiguration.scaleSpecified)
                    {
                        txtNumberControl.Culture.NumberFormat.CurrencyDecimalDigits = NumberConfiguration.scale;
                    }
                }
                return txtNumberControl;
            }
        }

        public override void RegisterDependencies(string _js)
        {
            K_Base_NumberControl txtCurrency = this.GetBaseControl() as K_Base_NumberControl;
            if (txtCurrency != null)
            {
                // The handler name comes from the client ID, so for a ClientID of "amt_base" the
                // script defines and hooks "changeamt_baseControl"; the registration check keeps
                // the block to one per name on the page even when called again.
                txtCurrency.ClientEvents.OnValueChanged = "change" + txtCurrency.ClientID + "Control";
                if (!this.Page.IsClientScriptBlockRegistered("change" + txtCurrency.ClientID + "Control"))
                {
                    this.Page.RegisterClientScriptBlock("change" + txtCurrency.ClientID + "Control", "<script type=\"text/javascript\">function change" + txtCurrency.ClientID + "Control(sender, args){ " + _js + " }</script>");

                }


            }


        }




    }

}
