// Stands in for Telerik RadControls' RadDateInput, RadDatePicker, RadTimePicker and RadDateTimePicker
// (Telerik.WebControls, commercial): a text input that shows the selected date in the picker's culture and reads
// the posted text back in that culture.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    public class SelectedDateChangedEventArgs : EventArgs
    {
    }

    public class RadCalendar
    {
        public string Skin { get; set; }
        public bool ShowRowHeaders { get; set; }
    }

    public class RadTimeView
    {
        public string Skin { get; set; }
    }

    public class DatePickerClientEvents
    {
        public string OnDateSelected { get; set; }
    }

    /// <summary>The date value, its range, formats and culture.</summary>
    public class RadDateInput
    {
        private DateTime? m_selectedDate;
        private CultureInfo m_culture;
        private readonly InputStyle m_enabledStyle = new InputStyle();
        private readonly InputStyle m_focusedStyle = new InputStyle();

        public RadDateInput()
        {
            MinDate = DateTime.MinValue;
            MaxDate = DateTime.MaxValue;
        }

        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
        public string DateFormat { get; set; }
        public string DisplayDateFormat { get; set; }
        public InputStyle EnabledStyle { get { return m_enabledStyle; } }
        public InputStyle FocusedStyle { get { return m_focusedStyle; } }

        public CultureInfo Culture
        {
            get { return m_culture ?? CultureInfo.CurrentCulture; }
            set { m_culture = value; }
        }

        /// <summary>A date outside MinDate..MaxDate is refused.</summary>
        public DateTime? SelectedDate
        {
            get { return m_selectedDate; }
            set
            {
                if (value.HasValue && (value.Value < MinDate || value.Value > MaxDate))
                    throw new ArgumentOutOfRangeException("SelectedDate", value, "The date is outside MinDate..MaxDate.");
                m_selectedDate = value;
            }
        }
    }

    public class RadDatePicker : WebControl, IPostBackDataHandler
    {
        private readonly RadDateInput m_dateInput = new RadDateInput();
        private readonly RadCalendar m_calendar = new RadCalendar();
        private readonly DatePickerClientEvents m_clientEvents = new DatePickerClientEvents();

        public RadDatePicker() : base(HtmlTextWriterTag.Input)
        {
        }

        public event SelectedDateChangedEventHandler SelectedDateChanged;

        public RadDateInput DateInput { get { return m_dateInput; } }
        public RadCalendar Calendar { get { return m_calendar; } }
        public DatePickerClientEvents ClientEvents { get { return m_clientEvents; } }
        public bool AutoPostBack { get; set; }

        public CultureInfo Culture
        {
            get { return m_dateInput.Culture; }
            set { m_dateInput.Culture = value; }
        }

        public DateTime MinDate
        {
            get { return m_dateInput.MinDate; }
            set { m_dateInput.MinDate = value; }
        }

        public DateTime MaxDate
        {
            get { return m_dateInput.MaxDate; }
            set { m_dateInput.MaxDate = value; }
        }

        public DateTime? SelectedDate
        {
            get { return m_dateInput.SelectedDate; }
            set { m_dateInput.SelectedDate = value; }
        }

        /// <summary>The format the input shows and posts: DateInput.DateFormat, else the culture's pattern.</summary>
        protected string InputFormat
        {
            get { return string.IsNullOrEmpty(m_dateInput.DateFormat) ? CulturePattern(Culture.DateTimeFormat) : m_dateInput.DateFormat; }
        }

        protected virtual string CulturePattern(DateTimeFormatInfo _format)
        {
            return _format.ShortDatePattern;
        }

        /// <summary>Reads text in the input format, else in any form the culture reads; null when empty,
        /// unreadable or out of range.</summary>
        private DateTime? ParseDate(string _text)
        {
            DateTime d;
            if (string.IsNullOrEmpty(_text))
                return null;
            if (!DateTime.TryParseExact(_text.Trim(), InputFormat, Culture, DateTimeStyles.AllowWhiteSpaces, out d)
                && !DateTime.TryParse(_text, Culture, DateTimeStyles.AllowWhiteSpaces, out d))
                return null;
            if (d < MinDate || d > MaxDate)
                return null;
            return d;
        }

        /// <summary>
        /// Only a text input is rendered. Calendar and TimeView settings are kept but never drawn,
        /// unlike the real picker, which adds its popup.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.HasValue ? SelectedDate.Value.ToString(InputFormat, Culture) : "");
            string onchange = "";
            if (!string.IsNullOrEmpty(m_clientEvents.OnDateSelected))
                onchange += m_clientEvents.OnDateSelected + "(this, null);";
            if (AutoPostBack && Page != null)
                onchange += Page.ClientScript.GetPostBackEventReference(this, "") + ";";
            if (onchange.Length > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, onchange);
            m_dateInput.EnabledStyle.AddAttributesToRender(writer, this);
            base.AddAttributesToRender(writer);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime? postedFrom = SelectedDate;
            SelectedDate = ParseDate(postCollection[postDataKey]);
            return postedFrom != SelectedDate;
        }

        public void RaisePostDataChangedEvent()
        {
            if (SelectedDateChanged != null)
                SelectedDateChanged(this, new SelectedDateChangedEventArgs());
        }
    }

    public class RadDateTimePicker : RadDatePicker
    {
        private readonly RadTimeView m_timeView = new RadTimeView();

        public RadTimeView TimeView { get { return m_timeView; } }

        protected override string CulturePattern(DateTimeFormatInfo _format)
        {
            return _format.ShortDatePattern + " " + _format.ShortTimePattern;
        }
    }

    public class RadTimePicker : RadDateTimePicker
    {
        protected override string CulturePattern(DateTimeFormatInfo _format)
        {
            return _format.ShortTimePattern;
        }
    }
}
