/*
 * A checkbox that exposes its checked state as one of two configurable strings and can place
 * itself into a container as a template. Value maps TrueValue to checked and FalseValue or an
 * empty string to unchecked, and reads back the matching string, so TrueValue and FalseValue have
 * to be set before Value is used.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_CheckBoxControl : CheckBox, ITemplate
    {
        private string m_fieldName;
        private string m_trueValue;
        private string m_falseValue;

        public K_Base_CheckBoxControl()
        {
        }

        public string FieldName {

            get{
                    return m_fieldName;
            }

            set {
                m_fieldName = value;

                }
        }

        public string TrueValue
        {
            get
            {
                return m_trueValue;
            }
            set
            {
                m_trueValue = value;
            }
        }

        public string FalseValue
        {
            get
            {
                return m_falseValue;
            }
            set
            {
                m_falseValue = value;
            }
        }

        public string Value {
					set
					{
						// TrueValue is tested first, so with "Y" and "N" set, "Y" checks the box,
						// "N" or "" clears it and "X" throws; a null value throws before any
						// comparison because Equals is called on it.
						if(value.Equals(TrueValue))
						{
							this.Checked = true;
						}
						else if(value.Equals(FalseValue) || value.Equals(""))
						{
							this.Checked = false;
						}
						else
						{
							throw new Exception("Error attempting to set value of field, " + this.ID + ".  A K_Base_CheckboxControl.Value can only be set to 'Y' or 'N'.  Attempting to set value to, " + value);
						}
					}

					get
					{
						if (this.Checked == true)
						{
							return TrueValue;
						}
						else
						{
							return FalseValue;
						}
					}
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
                this.DataBinding += new EventHandler(K_Base_CheckBoxControl_DataBinding);
                // Adds this same instance to the container's controls.
                container.Controls.Add(this);
        }


        private void K_Base_CheckBoxControl_DataBinding(object sender, EventArgs e)
        {
        }

    }
}
