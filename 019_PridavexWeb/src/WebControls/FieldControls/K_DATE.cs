/*
 * A date field that shows an editable date picker when EditMode is on and the field is not
 * Protected, and otherwise shows a read-only Panel holding a Literal with the formatted date.
 * GetBaseControl builds that child once from the DATE model configuration and caches it in
 * m_baseControl. CreateChildControls then applies any format mask to the picker. SingleValue reads
 * the picker's date in a fixed pattern and pushes new values into whichever child is cached.
 * ControlFactory invokes the static InitializeConfiguration and Validate by reflection, with a
 * null target, so both must stay public and static.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Telerik.WebControls;
using System.Drawing;
using System.Globalization;
using Pridavex.Model.Interaction;
using Pridavex.Model.Preference;
using Pridavex.Model.DataTypes;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using Pridavex.Web.ModelUtilities;
using System.Resources;

namespace Pridavex.Web.WebControls.FieldControls
{
	public class K_DATE : ConcreteDateFieldControl, IWebControl, INamingContainer
	{
        private Control m_baseControl;

		public K_DATE()
		{
            this.ControlType = Pridavex.Model.Interaction.KS_CONTROL_TYPES.DATE.ToString();
		}

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            if (this.EditMode && !this.Protected)
            {
                // The mask is applied only when one is found. Otherwise the picker keeps whatever
                // format it already has.
                string formatMask = this.GetFormatMask();
                if (formatMask != null)
                {
                    ((K_Base_DatePickerControl)this.GetBaseControl()).DateInput.DateFormat = formatMask;
                    ((K_Base_DatePickerControl)this.GetBaseControl()).DateInput.DisplayDateFormat = formatMask;
                }
            }
        }

        public override string SingleValue 
        { 
            get
            {                
                if(this.EditMode && !Protected)
                {
                    // The edit value is formatted with GUITools' DateFormatPattern, not with the
                    // display mask, so the text returned can differ from what the user sees. With
                    // no date selected it returns "".
                    if (((K_Base_DatePickerControl)this.GetBaseControl()).SelectedDate != null)
                        return ((K_Base_DatePickerControl)this.GetBaseControl()).SelectedDate.Value.ToString(GUITools.Instance.DateFormatPattern());
                    else
                        return "";
                }
                else
                {
                    // In read-only mode the stored base value is returned, not the Panel's text.
                    return base.SingleValue;
                }
            }
            set
            {             
                // The base keeps the value first. The child is updated only if GetBaseControl has
                // already built it.
                base.SingleValue = value;
                if (m_baseControl != null)
                {
                    if (this.EditMode && !this.Protected)
                    {
                        // An empty value clears the picker. Otherwise DateTime.Parse reads the
                        // text with the thread's current culture, not the picker's Culture, and
                        // throws on text it cannot parse.
                        if (string.IsNullOrEmpty(value))
                            (this.GetBaseControl() as K_Base_DatePickerControl).SelectedDate = null;
                        else
                            (this.GetBaseControl() as K_Base_DatePickerControl).SelectedDate = DateTime.Parse(value);
                    }
                    else
                    {
                        // Here the cached child is the Panel from GetBaseControl, and its first
                        // control is the Literal. A fresh picker is created only to convert and
                        // format the date in the configured culture. It is never added to the
                        // page.
                        Panel p = this.GetBaseControl() as Panel;
                        Literal l = p.Controls[0] as Literal;
                        K_Base_DatePickerControl dp = this.BaseDateControl;
                        // A value that fails IsDateTime leaves the Literal text as it was, and the
                        // tooltip still copies that text. Without a mask, "d" gives the culture's
                        // short date pattern, for example M/d/yyyy for en-US.
                        if (IsDateTime(value))
                        {   
                            dp.SelectedDate = (DateTime)(new DateTimeConverter()).ConvertFrom(value);
                            if (dp.SelectedDate != null)
                                l.Text = dp.SelectedDate.Value.ToString(this.GetFormatMask() == null ? "d" : this.GetFormatMask(), dp.Culture);
                        }                        
                        p.ToolTip = l.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the date based on the DateConfiguration
        /// </summary>
        public override System.Web.UI.Control GetBaseControl()
        { 
            // The child is built once and then reused, so a later change to EditMode or Protected
            // does not rebuild it.
            if (m_baseControl == null)
            {
                K_Base_DatePickerControl _outDate = this.BaseDateControl;
                // The ID is the configuration id plus "_base", so an id of "start" gives
                // "start_base". The read-only Panel that may replace the picker gets no ID.
                _outDate.ID = DateConfiguration.id + "_base";
                
                if (DateConfiguration.inputWidthSpecified == true)
                {
                    _outDate.Width = Unit.Pixel(DateConfiguration.inputWidth);
                }
                else
                {
                    _outDate.Width = GUITools.Instance.DefaultDateFieldInputWidth;
                }
                                
                _outDate.Calendar.ShowRowHeaders = false;
                
                m_baseControl = _outDate;

                // RegisterEvents runs while m_baseControl still holds the picker, before a
                // read-only Panel can replace it.
                RegisterEvents();

                // The initial date is taken from the configuration Value only when that value
                // passes IsDateTime. Otherwise the picker starts with no date.
                if (!string.IsNullOrEmpty(DateConfiguration.Value) && IsDateTime(DateConfiguration.Value))
                {
                    _outDate.SelectedDate = (DateTime)(new DateTimeConverter()).ConvertFrom(DateConfiguration.Value);                    
                }

                if (this.EditMode && !this.Protected)
                {
                    // Postback is enabled only when postbackOnChange is both specified and true.
                    // When it is unspecified, the page does not post back on a date change.
                    if(DateConfiguration.postbackOnChangeSpecified ? DateConfiguration.postbackOnChange : false)
                    {
                        _outDate.AutoPostBack = true;
                        _outDate.SelectedDateChanged += new SelectedDateChangedEventHandler(K_DATE_SelectedDateChanged);
                    }

                    _outDate.DateInput.EnabledStyle.Font.Name = "Arial";
                    _outDate.DateInput.EnabledStyle.Font.Size = FontUnit.Parse("11px");
                    _outDate.DateInput.EnabledStyle.ForeColor = System.Drawing.Color.FromName("#002d96");
                    _outDate.DateInput.FocusedStyle.Font.Name = "Arial";
                    _outDate.DateInput.FocusedStyle.Font.Size = FontUnit.Parse("11px");
                    _outDate.DateInput.FocusedStyle.ForeColor = System.Drawing.Color.FromName("#002d96");
                    
                    // isDisabled takes effect only when its Specified flag is set.
                    if (DateConfiguration.isDisabledSpecified)
                        _outDate.Enabled = !DateConfiguration.isDisabled;
                }
                else
                {
                    // In read-only mode the picker is dropped from the cache. A Panel styled with
                    // the same colour and size replaces it, holding a Literal with the formatted
                    // date. From then on RegisterOnChangeHandler finds no picker.
                    Panel p = new Panel();
                    p.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
                    p.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
                    p.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
                    Literal l = new Literal();

                    if (_outDate.SelectedDate != null)
                        l.Text = _outDate.SelectedDate.Value.ToString(GetFormatMask() == null ? "d" : GetFormatMask(), _outDate.Culture);

                    p.Controls.Add(l);
                    m_baseControl = p;                  
                }
            }

            return m_baseControl;
        }

        /// <summary>
        /// Each read of this property creates a new picker. Code that needs the picker on the page
        /// must use GetBaseControl. CreateSpecificCulture turns a neutral code into a specific one;
        /// for example, "fr" becomes fr-FR.
        /// </summary>
        private K_Base_DatePickerControl BaseDateControl
        {
            get
            {
                K_Base_DatePickerControl _outDate = new K_Base_DatePickerControl();
                _outDate.Culture = CultureInfo.CreateSpecificCulture(DateConfiguration.cultureCode);
                _outDate.DateInput.Culture = _outDate.Culture;
                // Right alignment is set at the start and again in both fallbacks, so any
                // alignment other than LEFT or CENTER ends up right-aligned.
                _outDate.DateInput.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                
                if(this.DateConfiguration.inputAlignmentSpecified == true)
                {
                    if (DateConfiguration.inputAlignment == KS_GLOBAL_ALIGNMENT.LEFT)
                    {
                        _outDate.DateInput.EnabledStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    else if (this.DateConfiguration.inputAlignment == KS_GLOBAL_ALIGNMENT.CENTER)
                    {
                        _outDate.DateInput.EnabledStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    else
                    {
                        _outDate.DateInput.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                    }
                }
                else
                {
                    _outDate.DateInput.EnabledStyle.HorizontalAlign = HorizontalAlign.Right;
                }

                return _outDate;
            }
        }

        void K_DATE_SelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
        {
        }

        public void RegisterOnChangeHandler(String _aScript)
        {
            // The client OnDateSelected script is set only when the cached child is a picker.
            // Before GetBaseControl runs, or in read-only mode, the call does nothing.
            if (_aScript != null && (this.m_baseControl as K_Base_DatePickerControl) != null)
            {
                (this.m_baseControl as K_Base_DatePickerControl).ClientEvents.OnDateSelected = _aScript;
            }
        }

        /// <summary>
        /// Initializes the Configuration if it has not been initialized yet.
        /// </summary>
        /// <returns>The initialized configuration object.</returns>
        public static object InitializeConfiguration(object _modelConfiguration)
        {
            //If the control hasn't been initialized, initialize it
            DATE _aConfig = _modelConfiguration as DATE;
            // The Initialized flag makes repeated calls return the configuration unchanged. An
            // argument that is not a DATE becomes null, and reading Initialized then throws.
            if (!_aConfig.Initialized)
            {
                _aConfig = ConcreteFieldControl.InitializeConfiguration(_aConfig) as DATE;
                _aConfig.Initialized = true;
            }
            return _aConfig;
        }
        
        /// <summary>
        /// Returns the configuration for the control as a DateConfiguration class.
        /// </summary>
        public DATE DateConfiguration 
        {
            // Returns null when ModelConfiguration is not a DATE.
            get { return this.ModelConfiguration as DATE; }
        }

        /// <summary>
        /// Binds the configuration object to the control.
        /// </summary>
        /// <param name="_modelConfiguration">The configuration object type of the control.</param>
        /// <returns>Bound updated configuration object</returns>
        public override object Bind(object _modelConfiguration)
		{
			// Binds with no updated-field collection.
			return Bind(_modelConfiguration, null);
		}

        /// <summary>
        /// Binds the configuration object to the control.
        /// </summary>
        /// <param name="_modelConfiguration">The configuration object type of the control.</param>
        /// <param name="_updatedFieldCollection">This describes updated field collection for his field control</param>
        /// <returns>Bound updated configuration object</returns>
        public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
        {
            return this.BindByType(_modelConfiguration, new DATE(), _updatedFieldCollection);
        }        
        
        /// <summary>
        /// Validates a configuration object.                
        /// </summary>
        /// <param name="_modelConfiguration">The configuration object type of the control.</param>
        /// <param name="_validateMessages">If valid, this collection will be empty.  Otherwise, messages pertaining
        /// to the model object's invalid states will be populated.</param>
        /// <returns>Bound updated configuration object</returns>
        public static object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
        {
            // ControlFactory.Validate calls this method by reflection with the model object and
            // the message collection.
            return ValidateByType(_modelConfiguration, new DATE(), _validateMessages);
        }
        
        public override void BuildControl() 
        {            
        }
    }
}
