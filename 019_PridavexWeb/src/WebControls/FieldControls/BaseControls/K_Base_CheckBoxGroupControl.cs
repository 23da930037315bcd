/*
 * A checkbox list whose whole checked state is read and written as one delimited string. The
 * getter maps each item to TrueValue when it is selected and to FalseValue otherwise, then joins
 * the tokens with the multi-value delimiter from GUITools. The setter splits such a string back
 * and needs exactly one token per item. The control also serves as its own template and adds
 * itself to a container when instantiated.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Web.Services;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    public class K_Base_CheckBoxGroupControl : CheckBoxList, ITemplate
    {   
        private string m_fieldName;
        private string m_trueValue;
        private string m_falseValue;
        
        public K_Base_CheckBoxGroupControl()
            :base()
        {
            this.Width = GUITools.Instance.DefaultFieldInputWidth;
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

        /// <summary>
        /// Example: with three items of which only the second is checked, TrueValue "Y", FalseValue
        /// "N" and a delimiter of "|", the getter returns "N|Y|N". No items give "".
        /// </summary>
        public string Value
        {
            get
            {
                string val = "";
                foreach(ListItem i in this.Items)
                {
                    // Every item after the first is preceded by the delimiter, even when the
                    // token before it is empty.
                    if(this.Items.IndexOf(i) > 0)
                    {
                        val += Pridavex.Web.Services.GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter;                        
                    }
                    
                    val += i.Selected == true? this.TrueValue: this.FalseValue;
                }

                return val;
            }
            set
            {
                string[] splitter = { Pridavex.Web.Services.GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter };
                // StringSplitOptions.None keeps empty tokens, so the token count matches what the
                // getter builds even when TrueValue or FalseValue is empty.
                string[] val = value.Split(splitter, System.StringSplitOptions.None);
                if (val.Length != this.Items.Count)
                {
                    // Error!
                    throw new Exception("The number of checkbox group values is not equivalent to the number of checkbox controls within the group.");
                }
                for (int i = 0; i < val.Length; i++)
                {
                    // Any token not equal to TrueValue unchecks its item, including a token that
                    // matches neither value.
                    this.Items[i].Selected = val[i] == this.TrueValue ? true : false;
                }
            }
        }

        #region "Implement System.Web.UI.ITemplate"
        /// <summary>
        /// Adds this same instance to the container rather than a new copy.
        /// </summary>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            this.DataBinding += new EventHandler(this.K_Base_CheckBoxGroupControl_DataBinding);
            //Add this control to the Controls collection of the 
            //container
            container.Controls.Add(this);
        }

        #endregion

        #region "Private Subs"
        private void K_Base_CheckBoxGroupControl_DataBinding(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
