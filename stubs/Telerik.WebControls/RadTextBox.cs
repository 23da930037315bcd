// Stands in for Telerik RadControls' RadTextBox and RadNumericTextBox (Telerik.WebControls, commercial):
// ASP.NET text boxes; the numeric one reads its posted text as a number in its culture, within MinValue..MaxValue,
// and a posted text that is no number leaves it empty.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public enum SelectionOnFocus { None, CaretToBeginning, CaretToEnd, SelectAll }

    public enum NumericType { Number, Currency, Percent }

    public class RadTextBox : TextBox
    {
        public SelectionOnFocus SelectionOnFocus { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (SelectionOnFocus == SelectionOnFocus.SelectAll)
                writer.AddAttribute("onfocus", "this.select();");
        }
    }

    public class RadNumericTextBox : TextBox
    {
        private CultureInfo m_culture;
        private readonly InputStyle m_enabledStyle = new InputStyle();
        private readonly InputClientEvents m_clientEvents = new InputClientEvents();

        public RadNumericTextBox()
        {
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
        }

        public NumericType Type { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public InputStyle EnabledStyle { get { return m_enabledStyle; } }
        public InputClientEvents ClientEvents { get { return m_clientEvents; } }

        /// <summary>The culture numbers are read in; a writable copy of the current culture by default.</summary>
        public CultureInfo Culture
        {
            get { return m_culture ?? (m_culture = (CultureInfo)CultureInfo.CurrentCulture.Clone()); }
            set { m_culture = value; }
        }

        /// <summary>The text as a number in Culture, rounded to the type's decimal digits and kept within
        /// MinValue..MaxValue; null when the text is empty or no number.</summary>
        public double? Value
        {
            get
            {
                NumberFormatInfo nf = Culture.NumberFormat;
                NumberStyles styles = Type == NumericType.Currency ? NumberStyles.Currency : NumberStyles.Number;
                string text = Type == NumericType.Percent && Text != null ? Text.Replace(nf.PercentSymbol, "") : Text;
                double d;
                if (string.IsNullOrEmpty(text) || !double.TryParse(text, styles, Culture, out d))
                    return null;
                int digits = Type == NumericType.Currency ? nf.CurrencyDecimalDigits : Type == NumericType.Percent ? nf.PercentDecimalDigits : nf.NumberDecimalDigits;
                return Math.Max(MinValue, Math.Min(MaxValue, Math.Round(d, digits)));
            }
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool changed = base.LoadPostData(postDataKey, postCollection);
            if (Value == null)
                Text = string.Empty;
            return changed;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            m_enabledStyle.AddAttributesToRender(writer, this);
            if (!string.IsNullOrEmpty(m_clientEvents.OnValueChanged))
                writer.AddAttribute("onblur", m_clientEvents.OnValueChanged + "(this, null);");
        }
    }
}
